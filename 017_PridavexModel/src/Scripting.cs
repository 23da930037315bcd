namespace Pridavex.Model {
    using System.Xml.Serialization;
    
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.pridavex.com/vsa/2007/11/Scripting.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.pridavex.com/vsa/2007/11/Scripting.xsd", IsNullable=false)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RunScript {
        
        private ContextType contextTypeField;
        private VariableSet variableSetField;
        
        private decimal scriptIdField;

        public ContextType ContextType
        {
            get
            {
                return this.contextTypeField;
            }
            set
            {
                this.contextTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public VariableSet variableSet
        {
            get
            {
                return this.variableSetField;
            }
            set
            {
                this.variableSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal scriptId
        {
            get
            {
                return this.scriptIdField;
            }
            set
            {
                this.scriptIdField = value;
            }
        }
    }
 
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.pridavex.com/vsa/2007/11/Scripting.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ContextType {

        private Parameter[] parameterField;

        private string typeField;
        
        [System.Xml.Serialization.XmlElementAttribute("Parameter")]
        public Parameter[] Parameter
        {
            get
            {
                return this.parameterField;
            }
            set
            {
                this.parameterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.pridavex.com/vsa/2007/11/Scripting.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Parameter {
        
        private string typeField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
        

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

    }

    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.pridavex.com/vsa/2007/11/TimeIntervals.xsd")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.pridavex.com/vsa/2007/11/TimeIntervals.xsd", IsNullable=false)]
    public enum TimeInterval {
        
        SECOND,
        
        MINUTE,
        
        HOUR,
        
        DAY,
        
        WEEK,
        
        WEEKDAY,
        
        MONTH,
        
        YEAR,
        
        QUARTER,
        
        RUNONCE,
        
        BUSINESSDAY,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.pridavex.com/vsa/2007/11/Scripting.xsd")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    public enum VariableSet {
    
        All,
        
        Notify,
        
        Escalate,

        Goal,

        EventDup,

        EventMap,

        FieldMap,
    }
}
