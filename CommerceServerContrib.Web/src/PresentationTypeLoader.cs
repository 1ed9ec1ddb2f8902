/*
 * Creates the per-request objects of the web tier: one site context per HTTP request (kept in
 * HttpContext.Items, its User filled from the registered-user cookie), one service adapter per
 * request, the cache provider of a cache context, and the channel configuration of the site.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using CommerceServer.Foundation;
using CommerceServer.Foundation.RequestTemplates;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Helpers;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Loads the types the presentation tier needs for the current request.
    /// </summary>
    public static class PresentationTypeLoader
    {
        private const string SiteContextKey = "CommerceServerContrib.Web.SiteContext";
        private const string ServiceAdapterKey = "CommerceServerContrib.Web.ServiceAdapter";

        [ThreadStatic]
        private static IServiceAdapter _threadServiceAdapter;

        private static readonly Dictionary<string, ICacheProvider> _cacheProviders = new Dictionary<string, ICacheProvider>();

        /// <summary>
        /// Gets the site context of the current request; outside a request a new one on every call.
        /// </summary>
        public static ISiteContext SiteContext
        {
            get
            {
                HttpContext httpContext = HttpContext.Current;
                if (httpContext == null)
                {
                    return new SiteContext();
                }

                var siteContext = httpContext.Items[SiteContextKey] as SiteContext;
                if (siteContext == null)
                {
                    // Stored before the user is read, because the cookie helper asks for the site context.
                    siteContext = new SiteContext(httpContext);
                    httpContext.Items[SiteContextKey] = siteContext;
                    User user;
                    UserCookieHelper.TryGetRegisteredUser(out user);
                    siteContext.User = user;
                }

                return siteContext;
            }
        }

        /// <summary>
        /// Gets the service adapter of the current request (of the current thread outside a request).
        /// </summary>
        public static IServiceAdapter ServiceAdapter
        {
            get
            {
                HttpContext httpContext = HttpContext.Current;
                if (httpContext == null)
                {
                    return _threadServiceAdapter ?? (_threadServiceAdapter = new ServiceAdapter());
                }

                var serviceAdapter = httpContext.Items[ServiceAdapterKey] as IServiceAdapter;
                if (serviceAdapter == null)
                {
                    serviceAdapter = new ServiceAdapter();
                    httpContext.Items[ServiceAdapterKey] = serviceAdapter;
                }

                return serviceAdapter;
            }
        }

        /// <summary>
        /// Gets the channel configuration of the site.
        /// </summary>
        public static PresentationConfigurationProvider ConfigurationProvider
        {
            get { return PresentationConfigurationProvider.Instance; }
        }

        /// <summary>
        /// Returns the cache provider of the cache context: an instance of its CacheType when that names an
        /// ICacheProvider, else the memory cache provider; one instance per type.
        /// </summary>
        public static ICacheProvider CacheProvider(CacheContext cacheContext)
        {
            Type providerType = cacheContext == null || string.IsNullOrEmpty(cacheContext.CacheType) ? null : Type.GetType(cacheContext.CacheType);
            if (providerType == null || !typeof(ICacheProvider).IsAssignableFrom(providerType))
            {
                providerType = typeof(MemoryCacheProvider);
            }

            lock (_cacheProviders)
            {
                ICacheProvider provider;
                if (!_cacheProviders.TryGetValue(providerType.AssemblyQualifiedName, out provider))
                {
                    provider = (ICacheProvider)Activator.CreateInstance(providerType);
                    _cacheProviders[providerType.AssemblyQualifiedName] = provider;
                }

                return provider;
            }
        }
    }

    /// <summary>
    /// Provides the channel configuration of the site.
    /// </summary>
    public class PresentationConfigurationProvider
    {
        internal static readonly PresentationConfigurationProvider Instance = new PresentationConfigurationProvider();

        /// <summary>
        /// Gets the current configuration: the channel named by the appSettings key "Channel", else the default channel.
        /// </summary>
        public PresentationChannelConfiguration CurrentConfiguration
        {
            get
            {
                return new PresentationChannelConfiguration(ConfigurationManager.AppSettings["Channel"] ?? StringConstants.DefaultChannelName);
            }
        }
    }

    /// <summary>
    /// The Commerce Server channel the site works in.
    /// </summary>
    public class PresentationChannelConfiguration
    {
        public PresentationChannelConfiguration(string channel)
        {
            Channel = channel;
        }

        public string Channel { get; private set; }
    }
}
