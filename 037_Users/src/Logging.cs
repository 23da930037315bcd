// The namespace UserContext.cs and UserProfile.cs name in a using; they use no type from it.
namespace Tortaza.Logging
{
}
