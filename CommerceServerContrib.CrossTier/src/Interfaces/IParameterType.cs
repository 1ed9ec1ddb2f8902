namespace CommerceServerContrib.CrossTier.Interfaces
{
    using System.Web.UI;

    /// <summary> Interface that holds the functionality for any Context parameter type </summary>
    public interface IParameterType
    {
        /// <summary> Creates the editor control for this parameter type </summary>
        /// <returns> Created control </returns>
        Control CreateEditorControl();

        /// <summary> Gets the value for the content item </summary>
        /// <param name="contextValue"> Raw context value </param>
        /// <returns> Real object value </returns>
        object GetParameterValue(string contextValue);

        /// <summary> Gets the raw context value from the editor control </summary>
        /// <param name="editorControl"> Control to get value from </param>
        /// <returns> Raw context value </returns>
        string GetContextValueFromEditorControl(Control editorControl);

        /// <summary> Resets the editor control </summary>
        /// <param name="editorControl"> Control to reset </param>
        void ResetEditorControl(Control editorControl);
    }
}
