/*
 * Document carrying an untyped history trend value beside the shared timestamp and release
 * details.
 */
using Nest;

namespace QA.Allure.ElasticSearch.Mapping
{
    [ElasticsearchType(Name = MappingTypeName.HistoryTrend)]
    internal class HistoryTrendType : MappingType
    {
        [Object(Name = "historytrend")]
        public object HistoryTrend { get; set; }
    }
}
