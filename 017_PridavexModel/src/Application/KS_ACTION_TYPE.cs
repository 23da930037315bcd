namespace Pridavex.Model.Application {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    public enum KS_ACTION_TYPE {
        
        LOGOFF,
        
        HELP,
        
        ASP_NET,
        
        URL,
        
        PRIDAVEX_47,
        
        INTERACTION_DIALOG,
        
        TREE_NODE_FOLDER_NEW,
        
        TREE_NODE_FOLDER_EDIT,
        
        TREE_NODE_FOLDER_DELETE,
        
        FLOWCHART_NEW,
        
        FLOWCHART_EDIT,
        
        FLOWCHART_DELETE,
        
        FLOWCHART_STEP_NEW,
        
        FLOWCHART_STEP_EDIT,
        
        FLOWCHART_STEP_DELETE,
        
        FLOWCHART_IF_NEW,
        
        FLOWCHART_IF_EDIT,
        
        FLOWCHART_IF_DELETE,
        
        TREE_NODE_SHARE,
        
        FLOWCHART_ELSE_EDIT,
        
        FLOWCHART_ELSE_DELETE,

        FLOWCHART_SUMMARY,
    }
}
