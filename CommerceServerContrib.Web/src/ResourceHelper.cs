/*
 * Looks up localized strings through the site's resource provider. Each shortcut fixes a resource
 * location (CommerceLive, Catalog, Order or Profile) and passes on the key, and all of them go
 * through Get with the site context's UI culture. Error descriptions use the CommerceLive location
 * with the key wrapped in the ErrorCode_ template.
 */
using System.Globalization;
using CommerceServer.Foundation;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Static and stateless, so every lookup reads the current site context and resource provider
    /// from PresentationServiceLocator.Current when it is called.
    /// </summary>
    public static class ResourceHelper
    {
        #region Constants

        /// <summary>
        /// The location of the Commerce Live resources.
        /// </summary>
        public const string CommerceLiveResourceLocation = "CommerceLive";

        /// <summary>
        /// The location of the Catalog resources.
        /// </summary>
        public const string CatalogResourceLocation = "Catalog";

        /// <summary>
        /// The location of the Order resources.
        /// </summary>
        public const string OrderResourceLocation = "Order";

        /// <summary>
        /// The location of the Profile resources.
        /// </summary>
        public const string ProfileResourceLocation = "Profile";

        #endregion

        #region Commerce Live Fields

        /// <summary>
        /// The format for the error code keys in the CommerceLive resources.
        /// </summary>
        private const string ErrorCodeTemplate = "ErrorCode_{0}";
        #endregion

        #region Methods

        /// <summary>
        /// Gets the error description string from the resource.
        /// </summary>
        /// <param name="key">Key of the resource.</param>
        /// <returns>The resource.</returns>
        public static string GetError(string key)
        {
            // The key is formatted into the template, so GetError("42") looks up "ErrorCode_42" in
            // the CommerceLive location.
            return Get(
                CommerceLiveResourceLocation,
                string.Format(CultureInfo.InvariantCulture, ErrorCodeTemplate, key));
        }

        /// <summary>
        /// Gets the resource string from the Catalog location, based on the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The resource string.</returns>
        public static string GetCatalog(string key)
        {
            // Passes the key through unchanged, with "Catalog" as the location.
            return Get(CatalogResourceLocation, key);
        }

        /// <summary>
        /// Gets the resource string from the Order location, based on the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The resource string.</returns>
        public static string GetOrder(string key)
        {
            // Passes the key through unchanged, with "Order" as the location.
            return Get(OrderResourceLocation, key);
        }

        /// <summary>
        /// Gets the resource string from the Profile location, based on the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The resource string.</returns>
        public static string GetProfile(string key)
        {
            // Passes the key through unchanged, with "Profile" as the location.
            return Get(ProfileResourceLocation, key);
        }

        /// <summary>
        /// Gets the resource string from the CommerceLive location, based on the key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The resource string.</returns>
        public static string GetCommerceLive(string key)
        {
            // The lookup used throughout CachingEditorPart for titles, captions, tooltips and
            // button texts.
            return Get(CommerceLiveResourceLocation, key);
        }

        /// <summary>
        /// Gets the resource string by the specified location and key.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="key">The key.</param>
        /// <returns>The resource string.</returns>
        public static string Get(string location, string key)
        {
            // The culture is read from the current site context on every call, so the same key can
            // return different text for different requests.
            return Get(location, key, PresentationServiceLocator.Current.SiteContext.UICulture);
        }

        /// <summary>
        /// Gets the resource string by the specified location and key.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="key">The key.</param>
        /// <param name="culture">Cultural settings.</param>
        /// <returns>The resource string.</returns>
        public static string Get(string location, string key, CultureInfo culture)
        {
            // The result is whatever the registered resource provider returns for this location,
            // key and culture.
            return PresentationServiceLocator.Current.ResourceProvider.GetResource(location, key, culture);
        }

        #endregion
    }
}
