namespace CommerceServerContrib.CrossTier.Interfaces
{
    using Microsoft.Practices.ServiceLocation;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Container accessor interface to provide access to Unity Container and IoC name locator.
    /// </summary>
    public interface IContainerAccessor
    {
        /// <summary>
        /// Gets the Container.
        /// </summary>
        [Dependency]
        IUnityContainer Container { get; }

        /// <summary>
        /// Gets the Locator.
        /// </summary>
        [Dependency]
        IServiceLocator Locator { get; }
    }
}
