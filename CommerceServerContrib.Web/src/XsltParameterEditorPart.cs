using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// A web part editor part that is able to create and edit Xslt Parameter changes.
    /// </summary>
    public class XsltParameterEditorPart : EditorPart
    {
        /// <summary>
        /// The title key.
        /// </summary>
        private const string TitleKey = "XsltParameterEditorPartTitle";

        /// <summary>
        /// A text box that accepts the name of the Xslt parameter being created or changed.
        /// </summary>
        private TextBox _xsltParameterName;

        /// <summary>
        /// A drop down list of objects providing the data context that may be passed to the Xslt process.
        /// </summary>
        private DropDownList _xsltParameterSettingType;

        /// <summary>
        /// A button that pushes the values of the editor control into the new Xslt Parameter list.
        /// </summary>
        private Button _saveParameterChange;

        /// <summary>
        /// A button that clears the list of Xslt parameters.
        /// </summary>
        private Button _resetSettings;

        /// <summary>
        /// The outer table, which holds all of the controls for this editor part.
        /// </summary>
        private HtmlTable _outerTable;

        /// <summary>
        /// The row within the html table at which the parameter setting type controls will be inserted.
        /// </summary>
        private int _parameterTypeRowStartIndex;

        /// <summary>
        /// The label of the parameter value editing controls.
        /// </summary>
        private Label _parameterValueLabel;

        /// <summary>
        /// The row within the html table at which the existing parameter values table may be found.
        /// </summary>
        private int _existingParameterTableIndex;

        /// <summary>
        /// A label displayed near the default parameter value text box.
        /// </summary>
        private Label _defaultParameterValueLabel;

        /// <summary>
        /// A text box for the default parameter value.
        /// </summary>
        private TextBox _xsltDefaultParameterValue;

        /// <summary>
        /// A label displayed near the parameters table, which displays any existing Xslt parameters.
        /// </summary>
        private Label _existingParameterLabel;

        /// <summary>
        /// A table displaying any existing Xslt parameters.
        /// </summary>
        private HtmlTable _existingParameterTable;

        /// <summary>
        /// A label and region containing any error messages.
        /// </summary>
        private Label _errorSummary;

        /// <summary>
        /// Initializes a new instance of the <see cref="XsltParameterEditorPart" /> class.
        /// </summary>
        public XsltParameterEditorPart()
        {
            this.Title = ResourceHelper.GetCommerceLive(TitleKey);
        }

        /// <summary>
        /// Gets or sets the Xslt parameter settings.
        /// </summary>
        /// <value>
        /// The Xslt parameter settings.
        /// </value>
        public string XsltParameterSettings
        {
            get 
            {
                return CurrentViewState["xsltParameterSettings"] == null ? string.Empty : CurrentViewState["xsltParameterSettings"].ToString();
            }

            set 
            {
                CurrentViewState["xsltParameterSettings"] = value;
            }
        }

        /// <summary>
        /// Gets the web part that is associated with this editor.
        /// </summary>
        /// <value>
        /// The Xslt Parameters of the web part.
        /// </value>
        protected virtual BaseWebPart AssociatedWebPart
        {
            get { return WebPartToEdit as BaseWebPart; }
        }

        /// <summary>
        /// Gets the current view state of the web part.
        /// </summary>
        /// <value>
        /// The view state of the current web part.
        /// </value>
        protected virtual StateBag CurrentViewState
        {
            get { return this.ViewState; }
        }

        /// <summary>
        /// Applies the current settings as changed by the editor part to the web part.
        /// </summary>
        /// <returns>
        /// true if the changes are successfully applied; otherwise, false.
        /// </returns>
        public override bool ApplyChanges()
        {
            BaseWebPart part = this.AssociatedWebPart;

            if (part != null)
            {
                part.XsltParameterSettings = this.XsltParameterSettings;
            }

            return true;
        }

        /// <summary>
        /// Synchronizes the changes to the editor part and the related web part.
        /// </summary>
        public override void SyncChanges()
        {
            BaseWebPart part = this.AssociatedWebPart;

            if (part != null)
            {
                this.XsltParameterSettings = part.XsltParameterSettings;
            }
        }

        /// <summary>
        /// Creates all of the child controls necessary to render the component.
        /// </summary>
        protected override void CreateChildControls()
        {
            _outerTable = new HtmlTable();
            SetupParameterSelectionControls(_outerTable);
            RenderExistingParametersTable(_outerTable);
            this.Controls.Add(_outerTable);
        }

        /// <summary>
        /// Fills the data source with valid Xslt parameters available in this installation.
        /// </summary>
        /// <param name="ddl">The drop down list that binds the list of Xslt parameters.</param>
        private void BindParameterTypes(DropDownList ddl)
        {
            ddl.Items.Clear();
            foreach (IParameterType parameterType in PresentationServiceLocator.Current.GetImplementations<IParameterType>(false))
            {
                string friendlyName = UIHelper.GetAttributeValue(parameterType.GetType(), AttributeProperty.FriendlyName);

                // For this list we _want_ signature context for better filtering later on with serialization.
                ddl.Items.Add(new ListItem(friendlyName, parameterType.GetType().AssemblyQualifiedName));
            }

            ddl.Items.Insert(0, new ListItem(string.Empty));
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the xsltParameterSettingType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ParameterSettingTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            ToggleParameterSelectorControls(_xsltParameterSettingType.SelectedIndex != 0);
            DisplaySelectedParameterType();
        }

        /// <summary>
        /// Handles the Click event of the resetSettings control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ResetSettingsClick(object sender, EventArgs e)
        {
            this.XsltParameterSettings = string.Empty;
            this.RenderExistingParametersTable(_outerTable);
            this.ResetSelectorControls();
        }

        /// <summary>
        /// Handles the Click event of the SaveEntityChange control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void SaveParameterChangeClick(object sender, EventArgs e)
        {
            int controlIndex = _parameterTypeRowStartIndex + (_xsltParameterSettingType.SelectedIndex - 1);
            Control selectorControl = _outerTable.Rows[controlIndex].Controls[0].Controls[0];
            string newEntitySettings = SaveXsltParameter(this.XsltParameterSettings, _xsltParameterName.Text, _xsltParameterSettingType.SelectedValue, _xsltDefaultParameterValue.Text, selectorControl);
            
            if (!string.IsNullOrEmpty(newEntitySettings))
            {
                this.XsltParameterSettings = newEntitySettings;
                this.ResetSelectorControls();
            }

            this.RenderExistingParametersTable(_outerTable);
        }

        /// <summary>
        /// Sets up the parameter selection controls.
        /// </summary>
        /// <param name="controlTable">The control table.</param>
        private void SetupParameterSelectionControls(HtmlTable controlTable)
        {
            _xsltParameterName = new TextBox();
            controlTable.Rows.Add(UIHelper.CreateControlRow(new Label() { Text = ResourceHelper.GetCommerceLive("XsltParameterEditorPart_XsltParameterName") }, ResourceHelper.GetCommerceLive("XsltParameterEditorPart_XsltParameterNameDescription")));
            controlTable.Rows.Add(UIHelper.CreateControlRow(_xsltParameterName, string.Empty));

            _xsltParameterSettingType = new DropDownList() { ID = "xsltParameterSettingType", AutoPostBack = true };
            _xsltParameterSettingType.SelectedIndexChanged += ParameterSettingTypeSelectedIndexChanged;
            this.BindParameterTypes(_xsltParameterSettingType);
            controlTable.Rows.Add(UIHelper.CreateControlRow(new Label() { Text = ResourceHelper.GetCommerceLive("XsltParameterEditorPart_XsltParameterType") }, ResourceHelper.GetCommerceLive("XsltParameterEditorPart_XsltParameterTypeDescription")));
            controlTable.Rows.Add(UIHelper.CreateControlRow(_xsltParameterSettingType, string.Empty));

            _defaultParameterValueLabel = new Label() { Text = ResourceHelper.GetCommerceLive("XsltParameterEditorPart_XsltParameterDefaultValue") };
            _xsltDefaultParameterValue = new TextBox();
            controlTable.Rows.Add(UIHelper.CreateControlRow(_defaultParameterValueLabel, ResourceHelper.GetCommerceLive("XsltParameterEditorPart_XsltParameterDefaultValueDescription")));
            controlTable.Rows.Add(UIHelper.CreateControlRow(_xsltDefaultParameterValue, string.Empty));

            _parameterValueLabel = new Label() { Text = ResourceHelper.GetCommerceLive("XsltParameterEditorPart_XsltParameterValue"), Visible = false };
            controlTable.Rows.Add(UIHelper.CreateControlRow(_parameterValueLabel, ResourceHelper.GetCommerceLive("XsltParameterEditorPart_XsltParameterValueDescription")));

            _parameterTypeRowStartIndex = controlTable.Rows.Count;
            this.RenderParameterTypeControls(controlTable);

            _saveParameterChange = new Button() { ID = "saveXsltParameterChange", Text = ResourceHelper.GetCommerceLive("XsltParameterEditorPart_Save"), Visible = false };
            _saveParameterChange.Click += SaveParameterChangeClick;
            controlTable.Rows.Add(UIHelper.CreateControlRow(_saveParameterChange, string.Empty));

            _errorSummary = new Label() { ID = "errorSummary", Visible = false, RenderTag = LabelTag.Span, ForeColor = System.Drawing.Color.Red, Text = ResourceHelper.GetCommerceLive("XsltParameterEditorPart_CannotSave") };
            controlTable.Rows.Add(UIHelper.CreateControlRow(_errorSummary, string.Empty));
        }

        /// <summary>
        /// Renders the Parameter Type controls.
        /// </summary>
        /// <param name="controlTable">The control table.</param>
        /// <remarks>
        /// This is where each of the parameter selector controls is rendered.
        /// </remarks>
        private void RenderParameterTypeControls(HtmlTable controlTable)
        {
            for (int i = _xsltParameterSettingType.Items.Count - 1; i > 0; i--)
            {
                Type parameterTypeType = Type.GetType(_xsltParameterSettingType.Items[i].Value);
                if (parameterTypeType == null)
                {
                    continue;
                }

                IParameterType parameterTypeInstance = PresentationServiceLocator.Current.GetImplementation(parameterTypeType) as IParameterType;

                if (parameterTypeInstance == null)
                {
                    continue;
                }

                Control editorControl = parameterTypeInstance.CreateEditorControl();
                HtmlTableRow editorTableRow = UIHelper.CreateControlRow(editorControl, string.Empty);
                editorTableRow.Visible = false;
                controlTable.Rows.Insert(_parameterTypeRowStartIndex, editorTableRow);
            }
        }

        /// <summary>
        /// Turns off all but the currently selected parameter type.
        /// </summary>
        private void DisplaySelectedParameterType()
        {
            for (int i = 1; i < _xsltParameterSettingType.Items.Count; i++)
            {
                _outerTable.Rows[_parameterTypeRowStartIndex + (i - 1)].Visible = (i == _xsltParameterSettingType.SelectedIndex);
            }
        }

        /// <summary>
        /// Saves the Xslt parameter to the Xml string.
        /// </summary>
        /// <param name="xsltParameterSettings">The parameters that will be passed to a new Xslt process.</param>
        /// <param name="xsltParameterId">The Id of the parameter.</param>
        /// <param name="xsltParameterType">The type of the parameter.</param>
        /// <param name="xsltDefaultValue">The default value of the parameter.</param>
        /// <param name="parameterControl">The parameter control.</param>
        /// <returns>
        /// A serialized list of parameter settings for a new Xslt process; otherwise an empty string.
        /// </returns>
        private string SaveXsltParameter(string xsltParameterSettings, string xsltParameterId, string xsltParameterType, string xsltDefaultValue, Control parameterControl)
        {
            bool success = true;
            ClearErrors();

            if (string.IsNullOrEmpty(xsltParameterId))
            {
                this.SetError(ResourceHelper.GetCommerceLive("XsltParameterEditorPart_ParameterNameRequired"));
                success &= false;
            }

            if (string.IsNullOrEmpty(xsltParameterType))
            {
                this.SetError(ResourceHelper.GetCommerceLive("XsltParameterEditorPart_ParameterTypeRequired"));
                success &= false;
            }

            if (success)
            {
                List<ParameterSelection> existingParameterSelections = new List<ParameterSelection>();

                if (!string.IsNullOrEmpty(xsltParameterSettings))
                {
                    existingParameterSelections = SerializationHelper.Deserialize<List<ParameterSelection>>(xsltParameterSettings, "xml");
                }

                while (xsltParameterId.Contains("."))
                {
                    xsltParameterId = xsltParameterId.Substring(xsltParameterId.IndexOf(".", StringComparison.OrdinalIgnoreCase) + 1);
                }

                ParameterSelection parameterSelection = existingParameterSelections.Where(s => s.Id == xsltParameterId).FirstOrDefault();
                if (parameterSelection == null)
                {
                    parameterSelection = new ParameterSelection();
                    existingParameterSelections.Add(parameterSelection);
                }

                parameterSelection.Id = xsltParameterId;

                // xsltParameterType contains the full assembly information; this is what permits serialization/deserialization.
                parameterSelection.SetType = xsltParameterType;
                parameterSelection.DefaultValue = xsltDefaultValue;

                Type parameterTypeType = Type.GetType(xsltParameterType);
                IParameterType parameterTypeInstance = PresentationServiceLocator.Current.GetImplementation(parameterTypeType) as IParameterType;
                if (parameterTypeInstance != null)
                {
                    parameterSelection.ContextValue = parameterTypeInstance.GetContextValueFromEditorControl(parameterControl);

                    if (string.IsNullOrEmpty(parameterSelection.ContextValue))
                    {
                        this.SetError(ResourceHelper.GetCommerceLive("XsltParameterEditorPart_ParameterValueRequired"));
                    }
                    else
                    {
                        return SerializationHelper.Serialize(existingParameterSelections, "xml");
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Displays the existing Xslt Parameter settings, if any.
        /// </summary>
        /// <param name="controlTable">The control table.</param>
        private void RenderExistingParametersTable(HtmlTable controlTable)
        {
            if (_existingParameterTable == null)
            {
                _existingParameterLabel = new Label() { Text = ResourceHelper.GetCommerceLive("XsltParameterEditorPart_ExistingParameter") };
                controlTable.Rows.Add(UIHelper.CreateControlRow(_existingParameterLabel, string.Empty));
                _existingParameterTableIndex = _outerTable.Rows.Count;
                controlTable.Rows.Add(UIHelper.CreateControlRow(new Literal() { Text = "<style type=\"text/css\"> .existingParameters TD {padding-left:10px;min-width: 80px;padding-bottom: 10px;}</style>" }, string.Empty));
                _existingParameterTable = this.GenerateExistingParametersTable(_existingParameterTable, this.XsltParameterSettings);
                controlTable.Rows.Add(UIHelper.CreateControlRow(_existingParameterTable, string.Empty));

                _resetSettings = new Button() { ID = "resetSettings", Text = ResourceHelper.GetCommerceLive("XsltParameterEditorPart_Reset") };
                _resetSettings.Click += ResetSettingsClick;
                controlTable.Rows.Add(UIHelper.CreateControlRow(_resetSettings, string.Empty));
            }
            else
            {
                _existingParameterTable = this.GenerateExistingParametersTable(_existingParameterTable, this.XsltParameterSettings);
            }
            this.ToggleExistingParametersTable(!string.IsNullOrEmpty(this.XsltParameterSettings));
        }

        /// <summary>
        /// Generates the existing Xslt parameters table.
        /// </summary>
        /// <param name="existingParameterTable">The existing parameter table.</param>
        /// <param name="xsltParameterSettings">The serialized list of existing parameter settings.</param>
        /// <returns>
        /// A table of the existing entity settings.
        /// </returns>
        private HtmlTable GenerateExistingParametersTable(HtmlTable existingParameterTable, string xsltParameterSettings)
        {
            if (existingParameterTable == null)
            {
                existingParameterTable = new HtmlTable();
            }
            else
            {
                existingParameterTable.Rows.Clear();
            }

            existingParameterTable.Attributes.Add("class", "existingParameters");

            if (!string.IsNullOrEmpty(xsltParameterSettings))
            {
                List<ParameterSelection> parameterSelections = SerializationHelper.Deserialize<List<ParameterSelection>>(xsltParameterSettings, "xml");
                HtmlTableRow headerRow = new HtmlTableRow();
                headerRow.Cells.Add(UIHelper.CreateCell(string.Empty));
                headerRow.Cells.Add(UIHelper.CreateCell("<b>" + ResourceHelper.GetCommerceLive("XsltParameterEditorPart_ParameterCell") + "</b>"));
                headerRow.Cells.Add(UIHelper.CreateCell("<b>" + ResourceHelper.GetCommerceLive("XsltParameterEditorPart_TypeCell") + "</b>"));
                headerRow.Cells.Add(UIHelper.CreateCell("<b>" + ResourceHelper.GetCommerceLive("XsltParameterEditorPart_ValueCell") + "</b>"));
                headerRow.Cells.Add(UIHelper.CreateCell("<b>" + ResourceHelper.GetCommerceLive("XsltParameterEditorPart_DefaultValueCell") + "</b>"));

                existingParameterTable.Rows.Add(headerRow);

                HtmlTableRow tableRow;
                Button settingDeleteButton;
                string parameterTypeFriendlyName;

                foreach (ParameterSelection parameterSetting in parameterSelections)
                {
                    tableRow = new HtmlTableRow();
                    settingDeleteButton = new Button() { ID = Microsoft.Security.Application.Encoder.HtmlAttributeEncode(parameterSetting.Id), CommandName = parameterSetting.Id, Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_Delete") };
                    settingDeleteButton.Click += DeleteSettingClick;

                    tableRow.Cells.Add(UIHelper.CreateControlCell(settingDeleteButton));
                    tableRow.Cells.Add(UIHelper.CreateCell(Microsoft.Security.Application.Encoder.HtmlEncode(parameterSetting.Id)));
                    parameterTypeFriendlyName = UIHelper.GetAttributeValue(Type.GetType(parameterSetting.SetType), AttributeProperty.FriendlyName);
                    tableRow.Cells.Add(UIHelper.CreateCell(Microsoft.Security.Application.Encoder.HtmlEncode(parameterTypeFriendlyName)));
                    tableRow.Cells.Add(UIHelper.CreateCell(Microsoft.Security.Application.Encoder.HtmlEncode(parameterSetting.ContextValue)));
                    tableRow.Cells.Add(UIHelper.CreateCell(Microsoft.Security.Application.Encoder.HtmlEncode(parameterSetting.DefaultValue)));

                    existingParameterTable.Rows.Add(tableRow);
                }
            }

            return existingParameterTable;
        }

        /// <summary>
        /// Toggles the existing parameters table.
        /// </summary>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        private void ToggleExistingParametersTable(bool visible)
        {
            _existingParameterLabel.Visible = visible;
            _existingParameterTable.Visible = visible;
            _resetSettings.Visible = visible;
        }

        /// <summary>
        /// Turns off certain controls.
        /// </summary>
        /// <param name="visible">A boolean value that determines whether the controls should be visible.</param>
        private void ToggleParameterSelectorControls(bool visible)
        {
            _parameterValueLabel.Visible = visible;
            _saveParameterChange.Visible = visible;

            if (visible)
            {
                this.ClearErrors();
            }
        }

        /// <summary>
        /// Clears the selector controls after an add operation.
        /// </summary>
        private void ResetSelectorControls()
        {
            _xsltParameterName.Text = string.Empty;
            _xsltParameterSettingType.SelectedIndex = 0;
            _xsltDefaultParameterValue.Text = string.Empty;
            this.ToggleParameterSelectorControls(false);
            this.ResetAllParameterTypes();
        }

        /// <summary>
        /// Handles the Click event of the deleteSetting control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void DeleteSettingClick(object sender, EventArgs e)
        {
            Button deleteButton = (Button)sender;
            string parameterId = deleteButton.CommandName;
            List<ParameterSelection> parameterSelections = SerializationHelper.Deserialize<List<ParameterSelection>>(this.XsltParameterSettings, "xml");

            ParameterSelection parameterSelectionToDelete = parameterSelections.Where(s => s.Id == parameterId).FirstOrDefault();
            parameterSelections.Remove(parameterSelectionToDelete);
            this.XsltParameterSettings = SerializationHelper.Serialize(parameterSelections, "xml");
            this.RenderExistingParametersTable(_outerTable);
        }

        /// <summary>
        /// Resets all of the parameter-specific controils.
        /// </summary>
        private void ResetAllParameterTypes()
        {
            for (int i = 1; i < _xsltParameterSettingType.Items.Count; i++)
            {
                Control parameterControl = _outerTable.Rows[_parameterTypeRowStartIndex + (i - 1)].Controls[0].Controls[0];
                Type parameterTypeType = Type.GetType(_xsltParameterSettingType.Items[i].Value);
                IParameterType parameterTypeInstance = PresentationServiceLocator.Current.GetImplementation(parameterTypeType) as IParameterType;
                if (parameterTypeInstance != null)
                {
                    parameterTypeInstance.ResetEditorControl(parameterControl);
                }
            }

            this.DisplaySelectedParameterType();
        }

        /// <summary>
        /// Sets the error text visible.
        /// </summary>
        /// <param name="errorText">The error text.</param>
        private void SetError(string errorText)
        {
            if (_errorSummary == null)
            {
                return;
            }

            _errorSummary.Visible = true;
            _errorSummary.Text = _errorSummary.Text + "<br>" + errorText;
            _errorSummary.Visible = true;
        }

        /// <summary>
        /// Clears the error text.
        /// </summary>
        private void ClearErrors()
        {
            if (_errorSummary == null)
            {
                return;
            }

            _errorSummary.Visible = false;
            _errorSummary.Text = ResourceHelper.GetCommerceLive("XsltParameterEditorPart_CannotSave");
        }
    }
}
