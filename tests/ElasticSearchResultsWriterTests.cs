/*
 * Each test gives its writer its own release name, and so its own index on the one shared server,
 * then reads that index back over HTTP. Stored asserts exactly one document of the expected type
 * with the release and a current timestamp, then returns the part under the type's key. Indices
 * are never removed, so a new test needs a release name no other test uses.
 */
using Newtonsoft.Json.Linq;
using QA.Allure.ElasticSearch;
using QA.Allure.ElasticSearch.Mapping;
using QA.Allure.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Xunit;
using ReleaseInfo = QA.Allure.ElasticSearch.Mapping.ReleaseInfo;

/// <summary>
/// Through the writer against the Elasticsearch stand-in, started in-process on a free port.
/// </summary>
public class ElasticSearchResultsWriterTests
{
    /// <summary>
    /// Set once for the class, so every test shares the single server started here.
    /// </summary>
    private static readonly string Uri = StartServer();

    private static string StartServer()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Port 0 lets the system pick a free port, which is released at once so HttpListener can
        // bind it.
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // HttpListener prefixes must end in a slash; the returned base has none because paths are
        // appended after one.
        new Elasticsearch.Server($"http://localhost:{port}/");
        return $"http://localhost:{port}";
    }

    /// <summary>
    /// If the index is missing, the server answers 404 and GetStringAsync throws, which fails the
    /// test.
    /// </summary>
    private static JObject Get(string path) => JObject.Parse(new HttpClient().GetStringAsync($"{Uri}/{path}").Result);

    private static ElasticSearchResultsWriter Writer(string release) =>
        new ElasticSearchResultsWriter(Uri, new IndexNameSettings { UseRelease = true }, new ReleaseInfo { TeamProject = "Team", Release = release });

    private static JToken Stored(string release, string type)
    {
        var hit = Assert.Single(Get($"team_{release}/_search")["hits"]["hits"]);
        Assert.Equal(type, (string)hit["_type"]);
        Assert.Equal(release, (string)hit["_source"]["releaseInfo"]["release"]);
        Assert.True((DateTime.UtcNow - (DateTime)hit["_source"]["timestamp"]).Duration() < TimeSpan.FromMinutes(1));
        return hit["_source"][type];
    }

    [Fact]
    public void CreatesTheIndexNamedFromTheReleaseWithSixMappingsAndKeepsItsDocuments()
    {
        var releaseInfo = new ReleaseInfo { TeamProject = "My Proj", ReleaseDefinition = "Nightly Build", Release = "Rel 1", Environment = "QA", Attempt = 2 };
        var settings = new IndexNameSettings { UseReleaseDefinition = true, UseRelease = true, UseEnvironment = true, UseAttempt = true };
        // The second writer targets an index that already exists, so the server answers its create
        // with a 400; the test expects no exception and, by the last assert, the first document
        // kept.
        new ElasticSearchResultsWriter(Uri, settings, releaseInfo).WriteTestResult(new TestResult());
        new ElasticSearchResultsWriter(Uri, settings, releaseInfo);

        // My Proj, Nightly Build, Rel 1, QA and 2 lose their spaces, are lower-cased and are
        // joined by underscores in that order.
        const string index = "myproj_nightlybuild_rel1_qa_2";
        var mappings = (JObject)Get($"{index}/_mapping")[index]["mappings"];
        // The order is compared too, and JObject keeps insertion order, so the six types must be
        // mapped in this sequence.
        Assert.Equal(new[] { "container", "test", "categories", "attachment", "history", "historytrend" }, mappings.Properties().Select(type => type.Name));
        var teamProject = mappings["test"]["properties"]["releaseInfo"]["properties"]["teamProject"];
        // In Elasticsearch, the keyword analyzer keeps the whole team project as one term, and
        // fielddata allows sorting and aggregating on the text field.
        Assert.Equal(("text", "keyword", true), ((string)teamProject["type"], (string)teamProject["analyzer"], (bool)teamProject["fielddata"]));
        Assert.Single(Get($"{index}/_search")["hits"]["hits"]);
    }

    [Fact]
    public void WriteTestResultContainerStoresOneContainer()
    {
        Writer("container").WriteTestResultContainer(new TestResultContainer { Uuid = "c1", Children = new List<string> { "t1", "t2" } });
        var container = Stored("container", "container");
        Assert.Equal("c1", (string)container["uuid"]);
        Assert.Equal(new[] { "t1", "t2" }, container["children"].Values<string>());
    }

    [Fact]
    public void WriteTestResultStoresTheStatusAsText()
    {
        Writer("test").WriteTestResult(new TestResult { Uuid = "t1", Status = Status.failed });
        Assert.Equal("failed", (string)Stored("test", "test")["status"]);
    }

    [Fact]
    public void WriteCategoriesStoresTheWholeListInOneDocument()
    {
        Writer("categories").WriteCategories(new[] { new Category { Name = "Defects" }, new Category { Name = "Flaky" } });
        Assert.Equal(new[] { "Defects", "Flaky" }, Stored("categories", "categories").Select(category => (string)category["name"]));
    }

    [Fact]
    public void WriteFileStoresTheBytesAsBase64Png()
    {
        Writer("attachment").WriteFile("shot.png", new byte[] { 1, 2, 3 });
        var attachment = Stored("attachment", "attachment");
        // The bytes 1, 2, 3 encode to AQID in base64.
        Assert.Equal(("shot.png", "AQID", "png"), ((string)attachment["fileName"], (string)attachment["content"], (string)attachment["contentType"]));
    }
}
