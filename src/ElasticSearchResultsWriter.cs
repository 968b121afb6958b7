/*
 * Stores Allure test output in Elasticsearch. The constructor builds an index name from the
 * release details, sets up a client whose default index is that name, and creates the index with
 * mappings for the document types. Each write method then wraps one payload with the shared
 * release details and a UTC timestamp and indexes it. None of the Index calls names an index, so
 * they all rely on the default the constructor sets.
 */
using Elasticsearch.Net;
using Nest;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QA.Allure.ElasticSearch.Mapping;
using QA.Allure.Models;
using QA.Allure.Writers;
using System;
using System.Collections.Generic;

namespace QA.Allure.ElasticSearch
{
    public class ElasticSearchResultsWriter : IResultsWriter
    {
        private readonly IElasticClient _client;
        /// <summary>
        /// Attached to every document this writer indexes, next to that document's timestamp.
        /// </summary>
        private readonly Mapping.ReleaseInfo _releaseInfo;

        public ElasticSearchResultsWriter(string elasticUri, IndexNameSettings indexSettings, Mapping.ReleaseInfo releaseInfo)
        {
            _releaseInfo = releaseInfo;

            // The name is computed first because both the client's default index and the index
            // created below use it.
            var index = CreateIndexName(releaseInfo, indexSettings);
            var pool = new SingleNodeConnectionPool(new Uri(elasticUri));
            var connection = new HttpConnection();
            // Adding Newtonsoft's StringEnumConverter makes enum values in documents serialize as
            // their names rather than as numbers.
            var serializerFactory =
                new SerializerFactory((settings, values) => { settings.Converters.Add(new StringEnumConverter()); });
            IConnectionSettingsValues connectionSettings = new ConnectionSettings(pool, connection, serializerFactory).DefaultIndex(index);
            _client = new ElasticClient(connectionSettings);

            // The index and its mappings are created before any write, so later documents are
            // stored with the field types declared by the mapping attributes.
            CreateIndex(_client, index);
        }

        public void WriteTestResultContainer(TestResultContainer testResultContainer)
        {
            // Each call indexes one new document, and the timestamp is taken when the document is
            // written.
            _client.Index(new TestContainerType
            {
                TestContainer = testResultContainer,
                ReleaseInfo = _releaseInfo,
                Timestamp = DateTime.UtcNow
            });
        }

        public void WriteTestResult(TestResult testResult)
        {
            _client.Index(new TestType
            {
                TestResult = testResult,
                ReleaseInfo = _releaseInfo,
                Timestamp = DateTime.UtcNow
            });
        }

        public void WriteCategories(IEnumerable<Category> categories)
        {
            _client.Index(new CategoriesType
            {
                Categories = categories,
                ReleaseInfo = _releaseInfo,
                Timestamp = DateTime.UtcNow
            });
        }

        /// <summary>
        /// The bytes are stored as a base64 string in a text field, and ContentType is set to png
        /// for every file.
        /// </summary>
        public void WriteFile(string fileName, byte[] attachment)
        {
            _client.Index(new AttachmentType
            {
                Attachment = new AttachmentType.File
                {
                    FileName = fileName,
                    Content = Convert.ToBase64String(attachment),
                    ContentType = "png"
                },
                ReleaseInfo = _releaseInfo,
                Timestamp = DateTime.UtcNow
            });
        }

        /// <summary>
        /// For TeamProject "My Project", ReleaseDefinition "Web App" and Release "R-3", with only
        /// UseReleaseDefinition and UseRelease set, this builds "My Project_Web App_R-3" and
        /// returns "myproject_webapp_r-3".
        /// </summary>
        private static string CreateIndexName(Mapping.ReleaseInfo releaseInfo, IndexNameSettings indexSettings)
        {
            var name = releaseInfo.TeamProject;

            if (indexSettings.UseReleaseDefinition)
            {
                name += $"_{releaseInfo.ReleaseDefinition}";
            }

            if (indexSettings.UseRelease)
            {
                name += $"_{releaseInfo.Release}";
            }

            if (indexSettings.UseEnvironment)
            {
                name += $"_{releaseInfo.Environment}";
            }

            if (indexSettings.UseAttempt)
            {
                name += $"_{releaseInfo.Attempt}";
            }

            // Elasticsearch index names must be lowercase, and spaces are removed here as well.
            return name.ToLower().Replace(" ", string.Empty);
        }

        private static void CreateIndex(IElasticClient client, string index)
        {
            // Every document type is automapped from its attributes into this single index.
            var descriptor = new CreateIndexDescriptor(index)
                .Mappings(mappings =>
                    mappings.Map<TestContainerType>(testContainer => testContainer.AutoMap())
                        .Map<TestType>(testResult => testResult.AutoMap())
                        .Map<CategoriesType>(categories => categories.AutoMap())
                        .Map<AttachmentType>(attachment => attachment.AutoMap())
                        .Map<HistoryType>(history => history.AutoMap())
                        .Map<HistoryTrendType>(historyTrend => historyTrend.AutoMap()));

            client.CreateIndex(descriptor);
        }
    }
}
