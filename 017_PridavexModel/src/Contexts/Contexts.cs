namespace Pridavex.Model.Contexts {
    using System.Xml.Serialization;


    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum KS_GLOBAL_TRUE_FALSE {
        
        TRUE,
        
        FALSE,
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum KS_VIEW_ATTRIB_OPERAND_TYPES {
        
        TEXT,
        
        COMBO_BOX,
        
        MULTI_SELECT_COMBO_BOX,
        
        SEARCH,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum KS_VIEW_ATTRIB_OPERATORS {
        
        EQUAL,
        
        NOT_EQUAL,
        
        GT,
        
        GE,
        
        LT,
        
        LE,
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum KS_VIEW_ATTRIB_OPERATOR_TYPES {
        
        HIDDEN,
        
        COMBO_BOX,
        
        RADIO_BUTTON,
    }
}
