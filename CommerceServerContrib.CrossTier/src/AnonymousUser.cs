/*
 * Copies the anonymous user cookie settings from an AnonymousUserElement into read-only
 * properties, so later configuration edits do not change them.
 */
using System;
using CommerceServerContrib.CrossTier.Configuration;

namespace CommerceServerContrib.CrossTier
{
    /// <summary> The anonymous user cookie settings of a brand. </summary>
    public class AnonymousUser
    {
        /// <summary>
        /// The element must not be null; unset attributes already come back as the element's
        /// defaults.
        /// </summary>
        public AnonymousUser(AnonymousUserElement element)
        {
            CookieName = element.CookieName;
            SlidingExpiration = element.SlidingExpiration;
            Timeout = element.Timeout;
        }

        public string CookieName { get; private set; }

        public bool SlidingExpiration { get; private set; }

        public TimeSpan Timeout { get; private set; }
    }
}
