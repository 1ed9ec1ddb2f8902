using System;
using System.ComponentModel;
using CommerceServerContrib.CrossTier.Helpers;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// This attribute is an extended version of CategoryAttribute that supports localization.
    /// It assumes the category names are keys; looks resource strings up using those keys; 
    /// and passes these localized strings on.
    /// Within CommmerceServer.Foundation.Presentation, this attribute type is applied
    /// to UxDisplay properties on WebParts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class LocalizedWebCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Creates a localized IPartDisplay category from one of the values in the
        /// set of common WebPart IPartDisplay categories.
        /// </summary>
        /// <param name="commonCategory">One of the values from the set of common WebPart IPartDisplay categories</param>
        public LocalizedWebCategoryAttribute(CommonPropertyCategories commonCategory)
            : base(ConvertToResourceKey(commonCategory))
        {
        }

        /// <summary>
        /// This constructor only exists because the base attribute constructor has public visibility.
        /// Use the LocalizedWebCategoryAttribute(CommonPropertyCategories) constructor if you want
        /// to use a category from the common set of WebPart categories.
        /// </summary>
        /// <param name="category">The category resource key.</param>
        public LocalizedWebCategoryAttribute(string category)
            : base(category)
        {
        }

        /// <summary>
        /// This method is responsible for converting the name of a category into a localized
        /// version of the name. In this case, the name of the category is a key into a resource
        /// file.
        /// </summary>
        /// <param name="value">A name of a category</param>
        /// <returns>The localized version of the category name</returns>
        protected override string GetLocalizedString(string value)
        {
            return ResourceHelper.GetCommerceLive(value);
        }

        private static string ConvertToResourceKey(CommonPropertyCategories value)
        {
            var resourceKey = "CommonPropertyCategories_" + value.ToString();
            return resourceKey;
        }
    }
}
