using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyProduct("Tortaza")]
[assembly: AssemblyVersion("4.0.0.29806")]
