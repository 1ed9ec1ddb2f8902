namespace CommerceServerContrib.Web
{
    /// <summary>
    /// An input html element object.
    /// </summary>
    public class InputElement : HtmlElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InputElement"/> class.
        /// </summary>
        public InputElement() : base("input")
        {
            this.ElementType = "text";
        }

        /// <summary>
        /// Gets or sets the element's type attribute.
        /// </summary>
        /// <value>Element type attribute.</value>
        public new string ElementType
        {
            get
            {
                return this.GetAttributeValue("type");
            }

            set
            {
                this.AddAttribute("type", value);
            }
        }       
    }
}
