namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Collections.Generic;

    /// <summary> Authorization Role Names Provider implementations are expected to return list of role names. This is being used by the Authorization Evaluator to attempt authorizing the request. </summary>
    public interface IAuthorizationRoleNamesProvider
    {
        /// <summary> Method to get list of role names. </summary>
        /// <returns>Returns a list of Role Names.</returns>
        List<string> GetAuthorizationRoleNames();
    }
}
