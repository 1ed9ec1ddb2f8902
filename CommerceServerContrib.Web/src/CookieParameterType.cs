/*
 * Resolves a parameter from a cookie on the current request. The editor TextBox holds the cookie
 * name, that name is saved as the context value, and GetParameterValue looks it up in the
 * request's cookie collection at read time.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    [FriendlyName("CommerceLive", "CookieParameterType")]
    public class CookieParameterType : IParameterType
    {
        public Control CreateEditorControl()
        {
            var cookieValueTextbox = new TextBox() 
                                                   {ID = "cookieValueTextbox"};
            return cookieValueTextbox;
        }

        public object GetParameterValue(string contextValue)
        {
            // A missing cookie and a cookie with an empty value both give null rather than an
            // exception; otherwise the cookie's Value string is returned. The collection is
            // indexed up to three times for one read.
            return PresentationServiceLocator.Current.SiteContext.CurrentContext.Request.Cookies[contextValue] == null ?
                null :
                string.IsNullOrEmpty(PresentationServiceLocator.Current.SiteContext.CurrentContext.Request.Cookies[contextValue].Value) ? 
                null :
                PresentationServiceLocator.Current.SiteContext.CurrentContext.Request.Cookies[contextValue].Value;
        }

        public string GetContextValueFromEditorControl(Control editorControl)
        {
            string ret = string.Empty;
            var editor = editorControl as TextBox;

            if (editor != null)
            {
                ret = editor.Text;
            }

            return ret;
        }

        /// <summary>
        /// Non-TextBox controls are ignored; a TextBox has its cookie name cleared.
        /// </summary>
        public void ResetEditorControl(Control editorControl)
        {
            var editor = editorControl as TextBox;

            if (editor != null)
            {
                editor.Text = string.Empty;
            }
        }
    }
}
