/*
 * Builds the Web Parts editor UI for a web part that implements IGenericServiceWebPart. An editor
 * picks a service and request template, plus a validation service and template, maps
 * request-template parameters to typed values, and chooses either a static sort or one driven by
 * the query string. SyncChanges copies the web part's settings into view state.
 * CreateChildControls builds one outer table of rows and restores those selections, and dropdown
 * postbacks rebind the lists that depend on earlier choices. Parameter choices are kept in view
 * state as an XML-serialized list, which the save, delete and reset handlers rewrite, and
 * ApplyChanges validates the sort choice before writing everything back to the web part.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CommerceServer.Foundation;
using CommerceServer.Foundation.RequestTemplates;
using CommerceServerContrib.CrossTier;
using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;
using CommerceServerContrib.CrossTier.Interfaces.Controllers;
using Encoder = Microsoft.Security.Application.Encoder;
using QueryStringParameter = CommerceServerContrib.CrossTier.Entities.QueryStringParameter;

namespace CommerceServerContrib.Web
{
  /// <summary>
  /// Settings live in view state as strings, so they survive the postbacks between the editor's own
  /// events and the zone's apply step. The child controls are rebuilt on each request and refilled
  /// from those strings.
  /// </summary>
  public class ServiceEditorPart : EditorPart
  {
    private const string TitleKey = "ServiceEditorPartTitle";

    /// <summary>
    /// Every Bind method puts a blank item first, so index 0 means nothing chosen in every dropdown
    /// in this class.
    /// </summary>
    private DropDownList _serviceDropDown = null;
    private DropDownList _validationServiceDropDown = null;
    private DropDownList _requestTemplateDropDown = null;
    private DropDownList _validationRequestTemplateDropDown = null;
    private DropDownList _parameterDropDown = null;
    private DropDownList _parameterSettingType = null;
    private Button _saveParameterChange = null;
    private Button _resetSettings = null;

    /// <summary>
    /// Holds every row of the editor; the parameter-type editor rows are found by their position
    /// inside it.
    /// </summary>
    private HtmlTable _outerTable = null;
    /// <summary>
    /// Row index in _outerTable of the first parameter-type editor row; the editor row for item i
    /// of _parameterSettingType is read at this index plus (i - 1).
    /// </summary>
    private int _parameterTypeRowStartIndex = 0;

    private Label _parameterValueLabel = null;

    private Label _defaultValueLabel = null;
    private TextBox _defaultValue = null;

    private Label _existingParameterLabel = null;
    private HtmlTable _existingParameterTable = null;

    /// <summary>
    /// Shown in red under the save button; its text is the base cannot-save message followed by
    /// each appended error.
    /// </summary>
    private Label _errorSummary = null;

    #region QS specific
    /// <summary>
    /// The static pair picks a request-template parameter and a fixed order. The query-string pair
    /// picks which query-string keys supply them at run time. Only one pair is shown at a time.
    /// </summary>
    private DropDownList _sortTypeDropDown = null;
    private Label _sortParameterLabel = null;
    private DropDownList _sortParameterDropDown = null;
    private Label _sortOrderLabel = null;
    private DropDownList _sortOrderDropDown = null;
    private Label _sortParameterQueryStringLabel = null;
    private DropDownList _sortParameterQueryStringDropDown = null;
    private Label _sortOrderQueryStringLabel = null;
    private DropDownList _sortOrderQueryStringDropDown = null;
    #endregion

    public ServiceEditorPart()
        : base()
    {
      Title = ResourceHelper.GetCommerceLive(TitleKey);
    }

    /// <summary>
    /// XML-serialized List&lt;ParameterSelection&gt; describing each mapped parameter; an empty
    /// string means none are saved. Like the other string properties here, it reads a missing
    /// view-state entry as an empty string.
    /// </summary>
    public string ParameterSettings
    {
      get
      {
        return CurrentViewState["parameterSettings"] == null ? string.Empty : CurrentViewState["parameterSettings"].ToString();
      }

      set
      {
        CurrentViewState["parameterSettings"] = value;
      }
    }

    /// <summary>
    /// XML-serialized SortParameterSelection, or empty when no sort is configured.
    /// </summary>
    public string SortParameterSettings
    {
      get
      {
        return CurrentViewState["sortParameterSettings"] == null ? string.Empty : CurrentViewState["sortParameterSettings"].ToString();
      }
      set
      {
        CurrentViewState["sortParameterSettings"] = value;
      }
    }

    /// <summary>
    /// Controller ids are the Id values of entries in AvailableServices, which are also the item
    /// values of the service dropdowns.
    /// </summary>
    public string ControllerId
    {
      get
      {
        return CurrentViewState["controllerId"] == null ? string.Empty : CurrentViewState["controllerId"].ToString();
      }

      set
      {
        CurrentViewState["controllerId"] = value;
      }
    }

    public string RequestTemplateId
    {
      get
      {
        return CurrentViewState["requestTemplateId"] == null ? string.Empty : CurrentViewState["requestTemplateId"].ToString();
      }

      set
      {
        CurrentViewState["requestTemplateId"] = value;
      }
    }

    public string ValidationControllerId
    {
      get
      {
        return CurrentViewState["validationControllerId"] == null ? string.Empty : CurrentViewState["validationControllerId"].ToString();
      }

      set
      {
        CurrentViewState["validationControllerId"] = value;
      }
    }

    public string ValidationRequestTemplateId
    {
      get
      {
        return CurrentViewState["validationRequestTemplateId"] == null ? string.Empty : CurrentViewState["validationRequestTemplateId"].ToString();
      }

      set
      {
        CurrentViewState["validationRequestTemplateId"] = value;
      }
    }

    /// <summary>
    /// Null when the edited web part doesn't implement IGenericServiceWebPart; ApplyChanges then
    /// returns true without writing anything, and SyncChanges returns at once.
    /// </summary>
    protected virtual IGenericServiceWebPart AssociatedWebPart
    {
      get
      {
        return WebPartToEdit as IGenericServiceWebPart;
      }
    }

    /// <summary>
    /// All persisted editor state goes through this property, so a subclass can redirect it to
    /// another StateBag.
    /// </summary>
    protected virtual StateBag CurrentViewState
    {
      get
      {
        return this.ViewState;
      }
    }

    /// <summary>
    /// Copies the current dropdown selections and the stored parameter list to the web part, then
    /// checks the sort choice. Returning false with a zone error tells the editor zone the changes
    /// were not accepted.
    /// </summary>
    public override bool ApplyChanges()
    {
      IGenericServiceWebPart webPart = this.AssociatedWebPart;

      if (webPart != null)
      {
        // These values are written before the sort checks. When a check below fails and returns
        // false, the service, template and parameter settings are already on the web part, while
        // its sort settings keep their old value.
        webPart.ControllerId = this._serviceDropDown.SelectedValue;
        webPart.RequestTemplateId = this._requestTemplateDropDown.SelectedValue;

        webPart.ValidationControllerId = this._validationServiceDropDown.SelectedValue;
        webPart.ValidationRequestTemplateId = this._validationRequestTemplateDropDown.SelectedValue;

        webPart.ParameterSettings = ParameterSettings;

        // Null when the sort type dropdown is at its blank item; that path stores an empty string,
        // which clears any sort on the web part.
        SortParameterSelection sortParameterSettings = GetSortOrderParameterSettings();
        if (sortParameterSettings != null)
        {
          switch (sortParameterSettings.ConfigurationType)
          {
            // A static sort needs both a parameter and an order. For example, choosing a parameter
            // but leaving the order blank leaves Order without a value, and the second check
            // fails.
            case SortConfiguration.Static:
              if (string.IsNullOrEmpty(sortParameterSettings.ParameterId))
              {
                SetZoneErrorMessage(ResourceHelper.GetCommerceLive("ServiceEditorPart_SortParameterRequired"));
                return false;
              }

              if (!sortParameterSettings.Order.HasValue)
              {
                SetZoneErrorMessage(ResourceHelper.GetCommerceLive("ServiceEditorPart_SortOrderRequired"));
                return false;
              }
              break;

            // A dynamic sort needs both query-string keys to be chosen.
            case SortConfiguration.Dynamic:
              if (string.IsNullOrEmpty(sortParameterSettings.ParameterIdQueryString))
              {
                SetZoneErrorMessage(ResourceHelper.GetCommerceLive("ServiceEditorPart_SortParameterQueryStringRequired"));
                return false;
              }

              if (string.IsNullOrEmpty(sortParameterSettings.OrderQueryString))
              {
                SetZoneErrorMessage(ResourceHelper.GetCommerceLive("ServiceEditorPart_SortOrderQueryStringRequired"));
                return false;
              }
              break;
          }
          // A valid selection is stored both in this editor's view state and on the web part.
          this.SortParameterSettings = SerializationHelper.Serialize(sortParameterSettings, "xml");
        }
        else
        {
          this.SortParameterSettings = string.Empty;
        }
        webPart.SortParameterSettings = this.SortParameterSettings;
      }

      return true;
    }

    /// <summary>
    /// Loads the web part's current settings into view state, where SetExistingUserSelections reads
    /// them when the child controls are built.
    /// </summary>
    public override void SyncChanges()
    {
      IGenericServiceWebPart webPart = this.AssociatedWebPart;

      if (webPart == null)
        return;

      ControllerId = webPart.ControllerId;
      RequestTemplateId = webPart.RequestTemplateId;
      ValidationControllerId = webPart.ValidationControllerId;
      ValidationRequestTemplateId = webPart.ValidationRequestTemplateId;
      ParameterSettings = webPart.ParameterSettings;
      SortParameterSettings = webPart.SortParameterSettings;
    }

    /// <summary>
    /// Row order in _outerTable follows the call order: main selectors, parameter editing, existing
    /// parameters, then sort controls. Selections are restored last because that step binds and
    /// selects items in dropdowns created by every earlier step, including the sort parameter list.
    /// </summary>
    protected override void CreateChildControls()
    {
      _outerTable = new HtmlTable();
      SetupMainSelectorControls(_outerTable);
      SetupParameterSelectionControls(_outerTable);
      RenderExistingParametersTable(_outerTable);

      this.SetupSortSelectionControls(_outerTable);

      SetExistingUserSelections(_outerTable);

      //As this is an editor part, only its children are added

      Controls.Add(_outerTable);
    }

    /// <summary>
    /// Adds label and dropdown rows for the validation service and template, then for the main
    /// service, template and parameter. Only the service lists are bound here. The template and
    /// parameter lists stay empty until a service or template is chosen, either by a postback
    /// handler or by SetExistingUserSelections.
    /// </summary>
    private void SetupMainSelectorControls(HtmlTable controlTable)
    {
      CultureInfo culture = PresentationServiceLocator.Current.SiteContext.UICulture;

      // AutoPostBack makes a new validation service choice post back at once, so that service's
      // templates can be bound.
      _validationServiceDropDown = new DropDownList { ID = "validationServiceDropDown", AutoPostBack = true };
      _validationServiceDropDown.SelectedIndexChanged += ValidationServiceDropDownSelectedIndexChanged;
      BindServices(_validationServiceDropDown);

      controlTable.Rows.Add(UIHelper.CreateControlRow(new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_ValidationService") }, ResourceHelper.GetCommerceLive("ServiceEditorPart_ValidationServiceDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_validationServiceDropDown, string.Empty));

      _validationRequestTemplateDropDown = new DropDownList { ID = "validationRequestTemplateDropDown" };

      controlTable.Rows.Add(UIHelper.CreateControlRow(new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_ValidationRequestTemplate") }, ResourceHelper.GetCommerceLive("ServiceEditorPart_ValidationRequestTemplateDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_validationRequestTemplateDropDown, string.Empty));

      _serviceDropDown = new DropDownList { ID = "serviceDropDown", AutoPostBack = true };
      _serviceDropDown.SelectedIndexChanged += ServiceDropDownSelectedIndexChanged;
      BindServices(_serviceDropDown);

      controlTable.Rows.Add(UIHelper.CreateControlRow(new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_Service") }, ResourceHelper.GetCommerceLive("ServiceEditorPart_ServiceDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_serviceDropDown, string.Empty));

      // Choosing a template posts back so the parameter and sort parameter lists can be bound for
      // it.
      _requestTemplateDropDown = new DropDownList { ID = "requestTemplateDropDown", AutoPostBack = true };
      _requestTemplateDropDown.SelectedIndexChanged += RequestTemplateDropDownSelectedIndexChanged;

      controlTable.Rows.Add(UIHelper.CreateControlRow(new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_RequestTemplate") }, ResourceHelper.GetCommerceLive("ServiceEditorPart_RequestTemplateDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_requestTemplateDropDown, string.Empty));

      // No postback: the chosen parameter is only read when the save button is clicked.
      _parameterDropDown = new DropDownList { ID = "parameterDropDown", AutoPostBack = false };

      controlTable.Rows.Add(UIHelper.CreateControlRow(new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_Parameter") }, ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_parameterDropDown, string.Empty));
    }

    /// <summary>
    /// Adds the parameter type selector, the default value box, the hidden value label, one hidden
    /// editor row per parameter type, the save button and the error summary, in that order.
    /// </summary>
    private void SetupParameterSelectionControls(HtmlTable controlTable)
    {
      CultureInfo culture = PresentationServiceLocator.Current.SiteContext.UICulture;

      // Changing the type posts back to show that type's editor row and the save button.
      _parameterSettingType = new DropDownList { ID = "parameterSettingType", AutoPostBack = true };
      _parameterSettingType.SelectedIndexChanged += ParameterSettingTypeSelectedIndexChanged;
      BindParameterTypes(_parameterSettingType);

      controlTable.Rows.Add(UIHelper.CreateControlRow(new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterType") }, ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterTypeDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_parameterSettingType, string.Empty));

      _defaultValueLabel = new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterDefaultValue") };
      _defaultValue = new TextBox();

      controlTable.Rows.Add(UIHelper.CreateControlRow(_defaultValueLabel, ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterDefaultValueDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_defaultValue, string.Empty));

      _parameterValueLabel = new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterValue"), Visible = false };

      controlTable.Rows.Add(UIHelper.CreateControlRow(_parameterValueLabel, ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterValueDescription")));

      // Recorded before the editor rows go in. Every later row is appended after them, so this
      // index stays valid for the life of the table.
      _parameterTypeRowStartIndex = controlTable.Rows.Count;
      RenderParameterTypeControls(controlTable);

      // Hidden until a non-blank parameter type is chosen.
      _saveParameterChange = new Button { ID = "saveParameterChange", Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_Save"), Visible = false };
      _saveParameterChange.Click += SaveParameterChangeClick;
      controlTable.Rows.Add(UIHelper.CreateControlRow(_saveParameterChange, string.Empty));

      _errorSummary = new Label
                        {
                          ID = "errorSummary",
                          RenderTag = LabelTag.Span,
                          Visible = false,
                          ForeColor = System.Drawing.Color.Red,
                          Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_CannotSave")
                        };
      controlTable.Rows.Add(UIHelper.CreateControlRow(_errorSummary, string.Empty));
    }

    /// <summary>
    /// Adds a spacer row, the sort type selector and both pairs of sort controls, all hidden until
    /// a sort type is chosen. The static parameter list stays empty here; it is filled with the
    /// template's splat parameters once a template is known.
    /// </summary>
    private void SetupSortSelectionControls(HtmlTable controlTable)
    {
      CultureInfo culture = PresentationServiceLocator.Current.SiteContext.UICulture;

      controlTable.Rows.Add(UIHelper.CreateControlRow(new Label { Text = "&nbsp;" }, string.Empty));

      // Posting back on change lets SortTypeDropDownSelectedIndexChanged switch which pair of
      // controls is visible.
      _sortTypeDropDown = new DropDownList { ID = "sortTypeDropDown", AutoPostBack = true };
      _sortTypeDropDown.SelectedIndexChanged += SortTypeDropDownSelectedIndexChanged;
      BindSortTypes(_sortTypeDropDown);

      controlTable.Rows.Add(UIHelper.CreateControlRow(new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_SortType") }, ResourceHelper.GetCommerceLive("ServiceEditorPart_SortTypeDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_sortTypeDropDown, string.Empty));

      _sortParameterLabel = new Label { ID = "sortParameterLabel", Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_SortParameter"), Visible = false };
      _sortParameterDropDown = new DropDownList { Visible = false };

      controlTable.Rows.Add(UIHelper.CreateControlRow(_sortParameterLabel, ResourceHelper.GetCommerceLive("ServiceEditorPart_SortParameterDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_sortParameterDropDown, string.Empty));

      _sortOrderLabel = new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_SortOrder"), Visible = false };
      _sortOrderDropDown = new DropDownList { Visible = false };
      BindSortOrders(_sortOrderDropDown);

      controlTable.Rows.Add(UIHelper.CreateControlRow(_sortOrderLabel, ResourceHelper.GetCommerceLive("ServiceEditorPart_SortOrderDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_sortOrderDropDown, string.Empty));

      _sortParameterQueryStringLabel = new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_SortParameterQueryString"), Visible = false };
      _sortParameterQueryStringDropDown = new DropDownList { Visible = false };
      // Both query-string dropdowns list the same keys from the query-string provider.
      BindSortQueryStrings(_sortParameterQueryStringDropDown);

      controlTable.Rows.Add(UIHelper.CreateControlRow(_sortParameterQueryStringLabel, ResourceHelper.GetCommerceLive("ServiceEditorPart_SortParameterQueryStringDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_sortParameterQueryStringDropDown, string.Empty));

      _sortOrderQueryStringLabel = new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_SortOrderQueryString"), Visible = false };
      _sortOrderQueryStringDropDown = new DropDownList { Visible = false };
      BindSortQueryStrings(_sortOrderQueryStringDropDown);

      controlTable.Rows.Add(UIHelper.CreateControlRow(_sortOrderQueryStringLabel, ResourceHelper.GetCommerceLive("ServiceEditorPart_SortOrderQueryStringDescription")));
      controlTable.Rows.Add(UIHelper.CreateControlRow(_sortOrderQueryStringDropDown, string.Empty));
    }

    /// <summary>
    /// Builds one hidden editor row for each parameter type listed in _parameterSettingType,
    /// skipping the blank item at index 0. Each row is inserted at the same start index while the
    /// loop walks from the last item to the first, which leaves the rows in dropdown order. With
    /// items blank, A, B, C and start index 10: C goes in at 10, B then pushes it to 11, and A
    /// takes 10 again, so item i sits at 10 + (i - 1).
    /// </summary>
    private void RenderParameterTypeControls(HtmlTable controlTable)
    {
      for (int i = _parameterSettingType.Items.Count - 1; i > 0; i--)
      {
        // Item values are assembly-qualified type names set by BindParameterTypes.
        Type type = Type.GetType(_parameterSettingType.Items[i].Value);

        //skip types that cannot be resolved
        if (type == null)
          continue;

        IParameterType parameterType = PresentationServiceLocator.Current.GetImplementation(type) as IParameterType;

        if (parameterType != null)
        {
          Control control = parameterType.CreateEditorControl();

          HtmlTableRow controlRow = UIHelper.CreateControlRow(control, string.Empty);

          controlRow.Visible = false;

          controlTable.Rows.Insert(_parameterTypeRowStartIndex, controlRow);
        }
      }
    }

    /// <summary>
    /// Re-applies the stored ids to the freshly built dropdowns. FindByValue returns null for an id
    /// that is no longer offered, and IndexOf(null) is -1, so the selection is cleared rather than
    /// set to a stale item.
    /// </summary>
    private void SetExistingUserSelections(HtmlTable controlTable)
    {
      if (!string.IsNullOrEmpty(ControllerId))
      {
        ListItem serviceItem = _serviceDropDown.Items.FindByValue(ControllerId);
        _serviceDropDown.SelectedIndex = _serviceDropDown.Items.IndexOf(serviceItem);

        // The template and parameter lists depend on the chosen service and template, so they are
        // bound here, in that order, before their items can be selected.
        BindRequestTemplates(_requestTemplateDropDown, ControllerId);

        ListItem requestItem = _requestTemplateDropDown.Items.FindByValue(RequestTemplateId);
        _requestTemplateDropDown.SelectedIndex = _requestTemplateDropDown.Items.IndexOf(requestItem);
        _requestTemplateDropDown.Visible = true;

        BindRequestTemplateParameters(_parameterDropDown, ControllerId, RequestTemplateId);
        BindSortParameters(_sortParameterDropDown, ControllerId, RequestTemplateId);
        _parameterDropDown.Visible = true;

        // Validation choices are only restored when a main service is stored.
        if (!string.IsNullOrEmpty(ValidationControllerId))
        {
          ListItem validationServiceItem = _validationServiceDropDown.Items.FindByValue(ValidationControllerId);
          _validationServiceDropDown.SelectedIndex = _validationServiceDropDown.Items.IndexOf(validationServiceItem);

          BindRequestTemplates(_validationRequestTemplateDropDown, ValidationControllerId);

          ListItem validationRequestItem = _validationRequestTemplateDropDown.Items.FindByValue(ValidationRequestTemplateId);
          _validationRequestTemplateDropDown.SelectedIndex = _validationRequestTemplateDropDown.Items.IndexOf(validationRequestItem);
          _validationRequestTemplateDropDown.Visible = true;
        }
      }

      // With no saved sort, the sort controls keep their default hidden state.
      if (string.IsNullOrEmpty(SortParameterSettings))
      {
        return;
      }

      SortParameterSelection sortSettings = SerializationHelper.Deserialize<SortParameterSelection>(SortParameterSettings, "xml");
      // Sort type items use the enum names as their values, so ConfigurationType.ToString() finds
      // Static or Dynamic.
      ListItem sortOptionItem = this._sortTypeDropDown.Items.FindByValue(sortSettings.ConfigurationType.ToString());
      this._sortTypeDropDown.SelectedIndex = this._sortTypeDropDown.Items.IndexOf(sortOptionItem);

      // Index 1 is Static and index 2 is Dynamic, matching the item order from BindSortTypes.
      switch (this._sortTypeDropDown.SelectedIndex)
      {
        case 1:
          ListItem parameterItem = this._sortParameterDropDown.Items.FindByValue(sortSettings.ParameterId);
          this._sortParameterDropDown.SelectedIndex = this._sortParameterDropDown.Items.IndexOf(parameterItem);

          // When Order has no value, ToString() on the nullable gives an empty string, which
          // matches the blank first item.
          ListItem orderItem = this._sortOrderDropDown.Items.FindByValue(sortSettings.Order.ToString());
          this._sortOrderDropDown.SelectedIndex = this._sortOrderDropDown.Items.IndexOf(orderItem);

          DisplaySelectedSortType(SortConfiguration.Static);
          break;

        case 2:
          ListItem parameterQueryStringItem = this._sortParameterQueryStringDropDown.Items.FindByValue(sortSettings.ParameterIdQueryString);
          this._sortParameterQueryStringDropDown.SelectedIndex = this._sortParameterQueryStringDropDown.Items.IndexOf(parameterQueryStringItem);

          ListItem orderQueryStringItem = this._sortOrderQueryStringDropDown.Items.FindByValue(sortSettings.OrderQueryString);
          this._sortOrderQueryStringDropDown.SelectedIndex = this._sortOrderQueryStringDropDown.Items.IndexOf(orderQueryStringItem);

          DisplaySelectedSortType(SortConfiguration.Dynamic);
          break;
      }
    }

    /// <summary>
    /// On the first call it adds the heading, a style block for the table cells, the parameter
    /// table and the reset button. Later calls only refill the existing table's rows, so the outer
    /// table's row positions never shift after setup. Visibility follows whether any parameter
    /// settings are stored.
    /// </summary>
    private void RenderExistingParametersTable(HtmlTable controlTable)
    {
      CultureInfo culture = PresentationServiceLocator.Current.SiteContext.UICulture;

      if (_existingParameterTable == null)
      {
        _existingParameterLabel = new Label { Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_ExistingParameter") };

        controlTable.Rows.Add(UIHelper.CreateControlRow(_existingParameterLabel, ResourceHelper.GetCommerceLive("ServiceEditorPart_ExistingParameterDescription")));
        // Cell padding for the existing-parameter table is applied through its existingParameters
        // class.
        controlTable.Rows.Add(UIHelper.CreateControlRow(new Literal { Text = "<style type=\"text/css\"> .existingParameters TD {padding-left:10px;min-width: 80px;padding-bottom: 10px;}</style>" }, string.Empty));

        _existingParameterTable = GenerateExistingParametersTable(_existingParameterTable, this.ParameterSettings);
        controlTable.Rows.Add(UIHelper.CreateControlRow(_existingParameterTable, string.Empty));

        _resetSettings = new Button { ID = "resetSettings", Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_Reset") };
        _resetSettings.Click += ResetSettingsClick;
        controlTable.Rows.Add(UIHelper.CreateControlRow(_resetSettings, string.Empty));
      }
      else
      {
        _existingParameterTable = GenerateExistingParametersTable(_existingParameterTable, this.ParameterSettings);
      }

      ToggleExistingParametersTable(!string.IsNullOrEmpty(this.ParameterSettings));
    }

    /// <summary>
    /// Reuses the given table after clearing its rows, or creates one when it is null. It then adds
    /// a header and, for each saved ParameterSelection, a row holding a delete button, the id, the
    /// type's friendly name, the context value and the default value.
    /// </summary>
    private HtmlTable GenerateExistingParametersTable(HtmlTable existingParameterTable, string parameterSettings)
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

      if (!string.IsNullOrEmpty(parameterSettings))
      {
        CultureInfo culture = PresentationServiceLocator.Current.SiteContext.UICulture;

        List<ParameterSelection> selections = SerializationHelper.Deserialize<List<ParameterSelection>>(parameterSettings, "xml");

        HtmlTableRow headerRow = new HtmlTableRow();
        headerRow.Cells.Add(UIHelper.CreateCell(string.Empty));
        // Header text carries bold tags, while every stored value below is HTML-encoded before it
        // goes into a cell.
        headerRow.Cells.Add(UIHelper.CreateCell("<b>" + ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterCell") + "</b>"));
        headerRow.Cells.Add(UIHelper.CreateCell("<b>" + ResourceHelper.GetCommerceLive("ServiceEditorPart_TypeCell") + "</b>"));
        headerRow.Cells.Add(UIHelper.CreateCell("<b>" + ResourceHelper.GetCommerceLive("ServiceEditorPart_ValueCell") + "</b>"));
        headerRow.Cells.Add(UIHelper.CreateCell("<b>" + ResourceHelper.GetCommerceLive("ServiceEditorPart_DefaultValueCell") + "</b>"));

        existingParameterTable.Rows.Add(headerRow);

        foreach (ParameterSelection selection in selections)
        {
          HtmlTableRow parameterRow = new HtmlTableRow();

          // The button ID uses the attribute-encoded id, while CommandName keeps the raw id that
          // DeleteSettingClick matches against.
          Button button = new Button
                            {
                              ID = Encoder.HtmlAttributeEncode(selection.Id),
                              CommandName = selection.Id,
                              Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_Delete")
                            };
          button.Click += DeleteSettingClick;

          parameterRow.Cells.Add(UIHelper.CreateControlCell(button));
          parameterRow.Cells.Add(UIHelper.CreateCell(Encoder.HtmlEncode(selection.Id)));
          // The type column shows the friendly name read from the parameter type class whose
          // assembly-qualified name was saved in SetType.
          string friendlyName = UIHelper.GetAttributeValue(Type.GetType(selection.SetType), AttributeProperty.FriendlyName);
          parameterRow.Cells.Add(UIHelper.CreateCell(Encoder.HtmlEncode(friendlyName)));
          parameterRow.Cells.Add(UIHelper.CreateCell(Encoder.HtmlEncode(selection.ContextValue)));
          parameterRow.Cells.Add(UIHelper.CreateCell(Encoder.HtmlEncode(selection.DefaultValue)));

          existingParameterTable.Rows.Add(parameterRow);
        }
      }

      return existingParameterTable;
    }

    /// <summary>
    /// The label, the table and the reset button are shown or hidden together.
    /// </summary>
    private void ToggleExistingParametersTable(bool visible)
    {
      _existingParameterLabel.Visible = visible;
      _existingParameterTable.Visible = visible;
      _resetSettings.Visible = visible;
    }

    /// <summary>
    /// Shows or hides the value label and save button for the chosen parameter type; showing them
    /// also hides any earlier errors.
    /// </summary>
    private void ToggleParameterSelectorControls(bool visible)
    {
      _parameterValueLabel.Visible = visible;
      _saveParameterChange.Visible = visible;

      if (visible)
      {
        ClearErrors();
      }
    }

    /// <summary>
    /// Shows the static pair for Static and the query-string pair for Dynamic; for any other value,
    /// such as None, neither pair is shown.
    /// </summary>
    private void DisplaySelectedSortType(SortConfiguration sortType)
    {
      this._sortParameterLabel.Visible = sortType == SortConfiguration.Static;
      this._sortParameterDropDown.Visible = sortType == SortConfiguration.Static;
      this._sortOrderLabel.Visible = sortType == SortConfiguration.Static;
      this._sortOrderDropDown.Visible = sortType == SortConfiguration.Static;

      this._sortParameterQueryStringLabel.Visible = sortType == SortConfiguration.Dynamic;
      this._sortParameterQueryStringDropDown.Visible = sortType == SortConfiguration.Dynamic;
      this._sortOrderQueryStringLabel.Visible = sortType == SortConfiguration.Dynamic;
      this._sortOrderQueryStringDropDown.Visible = sortType == SortConfiguration.Dynamic;
    }

    /// <summary>
    /// Asks each parameter type to reset its editor control, found in the row for its dropdown
    /// item, then reapplies row visibility for the current type selection.
    /// </summary>
    private void ResetAllParameterTypes()
    {
      for (int i = 1; i < _parameterSettingType.Items.Count; i++)
      {
        // The editor control is read as the first child of the row's first child, the position the
        // code expects it to hold in rows built by RenderParameterTypeControls.
        Control parameterEditorControl = _outerTable.Rows[_parameterTypeRowStartIndex + (i - 1)].Controls[0].Controls[0];

        Type type = Type.GetType(_parameterSettingType.Items[i].Value);

        IParameterType parameterType = PresentationServiceLocator.Current.GetImplementation(type) as IParameterType;

        if (parameterType != null)
        {
          parameterType.ResetEditorControl(parameterEditorControl);
        }
      }

      DisplaySelectedParameterType();
    }

    /// <summary>
    /// Only the row matching the selected type is visible; with the blank item at index 0 selected,
    /// every editor row is hidden.
    /// </summary>
    private void DisplaySelectedParameterType()
    {
      for (int i = 1; i < _parameterSettingType.Items.Count; i++)
      {
        _outerTable.Rows[_parameterTypeRowStartIndex + (i - 1)].Visible = (i == _parameterSettingType.SelectedIndex);
      }
    }

    #region Button events

    /// <summary>
    /// Clears the stored service, template and parameter choices and returns every control to its
    /// blank state. SortParameterSettings in view state is left as it is, but the sort type goes
    /// back to blank, so the next ApplyChanges stores an empty sort setting.
    /// </summary>
    private void ResetSettingsClick(object sender, System.EventArgs e)
    {
      this.ControllerId = string.Empty;
      this.RequestTemplateId = string.Empty;
      this.ValidationControllerId = string.Empty;
      this.ValidationRequestTemplateId = string.Empty;
      this.ParameterSettings = string.Empty;

      // Runs after ParameterSettings is cleared, so the existing-parameter table is emptied and
      // hidden.
      RenderExistingParametersTable(_outerTable);
      ResetSelectorControls();
      ResetSortingControls();
    }

    /// <summary>
    /// Removes the saved parameter whose id is in the clicked button's CommandName and re-saves the
    /// list. If no entry matches, FirstOrDefault gives null, Remove finds nothing, and the list is
    /// written back unchanged.
    /// </summary>
    private void DeleteSettingClick(object sender, System.EventArgs e)
    {
      Button button = (Button)sender;
      string parameterId = button.CommandName;

      List<ParameterSelection> existingParams = SerializationHelper.Deserialize<List<ParameterSelection>>(this.ParameterSettings, "xml");

      ParameterSelection item = existingParams.Where(s => s.Id == parameterId).FirstOrDefault();
      existingParams.Remove(item);

      this.ParameterSettings = SerializationHelper.Serialize(existingParams, "xml");

      // Refreshes the existing-parameter table from the updated settings.
      RenderExistingParametersTable(_outerTable);
    }

    /// <summary>
    /// Index 0 is the blank sort type, matching SortConfiguration.None for the visibility switch.
    /// </summary>
    private void ResetSortingControls()
    {
      this._sortTypeDropDown.SelectedIndex = 0;
      this.DisplaySelectedSortType(SortConfiguration.None);
    }

    /// <summary>
    /// Returns the parameter entry controls to blank. The parameter list may have just been
    /// cleared, hence the count check; the type list always holds its blank item.
    /// </summary>
    private void ResetParameterSelectorControls()
    {
      if (_parameterDropDown.Items.Count > 0)
      {
        _parameterDropDown.SelectedIndex = 0;
      }

      _parameterSettingType.SelectedIndex = 0;

      _defaultValue.Text = string.Empty;

      ToggleParameterSelectorControls(false);

      ResetAllParameterTypes();
    }

    /// <summary>
    /// The service lists go back to their blank item, while the template and parameter lists are
    /// emptied because their items depend on a chosen service and template.
    /// </summary>
    private void ResetSelectorControls()
    {
      _serviceDropDown.SelectedIndex = 0;

      _requestTemplateDropDown.Items.Clear();

      _validationServiceDropDown.SelectedIndex = 0;

      _validationRequestTemplateDropDown.Items.Clear();

      _parameterDropDown.Items.Clear();

      ResetParameterSelectorControls();
    }

    /// <summary>
    /// Finds the editor control for the chosen parameter type from its row position and saves the
    /// parameter; for example, type index 2 with start index 10 reads row 11. On success the new
    /// list is stored and the entry controls are reset. On failure the old list stays, and the
    /// error summary shows the reasons.
    /// </summary>
    private void SaveParameterChangeClick(object sender, System.EventArgs e)
    {
      // The save button is only visible when a non-blank type is selected, so SelectedIndex - 1
      // points at that type's editor row.
      int parameterEditorControlIndex = _parameterTypeRowStartIndex + (_parameterSettingType.SelectedIndex - 1);
      Control parameterEditorControl = _outerTable.Rows[parameterEditorControlIndex].Controls[0].Controls[0];

      string result = SaveParameter(this.ParameterSettings, _parameterDropDown.SelectedValue, _parameterSettingType.SelectedValue, _defaultValue.Text, parameterEditorControl);

      if (!string.IsNullOrEmpty(result))
      {
        this.ParameterSettings = result;

        ResetParameterSelectorControls();
      }

      RenderExistingParametersTable(_outerTable);
    }

    #endregion

    /// <summary>
    /// Checks the id and type, then updates the entry with the same id in the deserialized list or
    /// adds a new one, filling its value from the type's editor control. Returns the serialized
    /// list on success and an empty string on any failure, which the caller treats as nothing
    /// saved; changes made to the in-memory list on failure are dropped.
    /// </summary>
    private string SaveParameter(string parameterSettings, string parameterId, string parameterTypeValue, string defaultValue, Control parameterControl)
    {
      bool allValid = true;

      // Errors are collected from scratch on each save, so messages from an earlier attempt don't
      // pile up.
      ClearErrors();

      CultureInfo culture = PresentationServiceLocator.Current.SiteContext.UICulture;

      if (string.IsNullOrEmpty(parameterId))
      {
        SetError(ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterNameRequired"));
        allValid = false;
      }

      if (string.IsNullOrEmpty(parameterTypeValue))
      {
        SetError(ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterTypeRequired"));
        allValid = false;
      }

      // Both required checks run before this point, so every missing field is reported at once.
      if (allValid)
      {
        List<ParameterSelection> parameters = new List<ParameterSelection>();

        if (!string.IsNullOrEmpty(parameterSettings))
        {
          parameters = SerializationHelper.Deserialize<List<ParameterSelection>>(parameterSettings, "xml");
        }

        // Ids stay unique within the list: saving an existing id overwrites its type, default and
        // value instead of adding a duplicate.
        ParameterSelection selection = parameters.Where(s => s.Id == parameterId).FirstOrDefault();

        if (selection == null)
        {
          selection = new ParameterSelection();
          parameters.Add(selection);
        }

        selection.Id = parameterId;
        selection.SetType = parameterTypeValue;
        selection.DefaultValue = defaultValue;

        Type type = Type.GetType(parameterTypeValue);

        IParameterType parameterType = PresentationServiceLocator.Current.GetImplementation(type) as IParameterType;

        // If the type cannot be resolved to an IParameterType, no error is set and an empty string
        // is returned.
        if (parameterType != null)
        {
          selection.ContextValue = parameterType.GetContextValueFromEditorControl(parameterControl);

          // An empty value from the editor control counts as missing.
          if (string.IsNullOrEmpty(selection.ContextValue))
          {
            SetError(ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterValueRequired"));
          }
          else
          {
            return SerializationHelper.Serialize(parameters, "xml");
          }
        }
      }

      return string.Empty;
    }

    /// <summary>
    /// The zone shows the errors raised by ApplyChanges; with no zone the message is not shown,
    /// though ApplyChanges still returns false.
    /// </summary>
    private void SetZoneErrorMessage(string message)
    {
      if (Zone != null)
      {
        Zone.ErrorText = message;
      }
    }

    /// <summary>
    /// Lists every IParameterType implementation from the service locator, showing its friendly
    /// name and storing its assembly-qualified type name as the value, so Type.GetType can resolve
    /// it later.
    /// </summary>
    private void BindParameterTypes(DropDownList ddl)
    {
      ddl.Items.Clear();

      foreach (IParameterType parameterType in PresentationServiceLocator.Current.GetImplementations<IParameterType>(false))
      {
        string friendlyName = UIHelper.GetAttributeValue(parameterType.GetType(), AttributeProperty.FriendlyName);
        ddl.Items.Add(new ListItem(friendlyName, parameterType.GetType().AssemblyQualifiedName));
      }

      ddl.Items.Insert(0, new ListItem(string.Empty));
    }

    /// <summary>
    /// Item values are controller ids, matched later against AvailableServices.
    /// </summary>
    private void BindServices(DropDownList ddl)
    {
      ddl.Items.Clear();

      foreach (ControllerInstance controller in PresentationServiceLocator.Current.AvailableServices)
      {
        ddl.Items.Add(new ListItem(controller.FriendlyName, controller.Id));
      }

      ddl.Items.Insert(0, new ListItem(string.Empty));
    }

    /// <summary>
    /// An unknown or empty controller id leaves only the blank item.
    /// </summary>
    private void BindRequestTemplates(DropDownList ddl, string controllerId)
    {
      var selectedController = PresentationServiceLocator.Current.AvailableServices.Where(s => s.Id == controllerId).FirstOrDefault();

      ddl.Items.Clear();

      if (selectedController != null)
      {
        foreach (ClientRequestTemplate requestTemplate in selectedController.Methods)
        {
          ddl.Items.Add(new ListItem(requestTemplate.Description, requestTemplate.Id));
        }
      }

      ddl.Items.Insert(0, new ListItem(string.Empty));
    }

    /// <summary>
    /// Parameter keys serve as both text and value, and become the Id of each saved
    /// ParameterSelection.
    /// </summary>
    private void BindRequestTemplateParameters(DropDownList ddl, string controllerId, string requestTemplateId)
    {
      ddl.Items.Clear();

      RequestTemplateParameterCollection parameters = GetRequestTemplateParameters(controllerId, requestTemplateId);

      if (parameters != null)
      {
        foreach (RequestTemplateParameter parameter in parameters)
        {
          ddl.Items.Add(new ListItem(parameter.Key, parameter.Key));
        }
      }

      ddl.Items.Insert(0, new ListItem(string.Empty));
    }

    /// <summary>
    /// Looks up the controller by id and finds the named template among its methods. It then
    /// resolves the controller implementation from its TypeReference and asks that controller's
    /// template controller for the template's arguments. Returns null when the template id is empty
    /// or any lookup fails, which callers treat as having no parameters.
    /// </summary>
    private RequestTemplateParameterCollection GetRequestTemplateParameters(string controllerId, string requestTemplateId)
    {
      ParameterChecker.CheckForNullOrEmpty(controllerId, "controllerId");
      if (string.IsNullOrEmpty(requestTemplateId))
        return null;

      ControllerInstance controllerInstance = PresentationServiceLocator.Current.AvailableServices
                                                .Where(s => s.Id == controllerId)
                                                .FirstOrDefault();

      if (controllerInstance != null)
      {
        ClientRequestTemplate clientRequestTemplate = controllerInstance.Methods
                                                        .Where(s => s.Id == requestTemplateId)
                                                        .FirstOrDefault();

        if (clientRequestTemplate != null && !string.IsNullOrEmpty(clientRequestTemplate.Id))
        {
          IBaseController controller = PresentationServiceLocator.Current.GetImplementation(controllerInstance.TypeReference) as IBaseController;

          if (controller != null)
          {
            ServiceAdapterResponse<RequestTemplateParameterCollection> response = controller.TemplateController.GetTemplateArguments(requestTemplateId);
            return response.Value;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Items are the enum names with no separate value, so each value equals its text. Their
    /// positions 1 and 2 are what the index-based switches and casts in this class rely on.
    /// </summary>
    private void BindSortTypes(DropDownList ddl)
    {
      ddl.Items.Clear();

      ddl.Items.Add(new ListItem(SortConfiguration.Static.ToString()));
      ddl.Items.Add(new ListItem(SortConfiguration.Dynamic.ToString()));

      ddl.Items.Insert(0, new ListItem(string.Empty));
    }

    private void BindSortParameters(DropDownList ddl, string controllerId, string requestTemplateId)
    {
      ddl.Items.Clear();

      RequestTemplateParameterCollection parameters = GetRequestTemplateParameters(controllerId, requestTemplateId);

      if (parameters != null)
      {
        foreach (RequestTemplateParameter parameter in parameters)
        {
          // Only splat parameters are offered as static sort parameters.
          if (!string.IsNullOrEmpty(parameter.Key) && parameter.GetRequestTemplateParameterType(parameter.Key) == RequestTemplateParameterType.Splat)
          {
            ddl.Items.Add(new ListItem(parameter.Key));
          }
        }
      }

      ddl.Items.Insert(0, new ListItem(string.Empty));
    }

    /// <summary>
    /// Values are the enum names, so GetSortOrderParameterSettings can parse them back with
    /// Enum.Parse.
    /// </summary>
    private void BindSortOrders(DropDownList ddl)
    {
      ddl.Items.Clear();

      ddl.Items.Add(new ListItem(string.Empty));
      ddl.Items.Add(new ListItem(SortOrder.ASC.ToString(), SortOrder.ASC.ToString()));
      ddl.Items.Add(new ListItem(SortOrder.DESC.ToString(), SortOrder.DESC.ToString()));
      ddl.Items.Add(new ListItem(SortOrder.BOTH.ToString(), SortOrder.BOTH.ToString()));
    }

    /// <summary>
    /// Lists the provider's query-string keys as values. Each is labelled with its description for
    /// the current UI culture code, or with the "*" entry when that culture has none.
    /// </summary>
    private void BindSortQueryStrings(DropDownList ddl)
    {
      IQueryStringProvider queryStringProvider = PresentationServiceLocator.Current.GetImplementation<IQueryStringProvider>();

      ddl.Items.Clear();

      Dictionary<string, QueryStringParameter> qsParameters = queryStringProvider.GetQueryStrings();

      foreach (string key in qsParameters.Keys)
      {
        string value = qsParameters[key].QueryParameterKey;
        string text = (qsParameters[key].LocalizedDescriptions.ContainsKey(PresentationServiceLocator.Current.SiteContext.CultureUICode)) ? qsParameters[key].LocalizedDescriptions[PresentationServiceLocator.Current.SiteContext.CultureUICode] : qsParameters[key].LocalizedDescriptions["*"];
        ddl.Items.Add(new ListItem(text, value));
      }

      ddl.Items.Insert(0, new ListItem(string.Empty));
    }

    #region Dropdown events

    /// <summary>
    /// Binds the template list for the newly chosen service and shows it.
    /// </summary>
    private void ServiceDropDownSelectedIndexChanged(object sender, System.EventArgs e)
    {
      BindRequestTemplates(_requestTemplateDropDown, _serviceDropDown.SelectedValue);
      _requestTemplateDropDown.Visible = true;
    }

    /// <summary>
    /// Binds the validation template list for the newly chosen validation service and shows it.
    /// </summary>
    private void ValidationServiceDropDownSelectedIndexChanged(object sender, System.EventArgs e)
    {
      BindRequestTemplates(_validationRequestTemplateDropDown, _validationServiceDropDown.SelectedValue);
      _validationRequestTemplateDropDown.Visible = true;
    }

    /// <summary>
    /// Rebinds both the parameter list and the static sort parameter list from the chosen service
    /// and template.
    /// </summary>
    private void RequestTemplateDropDownSelectedIndexChanged(object sender, System.EventArgs e)
    {
      BindRequestTemplateParameters(_parameterDropDown, _serviceDropDown.SelectedValue, _requestTemplateDropDown.SelectedValue);
      BindSortParameters(_sortParameterDropDown, _serviceDropDown.SelectedValue, _requestTemplateDropDown.SelectedValue);
      _parameterDropDown.Visible = true;
    }

    /// <summary>
    /// Index 0 is the blank type, so any other choice shows the save controls and that type's
    /// editor row.
    /// </summary>
    private void ParameterSettingTypeSelectedIndexChanged(object sender, System.EventArgs e)
    {
      ToggleParameterSelectorControls(!(_parameterSettingType.SelectedIndex == 0));
      DisplaySelectedParameterType();
    }

    /// <summary>
    /// Casts the item index straight to SortConfiguration, so the enum's numeric values are
    /// expected to match the item order from BindSortTypes: blank at 0, Static at 1, Dynamic at 2.
    /// </summary>
    private void SortTypeDropDownSelectedIndexChanged(object sender, System.EventArgs e)
    {
      this.DisplaySelectedSortType((SortConfiguration)this._sortTypeDropDown.SelectedIndex);
    }

    #endregion

    /// <summary>
    /// Appends each message after a line break. For example, two failures give the base message,
    /// then the name error, then the type error, each on its own line.
    /// </summary>
    private void SetError(string errorText)
    {
      if (_errorSummary != null)
      {
        _errorSummary.Visible = true;
        _errorSummary.Text = _errorSummary.Text + "<br>" + errorText;
        _errorSummary.Visible = true;
      }
    }

    /// <summary>
    /// Restores the base message, so the next SetError starts a fresh list.
    /// </summary>
    private void ClearErrors()
    {
      if (_errorSummary != null)
      {
        _errorSummary.Visible = false;
        _errorSummary.Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_CannotSave");
      }
    }

    /// <summary>
    /// Builds a SortParameterSelection from the sort controls according to the sort type's index,
    /// or returns null for the blank item. Order is only set when an order is chosen, so a blank
    /// order leaves it without a value, which ApplyChanges rejects.
    /// </summary>
    private SortParameterSelection GetSortOrderParameterSettings()
    {
      var sortParameterSettings = new SortParameterSelection();

      if (this._sortTypeDropDown.SelectedIndex == 0)
      {
        return null;
      }
      else
      {
        switch (this._sortTypeDropDown.SelectedIndex)
        {
          case 1:
            sortParameterSettings.ConfigurationType = SortConfiguration.Static;
            sortParameterSettings.ParameterId = this._sortParameterDropDown.SelectedValue;
            if (!string.IsNullOrEmpty(this._sortOrderDropDown.SelectedValue))
            {
              sortParameterSettings.Order = (SortOrder)Enum.Parse(typeof(SortOrder), this._sortOrderDropDown.SelectedValue);
            }
            break;
          case 2:
            sortParameterSettings.ConfigurationType = SortConfiguration.Dynamic;
            sortParameterSettings.ParameterIdQueryString = this._sortParameterQueryStringDropDown.SelectedValue;
            sortParameterSettings.OrderQueryString = this._sortOrderQueryStringDropDown.SelectedValue;
            break;
        }

        return sortParameterSettings;
      }
    }
  }
}
