namespace Pridavex.Model.Application
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using System.ComponentModel;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("Modules_", Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Modules {
        
        private ModuleCollection __Module_;

        [System.Xml.Serialization.XmlElementAttribute("Module_")]
        public Module[] _Module_ {
            get {
                return ModuleCollection.ToArray(this.__Module_);
            }
            set {
                this.__Module_ = ModuleCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ModuleCollection Module_ {
            get {
                if ((this.__Module_ == null)) {
                    this.__Module_ = new ModuleCollection();
                }
                return this.__Module_;
            }
            set {
                this.__Module_ = value;
            }
        }

        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static Modules FromXml(string Xml) {
            return ((Modules)(Serializer.FromXml(Xml, typeof(Modules))));
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Application\\Applications.xsd";
            }
            set {
            }
        }
    }
}
