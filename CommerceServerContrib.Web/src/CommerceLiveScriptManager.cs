using System;
using System.Globalization;
using System.Web.UI;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Represents a script manager control that supports Commerce CDN supported scripts.
    /// </summary>
    public class CommerceLiveScriptManager : ScriptManager
    {
        /// <summary>
        /// Format string for the client script url on the script CDN.
        /// </summary>
        private const string ScriptCdnUrl = "var cdnUrlScripts = '{0}';";

        /// <summary>
        /// Key for the client script url on the script CDN.
        /// </summary>
        private const string ScriptCdnUrlKey = "ScriptCdnUrl";

        /// <summary>
        /// This executes during the setting of the page properties.
        /// All controls should have been constructed (though maybe they haven't been added to the page yet).
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
			if (!CdnHelper.HideDependentCalls)
			{
				string baseUrl = CdnHelper.GetBaseUrlForArea(CdnArea.ScriptCDN);

				// Registers the global js variable for asynchronous calls to use the CDN enabled URL through javascript.
				string script = string.Format(CultureInfo.InvariantCulture, ScriptCdnUrl, baseUrl);
				ScriptManager.RegisterClientScriptBlock(this, typeof(CommerceLiveScriptManager), ScriptCdnUrlKey, script, true);
			}
        }

        /// <summary>
        /// This executes when a script url is to be used during the rendering.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnResolveScriptReference(ScriptReferenceEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Script.Path) && !CdnHelper.IsAbsoluteUrl(e.Script.Path))
            {
                // Make sure this is CDN-enabled.
                string cdnUrl = CdnHelper.CdnUrl(e.Script.Path.TrimStart('~'), CdnArea.ScriptCDN);
                e.Script.Path = cdnUrl;
            }

            base.OnResolveScriptReference(e);
        }

        /// <summary>
        /// This executes during the rendering of the page - just before rendering.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnPreRender(EventArgs e)
        {
            if (CdnHelper.HideDependentCalls)
            {
                Scripts.Clear();
            }
            else
            {
                base.OnPreRender(e);
            }
        }
    }
}
