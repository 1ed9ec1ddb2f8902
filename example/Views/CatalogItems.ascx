<%@ Control Language="C#" Inherits="CommerceServerContrib.Web.BaseControl" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="CommerceServer.Foundation" %>
<%-- Lists the catalog items of a response ("object" output: a List<CommerceEntity>). --%>
<div class="catalog-items ascx">
  <h2><%= HttpUtility.HtmlEncode(ViewBag("title")) %> (<%= HttpUtility.HtmlEncode(ViewBag("_brandName")) %>)</h2>
  <ul>
  <% foreach (CommerceEntity item in Model<List<CommerceEntity>>() ?? new List<CommerceEntity>()) { %>
    <li><span class="name"><%= HttpUtility.HtmlEncode(item.Properties["Name"]) %></span> <span class="price"><%= item.Properties["Price"] %></span></li>
  <% } %>
  </ul>
</div>
