using System.Web.UI.WebControls;

namespace Pridavex.Web.WebControls.FieldControls.BaseControls
{
    /// <summary>
    /// The caption shown beside a field.
    /// </summary>
    public class K_Base_Prompt : Label
    {
    }
}
