using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web.Authorization
{
    /// <summary>
    /// This class is responsible for evaluating authorization for request templates from the Client SDK.
    /// </summary>
    public class AuthorizationEvaluator : IAuthorizationEvaluator
    {
        /// <summary>
        /// This method is responsible for evaluating a user's authorization and returns a result.
        /// </summary> 
        /// <param name="authorizationRoleName">This parameter contains the name of the Role defined via the WebProperty entity</param>        
        /// <returns>A Boolean value indicating whether authorized (true) or not (false)</returns>        
        public bool EvaluateAuthorization(string authorizationRoleName)
        {
            return true;
        }
    }
}
