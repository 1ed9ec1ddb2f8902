/*
 * Brand settings element that adds nothing to BaseBrandElement and that the debugger steps
 * through.
 */
using System.Configuration;
using System.Diagnostics;

namespace CommerceServerContrib.CrossTier.Configuration
{
    [DebuggerNonUserCode]
    public class BrandElement : BaseBrandElement
    {
        public BrandElement()
        {
        }
    }
}
