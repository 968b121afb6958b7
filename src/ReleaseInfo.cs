/*
 * Plain data holder for release details; Attempt defaults to zero and the strings to null.
 */
namespace QA.Allure.ElasticSearch
{
    public class ReleaseInfo
    {
        public string TeamProject;
        public string ReleaseDefinition;
        public string Release;
        public string Environment;
        public int Attempt;
    }
}
