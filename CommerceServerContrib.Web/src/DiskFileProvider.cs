/*
 * Reads text files from disk by site-relative path. When the "DiskFileCache" cache context is
 * enabled, it caches their contents keyed by brand name, cache name and full physical path. Paths
 * are mapped through the site context's MapFilePath, after "~\" is prefixed whenever a current
 * context exists and the path does not already start with "~". A cache miss is filled under a
 * static lock with a second lookup inside it, so concurrent requests for the same uncached file
 * read the disk once.
 */
using System;
using System.Globalization;
using System.IO;
using CommerceServer.Foundation;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Provides an implementation of <see cref="IFileProvider"/> that can retrieve files from the file
    /// system using and <see cref="ICommerceContext"/> implementation to guide path mapping.
    /// </summary>
    public class DiskFileProvider : IFileProvider
    {
        /// <summary>
        /// Object used to lock the local XML, in memory dictionary cache, to ensure that only
        /// one thread is attempting to refresh the records on first use.
        /// </summary>
        private static readonly object _fileContentsDictionaryLock = new object();

        /// <summary>
        /// Determines whether a file exists in the file system.
        /// </summary>
        /// <param name="path">The file system path to the file.</param>
        /// <returns>Whether or not the file exists.</returns>
        public bool FileExists(string path)
        {
            // Unlike GetFileAsString, this does not check the path for null or empty before
            // mapping it.
            return File.Exists(GetFullPath(path));
        }

        /// <summary>
        /// Gets the contents of the specified file as a string. Cacheable.
        /// </summary>
        /// <param name="path">The file system path to the file.</param>
        /// <returns>The contents of the file.</returns>
        public string GetFileAsString(string path)
        {
            // return string
            string content = string.Empty;

            // A null or empty path returns an empty string without touching the disk or the cache.
            if (!string.IsNullOrEmpty(path))
            {
                // get full path
                string fullPath = GetFullPath(path);

                // Existence is checked before the cache, so a file deleted from disk throws
                // FileNotFoundException even if its contents are still cached.
                if (File.Exists(fullPath))
                {
                    // check if caching is enabled
                    CacheContext cacheContext = PresentationCacheSettings.GetCacheContext("DiskFileCache");
                    // A missing cache context is treated the same as caching turned off, and the
                    // file is read on every call.
                    if (cacheContext != null && cacheContext.IsCachingEnabled)
                    {
                        // retrieve from cache
                        ICacheProvider cacheProvider = PresentationServiceLocator.Current
                            .CacheProvider(cacheContext.CacheType);

                        // cache key
                        string brandName = PresentationServiceLocator.Current.BrandContext.Name;

                        // retrieve from cache
                        content = cacheProvider.GetData<string>(brandName, cacheContext.CacheName, fullPath);

                        // retrieve from disk
                        if (content == null)
                        {
                            // The lock is static and shared by all files, so cache misses for
                            // different files also wait for each other. The repeated lookup inside
                            // the lock returns what another thread cached while this one waited.
                            lock (_fileContentsDictionaryLock)
                            {
                                content = cacheProvider.GetData<string>(brandName, cacheContext.CacheName, fullPath);

                                // A null result means a miss. A cached empty file is stored as an
                                // empty string, not null, so it counts as a hit.
                                if (content == null)
                                {
                                    content = RetrieveFromDisk(fullPath);
                                    // Entries are stored per brand, so the same physical file is
                                    // cached once for each brand that requests it.
                                    cacheProvider.AddData<string>(brandName, cacheContext.CacheName, fullPath, content);
                                }
                            }
                        }
                    }
                    else
                    {
                        // retrieve from disk
                        content = RetrieveFromDisk(fullPath);
                    }
                }
                else
                {
                    // The message is the CannotFindFile resource formatted with the full mapped
                    // path, and that path is also passed as the exception's file name.
                    throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, ResourceHelper.GetCommerceLive("CannotFindFile"), fullPath), fullPath);
                }
            }

            return content;
        }

        /// <summary>
        /// Creates a file stream from a disk file. This file stream is used to load an XML or XSLT file
        /// for caching.
        /// </summary>
        /// <param name="fullPath">The absolute path of the file on disk.</param>
        /// <returns>The file contents.</returns>
        private string RetrieveFromDisk(string fullPath)
        {
            if (!string.IsNullOrEmpty(fullPath))
            {
                // File.OpenText reads the file as UTF-8, honoring a byte-order mark, and the using
                // block closes the file before the contents are returned.
                using (StreamReader reader = File.OpenText(fullPath))
                {
                    return reader.ReadToEnd();
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Converts a partial path to a physical path on disk.
        /// </summary>
        /// <param name="path">The partial path.</param>
        /// <returns>The full path.</returns>
        private string GetFullPath(string path)
        {
            // retrieve context
            ICommerceContext context = PresentationServiceLocator.Current.SiteContext;

            // Concat "~\" if it's not there
            if (context.CurrentContext != null && !path.StartsWith("~", StringComparison.OrdinalIgnoreCase))
            {
                // Example: "Templates\header.xml" becomes "~\Templates\header.xml" before mapping.
                // Without a current context, the path is mapped unchanged.
                path = "~\\" + path;
            }

            return context.MapFilePath(path);
        }
    }
}
