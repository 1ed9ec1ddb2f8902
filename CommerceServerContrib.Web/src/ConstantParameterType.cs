/*
 * Supplies a parameter whose value is the literal text an editor typed. A TextBox collects it,
 * GetContextValueFromEditorControl reads the text back as the stored context value, and
 * GetParameterValue returns that same string unchanged.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServerContrib.CrossTier.Exceptions;

namespace CommerceServerContrib.Web
{
    [FriendlyName("CommerceLive", "ConstantParameterType")]
    public class ConstantParameterType : IParameterType
    {
        public Control CreateEditorControl()
        {
            var constantValueTextbox = new TextBox() 
                                                   {ID = "typedValueTextbox"};
            return constantValueTextbox;
        }

        public object GetParameterValue(string contextValue)
        {
            // A null or empty constant is treated as missing and throws, so a constant parameter
            // must hold at least one character.
            if (string.IsNullOrEmpty(contextValue)) 
            { 
              throw new ParameterValueNotFoundException("ConstantParameterType"); 
            }

            return contextValue;
        }

        public string GetContextValueFromEditorControl(Control editorControl)
        {
            string ret = string.Empty;
            // A control that is not a TextBox yields an empty string instead of an exception.
            var editor = editorControl as TextBox;

            if (editor != null)
            {
                ret = editor.Text;
            }

            return ret;
        }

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
