/*
 * Mutable holder with no logic: every property starts as null and stays so until a caller sets it,
 * including the request template collection.
 */
namespace CommerceServerContrib.CrossTier.Entities
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Lets the debugger step over these accessors.
    /// </summary>
    [DebuggerNonUserCode()]
    public class ControllerInstance
    {
        public string Id { get; set; }
        public string FriendlyName { get; set; }
        public Type TypeReference { get; set; }
        public string GroupId { get; set; }
        public CommerceServer.Foundation.RequestTemplates.ClientRequestTemplateCollection Methods { get; set; }
    }
}
