// Stand-in for the NEST 5 client and its Elasticsearch.Net connection, which no registry here
// serves: only the members that QA.Allure.ElasticSearch calls. Mappings are built from the
// types' attributes; Json.NET writes the documents and HttpClient sends the requests.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace Elasticsearch.Net
{
    public class SingleNodeConnectionPool
    {
        public SingleNodeConnectionPool(Uri uri) => Uri = uri;

        public Uri Uri { get; }
    }

    public class HttpConnection
    {
        private readonly HttpClient _client = new HttpClient();

        /// <summary>
        /// Like the real client by default, an error answer is returned, not thrown.
        /// </summary>
        public HttpResponseMessage Request(HttpMethod method, Uri uri, string body) =>
            _client.Send(new HttpRequestMessage(method, uri) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
    }
}

namespace Nest
{
    using Elasticsearch.Net;

    public class ElasticsearchTypeAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public abstract class PropertyAttribute : Attribute
    {
        protected PropertyAttribute(string type) => Type = type;

        public string Name { get; set; }

        public string Type { get; }
    }

    public class TextAttribute : PropertyAttribute
    {
        public TextAttribute() : base("text") { }

        public bool Fielddata { get; set; }

        public string Analyzer { get; set; }
    }

    public class ObjectAttribute : PropertyAttribute
    {
        public ObjectAttribute() : base("object") { }
    }

    public class DateAttribute : PropertyAttribute
    {
        public DateAttribute() : base("date") { }
    }

    /// <summary>
    /// The number type comes from the property's own type.
    /// </summary>
    public class NumberAttribute : PropertyAttribute
    {
        public NumberAttribute() : base(null) { }
    }

    /// <summary>
    /// Names a property as its attribute does, else camelCased; the mappings use the same names.
    /// </summary>
    internal class PropertyNameResolver : DefaultContractResolver
    {
        public static string NameOf(MemberInfo member) =>
            member.GetCustomAttribute<PropertyAttribute>()?.Name ?? char.ToLowerInvariant(member.Name[0]) + member.Name.Substring(1);

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.PropertyName = NameOf(member);
            return property;
        }
    }

    public class SerializerFactory
    {
        private readonly Action<JsonSerializerSettings, IConnectionSettingsValues> _modifySettings;

        public SerializerFactory(Action<JsonSerializerSettings, IConnectionSettingsValues> modifySettings) => _modifySettings = modifySettings;

        public JsonSerializerSettings Create(IConnectionSettingsValues values)
        {
            var settings = new JsonSerializerSettings { ContractResolver = new PropertyNameResolver() };
            _modifySettings(settings, values);
            return settings;
        }
    }

    public interface IConnectionSettingsValues
    {
        Uri Uri { get; }

        HttpConnection Connection { get; }

        JsonSerializerSettings SerializerSettings { get; }

        string DefaultIndex { get; }
    }

    public class ConnectionSettings : IConnectionSettingsValues
    {
        private string _defaultIndex;

        public ConnectionSettings(SingleNodeConnectionPool pool, HttpConnection connection, SerializerFactory serializerFactory)
        {
            Uri = pool.Uri;
            Connection = connection;
            SerializerSettings = serializerFactory.Create(this);
        }

        public Uri Uri { get; }

        public HttpConnection Connection { get; }

        public JsonSerializerSettings SerializerSettings { get; }

        string IConnectionSettingsValues.DefaultIndex => _defaultIndex;

        public ConnectionSettings DefaultIndex(string index)
        {
            _defaultIndex = index;
            return this;
        }
    }

    public interface IElasticClient
    {
        void Index<T>(T document);

        void CreateIndex(CreateIndexDescriptor descriptor);
    }

    public class ElasticClient : IElasticClient
    {
        private readonly IConnectionSettingsValues _settings;

        public ElasticClient(IConnectionSettingsValues settings) => _settings = settings;

        /// <summary>
        /// Returns nothing, as CreateIndex does too, unlike NEST, whose Index and CreateIndex
        /// return a response object holding the server's answer.
        /// </summary>
        public void Index<T>(T document) =>
            Send(HttpMethod.Post, $"{_settings.DefaultIndex}/{TypeMappingDescriptor<T>.Name}", JsonConvert.SerializeObject(document, _settings.SerializerSettings));

        public void CreateIndex(CreateIndexDescriptor descriptor) =>
            Send(HttpMethod.Put, descriptor.Index, descriptor.Body.ToString());

        private void Send(HttpMethod method, string path, string body) =>
            _settings.Connection.Request(method, new Uri(_settings.Uri, path), body).Dispose();
    }

    public class CreateIndexDescriptor
    {
        internal readonly string Index;
        internal readonly JObject Body = new JObject();

        public CreateIndexDescriptor(string index) => Index = index;

        public CreateIndexDescriptor Mappings(Func<MappingsDescriptor, MappingsDescriptor> selector)
        {
            Body["mappings"] = selector(new MappingsDescriptor()).Types;
            return this;
        }
    }

    public class MappingsDescriptor
    {
        internal readonly JObject Types = new JObject();

        public MappingsDescriptor Map<T>(Func<TypeMappingDescriptor<T>, TypeMappingDescriptor<T>> selector)
        {
            Types[TypeMappingDescriptor<T>.Name] = selector(new TypeMappingDescriptor<T>()).Mapping;
            return this;
        }
    }

    public class TypeMappingDescriptor<T>
    {
        /// <summary>
        /// A type without ElasticsearchTypeAttribute makes this throw on first use, unlike NEST,
        /// which then names the type by its class name in lower case.
        /// </summary>
        internal static readonly string Name = typeof(T).GetCustomAttribute<ElasticsearchTypeAttribute>().Name;
        internal readonly JObject Mapping = new JObject();

        public TypeMappingDescriptor<T> AutoMap()
        {
            Mapping["properties"] = Properties(typeof(T));
            return this;
        }

        /// <summary>
        /// An object, or a list of objects, is mapped with its own properties.
        /// </summary>
        private static JObject Properties(Type type)
        {
            var properties = new JObject();
            foreach (var property in type.GetProperties())
            {
                var attribute = property.GetCustomAttribute<PropertyAttribute>();
                var valueType = property.PropertyType;
                if (valueType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(valueType))
                {
                    valueType = valueType.GetGenericArguments()[0];
                }

                var mapping = new JObject { ["type"] = attribute?.Type ?? TypeOf(valueType) };
                var text = attribute as TextAttribute;
                if (text?.Fielddata == true) mapping["fielddata"] = true;
                if (text?.Analyzer != null) mapping["analyzer"] = text.Analyzer;
                if ((string)mapping["type"] == "object") mapping["properties"] = Properties(valueType);
                properties[PropertyNameResolver.NameOf(property)] = mapping;
            }

            return properties;
        }

        /// <summary>
        /// A string maps to plain text here, unlike NEST's AutoMap, which adds a keyword subfield;
        /// of the number types only int is known, so any other number falls to object, where NEST
        /// gives it its own number type.
        /// </summary>
        private static string TypeOf(Type type) =>
            type == typeof(string) || type.IsEnum ? "text" : type == typeof(DateTime) ? "date" : type == typeof(int) ? "integer" : "object";
    }
}
