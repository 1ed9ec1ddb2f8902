namespace CommerceServerContrib.CrossTier.Interfaces
{
    /// <summary> Provides a cache key. </summary>
    public interface ICacheKeyProvider
    {
        /// <summary> Gets the cache key. </summary>
        /// <returns> Cache key </returns>
        string GetCacheKey();
    }
}
