// Namespace that six Interaction files import; none of them calls anything from it.
namespace PridavexExtensions
{
}
