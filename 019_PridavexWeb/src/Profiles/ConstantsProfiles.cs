using System.Xml.Serialization;

namespace Pridavex.Model.ResolutionConstants
{
    /// <summary>
    /// xml/ControlTypes/ResolutionConstants.xml: one profile per screen height.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ResolutionConstantsProfiles
    {
        [XmlElement("ResolutionConstantsProfile")]
        public ResolutionConstantsProfile[] ResolutionConstantsProfile { get; set; }
    }

    /// <summary>
    /// Sizes and CSS classes for controls on screens at least resolutionHeight pixels high.
    /// </summary>
    public class ResolutionConstantsProfile
    {
        [XmlAttribute]
        public string resolutionHeight { get; set; }

        [XmlAttribute]
        public int controlHeight { get; set; }

        [XmlAttribute]
        public int controlInputWidth { get; set; }

        [XmlAttribute]
        public int controlPadding { get; set; }

        [XmlAttribute]
        public string controlCaptionClass { get; set; }

        [XmlAttribute]
        public string controlCaptionMarkedClass { get; set; }

        [XmlAttribute]
        public string controlEditClass { get; set; }

        [XmlAttribute]
        public string controlViewClass { get; set; }
    }
}

namespace Pridavex.Model.WebFoundationConstants
{
    /// <summary>
    /// xml/ControlTypes/WebFoundationConstants.xml: constants shared by every control.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class WebFoundationConstantsProfile
    {
        [XmlAttribute]
        public int tableBorderWidth { get; set; }

        [XmlAttribute]
        public string controlMultiValueDelimiter { get; set; }
    }
}

namespace Pridavex.Model.ThemeConstants
{
    /// <summary>
    /// app_themes/&lt;theme&gt;/ThemeConstants.xml: a theme's constants.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ThemeConstantsProfile
    {
    }
}
