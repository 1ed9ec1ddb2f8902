namespace CommerceServerContrib.CrossTier.Entities
{
    /// <summary> A named value handed to a render (an XSLT parameter or a view bag entry). </summary>
    public class RenderParameter
    {
        public RenderParameter(string name, string namespaceUri, object value)
        {
            Name = name;
            NamespaceUri = namespaceUri;
            Value = value;
        }

        public string Name { get; private set; }
        public string NamespaceUri { get; private set; }
        public object Value { get; private set; }
    }
}
