namespace CommerceServerContrib.CrossTier.Exceptions
{
    using System;

    /// <summary> A web part parameter whose value could not be found. </summary>
    [Serializable]
    public class ParameterValueNotFoundException : Exception
    {
        public ParameterValueNotFoundException(string message)
            : base(message)
        {
        }
    }
}
