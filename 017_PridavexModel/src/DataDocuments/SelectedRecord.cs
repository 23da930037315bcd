namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("cxsc", "0.57.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("SelectedRecord_", Namespace="", IsNullable=false)]
    public class SelectedRecord {
        
        private string __recordNo;
        
        private bool __isSelected;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string recordNo {
            get {
                return this.__recordNo;
            }
            set {
                this.__recordNo = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool isSelected {
            get {
                return this.__isSelected;
            }
            set {
                this.__isSelected = value;
            }
        }
        
        public virtual string Xml {
            get {
                return Serializer.ToXml(this, this.GetType());
            }
        }
        
        public static SelectedRecord FromXml(string Xml) {
            return ((SelectedRecord)(Serializer.FromXml(Xml, typeof(SelectedRecord))));
        }
    }
}
