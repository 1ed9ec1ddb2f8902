namespace CommerceServerContrib.CrossTier.Entities
{
    /// <summary> The user of a request, as kept in the user cookie. </summary>
    public class User
    {
        public string Id { get; set; }
        public string AnonymousId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string AuthenticationType { get; set; }
        public bool IsWindowsIdentity { get; set; }
        public bool RememberMe { get; set; }
    }
}
