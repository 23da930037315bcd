// Stands in for TortazaPInvokeLib's kernel32.dll wrappers (Windows API), as managed code.
namespace Tortaza.PInvoke
{
    public static partial class Kernel32
    {
    }
}
