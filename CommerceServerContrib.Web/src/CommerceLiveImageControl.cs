using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Represents a control that renders an html image tag with a CDN-enabled url.
    /// </summary>
    public class CommerceLiveImageControl : WebControl
    {
        private string cdnArea = "SiteCDN";

        /// <summary>
        /// Gets or sets 'RelativeUrl'.
        /// </summary>
        public virtual string RelativeUrl { get; set; }

        public virtual string CdnArea
        {
            get
            {
                return this.cdnArea;
            }

            set
            {
                this.cdnArea = value;
            }
        }

		/// <summary>
		/// Renders the html image tag related to a control.
		/// </summary>
		/// <param name="writer">The html writer to use in the rendering.</param>
		protected override void Render(HtmlTextWriter writer)
        {
            GenericHtmlElement element = CreateElement();

		    foreach (var attrKey in this.Attributes.Keys)
            {
                element.AddAttribute((string)attrKey, this.Attributes[(string)attrKey]);
            }
            writer.Write(element.ToString());
        }

        /// <summary>
        /// Creates the generic html element.
        /// </summary>
        /// <returns>The image element.</returns>
        private GenericHtmlElement CreateElement()
        {
            GenericHtmlElement element = new GenericHtmlElement(HtmlElement.ElementType.img);

            if (!string.IsNullOrEmpty(this.CssClass))
            {
                element.AddAttribute(HtmlElement.Attribute.@class, this.CssClass);
            }
			
			if (this.CdnArea.Equals(CommerceServerContrib.Web.CdnArea.CatalogCDN.ToString()))
			{
				element.AddAttribute(HtmlElement.Attribute.src, CdnHelper.CreateCatalogImageUrl(RelativeUrl)); 
			}
			else if (this.CdnArea.Equals(CommerceServerContrib.Web.CdnArea.MarketingCDN.ToString()))
			{
				element.AddAttribute(HtmlElement.Attribute.src, CdnHelper.CreateMarketingImageUrl(RelativeUrl)); 
			}
			else
			{
				element.AddAttribute(HtmlElement.Attribute.src, CdnHelper.CdnUrl(RelativeUrl, this.CdnArea));
			}

            return element;

        }

    }
}
