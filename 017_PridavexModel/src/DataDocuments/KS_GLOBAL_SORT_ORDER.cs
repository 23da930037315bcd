namespace Pridavex.Model.DataDocuments {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    public enum KS_GLOBAL_SORT_ORDER {
        
        ASCENDING,
        
        DESCENDING,
    }
}
