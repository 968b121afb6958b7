/*
 * Builds a dynamic document holding a timestamp, the release info and the content, with the
 * content stored under the caller's type key.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using QA.Allure.ElasticSearch;

namespace QA.Allure.ElasticSearch
{
    public static class Document
    {
        public static ExpandoObject Create<T>( string type, T content, Mapping.ReleaseInfo releaseInfo )
        {
            dynamic expando = new ExpandoObject( );

            TimeZoneInfo osloTimeZone = TimeZoneInfo.FindSystemTimeZoneById( "W. Europe Standard Time" );
            // The stored timestamp is wall-clock time in the W. Europe Standard Time zone, not
            // UTC.
            DateTime requestTimeInOsloTimeZone = TimeZoneInfo.ConvertTimeFromUtc( DateTime.UtcNow, osloTimeZone );
            (expando as IDictionary<string, object>).Add( "timestamp", requestTimeInOsloTimeZone );
            (expando as IDictionary<string, object>).Add( "releaseInfo", releaseInfo );
            (expando as IDictionary<string, object>).Add( type, content );

            return expando;
        }
    }
}
