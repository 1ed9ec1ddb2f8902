namespace CommerceServerContrib.CrossTier.Entities
{
    using System;

    /// <summary> The content of a user cookie: the user and the cookie's lifetime. </summary>
    public class UserCookie
    {
        public User User { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public string CookieName { get; set; }
    }
}
