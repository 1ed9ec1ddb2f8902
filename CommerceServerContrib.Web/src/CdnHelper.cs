using System;
using CommerceServer.Foundation;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Static class that has helper methods for getting CDN-enabled URLs
    /// </summary>
    public static class CdnHelper
    {     
        /// <summary>
        /// A flag to indicate whether calls should go out to a different URL based on what is specified in the CDN area (in this case, "EmptyLocation"), or whether
        /// calls to 'CdnUrl' should return an empty string.
        /// </summary>
        public static bool HideDependentCalls
        {
            get
            {
                string hideDependentCalls = PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting("HideDependentCalls");
                bool result = false;
                bool.TryParse(hideDependentCalls, out result);
                return result;
            }
        }

        /// <summary>
        /// Creates the CDN-Enabled URL for the given relative URL and area
        /// </summary>
        /// <param name="relativeUrl">The relative URL, such as "Assets/test.png"</param>
        /// <param name="area">The CDN area to look in</param>
        /// <returns>A CDN-enabled URL</returns>
        public static string CdnUrl(string relativeUrl, CdnArea area)
        {
            ParameterChecker.CheckForNullOrEmpty(relativeUrl, "relativeUrl");

            ParameterChecker.CheckForNull(area, "area");
            return CdnUrl(relativeUrl, area.ToString());
        }

        /// <summary>
        /// Creates the CDN-Enabled URL for the given relative URL and area
        /// </summary>
        /// <param name="relativeUrl">The relative URL, such as "Assets/test.png"</param>
        /// <param name="area">The CDN area to look in</param>
        /// <returns>A CDN-enabled URL</returns>
        public static string CdnUrl(string relativeUrl, string area)
        {
            // Check for null argument or empty string
            ParameterChecker.CheckForNullOrEmpty(relativeUrl, "relativeUrl");
            ParameterChecker.CheckForNullOrEmpty(area, "area");

            if (relativeUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return relativeUrl;
            }
            if (HideDependentCalls)
            {
                return BlankPath();
            }

            // Get the base part of the URL
            string cdnUrl = GetBaseUrlForArea(area);

            // Correct the CDN URL as necessary
            if (relativeUrl.IndexOf("/", StringComparison.Ordinal) == 0 && relativeUrl.Length > 1 && !String.IsNullOrEmpty(cdnUrl))
            {
                relativeUrl = relativeUrl.Substring(1);
            }
            else if (relativeUrl.Equals("/"))
            {
                relativeUrl = string.Empty;
            }

            // Build the CDN-Enabled URL
            return string.Join(string.Empty, cdnUrl, relativeUrl);
        }

        /// <summary>
        /// Creates the CDN-Enabled URL for SiteWide assets.
        /// </summary>
        /// <param name="relativeUrl">The relative URL, such as "Assets/test.png"</param>
        /// <returns>A CDN-enabled URL</returns>
        public static string CreateSiteImageUrl(string relativeUrl)
        {
            if (HideDependentCalls)
            {
                return BlankSitePath();
            }
            else return CdnUrl(relativeUrl, CdnArea.SiteCDN);
        }

        /// <summary>
        /// Creates the CDN-Enabled URL for CSS assets.
        /// </summary>
        /// <param name="relativeUrl">The relative URL, such as "Assets/test.css"</param>
        /// <returns>A CDN-enabled URL</returns>
        public static string CreateCSSUrl(string relativeUrl)
        {
            if (HideDependentCalls)
            {
                return BlankCssPath();
            }
            else return CdnUrl(relativeUrl, CdnArea.CssCDN);
        }

        /// <summary>
        /// Creates the CDN-Enabled URL for script assets.
        /// </summary>
        /// <param name="relativeUrl">The relative URL, such as "Assets/test.js"</param>
        /// <returns>A CDN-enabled URL</returns>
        public static string CreateScriptUrl(string relativeUrl)
        {
            if (HideDependentCalls)
            {
                return BlankScriptPath();
            }
            else return CdnUrl(relativeUrl, CdnArea.ScriptCDN);
        }


        /// <summary>
        /// Creates the CDN-Enabled URL for Catalog assets.
        /// </summary>
        /// <param name="relativeUrl">The relative URL, such as "Assets/test.png"</param>
        /// <returns>A CDN-enabled URL</returns>
        public static string CreateCatalogImageUrl(string relativeUrl)
        {
            if (HideDependentCalls)
            {
                return BlankCatalogImagePath();
            }
            else return CdnUrl(relativeUrl, CdnArea.CatalogCDN);
        }

        /// <summary>
        /// Creates the CDN-Enabled URL for Marketing assets.
        /// </summary>
        /// <param name="relativeUrl">The relative URL, such as "Assets/test.png"</param>
        /// <returns>A CDN-enabled URL</returns>
        public static string CreateMarketingImageUrl(string relativeUrl)
        {
            if (HideDependentCalls)
            {
                return BlankMarketingImagePath();
            }
            else return CdnUrl(relativeUrl, CdnArea.MarketingCDN);
        }

        /// <summary>
        /// Determine if the url is an abslute url, so return true; else false.
        /// </summary>
        /// <param name="url">The url that will be used to indentify.</param>
        /// <returns>A value stating where or not the url is aboslute or not.</returns>
        public static bool IsAbsoluteUrl(string url)
        {
            if (url.Contains("http://") || url.Contains("https://"))
            {
                return true;
            }

            return false;
        }

        public static string AdjustUrlScheme(string url)
        {
            var builder = new UrlBuilder(url);
            return AdjustUrlScheme(builder.Uri).ToString();
        }

        public static Uri AdjustUrlScheme(Uri url)
        {
            if (url.IsAbsoluteUri)
            {
                var builder = new UrlBuilder(url);
                builder.ToggleScheme(PresentationServiceLocator.Current.SiteContext.IsSecureConnection);
                return builder.Uri;
            }

            return url;
        }

        #region Internal Methods

        internal static string BlankPath()
        {
            string cdnEmptyUrl = PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting("EmptyLocation");
            if (!String.IsNullOrEmpty(cdnEmptyUrl))
            {
                return AdjustUrlScheme(cdnEmptyUrl);
            }
            else return string.Empty;
        }

        internal static string BlankScriptPath()
        {
            string cdnEmptyUrl = PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting("EmptyScriptLocation");
            if (!String.IsNullOrEmpty(cdnEmptyUrl))
            {
                return AdjustUrlScheme(cdnEmptyUrl);
            }
            else return string.Empty;
        }

        internal static string BlankCatalogImagePath()
        {
            string cdnEmptyUrl = PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting("EmptyCatalogImageLocation");
            if (!String.IsNullOrEmpty(cdnEmptyUrl))
            {
                return AdjustUrlScheme(cdnEmptyUrl);
            }
            else return string.Empty;
        }
        
        internal static string BlankMarketingImagePath()
        {
            string cdnEmptyUrl = PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting("EmptyMarketingImageLocation");
            if (!String.IsNullOrEmpty(cdnEmptyUrl))
            {
                return AdjustUrlScheme(cdnEmptyUrl);
            }
            else return string.Empty;
        }

        internal static string BlankCssPath()
        {
            string cdnEmptyUrl = PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting("EmptyStyleLocation");
            if (!String.IsNullOrEmpty(cdnEmptyUrl))
            {
                return AdjustUrlScheme(cdnEmptyUrl);
            }
            else return string.Empty;
        }

        internal static string BlankSitePath()
        {
            string cdnEmptyUrl = PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting("EmptyLocation");
            if (!String.IsNullOrEmpty(cdnEmptyUrl))
            {
                return AdjustUrlScheme(cdnEmptyUrl);
            }
            else return string.Empty;
        }

        /// <summary>
        /// Gets the base url for area.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>The base url for the area.</returns>
        internal static string GetBaseUrlForArea(CdnArea area)
        {
			return GetBaseUrlForArea(area.ToString());
        }

		/// <summary>
		/// Gets the base url for area.
		/// </summary>
		/// <param name="area">The area.</param>
		/// <returns>The base url for the area.</returns>
		internal static string GetBaseUrlForArea(string area)
		{
			string cdnUrl;
			if (!HideDependentCalls)
			{
				cdnUrl = PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting(area);
			}
			else
			{
				cdnUrl = PresentationServiceLocator.Current.SiteSettingProvider.GetFromWebSetting("EmptyLocation");
			}

			if (!String.IsNullOrEmpty(cdnUrl))
			{
				if (IsAbsoluteUrl(cdnUrl))
				{
					// An area's base is made to end with a slash; the empty location is a file.
					return AdjustUrlScheme(HideDependentCalls || cdnUrl.EndsWith("/", StringComparison.Ordinal) ? cdnUrl : cdnUrl + "/");
				}
				// A url that is not absolute is made to end with a slash.
				if (!cdnUrl.Substring(cdnUrl.Length - 1).Equals("/"))
				{
					cdnUrl += "/";
				}
				return cdnUrl;
			}

            return string.Empty;
        }
        #endregion
    }
}
