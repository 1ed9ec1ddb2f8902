/*
 * Loads XSLT stylesheets from disk into compiled transforms. When the "XslCompiledTransform" cache
 * context is enabled, it caches them per brand, using the same path mapping, existence check and
 * locked double lookup as the disk file reader. The class is also an XmlResolver and passes itself
 * to XslCompiledTransform.Load. That sends xsl:import and xsl:include references through
 * ResolveUri, which maps them with GetFullPath, and through GetEntity, which opens the mapped
 * file. Each stylesheet is first parsed with no resolver and then compiled from the resulting XML
 * string.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Xsl;
using CommerceServer.Foundation;
using CommerceServerContrib.CrossTier.Configuration;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Provides an implementation of <see cref="IXsltProvider"/> that can retrieve an XSLT file from the 
    /// file system using and <see cref="ICommerceContext"/> implementation to guide path mapping.
    /// </summary>
    public class DiskXsltProvider : XmlResolver, IXsltProvider
    {
        /// <summary>
        /// Object used to lock the local XSL Transform, in memory dictionary cache, to ensure that only
        /// one thread is attempting to refresh the records on first use.
        /// </summary>
        private static readonly object _xsltDictionaryLock = new object();

        private ICredentials _credentials;

        /// <summary>
        /// Provides the <see cref="ICredentials"/> that XmlUrlResolver and XmlDownloadManager use 
        /// (only the derived XmlResolvers actually have to implement this.
        /// </summary>
        public override ICredentials Credentials
        {
            set { _credentials = value; }
        }

        /// <summary>
        /// When overridden in a derived class, maps a URI to an object that contains the actual
        /// resource.
        /// </summary>
        /// <param name="absoluteUri">The URI returned from ResolveUri.</param>
        /// <param name="role">The current version does not use this parameter when resolving URIs. 
        /// This is provided for future extensibility purposes. For example, this can be mapped to 
        /// the xlink:role and used as an implementation for parsing the role.</param>
        /// <param name="ofObjectToReturn">The type of object to return. The current version returns 
        /// a System.IO.Stream object or null.</param>
        /// <returns>returns A System.IO.Stream object or null if a type other than stream is 
        /// specified.</returns>
        public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
        {
            // The URI's original string is opened as a file path. Role and the requested object
            // type are not consulted, so a read-only FileStream is returned for every request.
            return File.OpenRead(absoluteUri.OriginalString);
        }

        /// <summary>
        /// When overridden in a derived class, resolves the absolute URI from the base and relative 
        /// URIs.
        /// </summary>
        /// <param name="baseUri">The base URI used to resolve the relative URI.</param>
        /// <param name="relativeUri">The URI to resolve. The argument can either be an absolute
        /// or relative URI.</param>
        /// <returns>Returns the absolute URI string.</returns>
        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            // get full path from context
            string fullPath = GetFullPath(relativeUri);

            // Return with forced absolution for import and include support
            return new Uri(fullPath, UriKind.Absolute);
        }

        /// <summary>
        /// Returns an <see cref="XslCompiledTransform"/> for a given XSLT file. Cacheable.
        /// </summary>
        /// <param name="path">The file system path to the XSLT file.</param>
        /// <returns>The XSLT object.</returns>
        public XslCompiledTransform GetXslt(string path)
        {
            // Stays null for a null or empty path, and callers receive that null instead of an
            // exception.
            XslCompiledTransform transform = null;

            if (!string.IsNullOrEmpty(path))
            {
                // get full path
                string fullPath = GetFullPath(path);

                // The existence check comes before the cache lookup, so a removed stylesheet
                // throws even while a compiled copy is still cached.
                if (File.Exists(fullPath))
                {
                    // check if caching is enabled
                    CacheContext cacheContext = PresentationCacheSettings.GetCacheContext("XslCompiledTransform");
                    // Without an enabled cache context, every call recompiles the stylesheet from
                    // disk.
                    if (cacheContext != null && cacheContext.IsCachingEnabled)
                    {
                        // retrieve from cache
                        ICacheProvider cacheProvider = PresentationServiceLocator.Current
                            .CacheProvider(cacheContext.CacheType);

                        // cache key
                        string brandName = PresentationServiceLocator.Current.BrandContext.Name;

                        // retrieve from cache
                        transform = cacheProvider.GetData<XslCompiledTransform>(brandName, cacheContext.CacheName, fullPath);

                        // retrieve from disk
                        if (transform == null)
                        {
                            // The lock is static, so only one cache-miss compilation runs at a
                            // time across all stylesheets. The repeated lookup picks up a
                            // transform another thread cached while this one waited.
                            lock (_xsltDictionaryLock)
                            {
                                transform = cacheProvider.GetData<XslCompiledTransform>(brandName, cacheContext.CacheName, fullPath);

                                if (transform == null)
                                {
                                    transform = RetrieveFromDisk(fullPath);
                                    // The cached XslCompiledTransform instance is returned to
                                    // every later caller for this brand and path, so callers share
                                    // one compiled object.
                                    cacheProvider.AddData<XslCompiledTransform>(brandName, cacheContext.CacheName, fullPath, transform);
                                }
                            }
                        }
                    }
                    else
                    {
                        // retrieve from disk
                        transform = RetrieveFromDisk(fullPath);
                    }
                }
                else
                {
                    // The message is the CannotFindXslt resource formatted with the mapped path,
                    // and that path is also passed as the exception's file name.
                    throw new FileNotFoundException(string.Format(CultureInfo.InvariantCulture, ResourceHelper.GetCommerceLive("CannotFindXslt"), fullPath), fullPath);
                }
            }

            return transform;
        }

        /// <summary>
        /// Determines whether an XSL file exists.
        /// </summary>
        /// <param name="path">The virtual path to the XSL file.</param>
        /// <returns>Whether or not the file exists.</returns>
        public bool XsltFileExists(string path)
        {
            // There is no null or empty check here; the path goes straight to mapping.
            return File.Exists(GetFullPath(path));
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
                // Example: "Xslt\product.xslt" becomes "~\Xslt\product.xslt". The same mapping is
                // applied to import and include hrefs that pass through ResolveUri.
                path = "~\\" + path;
            }

            return context.MapFilePath(path);
        }

        /// <summary>
        /// Attempts to load the XML from disk.
        /// </summary>
        /// <param name="fullPath">Full path to the XML file.</param>
        /// <returns>An XSLT object.</returns>
        private XslCompiledTransform RetrieveFromDisk(string fullPath)
        {
            if (!string.IsNullOrEmpty(fullPath))
            {
                // The debug flag is read from the presentation configuration section, so that
                // section has to exist whenever a stylesheet is compiled.
                XslCompiledTransform transform = new XslCompiledTransform(CommerceLiveConfiguration.Presentation.EnableXsltDebugging);
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, this first parse does not fetch external DTDs or entities, so
                // the document is built from the file's own content.
                xmldoc.XmlResolver = null;
                xmldoc.Load(fullPath);

                // The serialized document is compiled, not the file itself.
                string originalContent = xmldoc.OuterXml;

                using (StringReader readerOriginal = new StringReader(originalContent))
                {
                    // A reader over a string gives the stylesheet no base URI. ResolveUri does not
                    // use the base URI anyway: it maps each import or include href through
                    // GetFullPath and returns it as an absolute file URI.
                    using (XmlReader readerParsed = XmlReader.Create(readerOriginal))
                    {
                        // Default XsltSettings leave the document() function and embedded script
                        // disabled. Passing this instance as the resolver routes import and
                        // include loading through ResolveUri and GetEntity.
                        transform.Load(readerParsed, new XsltSettings(), this);
                    }
                }

                return transform;
            }
            else
            {
                return null;
            }
        }
    }
}
