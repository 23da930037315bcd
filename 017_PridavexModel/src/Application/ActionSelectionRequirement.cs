namespace Pridavex.Model.Application {
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ActionSelectionRequirement {
        
        [System.Xml.Serialization.XmlEnumAttribute("0_N")]
        Item0_N,
        
        ONE,
        
        MANY,
    }
}
