/*
 * Document wrapping one test result container under a container object, with the shared timestamp
 * and release details.
 */
using Nest;
using QA.Allure.Models;

namespace QA.Allure.ElasticSearch.Mapping
{
    [ElasticsearchType(Name = MappingTypeName.Container)]
    internal class TestContainerType : MappingType
    {
        [Object(Name = "container")]
        public TestResultContainer TestContainer { get; set; }
    }
}
