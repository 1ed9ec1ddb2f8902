namespace CommerceServerContrib.CrossTier.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Globalization;
    using CommerceServer.Foundation;
    using Microsoft.Practices.Unity;
    using Microsoft.Practices.Unity.Configuration;

    /// <summary> UnityHelper </summary>
    public static class UnityHelper
    {
        // Dictionary containing all unity containers for the different app tiers.
        // The tier is defined by the name that is the key.
        private static Dictionary<string, IUnityContainer> _unityContainers;
        private static Dictionary<string, Dictionary<string, Type>> _aliasMappings = null;
        private static object _syncRoot = new object();
        private static bool _unityContainersInitialized = false;

        /// <summary> Sets up unity container </summary>
        public static void SetupUnityContainer()
        {
            if (!_unityContainersInitialized)
            {
                lock (_syncRoot)
                {
                    if (!_unityContainersInitialized)
                    {
                        _unityContainers = new Dictionary<string, IUnityContainer>();
                        _aliasMappings = new Dictionary<string, Dictionary<string, Type>>();

                        // Get unity configuration section
                        var section = GetUnityConfigurationSection();

                        var defaultAliasDictionary = new Dictionary<string, Type>();
                        foreach (var alias in section.TypeAliases)
                        {
                            defaultAliasDictionary.Add(alias.Alias.ToLower(CultureInfo.InvariantCulture), Type.GetType(alias.TypeName));
                        }

                        _aliasMappings[string.Empty] = defaultAliasDictionary;

                        foreach (var containerElement in section.Containers)
                        {
                            // Validate that all types used by the container can be resolved.
                            ValidateContainerUnityTypes(containerElement);

                            // create and configure unity container for app tier
                            IUnityContainer container = new UnityContainer();
                            section.Configure(container, containerElement.Name);
                            _unityContainers[containerElement.Name.ToLower(CultureInfo.InvariantCulture)] = container;

                            var aliasesDictionary = new Dictionary<string, Type>();

                            // add the registrations
                            foreach (var registration in containerElement.Registrations)
                            {
                                if (!string.IsNullOrEmpty(registration.Name))
                                {
                                    aliasesDictionary.Add(registration.Name.ToLower(CultureInfo.InvariantCulture), Type.GetType(registration.TypeName));
                                }
                            }

                            _aliasMappings[containerElement.Name.ToLower(CultureInfo.InvariantCulture)] = aliasesDictionary;
                        }
                    }

                    _unityContainersInitialized = true;
                }
            }
        }

        /// <summary> Tries to get container by tier name </summary>
        /// <param name="containerName">Name of container </param>
        /// <param name="container">Unity Container </param>
        /// <returns> True if success, false if not </returns>
        public static bool TryGetContainer(string containerName, out IUnityContainer container)
        {
            // ensure the unity container has been set up
            SetupUnityContainer();

            return _unityContainers.TryGetValue(containerName.ToLower(CultureInfo.InvariantCulture), out container);
        }

        /// <summary> Gets the unity configuration section </summary>
        /// <returns> UnityConfigurationSection </returns>
        public static UnityConfigurationSection GetUnityConfigurationSection()
        {
            // Get unity configuration section
            return (UnityConfigurationSection)ConfigurationManager.GetSection("unity");
        }

        /// <summary> Get type for alias based on the container </summary>
        /// <param name="containerName"> Name of container </param>
        /// <param name="alias"> Alias </param>
        /// <returns> Type </returns>
        public static Type GetTypeForAlias(string containerName, string alias)
        {
            ParameterChecker.CheckForNull(containerName, "containerName");
            ParameterChecker.CheckForNullOrEmpty(alias, "alias");

            SetupUnityContainer();

            alias = alias.ToLower(CultureInfo.InvariantCulture);
            containerName = containerName.ToLower(CultureInfo.InvariantCulture);

            if (string.IsNullOrEmpty(containerName) || !_aliasMappings.ContainsKey(containerName))
            {
                containerName = StringConstants.DefaultUnityContainerName.ToLower(CultureInfo.InvariantCulture);
            }

            var aliasDictionary = _aliasMappings[containerName];

            if (aliasDictionary.ContainsKey(alias))
            {
                return aliasDictionary[alias];
            }

            aliasDictionary = _aliasMappings[string.Empty];
            if (aliasDictionary.ContainsKey(alias))
            {
                return aliasDictionary[alias];
            }

            return null;
        }

        /// <summary> Validate Container types </summary>
        private static void ValidateContainerUnityTypes(ContainerElement containerElement)
        {
            foreach (var registration in containerElement.Registrations)
            {
                var type = Type.GetType(registration.TypeName);
                string exceptionText;

                if (type == null)
                {
                    exceptionText = string.Format(
                        CultureInfo.CurrentCulture,
                        CrossTierResources.ErrorUnitySuppliedTypeDoesNotExist_Type,
                        registration.TypeName);
                    throw new ArgumentException(exceptionText);
                }

                if (!string.IsNullOrEmpty(registration.MapToName))
                {
                    type = Type.GetType(registration.MapToName);

                    if (type == null)
                    {
                        exceptionText = string.Format(
                            CultureInfo.CurrentCulture,
                            CrossTierResources.ErrorUnitySuppliedTypeDoesNotExist_Type,
                            registration.MapToName);
                        throw new ArgumentException(exceptionText);
                    }
                }
            }
        }
    }
}
