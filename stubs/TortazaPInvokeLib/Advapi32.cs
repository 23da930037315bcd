// Stands in for TortazaPInvokeLib's advapi32.dll wrappers (Windows API), as managed code.
namespace Tortaza.PInvoke
{
    public static partial class Advapi32
    {
    }
}
