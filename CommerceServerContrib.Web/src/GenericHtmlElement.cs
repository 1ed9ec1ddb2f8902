using System.Web;

using CommerceServerContrib.CrossTier.Helpers;

namespace CommerceServerContrib.Web
{
	public class GenericHtmlElement : HtmlElement
	{
		/// <summary>
		/// Initializes a new instance of the GenericHtmlElement class.
		/// </summary>
		/// <param name="tag">A string that contains the tag to use for the generated HTML element.</param>
		public GenericHtmlElement(string tag)
			: base(tag)
		{

		}

		/// <summary>
		/// Gets or sets a value that specifies the tag name of the generated element.
		/// </summary>
		/// <value>The element tag name.</value>
		public new string Tag
		{
			get
			{
				return base.Tag;
			}
			set
			{
				base.Tag = value;
			}
		}
	}

}
