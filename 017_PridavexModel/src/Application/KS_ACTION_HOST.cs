namespace Pridavex.Model.Application {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    public enum KS_ACTION_HOST {
        
        CLASSIC_WINDOW,
        
        RAD_WINDOW,
        
        WINDOWLESS,
        
        TOOLTIP,
    }
}
