using System;
using System.Web.UI.WebControls.WebParts;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Attribute to specify the resource info for the localized WebDisplayNameAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LocalizedWebDisplayNameAttribute : WebDisplayNameAttribute
    {
        private readonly string _resourceClassKey;
        private readonly string _resourceKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedWebDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="resourceClassKey">The resource class key.</param>
        /// <param name="resourceKey">The resource key.</param>
        public LocalizedWebDisplayNameAttribute(string resourceClassKey, string resourceKey)
        {
            this._resourceClassKey = resourceClassKey;
            this._resourceKey = resourceKey;
        }

        /// <summary>
        /// Gets the localized display name.
        /// </summary>
        public override string DisplayName
        {
            get { return this.GetLocalizedString(this._resourceKey); }
        }

        /// <summary>
        /// Gets the resource class key.
        /// </summary>
        public string ResourceClassKey
        {
            get { return this._resourceClassKey; }
        }

        /// <summary>
        /// Gets the resource key.
        /// </summary>
        public string ResourceKey
        {
            get { return this._resourceKey; }
        }

        private string GetLocalizedString(string resourceKey)
        {
            return ResourceHelper.Get(this.ResourceClassKey, resourceKey);
        }
    }
}
