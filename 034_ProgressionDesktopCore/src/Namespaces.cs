// Namespaces the part imports but takes nothing from.
namespace ProgressionDesktopCore.Properties { }
namespace ProgressionLogCodes { }
namespace Tortaza.Security.Win32 { }
