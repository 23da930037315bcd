// Namespaces the web controls name in their usings but hold no type the code uses.
namespace Pridavex.Model.Preference { }
namespace Pridavex.Model.CoreModels { }
namespace Pridavex.Model.WebModels { }
namespace Pridavex.Web.Constants { }
namespace Pridavex.Web.ModelUtilities { }
namespace Pridavex.Web.Models { }
