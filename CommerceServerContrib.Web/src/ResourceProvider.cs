/*
 * Serves localized strings from .resx files in one site directory, named by brand, location and
 * culture. GetResource resolves a file name through GetResourceFileName and
 * InternalGetResourceFilename, walking up parent cultures until a file exists. It then loads that
 * file's key/value pairs with LoadResourceFile. File names and parsed dictionaries are both held
 * in the "ResourceCache" cache provider, filled under double-checked static locks shared by every
 * instance. A static FileSystemWatcher evicts a file's cached dictionary when it changes, so the
 * next lookup rereads it. GetResources reads every file for the current UI culture and returns
 * their values.
 */
namespace CommerceServerContrib.Web
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using CommerceServer.Foundation;
    using CommerceServerContrib.CrossTier.Interfaces;

    /// <summary>
    /// Provides localized resources read from .resx files.
    /// </summary>
    public class ResourceProvider : IResourceProvider
    {
        /// The default cache name.
        private const string DefaultCacheName = "ResourceProviderCache";

        /// The resource extension
        private const string ResxFileExtension = ".resx";

        /// The cache key for resources. {0} is the resource filename.
        private const string ResourcesCachedKey = "ResourceProvider_{0}";

        /// The cache key for the filenames of the resource files.
        private const string ResourceNamesCachedKey = "ResourceProvider_ResourceFileNames";

        /// Format of the resource not found message.
        private const string ResourceNotFound = "[{0}].{1}";

        /// The directory watcher.
        private static FileSystemWatcher _directoryWatcher;

        /// <summary>
        /// Physical directory mapped from the constructor argument; every resource file path is
        /// combined with it, so dictionary cache keys carry the same full path the watcher reports.
        /// </summary>
        private readonly string _absolutePath;

        /// The resource filename lock object.
        private static object _resourceFilenameLock = new object();

        /// The resource resource dictionary lock object.
        private static object _resourceDictionaryLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceProvider"/> class.
        /// </summary>
        /// <param name="directoryName">The directory holding the resource files.</param>
        public ResourceProvider(string directoryName)
        {
            ParameterChecker.CheckForNullOrEmpty(directoryName, "directoryName");
            // MapFilePath turns the site-relative directory into a physical path; the result is
            // checked again because the mapping itself may yield nothing.
            this._absolutePath = PresentationServiceLocator.Current.SiteContext.MapFilePath(directoryName);
            ParameterChecker.CheckForNullOrEmpty(this._absolutePath, "this._absolutePath");

            // The directory must exist before the watcher is created, since FileSystemWatcher
            // rejects a missing path.
            if (!Directory.Exists(_absolutePath))
            {
                throw new DirectoryNotFoundException(directoryName + "not found");
            }

            // The watcher lives in a static field, so each new instance replaces the reference
            // held here; only top-level *.resx files raise Changed, because IncludeSubdirectories
            // is left at its default of false.
            _directoryWatcher = new FileSystemWatcher(_absolutePath)
            {
                NotifyFilter = NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess,
                Filter = "*" + ResxFileExtension
            };
            _directoryWatcher.Changed += OnFileChange;
            // Events start flowing only once raising is enabled, after the handler is attached.
            _directoryWatcher.EnableRaisingEvents = true;
        }

        /// <inheritdoc /> 
        public string GetResource(string location, string key)
        {
            // Uses the site's current UI culture as the starting point of the fallback chain.
            return this.GetResource(location, key, PresentationServiceLocator.Current.SiteContext.UICulture);
        }

        /// <inheritdoc />
        public string GetResource(string location, string key, CultureInfo cultureInfo)
        {
            var invariantCultureInfo = CultureInfo.InvariantCulture;
            // Returned for every miss: an empty argument, no file found, or no value for the key.
            // For example, location "Checkout" and key "Title" give "[Checkout].Title".
            var defaultValue = string.Format(invariantCultureInfo, ResourceNotFound, location, key);

            if (string.IsNullOrEmpty(location) || string.IsNullOrEmpty(key))
            {
                return defaultValue;
            }
            else
            {
                // Get the cache provider
                var cacheContext = PresentationCacheSettings.GetCacheContext("ResourceCache");
                var cacheProvider = PresentationServiceLocator.Current.CacheProvider(cacheContext.CacheType);

                // The name returned may belong to a parent culture's file, or be empty when even
                // the culture-neutral file is absent.
                string resourceFileName = this.GetResourceFileName(cacheProvider, cacheContext, location, cultureInfo);
                if (string.IsNullOrEmpty(resourceFileName))
                {
                    return defaultValue;
                }
                else
                {
                    string filename = Path.Combine(this._absolutePath, resourceFileName);
                    // The key is built from the full path so that OnFileChange, which formats the
                    // same key from the changed file's FullPath, can evict exactly this entry.
                    string resourcesCachedKey = string.Format(invariantCultureInfo, ResourcesCachedKey, filename);
                    string applicationName = PresentationServiceLocator.Current.BrandContext.Name;
                    var dictionary = cacheProvider.GetData<Dictionary<string, object>>(applicationName, cacheContext.CacheName, resourcesCachedKey);
                    if (dictionary == null)
                    {
                        // Double-checked lock: a second reader that waited here finds the
                        // dictionary already cached and skips reloading the file.
                        lock (_resourceDictionaryLock)
                        {
                            dictionary = cacheProvider.GetData<Dictionary<string, object>>(applicationName, cacheContext.CacheName, resourcesCachedKey);
                            if (dictionary == null)
                            {
                                dictionary = this.LoadResourceFile(filename);
                                cacheProvider.AddData(applicationName, cacheContext.CacheName, resourcesCachedKey, dictionary);
                            }
                        }
                    }

                    // A missing key falls back to the parent culture, e.g. fr-CA, then fr, then
                    // the invariant culture. The recursion stops there because the invariant
                    // culture's Name is empty.
                    if (!dictionary.ContainsKey(key) && !string.IsNullOrEmpty(cultureInfo.Name))
                    {
                        return this.GetResource(location, key, cultureInfo.Parent);
                    }

                    // A key whose stored value is null is treated like a missing key and yields
                    // the placeholder.
                    var resource = dictionary.ContainsKey(key) && dictionary[key] != null ? dictionary[key].ToString() : defaultValue;
                    return resource;
                }
            }
        }

        /// <inheritdoc />
        public List<string> GetResources()
        {
            // Get the cache provider
            var cacheContext = PresentationCacheSettings.GetCacheContext("ResourceCache");
            var cacheProvider = PresentationServiceLocator.Current.CacheProvider(cacheContext.CacheType);
            string applicationNameforCrossLevelOperation = PresentationServiceLocator.Current.BrandContext.Name;
            var resources = new List<string>();
            var cultureInfo = PresentationServiceLocator.Current.SiteContext.UICulture;
            var directory = new DirectoryInfo(this._absolutePath);
            // For UI culture "en-US" the pattern is "*.en-US.resx"; unlike GetResource, no
            // parent-culture files are added here.
            string globPattern = "*" + "." + cultureInfo + ResxFileExtension;

            if (directory.Exists)
            {
                var files = directory.GetFiles(globPattern);
                foreach (var file in files)
                {
                    string resourcesCachedKey = string.Format(CultureInfo.InvariantCulture, ResourcesCachedKey, file.FullName);
                    var resourceDictionaryEntry = cacheProvider.GetData<Dictionary<string, object>>(applicationNameforCrossLevelOperation, cacheContext.CacheName, resourcesCachedKey);
                    if (resourceDictionaryEntry == null)
                    {
                        lock (_resourceDictionaryLock)
                        {
                            resourceDictionaryEntry = cacheProvider.GetData<Dictionary<string, object>>(applicationNameforCrossLevelOperation, cacheContext.CacheName, resourcesCachedKey);
                            if (resourceDictionaryEntry == null)
                            {
                                using (var resourceReader = new ResXResourceReader(file.FullName))
                                {
                                    // Dictionary.Add throws if the reader yields the same key
                                    // twice.
                                    resourceDictionaryEntry = resourceReader.Cast<DictionaryEntry>().Aggregate(new Dictionary<string, object>(), (d, e) =>
                                    {
                                        d.Add(e.Key.ToString(), e.Value);
                                        return d;
                                    });
                                    cacheProvider.AddData(applicationNameforCrossLevelOperation, cacheContext.CacheName, resourcesCachedKey, resourceDictionaryEntry);
                                }
                            }
                        }
                    }

                    // Returns the resource values, not their keys, appended file by file in
                    // directory enumeration order.
                    resources.AddRange(resourceDictionaryEntry.Keys.Select(key => resourceDictionaryEntry[key].ToString()));
                }
            }

            return resources;
        }

        /// <inheritdoc />
        public virtual string GetResourceFileName(ICacheProvider cacheProvider, CacheContext cacheContext, string location, CultureInfo cultureInfo)
        {
            ParameterChecker.CheckForNullOrEmpty(location, "location");
            ParameterChecker.CheckForNull(cultureInfo, "cultureInfo");

            // Cache key of brand, location and culture name, e.g. "Shop_Checkout_fr-CA". An empty
            // file name is cached as well, so a missing file is not probed again while that entry
            // remains. The watcher never evicts these name entries.
            string cachedKey = string.Concat(PresentationServiceLocator.Current.BrandContext.Name, "_", location, "_", cultureInfo.Name);
            string filename = cacheProvider.GetData<string>(PresentationServiceLocator.Current.BrandContext.Name, cacheContext.CacheName, cachedKey);
            if (filename == null)
            {
                // Same double-checked pattern as the dictionary cache, but with its own lock, so
                // name resolution does not wait on file loading.
                lock (_resourceFilenameLock)
                {
                    // Cache is empty, load and initalize it
                    filename = cacheProvider.GetData<string>(PresentationServiceLocator.Current.BrandContext.Name, cacheContext.CacheName, cachedKey);
                    if (filename == null)
                    {
                        filename = this.InternalGetResourceFilename(location, cultureInfo);
                        cacheProvider.AddData<string>(PresentationServiceLocator.Current.BrandContext.Name, cacheContext.CacheName, cachedKey, filename);
                    }
                }
            }

            return filename;
        }

        /// <summary>
        /// Static, because it is attached to the static watcher; it resolves the cache provider on
        /// every event rather than holding one.
        /// </summary>
        private static void OnFileChange(object sender, FileSystemEventArgs args)
        {
            // Get the cache provider
            var cacheContext = PresentationCacheSettings.GetCacheContext("ResourceCache");
            var cacheProvider = PresentationServiceLocator.Current.CacheProvider(cacheContext.CacheType);
            
            var resourcesCachedKey = string.Format(CultureInfo.InvariantCulture, ResourcesCachedKey, args.FullPath);
            string applicationNameforCrossLevelOperation = PresentationServiceLocator.Current.BrandContext.Name;
            Dictionary<string, object> dictionary = cacheProvider.GetData<Dictionary<string, object>>(applicationNameforCrossLevelOperation, cacheContext.CacheName, resourcesCachedKey);
            // Eviction happens only when an entry exists; the file is reread lazily on its next
            // use.
            if (dictionary != null)
            {
                // Lock use to prevent two instances from settting the cache
                lock (_resourceDictionaryLock)
                {
                    dictionary = cacheProvider.GetData<Dictionary<string, object>>(applicationNameforCrossLevelOperation, cacheContext.CacheName, resourcesCachedKey);
                    if (dictionary != null)
                    {
                        // Remove it - it will be loaded the next time the page is accessed
                        cacheProvider.RemoveData(applicationNameforCrossLevelOperation, cacheContext.CacheName, resourcesCachedKey);
                    }
                }
            }
        }

        private string InternalGetResourceFilename(string location, CultureInfo cultureInfo)
        {
            // Is it a valid filename
            ParameterChecker.CheckForNullOrEmpty(location, "location");
            ParameterChecker.CheckForNull(cultureInfo, "cultureInfo");

            string applicationNameforCrossLevelOperation = PresentationServiceLocator.Current.BrandContext.Name;
            // Invariant culture gives "Brand.Location.resx"; any other culture gives
            // "Brand.Location.culture.resx", e.g. "Shop.Checkout.fr-CA.resx".
            string resourceFileName = string.IsNullOrEmpty(cultureInfo.Name) ? applicationNameforCrossLevelOperation + "." + location + ResxFileExtension : applicationNameforCrossLevelOperation + "." + location + "." + cultureInfo + ResxFileExtension;
            string fullResourceFileName = Path.Combine(this._absolutePath, resourceFileName);
            if (!File.Exists(fullResourceFileName))
            {
                // At the invariant culture no further parent exists, so an empty name signals that
                // no file was found and GetResource returns its placeholder.
                if (string.IsNullOrEmpty(cultureInfo.Name))
                {
                    // NOTE: consciously do not return a fallback here.
                    resourceFileName = string.Empty;
                }
                else
                {
                    // Retries with the parent culture, e.g. fr-CA falls back to fr and then to the
                    // invariant culture.
                    return this.InternalGetResourceFilename(location, cultureInfo.Parent);
                }
            }

            return resourceFileName;
        }

        /// <summary>
        /// Loads the resource file.
        /// </summary>
        /// <param name="absoluteFilename">The absolute filename.</param>
        /// <returns>
        /// A dictionary of all the keys/values
        /// </returns>
        private Dictionary<string, object> LoadResourceFile(string absoluteFilename)
        {
            Dictionary<string, object> dictionary;
            // The reader is disposed once its entries are copied into the dictionary.
            using (var resourceReader = new ResXResourceReader(absoluteFilename))
            {
                dictionary = resourceReader.Cast<DictionaryEntry>().Aggregate(new Dictionary<string, object>(), (d, e) =>
                {
                    d.Add(e.Key.ToString(), e.Value);
                    return d;
                });
            }

            return dictionary;
        }
    }
}
