/*
 * Document wrapping one test result under a test object, with the shared timestamp and release.
 */
using Nest;
using QA.Allure.Models;

namespace QA.Allure.ElasticSearch.Mapping
{
    [ElasticsearchType(Name = MappingTypeName.Test)]
    internal class TestType : MappingType
    {
        [Object(Name = "test")]
        public TestResult TestResult { get; set; }
    }
}
