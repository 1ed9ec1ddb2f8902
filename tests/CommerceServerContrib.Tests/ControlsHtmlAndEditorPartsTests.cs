/*
 * Checks rendered markup of the example site's pages, fetched through SiteHost with cookies kept
 * in _site.Cookies between requests, and code run inside the site through Run. The editor-part
 * tests hand a part to the small editor subclasses at the end, since no EditorZone supplies one.
 * They build the child controls, find them by type and ID with All, fill them in, press buttons
 * through Click, then call ApplyChanges and read the part's settings back as XML through
 * SerializationHelper. Two tests change shared state, the HideDependentCalls app setting and the
 * configured query strings, and restore it in finally blocks.
 */
namespace CommerceServerContrib.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using CommerceServerContrib.CrossTier.Entities;
    using CommerceServerContrib.CrossTier.Helpers;
    using CommerceServerContrib.CrossTier.Interfaces;
    using CommerceServerContrib.Web;
    using Xunit;

    /// <summary>
    /// The web library's controls, HTML helpers, editor parts and attributes, through the example site
    /// hosted in process.
    /// </summary>
    public class ControlsHtmlAndEditorPartsTests : IClassFixture<SiteHost>
    {
        /// <summary>
        /// Full name of the catalog controller interface: the parts use it as ControllerId, and it
        /// must appear among the service drop-down's values.
        /// </summary>
        private const string CatalogController = "CommerceServerContrib.CrossTier.Interfaces.Controllers.ICatalogController";

        private readonly SiteHost _site;

        public ControlsHtmlAndEditorPartsTests(SiteHost site)
        {
            _site = site;
            // The fixture is shared by the whole class, so each test clears the jar and starts
            // without an earlier test's cookies.
            _site.Cookies.Clear();
        }

        [Fact]
        public void CdnControlsRenderTheirTagsWithCdnUrls()
        {
            // The page's stylesheet, script and images are all rewritten onto the CDN base,
            // including a catalog image from its own CDN area. The script folder variable keeps
            // its trailing slash, and the build span shows a version made of digits and dots.
            string page = _site.Get("/Controls.aspx").Body;

            Assert.Contains("<link rel=\"stylesheet\" type=\"text/css\" media=\"screen\" href=\"http://cdn.example.com/css/site.css\"/>", page);
            Assert.Contains("<script src=\"http://cdn.example.com/scripts/site.js\" type=\"text/javascript\"></script>", page);
            Assert.Contains("<img class=\"logo\" src=\"http://cdn.example.com/site/logo.png\"/>", page);
            Assert.Contains("<img src=\"http://cdn.example.com/catalog/roadbike.jpg\"/>", page);
            Assert.Contains("var cdnUrlScripts = 'http://cdn.example.com/scripts/';", page);
            Assert.Contains("http://cdn.example.com/scripts/menu.js", page);
            Assert.Matches("<span class=\"build\">Version: [0-9.]+</span>", page);
        }

        [Fact]
        public void CdnControlsRenderTheEmptyLocationsWhenDependentCallsAreHidden()
        {
            // HideDependentCalls is switched on only for the renders below.
            var tags = (string)_site.Run(() =>
            {
                SetAppSetting("HideDependentCalls", "true");
                try
                {
                    // Each control is rendered on its own, with no page around it, through Render.
                    return Render(new CommerceLiveCssControl { RelativeUrl = "site.css" })
                        + Render(new CommerceLiveScriptControl { RelativeUrl = "site.js" })
                        + Render(new CommerceLiveImageControl { RelativeUrl = "logo.png" })
                        + Render(new CommerceLiveImageControl { RelativeUrl = "bike.jpg", CdnArea = "CatalogCDN" })
                        + CdnHelper.CreateSiteImageUrl("logo.png");
                }
                finally
                {
                    // Set back to "false" even if a render throws, because the app settings stay
                    // changed for everything the site runs afterwards.
                    SetAppSetting("HideDependentCalls", "false");
                }
            });

            // With the flag on, every control points at the CDN's empty file of its kind. This
            // includes the catalog-area image and the URL from CreateSiteImageUrl.
            Assert.Equal(
                "<link rel=\"stylesheet\" type=\"text/css\" href=\"http://cdn.example.com/empty.css\"/>"
                + "<script src=\"http://cdn.example.com/empty.js\" type=\"text/javascript\"></script>"
                + "<img src=\"http://cdn.example.com/empty.gif\"/><img src=\"http://cdn.example.com/empty.gif\"/>http://cdn.example.com/empty.gif",
                tags);
        }

        [Fact]
        public void LoginStatusAndShopperNameFollowTheSignedInUser()
        {
            string anonymous = _site.Get("/Controls.aspx").Body;
            _site.Post("/SignUp.aspx", "email", "dee@example.com", "password", "secret1");
            _site.Post("/SignIn.aspx", "email", "dee@example.com", "password", "secret1");
            string signedIn = _site.Get("/Controls.aspx").Body;

            // The anonymous page shows a Sign in link and no greeting; after sign-in it greets the
            // user by address and offers Sign out.
            Assert.Contains(">Sign in</a>", anonymous);
            Assert.DoesNotContain("Hello", anonymous);
            Assert.Contains("<span>Hello, dee@example.com!</span>", signedIn);
            Assert.Contains(">Sign out</a>", signedIn);
            // Inside Run, setting only SiteContext.User to a named user, with no signed-in
            // request, still renders an empty span.
            Assert.Equal("<span></span>", _site.Run(() =>
            {
                PresentationServiceLocator.Current.SiteContext.User = new User { Name = "dee@example.com" };
                var writer = new StringWriter();
                new CommerceLiveShopperName().RenderControl(new HtmlTextWriter(writer));
                return writer.ToString();
            }));
        }

        [Fact]
        public void HtmlFunctionsWorkFromAnXslt()
        {
            // With page=2 the page renders the XSLT output checked below.
            string page = _site.Get("/Controls.aspx?page=2").Body;

            // The name is HTML-encoded (&, ', < and >) and the price is formatted as currency with
            // a group separator. The description is sanitized: the <b> survives and the script
            // text is gone.
            Assert.Contains("<h2 class=\"name\">Tom &amp; Jerry&#39;s &lt;Bike&gt;</h2>", page);
            Assert.Contains("<p class=\"price\">$1,234.50</p>", page);
            Assert.Contains("<b>Fast</b>", page);
            Assert.DoesNotContain("alert(1)", page);
            Assert.Matches("class=\"sort\" href=\"http://[^\"]+/Controls.aspx\\?page=2&amp;sort=Price\"", page);
            Assert.Contains("Catalog.aspx?q=Tom+%26+Jerry%27s+%3cBike%3e", page);
            Assert.Contains("Jerry\\u0027s \\u003cBike\\u003e';", page);
            // A script tag points at js/item.js under the site, and the moved link carries the
            // absolute address it was given.
            Assert.Matches("<script type=\"text/javascript\" src=\"[^\"]+/js/item.js\"></script>", page);
            Assert.Contains("class=\"moved\" href=\"http://new.example.com/Item.aspx\"", page);
            // Without page=2 the base link is the page URL with no query string.
            Assert.Matches("class=\"base\" href=\"http://[^\"]+/Controls.aspx\"", _site.Get("/Controls.aspx").Body);
        }

        [Fact]
        public void CheckoutGuardSendsVisitorsToSignInOrCart()
        {
            // The first two requests are anonymous; only the last two come after sign-in.
            SiteResponse anonymous = _site.Get("/Checkout/Review.aspx");
            SiteResponse emptyBasket = _site.Get("/Checkout/Review.aspx?basket=empty");
            _site.Post("/SignUp.aspx", "email", "eve@example.com", "password", "secret1");
            _site.Post("/SignIn.aspx", "email", "eve@example.com", "password", "secret1");
            SiteResponse fromCheckout = _site.Get("/Checkout/Review.aspx?fromCheckout=true");
            SiteResponse fromElsewhere = _site.Get("/Checkout/Review.aspx");

            // An anonymous visitor is sent to sign-in with a ReturnUrl of the first checkout step
            // plus fromCheckout=true, left unencoded. An empty basket sends even the anonymous
            // request to /Default.aspx, so the basket is checked before sign-in. A signed-in user
            // reaches the page only when fromCheckout=true is present.
            Assert.Equal("/SignIn.aspx?ReturnUrl=~/Checkout/Step1.aspx&fromCheckout=true", anonymous.Headers["Location"]);
            Assert.Equal("/Default.aspx", emptyBasket.Headers["Location"]);
            Assert.Contains("ready for checkout", fromCheckout.Body);
            Assert.Equal("/Default.aspx", fromElsewhere.Headers["Location"]);
        }

        [Fact]
        public void HtmlElementsRefuseBadTagAndAttributeNames()
        {
            // A hyphen in a name is rejected with a FormatException both by the element
            // constructor and by AddAttribute. An input given only an Id renders type text and
            // takes its name from the Id.
            var messages = (string[])_site.Run(() => new[]
            {
                Assert.Throws<FormatException>(() => new GenericHtmlElement("my-tag")).Message,
                Assert.Throws<FormatException>(() => new InputElement().AddAttribute("data-id", "1")).Message,
                new InputElement { Id = "q" }.ToString()
            });

            Assert.Equal(new[] { "A tag name may hold only letters and digits.", "An attribute name may hold only letters and digits.", "<input type=\"text\" id=\"q\" name=\"q\"/>" }, messages);
        }

        [Fact]
        public void ServiceEditorPartAppliesTemplateParameterAndSortAndSyncsThemBack()
        {
            var result = (string[])_site.Run(() =>
            {
                // The part starts on the catalog controller and its CategoryItems template.
                // SyncChanges copies them into the editor before Build creates the controls.
                var part = new GenericServiceWebPart { ControllerId = CatalogController, RequestTemplateId = "CategoryItems" };
                var editor = new TestServiceEditorPart(part);
                editor.SyncChanges();
                editor.Build();
                // All walks the tree parent first, so this list follows the editor's control
                // order.
                List<DropDownList> lists = All<DropDownList>(editor);
                DropDownList sortType = lists.First(l => l.ID == "sortTypeDropDown");
                // Values offered by the service and template drop-downs, joined as
                // services|templates.
                string listed = string.Join(",", lists.First(l => l.ID == "serviceDropDown").Items.Cast<ListItem>().Select(i => i.Value))
                    + "|" + string.Join(",", lists.First(l => l.ID == "requestTemplateDropDown").Items.Cast<ListItem>().Select(i => i.Value));

                // Sets parameter CategoryName to the constant Helmets and saves it with the
                // editor's own button.
                lists.First(l => l.ID == "parameterDropDown").SelectedValue = "CategoryName";
                lists.First(l => l.ID == "parameterSettingType").SelectedValue = typeof(ConstantParameterType).AssemblyQualifiedName;
                All<TextBox>(editor).First(t => t.ID == "typedValueTextbox").Text = "Helmets";
                Click(All<Button>(editor).First(b => b.ID == "saveParameterChange"));
                // Index 1 of the sort type list gives the "Static" type. The sort parameter and
                // the order lists are reached by their position right after it in the tree order.
                sortType.SelectedIndex = 1;
                lists[lists.IndexOf(sortType) + 1].SelectedValue = "Price";
                lists[lists.IndexOf(sortType) + 2].SelectedValue = "DESC";
                // ApplyChanges writes the editor's state to the part and reports success, which is
                // expected to be true.
                bool applied = editor.ApplyChanges();

                // A fresh editor reads the part back, proving the settings were stored on the part
                // and not only in the first editor's controls.
                var reread = new TestServiceEditorPart(part);
                reread.SyncChanges();
                // The part holds parameter and sort settings as XML strings.
                ParameterSelection parameter = SerializationHelper.Deserialize<List<ParameterSelection>>(reread.ParameterSettings, "xml").Single();
                SortParameterSelection sort = SerializationHelper.Deserialize<SortParameterSelection>(reread.SortParameterSettings, "xml");
                return new[]
                {
                    listed, applied + " " + reread.ControllerId + " " + reread.RequestTemplateId,
                    parameter.Id + "=" + parameter.ContextValue + " " + Type.GetType(parameter.SetType).Name,
                    sort.ConfigurationType + " " + sort.ParameterId + " " + sort.Order
                };
            });

            Assert.Contains(CatalogController, result[0].Split('|')[0].Split(','));
            Assert.Contains("CategoryItems", result[0].Split('|')[1].Split(','));
            // Expected: True with the same controller and template, CategoryName=Helmets of
            // ConstantParameterType, and a Static sort on Price, descending.
            Assert.Equal("True " + CatalogController + " CategoryItems", result[1]);
            Assert.Equal("CategoryName=Helmets ConstantParameterType", result[2]);
            Assert.Equal("Static Price DESC", result[3]);
        }

        [Fact]
        public void ServiceEditorPartClearsTheParametersWhenTheEmptyTemplateIsSelected()
        {
            var parameters = (int)_site.Run(() =>
            {
                var editor = new TestServiceEditorPart(new GenericServiceWebPart { ControllerId = CatalogController, RequestTemplateId = "CategoryItems" });
                editor.SyncChanges();
                editor.Build();
                DropDownList template = All<DropDownList>(editor).First(l => l.ID == "requestTemplateDropDown");
                // Index 0 is the empty template entry; raising the change event directly runs what
                // a postback would.
                template.SelectedIndex = 0;
                ((IPostBackDataHandler)template).RaisePostDataChangedEvent();
                return All<DropDownList>(editor).First(l => l.ID == "parameterDropDown").Items.Count;
            });

            // Only one entry remains in the parameter list once the empty template is chosen.
            Assert.Equal(1, parameters);
        }

        [Fact]
        public void CachingEditorPartAppliesAndReadsTheCacheSettings()
        {
            var result = (string)_site.Run(() =>
            {
                // The part caches for five minutes, with every other caching flag off.
                var part = new GenericServiceWebPart { CacheExpiration = TimeSpan.FromMinutes(5) };
                var editor = new TestCachingEditorPart(part);
                editor.SyncChanges();
                editor.Build();
                // All the boxes are ticked before an expiration that is not a time span is tried.
                All<CheckBox>(editor).ForEach(b => b.Checked = true);
                TextBox expiration = All<TextBox>(editor).Single();
                string shown = expiration.Text;
                expiration.Text = "ten minutes";
                // A failed apply returns false and writes nothing: the expiration stays five
                // minutes and CacheContent stays false despite the ticked box.
                bool rejected = !editor.ApplyChanges() && part.CacheExpiration == TimeSpan.FromMinutes(5) && !part.CacheContent;
                expiration.Text = "00:10:00";
                // The only query-string list picks CategoryKey, and the only button adds it to the
                // selection.
                All<DropDownList>(editor).Single().SelectedValue = "CategoryKey";
                Click(All<Button>(editor).Single());
                editor.ApplyChanges();
                var chosen = SerializationHelper.Deserialize<List<ParameterSelection>>(part.CacheQueryStringSettings, "xml").Select(p => p.Id);
                return rejected + " " + shown + " " + part.CacheExpiration + " " + part.CacheContent + part.CacheKeyShouldIncludeUrl + part.CacheWithSpecificQueryStrings + part.CacheResponseContent + " " + string.Join(",", chosen);
            });

            // Trace: rejected True, shown 00:05:00, stored 00:10:00, all four flags True, and
            // CategoryKey as the only query string.
            Assert.Equal("True 00:05:00 00:10:00 TrueTrueTrueTrue CategoryKey", result);
        }

        [Fact]
        public void CachingEditorPartBuildsWhenNoQueryStringIsConfigured()
        {
            var lists = (int)_site.Run(() =>
            {
                // The configured query strings are cleared in place and refilled in finally, so
                // later code in the site still sees them.
                var queryStrings = new QueryStringProvider().GetQueryStrings();
                var configured = queryStrings.ToList();
                queryStrings.Clear();
                try
                {
                    var editor = new TestCachingEditorPart(new GenericServiceWebPart { CacheContent = true, CacheKeyShouldIncludeUrl = true });
                    editor.Build();
                    return All<DropDownList>(editor).Count;
                }
                finally
                {
                    foreach (var pair in configured) queryStrings.Add(pair.Key, pair.Value);
                }
            });

            // With no query string configured, the editor builds without any drop-down and without
            // throwing.
            Assert.Equal(0, lists);
        }

        [Fact]
        public void XsltParameterEditorPartAppliesAParameter()
        {
            var result = (string)_site.Run(() =>
            {
                var part = new GenericServiceWebPart();
                var editor = new TestXsltParameterEditorPart(part);
                editor.Build();
                // The parameter is named Shop.title, set to the constant "Our bikes" and saved.
                All<TextBox>(editor).First().Text = "Shop.title";
                All<DropDownList>(editor).First(l => l.ID == "xsltParameterSettingType").SelectedValue = typeof(ConstantParameterType).AssemblyQualifiedName;
                All<TextBox>(editor).First(t => t.ID == "typedValueTextbox").Text = "Our bikes";
                Click(All<Button>(editor).First(b => b.ID == "saveXsltParameterChange"));
                editor.ApplyChanges();
                ParameterSelection parameter = SerializationHelper.Deserialize<List<ParameterSelection>>(part.XsltParameterSettings, "xml").Single();
                return parameter.Id + "=" + parameter.ContextValue;
            });

            // The stored id is title, so the part before the dot is not kept.
            Assert.Equal("title=Our bikes", result);
        }

        [Fact]
        public void LocalizedAttributesAndFriendlyNamesReadTheBrandResources()
        {
            var texts = (string[])_site.Run(() =>
            {
                // ControllerId carries the localized display name, description and category
                // attributes.
                PropertyInfo controller = typeof(GenericServiceWebPart).GetProperty("ControllerId");
                return new[]
                {
                    controller.GetCustomAttribute<LocalizedWebDisplayNameAttribute>().DisplayName,
                    controller.GetCustomAttribute<LocalizedWebDescriptionAttribute>().Description,
                    controller.GetCustomAttribute<LocalizedWebCategoryAttribute>().Category,
                    UIHelper.GetAttributeValue(typeof(QueryStringParameterType), AttributeProperty.FriendlyName),
                    UIHelper.GetAttributeValue(typeof(QueryStringParameterType), AttributeProperty.Group)
                };
            });

            // All five texts come from the brand's resources: the three attributes on
            // ControllerId, then the parameter type's friendly name and group.
            Assert.Equal(new[] { "Service", "The service whose request template the part runs.", "Request template", "Query string", "Request" }, texts);
        }

        /// <summary>
        /// Renders one control, with no page around it, into a string.
        /// </summary>
        private static string Render(Control control)
        {
            var writer = new StringWriter();
            control.RenderControl(new HtmlTextWriter(writer));
            return writer.ToString();
        }

        private static void SetAppSetting(string key, string value)
        {
            // AppSettings is read-only, so clearing the non-public IsReadOnly flag of
            // NameObjectCollectionBase lets the value be written. The collection then stays
            // writable and changed for everything in the application domain afterwards.
            NameValueCollection settings = ConfigurationManager.AppSettings;
            PropertyInfo readOnly = typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic);
            readOnly.SetValue(settings, false);
            settings[key] = value;
        }

        private static List<T> All<T>(Control root) where T : Control
        {
            // The walk is depth-first: each control comes before its children, and children keep
            // their Controls order. Tests rely on this order to reach a drop-down by its offset
            // from another.
            var found = new List<T>();
            foreach (Control child in root.Controls)
            {
                if (child is T)
                {
                    found.Add((T)child);
                }

                found.AddRange(All<T>(child));
            }

            return found;
        }

        private static void Click(Button button)
        {
            // Button.RaisePostBackEvent validates the page first when CausesValidation is set, and
            // there is no page here. With it off, the call goes straight to raising Click and
            // Command.
            button.CausesValidation = false;
            ((IPostBackEventHandler)button).RaisePostBackEvent(string.Empty);
        }

        // Outside an EditorZone (none on Mono) the editor parts get their web part here.
        private class TestServiceEditorPart : ServiceEditorPart
        {
            private readonly IGenericServiceWebPart _part;

            public TestServiceEditorPart(IGenericServiceWebPart part)
            {
                _part = part;
            }

            protected override IGenericServiceWebPart AssociatedWebPart
            {
                get { return _part; }
            }

            public void Build()
            {
                // EnsureChildControls is protected. Build exposes it so a test can create the
                // editor's child controls, once, before looking them up.
                EnsureChildControls();
            }
        }

        private class TestCachingEditorPart : CachingEditorPart
        {
            private readonly ICacheableWebPart _part;

            public TestCachingEditorPart(ICacheableWebPart part)
            {
                _part = part;
            }

            protected override ICacheableWebPart AssociatedWebPart
            {
                get { return _part; }
            }

            public void Build()
            {
                // Creates the caching editor's child controls once, as Build does for the service
                // editor part.
                EnsureChildControls();
            }
        }

        private class TestXsltParameterEditorPart : XsltParameterEditorPart
        {
            private readonly BaseWebPart _part;

            public TestXsltParameterEditorPart(BaseWebPart part)
            {
                _part = part;
            }

            protected override BaseWebPart AssociatedWebPart
            {
                get { return _part; }
            }

            public void Build()
            {
                EnsureChildControls();
            }
        }
    }
}
