// Stands in for TortazaPInvokeLib's netapi32.dll wrappers (Windows API), as managed code.
namespace Tortaza.PInvoke
{
    public static partial class Netapi32
    {
    }
}
