/*
 * Type names that the mapping classes pass to their ElasticsearchType attributes, one for each
 * document kind. All of them are lowercase strings.
 */
namespace QA.Allure.ElasticSearch.Mapping
{
    internal class MappingTypeName
    {
        public const string Container = "container";
        public const string Test = "test";
        public const string Categories = "categories";
        public const string Attachment = "attachment";
        public const string History = "history";
        public const string HistoryTrend = "historytrend";
    }
}
