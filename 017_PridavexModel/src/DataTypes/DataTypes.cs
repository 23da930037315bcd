namespace Pridavex.Model.DataTypes {
    using System.Xml.Serialization;


    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum KS_DATATYPE_NAMES {
        
        FK,
        
        HTML_EDITOR,
        
        AMOUNT,
        
        RATE,
        
        QUANTITY,
        
        STRING,
        
        PASSWORD,
        
        DATE,
        
        INTEGER,
        
        BOOLEAN,
        
        KEY,
        
        LISTBOX,
        
        MULTI_LINE_STRING,
        
        RICH_TEXT_EDITOR,
        
        DATETIME,
        
        TIME,

        IMAGE,

        COMBOBOX,

        RADIOBUTTON_GROUP,
    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum KS_DATA_TYPE_EVENT_TYPES {
        
        onchange,
        
        onclick,
        
        onfocus,
        
        onblur,

        onload,
    }
}
