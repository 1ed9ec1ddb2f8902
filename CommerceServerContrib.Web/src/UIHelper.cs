using System;
using System.Collections.ObjectModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// Builds the table rows and cells of the editor parts.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Creates a row of one cell that holds the control; the description becomes its title.
        /// </summary>
        public static HtmlTableRow CreateControlRow(Control control, string description)
        {
            return CreateControlRow(new Collection<Control> { control }, description);
        }

        /// <summary>
        /// Creates a row of one cell that holds the controls in order; the description becomes its title.
        /// </summary>
        public static HtmlTableRow CreateControlRow(Collection<Control> controls, string description)
        {
            var cell = new HtmlTableCell();
            foreach (Control control in controls)
            {
                cell.Controls.Add(control);
            }

            if (!string.IsNullOrEmpty(description))
            {
                cell.Attributes["title"] = description;
            }

            var row = new HtmlTableRow();
            row.Cells.Add(cell);
            return row;
        }

        /// <summary>
        /// Creates a cell that holds the given HTML.
        /// </summary>
        public static HtmlTableCell CreateCell(string html)
        {
            return new HtmlTableCell { InnerHtml = html };
        }

        /// <summary>
        /// Creates a cell that holds the control.
        /// </summary>
        public static HtmlTableCell CreateControlCell(Control control)
        {
            var cell = new HtmlTableCell();
            cell.Controls.Add(control);
            return cell;
        }

        /// <summary>
        /// Reads the friendly name or area of a type's FriendlyNameAttribute; empty without a type or attribute.
        /// </summary>
        public static string GetAttributeValue(Type type, AttributeProperty property)
        {
            if (type == null)
            {
                return string.Empty;
            }

            var attribute = (FriendlyNameAttribute)Attribute.GetCustomAttribute(type, typeof(FriendlyNameAttribute));
            if (attribute == null)
            {
                return string.Empty;
            }

            return (property == AttributeProperty.FriendlyName ? attribute.Name : attribute.Area) ?? string.Empty;
        }
    }
}
