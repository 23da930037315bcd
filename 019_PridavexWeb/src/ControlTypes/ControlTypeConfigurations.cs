using System.Xml.Serialization;
using Pridavex.Model.DataTypes;

namespace Pridavex.Model.ControlTypes
{
    /// <summary>
    /// The control type catalogue read from xml/ControlTypes/ControlTypeConfigurations.xml.
    /// </summary>
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ControlTypeConfigurations
    {
        [XmlElement("ControlTypeConfiguration")]
        public ControlTypeConfiguration[] ControlTypeConfiguration { get; set; }
    }

    /// <summary>
    /// One control type: its name, the control class and the model configuration class (both names as
    /// Type.GetType reads them), its formats and its client scripts.
    /// </summary>
    public class ControlTypeConfiguration
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public string @class { get; set; }

        [XmlAttribute]
        public string modelConfigurationClass { get; set; }

        [XmlArrayItem("FormatConfiguration", IsNullable = false)]
        public FormatConfiguration[] FormatConfigurations { get; set; }

        [XmlArrayItem("ControlTypeActionScript", IsNullable = false)]
        public ControlTypeActionScript[] ControlTypeActionsScripts { get; set; }
    }

    /// <summary>
    /// A client script registered under its name, wired to one event, for controls in the given mode.
    /// </summary>
    public class ControlTypeActionScript
    {
        [XmlAttribute]
        public string name { get; set; }

        [XmlAttribute]
        public KS_CONTROL_TYPE_EVENT_TYPES @event { get; set; }

        [XmlAttribute]
        public KS_CONTROL_TYPE_ACTION_SCRIPT_MODE mode { get; set; }

        [XmlText]
        public string script { get; set; }
    }

    public enum KS_CONTROL_TYPE_EVENT_TYPES
    {
        change,
        click,
        focus,
        blur,
        load,
    }

    public enum KS_CONTROL_TYPE_ACTION_SCRIPT_MODE
    {
        editMode,
        readMode,
        both,
    }
}
