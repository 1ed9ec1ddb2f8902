using System.ComponentModel;
using System.Web.UI;

namespace CommerceServerContrib.Web
{
    /// <summary>
    /// A label that writes its text as it is, inside the tag that RenderTag names, or bare for None.
    /// </summary>
    public class Label : BaseWebControl
    {
        /// <summary>
        /// Gets or sets the text, written without encoding.
        /// </summary>
        [DefaultValue(""), Bindable(true), Localizable(true)]
        public virtual string Text
        {
            get { return (string)ViewState["Text"] ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        /// <summary>
        /// Gets or sets the tag the text is written in.
        /// </summary>
        [DefaultValue(LabelTag.None)]
        public virtual LabelTag RenderTag
        {
            get { return ViewState["RenderTag"] == null ? LabelTag.None : (LabelTag)ViewState["RenderTag"]; }
            set { ViewState["RenderTag"] = value; }
        }

        /// <summary>
        /// Gets the tag key: the tag is written by name.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Unknown; }
        }

        /// <summary>
        /// Gets the name of the tag RenderTag names.
        /// </summary>
        protected override string TagName
        {
            get { return RenderTag.ToString().ToLowerInvariant(); }
        }

        /// <summary>
        /// Writes the contents only for None, else the tag with its attributes around them.
        /// </summary>
        /// <param name="writer">The HTML writer.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            if (RenderTag == LabelTag.None)
            {
                RenderContents(writer);
            }
            else
            {
                base.Render(writer);
            }
        }

        /// <summary>
        /// Writes the text.
        /// </summary>
        /// <param name="writer">The HTML writer.</param>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(Text);
        }
    }
}
