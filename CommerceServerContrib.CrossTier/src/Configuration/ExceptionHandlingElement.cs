using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// Manages the exception handling settings under the {exceptionHandling} element.
    /// </summary>
    [DebuggerNonUserCode]
    public class ExceptionHandlingElement : BasePresentationElement
    {
        private const string DefaultExceptionPolicyAttribute = "defaultExceptionPolicy";

        /// <summary>
        /// The exception handling policy used when a caller names none.
        /// </summary>
        [ConfigurationProperty(DefaultExceptionPolicyAttribute, IsRequired = false)]
        public string DefaultExceptionPolicy
        {
            get { return (string)base[DefaultExceptionPolicyAttribute]; }
            set { base[DefaultExceptionPolicyAttribute] = value; }
        }
    }
}
