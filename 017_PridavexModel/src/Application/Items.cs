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
    [System.Xml.Serialization.XmlRootAttribute("Items_", Namespace="", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Items {
        
        private ItemCollection __Item_;

        [System.Xml.Serialization.XmlElementAttribute("Item_")]
        public Item[] _Item_ {
            get {
                return ItemCollection.ToArray(this.__Item_);
            }
            set {
                this.__Item_ = ItemCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemCollection Item_ {
            get {
                if ((this.__Item_ == null)) {
                    this.__Item_ = new ItemCollection();
                }
                return this.__Item_;
            }
            set {
                this.__Item_ = value;
            }
        }

        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }

        public static Items FromXml(string Xml) {
            return ((Items)(Serializer.FromXml(Xml, typeof(Items))));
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
