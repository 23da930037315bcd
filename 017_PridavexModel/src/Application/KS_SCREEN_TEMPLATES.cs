namespace Pridavex.Model.Application {
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    public enum KS_SCREEN_TEMPLATES {
        
        CONTEXT_SCREEN,
        
        URL_SCREEN,
        
        PRIDAVEX_SCREEN,
        
        PRIDAVEX_CONTEXT_SCREEN,
    }
}
