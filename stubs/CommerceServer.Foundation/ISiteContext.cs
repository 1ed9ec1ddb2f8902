// Stand-in for Commerce Server Foundation's site context contract.
namespace CommerceServer.Foundation
{
    using System.Globalization;

    public interface ISiteContext
    {
        CultureInfo UICulture { get; }
    }
}
