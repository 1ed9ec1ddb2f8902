namespace CommerceServerContrib.CrossTier.Helpers
{
    /// <summary> Configures the SSL policies for the UserContext cookie. </summary>
    public enum UserCookieSslMode
    {
        /// <summary> Always issue SSL cookies. </summary>
        Force = 0,

        /// <summary> Always issue non-SSL cookies. </summary>
        Flexible,

        /// <summary> Mixed mode. Issues an SSL cookie for pages with addresses beginning with 'https', and non-SSL cookie for all other pages. </summary>
        Dual,
    }
}
