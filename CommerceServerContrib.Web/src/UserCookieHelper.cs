/*
 * Issues, reads and removes the site's user cookies: registered, anonymous, remember-me and
 * checkout flow id. Cookie names, path, domain, anonymous timeout, SSL mode and encryption key
 * names come from the brand's user security management settings. Initialize copies them once into
 * static fields, and the methods that read those fields call it first. User cookies carry a
 * UserCookie object serialized to XML and encrypted with the secure or non-secure key, and reading
 * reverses this with the matching key. Removal overwrites a cookie with an empty value dated a day
 * in the past, on the configured path and domain.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using CommerceServerContrib.CrossTier;
using System.Collections.Generic;
using CommerceServerContrib.CrossTier.Configuration;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServerContrib.Web.Helpers;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Provides helper methods for working with the user cookies.
    /// </summary>
    public static class UserCookieHelper
    {
        #region Private fields

        /// <summary>
        /// Defaults Initialize falls back to when no anonymous or registered user settings exist;
        /// the checkout flow id name is fixed and is never taken from configuration.
        /// </summary>
        private const string AnonymousCookieDefaultName = "__CLAnonymousUser";
        private const string RegisteredCookieDefaultName = "__CLRegisteredUser";
        private const string RegisteredNonSecuredCookieDefaultName = "__CLRegisteredUserHttp";
        private const string RememberMeCookieDefaultName = "__CLRememberMe";
        private const string CheckoutFlowIdCookieName = "__CLCheckoutFlowId";

        /// <summary>
        /// SyncRoot guards the one-time load in Initialize, and _initialized is set only after
        /// every other field has been assigned.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private static bool _initialized;

        /// <summary>
        /// Path and domain applied to every cookie this class creates or removes; an empty domain
        /// leaves the cookie's Domain unset.
        /// </summary>
        private static string _domain;
        private static string _path;

        private static string _anonymousCookieName;
        private static string _rememberMeCookieName;
        private static bool _anonymousSlidingExpiration;
        private static TimeSpan _anonymousTimeout;

        private static string _registeredCookieName;
        private static string _registeredNonSecuredCookieName;
        private static bool _registeredValidateIdentity;
        private static string _secureEncryptionKeyName;
        private static string _nonSecureEncryptionKeyName;
        /// <summary>
        /// Flexible issues one registered cookie that is not Secure and uses the non-secure key;
        /// Force and Dual mark it Secure and use the secure key, and Dual also issues a non-secure
        /// companion cookie.
        /// </summary>
        private static UserCookieSslMode _sslMode;

        /// <summary>
        /// Authentication types are compared after lowercasing, so these names mark a login as a
        /// Windows identity.
        /// </summary>
        private static readonly List<string> WindowsAuthenticationTypes =
            new List<string>(4) { "ntlm", "negotiate", "kerberos", "wdigest" };

        #endregion Private fields
        #region Internal properties

        /// <summary>
        /// Gets the current principal if process is hosted and there is a current <see cref="HttpContext"/>.
        /// Gets the current thread principal otherwise.
        /// </summary>
        internal static System.Security.Principal.IPrincipal CurrentPrincipal
        {
            get
            {
                // Uses the request's user only when running under ASP.NET hosting with a current
                // context and user; otherwise falls back to the thread principal.
                if (System.Web.Hosting.HostingEnvironment.IsHosted && HttpContext.Current != null && HttpContext.Current.User != null)
                    return HttpContext.Current.User;
                else
                    return Thread.CurrentPrincipal;
            }
        }

        #endregion Internal properties
        #region Public methods

        /// <summary>
        /// Sets the cookie.
        /// </summary>
        /// <param name="cookieName">Name of the cookie.</param>
        /// <param name="value">The value.</param>
        public static void SetCookie(string cookieName, string value)
        {
            // Unlike the Issue methods, this does not call Initialize and sets no path, domain,
            // Secure flag or expiry; an existing response cookie only has its value replaced.
            if (PresentationServiceLocator.Current.SiteContext.CurrentContext == null)
                return;
            HttpCookie ccId = PresentationServiceLocator.Current.SiteContext.CurrentContext.Response.Cookies[cookieName];
            if (ccId == null)
                PresentationServiceLocator.Current.SiteContext.CurrentContext.Response.Cookies.Add(new HttpCookie(cookieName, value));
            else
                ccId.Value = value;
        }

        /// <summary>
        /// Issues a new userId cookie. An encrypted userId is stored in the cookie.
        /// </summary>
        /// <param name="userId">Gets or sets the userId.</param>
        /// <param name="userEmail">Gets or sets the user email.</param>
        /// <param name="userName">Gets or sets the user name.</param>
        /// <param name="authenticationType">Authentication type used for login. Specify null or empty if user authenticated using Forms authentication.</param>
        public static void IssueRegisteredCookie(string userId, string userEmail, string userName, string authenticationType)
        {
            // For example, "Negotiate" becomes "negotiate" and counts as Windows, while null,
            // empty or "Forms" gives false.
            var isWindowsIdentity = !string.IsNullOrEmpty(authenticationType) &&
                                    WindowsAuthenticationTypes.Contains(authenticationType.ToLowerInvariant());

            IssueRegisteredCookie(userId, userEmail, userName, authenticationType, isWindowsIdentity);
        }

        /// <summary>
        /// Issues a new userId cookie. An encrypted userId is stored in the cookie.
        /// </summary>
        /// <param name="userId">Gets or sets the userId.</param>
        /// <param name="userEmail">Gets or sets the user email.</param>
        /// <param name="userName">Gets or sets the user name.</param>
        /// <param name="authenticationType">Authentication type used for login. Specify null or empty if user authenticated using Forms authentication.</param>
        /// <param name="isWindowsIdentity">Gets or sets a value indicating whether user has access token to the local machine or AD for impersonation.</param>
        public static void IssueRegisteredCookie(string userId, string userEmail, string userName, string authenticationType, bool isWindowsIdentity)
        {
            Initialize();
            if (HttpContext.Current == null)
                return;

            // Only Flexible mode leaves the primary registered cookie non-secure; the flag also
            // selects the encryption key inside CreateCookie.
            bool forceSecure = (_sslMode != UserCookieSslMode.Flexible);
            // Registered cookies get no timeout, so no Expires is set and they last only for the
            // browser session.
            HttpCookie ccId = CreateRegisteredCookie(_registeredCookieName, userId, userEmail, userName, authenticationType,
                isWindowsIdentity, forceSecure);
            HttpContext.Current.Response.Cookies.Set(ccId);

            // Only Dual mode also writes the companion cookie, encrypted with the non-secure key,
            // so requests over plain HTTP can still identify the user.
            if (_sslMode != UserCookieSslMode.Dual)
                return;

            HttpCookie nsCcId = CreateRegisteredCookie(_registeredNonSecuredCookieName, userId, userEmail, userName,
                authenticationType, isWindowsIdentity, false);
            HttpContext.Current.Response.Cookies.Set(nsCcId);
        }

        /// <summary>
        /// Issues a new userId cookie. An encrypted userId is stored in the cookie.
        /// </summary>
        /// <param name="userId">Gets or sets the userId.</param>
        public static void IssueAnonymousCookie(string userId)
        {
            Initialize();
            if (HttpContext.Current == null)
                return;

            HttpCookie ccId = CreateAnonymousCookie(userId);
            HttpContext.Current.Response.Cookies.Set(ccId);
        }

        /// <summary>
        /// Issues a new logon cookie.
        /// </summary>
        /// <param name="userEmail">The user email to store in the cookie.</param>
        public static void IssueRememberMeCookie(string userEmail)
        {
            Initialize();
            if (HttpContext.Current == null)
                return;

            HttpCookie ccId = CreateRememberMeCookie(userEmail);
            HttpContext.Current.Response.Cookies.Set(ccId);
        }

        /// <summary>
        /// Issues a new checkout flow id cookie.
        /// </summary>
        /// <param name="checkoutFlowId"> Checkout flow ID value, to be stored in the cookie.</param>
        public static void IssueCheckoutFlowIdCookie(string checkoutFlowId)
        {
            // Rejects a null or empty id before any settings are loaded.
            CommerceServer.Foundation.ParameterChecker.CheckForNullOrEmpty(checkoutFlowId, "checkoutFlowId");
            
            Initialize();

            // Expires is set to the maximum date so the cookie persists until
            // RemoveCheckoutFlowIdCookie expires it; unlike the user cookies it is not HttpOnly
            // and is not encrypted.
            HttpCookie cookie = new HttpCookie(CheckoutFlowIdCookieName)
                                {
                                    Value = checkoutFlowId,
                                    Path = _path,
                                    Expires = DateTime.MaxValue
                                };

            // The Secure flag follows the brand's RequireSsl setting, not _sslMode.
            if (PresentationServiceLocator.Current.BrandContext.SecurePageSettings.RequireSsl)
            {
                cookie.Secure = true;
            }

            if (!string.IsNullOrEmpty(_domain))
            {
                cookie.Domain = _domain;
            }

            HttpContext context = PresentationServiceLocator.Current.SiteContext.CurrentContext;
            context.Response.Cookies.Add(cookie);
            // The cookie is also placed in the request collection so that GetCheckoutFlowId later
            // in the same request sees the new value.
            context.Request.Cookies.Set(cookie);
        }

        /// <summary>
        /// Removes the checkout flow id cookie.
        /// </summary>
        public static void RemoveCheckoutFlowIdCookie()
        {
            Initialize();
            if (HttpContext.Current == null)
                return;

            RemoveCookie(CheckoutFlowIdCookieName);
        }

        /// <summary>
        /// Gets the checkout flow id as a string. 
        /// </summary>
        /// <returns>The checkout flow id if one exists.</returns>
        public static string GetCheckoutFlowId()
        {
            Initialize();
            // Reads the request collection, which includes a cookie just issued in this request;
            // an absent cookie gives null, while a cookie present with an empty value gives its
            // empty value.
            HttpCookie cookie = PresentationServiceLocator.Current.SiteContext.CurrentContext.Request.Cookies.Get(CheckoutFlowIdCookieName);
            if (cookie != null)
            {
                return cookie.Value;
            }

            return null;
        }

        /// <summary>
        /// Removes the registered userId cookie.
        /// </summary>
        public static void RemoveRegisteredCookie()
        {
            Initialize();
            if (HttpContext.Current == null)
                return;

            // Both registered cookie names are expired whatever the SSL mode, so a companion left
            // from an earlier Dual configuration is cleared too.
            RemoveCookie(_registeredNonSecuredCookieName);
            RemoveCookie(_registeredCookieName);
        }

        /// <summary>
        /// Removes the anonymous userId cookie.
        /// </summary>
        public static void RemoveAnonymousCookie()
        {
            Initialize();
            if (HttpContext.Current != null)
            {
                RemoveCookie(_anonymousCookieName);
            }
        }

        /// <summary>
        /// Removes the RememberMe userId cookie.
        /// </summary>
        public static void RemoveRememberMeCookie()
        {
            Initialize();
            if (HttpContext.Current != null)
            {
                RemoveCookie(_rememberMeCookieName);
            }
        }

        /// <summary>
        /// Retrieves the user from the registered user cookie.
        /// </summary>
        /// <param name="user">The <see cref="User"/> object that contains the cookie. If no user cookie exists, an empty user object is returned.</param>
        /// <returns>A value indicating whether the registered user cookie exists or not.</returns>
        public static bool TryGetRegisteredUser(out User user)
        {
            Initialize();
            // The out parameter is always a non-null User, and it stays empty whenever the method
            // returns false.
            user = new User();
            bool wasInvalidated = false;
            if (HttpContext.Current != null)
            {
                try
                {
                    UserCookie userCookie;
                    // On plain HTTP in Dual mode the companion cookie is read with the non-secure
                    // key; otherwise the primary cookie is read, decrypted with the secure key
                    // unless the mode is Flexible, matching how IssueRegisteredCookie encrypted
                    // it.
                    if (!PresentationServiceLocator.Current.SiteContext.IsSecureConnection && _sslMode == UserCookieSslMode.Dual)
                    {
                        userCookie = ExtractUserFromCookie(HttpContext.Current.Request.Cookies[_registeredNonSecuredCookieName], false);
                    }
                    else
                    {
                        HttpCookie registeredCookie = HttpContext.Current.Request.Cookies[_registeredCookieName];
                        userCookie = ExtractUserFromCookie(registeredCookie, _sslMode != UserCookieSslMode.Flexible);
                    }
                    if (userCookie != null)
                    {
                        if (IsRegisteredUserIdentityValid(userCookie))
                        {
                            user.Id = userCookie.User.Id;
                            user.Name = userCookie.User.Name;
                            user.Email = userCookie.User.Email;
                            user.AuthenticationType = userCookie.User.AuthenticationType;
                            user.IsWindowsIdentity = userCookie.User.IsWindowsIdentity;
                            return true;
                        }

                        // A cookie that decrypts but fails identity validation is expired and the
                        // session terminated; the flag records this so the catch block can tell a
                        // later failure apart.
                        RemoveRegisteredCookie();
                        wasInvalidated = true;
                        PresentationServiceLocator.Current.GetImplementation<IAuthenticationProvider>().TerminateSession();
                    }
                }
                catch (Exception ex)
                {
                    // A failure before invalidation, such as an undecryptable cookie, removes the
                    // cookie, terminates the session and returns false; a failure after
                    // invalidation, such as one thrown by TerminateSession, is rethrown after the
                    // cookie is removed again.
                    CommerceLiveExceptionManager.HandleException(ex);

                    RemoveRegisteredCookie();
                    if (!wasInvalidated)
                    {
                        PresentationServiceLocator.Current.GetImplementation<IAuthenticationProvider>().TerminateSession();
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the anonymous user id from the anonymous user id cookie.
        /// </summary>
        /// <returns>The anonymous user id if the UserId Anonymous cookie exists and valid. Otherwise null.</returns>
        public static string GetAnonymousUserId()
        {
            Initialize();
            if (HttpContext.Current != null)
            {
                try
                {
                    UserCookie userCookie = ExtractUserFromCookie(HttpContext.Current.Request.Cookies[_anonymousCookieName], false);
                    if (userCookie != null)
                    {
                        // Rejects a value that decrypts correctly but was issued under another
                        // cookie name, such as a remember-me value, since both use the non-secure
                        // key.
                        if (userCookie.CookieName != _anonymousCookieName)
                            return null;

                        // With sliding expiration the same id is reissued with fresh issue and
                        // expiration dates once the cookie is past halfway through its lifetime.
                        if (IsAnonymousUserSlidingWindowExpired(userCookie))
                        {
                            IssueAnonymousCookie(userCookie.User.Id);
                        }

                        return userCookie.User.Id;
                    }
                }
                catch
                {
                    //   It is not  necessary to log this error.
                    HttpContext.Current.Request.Cookies.Remove(_anonymousCookieName);
                    // Any failure in reading the cookie drops it from the request and expires it
                    // in the response, and the method then returns null.
                    RemoveAnonymousCookie();
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the logon from the logon cookie.
        /// </summary>
        /// <returns>The logon if the logon cookie exists and valid. Otherwise null.</returns>
        public static string GetRememberMe()
        {
            Initialize();
            if (HttpContext.Current != null)
            {
                try
                {
                    UserCookie userCookie = ExtractUserFromCookie(HttpContext.Current.Request.Cookies[_rememberMeCookieName], false);
                    if (userCookie != null)
                    {
                        if (userCookie.CookieName != _rememberMeCookieName)
                            return null;

                        // Returns the email, the only user field CreateRememberMeCookie stores.
                        return userCookie.User.Email;
                    }
                }
                catch
                {
                    //   It is not  necessary to log this error.
                    HttpContext.Current.Request.Cookies.Remove(_rememberMeCookieName);
                    RemoveRememberMeCookie();
                }
            }
            return null;
        }

        #endregion Public methods
        #region Private methods

        /// <summary>
        /// ExpirationDate is the issue time plus the timeout, or the issue time itself when the
        /// timeout is null. The payload is XML-serialized and encrypted. The HTTP cookie is
        /// HttpOnly, Secure only when requireSsl, and carries the configured path and domain.
        /// </summary>
        private static HttpCookie CreateCookie(string cookieName, string userId, string userEmail, string userName,
            string authenticationType, bool isWindowsIdentity, TimeSpan? timeout, bool requireSsl)
        {
            DateTime issueDate = DateTime.Now;
            UserCookie cookie = new UserCookie
            {
                User = new User
                {
                    Id = userId,
                    Email = userEmail,
                    Name = userName,
                    AuthenticationType =
                        authenticationType,
                    IsWindowsIdentity =
                        isWindowsIdentity
                },
                IssueDate = issueDate,
                CookieName = cookieName,
                ExpirationDate = issueDate.Add(timeout ?? TimeSpan.Zero)
            };
            // The key choice must mirror the isSecure flag later passed to ExtractUserFromCookie,
            // or the value cannot be decrypted.
            string protectedValue = requireSsl
                ? EncryptionHelper.Encrypt(SerializationHelper.Serialize(cookie, "xml"), _secureEncryptionKeyName)
                : EncryptionHelper.Encrypt(SerializationHelper.Serialize(cookie, "xml"), _nonSecureEncryptionKeyName);
            HttpCookie ccId = new HttpCookie(cookieName)
            {
                Value = protectedValue,
                HttpOnly = true,
                Path = _path,
                Secure = requireSsl
            };
            if (!string.IsNullOrEmpty(_domain))
            {
                ccId.Domain = _domain;
            }

            // A null or zero timeout leaves Expires unset, making a session cookie; for example,
            // the remember-me cookie gets an Expires 30 days after issue.
            if (timeout.HasValue && timeout.Value != TimeSpan.Zero)
            {
                ccId.Expires = cookie.ExpirationDate;
            }
            return ccId;
        }

        private static HttpCookie CreateRegisteredCookie(string cookieName, string userId, string userEmail, string userName, string authenticationType, bool isWindowsIdentity, bool requireSsl)
        {
            return CreateCookie(cookieName, userId, userEmail, userName, authenticationType, isWindowsIdentity, null,
                requireSsl);
        }

        private static HttpCookie CreateAnonymousCookie(string userId)
        {
            // Anonymous cookies are never Secure, use the non-secure key and expire after the
            // configured or default anonymous timeout.
            return CreateCookie(_anonymousCookieName, userId, null, null, null, false, _anonymousTimeout, false);
        }

        private static HttpCookie CreateRememberMeCookie(string userEmail)
        {
            // Remember-me cookies have a fixed 30-day lifetime and store only the email.
            return CreateCookie(_rememberMeCookieName, null, userEmail, null, null, false, TimeSpan.FromDays(30), false);
        }

        private static void RemoveCookie(string cookieName)
        {
            // The path and domain must match those used when issuing, or the browser keeps the
            // original cookie instead of replacing it with this expired one.
            HttpCookie ccId = new HttpCookie(cookieName, String.Empty)
            {
                HttpOnly = true,
                Path = _path,
                Expires = DateTime.Now.AddDays(-1d)
            };
            if (!string.IsNullOrEmpty(_domain))
            {
                ccId.Domain = _domain;
            }
            HttpContext.Current.Response.Cookies.Set(ccId);
        }

        /// <summary>
        /// A missing cookie or an empty value yields null; decryption or deserialization failures
        /// are not caught here and reach the callers' catch blocks.
        /// </summary>
        private static UserCookie ExtractUserFromCookie(HttpCookie cookie, bool isSecure)
        {
            UserCookie userCookie = null;
            if (cookie != null)
            {
                if (!string.IsNullOrEmpty(cookie.Value))
                {
                    string decryptedValue = isSecure
                        ? EncryptionHelper.Decrypt(cookie.Value, _secureEncryptionKeyName)
                        : EncryptionHelper.Decrypt(cookie.Value, _nonSecureEncryptionKeyName);
                    userCookie = SerializationHelper.Deserialize<UserCookie>(decryptedValue, "xml");
                }
            }
            return userCookie;
        }

        private static bool IsRegisteredUserIdentityValid(UserCookie userCookie)
        {
            // With identity validation turned off, every cookie that decrypts is accepted.
            if (!_registeredValidateIdentity)
                return true;

            var authProvider = PresentationServiceLocator.Current.GetImplementation<IAuthenticationProvider>();
            // When the authentication provider does not require SSL, an unauthenticated current
            // principal makes the cookie invalid.
            if (!authProvider.RequireSsl && !CurrentPrincipal.Identity.IsAuthenticated)
                return false;
            
            // The non-secure companion read over plain HTTP in Dual mode is accepted without the
            // provider's identity check.
            if (!PresentationServiceLocator.Current.SiteContext.IsSecureConnection && _sslMode == UserCookieSslMode.Dual)
                return true;

            return authProvider.IsUserIdentityValid(userCookie);
        }

        /// <summary>
        /// For example, with a 20-minute timeout and a cookie issued 12 minutes ago, the renewing
        /// period is 12 and the remaining time is 8, and 8 &lt; 12 returns true; a cookie 5 minutes
        /// old (5 vs 15) is not renewed.
        /// </summary>
        private static bool IsAnonymousUserSlidingWindowExpired(UserCookie userCookie)
        {
            if (_anonymousSlidingExpiration)
            {
                DateTime now = DateTime.Now;
                TimeSpan renewingPeriod = now - userCookie.IssueDate;
                TimeSpan rest = userCookie.ExpirationDate - now;
                if (rest < renewingPeriod)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Double-checked lazy load of all settings from the brand context on first use. Without
        /// security management settings, the path is "/" and the domain is null. A missing
        /// anonymous or registered section falls back to the default names and values.
        /// </summary>
        private static void Initialize()
        {
            if (_initialized)
                return;
            lock (SyncRoot)
            {
                if (_initialized)
                    return;

                UserSecurityManagement securityManagement = PresentationServiceLocator.Current.BrandContext.UserSecurityManagement;
                RegisteredUser registeredUser = null;
                AnonymousUser anonymousUser = null;
                if (securityManagement == null)
                {
                    _path = "/";
                    _domain = null;
                }
                else
                {
                    _path = securityManagement.Path;
                    _domain = securityManagement.Domain;
                    registeredUser = securityManagement.RegisteredUser;
                    anonymousUser = securityManagement.AnonymousUser;
                }

                if (anonymousUser == null)
                {
                    _anonymousCookieName = AnonymousCookieDefaultName;
                    _anonymousSlidingExpiration = true;
                    _anonymousTimeout = AnonymousUserElement.TimeoutDefaultValue;
                }
                else
                {
                    _anonymousCookieName = anonymousUser.CookieName;
                    _anonymousSlidingExpiration = anonymousUser.SlidingExpiration;
                    _anonymousTimeout = anonymousUser.Timeout;
                }

                if (registeredUser == null)
                {
                    _registeredCookieName = RegisteredCookieDefaultName;
                    _registeredNonSecuredCookieName = RegisteredNonSecuredCookieDefaultName;
                    _rememberMeCookieName = RememberMeCookieDefaultName;
                    _sslMode = UserCookieSslMode.Flexible;
                    // Without registered user settings, the mode is Flexible with identity
                    // validation on, and both encryption key names stay null.
                    _registeredValidateIdentity = true;
                }
                else
                {
                    // Missing key names required by the chosen SSL mode are reported through the
                    // exception manager before the settings are copied.
                    if (registeredUser.SslMode == UserCookieSslMode.Flexible || registeredUser.SslMode == UserCookieSslMode.Force)
                    {
                        if (string.IsNullOrEmpty(registeredUser.SecureEncryptionKeyName))
                        {
                            CommerceLiveExceptionManager.HandleException(new ConfigurationErrorsException(ClientFrameworkResources.UserSecurityMangementEncryptionKeyRequired));
                        }
                    }
                    else if (registeredUser.SslMode == UserCookieSslMode.Dual)
                    {
                        if (string.IsNullOrEmpty(registeredUser.SecureEncryptionKeyName) || string.IsNullOrEmpty(registeredUser.NonSecureEncryptionKeyName))
                        {
                            CommerceLiveExceptionManager.HandleException(new ConfigurationErrorsException(ClientFrameworkResources.UserSecurityMangementEncryptionKeysRequired));
                        }
                    }

                    _registeredCookieName = registeredUser.SecureCookieName;
                    _registeredNonSecuredCookieName = registeredUser.NonSecuredCookieName;
                    _rememberMeCookieName = registeredUser.RememberMeCookieName;
                    _sslMode = registeredUser.SslMode;
                    _registeredValidateIdentity = registeredUser.ValidateIdentity;
                    _secureEncryptionKeyName = registeredUser.SecureEncryptionKeyName;
                    _nonSecureEncryptionKeyName = registeredUser.NonSecureEncryptionKeyName;
                }

                // Set last so later calls skip the lock only after every field above has been
                // assigned.
                _initialized = true;
            }
        }

        #endregion Private methods
    }
}
