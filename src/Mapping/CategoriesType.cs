/*
 * Document holding a collection of categories as one object field, alongside the shared timestamp
 * and release details.
 */
using Nest;
using QA.Allure.Models;
using System.Collections.Generic;

namespace QA.Allure.ElasticSearch.Mapping
{
    [ElasticsearchType(Name = MappingTypeName.Categories)]
    internal class CategoriesType : MappingType
    {
        [Object(Name = "categories")]
        public IEnumerable<Category> Categories { get; set; }
    }
}
