namespace Pridavex.Model.Interaction {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class InteractionDialog {
        
        private RootControl __RootControl;
        
        private DataDocumentMap __DataDocumentMap;
        
        private TransactionMapping __Transaction;
        
        private DialogMessageCollection __Messages;
        
        [System.Xml.Serialization.XmlElementAttribute("RootControl", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RootControl _RootControl {
            get {
                return this.__RootControl;
            }
            set {
                this.__RootControl = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public RootControl RootControl {
            get {
                if ((this.__RootControl == null)) {
                    this.__RootControl = new RootControl();
                }
                return this.__RootControl;
            }
            set {
                this.__RootControl = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("DataDocumentMap", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public DataDocumentMap _DataDocumentMap {
            get {
                return this.__DataDocumentMap;
            }
            set {
                this.__DataDocumentMap = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DataDocumentMap DataDocumentMap {
            get {
                if ((this.__DataDocumentMap == null)) {
                    this.__DataDocumentMap = new DataDocumentMap();
                }
                return this.__DataDocumentMap;
            }
            set {
                this.__DataDocumentMap = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Transaction", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TransactionMapping _Transaction {
            get {
                return this.__Transaction;
            }
            set {
                this.__Transaction = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TransactionMapping Transaction {
            get {
                if ((this.__Transaction == null)) {
                    this.__Transaction = new TransactionMapping();
                }
                return this.__Transaction;
            }
            set {
                this.__Transaction = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute("Messages", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Message", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public DialogMessage[] _Messages {
            get {
                return DialogMessageCollection.ToArray(this.__Messages);
            }
            set {
                this.__Messages = DialogMessageCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public DialogMessageCollection Messages {
            get {
                if ((this.__Messages == null)) {
                    this.__Messages = new DialogMessageCollection();
                }
                return this.__Messages;
            }
            set {
                this.__Messages = value;
            }
        }



        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }



        public static InteractionDialog FromXml(string Xml) {
            return (InteractionDialog)Serializer.FromXml(Xml, typeof(InteractionDialog));
        }

        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get {
                return "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog" +
                    ".xsd";
            }
            set {
            }
        }
    }
}
