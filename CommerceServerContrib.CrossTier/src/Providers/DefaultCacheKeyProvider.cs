namespace CommerceServerContrib.CrossTier.Providers
{
    using Interfaces;

    /// <summary> Default ICacheKeyProvider type </summary>
    public class DefaultCacheKeyProvider : ICacheKeyProvider
    {
        /// <summary> Returns an empty string </summary>
        /// <returns> Empty string </returns>
        public string GetCacheKey()
        {
            return string.Empty;
        }
    }
}
