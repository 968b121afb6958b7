/*
 * Release details stored with every document and optionally used in the index name. The keyword
 * analyzer keeps each text value as a single token, and fielddata lets these fields be sorted and
 * aggregated.
 */
using Nest;

namespace QA.Allure.ElasticSearch.Mapping
{
    public class ReleaseInfo
    {
        [Text(Name = "teamProject", Fielddata = true, Analyzer = "keyword")]
        public string TeamProject { get; set; }

        [Text(Name = "releaseDefinition", Fielddata = true, Analyzer = "keyword")]
        public string ReleaseDefinition { get; set; }

        [Text(Name = "release", Fielddata = true, Analyzer = "keyword")]
        public string Release { get; set; }
        
        [Text(Name = "environment", Fielddata = true, Analyzer = "keyword")]
        public string Environment { get; set; }

        [Number(Name = "attempt")]
        public int Attempt { get; set; }
    }
}
