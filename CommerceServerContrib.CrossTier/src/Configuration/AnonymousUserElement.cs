/*
 * The {anonymousUser} element: the anonymous id cookie's name, whether its expiration slides and
 * its lifetime.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the configuration of the anonymous user cookie under the {anonymousUser} element.
    /// </summary>
    [DebuggerNonUserCode]
    public class AnonymousUserElement : BasePresentationElement
    {
        /// <summary>
        /// The lifetime of the anonymous user cookie when none is configured.
        /// </summary>
        public static readonly TimeSpan TimeoutDefaultValue = TimeSpan.Parse(TimeoutDefault, CultureInfo.InvariantCulture);

        internal const string CookieNameDefaultValue = "__CLAnonymousUser";
        private const string CookieNameAttribute = "cookieName";
        private const string SlidingExpirationAttribute = "slidingExpiration";
        private const string TimeoutAttribute = "timeout";
        private const string TimeoutDefault = "30.00:00:00";

        /// <summary>
        /// The name of the anonymous user cookie.
        /// </summary>
        [ConfigurationProperty(CookieNameAttribute, IsRequired = false, DefaultValue = CookieNameDefaultValue)]
        [StringValidator(MinLength = 1)]
        public string CookieName
        {
            get { return (string)base[CookieNameAttribute]; }
            set { base[CookieNameAttribute] = value; }
        }

        /// <summary>
        /// Whether the cookie is renewed while the user stays active.
        /// </summary>
        [ConfigurationProperty(SlidingExpirationAttribute, IsRequired = false, DefaultValue = true)]
        public bool SlidingExpiration
        {
            get { return (bool)base[SlidingExpirationAttribute]; }
            set { base[SlidingExpirationAttribute] = value; }
        }

        /// <summary>
        /// The lifetime of the anonymous user cookie.
        /// </summary>
        [ConfigurationProperty(TimeoutAttribute, IsRequired = false, DefaultValue = TimeoutDefault)]
        public TimeSpan Timeout
        {
            get { return (TimeSpan)base[TimeoutAttribute]; }
            set { base[TimeoutAttribute] = value; }
        }
    }
}
