using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Represents a control that renders an html script tag with a CDN-enabled url.
    /// </summary>
    public class CommerceLiveScriptControl : Control
    {
        /// <summary>
        /// Gets or sets 'RelativeUrl'.
        /// </summary>
        public virtual string RelativeUrl { get; set; }

        /// <summary>
        /// Renders the script related to this individual control.
        /// </summary>
        /// <param name="writer">The html writer to use in the rendering.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(this.CreateElement().ToString());
            writer.Write(HtmlElement.ClosingElement(HtmlElement.ElementType.script));
        }

        /// <summary>
        /// Creates a genericHtmlElement object for rendering.
        /// </summary>
        /// <returns>A GenericHtmlElement</returns>
        private GenericHtmlElement CreateElement()
        {
            var element = new GenericHtmlElement(HtmlElement.ElementType.script);
            element.SelfCloseElement = false;
            element.AddAttribute(HtmlElement.Attribute.src, CdnHelper.CreateScriptUrl(RelativeUrl));
            element.AddAttribute(HtmlElement.Attribute.type, "text/javascript");
            return element;
        }
    }
}
