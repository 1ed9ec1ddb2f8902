namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>Lists the possible ways to handle invalid requests</summary>
    public enum CsrfErrorHandlingBehavior
    {
        /// <summary>Throw a server exceptions whenever a request with an invalid CSRF token is submitted.</summary>
        ThrowException,

        /// <summary>When a request with an invalid CSRF token is submitted, the user will be redirected to the specified error page.</summary>
        RedirectToPage,
    }
}
