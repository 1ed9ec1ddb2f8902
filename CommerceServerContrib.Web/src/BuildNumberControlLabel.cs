using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Web;
using System.Diagnostics;
using System.Reflection;
using System;
using System.Security.Permissions;
using CommerceServer.Foundation;
using System.ComponentModel.Design;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Define a server control that extends a label with the build number of the deployment.
    /// </summary>
    [ToolboxData("<{0}:BuildNumberControlLabel runat=\"server\" />"), AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
    public class BuildNumberControlLabel : Label
    {
        /// <summary>
        /// Gets the build number of the deployment.
        /// </summary>
        public string BuildNumber
        {
            get
            {
                return FileVersionInfo.GetVersionInfo( Assembly.
                        GetExecutingAssembly().Location ).FileVersion;
            }
        }

        /// <summary>
        /// Defines rendering which writes version information.
        /// </summary>
        /// <param name="writer">The writer to output the content to</param>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.WriteEncodedText(Text);
            if (this.Context != null)
            {
                // Get version information
                writer.Write("Version: " + (string.IsNullOrEmpty(BuildNumber) ? "!" : BuildNumber));
            }
        }
    }
}
