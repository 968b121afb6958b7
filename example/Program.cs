// Writes one run's results into Elasticsearch at the given uri (default http://localhost:9200),
// into the index named from the release: shopweb_release-42_1.
using QA.Allure.ElasticSearch;
using QA.Allure.ElasticSearch.Mapping;
using QA.Allure.Models;
using System;
using System.Collections.Generic;
using ReleaseInfo = QA.Allure.ElasticSearch.Mapping.ReleaseInfo;

// Only TeamProject, Release and Attempt reach the index name under these settings: "Shop Web"
// becomes shopweb, "Release-42" becomes release-42 and Attempt 1 becomes 1.
var releaseInfo = new ReleaseInfo { TeamProject = "Shop Web", ReleaseDefinition = "Nightly", Release = "Release-42", Environment = "Staging", Attempt = 1 };
// The first command-line argument, if any, replaces the default server address.
var writer = new ElasticSearchResultsWriter(args.Length > 0 ? args[0] : "http://localhost:9200",
    new IndexNameSettings { UseRelease = true, UseAttempt = true }, releaseInfo);

// Children lists the uuids of the two results written next, which ties them to this container.
writer.WriteTestResultContainer(new TestResultContainer { Uuid = "c1", Name = "Checkout", Children = new List<string> { "t1", "t2" } });
writer.WriteTestResult(new TestResult { Uuid = "t1", Name = "Pay by card", Status = Status.passed });
writer.WriteTestResult(new TestResult { Uuid = "t2", Name = "Pay by voucher", Status = Status.failed });
writer.WriteCategories(new[] { new Category { Name = "Product defects", MatchedStatuses = new List<Status> { Status.failed } } });
// A 1x1 PNG screenshot.
writer.WriteFile("t2.png", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
// The printed name is fixed text and does not follow changes to releaseInfo or the settings above.
Console.WriteLine("Written into index shopweb_release-42_1");
