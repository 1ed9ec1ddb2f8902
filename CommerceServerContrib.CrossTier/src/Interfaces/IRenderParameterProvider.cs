namespace CommerceServerContrib.CrossTier.Interfaces
{
    using Entities;

    /// <summary> Interface that can be used to extend render parameters. </summary>
    public interface IRenderParameterProvider
    {
        /// <summary> Adds additional parameter to render parameter collection </summary>
        /// <returns> Render Parameter key value pair. </returns>
        RenderParameters GetRenderParameters();
    }
}
