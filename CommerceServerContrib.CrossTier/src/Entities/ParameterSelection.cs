/*
 * Four string properties that start as null and are never checked here.
 */
namespace CommerceServerContrib.CrossTier.Entities
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Lets runtime serializers accept instances, which the controller record does not allow.
    /// </summary>
    [Serializable()]
    [DebuggerNonUserCode()]
    public class ParameterSelection
    {
        public string Id { get; set; }
        public string SetType { get; set; }
        public string ContextValue { get; set; }
        public string DefaultValue { get; set; }
    }
}
