namespace CommerceServerContrib.CrossTier.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Practices.Unity;

    /// <summary> Resolves implementations from the Unity container of the active brand, else from the Default container. </summary>
    public abstract class BaseServiceLocator
    {
        private GetUnityContainerName _getUnityContainerName;

        /// <summary> Sets the delegate that names the active container. </summary>
        /// <param name="getUnityContainerName"> Returns the name of the active container </param>
        protected void SetUnityContainerNameDelegate(GetUnityContainerName getUnityContainerName)
        {
            _getUnityContainerName = getUnityContainerName;
        }

        /// <summary> Gets the implementation of T, or default(T) when none can be resolved. </summary>
        /// <typeparam name="T"> Type to resolve </typeparam>
        /// <returns> The implementation </returns>
        public T GetImplementation<T>()
        {
            object implementation = GetImplementation(typeof(T));
            return implementation is T ? (T)implementation : default(T);
        }

        /// <summary> Gets the implementation of a type; a concrete type that is not registered is built. </summary>
        /// <param name="type"> Type to resolve </param>
        /// <returns> The implementation, or null when none can be resolved </returns>
        public object GetImplementation(Type type)
        {
            foreach (IUnityContainer container in GetContainers())
            {
                if (container.IsRegistered(type))
                {
                    return container.Resolve(type);
                }
            }

            if (type.IsAbstract || type.IsInterface)
            {
                return null;
            }

            IUnityContainer activeContainer = GetContainers().FirstOrDefault();
            return activeContainer == null ? null : activeContainer.Resolve(type);
        }

        /// <summary> Gets the named implementations of T from the active container; never null. </summary>
        /// <typeparam name="T"> Type to resolve </typeparam>
        /// <param name="includeDefaultRegistration"> Whether the unnamed registration of T is included too </param>
        /// <returns> The implementations </returns>
        public List<T> GetImplementations<T>(bool includeDefaultRegistration)
        {
            List<T> implementations = new List<T>();
            IUnityContainer container = GetContainers().FirstOrDefault();
            if (container != null)
            {
                if (includeDefaultRegistration && container.IsRegistered<T>())
                {
                    implementations.Add(container.Resolve<T>());
                }

                implementations.AddRange(container.ResolveAll<T>());
            }

            return implementations;
        }

        /// <summary> Resolves the type registered under an alias in the Default container. </summary>
        /// <param name="alias"> Alias of the registration </param>
        /// <param name="resolveByAlias"> Whether the registration is named by the alias </param>
        /// <returns> The implementation </returns>
        public object GetDefaultImplementation(string alias, bool resolveByAlias)
        {
            IUnityContainer container;
            UnityHelper.TryGetContainer(StringConstants.DefaultUnityContainerName, out container);
            Type type = UnityHelper.GetTypeForAlias(StringConstants.DefaultUnityContainerName, alias);
            return resolveByAlias ? container.Resolve(type, alias) : container.Resolve(type);
        }

        private IEnumerable<IUnityContainer> GetContainers()
        {
            IUnityContainer container;
            if (_getUnityContainerName != null && UnityHelper.TryGetContainer(_getUnityContainerName() ?? string.Empty, out container))
            {
                yield return container;
            }

            if (UnityHelper.TryGetContainer(StringConstants.DefaultUnityContainerName, out container))
            {
                yield return container;
            }
        }
    }
}
