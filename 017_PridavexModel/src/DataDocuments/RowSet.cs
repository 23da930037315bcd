namespace Pridavex.Model.DataDocuments
{
    using System.Xml.Serialization;

    // The rows of a DataDoc (RowSet_ > Row_ > Col_), the types RowCollection and ColCollection hold.
    [System.SerializableAttribute()]
    public class RowSet {

        private RowCollection __Row_;

        [System.Xml.Serialization.XmlElementAttribute("Row_")]
        public Row[] _Row_ {
            get {
                return RowCollection.ToArray(this.__Row_);
            }
            set {
                this.__Row_ = RowCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public RowCollection Row_ {
            get {
                if (this.__Row_ == null) {
                    this.__Row_ = new RowCollection();
                }
                return this.__Row_;
            }
            set {
                this.__Row_ = value;
            }
        }
    }

    [System.SerializableAttribute()]
    public class Row {

        private ColCollection __Col_;

        [System.Xml.Serialization.XmlElementAttribute("Col_")]
        public Col[] _Col_ {
            get {
                return ColCollection.ToArray(this.__Col_);
            }
            set {
                this.__Col_ = ColCollection.FromArray(value);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ColCollection Col_ {
            get {
                if (this.__Col_ == null) {
                    this.__Col_ = new ColCollection();
                }
                return this.__Col_;
            }
            set {
                this.__Col_ = value;
            }
        }
    }

    [System.SerializableAttribute()]
    public class Col {

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value;
    }
}
