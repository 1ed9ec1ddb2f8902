using System.Collections.Generic;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web.Authorization
{
    /// <summary>
    /// Retrieves a list of authorization role names
    /// </summary>
    public class AuthorizationRoleNamesProvider : IAuthorizationRoleNamesProvider
    {
        /// <summary>
        /// Gets the authorization role names
        /// </summary>
        /// <returns>List of names</returns>
        public List<string> GetAuthorizationRoleNames()
        {
            var names = new List<string>
                        {
                            "None"
                        };
            return names;
        }
    }
}
