/*
 * Exposes site-context and current-user values as named parameters. A drop-down lists the keys of
 * the dictionary built by GetSiteContextParameters; the chosen key is stored as the context value,
 * and GetParameterValue looks it up in the same dictionary, throwing
 * ParameterValueNotFoundException for keys it lacks. The dictionary is cached per instance: site
 * values are gathered only when it is first created, while user values are rewritten on every
 * call. Every entry goes through AddPropertyIfNotNull, which replaces an existing key.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServerContrib.CrossTier.Exceptions;

namespace CommerceServerContrib.Web
{
    [FriendlyName("CommerceLive", "SiteContextParameterType")]
    public class SiteContextParameterType : IParameterType
    {
        /// <summary>
        /// Null until the first GetSiteContextParameters call; AddPropertyIfNotNull writes into it,
        /// so the populate methods work only once it exists.
        /// </summary>
        private Dictionary<string, object> _siteContextParameterDictionary;

        public Control CreateEditorControl()
        {
            var siteContextDropDown = new DropDownList() { ID = "siteContextDropDown" };
            siteContextDropDown.Items.Clear();

            Dictionary<string, object> settingDictionary = GetSiteContextParameters();

            foreach (string key in settingDictionary.Keys)
            {
                siteContextDropDown.Items.Add(new ListItem(key, key));
            }

            siteContextDropDown.Items.Insert(0, new ListItem(string.Empty));
            return siteContextDropDown;
        }

        public object GetParameterValue(string contextValue)
        {
            // ValidateProperty and the lookup each call GetSiteContextParameters, so user values
            // are refreshed twice for one read.
            if (ValidateProperty(contextValue))
            {
                return GetSiteContextParameters() [contextValue];
            }
            else
            {
                throw new ParameterValueNotFoundException("siteContext"); 
            }
        }

        public string GetContextValueFromEditorControl(Control editorControl)
        {
            string ret = string.Empty;
            var editor = editorControl as DropDownList;

            if (editor != null)
            {
                ret = editor.SelectedValue;
            }

            return ret;
        }

        public void ResetEditorControl(Control editorControl)
        {
            var editor = editorControl as DropDownList;

            if (editor != null)
            {
                editor.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Site values are read once per instance, so later changes to the site context are not
        /// reflected; user values are re-read every call.
        /// </summary>
        public Dictionary<string, object> GetSiteContextParameters()
        {
            if (_siteContextParameterDictionary == null)
            {
                 _siteContextParameterDictionary = new Dictionary<string, object>();
                 PopulateOtherInfo();
            }

            // When the current user is null no user keys are written, so entries from an earlier
            // user remain in the cache.
            PopulateUserInfo();

            return _siteContextParameterDictionary;
        }

        public bool ValidateProperty(string property)
        {
            return GetSiteContextParameters().ContainsKey(property);
        }

        /// <summary>
        /// Runs only when the cache is first created; an override adding keys here adds them for
        /// the lifetime of the instance.
        /// </summary>
        protected virtual void PopulateOtherInfo()
        {
            ICommerceContext context = PresentationServiceLocator.Current.SiteContext;

            if (context != null)
            {
                AddPropertyIfNotNull("Browser", context.Browser);
                AddPropertyIfNotNull("CultureCode", context.CultureCode);
                AddPropertyIfNotNull("DefaultBasketName", context.DefaultBasketName);
                AddPropertyIfNotNull("DefaultBasketType", context.DefaultBasketType);
                AddPropertyIfNotNull("FullLocationPath", context.FullLocationPath);
                AddPropertyIfNotNull("IsUserAuthenticated", context.IsUserAuthenticated);
                AddPropertyIfNotNull("IsAnonymous", context.IsAnonymous);
                AddPropertyIfNotNull("SiteId", context.SiteId);
            }
        }

        /// <summary>
        /// Each key is written whenever a user is present, even when its value is null, so the user
        /// key set is the same for every user.
        /// </summary>
        protected virtual void PopulateUserInfo()
        {
            if (PresentationServiceLocator.Current.SiteContext != null && 
                PresentationServiceLocator.Current.SiteContext.User != null)
            {
                User user = PresentationServiceLocator.Current.SiteContext.User;

                AddPropertyIfNotNull("User ID", user.Id);
                AddPropertyIfNotNull("User AnonymousId", user.AnonymousId);
                AddPropertyIfNotNull("User AuthenticationType", user.AuthenticationType);
                AddPropertyIfNotNull("User Email", user.Email);
                AddPropertyIfNotNull("User IsWindowsIdentity", user.IsWindowsIdentity);
                AddPropertyIfNotNull("User Name", user.Name);
                AddPropertyIfNotNull("Remember Me", user.RememberMe);
            }
        }

        /// <summary>
        /// Despite the name, null values are stored too; only a null or empty property name is
        /// rejected, returning false. An existing key is removed and re-added, so adding "User
        /// Name" as "a" and then "b" leaves "b".
        /// </summary>
        protected bool AddPropertyIfNotNull(string propertyName, object property)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                if (_siteContextParameterDictionary.ContainsKey(propertyName))
                {
                    _siteContextParameterDictionary.Remove(propertyName);
                }

                _siteContextParameterDictionary.Add(propertyName, property);

                return true;
            }
            return false;
        }
    }
}
