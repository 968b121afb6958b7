/*
 * Checks that Document.Create returns a dictionary with an Oslo local-time timestamp, the release
 * info object itself and the content under the given type key, and that it rejects the type name
 * timestamp.
 */
using QA.Allure.ElasticSearch;
using System;
using System.Collections.Generic;
using Xunit;
using ReleaseInfo = QA.Allure.ElasticSearch.Mapping.ReleaseInfo;

public class DocumentTests
{
    [Fact]
    public void CreateHoldsOsloTimestampReleaseInfoAndContentUnderItsType()
    {
        var releaseInfo = new ReleaseInfo { TeamProject = "Team" };
        var document = (IDictionary<string, object>)Document.Create("test", "content", releaseInfo);

        Assert.True((TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Europe/Oslo") - (DateTime)document["timestamp"]).Duration() < TimeSpan.FromMinutes(1));
        Assert.Same(releaseInfo, document["releaseInfo"]);
        Assert.Equal("content", document["test"]);
        // The key timestamp already holds the stamp, so Create is expected to refuse it as a type
        // name.
        Assert.Throws<ArgumentException>(() => Document.Create("timestamp", "content", releaseInfo));
    }
}
