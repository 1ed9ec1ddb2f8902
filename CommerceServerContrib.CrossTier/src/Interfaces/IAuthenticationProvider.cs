namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Web.Security;
    using CommerceServerContrib.CrossTier.Entities;

    /// <summary>Provides authentication management services such as logging in, logging out, and new account creation. Also provides authentication User cookie management services.</summary>
    public interface IAuthenticationProvider
    {
        /// <summary>Gets a value indicating whether SSL is required.</summary>
        /// <value><c>true</c> if require SSL; otherwise, <c>false</c>.</value>
        bool RequireSsl { get; }

        /// <summary>Validates the user.</summary>
        /// <param name="userId">The user id.</param>
        /// <param name="userEmail">The user email.</param>
        /// <param name="password">The password.</param>
        /// <returns>Returns <c>true</c> on succcess.</returns>
        bool ValidateUser(out string userId, string userEmail, string password);

        /// <summary>Logs the current user into the site.</summary>
        /// <param name="userId">The user id.</param>
        /// <param name="userEmail">The user email.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The user password.</param>
        /// <param name="rememberMe">Issues a persistent cookie if <c>true</c>. Issues a session cookie if <c>false</c>.</param>
        /// <returns>Returns <c>true</c> on success.</returns>
        bool SignIn(string userId, string userEmail, string userName, string password, bool rememberMe);

        /// <summary>Validates the user's cookie.</summary>
        /// <param name="userCookie">The user cookie.</param>
        /// <returns>Returns <c>true</c> on succcess.</returns>
        bool IsUserIdentityValid(UserCookie userCookie);

        /// <summary>Issues a registered user authentication cookie.</summary>
        /// <param name="userId">The user id.</param>
        /// <param name="userEmail">The user email.</param>
        /// <param name="userName">The user name.</param>
        void IssueRegisteredCookie(string userId, string userEmail, string userName);

        /// <summary>Clears the user cookie and resets the user to the Guest user.</summary>
        void TerminateSession();

        /// <summary>Gets the membership user.</summary>
        /// <param name="userEmail">User email.</param>
        /// <returns>Returns a MembershipUser.</returns>
        MembershipUser GetUser(string userEmail);
    }
}
