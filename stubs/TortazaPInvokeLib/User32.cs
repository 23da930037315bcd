// Stands in for TortazaPInvokeLib's user32.dll wrappers (Windows API), as managed code.
namespace Tortaza.PInvoke
{
    public static partial class User32
    {
    }
}
