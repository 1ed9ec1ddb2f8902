namespace CommerceServerContrib.Web
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Xml.XPath;
    using CommerceServer.Foundation;
    using CommerceServerContrib.CrossTier;
    using CommerceServerContrib.CrossTier.Entities;
    using CommerceServerContrib.CrossTier.Interfaces;    

    /// <summary>
    /// HTTP wrapper.
    /// </summary>
    public class Html : IRenderExtensionObjectProvider
    {
        private const string SchemeHostSeparator = "://";
        private const string AspxPageType = ".aspx";

        /// <summary>
        /// The catalog image manager.
        /// </summary>
        private readonly ICatalogImageManager _catalogImageManager = PresentationServiceLocator.Current.GetImplementation<ICatalogImageManager>();

        /// <summary>
        /// Gets the extension object name.
        /// </summary>
        public string ExtensionObjectName
        {
            get
            {
                return "html";
            }
        }

        /// <summary>
        /// Converts this string to uppercase.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>Uppercase string.</returns>
        public string ToUpper(string value)
        {
            ParameterChecker.CheckForNull(value, "value");
            return value.ToUpper(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Converts this string to InvariantCulture uppercase.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>Uppercase string.</returns>
        public string ToInvariantUpper(string value)
        {
            ParameterChecker.CheckForNull(value, "value");
            return value.ToUpper(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts this string to lowercase.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>Lowercase string.</returns>
        public string ToLower(string value)
        {
            ParameterChecker.CheckForNull(value, "value");
            return value.ToLower(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Converts this string to invariant culture lowercase.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <returns>Lowercase string.</returns>
        public string ToInvariantLower(string value)
        {
            ParameterChecker.CheckForNull(value, "value");
            return value.ToLower(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns a value that indicates whether value1 equals value2 
        /// using current culture insensitive comparison.
        /// </summary>
        /// <param name="value1">Value1.</param>
        /// <param name="value2">Value2.</param>
        /// <returns>true if value1 equals value2; otherwise, false.</returns>
        public bool StringInsensitiveEqual(string value1, string value2)
        {
            ParameterChecker.CheckForNull(value1, "value1");
            ParameterChecker.CheckForNull(value2, "value2");
            return value1.Equals(value2, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Returns a value that indicates whether value1 equals value2 
        /// using ordinal(binary) culture insensitive comparison.
        /// </summary>
        /// <param name="value1">Value1.</param>
        /// <param name="value2">Value2.</param>
        /// <returns>true if value1 equals value2.</returns>
        public bool StringOrdinalIgnoreCaseEqual(string value1, string value2)
        {
            return value1.Equals(value2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adjusts the URL scheme to match the current running scheme.
        /// </summary>
        /// <param name="url">Url to adjust.</param>
        /// <returns>String containing adjusted absolute URL.</returns>
        public string AdjustUrlScheme(string url)
        {
            return CdnHelper.AdjustUrlScheme(url);
        }

        /// <summary>
        /// Sets the value of an HTTP cookie.
        /// </summary>
        /// <param name="cookieName">Name of the cookie.</param>
        /// <param name="value">Cookie value.</param>
        public void SetCookie(string cookieName, string value)
        {
            UserCookieHelper.SetCookie(cookieName, value);
        }

        /// <summary>
        /// Returns the full image path based on relative path.
        /// </summary>
        /// <param name="relativePath">Relative path to the image.</param>
        /// <returns>Absolute path to the image.</returns>
        public string CdnSiteImagePath(string relativePath)
        {
            return CdnHelper.CreateSiteImageUrl(relativePath);
        }

        /// <summary>
        /// Returns fully qualified html for an image tag.
        /// </summary>
        /// <param name="relativePath">Relative path to the image.</param>
        /// <returns>Img tag string value with fully qualified image path.</returns>
        public string CdnSiteImage(string relativePath)
        {
            return this.CdnSiteImage(relativePath, string.Empty);
        }

        /// <summary>
        /// Returns fully qualified html for an image tag.
        /// </summary>
        /// <param name="relativePath">Relative path to the image.</param>
        /// <param name="attributes">Html attributes.</param>
        /// <returns>Image tag string value with fully qualified image path.</returns>
        public string CdnSiteImage(string relativePath, string attributes)
        {
            ParameterChecker.CheckForNullOrEmpty(relativePath, "relativePath");

            var element = new GenericHtmlElement("img");
            element.EncodedAttributeString = attributes;
            element.AddAttribute("src", CdnHelper.CreateSiteImageUrl(relativePath));
     
            return element.ToString();
        }

        /// <summary>
        /// Returns fully qualified html for an image tag.
        /// </summary>
        /// <param name="relativePath">Relative path to the image.</param>
        /// <returns>Img tag string value with fully qualified image path.</returns>
        public string CdnCatalogImage(string relativePath)
        {
            return this.CdnCatalogImage(relativePath, string.Empty);
        }

        /// <summary>
        /// Returns fully qualified html for an image tag.
        /// </summary>
        /// <param name="relativePath">Relative path to the image.</param>
        /// <param name="attributes">Html attributes.</param>
        /// <returns>Image tag string value with fully qualified image path.</returns>
        public string CdnCatalogImage(string relativePath, string attributes)
        {
            ParameterChecker.CheckForNullOrEmpty(relativePath, "relativePath");

            var element = new GenericHtmlElement("img");
            element.EncodedAttributeString = attributes;
            element.AddAttribute("src", CdnHelper.CreateCatalogImageUrl(relativePath));

            return element.ToString();          
        }

        /// <summary>
        /// Prefixes every image source in the given html with the marketing image root Url.
        /// </summary>
        /// <param name="htmlData">Html containing image sources.</param>
        /// <returns>Html with marketing image sources.</returns>
        public string CdnMarketingImagePath(string htmlData)
        {
            var marketingImageRootUrl = CdnHelper.CreateMarketingImageUrl("/");

            return htmlData.Replace(@"src=""", @"src=""" + marketingImageRootUrl);
        }

        /// <summary>
        /// Returns fully qualified html for an image tag.
        /// </summary>
        /// <param name="relativePath">Relative path to the image.</param>
        /// <returns>Img tag string value with fully qualified image path.</returns>
        public string CdnMarketingImage(string relativePath)
        {
            return this.CdnMarketingImage(relativePath, string.Empty);
        }

        /// <summary>
        /// Returns fully qualified html for an image tag.
        /// </summary>
        /// <param name="relativePath">Relative path to the image.</param>
        /// <param name="attributes">Html attributes.</param>
        /// <returns>Image tag string value with fully qualified image path.</returns>
        public string CdnMarketingImage(string relativePath, string attributes)
        {
            ParameterChecker.CheckForNullOrEmpty(relativePath, "Relative Path");

            var element = new GenericHtmlElement("img");
            element.EncodedAttributeString = attributes;
            element.AddAttribute("src", CdnHelper.CreateMarketingImageUrl(relativePath));

            return element.ToString();
        }

        /// <summary>
        /// Returns fully qualified script html tag.
        /// </summary>
        /// <param name="relativePath">Relative path to the script.</param>
        /// <returns>Fully qualified script html tag.</returns>
        public string CdnScript(string relativePath)
        {
            ParameterChecker.CheckForNullOrEmpty(relativePath, "Relative Path");

            var element = new GenericHtmlElement("script");
            element.SelfCloseElement = false;
            element.AddAttribute("type", "text/javascript");
            element.AddAttribute("src", CdnHelper.CreateScriptUrl(relativePath));

            return element.ToString() + HtmlElement.ClosingElement("script");
        }

        /// <summary>
        /// Returns a Url for the given path and area.
        /// </summary>
        /// <param name="relativePath">Relative path to the resource.</param>
        /// <param name="area">Cdn Area the relative path is relative to.</param>
        /// <returns>Url in the given area.</returns>
        public string CdnUrl(string relativePath, string area)
        {
            ParameterChecker.CheckForNullOrEmpty(relativePath, "Path");
            ParameterChecker.CheckForNullOrEmpty(area, "area");

            return CdnHelper.CdnUrl(relativePath, area);
        }

        /// <summary>
        /// Finds a money value in string and replaces it with money with currency.
        /// </summary>
        /// <param name="value">String to find currency in.</param>
        /// <returns>string with replaced currency.</returns>        
        public string FindAndPrintMoney(string value)
        {
            const string Pattern = @"\d+(\.\d{1,2})?";
            MatchEvaluator evaluator = new MatchEvaluator(Replacer);
            string replacedString = Regex.Replace(value, Pattern, evaluator);
            return replacedString;
        }

        /// <summary>
        /// Matches the replacer.
        /// </summary>
        /// <param name="match">Match.</param>
        /// <returns>String replacing match.</returns>
        public string Replacer(Capture match)
        {
            var replaceValue = PrintMoney(match.Value, PresentationServiceLocator.Current.SiteContext.CultureUICode);
            return replaceValue;
        }

        /// <summary>
        /// Prints Money Value.
        /// </summary>
        /// <param name="value">Value to add formatting to.</param>
        /// <returns>String with money.</returns>        
        public string PrintMoney(string value)
        {
            return this.PrintMoney(value, PresentationServiceLocator.Current.SiteContext.CultureUICode);
        }

        /// <summary>
        /// Resturns a formatted money currency string based on a given Currency format. ex: 3.99 USD will yield $3.99. 
        /// </summary>
        /// <param name="value">Monetary value.</param>
        /// <param name="cultureFormat">Currency format to use.</param>
        /// <returns>Formatted money currency.</returns>
        public string PrintMoney(string value, string cultureFormat)
        {
            return Money.PrintMoney(value, cultureFormat);
        }

        /// <summary>
        /// Gets a string from a location and with given key.
        /// </summary>
        /// <param name="location">Location.</param>
        /// <param name="key">Key.</param>
        /// <returns>String with value.</returns>        
        public string GetResource(string location, string key)
        {
            return ResourceHelper.Get(location, key);
        }
        
        /// <summary>
        /// Retrieves the first catalog image path from the delimited list of catalog image names. 
        /// The catalog image names are delimited by semi-colons.
        /// </summary>
        /// <param name="delimitedCatalogImageName">The delimited catalog image name.</param>
        /// <param name="imageSize">The image size. Typically thumbnail or product.</param>
        /// <returns>The first catalog image path.</returns>
        public string GetFirstCatalogImagePath(string delimitedCatalogImageName, string imageSize)
        {
            return this._catalogImageManager.GetFirstCatalogImagePath(delimitedCatalogImageName, imageSize);
        }

        /// <summary>
        /// Retrieves the alternative catalog image paths from the delimited list of catalog image names. 
        /// The catalog image names are delimited by semi-colons.
        /// The return xml will be in the form: &lt;Images&gt;&lt;Image&gt;path&lt;/Image&gt;&lt;Image&gt;path&lt;/Image&gt;&lt;/Images&gt;
        /// </summary>
        /// <param name="delimitedCatalogImageName">The delimited catalog image name.</param>
        /// <param name="imageSize">The image size. Typically thumbnail or product.</param>
        /// <returns>The xml containing the alternate catalog image paths.</returns>
        public XPathNodeIterator GetAlternativeCatalogImagePaths(string delimitedCatalogImageName, string imageSize)
        {
            return this._catalogImageManager.GetAlternativeCatalogImagePaths(delimitedCatalogImageName, imageSize);
        }        

        /// <summary>
        /// Retrieves the alternative catalog image paths from the delimited list of catalog image names in a list. 
        /// The catalog image names are delimited by semi-colons.
        /// </summary>
        /// <param name="delimitedCatalogImageName">The delimited catalog image name.</param>
        /// <param name="imageSize">The image size. Typically thumbnail or product.</param>
        /// <returns>The list of alternate catalog image paths.</returns>
        public List<string> GetAlternativeCatalogImagePathsNoXml(string delimitedCatalogImageName, string imageSize)
        {
            return this._catalogImageManager.GetAlternativeCatalogImagePathsNoXml(delimitedCatalogImageName, imageSize);
        }     

        /// <summary>
        /// Build URL by combing incoming parameters (key, value pairs) with the current URL.
        /// </summary>
        /// <param name="key">Key. Can not be null or emply.</param>
        /// <param name="value">Value. Can be empty or null if the key/value pair is to be removed from URL.</param>
        /// <returns>New URL.</returns>
        public string SetAndReturnNewUrl(string key, string value)
        {
            var urlBuilder = UrlBuilder.CurrentUrl;
            urlBuilder.QueryList.AddOrSet(key, value);
            return urlBuilder.ToString();
        }

        /// <summary>
        /// Build URL by combing incoming parameters (key, value pairs) with the current URL.
        /// </summary>
        /// <param name="url">Url to build off.</param>
        /// <param name="key">Key. Can not be null or emply.</param>
        /// <param name="value">Value. Can be empty or null if the key/value pair is to be removed from URL.</param>
        /// <returns>New URL.</returns>
        public string SetAndReturnNewUrl(string url, string key, string value)
        {
            var urlBuilder = new UrlBuilder(url);
            urlBuilder.QueryList.AddOrSet(key, value);
            return urlBuilder.ToString();
        }

        /// <summary>
        /// Authorizes user based on role.
        /// </summary>
        /// <param name="requiredRole">Rquired role.</param>
        /// <returns>True if has required role.</returns>
        public bool IsAuthorized(string requiredRole)
        {
            IAuthorizationEvaluator authorizationEvaluator = PresentationServiceLocator.Current.AuthorizationEvaluator;

            return authorizationEvaluator.EvaluateAuthorization(requiredRole);
        }

        /// <summary>
        /// Returns Today's date.
        /// </summary>
        /// <returns>Today.</returns>
        public string CurrentDate()
        {
            return this.CurrentDate("D");
        }

        /// <summary>
        /// Returns Today's date with a given format.
        /// </summary>
        /// <param name="format">Date format.</param>
        /// <returns>Today.</returns>
        public string CurrentDate(string format)
        {
            DateTime today = DateTime.Today;
            today = today.Date;
            return today.ToString(format, PresentationServiceLocator.Current.SiteContext.UICulture);
        }

        /// <summary>
        /// Returns Now.
        /// </summary>
        /// <returns>Now.</returns>
        public string CurrentNow()
        {
            return this.CurrentNow("s");
        }

        /// <summary>
        /// Returns Now with a given format.
        /// </summary>
        /// <param name="format">Now format.</param>
        /// <returns>Now.</returns>
        public string CurrentNow(string format)
        {
            return DateTime.Now.ToString(format, PresentationServiceLocator.Current.SiteContext.UICulture);
        }

        /// <summary>
        /// Returns true if the given date is earlier than Now in the site's timezone.
        /// </summary>
        /// <param name="date">A date converted into a string (ex. DateTime.ToString())</param>
        /// <returns>Return true if the date is sooner than Now.</returns>
        public bool IsDateEarlierThanNow(string date)
        {
            ICommerceContext commerceContext = PresentationServiceLocator.Current.SiteContext;
            return Convert.ToDateTime(date, commerceContext.UICulture).CompareTo(commerceContext.CurrentDateTime) < 0;
        }

        /// <summary>
        /// Returns a string using specified string format.
        /// </summary>
        /// <param name="value">The value being formatted.</param>
        /// <param name="arg">The argument.</param>
        /// <returns>Returns a string using specified string format.</returns>
        public string FormatString(string value, string arg)
        {
            return string.Format(CultureInfo.InvariantCulture, value, arg);
        }

        /// <summary>
        /// Formats the date.
        /// </summary>
        /// <param name="dateToFormat">Date to format.</param>
        /// <returns>Formated Date.</returns>
        public string FormatDate(string dateToFormat)
        {
            return this.FormatDate(dateToFormat, "D");
        }

        /// <summary>
        /// Formats the date.
        /// </summary>
        /// <param name="dateToFormat">Date to format.</param>
        /// <param name="format">Date format.</param>
        /// <returns>Formatted date.</returns>
        public string FormatDate(string dateToFormat, string format)
        {
            var culture = PresentationServiceLocator.Current.SiteContext.UICulture;
            return Convert.ToDateTime(dateToFormat, culture).ToString(format, culture);
        }

        /// <summary>
        /// Gets the date format.
        /// </summary>
        /// <param name="longFormat">if set to <c>true</c> [long format].</param>
        /// <returns>Date and Time in string format</returns>
        public string GetDateFormat(bool longFormat)
        {
            DateTimeFormatInfo siteDateTimeFormat = PresentationServiceLocator.Current.SiteContext.UICulture.DateTimeFormat;
            return longFormat ? siteDateTimeFormat.LongDatePattern : siteDateTimeFormat.ShortDatePattern;
        }
        
        /// <summary>
        /// Get the date Nmumber of years from today in 4 digit year format with the current culture info.
        /// </summary>       
        /// <param name="numberOfYears">Number Of years from current year.</param>
        /// <returns>Returns the current year in the given format.</returns>
        public string CurrentYear(int numberOfYears)
        {
            DateTime currentDateTime = System.DateTime.Now;
            currentDateTime = currentDateTime.AddYears(numberOfYears);
            return currentDateTime.Year.ToString("0000", PresentationServiceLocator.Current.SiteContext.UICulture);
        }

        /// <summary>
        /// Creates a new Guid.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>New Guid.</returns>
        public string NewGuid(string format)
        {
            return System.Guid.NewGuid().ToString(format);
        }

        /// <summary>
        /// Converts number represented as a string to its string representation.
        /// </summary>
        /// <param name="number">String representation of integer.</param>
        /// <returns>Integer as string or original string, if could not convert.</returns>
        public string IntegerToString(string number)
        {
            int strToInt = 0;
            return Int32.TryParse(number, System.Globalization.NumberStyles.Number, PresentationServiceLocator.Current.SiteContext.UICulture, out strToInt) ? strToInt.ToString(PresentationServiceLocator.Current.SiteContext.UICulture) : number;
        }

        /// <summary>
        /// A request method the checks user page navigation in the checkout and sends the user to the proper step.
        /// </summary>
        /// <param name="isBasketEmpty">Shopping Cart Empty.</param>
        /// <param name="shippingSpecified">Shipping Specified.</param>
        /// <param name="billingSpecified">BillingSpecified.</param>
        public virtual void EnsureCheckoutAuthentication(bool isBasketEmpty, bool shippingSpecified, bool billingSpecified)
        {
            var siteSettingProvider = PresentationServiceLocator.Current.SiteSettingProvider;
            var currentContext = PresentationServiceLocator.Current.SiteContext;
            var returnUrl = siteSettingProvider.GetFromWebSetting("CartPageUrl");

            if (isBasketEmpty && !shippingSpecified && !billingSpecified)
            {
                currentContext.RedirectTo(returnUrl, true);
            }

            bool isAuthenticated = currentContext.IsUserAuthenticated;

            bool isGuestCheckout = false;
            string isGuestCheckoutCookieName = PresentationServiceLocator.Current.BrandContext.Name + "_isGuestCheckoutCookieName";
            HttpCookie requestCookie = currentContext.CurrentContext.Request.Cookies[isGuestCheckoutCookieName];
            if (requestCookie != null)
            {
                isGuestCheckout = bool.Parse(requestCookie.Value);
            }

            // Verify query string value from the QueryStringProvider - to determine if we are in checkout.
            IQueryStringProvider qProvider = PresentationServiceLocator.Current.GetImplementation<IQueryStringProvider>();
            var queryStringParameter = qProvider.GetQueryString("FromCheckoutUrlKey");

            // Get the signin page path so we can redirect there.
            var signInPageUrl = siteSettingProvider.GetFromWebSetting("SignInPageUrl");

            if (isAuthenticated || isGuestCheckout)
            {
                bool isValidPreviousPage = false;

                // We check the query string to see if the request has "FromCheckoutUrlKey=true" and if it exists, we will let the request through.
                if (currentContext.CurrentContext.Request.QueryString[queryStringParameter.QueryParameterKey] != null)
                {
                    isValidPreviousPage = Convert.ToBoolean(currentContext.CurrentContext.Request.QueryString[queryStringParameter.QueryParameterKey], CultureInfo.InvariantCulture);
                }

                string previousPageUrl = currentContext.CurrentContext.Request.UrlReferrer != null ? currentContext.CurrentContext.Request.UrlReferrer.AbsolutePath : string.Empty;

                if (!string.IsNullOrEmpty(previousPageUrl) && !previousPageUrl.EndsWith(AspxPageType, StringComparison.OrdinalIgnoreCase))
                {
                    previousPageUrl = siteSettingProvider.ConvertFriendlyToPhysicalUrl(previousPageUrl);
                }

                if (!string.IsNullOrEmpty(previousPageUrl))
                {
                    List<SiteSettingsResponse> checkoutSteps = siteSettingProvider.GetSiteSettings("CheckoutSteps");
                    var createAccountPageUrl = siteSettingProvider.GetFromWebSetting("CreateAccountPageUrl");

                    // If the previous page is a checkout step page or the cart page or the sign in page or the registration page we will let it through.
                    isValidPreviousPage = isValidPreviousPage || checkoutSteps.Find(ssr => ssr.Value.Equals(previousPageUrl, StringComparison.OrdinalIgnoreCase)) != null || 
                                           previousPageUrl.Equals(returnUrl, StringComparison.OrdinalIgnoreCase) ||
                                           previousPageUrl.Equals(createAccountPageUrl, StringComparison.OrdinalIgnoreCase) ||
                                           previousPageUrl.Equals(signInPageUrl, StringComparison.OrdinalIgnoreCase);
                }

                // Otherwise we redirect to the cart page;
                if (!isValidPreviousPage)
                {
                    currentContext.RedirectTo(returnUrl, true);
                }
            }
            else
            {
                // If the request is coming from another page we append the query string and send the user to the sign in page.
                string queryString = "ReturnUrl=" + siteSettingProvider.GetFromWebSetting("Step1");
                string returnUrlQuery = queryStringParameter.QueryParameterKey + "=true";
                string target = signInPageUrl + "?" + queryString + "&" + returnUrlQuery;

                currentContext.RedirectTo(target, true);
            }
        }

        /// <summary>
        /// Returns the culture right now.
        /// </summary>
        /// <returns>The Ui Culture.</returns>
        public string GetUiCulture()
        {
            return PresentationServiceLocator.Current.SiteContext.UICulture.Name;
        }

        /// <summary>
        /// This function changes the hostname of a URL and should be used for multi-site or complex site scenarios when redirects or url construction needs to change the host.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="newHost">The new host.</param>
        /// <returns>Modified URL.</returns>
        public string SwitchUrlHost(string url, string newHost)
        {
            // Strip SchemeHostSeparator characters before attempting to Uri.  Other schemes we aren't concerned with.
            if (url.IndexOf(SchemeHostSeparator, StringComparison.OrdinalIgnoreCase) > -1)
            {
                Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
                string hostUrl = uri.Scheme + SchemeHostSeparator + uri.Host;

                if (uri.Port != 80 && uri.Port != 443)
                {
                    hostUrl += ":" + uri.Port;
                }

                url = url.Replace(hostUrl, newHost.TrimEnd('/'));
            }

            return url;
        }

        /// <summary>
        /// Returns the name of the current page.
        /// </summary>
        /// <returns>Name of the current page.</returns>
        public string CurrentPageName()
        {
            return UrlBuilder.CurrentUrl.PageName;
        }

        /// <summary>
        /// Gets URL domain of the current URL.
        /// </summary>
        /// <returns>URL domain.</returns>
        public string GetUrlDomain()
        {
            return UrlBuilder.CurrentUrl.UrlDomain;
        }

        /// <summary>
        /// This function appends SSL operators to the request html (meaning https:// instead of http:// and load balance to SSL load balancer if using Proxy).
        /// </summary>
        /// <param name="url">Url to redirect to.</param>
        public void Redirect(string url)
        {
            PresentationServiceLocator.Current.SiteContext.RedirectTo(url, true);
        }

        /// <summary>
        /// This function redirects the request to 404 page. 
        /// </summary>
        public void Redirect404()
        {
            PresentationServiceLocator.Current.SiteContext.RedirectTo404();
        }

        /// <summary>
        /// Returns the URL without any query string parameters attached (e.g. ?pageId=1234)
        /// </summary>
        /// <returns>String containing base URL.</returns>
        public string GetBaseUrl()
        {
            var queryList = UrlBuilder.CurrentUrl.QueryList.ToString();

            return queryList.Length == 0 ? UrlBuilder.CurrentUrl.ToString() : UrlBuilder.CurrentUrl.ToString().Replace(queryList, string.Empty);
        }

        /// <summary>
        /// Get current URL.
        /// </summary>
        /// <returns>Current url string.</returns>        
        public string GetCurrentUrl()
        {
            return UrlBuilder.CurrentUrl.ToString();
        }

        /// <summary>
        /// Get Query list for the given URL.
        /// </summary>
        /// <returns>Query string list string.</returns>
        public string GetQueryListFromUrl()
        {
            return UrlBuilder.CurrentUrl.QueryList.ToString();
        }

        /// <summary>
        /// Encodes a string to be represented as a string literal.
        /// </summary>
        /// <param name="value">String to encode.</param>
        /// <returns>The encoded string.</returns>        
        public string JavaScriptEncode(string value)
        {
            return Microsoft.Security.Application.Encoder.JavaScriptEncode(value, false);
        }

        /// <summary>
        /// Encodes a URL string.
        /// </summary>
        /// <param name="value">String to encode.</param>
        /// <returns>URL encoded string.</returns>
        public string UrlEncode(string value)
        {
            return Microsoft.Security.Application.Encoder.UrlEncode(value);
        }

        /// <summary>
        /// Encodes a string for use in HTML.
        /// </summary>
        /// <param name="value">String to encode.</param>
        /// <returns>Encoded string.</returns>
        public string HtmlEncode(string value)
        {
            return Microsoft.Security.Application.Encoder.HtmlEncode(value);
        }

        /// <summary>
        /// Encodes a string for use in HTML attributes.
        /// </summary>
        /// <param name="value">String to encode.</param>
        /// <returns>The encoded string.</returns>
        public string HtmlAttributeEncode(string value)
        {
            return Microsoft.Security.Application.Encoder.HtmlAttributeEncode(value);
        }

        /// <summary>
        /// Allows to clean user input rich in HTML from potency dangerous characters.
        /// </summary>
        /// <param name="value">Html string to sanitize.</param>
        /// <returns>Sanitized HTML.</returns>
        public string GetSafeHtmlFragment(string value)
        {
            return Microsoft.Security.Application.Sanitizer.GetSafeHtmlFragment(value);
        }

        /// <summary>
        /// Converts the an avg user rating to an image key, which can the be used to lookup  image URL based on the key.
        /// </summary>
        /// <param name="rating">User Rating of a product.</param>
        /// <returns>Rating as image key or empty string.</returns>
        public string RatingToImageKey(string rating)
        {
            if (string.IsNullOrEmpty(rating))
            {
                return string.Empty;
            }

            try
            {
                decimal decRating = Convert.ToDecimal(rating, CultureInfo.InvariantCulture);
                int intRating = (int)decRating;
                int decimalRating = (decRating - intRating) < 0.5M ? 0 : 5;
                return intRating.ToString() + decimalRating.ToString();
            }
            catch (FormatException e)
            {
                CLTrace.Warning(CLTraceSource.CommerceExceptionHandlerTraceSource, "Html.RatingToImageKey: FormatException while converting \"{0}\" to a decimal value: {1}", rating, e);
                return string.Empty;
            }
            catch (OverflowException e)
            {
                CLTrace.Warning(CLTraceSource.CommerceExceptionHandlerTraceSource, "Html.RatingToImageKey: OverflowException while converting \"{0}\" to a decimal value: {1}", rating, e);
                return string.Empty;
            }                     
        }

        /// <summary>
        /// Gets the render extension objects.
        /// </summary>
        /// <returns>Render extension objects.</returns>
        public RenderExtensionObjects GetRenderExtensionObjects()
        {
            var renderExtensionObjects = new RenderExtensionObjects();
            renderExtensionObjects.Add(new RenderExtensionObject(this.ExtensionObjectName, this));
            return renderExtensionObjects;
        }        
    }
}
