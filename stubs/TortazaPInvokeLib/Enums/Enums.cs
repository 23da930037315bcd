// Stands in for TortazaPInvokeLib's Windows API constants (Tortaza.PInvoke.Enums); parts add the
// enums they call in files of their own.
namespace Tortaza.PInvoke.Enums
{
}
