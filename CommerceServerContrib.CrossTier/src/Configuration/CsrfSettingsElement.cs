/*
 * Reads the CSRF settings element from configuration: the key used when hashing tokens, the hidden
 * form field name, what to do when a token fails validation, and an optional error page. Each
 * getter falls back to a constant default when the attribute is absent or holds something other
 * than the expected type. After the element is read, PostDeserialize checks that a redirect
 * behavior comes with an error page, so a bad combination fails when configuration loads rather
 * than during a request.
 */
#region Using Directives

using System.Configuration;
using System.Globalization;

#endregion

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Configuration element that encapsulates website settings
    /// related to Cross-Site Request Forgery (CRSF) protection.
    /// </summary>
    public class CsrfSettingsElement : ConfigurationElement
    {
        /// <summary>
        /// The default hashing key to use when generating CSRF tokens.
        /// </summary>
        public const string HashingKeyDefaultValue = "DefaultCsrfHashingKey";

        /// <summary>
        /// The default name of the hidden field to insert on protected 
        /// forms that represents the CRSF token for ASP.NET WebForms.
        /// </summary>
        public const string FormFieldNameDefaultValue = "__CSRFTOKEN";

        /// <summary>
        /// The default for error handling behavior is to throw an error.
        /// </summary>
        public const CsrfErrorHandlingBehavior ErrorHandlingBehaviorDefaultValue = CsrfErrorHandlingBehavior.ThrowException;

        /// <summary>
        /// These names are used both in the ConfigurationProperty attributes and in the indexer
        /// lookups, so renaming one changes the XML attribute the element expects.
        /// </summary>
        private const string HashingKeyAttributeName = "hashingKey";
        private const string FormFieldNameAttributeName = "formFieldName";
        private const string ErrorHandlingBehaviorAttributeName = "errorHandlingBehavior";
        private const string ErrorPageAttributeName = "errorPage";

        /// <summary>
        /// The key for hashing CSRF tokens.
        /// </summary>
        [ConfigurationProperty(HashingKeyAttributeName,
            IsRequired = false, DefaultValue = HashingKeyDefaultValue)]
        public string HashingKey
        {
            get
            {
                // The "as" cast yields null for anything that is not a string, and the getter then
                // returns HashingKeyDefaultValue instead of null.
                return (this[HashingKeyAttributeName] as string) ?? HashingKeyDefaultValue;
            }
            set
            {
                this[HashingKeyAttributeName] = value;
            }
        }

        /// <summary>
        /// The name of the hidden field to insert on protected 
        /// forms that represents the CRSF token for ASP.NET WebForms.
        /// </summary>
        [ConfigurationProperty(FormFieldNameAttributeName,
            IsRequired = false, DefaultValue = FormFieldNameDefaultValue)]
        public string FormFieldName
        {
            get
            {
                return (this[FormFieldNameAttributeName] as string) ?? FormFieldNameDefaultValue;
            }
            set
            {
                this[FormFieldNameAttributeName] = value;
            }
        }

        /// <summary>
        /// The error handling behavior to occur if the CRSF token
        /// fails to validate. The default is to throw an exception.
        /// </summary>
        [ConfigurationProperty(ErrorHandlingBehaviorAttributeName,
            IsRequired = false, DefaultValue = ErrorHandlingBehaviorDefaultValue)]
        public CsrfErrorHandlingBehavior ErrorHandlingBehavior
        {
            get
            {
                // Casting to the nullable enum means a stored value of any other type yields null,
                // and the getter then returns ThrowException, which matches
                // ErrorHandlingBehaviorDefaultValue.
                return (this[ErrorHandlingBehaviorAttributeName] as CsrfErrorHandlingBehavior?) ??
                    CsrfErrorHandlingBehavior.ThrowException;
            }
            set
            {
                this[ErrorHandlingBehaviorAttributeName] = value;
            }
        }

        /// <summary>
        /// The error page to which to redirect when the CRSF
        /// token fails to validate. This is required when 
        /// <see cref="ErrorHandlingBehavior"/> is set to 
        /// <see cref="CsrfErrorHandlingBehavior.RedirectToPage" />.
        /// </summary>
        [ConfigurationProperty(ErrorPageAttributeName,
            IsRequired = false)]
        public string ErrorPage
        {
            get
            {
                // No DefaultValue is declared, so this returns null when the attribute is absent;
                // PostDeserialize treats null and empty alike.
                return this[ErrorPageAttributeName] as string;
            }
            set
            {
                this[ErrorPageAttributeName] = value;
            }
        }

        /// <summary>
        /// Invoked after the element and all sub-elements have been deserialized.
        /// </summary>
        protected override void PostDeserialize()
        {
            // The base call runs first so all attribute values are in place before the cross-field
            // check reads them.
            base.PostDeserialize();

            // The check runs only here, after deserialization; later assignments through the
            // setters are not checked again. Example: errorHandlingBehavior set to RedirectToPage
            // with errorPage absent or empty throws, while ThrowException with no errorPage
            // passes.
            if (ErrorHandlingBehavior == CsrfErrorHandlingBehavior.RedirectToPage &&
                string.IsNullOrEmpty(ErrorPage))
            {
                // The message names the offending behavior value and both attribute names, so the
                // author can see which pair conflicts.
                string message = string.Format(CultureInfo.CurrentCulture,
                                      CrossTierResources.ErrorPageNotProvided_Value_Attrib1_Attrib2,
                                      ErrorHandlingBehavior, ErrorHandlingBehaviorAttributeName, ErrorPageAttributeName);
                throw new ConfigurationErrorsException(message);
            }
        }

    } // EoF class CsrfSettingsElement
}
