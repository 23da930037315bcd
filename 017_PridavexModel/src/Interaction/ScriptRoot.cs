namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ScriptRoot {
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return @"C:\v5.0Inf\2004\Contracts\Models\CoreModels\Interaction\ScriptSchema.xsd";
            }
            set {
            }
        }
        
        private ScriptExtension __Extension;
        
        private FLOWCHART_STEPCollection __Steps;
        
        private FLOWCHART_CONDITIONCollection __Conditions;
        
        private FLOWCHART __Template;
        
        [System.Xml.Serialization.XmlElementAttribute("Extension")]
        public ScriptExtension _Extension {
            get {
                return this.__Extension;
            }
            set {
                this.__Extension = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ScriptExtension Extension {
            get {
                if ((this.__Extension == null))
                {
                    this.__Extension = new ScriptExtension();
                }
                return this.__Extension;
            }
            set {
                this.__Extension = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute("Steps")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FLOWCHART_STEP_", IsNullable=false)]
        public FLOWCHART_STEP[] _Steps {
            get {
                return FLOWCHART_STEPCollection.ToArray(this.__Steps);
            }
            set {
                this.__Steps = FLOWCHART_STEPCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_STEPCollection Steps {
            get {
                if ((this.__Steps == null))
                {
                    this.__Steps = new FLOWCHART_STEPCollection();
                }
                return this.__Steps;
            }
            set {
                this.__Steps = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute("Conditions")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FLOWCHART_CONDITION_", IsNullable=false)]
        public FLOWCHART_CONDITION[] _Conditions {
            get {
                return FLOWCHART_CONDITIONCollection.ToArray(this.__Conditions);
            }
            set {
                this.__Conditions = FLOWCHART_CONDITIONCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART_CONDITIONCollection Conditions {
            get {
                if ((this.__Conditions == null))
                {
                    this.__Conditions = new FLOWCHART_CONDITIONCollection();
                }
                return this.__Conditions;
            }
            set {
                this.__Conditions = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Template")]
        public FLOWCHART _Template {
            get {
                return this.__Template;
            }
            set {
                this.__Template = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FLOWCHART Template {
            get {
                if ((this.__Template == null))
                {
                    this.__Template = new FLOWCHART();
                }
                return this.__Template;
            }
            set {
                this.__Template = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static ScriptRoot FromXml (string Xml)
        {
            return ((ScriptRoot)(Pridavex.Model.Interaction.Serializer.FromXml(Xml, typeof(ScriptRoot))));
        }
    }
}
