namespace CommerceServerContrib.CrossTier.Interfaces
{
    using Entities;

    /// <summary> Render extension objects provider interface </summary>
    public interface IRenderExtensionObjectProvider
    {
        /// <summary> Returns the extension objects to be used in front end render </summary>
        /// <returns>Gets extension objects for render usage</returns>
        RenderExtensionObjects GetRenderExtensionObjects();
    }
}
