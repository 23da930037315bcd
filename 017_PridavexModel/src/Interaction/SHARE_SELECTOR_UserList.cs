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
    [XmlRoot("SHARE_SELECTOR_UserList_", Namespace="", IsNullable=false)]
    [GeneratedCode("cxsc", "0.57.0.0")]
    public class SHARE_SELECTOR_UserList : LIST {
        
        public override string Xml => Serializer.ToXml(this, this.GetType());
        
        public static SHARE_SELECTOR_UserList FromXml(string Xml) => ((SHARE_SELECTOR_UserList)(Serializer.FromXml(Xml, typeof(SHARE_SELECTOR_UserList))));
    }
}
