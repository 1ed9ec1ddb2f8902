namespace CommerceServerContrib.CrossTier.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Configuration;

    /// <summary> Takes care of mapping the section properties to the xml </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    public class PresentationConfigurationSection : ConfigurationSection
    {
        private const string CsrfSettingsElementName = "csfrSettings";
        private const string DefaultBrandElementName = "defaultBrand";
        private const string BrandsElementName = "brands";
        private const string RenderFileLocationAttribute = "renderFileLocation";
        private const string EnableXsltDebuggingAttribute = "enableXsltDebugging";
        private const string PreferredRenderTypesAttribute = "preferredRenderTypes";
        private const string DisableRedirectsAttribute = "disableRedirects";
        private const string CultureAttributeName = "culture";
        private const string UICultureAttributeName = "uiCulture";
        private const string XmlnsAttribute = "xmlns";

        /// <summary> Gets or sets the CsrfSettingsElement </summary>
        [ConfigurationProperty(CsrfSettingsElementName, IsRequired = false)]
        public CsrfSettingsElement CsrfSettings
        {
            get
            {
                var element = this[CsrfSettingsElementName] as CsrfSettingsElement;

                if (element == null)
                {
                    element = new CsrfSettingsElement();
                    this[CsrfSettingsElementName] = element;
                }

                return element;
            }

            set { this[CsrfSettingsElementName] = value; }
        }

        /// <summary> Gets or sets the DefaultBrandElement </summary>
        [ConfigurationProperty(DefaultBrandElementName, IsRequired = true)]
        public DefaultBrandElement DefaultBrand
        {
            get { return (DefaultBrandElement)this[DefaultBrandElementName]; }
            set { this[DefaultBrandElementName] = value; }
        }

        /// <summary> Gets the BrandElementCollection </summary>
        [ConfigurationProperty(BrandsElementName, IsRequired = false)]
        public BrandElementCollection Brands
        {
            get { return (BrandElementCollection)this[BrandsElementName]; }
        }

        /// <summary> Gets or sets the EnableXsltDebugging </summary>
        [ConfigurationProperty(EnableXsltDebuggingAttribute, IsRequired = false, DefaultValue = false)]
        public bool EnableXsltDebugging
        {
            get
            {
                var value = this[EnableXsltDebuggingAttribute] as bool?;
                return value.HasValue ? value.GetValueOrDefault() : false;
            }

            set { this[EnableXsltDebuggingAttribute] = value; }
        }

        /// <summary> Gets or sets the RenderFileLocation </summary>
        [ConfigurationProperty(RenderFileLocationAttribute, IsRequired = true)]
        public string RenderFileLocation
        {
            get { return (string)this[RenderFileLocationAttribute]; }
            set { this[RenderFileLocationAttribute] = value; }
        }

        /// <summary> Gets or sets the PreferredRenderTypes </summary>
        [ConfigurationProperty(PreferredRenderTypesAttribute, IsRequired = true)]
        public string PreferredRenderTypes
        {
            get { return (string)this[PreferredRenderTypesAttribute]; }
            set { this[PreferredRenderTypesAttribute] = value; }
        }

        /// <summary> Gets or sets the DisableRedirects </summary>
        [TypeConverter(typeof(BooleanConverter))]
        [ConfigurationProperty(DisableRedirectsAttribute, IsRequired = false)]
        public bool DisableRedirects
        {
            get { return (bool)this[DisableRedirectsAttribute]; }
            set { this[DisableRedirectsAttribute] = value; }
        }

        /// <summary> Xml namespace attribute value </summary>
        [ConfigurationProperty(XmlnsAttribute, IsRequired = false)]
        public string Xmlns
        {
            get { return (string)this[XmlnsAttribute]; }
            set { this[XmlnsAttribute] = value; }
        }

        /// <summary> Indicates whether an XML attribute in the configuration file is recognized as valid and can be deserialized. </summary>
        /// <param name="name">The name of the XML attribute.</param>
        /// <param name="value">The value of the XML attribute.</param>
        /// <returns>Returns <c>true</c> if the attribute is recognized; otherwise <c>false</c> and a ConfigurationErrorsException exception is thrown</returns>
        protected override bool OnDeserializeUnrecognizedAttribute(string name, string value)
        {
            if (string.Equals(name, XmlnsAttribute, StringComparison.Ordinal))
            {
                return true;
            }

            return base.OnDeserializeUnrecognizedAttribute(name, value);
        }
    }
}
