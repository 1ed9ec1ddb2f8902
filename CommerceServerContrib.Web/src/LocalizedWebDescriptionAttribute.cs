using System;
using System.Web.UI.WebControls.WebParts;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Attribute to specify the resource info for the localized UxDisplayAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LocalizedWebDescriptionAttribute : WebDescriptionAttribute
    {
        private readonly string _resourceClassKey;
        private readonly string _resourceKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedWebDescriptionAttribute"/> class.
        /// </summary>
        /// <param name="resourceClassKey">The resource class key.</param>
        /// <param name="resourceKey">The resource key.</param>
        public LocalizedWebDescriptionAttribute(string resourceClassKey, string resourceKey)
        {
            this._resourceClassKey = resourceClassKey;
            this._resourceKey = resourceKey;
        }

        /// <summary>
        /// Gets the localized description.
        /// </summary>
        public override string Description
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
