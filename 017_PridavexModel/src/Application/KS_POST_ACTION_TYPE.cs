namespace Pridavex.Model.Application {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    public enum KS_POST_ACTION_TYPE {
        
        INITIAL_SELECTION,
        
        READ_DATA_SET,
        
        NONE,
    }
}
