using CommerceServerContrib.CrossTier.Configuration;
using CommerceServerContrib.CrossTier.Helpers;

namespace CommerceServerContrib.CrossTier
{
    /// <summary> The registered user cookie settings of a brand. </summary>
    public class RegisteredUser
    {
        public RegisteredUser(RegisteredUserElement element)
        {
            SecureCookieName = element.CookieName;
            NonSecuredCookieName = element.NonSecuredCookieName;
            RememberMeCookieName = element.RememberMeCookieName;
            SslMode = element.SslMode;
            ValidateIdentity = element.ValidateIdentity;
            SecureEncryptionKeyName = element.SecureEncryptionKeyName;
            NonSecureEncryptionKeyName = element.NonSecureEncryptionKeyName;
        }

        public string SecureCookieName { get; private set; }

        public string NonSecuredCookieName { get; private set; }

        public string RememberMeCookieName { get; private set; }

        public UserCookieSslMode SslMode { get; private set; }

        public bool ValidateIdentity { get; private set; }

        /// <summary> Name of the encryption key group for the secure cookie. </summary>
        public string SecureEncryptionKeyName { get; private set; }

        /// <summary> Name of the encryption key group for the non-secure cookie. </summary>
        public string NonSecureEncryptionKeyName { get; private set; }
    }
}
