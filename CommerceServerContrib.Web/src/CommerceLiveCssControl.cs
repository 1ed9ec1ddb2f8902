/*
 * Renders a stylesheet link element whose href is built by CdnHelper.CreateCSSUrl from the
 * control's RelativeUrl, so the page can point to a content-delivery host.
 */
using System.Web.UI;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// A specialized CSS control that supports CDN urls.
    /// </summary>
    public class CommerceLiveCssControl : Control
    {
        /// <summary>
        /// Gets or sets the relative URL for the CSS file.
        /// </summary>
        public virtual string RelativeUrl { get; set; }

        /// <summary>
        /// Gets or sets the media type.
        /// </summary>
        public virtual string Media { get; set; }

        /// <summary>
        /// Writes the link element to an output stream.
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Write the element.
            writer.Write(CreateElement().ToString());
        }

        /// <summary>
        /// Creates the element for rendering.
        /// </summary>
        /// <returns>The element.</returns>
        private GenericHtmlElement CreateElement()
        {
            // Attributes are added in a fixed order: rel, type, an optional media, then href.
            GenericHtmlElement link = new GenericHtmlElement("link");

            // Set to css rel as default.
            link.AddAttribute("rel", "stylesheet");

            // Set type to css type.
            link.AddAttribute("type", "text/css");

            // Add a media attribute?
            if (!string.IsNullOrEmpty(Media))
            {
                // The media attribute is left out when Media is null or empty, so the stylesheet
                // applies to all media.
                link.AddAttribute("media", Media);
            }

            // RelativeUrl is passed to CdnHelper unchanged, and the href is whatever URL that
            // helper returns.
            link.AddAttribute("href", CdnHelper.CreateCSSUrl(RelativeUrl));

            // And return the element.
            return link;
        }
    }
}
