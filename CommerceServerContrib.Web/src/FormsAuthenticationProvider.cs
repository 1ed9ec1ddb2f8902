using System;
using System.Security.Principal;
using System.Web.Security;
using CommerceServer.Foundation;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Provide methods to perform authentication using ASP.NET FormsAuthentication.
    /// </summary>
    public class FormsAuthenticationProvider : IAuthenticationProvider
    {
        private const string AuthenticationType = "Forms";

        /// <summary>
        /// Gets a value indicating whether the authentication service will only issue authentication cookies over an HTTPS connection.
        /// </summary>
        /// <value>
        /// true if the authentication cookie must be passed over an HTTPS connection; otherwise, false.
        /// </value>
        public bool RequireSsl
        {
            get
            {
                return FormsAuthentication.RequireSSL;
            }
        }

        /// <summary>
        /// Validates the user's email and password against the membership provider.
        /// </summary>
        /// <param name="userId">The user id</param>
        /// <param name="userEmail">The user email</param>
        /// <param name="password">The user password </param>
        /// <returns>
        /// True if user name and password are completely valid
        /// </returns>
        public bool ValidateUser(out string userId, string userEmail, string password)
        {
            userId = string.Empty;
            if (Membership.ValidateUser(userEmail, password))
            {
                MembershipUser membershipUser = Membership.GetUser(userEmail);
                if (membershipUser != null && membershipUser.ProviderUserKey != null)
                {
                    userId = ((Guid)membershipUser.ProviderUserKey).ToString("B");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a user to Forms Authentication cookie
        /// </summary>
        /// <param name="userId">The user id</param>
        /// <param name="userEmail">The user's email</param>
        /// <param name="userName">The user's name</param>
        /// <param name="password">The password</param>
        /// <param name="rememberMe">Should the user be remembered</param>
        /// <returns>
        /// True if name and email are valid
        /// </returns>
        public bool SignIn(string userId, string userEmail, string userName, string password, bool rememberMe)
        {
            if (string.IsNullOrEmpty(userId) || (string.IsNullOrEmpty(userEmail) || string.IsNullOrEmpty(userName)))
            {
                return false;
            }
            else
            {
                FormsAuthentication.SetAuthCookie(userEmail, false);
                UserCookieHelper.IssueRegisteredCookie(userId, userEmail, userName, AuthenticationType);
                if (rememberMe)
                {
                    UserCookieHelper.IssueRememberMeCookie(userEmail);
                }
                else
                {
                    UserCookieHelper.RemoveRememberMeCookie();
                }

                return true;
            }
        }

        /// <summary>
        /// Verifies that the identity found within the user object matches up with the identity used for authentication
        /// </summary>
        /// <param name="userCookie">The current UserCookie</param>
        /// <returns>
        /// The user's identity matches the UserCookies email and authentication type
        /// </returns>
        public bool IsUserIdentityValid(UserCookie userCookie)
        {
            IPrincipal principal = UserCookieHelper.CurrentPrincipal;
            if (principal != null && !string.IsNullOrEmpty(principal.Identity.Name))
            {
                IIdentity securityIdentity = principal.Identity;
                return userCookie != null && string.Equals(userCookie.User.Email, securityIdentity.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(userCookie.User.AuthenticationType, securityIdentity.AuthenticationType, StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                if (userCookie != null && !string.IsNullOrEmpty(userCookie.User.Email))
                {
                    var authCookie = System.Web.HttpContext.Current.Request.Cookies.Get(FormsAuthentication.FormsCookieName);
                    if (authCookie != null && authCookie.Value != null)
                    {
                        FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(authCookie.Value);
                        if (ticket != null && !ticket.Expired)
                        {
                            return string.Equals(userCookie.User.Email, ticket.Name, StringComparison.OrdinalIgnoreCase);
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Issues the registered cookie.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="userEmail">The user email.</param>
        /// <param name="userName">Name of the user.</param>
        public void IssueRegisteredCookie(string userId, string userEmail, string userName)
        {
            UserCookieHelper.RemoveRegisteredCookie();
            UserCookieHelper.IssueRegisteredCookie(userId, userEmail, userName, AuthenticationType);
        }

        /// <summary>
        /// Sign out from authentication provider
        /// </summary>
        public void TerminateSession()
        {
            // Remove both anonymous and register user profile
            PresentationServiceLocator.Current.SiteContext.User = new User();

            // remove the user cookie
            UserCookieHelper.RemoveRegisteredCookie();

            // Remove the session for the user
            if (System.Web.HttpContext.Current.Session != null)
            {
                System.Web.HttpContext.Current.Session.Clear();
            }

            FormsAuthentication.SignOut();

            // Redirect request to the login url after signing-out. URL is specified in web.config
            ISiteSettingsProvider siteSettingProvider = PresentationServiceLocator.Current.SiteSettingProvider;
            var redirectUrl = siteSettingProvider.GetFromWebSetting("SignInPageUrl");
            PresentationServiceLocator.Current.SiteContext.RedirectTo(redirectUrl, true);
        }

        /// <summary>
        /// Get the membership user from the ASP.NET membership service
        /// </summary>
        /// <param name="userEmail">user email</param>
        /// <returns>A valid MembershipUser or null</returns>
        public MembershipUser GetUser(string userEmail)
        {
            ParameterChecker.CheckForNullOrEmpty(userEmail, "operationBuilder");
            return Membership.GetUser(userEmail);
        }
    }
}
