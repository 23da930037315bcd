namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    public enum ExclusionConfigurationDistributionType {
        
        BY_TIME,
        
        OVER_RECURRENCE,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    public enum AGENT_RUN_NOWDistributionType {
        
        BY_TIME,
        
        OVER_RECURRENCE,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    public enum ActionSelectionRequirement {
        
        [System.Xml.Serialization.XmlEnumAttribute("0_N")]
        Item0_N,
        
        ONE,
        
        MANY,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    public enum COLOR_PICKERPreset {
        
        None,
        
        Default,
        
        Standard,
        
        Grayscale,
        
        Web216,
        
        ReallyWebSafe,
        
        Office,
        
        Apex,
        
        Aspect,
        
        Civic,
        
        Concourse,
        
        Equity,
        
        Flow,
        
        Foundry,
        
        Median,
        
        Metro,
        
        Module,
        
        Opulent,
        
        Oriel,
        
        Origin,
        
        Paper,
        
        Solstice,
        
        Technic,
        
        Trek,
        
        Urban,
        
        Verve,
    }
}
