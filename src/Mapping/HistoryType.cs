/*
 * Document carrying an untyped history value beside the shared timestamp and release fields.
 */
using Nest;

namespace QA.Allure.ElasticSearch.Mapping
{
    [ElasticsearchType(Name = MappingTypeName.History)]
    internal class HistoryType : MappingType
    {
        [Object(Name = "history")]
        public object History { get; set; }
    }
}
