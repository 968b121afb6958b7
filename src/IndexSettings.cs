/*
 * Holds four independent public boolean flags, each false unless the caller sets it.
 */
using System.Dynamic;
using QA.Allure.ElasticSearch;

namespace QA.Allure.ElasticSearch
{
    public class IndexSettings
    {
        public bool UseReleaseDefinition;
        public bool UseRelease;
        public bool UseEnvironment;
        public bool UseAttempt;
    }
}
