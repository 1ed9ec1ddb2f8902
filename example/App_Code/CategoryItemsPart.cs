// A web part on a typed controller: lists the catalog items of the category named in the URL ("category",
// else DefaultCategory) through its XSLT.
using System.Collections.Generic;
using System.Xml.Linq;
using CommerceServer.Foundation.RequestTemplates;
using CommerceServerContrib.CrossTier.Interfaces.Controllers;
using CommerceServerContrib.Web;

namespace ExampleSite
{
    public class CategoryItemsPart : SpecificServiceWebPart<ICatalogController>
    {
        public string DefaultCategory { get; set; }

        protected override object GetData()
        {
            var parameters = new RequestTemplateParameterCollection();
            parameters.Add(new RequestTemplateParameter("CategoryName", Page.Request.QueryString["category"] ?? DefaultCategory));
            ServiceAdapterResponse<object> response = Controller.ProcessRequest("CategoryItems", parameters, "xml");
            return response.Succeeded ? new List<XDocument> { XDocument.Parse((string)response.Value) } : null;
        }
    }
}
