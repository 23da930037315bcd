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
    [XmlRoot("SECTION_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class SECTION : BaseControl {
        
        private CONTROLCollection __CONTROLS_;
        
        private KS_CAPTION_POSITION __controlCaptionPosition;
        
        private bool __controlCaptionPositionSpecified;
        
        private int __controlLabelWidth;
        
        private bool __controlLabelWidthSpecified;
        
        private int __controlInputWidth;
        
        private bool __controlInputWidthSpecified;
        
        private string __title;
        
        private int __width;
        
        private bool __widthSpecified;
        
        private string __titleColor;
        
        private bool __includeTopSpacing;
        
        private bool __includeTopSpacingSpecified;
        
        private bool __includeBottomSpacing;
        
        private bool __includeBottomSpacingSpecified;
        
        private KS_UNIT_TYPE __controlWidthUnit;
        
        public SECTION() {
            this.controlWidthUnit = KS_UNIT_TYPE.PCT;
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("CONTROL_", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayAttribute("CONTROLS_")]
        public CONTROL[] _CONTROLS_ {
            get => CONTROLCollection.ToArray(this.__CONTROLS_);
            set => this.__CONTROLS_ = CONTROLCollection.FromArray(value);
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public CONTROLCollection CONTROLS_ {
            get {
                if ((this.__CONTROLS_ == null)) {
                    this.__CONTROLS_ = new CONTROLCollection();
                }
                return this.__CONTROLS_;
            }
            set => this.__CONTROLS_ = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_CAPTION_POSITION controlCaptionPosition {
            get => this.__controlCaptionPosition;
            set {
                this.__controlCaptionPosition = value;
                this.controlCaptionPositionSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool controlCaptionPositionSpecified {
            get => this.__controlCaptionPositionSpecified;
            set => this.__controlCaptionPositionSpecified = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int controlLabelWidth {
            get => this.__controlLabelWidth;
            set {
                this.__controlLabelWidth = value;
                this.controlLabelWidthSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool controlLabelWidthSpecified {
            get => this.__controlLabelWidthSpecified;
            set => this.__controlLabelWidthSpecified = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int controlInputWidth {
            get => this.__controlInputWidth;
            set {
                this.__controlInputWidth = value;
                this.controlInputWidthSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool controlInputWidthSpecified {
            get => this.__controlInputWidthSpecified;
            set => this.__controlInputWidthSpecified = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string title {
            get => this.__title;
            set => this.__title = value;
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
        public string titleColor {
            get => this.__titleColor;
            set => this.__titleColor = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool includeTopSpacing {
            get => this.__includeTopSpacing;
            set {
                this.__includeTopSpacing = value;
                this.includeTopSpacingSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool includeTopSpacingSpecified {
            get => this.__includeTopSpacingSpecified;
            set => this.__includeTopSpacingSpecified = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool includeBottomSpacing {
            get => this.__includeBottomSpacing;
            set {
                this.__includeBottomSpacing = value;
                this.includeBottomSpacingSpecified = true;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool includeBottomSpacingSpecified {
            get => this.__includeBottomSpacingSpecified;
            set => this.__includeBottomSpacingSpecified = value;
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public KS_UNIT_TYPE controlWidthUnit {
            get => this.__controlWidthUnit;
            set => this.__controlWidthUnit = value;
        }
        
        public override string Xml => Serializer.ToXml(this, this.GetType());
        
        public static SECTION FromXml(string Xml) => ((SECTION)(Serializer.FromXml(Xml, typeof(SECTION))));
    }
}
