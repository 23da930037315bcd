// A namespace the part imports but takes nothing from.
namespace Tortaza.Elevation { }
