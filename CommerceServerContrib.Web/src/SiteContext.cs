/*
 * Answers per-request questions for store pages by reading the HttpContext it was built with (else
 * the ambient HttpContext.Current), the
 * current thread's cultures and services from PresentationServiceLocator. Secure-connection
 * detection feeds sign-in detection. When the authentication provider requires SSL and the request
 * is neither HTTPS nor on the SSL offload port, sign-in is judged from the caller-set User rather
 * than the request identity. Redirects go through a domain whitelist, and a refused one falls
 * through to RedirectTo404. That method sets status 404 and ends the response, redirecting first
 * to the customErrors page when one is configured. Both redirect methods return without doing
 * anything when the presentation configuration disables redirects.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using CommerceServerContrib.CrossTier.Configuration;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServer.Foundation;
using Microsoft.Practices.Unity;

namespace CommerceServerContrib.Web
{
    public class SiteContext : ICommerceContext, ISiteContext
    {
        #region Variables

        private HttpContext _currentContext;
        /// <summary>
        /// Backs the User property; it is filled only through the setter and is what
        /// IsUserAuthenticated reads on non-secure requests when SSL is required.
        /// </summary>
        private User _user;

        #endregion

        #region Constructors (2)

        /// <summary>
        /// Unity uses this parameterless constructor, so the container builds the instance without
        /// an HttpContext, and the properties read HttpContext.Current on each access.
        /// </summary>
        [InjectionConstructor]
        public SiteContext()
        {
        }

        public SiteContext(HttpContext httpContext)
        {
            ParameterChecker.CheckForNull(httpContext, "httpContext");
            _currentContext = httpContext;
        }

        #endregion

        #region Properties (37)

        public virtual User User
        {
            get { return _user; }
            set { _user = value;  }
        }

        /// <summary>
        ///     Indicates whether the current user of the site is logged in or not.
        /// </summary>
        public virtual bool IsUserAuthenticated
        {
            get
            {
                var authenticationProvider = PresentationServiceLocator.Current.GetImplementation<IAuthenticationProvider>();

                // On a plain HTTP request with SSL required, the request identity is not
                // consulted, so a signed-in shopper on an http page counts as authenticated only
                // if User was set with a non-empty Name.
                if (authenticationProvider.RequireSsl && !IsSecureConnection)
                {
                    return User != null && !string.IsNullOrEmpty(User.Name);
                }
                else
                {
                    // Otherwise the ASP.NET principal decides; UserReference yields null when
                    // there is no principal or it is not authenticated.
                    return UserReference != null && UserReference.IsAuthenticated;
                }
            }
        }

        /// <summary>
        ///     Indicates whether the current user of the site is anonymous or not.
        /// </summary>
        public virtual bool IsAnonymous
        {
            get { return !IsUserAuthenticated; }
        }

        /// <summary>
        ///     Represents the current local DateTime.
        /// </summary>
        public virtual DateTime CurrentDateTime
        {
            get { return DateTime.Now; }
        }

        /// <summary>
        ///     Gets the name of the culture used by the current thread.
        /// </summary>
        public virtual string CultureCode
        {
            get
            {
                return Culture.Name;
            }
        }

        /// <summary>
        ///     Returns the name of the culture for resource lookups for the current thread.
        /// </summary>
        public virtual string CultureUICode
        {
            get { return UICulture.Name; }
        }

        /// <summary>
        ///     Gets the culture of the current thread.
        /// </summary>
        public virtual CultureInfo Culture
        {
            get { return Thread.CurrentThread.CurrentCulture; }
        }

        /// <summary>
        ///     Gets the UI culture of the current thread.
        /// </summary>
        public virtual CultureInfo UICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
        }

        /// <summary>
        ///     Gets the name of the default basket to use.
        /// </summary>
        public virtual string DefaultBasketName
        {
            get { return "Default"; }
        }

        /// <summary>
        ///     Gets the default type of the basket.
        /// </summary>
        public virtual int DefaultBasketType
        {
            get { return 0; }
        }

        /// <summary>
        ///     Gets the context items of the current context.
        /// </summary>
        public virtual IDictionary ContextItems
        {
            // Null outside a request, so callers must check before reading or storing per-request
            // items.
            get { return CurrentContext != null ? CurrentContext.Items : null; }
        }

        /// <summary>
        ///        Gets the full url path that's being accessed.
        ///    </summary>
        public virtual string FullLocationPath
        {
            get
            {
                // PathAndQuery keeps the query string but drops scheme and host, so a request for
                // a services page with ?id=3 yields /services/... with ?id=3.
                return CurrentContext != null ? CurrentContext.Request.Url.PathAndQuery : null;
            }
        }


        /// <summary>
        ///        Gets the current.
        ///    </summary>
        /// <value>The current.</value>
        public virtual HttpContext CurrentContext
        {
            get { return _currentContext ?? HttpContext.Current; }
        }


        public virtual string Browser
        {
            get { return CurrentContext.Request.Browser.Browser; }
        }

        /// <summary>
        /// Determines whether this instance is secure connection.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is secure connection; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsSecureConnection
        {
            get
            {
                if (CurrentContext == null)
                {
                    return false;
                }

                // HTTPS as seen by ASP.NET itself is checked first, and then the offload port is
                // tried.
                if (CurrentContext.Request.IsSecureConnection)
                {
                    return true;
                }

                // A request that reached the server on the configured offload port is treated as
                // secure even though ASP.NET saw plain HTTP.
                if (IsFromSslOffload)
                {
                    return true;
                }

                return false;
            }
        }

        public virtual string SiteId
        {
            get { return "Root"; }
        }

        public bool IsAjaxCall
        {
            // Case-insensitive prefix test on the path, so /Services/Basket matches; it needs a
            // current request, because FullLocationPath is null without one.
            get { return FullLocationPath.StartsWith("/services/", StringComparison.OrdinalIgnoreCase); }
        }

        private System.Security.Principal.IIdentity UserReference
        {
            get { return (CurrentContext.User != null && CurrentContext.User.Identity.IsAuthenticated) ? CurrentContext.User.Identity : null; }
        }

        private bool IsFromSslOffload
        {
            // Compares only the port of the request URL with the brand's SslOffloadPort; the
            // scheme is not examined.
            get { return CurrentContext.Request.Url.Port == PresentationServiceLocator.Current.BrandContext.SecurePageSettings.SslOffloadPort; }
        }

        #endregion

        #region Methods (8)

        /// <summary>
        ///     Redirects the client browser to the specified URL.
        ///     If the endResponse is true, also calls Response.End.
        /// </summary>
        public virtual void RedirectTo(string path, bool endResponse)
        {
            // Based on a security scan, the application should not allow redirects to other domains.

            if (CommerceLiveConfiguration.Presentation.DisableRedirects)
            {
                return;
            }

            // Null or empty paths, and relative ones such as ~/basket.aspx, stay allowed; only
            // absolute URLs are tested against the whitelist.
            var isRedirectAllowed = true;
            if (!string.IsNullOrEmpty(path))
            {
                //Url can be relative.
                var pathUri = new Uri(path, UriKind.RelativeOrAbsolute);
                if (pathUri.IsAbsoluteUri)
                {
                    // Only the host is used, lower-cased, so a mixed-case host matches its
                    // lower-case whitelist entry regardless of scheme, port or path.
                    var domain = pathUri.Host.ToLowerInvariant();
                    // Check whitelist setting
                    isRedirectAllowed = PresentationServiceLocator.Current.SiteSettingProvider.HasSiteSetting(domain, "DomainWhiteList");
                }
            }

            if (isRedirectAllowed)
            {
                CurrentContext.Response.Redirect(path, endResponse);
            }
            else
            {
                // A refused absolute URL never reaches the client; the shopper gets the not-found
                // handling instead.
                RedirectTo404();
            }
        }

        /// <summary>
        /// Redirects to 404 Page not found.
        /// </summary>
        public void RedirectTo404()
        {
            if (CommerceLiveConfiguration.Presentation.DisableRedirects)
            {
                return;
            }

            // The 404 status stands when no customErrors redirect applies; a redirect below
            // replaces it with a redirect status.
            CurrentContext.Response.StatusCode = 404;
            // Opens the application's root web.config on every call, and customErrors is honoured
            // only when Mode is On, not RemoteOnly.
            var config = WebConfigurationManager.OpenWebConfiguration("~");
            if (config != null)
            {
                var customErrorsSection = (CustomErrorsSection)config.GetSection("system.web/customErrors");
                if (customErrorsSection != null && customErrorsSection.Mode == CustomErrorsMode.On)
                {
                    // A specific 404 entry takes precedence over DefaultRedirect.
                    var fourOhFourError = customErrorsSection.Errors["404"];
                    if (fourOhFourError != null)
                    {
                        CurrentContext.Response.Redirect(fourOhFourError.Redirect, true);
                    }
                    else if (!String.IsNullOrEmpty(customErrorsSection.DefaultRedirect))
                    {
                        CurrentContext.Response.Redirect(customErrorsSection.DefaultRedirect, true);
                    }
                }
            }
            // Reached when no redirect was issued, ending the response with the bare 404.
            CurrentContext.Response.End();
        }

        /// <summary>
        /// Maps a virtual path to a physical disk path
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public virtual string MapFilePath(string path)
        {
            string physicalPath = string.Empty;
            // Empty input returns an empty string without touching the request.
            if (string.IsNullOrEmpty(path))
                return string.Empty;

            try
            {
                if (CurrentContext != null)
                {
                    // Passing false forbids mapping into another application, so such a path
                    // raises HttpException, which is handled below.
                    physicalPath = CurrentContext.Request.MapPath(path.Replace('\\', '/'), CurrentContext.Request.ApplicationPath, false);
                }
                else
                {
                    // Without a request, a relative path is resolved against the process working
                    // directory.
                    physicalPath = new DirectoryInfo(path).FullName;
                }
            }
            catch (HttpException ex)
            {
                // The exception is passed to CommerceLiveExceptionManager; if that returns, the
                // still-empty physicalPath is returned.
                CommerceLiveExceptionManager.HandleException(ex);
            }
            return physicalPath;
        }

        /// <summary>
        /// Gets an exception to be thrown when web part property validation fails.
        /// </summary>
        /// <param name="message">Exception message.</param>
        /// <returns></returns>
        public virtual Exception GetWebPartPropertyValidationException(string message)
        {
            // Returns the exception rather than throwing it, leaving the throw to the caller.
            return new ArgumentException(message);
        }

        #endregion
    }
}
