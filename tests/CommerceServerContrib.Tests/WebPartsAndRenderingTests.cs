/*
 * xUnit tests that share a single SiteHost as class fixture, so the hosted copy, its data and
 * Cookies persist across every test in the class. Most tests request Catalog.aspx and use Names to
 * pull the item names of one part, found by its heading, out of the HTML. Others call Run so code
 * executes in the site's AppDomain and hand back only serializable values such as strings, arrays,
 * ints and bools. The lambdas given to Run capture no locals, as Run requires.
 */
namespace CommerceServerContrib.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using CommerceServer.Foundation;
    using CommerceServer.Foundation.RequestTemplates;
    using CommerceServerContrib.CrossTier.Entities;
    using CommerceServerContrib.Web;
    using Xunit;

    /// <summary>
    /// The web library's controllers, request templates, web parts and rendering, through the example
    /// site hosted in process: Catalog.aspx lists the catalog items of the category in its URL four ways.
    /// The site reads its data folder from COMMERCESERVER_DATA when set, so these tests share that collection.
    /// </summary>
    public class WebPartsAndRenderingTests : IClassFixture<SiteHost>
    {
        /// <summary>
        /// Shared by every test here, so an item created by one test stays visible to any test that
        /// runs after it.
        /// </summary>
        private readonly SiteHost _site;

        public WebPartsAndRenderingTests(SiteHost site)
        {
            _site = site;
        }

        [Fact]
        public void AvailableServicesListsTheControllersWithTheirTemplates()
        {
            // Returns a string array so the result can cross back; each entry reads "FriendlyName
            // | Id GroupId: method ids".
            var services = (string[])_site.Run(() => PresentationServiceLocator.Current.AvailableServices
                .Select(s => s.FriendlyName + " | " + s.Id + " " + s.GroupId + ": " + string.Join(",", s.Methods.Select(m => m.Id))).ToArray());

            // Expects exactly three services.
            Assert.Equal(3, services.Length);
            Assert.Contains("Catalog Controller | CommerceServerContrib.CrossTier.Interfaces.Controllers.ICatalogController Foundation - All: CategoryItems,UserProfiles", services);
            Assert.Contains(services, s => s.StartsWith("Marketing Controller | ", StringComparison.Ordinal));
        }

        [Fact]
        public void XsltPartListsTheItemsOfTheCategoryInTheUrl()
        {
            // Names come back in the page's order, so the assertions also check the order each
            // part renders.
            Assert.Equal(new[] { "Trail Helmet", "Race Helmet" }, Names(_site.Get("/Catalog.aspx?category=Helmets").Body, "Items through XSLT"));
            Assert.Equal(new[] { "City Bike", "Mountain Bike", "Road Bike" }, Names(_site.Get("/Catalog.aspx?category=Bikes").Body, "Items through XSLT"));
        }

        [Fact]
        public void AscxPartAndTypedControllerPartListTheItemsOfTheCategory()
        {
            string page = _site.Get("/Catalog.aspx?category=Helmets").Body;

            Assert.Equal(new[] { "Trail Helmet", "Race Helmet" }, Names(page, "Items through ASCX"));
            Assert.Equal(new[] { "Trail Helmet", "Race Helmet" }, Names(page, "Items of the catalog controller"));
            // Of the two responses, only the list holding one CatalogItem entity is expected to
            // count, not the Order entity.
            Assert.Equal(1, _site.Run(() => new BaseControl
            {
                ResponseData = new List<object>
                {
                    new ServiceAdapterResponse<object> { Value = new CommerceEntity("Order") },
                    new ServiceAdapterResponse<object> { Value = new List<CommerceEntity> { new CommerceEntity("CatalogItem") } },
                },
            }.Model("CatalogItem").Count));
        }

        [Fact]
        public void ParameterWithoutValueFallsBackToItsDefault()
        {
            // With no category in the URL the parameter's default applies; the expected Bikes
            // order differs from the XSLT part's order in the test above.
            Assert.Equal(new[] { "Mountain Bike", "Road Bike", "City Bike" }, Names(_site.Get("/Catalog.aspx").Body, "Items through ASCX"));
        }

        [Fact]
        public void SortsByTheStaticSettingAndByTheQueryString()
        {
            // The same URL is expected to give opposite orders: the XSLT part keeps its static
            // setting while the ASCX part follows sort=Price&order=DESC.
            string page = _site.Get("/Catalog.aspx?sort=Price&order=DESC").Body;

            Assert.Equal(new[] { "City Bike", "Mountain Bike", "Road Bike" }, Names(page, "Items through XSLT"));
            Assert.Equal(new[] { "Road Bike", "Mountain Bike", "City Bike" }, Names(page, "Items through ASCX"));
        }

        [Fact]
        public void OutputCacheKeepsThePartRenderedForTheUrl()
        {
            // This first request renders the controller part for the Gloves URL while it is still
            // empty.
            Assert.Empty(Names(_site.Get("/Catalog.aspx?category=Gloves").Body, "Items of the catalog controller"));
            // Creates the item inside the site's AppDomain, returning a count so that the result
            // is serializable.
            _site.Run(() =>
            {
                var create = new CommerceCreate<CommerceEntity>("CatalogItem");
                create.Model.Properties["Name"] = "Winter Glove";
                create.Model.Properties["CategoryName"] = "Gloves";
                return OperationService.Current.ProcessRequest(null, create).OperationResponses.Count;
            });

            string page = _site.Get("/Catalog.aspx?category=Gloves").Body;

            // The XSLT part shows the new glove, while the controller part for the same URL is
            // expected to stay empty, served from the output cache.
            Assert.Equal(new[] { "Winter Glove" }, Names(page, "Items through XSLT"));
            Assert.Empty(Names(page, "Items of the catalog controller"));
        }

        [Fact]
        public void AjaxPartPostsToTheServicesWhichRefuseASensitiveTemplate()
        {
            Assert.Contains("x.open('POST', \"/services/Foundation - All/CategoryItems/CatalogItems\")", _site.Get("/Catalog.aspx").Body);

            // A post with no fields sends an empty form body.
            SiteResponse refused = _site.Post("/services/Foundation - All/UserProfiles");

            Assert.Equal(403, refused.Status);
            Assert.Contains("sensitive", refused.Body);
            Assert.Equal("none", _site.Run(() =>
            {
                var part = new GenericServiceWebPart { RenderWithAjax = true, ControllerId = "NoSuchController", RequestTemplateId = "CategoryItems" };
                // OnLoad is not public, so it is invoked by reflection; an unknown controller is
                // expected to leave PostBackLocation null, which reaches the assert as "none".
                typeof(GenericServiceWebPart).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(part, new object[] { EventArgs.Empty });
                return part.PostBackLocation ?? "none";
            }));
        }

        [Fact]
        public void TransformPassesParametersAndTheImageManager()
        {
            var html = (string)_site.Run(() =>
            {
                var arguments = new RenderArgumentBuilder();
                arguments.Parameters.Add(new RenderParameter("title", string.Empty, "Bells"));
                // The Image value holds two paths separated by '|', and the transform is expected
                // to use the first.
                return RenderHelper.Transform("~/Views/CatalogItems.xslt", "<Root><ArrayOfCommerceEntity><CommerceEntity><Properties>"
                    + "<Property><Name>Name</Name><Value>Brass Bell</Value></Property><Property><Name>Image</Name><Value>bell.png|bell2.png</Value></Property>"
                    + "</Properties></CommerceEntity></ArrayOfCommerceEntity></Root>", arguments);
            });

            Assert.Contains("<h2>Bells (Default)</h2>", html);
            // bell.png is expected to become the catalog CDN URL with the "_s" size suffix before
            // its extension.
            Assert.Contains("src=\"http://cdn.example.com/catalog/bell_s.png\"", html);
        }

        [Fact]
        public void DiskXsltProviderResolvesImports()
        {
            var found = (bool[])_site.Run(() => new[]
            {
                new DiskXsltProvider().GetXslt("~/Views/CatalogItems.xslt").OutputSettings != null,
                new DiskXsltProvider().XsltFileExists("~/Views/Missing.xslt"),
            });

            // The stylesheet with imports loads with output settings, and the missing file reports
            // false.
            Assert.Equal(new[] { true, false }, found);
        }

        [Fact]
        public void CdnHelperAndCatalogImageManagerBuildUrlsFromTheSettings()
        {
            var urls = (string[])_site.Run(() => new[]
            {
                CdnHelper.CdnUrl("/logo.png", CdnArea.SiteCDN),
                CdnHelper.CreateCatalogImageUrl("a.jpg"),
                new CatalogImageManager().GetFirstCatalogImagePath("a.jpg|b.jpg", "L"),
                string.Join(" ", new CatalogImageManager().GetAlternativeCatalogImagePathsNoXml("a.jpg|b.jpg|c.png", "m")),
                new CatalogImageManager().GetFirstCatalogImagePath("shoe.large.jpg", "m"),
            });

            // Worked cases: size "L" becomes "_l"; the suffix goes before the last extension, so
            // shoe.large.jpg becomes shoe.large_m.jpg; the alternatives leave out the first image.
            Assert.Equal(
                new[] { "http://cdn.example.com/site/logo.png", "http://cdn.example.com/catalog/a.jpg", "http://cdn.example.com/catalog/a_l.jpg", "http://cdn.example.com/catalog/b_m.jpg http://cdn.example.com/catalog/c_m.png", "http://cdn.example.com/catalog/shoe.large_m.jpg" },
                urls);
        }

        /// <summary>The item names of the part whose heading starts with the title.</summary>
        private static string[] Names(string page, string title)
        {
            // Cuts the page from the first heading that starts with the title, so a heading prefix
            // is enough.
            string part = page.Substring(page.IndexOf("<h2>" + title, System.StringComparison.Ordinal));
            // Starts searching at 4 to skip the part's own "<h2>"; without a later heading, the
            // rest of the page is used.
            int next = part.IndexOf("<h2>", 4, System.StringComparison.Ordinal);
            // Captures the text of each name span in document order, so `<span class="name">Road
            // Bike</span>` yields "Road Bike".
            return Regex.Matches(next < 0 ? part : part.Substring(0, next), "<span class=\"name\">([^<]*)</span>").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }
    }
}
