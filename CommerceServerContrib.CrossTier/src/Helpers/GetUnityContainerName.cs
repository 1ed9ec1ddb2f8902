namespace CommerceServerContrib.CrossTier.Helpers
{
    /// <summary> Names the Unity container to resolve from. </summary>
    /// <returns> Unity container name </returns>
    public delegate string GetUnityContainerName();
}
