/*
 * Contract for web controls bound to a model configuration. Bind takes the configuration,
 * optionally with updated fields, and returns an object. Controls also expose a theme, a verbosity
 * flag, and language and presentation managers.
 */
#region

using Pridavex.Model;
using Pridavex.Model.Interaction;
using Pridavex.Web.WebControls.EventArguments;

#endregion

namespace Pridavex.Web.WebControls
{
    public interface IWebControl
    {
        object ModelConfiguration { get; set; }

        string ThemeName { get; }
        bool VerboseUpdates { get; set; }

        object Bind(object _modelConfiguration);
        object Bind(object _modelConfiguration, UpdatedFieldCollection _updatedFieldCollection);
        void BuildControl();
        ILanguageManager LanguageManager { get; set; }
        IPresentationManager PresentationManager { get; set; }
    }
}
