namespace Pridavex.Model.Application {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    public enum KS_PAGE_LOCATIONS {
        
        access,
        
        core,
        
        root,
        
        messages,
        
        calendar,
        
        user,
        
        help,
        
        pridavex47,
        
        tasks,
        
        actions,
        
        developer,
        
        reporting,
        
        application_meta_data,
        
        web_meta_data,

        instructions,
    }
}
