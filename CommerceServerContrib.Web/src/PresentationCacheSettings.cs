/*
 * Reads the cache contexts of the site from CacheSettings.config in the site root, once. Format:
 *   <cacheSettings>
 *     <cacheContext name="ResourceCache" cacheType="MemoryCache" cacheName="Resources" enabled="true"/>
 *     <cacheContext name="MemoryCache" cacheType="CommerceServer.Foundation.MemoryCacheProvider, Stubs" enabled="true"/>
 *   </cacheSettings>
 * A context's cacheType names another context, whose cacheType is the type of the cache provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CommerceServer.Foundation;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Provides the cache contexts configured for the site.
    /// </summary>
    public static class PresentationCacheSettings
    {
        private const string CacheSettingsFileName = "CacheSettings.config";

        private static readonly Lazy<Dictionary<string, XElement>> _contexts = new Lazy<Dictionary<string, XElement>>(Load);

        /// <summary>
        /// Gets a copy of the named cache context, or null when the settings do not name it.
        /// </summary>
        public static CacheContext GetCacheContext(string name)
        {
            XElement element;
            if (string.IsNullOrEmpty(name) || !_contexts.Value.TryGetValue(name, out element))
            {
                return null;
            }

            return new CacheContext
            {
                IsCachingEnabled = (bool?)element.Attribute("enabled") ?? false,
                CacheType = (string)element.Attribute("cacheType"),
                CacheName = (string)element.Attribute("cacheName") ?? name
            };
        }

        private static Dictionary<string, XElement> Load()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CacheSettingsFileName);
            if (!File.Exists(path))
            {
                return new Dictionary<string, XElement>();
            }

            return XDocument.Load(path).Root.Elements("cacheContext")
                .ToDictionary(e => (string)e.Attribute("name"), StringComparer.OrdinalIgnoreCase);
        }
    }
}
