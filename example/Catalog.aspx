<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="CommerceServerContrib.CrossTier.Entities" %>
<%@ Import Namespace="CommerceServerContrib.CrossTier.Helpers" %>
<%@ Register TagPrefix="cl" Namespace="CommerceServerContrib.Web" Assembly="CommerceServerContrib.Web" %>
<%@ Register TagPrefix="site" Namespace="ExampleSite" %>
<script runat="server">
    // The catalog items of the category named in the URL (?category=Helmets; Bikes when none), four ways:
    // XSLT (sorted by price), ASCX (sorted as ?sort=Price&order=DESC asks), Ajax, and a typed controller part
    // whose output is cached per URL (its render mode, Auto, picks the first of preferredRenderTypes it has a view for).
    static string Settings(params string[] idTypeContextDefault)
    {
        var list = new List<ParameterSelection>();
        for (int i = 0; i < idTypeContextDefault.Length; i += 4)
        {
            list.Add(new ParameterSelection { Id = idTypeContextDefault[i], SetType = idTypeContextDefault[i + 1], ContextValue = idTypeContextDefault[i + 2], DefaultValue = idTypeContextDefault[i + 3] });
        }

        return SerializationHelper.Serialize(list, "xml");
    }

    void Page_Init(object sender, EventArgs e)
    {
        string queryString = typeof(CommerceServerContrib.Web.QueryStringParameterType).AssemblyQualifiedName;
        string constant = typeof(CommerceServerContrib.Web.ConstantParameterType).AssemblyQualifiedName;
        string category = Settings("CategoryName", queryString, "category", "Bikes");
        xsltPart.ParameterSettings = category;
        xsltPart.SortParameterSettings = SerializationHelper.Serialize(new SortParameterSelection { ConfigurationType = SortConfiguration.Static, ParameterId = "Price", Order = SortOrder.ASC }, "xml");
        xsltPart.XsltParameterSettings = Settings("title", constant, "Items through XSLT", "");
        ascxPart.ParameterSettings = category;
        ascxPart.SortParameterSettings = SerializationHelper.Serialize(new SortParameterSelection { ConfigurationType = SortConfiguration.Dynamic, ParameterIdQueryString = "sort", OrderQueryString = "order" }, "xml");
        ascxPart.XsltParameterSettings = Settings("title", constant, "Items through ASCX", "");
        ajaxPart.ParameterSettings = category;
        typedPart.XsltParameterSettings = Settings("title", constant, "Items of the catalog controller", "");
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Catalog</title></head>
<body>
<form id="form1" runat="server">
    <p><a href="Catalog.aspx?category=Bikes">Bikes</a> | <a href="Catalog.aspx?category=Helmets">Helmets</a> | <a href="Catalog.aspx?category=Helmets&amp;sort=Price&amp;order=DESC">Helmets, dearest first</a></p>
    <cl:GenericServiceWebPart ID="xsltPart" runat="server" RenderMode="Xslt" XsltUri="~/Views/CatalogItems.xslt"
        ControllerId="CommerceServerContrib.CrossTier.Interfaces.Controllers.ICatalogController" RequestTemplateId="CategoryItems" />
    <cl:GenericServiceWebPart ID="ascxPart" runat="server" RenderMode="Ascx" AscxUri="~/Views/CatalogItems.ascx"
        ControllerId="CommerceServerContrib.CrossTier.Interfaces.Controllers.ICatalogController" RequestTemplateId="CategoryItems" />
    <cl:GenericServiceWebPart ID="ajaxPart" runat="server" RenderWithAjax="true" XsltUri="~/Views/CatalogItems.xslt"
        ControllerId="CommerceServerContrib.CrossTier.Interfaces.Controllers.ICatalogController" RequestTemplateId="CategoryItems" />
    <site:CategoryItemsPart ID="typedPart" runat="server" XsltUri="~/Views/CatalogItems.xslt" DefaultCategory="Bikes"
        CacheContent="true" CacheKeyShouldIncludeUrl="true" />
</form>
</body>
</html>
