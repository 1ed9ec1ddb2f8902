namespace CommerceServerContrib.CrossTier.Entities
{
    /// <summary> A named object whose methods a render may call. </summary>
    public class RenderExtensionObject
    {
        public RenderExtensionObject(string name, object extension)
        {
            Name = name;
            Extension = extension;
        }

        public string Name { get; private set; }
        public object Extension { get; private set; }
    }
}
