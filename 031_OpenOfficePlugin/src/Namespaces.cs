// Imported by ToolbarNeutralizer10 but never used; no part declares it.
namespace Utilities { }
