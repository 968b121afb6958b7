/*
 * Shapes an indexed file as a name, base64 content and a content type under an attachment object,
 * plus the timestamp and release details shared by every document.
 */
using Nest;

namespace QA.Allure.ElasticSearch.Mapping
{
    [ElasticsearchType(Name = MappingTypeName.Attachment)]
    internal class AttachmentType : MappingType
    {
        [Object(Name = "attachment")]
        public File Attachment { get; set; }

        internal class File
        {
            [Text(Name = "fileName")]
            public string FileName { get; set; }

            [Text(Name = "content")]
            public string Content { get; set; }

            [Text(Name = "contentType")]
            public string ContentType { get; set; }
        }
    }
}
