/*
 * Holds the settings for the registered-user cookie: the names of the encrypted cookie, its
 * non-secure counterpart and the remember-me cookie, the encryption key names for secure and
 * non-secure channels, the SSL mode that chooses the channel, and whether the identity is checked
 * on each request. All values are read straight from the configuration property bag. Defaults come
 * from the internal constants, which other code in the assembly can also read. Cookie names are
 * validated as non-empty, and the two key names must be present in configuration.
 */
using System.Configuration;
using System.ComponentModel;
using System.Diagnostics;
using CommerceServerContrib.CrossTier.Helpers;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of registered user credentials under the {registeredUser} element.
    /// </summary>
    [DebuggerNonUserCode]
    public class RegisteredUserElement : BasePresentationElement
    {
        /// <summary>
        /// The framework applies these defaults when the matching attribute is absent, and they
        /// must still pass the validators on their properties, so no cookie-name default may be
        /// empty.
        /// </summary>
        internal const string CookieNameDefaultValue = "__CLRegisteredUser";
        internal const string NonSecuredCookieNameDefaultValue = "__CLRegisteredUserHttp";
        internal const string RememberMeCookieNameDefaultValue = "__CLRememberMe";
        internal const UserCookieSslMode SslModeDefaultValue = UserCookieSslMode.Flexible;
        internal const bool ValidateIdentityDefaultValue = true;
        /// <summary>
        /// These names are shared by the ConfigurationProperty declarations and the indexer reads;
        /// the XML attribute for NonSecuredCookieName is nonSecureCookieName.
        /// </summary>
        private const string CookieNameAttribute = "cookieName";
        private const string NonSecuredCookieNameAttribute = "nonSecureCookieName";
        private const string RememberMeCookieNameAttribute = "rememberMeCookieName";
        private const string SecureEncryptionKeyNameAttribute = "secureEncryptionKeyName";
        private const string NonSecureEncryptionKeyNameAttribute = "nonSecureEncryptionKeyName";
        private const string SslModeAttribute = "sslMode";
        private const string ValidateIdentityAttribute = "validateIdentity";

        /// <summary>
        /// The name of the cookie that should be used when encrypted registered user information
        /// should be stored on a cookie.
        /// </summary>
        [ConfigurationProperty( CookieNameAttribute, IsRequired = false, DefaultValue = CookieNameDefaultValue )]
        [StringValidator( MinLength = 1 )]
        public string CookieName
        {
            get
            {
                // StringValidator with MinLength 1 makes an explicit empty cookieName fail at load
                // time, while an absent attribute gets the default instead.
                return (string)base[ CookieNameAttribute ];
            }
            set
            {
                base[ CookieNameAttribute ] = value;
            }
        }

        /// <summary>
        /// The name of the cookie that should be used when registered user information should be 
        /// stored on a cookie over a non-secured channel.
        /// </summary>
        [ConfigurationProperty( NonSecuredCookieNameAttribute, IsRequired = false, DefaultValue = NonSecuredCookieNameDefaultValue )]
        [StringValidator( MinLength = 1 )]
        public string NonSecuredCookieName
        {
            get
            {
                return (string)base[ NonSecuredCookieNameAttribute ];
            }
            set
            {
                base[ NonSecuredCookieNameAttribute ] = value;
            }
        }

        /// <summary>
        /// The name of the cookie that should be used when the "Remember me" is stored.
        /// </summary>
        [ConfigurationProperty( RememberMeCookieNameAttribute, IsRequired = false, DefaultValue = RememberMeCookieNameDefaultValue )]
        [StringValidator( MinLength = 1 )]
        public string RememberMeCookieName
        {
            get
            {
                return (string)base[ RememberMeCookieNameAttribute ];
            }
            set
            {
                base[ RememberMeCookieNameAttribute ] = value;
            }
        }

        /// <summary>
        /// The name of the <see cref="EncryptionKeyElement" /> that identifies the encryption
        /// key to use when reading and writing the registered user cookie over a secure channel.
        /// </summary>
        /// <remarks>
        /// This setting is required and has no default value.
        /// </remarks>
        [ConfigurationProperty( SecureEncryptionKeyNameAttribute, IsRequired = true)]
        public string SecureEncryptionKeyName
        {
            get
            {
                // This is required and has no default, so configuration without
                // secureEncryptionKeyName fails to load; the value is the name of an encryption
                // key, not the key itself.
                return (string)base[ SecureEncryptionKeyNameAttribute ];
            }
            set
            {
                base[ SecureEncryptionKeyNameAttribute ] = value;
            }
        }

        /// <summary>
        /// The name of the <see cref="EncryptionKeyElement" /> that identifies the encryption
        /// key to use when reading and writing the registered user cookie over a nonsecure
        /// channel.
        /// </summary>
        /// <remarks>
        /// This setting is required and has no default value.
        /// </remarks>
        [ConfigurationProperty( NonSecureEncryptionKeyNameAttribute, IsRequired = true )]
        public string NonSecureEncryptionKeyName
        {
            get
            {
                // The same rule applies as for the secure key name: it is required and holds a key
                // name.
                return (string)base[ NonSecureEncryptionKeyNameAttribute ];
            }
            set
            {
                base[ NonSecureEncryptionKeyNameAttribute ] = value;
            }
        }

        /// <summary>
        /// The enumeration used to determine on which channel (SSL vs. non-SSL) the registered user
        /// cookie is written.
        /// </summary>
        [ConfigurationProperty(SslModeAttribute, IsRequired = false, DefaultValue = SslModeDefaultValue)]
        public UserCookieSslMode SslMode
        {
            get
            {
                // The default enum conversion turns the attribute text into the enum; when the
                // attribute is absent the value is Flexible, so the unboxing cast always receives a
                // UserCookieSslMode.
                return (UserCookieSslMode)base[SslModeAttribute];
            }
            set
            {
                base[SslModeAttribute] = value;
            }
        }

        /// <summary>
        /// Determines whether the identity (if authenticated) should be validated when an HTTP request is received.
        /// </summary>
        /// <value>
        /// Whether the identity is validated on HTTP request.
        /// </value>
        [ConfigurationProperty( ValidateIdentityAttribute, IsRequired = false, DefaultValue = ValidateIdentityDefaultValue )]
        public bool ValidateIdentity
        {
            get
            {
                // This defaults to true, so the identity is validated unless validateIdentity is
                // set to false.
                return (bool)base[ ValidateIdentityAttribute ];
            }
            set
            {
                base[ ValidateIdentityAttribute ] = value;
            }
        }

    }
}
