// Stands in for office.dll, the Office 2003 (11.0) shared object library (Microsoft.Office.Core)
// that OfficeAccessor loads beside the Word or Excel interop assembly. The settings packages name
// none of its types, so it holds none.
using System.Reflection;

[assembly: AssemblyVersion("11.0.0.0")]
[assembly: AssemblyFileVersion("11.0.0.0")]
