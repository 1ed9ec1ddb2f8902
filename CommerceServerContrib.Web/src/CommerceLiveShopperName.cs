using System;
using System.Web;
using System.Web.UI;
using System.Globalization;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Security.Permissions;
using Microsoft.Security.Application;

namespace CommerceServerContrib.Web 
{
	/// <summary>
	/// Lets page developers include a client viewable login status control on a Web page.
	/// </summary>
    [ToolboxData("<{0}:CommerceLiveShopperName runat=\"server\" />"), AspNetHostingPermission(SecurityAction.Demand, Level = AspNetHostingPermissionLevel.Minimal)]
    public class CommerceLiveShopperName : LiteralControl
	{
        /// <summary>
		/// Gets or sets the welcome text that is displayed on the live login control.
		/// </summary>
		[DefaultValue(""), Localizable(true), Category("Appearance"), Bindable(true)]
        public virtual string WelcomeText { get; set; } = string.Empty;
        
        /// <summary>
        /// Renders the welcome text with the sanitized name of the current user.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            if (this.Context != null && PresentationServiceLocator.Current.SiteContext.User != null && !String.IsNullOrEmpty(PresentationServiceLocator.Current.SiteContext.User.Name))
            {
                output.Write("<span>" + string.Format(CultureInfo.CurrentCulture, this.WelcomeText, Sanitizer.GetSafeHtmlFragment(PresentationServiceLocator.Current.SiteContext.User.Name)) + "</span>");    
            } 
        }
    }
}
