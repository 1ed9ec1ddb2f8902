using System;
using System.Globalization;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI.WebControls;
using CommerceServer.Foundation;

namespace CommerceServerContrib.Web
{
	/// <summary>
	/// Login status control that takes the logged-in state from the current site context.
	/// </summary>
	public class CommerceLiveLoginStatus : LoginStatus
    {
        #region Overridden Methods

        /// <summary>OnPreRender</summary>
        /// <param name="e">EvnetArgs</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // have to determine LoggedIn programatically b/c property is internal
            bool isLoggedIn = false;
            if (PresentationServiceLocator.Current.SiteContext.User != null)
            {
                isLoggedIn = !String.IsNullOrEmpty(PresentationServiceLocator.Current.SiteContext.User.Name);
            }

            Type loginStatusType = typeof(LoginStatus);
            // Mono's LoginStatus has no LoggedIn: it follows the request's forms identity itself.
            if (loginStatusType.GetProperty("LoggedIn", BindingFlags.Instance | BindingFlags.NonPublic) != null)
                loginStatusType.InvokeMember("LoggedIn", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty, null, this, new object[] { isLoggedIn }, CultureInfo.CurrentCulture);
        }

        /// <summary>OnLoggedOut</summary>
        /// <param name="e">EvnetArgs</param>
        protected override void OnLoggedOut(EventArgs e)
        {
            base.OnLoggedOut(e);
            // Remove the registered user cookie
			UserCookieHelper.RemoveRegisteredCookie();
        }
        #endregion
	}
}
