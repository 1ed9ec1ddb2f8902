namespace CommerceServerContrib.CrossTier.Interfaces
{
    /// <summary> Authorization Evaluator implementations are expected to authorize the request based on the supplied role name. </summary>
    public interface IAuthorizationEvaluator
    {
        /// <summary> Method to evaluate authorization based on the specified role name. The evaluation logic and the way how the role name is maintained is left to the implementation. </summary>
        /// <param name="authorizationRoleName">Authorization Role Name</param>
        /// <returns>True if authorized and False otherwise.</returns>
        bool EvaluateAuthorization(string authorizationRoleName);
    }
}
