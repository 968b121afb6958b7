/*
 * Base for every indexed document type, giving each one a timestamp date field and a release
 * details object.
 */
using Nest;
using System;
using Newtonsoft.Json;

namespace QA.Allure.ElasticSearch.Mapping
{
    internal abstract class MappingType
    {
        [Date(Name = "timestamp")]
        public DateTime Timestamp { get; set; }

        [Object(Name = "releaseInfo")]
        public ReleaseInfo ReleaseInfo { get; set; }
    }
}
