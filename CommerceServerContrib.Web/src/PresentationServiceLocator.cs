/*
 * Serves as the single shared entry point for the web tier's services: the lazily created
 * singleton resolves settings, resource, authorization, encryption and cache providers, and reads
 * the site context and service adapter from PresentationTypeLoader. The active brand, taken from a
 * brand provider that is resolved once and kept statically, names both the container used for
 * resolution and the cache partition for the external service list. Service agents are created
 * once per brand and service name and kept in a static concurrent dictionary shared by every
 * caller. Creation of the singleton, brand provider and agents uses double-checked locking.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CommerceServer.Foundation;
using CommerceServer.Foundation.RequestTemplates;
using CommerceServerContrib.CrossTier;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;
using Microsoft.Practices.Unity;

namespace CommerceServerContrib.Web
{
	/// <summary>
	/// Extended helper class to easily resolve an instance of a requested type
	/// </summary>
	
	public class PresentationServiceLocator : BaseServiceLocator
	{
		private const String AvailableServicesKey = "AvailableServices";

		private static PresentationServiceLocator _presentationServiceLocator = null;
		private static Object _syncRoot = new Object();
		private static Object _serviceAgentsSyncRoot = new Object();
		private static IBrandProvider _brandProvider;
		private static ConcurrentDictionary<String, IAsyncOperationServiceAgent> _serviceAgents = new ConcurrentDictionary<String, IAsyncOperationServiceAgent>();

		private PresentationServiceLocator()
		{
			// Hands the base class a delegate that returns the active brand's name, so the
			// container name follows whichever brand is current.
			SetUnityContainerNameDelegate(GetUnityContainerName);
		}

		/// <summary>
		/// Current instance of the presentation service locator
		/// </summary>
		public static PresentationServiceLocator Current
		{
			get 
			{
				// Double-checked locking: the outer test skips the lock once the instance exists,
				// and the inner test stops two threads that both saw null from each creating one.
				if (_presentationServiceLocator == null)
				{
					lock (_syncRoot)
					{
						if (_presentationServiceLocator == null)
						{
							_presentationServiceLocator = new PresentationServiceLocator();
						}
					}
				}

				return _presentationServiceLocator;
			}
		}

		/// <summary>
		/// Returns the site context for the current request
		/// </summary>
		[Dependency]
		public ICommerceContext SiteContext
		{
			// The `as` cast yields null, not an exception, when the loader's context does not
			// implement ICommerceContext.
			get { return PresentationTypeLoader.SiteContext as ICommerceContext; }
		}

		/// <summary>
		/// Returns the site setting provider instance
		/// </summary>
		public ISiteSettingsProvider SiteSettingProvider
		{
			get { return GetImplementation<ISiteSettingsProvider>(); }
		}

		/// <summary>
		/// Returns the brand provider instance
		/// </summary>
		public IBrandProvider BrandProvider
		{
			get
			{
				// Resolved once for the whole process and then reused, so every brand lookup goes
				// through the same provider instance; it shares _syncRoot with the singleton's
				// creation.
				if (_brandProvider == null)
				{
					lock (_syncRoot)
					{
						if (_brandProvider == null)
						{
							_brandProvider = (IBrandProvider)GetDefaultImplementation("BrandProvider", true);
						}
					}
				}

				return _brandProvider;
			}
		}

		/// <summary>
		/// Returns the current branding context
		/// </summary>
		public Brand BrandContext
		{
			// Asks the cached provider for its current brand on every access, so the result is not
			// fixed when the singleton is created.
			get { return BrandProvider.Current; }
		}

		/// <summary>
		/// Returns the authorization evaluator instance
		/// </summary>
		[Dependency]
		public IAuthorizationEvaluator AuthorizationEvaluator
		{
			get { return GetImplementation<IAuthorizationEvaluator>(); }
		}

		/// <summary>
		/// Returns the services adapter instance
		/// </summary>
		[Dependency]
		public IServiceAdapter ServiceAdapter
		{
			get { return PresentationTypeLoader.ServiceAdapter; }
		}

		/// <summary>
		/// Returns the external services registered within service web.config
		/// </summary>
		public List<ControllerInstance> AvailableServices
		{
			get
			{
				// fetch service list from cache if possible, otherwise from config
				CacheContext cacheContext = PresentationCacheSettings.GetCacheContext("RequestTemplateCache");

				// With no "RequestTemplateCache" context, or with caching switched off, the list
				// falls through to ExternalServices on every call.
				if (cacheContext != null && cacheContext.IsCachingEnabled)
				{
					ICacheProvider cacheProvider = Current.CacheProvider(cacheContext.CacheType);
					// Entries are partitioned by brand name, so each brand keeps its own cached
					// copy under the same key.
					List<ControllerInstance> services = cacheProvider.GetData<List<ControllerInstance>>(
						BrandContext.Name, cacheContext.CacheName, AvailableServicesKey);

					if (services == null)
					{						
						lock (_syncRoot)
						{
							if (services == null)
							{							
								// On a miss the list is read from ExternalServices and stored, so
								// later calls for the same brand get it from the cache.
								services = ExternalServices.GetServices();
								cacheProvider.AddData<List<ControllerInstance>>(
									BrandContext.Name, cacheContext.CacheName, AvailableServicesKey, services);
							}
						}
					}

					return services;					
				}
				
				return ExternalServices.GetServices();				
			}
		}

		/// <summary>
		/// Returns the encryption providers that are resolvable
		/// </summary>   
		[Dependency]
		public List<IEncryptionProvider> EncryptionProviders
		{
			get { return GetImplementations<IEncryptionProvider>(false); }
		}

		/// <summary>
		/// Returns the resource provider instance
		/// </summary>
		public IResourceProvider ResourceProvider
		{
			get { return GetImplementation<IResourceProvider>(); }
		}

		/// <summary>
		/// Returns the cache provider instance for the supplied cache type (from CacheSettings.config)
		/// </summary>
		/// <returns>Cache provider instance</returns>
		public ICacheProvider CacheProvider(string cacheType)
		{
			// The cache type is looked up as a cache context name in the cache settings before the
			// loader builds the provider.
			CacheContext cacheContext = PresentationCacheSettings.GetCacheContext(cacheType);
			return PresentationTypeLoader.CacheProvider(cacheContext);
		}

		/// <summary>
		/// Returns the brand specific service agent for the supplied service name
		/// </summary>
		public IAsyncOperationServiceAgent GetServiceAgent(String serviceName)
		{
			String agentKey = BrandContext.Name + "|" + serviceName;
			EnsureAgent(serviceName, agentKey);
			// EnsureAgent has already added this key, so the indexer does not throw here.
			return _serviceAgents[agentKey];
		}

		/// <summary>
		/// Returns the registration key for the currently active brand
		/// </summary>
		/// <returns>Brand registration key</returns>
		protected string GetUnityContainerName()
		{
			return BrandContext.Name;
		}

		/// <summary>
		/// Ensure that service agent is loaded for serviceName under the brand's agentKey
		/// </summary>
		private void EnsureAgent(String serviceName, String agentKey)
		{
			if (!_serviceAgents.ContainsKey(agentKey))
			{
				lock (_serviceAgentsSyncRoot)
				{
					// Initialize runs before Add, so no caller can get an agent from the
					// dictionary that has not been initialized with its service name.
					if (!_serviceAgents.ContainsKey(agentKey))
					{
						IAsyncOperationServiceAgent agent = GetImplementation<IAsyncOperationServiceAgent>();
						agent.Initialize(serviceName);
						
						_serviceAgents.TryAdd(agentKey, agent);
					}
				}
			}
		}
	}
}
