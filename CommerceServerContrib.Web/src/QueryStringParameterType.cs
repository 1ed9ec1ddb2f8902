/*
 * Lets an editor pick one of the query string parameters known to the registered
 * IQueryStringProvider, and resolves it from the current request URL. CreateEditorControl fills a
 * drop-down whose item values are the parameters' QueryParameterKey and whose text is a localized
 * description. The selected value becomes the stored context value, and GetParameterValue reads
 * that key from Request.QueryString on each call.
 */
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServerContrib.CrossTier.Entities;
using QueryStringParameter = CommerceServerContrib.CrossTier.Entities.QueryStringParameter;

namespace CommerceServerContrib.Web
{
    [FriendlyName("CommerceLive", "QueryStringParameterType")]
    public class QueryStringParameterType : IParameterType
    {
        public Control CreateEditorControl()
        {
            var queryStringService = PresentationServiceLocator.Current.GetImplementation<IQueryStringProvider>();

            var queryStringDropDown = new DropDownList()
                                                        { ID = "queryStringDropDown" };
            queryStringDropDown.Items.Clear();

            Dictionary<string, QueryStringParameter> settingDictionary = queryStringService.GetQueryStrings();

            string contextValue; string displayValue;
            foreach (string key in settingDictionary.Keys)
            {
                contextValue = settingDictionary[key].QueryParameterKey;
                // The description for the current UI culture code is preferred; otherwise the "*"
                // entry is used, so each parameter is expected to carry a "*" description as the
                // fallback.
                displayValue = settingDictionary[key].LocalizedDescriptions.ContainsKey(PresentationServiceLocator.Current.SiteContext.CultureUICode) ?
                                    settingDictionary[key].LocalizedDescriptions[
                                    PresentationServiceLocator.Current.SiteContext.CultureUICode] :
                                    settingDictionary[key].LocalizedDescriptions["*"];

                queryStringDropDown.Items.Add(new ListItem(displayValue, contextValue));
            }

            // A blank first item makes index 0 mean no selection, and its value reads back as an
            // empty string; ResetEditorControl depends on this entry being first.
            queryStringDropDown.Items.Insert(0, new ListItem(string.Empty));
            return queryStringDropDown;
        }

        public object GetParameterValue(string contextValue)
        {
            // An absent key and a key present with an empty value both give null.
            return string.IsNullOrEmpty(PresentationServiceLocator.Current.SiteContext.CurrentContext.Request.QueryString[contextValue]) ?
                null :
                PresentationServiceLocator.Current.SiteContext.CurrentContext.Request.QueryString[contextValue];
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

        /// <summary>
        /// Selecting index 0 returns the list to the blank entry inserted first, not to the first
        /// query string parameter.
        /// </summary>
        public void ResetEditorControl(Control editorControl)
        {
            var editor = editorControl as DropDownList;

            if (editor != null)
            {
                editor.SelectedIndex = 0;
            }
        }
    }
}
