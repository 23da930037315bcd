using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

namespace Pridavex.Model.Interaction
{
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [Serializable()]
    [XmlRoot("SHARE_SELECTOR_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class SHARE_SELECTOR : BaseControl {
        
        private SHARE_SELECTOR_RoleList __SHARE_SELECTOR_RoleList_;
        
        private SHARE_SELECTOR_ShareList __SHARE_SELECTOR_ShareList_;
        
        private SHARE_SELECTOR_UserList __SHARE_SELECTOR_UserList_;
        
        private int __width;
        
        private bool __widthSpecified;
        
        private KS_SHARE_ACCESSABILITY __accessability;
        
        private KS_SHARE_RIGHTS __rights;

        private bool __readOnly;

        [System.Xml.Serialization.XmlElementAttribute("SHARE_SELECTOR_RoleList_")]
        public SHARE_SELECTOR_RoleList _SHARE_SELECTOR_RoleList_ {
            get => this.__SHARE_SELECTOR_RoleList_;
            set => this.__SHARE_SELECTOR_RoleList_ = value;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SHARE_SELECTOR_RoleList SHARE_SELECTOR_RoleList_ {
            get {
                if ((this.__SHARE_SELECTOR_RoleList_ == null)) {
                    this.__SHARE_SELECTOR_RoleList_ = new SHARE_SELECTOR_RoleList();
                }
                return this.__SHARE_SELECTOR_RoleList_;
            }
            set => this.__SHARE_SELECTOR_RoleList_ = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SHARE_SELECTOR_ShareList_")]
        public SHARE_SELECTOR_ShareList _SHARE_SELECTOR_ShareList_ {
            get => this.__SHARE_SELECTOR_ShareList_;
            set => this.__SHARE_SELECTOR_ShareList_ = value;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SHARE_SELECTOR_ShareList SHARE_SELECTOR_ShareList_ {
            get {
                if ((this.__SHARE_SELECTOR_ShareList_ == null)) {
                    this.__SHARE_SELECTOR_ShareList_ = new SHARE_SELECTOR_ShareList();
                }
                return this.__SHARE_SELECTOR_ShareList_;
            }
            set => this.__SHARE_SELECTOR_ShareList_ = value;
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SHARE_SELECTOR_UserList_")]
        public SHARE_SELECTOR_UserList _SHARE_SELECTOR_UserList_ {
            get => this.__SHARE_SELECTOR_UserList_;
            set => this.__SHARE_SELECTOR_UserList_ = value;
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public SHARE_SELECTOR_UserList SHARE_SELECTOR_UserList_ {
            get {
                if ((this.__SHARE_SELECTOR_UserList_ == null)) {
                    this.__SHARE_SELECTOR_UserList_ = new SHARE_SELECTOR_UserList();
                }
                return this.__SHARE_SELECTOR_UserList_;
            }
            set => this.__SHARE_SELECTOR_UserList_ = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int width {
            get => this.__width;
            set {
                this.__width = value;
                this.widthSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool widthSpecified {
            get => this.__widthSpecified;
            set => this.__widthSpecified = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_SHARE_ACCESSABILITY accessability {
            get => this.__accessability;
            set => this.__accessability = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_SHARE_RIGHTS rights {
            get => this.__rights;
            set => this.__rights = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool readOnly {
            get => this.__readOnly;
            set => this.__readOnly = value;
        }
        
        public override string Xml => Serializer.ToXml(this, this.GetType());
        
        public static SHARE_SELECTOR FromXml(string Xml) => ((SHARE_SELECTOR)(Serializer.FromXml(Xml, typeof(SHARE_SELECTOR))));
        #pragma warning disable 1591
        
        [System.Xml.Serialization.XmlAttributeAttribute(Namespace="http://www.w3.org/2001/XMLSchema-instance")]
        public virtual string noNamespaceSchemaLocation {
            get => "C:\\V5.0inf\\2004\\Contracts\\Models\\CoreModels\\Interaction\\InteractionDialog.xsd";
            set {
            }
        }
        #pragma warning restore 1591
    }
}
