/*
 * Provides the editor panel for a web part that implements ICacheableWebPart, where an editor
 * turns output caching on, sets its expiration, chooses whether the URL and specific query-string
 * values vary the cache key, and chooses whether response content is cached. CreateChildControls
 * builds two tables. The outer table holds the basic fields and the query-string picker, and a
 * nested table lists the query strings already chosen, each with a delete button. The chosen query
 * strings are kept as an XML-serialized list of ParameterSelection in ViewState, so they survive
 * postbacks. SyncChanges loads that list from the web part, AddClick and DeleteClick edit it, and
 * ApplyChanges writes it back with the other control values. ToggleDisplays reruns after every
 * AutoPostBack checkbox change, so each control is shown only when the settings above it enable
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using CommerceServer.Foundation;

using CommerceServerContrib.CrossTier.Entities;
using CommerceServerContrib.CrossTier.Helpers;
using CommerceServerContrib.CrossTier.Interfaces;
using QueryStringParameter = CommerceServerContrib.CrossTier.Entities.QueryStringParameter;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// The <see cref="EditorPart"/> control class used to edit the caching settings of a cacheable web part.
    /// </summary>
    public class CachingEditorPart : EditorPart
    {
        #region Constants

        /// <summary>
        /// The resource key for the editor part title.
        /// </summary>
        private const string TitleKey = "CachingEditorPartTitle";


        /// <summary>
        /// The resource key for the name of the Cache Content setting.
        /// </summary>
        private const string CacheContentDisplayName = "WebPartProperty_CacheContentDisplayName";

        /// <summary>
        /// The resource key for the description of the CacheContent setting. This is displayed as a tooltip if the mouse hovers over the name of the setting.
        /// </summary>
        private const string CacheContentDescription = "WebPartProperty_CacheContentDescription";


        /// <summary>
        /// The resource key for the name of the UseUrlInCacheKey setting.
        /// </summary>
        private const string UseUrlInCacheKeyDisplayName = "WebPartProperty_UseUrlInCacheKeyDisplayName";

        /// <summary>
        /// The resource key for the description of the UseUrlInCacheKey setting. This is displayed as a tooltip if the mouse hovers over the name of the setting.
        /// </summary>
        private const string UseUrlInCacheKeyDescription = "WebPartProperty_UseUrlInCacheKeyDescription";


        /// <summary>
        /// The resource key for the name of the CacheExpiration setting.
        /// </summary>
        private const string CacheExpirationDisplayName = "WebPartProperty_CacheExpirationDisplayName";

        /// <summary>
        /// The resource key for the description of the CacheExpiration setting. This is displayed as a tooltip if the mouse hovers over the name of the setting.
        /// </summary>
        private const string CacheExpirationDescription = "WebPartProperty_CacheExpirationDescription";


        /// <summary>
        /// The resource key for the description of the CacheUsingQueryStrings setting. This is displayed as a tooltip if the mouse hovers over the name of the setting.
        /// </summary>
        private const string CacheUsingQueryStringsDescription = "WebPartProperty_CacheUsingQueryStringsDescription";

        /// <summary>
        /// The resource key for the name of the CacheUsingQueryStrings setting.
        /// </summary>
        private const string CacheUsingQueryStringsDisplayName = "WebPartProperty_CacheUsingQueryStringsDisplayName";


        /// <summary>
        ///  The resource key for the name of the CacheResponseContent setting.
        /// </summary>
        private const string CacheResponseContentDisplayName = "WebPartProperty_CacheResponseContentDisplayName";

        /// <summary>
        ///The resource key for the description of the CacheResponseContent setting. This is displayed as a tooltip if the mouse hovers over the name of the setting.
        /// </summary>
        private const string CacheResponseContentDescription = "WebPartProperty_CacheResponseContentDescription";


        /// <summary>
        /// The resource key for the text of the button that adds a query string
        /// </summary>
        private const string AddQueryStringDisplayName = "CachingEditor_AddQueryStringDisplayName";

        /// <summary>
        /// The resource key for the tooltip of the button that adds a query string
        /// </summary>
        private const string AddQueryStringDescription = "CachingEditor_AddQueryStringDescription";

        /// <summary>
        /// key for the QueryStringSettings stored in the ViewState
        /// </summary>
        private const string QueryStringSettingsKey = "QueryStringSettings";

        #endregion Constants

        #region Fields

        /// <summary>
        /// Design-time user interface
        /// </summary>
        private HtmlTable _outerTable;

        /// <summary>
        /// Design-time user interface - similar to outer table but used for having the query string parameters toggle according to the useQueryString checkbox
        /// </summary>
        private HtmlTable _existingParameterTable;

        /// <summary>
        /// Captions for the settings, with text and tooltip taken from CommerceLive resources in
        /// SetupBasicFields; ToggleDisplays shows or hides each one together with the input it
        /// labels.
        /// </summary>
        private Label _lblEnableCaching;
        private Label _lblCacheExpiration;
        private Label _lblUseUrlInCacheKey;
        private Label _lblUseSpecificQueryStrings;
        private Label _lblCacheResponseContent;

        /// <summary>
        /// The first three checkboxes post back when clicked so ToggleDisplays can reshape the
        /// panel at once; the response-content checkbox does not post back and is only read in
        /// ApplyChanges.
        /// </summary>
        private CheckBox _cbEnableCaching;
        private CheckBox _cbUseUrlInCacheKey;
        private CheckBox _cbUseSpecificQueryStrings;
        private CheckBox _cbCacheResponseContent;     

        /// <summary>
        /// Holds the expiration as TimeSpan text, filled from CacheExpiration.ToString() and parsed
        /// back with TimeSpan.TryParse in ApplyChanges.
        /// </summary>
        private TextBox _txtCacheExpiration;

        /// <summary>
        /// design time user interface (only appear if useQueryString is true)
        /// </summary>
        private DropDownList _ddlQueryStringList;
        /// <summary>
        /// Adds the dropdown's selected query string through AddClick; created only when the
        /// query-string provider returns at least one parameter.
        /// </summary>
        private Button _btnQueryStringListAdd;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CachingEditorPart"/> class.
        /// </summary>
        public CachingEditorPart()
        {
            // The title is looked up once, at construction, in the UI culture of the current site
            // context.
            this.Title = ResourceHelper.GetCommerceLive(TitleKey);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the WebPart to edit in this editor part
        /// </summary>
        protected virtual ICacheableWebPart AssociatedWebPart { get { return WebPartToEdit as ICacheableWebPart; } }

        /// <summary>
        /// Gets and sets the query string settings stored in ViewState
        /// </summary>
        private string QueryStringSettings
        {
            // Returns an empty string rather than null when nothing is stored, so callers can test
            // it with string.IsNullOrEmpty before deserializing.
            get { return (ViewState[QueryStringSettingsKey] == null) ? string.Empty : ViewState[QueryStringSettingsKey].ToString(); }
            set { ViewState[QueryStringSettingsKey] = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called by ASP.NET to write back changes in dialog box to web part being edited.
        /// </summary>
        public override bool ApplyChanges()
        {
            // AssociatedWebPart is an 'as' cast, so it is null when the edited part does not
            // implement ICacheableWebPart.
            ICacheableWebPart webPart = AssociatedWebPart;
            if (webPart == null)
            {
                // Returning false tells the web part framework that no changes were applied.
                return false;
            }

            // CacheExpiration TextBox
            if (!String.IsNullOrEmpty(_txtCacheExpiration.Text))
            {
                // TimeSpan.TryParse reads the usual d.hh:mm:ss form, so "00:05:00" is five minutes
                // and "1.02:00:00" is one day and two hours; text it cannot parse rejects the
                // whole apply before any setting is written.
                if (!TimeSpan.TryParse(_txtCacheExpiration.Text, out TimeSpan cacheExpiration))
                {
                    return false;
                }

                AssociatedWebPart.CacheExpiration = cacheExpiration;
            }
            else
            {
                // An empty box stores a zero expiration; TimeSpan.Zero prints as "00:00:00", so
                // the box will not be empty the next time the panel is built.
                AssociatedWebPart.CacheExpiration = TimeSpan.Zero;
            }

            // CacheContent CheckBox
            AssociatedWebPart.CacheContent = _cbEnableCaching.Checked;

            // CacheKeyShouldIncludeUrl CheckBox
            AssociatedWebPart.CacheKeyShouldIncludeUrl = _cbUseUrlInCacheKey.Checked;

            // CacheWithSpecificQueryStrings CheckBox
            AssociatedWebPart.CacheWithSpecificQueryStrings = _cbUseSpecificQueryStrings.Checked;

            // CacheResponseContent CheckBox
            AssociatedWebPart.CacheResponseContent = _cbCacheResponseContent.Checked;

            // save the query string settings to the web part
            AssociatedWebPart.CacheQueryStringSettings = this.QueryStringSettings;
            // The query-string list is copied exactly as held in ViewState, in the same XML form
            // that AddClick and DeleteClick produce.
            return true;
        }

        /// <summary>
        /// Called by ASP.NET to write settings in web part being edited to dialog box.
        /// </summary>
        public override void SyncChanges()
        {
            ICacheableWebPart webPart = AssociatedWebPart;
            if (webPart == null)
            {
                return;
            }
            // Seeds ViewState from the web part, so later AddClick and DeleteClick calls start
            // from the part's saved list rather than an empty one.
            this.QueryStringSettings = AssociatedWebPart.CacheQueryStringSettings;
        }

        /// <summary>
        /// Both tables must exist before the setup methods run, because those methods add rows to
        /// them; the parameter table starts hidden until SetupUrlQueryStringTable or ToggleDisplays
        /// shows it.
        /// </summary>
        protected override void CreateChildControls()
        {
            _outerTable = new HtmlTable();
            _existingParameterTable = new HtmlTable() { Visible = false };

            // Order sets the layout: the basic fields' rows come first, and the query-string
            // picker and parameter table are appended below them.
            SetupBasicFields();
            SetupUrlQueryStrings();

            // Set the values of the controls to the those contained in the web part
            _txtCacheExpiration.Text = AssociatedWebPart.CacheExpiration.ToString();
            // These values are also assigned in SetupBasicFields; on a postback, the posted
            // checkbox and text values are loaded into the controls after this point.
            _cbEnableCaching.Checked = AssociatedWebPart.CacheContent;
            _cbUseUrlInCacheKey.Checked = AssociatedWebPart.CacheKeyShouldIncludeUrl;
            _cbUseSpecificQueryStrings.Checked = AssociatedWebPart.CacheWithSpecificQueryStrings;
            _cbCacheResponseContent.Checked = AssociatedWebPart.CacheResponseContent;

            // setup the display properly
            ToggleDisplays();

            // The outer table is added last, after its rows and visibility are set, so it is the
            // single child control of the editor part.
            Controls.Add(_outerTable);
        }

        /// <summary>
        /// Event handler used to delete a selected query string.
        /// </summary>
        /// <param name="sender">
        /// the ACTUAL delete button 
        /// </param>
        /// <param name="e">
        /// The event object.
        /// </param>
        protected void DeleteClick(object sender, EventArgs e)
        {
            // Deserialize the list and find the requested ParameterSelection
            List<ParameterSelection> paramSettings = SerializationHelper.Deserialize<List<ParameterSelection>>(this.QueryStringSettings, "xml");
            // The sender is the delete button created in SetupUrlQueryStringTable, whose
            // CommandName carries the Id of the row it belongs to; First throws if no stored entry
            // has that Id.
            var ps = paramSettings.First(p => p.Id == ((Button)sender).CommandName);

            // remove the parameter selection and serialize the new lists into the query string settings
            if (ps != null)
            {
                // The shortened list is serialized back into ViewState, and the table is rebuilt
                // so the removed row is gone from this response; when the last entry is removed,
                // the table is cleared and hidden.
                paramSettings.Remove(ps);
                this.QueryStringSettings = SerializationHelper.Serialize(paramSettings, "xml");
                SetupUrlQueryStringTable(paramSettings);
            }
        }

        /// <summary>
        /// Adds the query string selected from the dropdown to the paramSettings.
        /// </summary>
        /// <param name="sender">the add button </param>
        /// <param name="e">the event args</param>
        protected void AddClick(object sender, EventArgs e)
        {
            // Null until ViewState has content; Deserialize is skipped for an empty string.
            List<ParameterSelection> paramSettings = null;

            // get the paramSettings if they exist
            if (!String.IsNullOrEmpty(this.QueryStringSettings))
            {
                // Uses the same "xml" format that Serialize writes below, so the round trip keeps
                // the stored list readable.
                paramSettings = SerializationHelper.Deserialize<List<ParameterSelection>>(this.QueryStringSettings, "xml");
            }

            // create a new list if one doesn't exist yet
            if (paramSettings == null) paramSettings = new List<ParameterSelection>();

            // add the selection
            if (!paramSettings.Any(p => p.Id == _ddlQueryStringList.SelectedValue))
            {
                // Duplicates are ignored, so clicking Add twice with the same selection leaves one
                // entry; only the Id is stored, and the display text comes from the dropdown.
                paramSettings.Add(new ParameterSelection() { Id = _ddlQueryStringList.SelectedValue });
                this.QueryStringSettings = SerializationHelper.Serialize(paramSettings, "xml");
                // The table is rebuilt immediately so the new row and its delete button appear
                // without another postback.
                SetupUrlQueryStringTable(paramSettings);
            }
        }

        /// <summary>
        /// Triggered when UseQueryStringChanged is called. Causes a post back and updates the designer
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        protected void OnUseUrlQueryStrings(object sender, EventArgs e)
        {
            // When CheckedChanged fires, the checkbox already holds its posted value, so
            // ToggleDisplays sees the new state.
            ToggleDisplays();
        }

        /// <summary>
        /// Triggered when UrlChanged is called. This could be changed by UseQueryString or UseBaseUrl.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        protected void OnUseUrlChanged(object sender, EventArgs e)
        {
            // Unticking the URL checkbox also hides the query-string controls, because
            // ToggleDisplays nests them under it.
            ToggleDisplays();
        }


        /// <summary>
        /// Triggered when the cachingenabled changes
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">not used</param>
        protected void OnEnabledChanged(object sender, EventArgs e)
        {
            // Unticking caching hides every other setting while keeping their values, which
            // ApplyChanges still writes back.
            ToggleDisplays();
        }

        /// <summary>
        /// Sets up the UrlQueryStringset. This is done at setup time so that it only needs to parse 
        /// out the query strings once.
        /// </summary>
        private void SetupUrlQueryStrings()
        {
            // The provider comes from the service locator, and when none is registered, the
            // query-string picker and parameter table are not added at all.
            var queryStringProvider = PresentationServiceLocator.Current.GetImplementation<IQueryStringProvider>();
            // This culture code selects which localized description each dropdown item shows.
            var cultureCode = PresentationServiceLocator.Current.SiteContext.CultureUICode;

            if (queryStringProvider != null)
            {
                Dictionary<string, QueryStringParameter> queryParams = queryStringProvider.GetQueryStrings();
                // A null or empty parameter dictionary also leaves the picker out, so the panel
                // then has only the basic fields.
                if (queryParams != null && queryParams.Count > 0)
                {
                    // Starts hidden; ToggleDisplays shows it only when caching, URL keying and
                    // specific query strings are all ticked.
                    _ddlQueryStringList = new DropDownList() { Visible = false };

                    _btnQueryStringListAdd = new Button { Text = ResourceHelper.GetCommerceLive(AddQueryStringDisplayName), ToolTip = ResourceHelper.GetCommerceLive(AddQueryStringDescription), Visible = false };
                    // The handler is attached every time the controls are created, so the Add
                    // click is routed to AddClick on each postback.
                    _btnQueryStringListAdd.Click += AddClick;

                    // The dictionary key becomes the item value, which AddClick stores as the
                    // ParameterSelection Id, while the localized description becomes the visible
                    // text.
                    foreach (var item in queryParams) _ddlQueryStringList.Items.Add(new ListItem(item.Value.LocalizedDescriptions.ContainsKey(cultureCode) ? item.Value.LocalizedDescriptions[cultureCode] : item.Value.LocalizedDescriptions["*"], item.Key));

                    _outerTable.Rows.Add(UIHelper.CreateControlRow(new System.Collections.ObjectModel.Collection<Control> { _ddlQueryStringList, _btnQueryStringListAdd }, string.Empty));

                    // set up the query string table from the saved query string settings
                    // Deserialize the list and find the requested ParameterSelection
                    if (!string.IsNullOrEmpty(this.QueryStringSettings))
                    {
                        // Rebuilding the saved rows here recreates the delete buttons with the
                        // same IDs on every request, so ASP.NET can raise their Click events into
                        // DeleteClick on postback.
                        List<ParameterSelection> paramSettings = SerializationHelper.Deserialize<List<ParameterSelection>>(this.QueryStringSettings, "xml");
                        SetupUrlQueryStringTable(paramSettings);
                    }


                    // The nested parameter table sits in its own row below the dropdown and Add
                    // button.
                    _outerTable.Rows.Add(UIHelper.CreateControlRow(_existingParameterTable, string.Empty));
                }
            }
        }

        private void SetupUrlQueryStringTable(List<ParameterSelection> paramSettings)
        {
            // Handles both the initial build and the rebuilds after Add and Delete; a null or
            // empty list takes the else branch, which clears and hides the table.
            if (paramSettings != null && paramSettings.Count > 0)
            {
                var trHeader = new HtmlTableRow();
                // Clearing first stops repeated calls from stacking duplicate rows.
                _existingParameterTable.Rows.Clear();

                // add an empty header for the button column
                trHeader.Cells.Add(UIHelper.CreateCell(string.Empty));
                // now add the header for the description column
                trHeader.Cells.Add(UIHelper.CreateCell("<b>" + ResourceHelper.GetCommerceLive("ServiceEditorPart_ParameterDescription") + "</b>"));
                _existingParameterTable.Rows.Add(trHeader);

                foreach (var item in paramSettings)
                {
                    var trParam = new HtmlTableRow();

                    // The button ID and CommandName are both derived from the entry's Id, so each
                    // button is unique within the table and identifies its row to DeleteClick.
                    var button = new Button
                    {
                        ID = Microsoft.Security.Application.Encoder.HtmlAttributeEncode(item.Id),
                        CommandName = item.Id,
                        Text = ResourceHelper.GetCommerceLive("ServiceEditorPart_Delete")
                    };

                    // The handler is wired on every rebuild because the buttons are new instances
                    // each time.
                    button.Click += this.DeleteClick;

                    trParam.Cells.Add(UIHelper.CreateControlCell(button));
                    // The Id is HTML-encoded because the cell renders it as markup.
                    trParam.Cells.Add(UIHelper.CreateCell(Microsoft.Security.Application.Encoder.HtmlEncode(item.Id)));


                    _existingParameterTable.Rows.Add(trParam);
                }


                // This shows the table as soon as it has rows; ToggleDisplays can hide it again
                // when the query-string option is off.
                _existingParameterTable.Visible = true;
            }
            else
            {
                _existingParameterTable.Rows.Clear();
                // With no entries, neither a header row nor the table is rendered.
                _existingParameterTable.Visible = false;
            }
        }

        /// <summary>
        /// Creates up the basic editing fields at design-time for the caching designer. This method exists both to
        /// make the code more readable and to make it easier to override the designer to edit fields
        /// that were not included in the original Caching designer
        /// </summary>
        private void SetupBasicFields()
        {
            // The caching switch and its label are the only controls visible from the start;
            // everything else begins hidden and is revealed by ToggleDisplays.
            _lblEnableCaching = new Label
            {
                Text = ResourceHelper.GetCommerceLive(CacheContentDisplayName),
                ToolTip = ResourceHelper.GetCommerceLive(CacheContentDescription),
                RenderTag = LabelTag.Label
            };

            // AutoPostBack makes each tick round-trip to the server, so OnEnabledChanged can show
            // or hide the dependent fields.
            _cbEnableCaching = new CheckBox { AutoPostBack = true };
            _cbEnableCaching.CheckedChanged += OnEnabledChanged;


            _lblCacheExpiration = new Label
            {
                Text = ResourceHelper.GetCommerceLive(CacheExpirationDisplayName),
                ToolTip = ResourceHelper.GetCommerceLive(CacheExpirationDescription),
                RenderTag = LabelTag.Label,
                Visible = false
            };

            // Shown only while caching is enabled, and read by ApplyChanges whether or not it is
            // visible.
            _txtCacheExpiration = new TextBox { Visible = false };


            _lblUseUrlInCacheKey = new Label
            {
                Text = ResourceHelper.GetCommerceLive(UseUrlInCacheKeyDisplayName),
                ToolTip = ResourceHelper.GetCommerceLive(UseUrlInCacheKeyDescription),
                RenderTag = LabelTag.Label,
                Visible = false
            };

            // get the checkbox ready for rendering
            _cbUseUrlInCacheKey = new CheckBox { AutoPostBack = true, Visible = false };
            // Changing this checkbox reveals or hides the specific-query-string option that
            // depends on it.
            _cbUseUrlInCacheKey.CheckedChanged += OnUseUrlChanged;


            _lblUseSpecificQueryStrings = new Label
            {
                Text = ResourceHelper.GetCommerceLive(CacheUsingQueryStringsDisplayName),
                ToolTip = ResourceHelper.GetCommerceLive(CacheUsingQueryStringsDescription),
                RenderTag = LabelTag.Label,
                Visible = false
            };

            _cbUseSpecificQueryStrings = new CheckBox { AutoPostBack = true, Visible = false };
            // Ticking this checkbox shows the query-string dropdown, the Add button and the
            // parameter table.
            _cbUseSpecificQueryStrings.CheckedChanged += OnUseUrlQueryStrings;


            // Set the values of the controls to the those contained in the web part
            _cbEnableCaching.Checked = AssociatedWebPart.CacheContent;

            _txtCacheExpiration.Text = AssociatedWebPart.CacheExpiration.ToString();
            _cbUseUrlInCacheKey.Checked = AssociatedWebPart.CacheKeyShouldIncludeUrl;
            _cbUseSpecificQueryStrings.Checked = AssociatedWebPart.CacheWithSpecificQueryStrings;



            _lblCacheResponseContent = new Label
            {
                Text = ResourceHelper.GetCommerceLive(CacheResponseContentDisplayName),
                ToolTip = ResourceHelper.GetCommerceLive(CacheResponseContentDescription),
                RenderTag = LabelTag.Label
            };

            // Has no AutoPostBack or change handler, because no other control depends on it.
            _cbCacheResponseContent = new CheckBox { Checked = AssociatedWebPart.CacheResponseContent };


            // Each row pairs a checkbox with its label, except expiration, where the label and
            // text box take separate rows; the row order is the order the editor sees.
            _outerTable.Rows.Add(UIHelper.CreateControlRow(new System.Collections.ObjectModel.Collection<Control> { _cbEnableCaching, _lblEnableCaching }, String.Empty));
            _outerTable.Rows.Add(UIHelper.CreateControlRow(_lblCacheExpiration, string.Empty));
            _outerTable.Rows.Add(UIHelper.CreateControlRow(_txtCacheExpiration, string.Empty));
            _outerTable.Rows.Add(UIHelper.CreateControlRow(new System.Collections.ObjectModel.Collection<Control> { _cbUseUrlInCacheKey, _lblUseUrlInCacheKey }, string.Empty));
            _outerTable.Rows.Add(UIHelper.CreateControlRow(new System.Collections.ObjectModel.Collection<Control> { _cbUseSpecificQueryStrings, _lblUseSpecificQueryStrings }, string.Empty));
            _outerTable.Rows.Add(UIHelper.CreateControlRow(new System.Collections.ObjectModel.Collection<Control> { _cbCacheResponseContent, _lblCacheResponseContent }, string.Empty));
        }

        /// <summary>
        /// Toggles displays on and off depending on the values of useQueryString, and caching enabled.
        /// </summary>
        private void ToggleDisplays()
        {
            // Visibility follows a three-level chain: caching enabled, then URL in the cache key,
            // then specific query strings. For example, with caching on, URL off and query strings
            // ticked, the query-string checkbox, dropdown and table are all hidden.
            if (_cbEnableCaching.Checked)
            {
                _lblCacheExpiration.Visible = true;
                _txtCacheExpiration.Visible = true;
                _lblUseUrlInCacheKey.Visible = true;
                _cbUseUrlInCacheKey.Visible = true;
                _lblCacheResponseContent.Visible = true;
                _cbCacheResponseContent.Visible = true;

                // The specific-query-string option only matters when the URL is part of the cache
                // key, so it is offered only then.
                if (_cbUseUrlInCacheKey.Checked)
                {
                    _lblUseSpecificQueryStrings.Visible = true;
                    _cbUseSpecificQueryStrings.Visible = true;

                    // The picker and the saved-parameter table appear together, so the editor sees
                    // what is selected whenever they can add more.
                    if (_cbUseSpecificQueryStrings.Checked)
                    {
                        _existingParameterTable.Visible = true;
                        if (_ddlQueryStringList != null) _ddlQueryStringList.Visible = true;
                        if (_btnQueryStringListAdd != null) _btnQueryStringListAdd.Visible = true;
                    }
                    else
                    {
                        _existingParameterTable.Visible = false;
                        if (_ddlQueryStringList != null) _ddlQueryStringList.Visible = false;
                        if (_btnQueryStringListAdd != null) _btnQueryStringListAdd.Visible = false;
                    }
                }
                else
                {
                    _lblUseSpecificQueryStrings.Visible = false;
                    _cbUseSpecificQueryStrings.Visible = false;
                    _existingParameterTable.Visible = false;
                    if (_ddlQueryStringList != null) _ddlQueryStringList.Visible = false;
                    if (_btnQueryStringListAdd != null) _btnQueryStringListAdd.Visible = false;
                }
            }
            else
            {
                // With caching off, only the enable checkbox and its label stay visible; hidden
                // values are kept and still saved by ApplyChanges.
                _lblCacheExpiration.Visible = false;
                _txtCacheExpiration.Visible = false;
                _lblUseUrlInCacheKey.Visible = false;
                _cbUseUrlInCacheKey.Visible = false;
                _lblUseSpecificQueryStrings.Visible = false;
                _cbUseSpecificQueryStrings.Visible = false;
                _existingParameterTable.Visible = false;
                if (_ddlQueryStringList != null) _ddlQueryStringList.Visible = false;
                if (_btnQueryStringListAdd != null) _btnQueryStringListAdd.Visible = false;
                _lblCacheResponseContent.Visible = false;
                _cbCacheResponseContent.Visible = false;
            }

        }

        #endregion Methods
    }
}
