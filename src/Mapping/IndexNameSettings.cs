/*
 * Switches choosing which release details are appended to the index name, in the order the fields
 * are declared.
 */
namespace QA.Allure.ElasticSearch.Mapping
{
    public class IndexNameSettings
    {
        public bool UseReleaseDefinition;
        public bool UseRelease;
        public bool UseEnvironment;
        public bool UseAttempt;
    }
}
