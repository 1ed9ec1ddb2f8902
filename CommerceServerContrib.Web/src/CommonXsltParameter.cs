/*
 * Builds the parameter set shared by every page template: site id, brand name, authentication
 * state, culture codes, the category path and return URL from the current query string, and cookie
 * names prefixed with the brand name. The actual query-string parameter names come from the
 * registered IQueryStringProvider by logical key and are then read from the current URL. The
 * collection is built on the first call, and the same instance is returned on every later call for
 * the life of this object.
 */
using System.Web;
using CommerceServerContrib.CrossTier;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Common XSLT Parameters.
    /// </summary>
    public class CommonXsltParameter : IRenderParameterProvider
    {
        /// <summary>
        /// Logical keys handed to IQueryStringProvider.GetQueryString, which maps them to the
        /// parameter names used in URLs. The shown QueryStringProvider throws for a key it does not
        /// hold.
        /// </summary>
        private const string CategoryPathKey = "CategoryPathKey";
        private const string ReturnUrlKey = "ReturnUrlKey";

        private RenderParameters _xsltParameters = null;

        /// <summary>
        /// Gets Render Parameters.
        /// </summary>
        /// <returns>Returns.</returns>
        public RenderParameters GetRenderParameters()
        {
            // an instance of XSLTParameters has already been created, we can safely return it
            if (_xsltParameters != null)
            {
                // Values captured on the first call, including query-string values and
                // authentication state, are reused by every later call on this instance.
                return _xsltParameters;
            }

            // query string provider
            IQueryStringProvider queryStringProvider = PresentationServiceLocator.Current
                .GetImplementation<IQueryStringProvider>();

            // category path key
            string categoryPathKey = queryStringProvider
                .GetQueryString(CategoryPathKey)
                .QueryParameterKey;

            // return url key
            string returnPathKey = queryStringProvider
                .GetQueryString(ReturnUrlKey)
                .QueryParameterKey;

            // variables
            QueryStringCollection queryString = UrlBuilder.CurrentUrl.QueryList;
            string categoryPath = queryString[categoryPathKey];
            // The return URL is URL-encoded so a template can place it inside another URL's query
            // string; the category path is passed through as read. HttpUtility.UrlEncode returns
            // null for null input, and that null becomes an empty string below.
            string returnPath = HttpUtility.UrlEncode(queryString[returnPathKey]);

            // create a new instance of XSLTParameters
            _xsltParameters = new RenderParameters();

            // Brand context
            Brand brandContext = PresentationServiceLocator.Current.BrandContext;

            // Site context
            ICommerceContext siteContext = PresentationServiceLocator.Current.SiteContext;

            // add whatever parameters that have been set in this class
            _xsltParameters.Add(new RenderParameter("_siteId", string.Empty, siteContext.SiteId));
            // Every parameter here is built with an empty second argument; only the name and the
            // value vary.
            _xsltParameters.Add(new RenderParameter("_brandName", string.Empty, brandContext.Name));
            // Cookie names are prefixed with the brand name so each brand keeps its own cookies;
            // for brand "Shop" this gives "Shop_compareCookie".
            _xsltParameters.Add(new RenderParameter("_compareCookieName", string.Empty, brandContext.Name + "_compareCookie"));
            _xsltParameters.Add(new RenderParameter("_compareCategoryCookieName", string.Empty, brandContext.Name + "_compareCategoryCookie"));
            // Unlike the other cookie names, this one is fixed, so all brands use the same cookie.
            _xsltParameters.Add(new RenderParameter("_browseHistoryCookieName", string.Empty, "__CSDefaultUserBrowseHistory"));
            // Null values become empty strings so the template receives a string value for this
            // parameter.
            _xsltParameters.Add(new RenderParameter("catPath", string.Empty, categoryPath != null ? categoryPath : string.Empty));
            _xsltParameters.Add(new RenderParameter("_isAuthenticated", string.Empty, siteContext.IsUserAuthenticated));
            _xsltParameters.Add(new RenderParameter("_saveShippingCookieName", string.Empty, brandContext.Name + "_saveShippingCookie"));
            _xsltParameters.Add(new RenderParameter("_saveBillingCookieName", string.Empty, brandContext.Name + "_saveBillingCookie"));
            _xsltParameters.Add(new RenderParameter("_savePaymentCookieName", string.Empty, brandContext.Name + "_savePaymentCookie"));
            _xsltParameters.Add(new RenderParameter("_isGuestCheckoutCookieName", string.Empty, brandContext.Name + "_isGuestCheckoutCookieName"));
            _xsltParameters.Add(new RenderParameter("_returnUrl", string.Empty, returnPath != null ? returnPath : string.Empty));
            _xsltParameters.Add(new RenderParameter("_isUserAuthenticated", string.Empty, PresentationServiceLocator.Current.SiteContext.IsUserAuthenticated));
            _xsltParameters.Add(new RenderParameter("_cultureCode", string.Empty, PresentationServiceLocator.Current.SiteContext.CultureCode));
            _xsltParameters.Add(new RenderParameter("_cultureUICode", string.Empty, PresentationServiceLocator.Current.SiteContext.CultureUICode));

            // return xslt parameters
            return _xsltParameters;
        }
    }
}
