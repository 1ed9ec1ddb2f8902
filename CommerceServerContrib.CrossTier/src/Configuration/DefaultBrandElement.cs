using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    /// <summary>
    /// The brand whose settings fill what the other brands leave unset.
    /// </summary>
    [DebuggerNonUserCode]
    public class DefaultBrandElement : BaseBrandElement
    {
    }
}
