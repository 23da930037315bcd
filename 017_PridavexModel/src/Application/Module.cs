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
    [System.Xml.Serialization.XmlRootAttribute("Module_", Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Module {
        
        private FolderCollection __Folders_;
        
        private string __id;
        
        private string __name;
        
        private string __description;
        
        private string __image;
        
        private string __helpId;
        
        private string __instructionId;

        [System.Xml.Serialization.XmlArrayItemAttribute("Folder_", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute("Folders_")]
        public Folder[] _Folders_ {
            get {
                return FolderCollection.ToArray(this.__Folders_);
            }
            set {
                this.__Folders_ = FolderCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public FolderCollection Folders_ {
            get {
                if ((this.__Folders_ == null)) {
                    this.__Folders_ = new FolderCollection();
                }
                return this.__Folders_;
            }
            set {
                this.__Folders_ = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id {
            get {
                return this.__id;
            }
            set {
                this.__id = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name {
            get {
                return this.__name;
            }
            set {
                this.__name = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description {
            get {
                return this.__description;
            }
            set {
                this.__description = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string image {
            get {
                return this.__image;
            }
            set {
                this.__image = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string helpId {
            get {
                return this.__helpId;
            }
            set {
                this.__helpId = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string instructionId {
            get {
                return this.__instructionId;
            }
            set {
                this.__instructionId = value;
            }
        }

        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static Module FromXml(string Xml) {
            return ((Module)(Serializer.FromXml(Xml, typeof(Module))));
        }
    }
}
