// Stand-in for Commerce Server Foundation's caching contract: a cache context (read from a site's cache
// settings) and the cache provider, here one that hands on to System.Runtime.Caching's MemoryCache.
namespace CommerceServer.Foundation
{
    using System.Runtime.Caching;

    public class CacheContext
    {
        public bool IsCachingEnabled { get; set; }

        public string CacheType { get; set; }

        public string CacheName { get; set; }
    }

    public interface ICacheProvider
    {
        T GetData<T>(string applicationName, string cacheName, string key);

        void AddData<T>(string applicationName, string cacheName, string key, T value);

        void RemoveData(string applicationName, string cacheName, string key);
    }

    /// <summary>Keeps entries in MemoryCache.Default under "application|cache|key", without expiry.</summary>
    public class MemoryCacheProvider : ICacheProvider
    {
        public T GetData<T>(string applicationName, string cacheName, string key)
        {
            object value = MemoryCache.Default.Get(GetKey(applicationName, cacheName, key));
            return value is T ? (T)value : default(T);
        }

        public void AddData<T>(string applicationName, string cacheName, string key, T value)
        {
            if (value == null)
            {
                RemoveData(applicationName, cacheName, key);
                return;
            }

            MemoryCache.Default.Set(GetKey(applicationName, cacheName, key), value, ObjectCache.InfiniteAbsoluteExpiration);
        }

        public void RemoveData(string applicationName, string cacheName, string key)
        {
            MemoryCache.Default.Remove(GetKey(applicationName, cacheName, key));
        }

        private static string GetKey(string applicationName, string cacheName, string key)
        {
            return applicationName + "|" + cacheName + "|" + key;
        }
    }
}
