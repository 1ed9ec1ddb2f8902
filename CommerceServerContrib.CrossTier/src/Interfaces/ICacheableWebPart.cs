namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System;

    /// <summary> ICacheableWebPart configuration properties. </summary>
    public interface ICacheableWebPart
    {
        /// <summary> Gets or sets a value indicating whether to cache the content of the webpart </summary>
        bool CacheContent { get; set; }

        /// <summary> object gets or sets a value indicating whether cache key should include URL or not </summary>
        bool CacheKeyShouldIncludeUrl { get; set; }

        /// <summary> Gets or sets a value indicating whether to cache with specific set of query strings or just the URL. </summary>
        bool CacheWithSpecificQueryStrings { get; set; }

        /// <summary> Gets or sets an interval for which user  </summary>
        TimeSpan? CacheExpiration { get; set; }

        /// <summary> Gets or sets query strings to cache the the given URL with. </summary>
        string CacheQueryStringSettings { get; set; }

        /// <summary> Gets or sets a value indicating whether to cache the response content </summary>
        bool CacheResponseContent { get; set; }
    }
}
