namespace CommerceServerContrib.CrossTier.Helpers
{
    /// <summary> GetUnityContainerNameness </summary>
    /// <returns> Unity container name </returns>
    public delegate string GetUnityContainerName();
}
