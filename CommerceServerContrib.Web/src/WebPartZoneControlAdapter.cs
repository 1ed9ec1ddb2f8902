using System.Web.UI;
using System.Web.UI.Adapters;
using System.Web.UI.WebControls.WebParts;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Control adapter to allow us to hide a web part zone
    /// </summary>
    public class WebPartZoneControlAdapter : ControlAdapter
    {
        private const string ZoneIgnoreWPZ = "wpz";
        private const string ZoneIgnoreMain = "main";

        /// <summary>
        /// Render method
        /// </summary>
        /// <remarks>If user is authenticated, or designing pages,
        /// then render normally. Else only render the web parts themselves
        /// non-intrusively, for anonymous users</remarks>
        /// <param name="writer">The HtmlTextWriter</param>
        protected override void Render(HtmlTextWriter writer)
        {
            if (Page.Request.IsAuthenticated)
            {
                // Never suppress the rendering of the "wpz" and "main" zones.
                if (Control.ID.Equals(ZoneIgnoreWPZ, System.StringComparison.OrdinalIgnoreCase)
	                ||
	                Control.ID.Equals(ZoneIgnoreMain, System.StringComparison.OrdinalIgnoreCase))
                {
                    base.Render(writer);
                }
                else
                {
                    // Get the current WebPartManager and check whether the current display
                    // mode is BrowseDisplayMode.
                    WebPartManager manager = WebPartManager.GetCurrentWebPartManager(Page);
                    bool isDesigning = !manager.DisplayMode.Equals(WebPartManager.BrowseDisplayMode);
                    if (isDesigning)
                    {
                        base.Render(writer);
                    }
                    else
                    {
                        RenderZoneCleanly(writer);
                    }
                }
            }
            else
            {
                RenderZoneCleanly(writer);
            }
        }

        /// <summary>
        /// Action to effect the actual clean rending.
        /// </summary>
        /// <param name="writer">Server Control rendering support class</param>
        private void RenderZoneCleanly(HtmlTextWriter writer)
        {
            WebPartZone zone = Control as WebPartZone;
            if (zone != null)
            {
                foreach (WebPart part in zone.WebParts)
                {
                    part.RenderControl(writer);
                }
            }
        }
    }
}
