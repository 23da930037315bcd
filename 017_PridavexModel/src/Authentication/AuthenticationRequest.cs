namespace Pridavex.Model.Authentication {
	
	using System.Xml.Serialization;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public class AuthenticationRequest {
		
		private string usernameField;
		
		private string passwordField;
		
		private string partnerRefField;
		
		private string roleRefField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string username {
			get {
				return this.usernameField;
			}
			set {
				this.usernameField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string password {
			get {
				return this.passwordField;
			}
			set {
				this.passwordField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string partnerRef {
			get {
				return this.partnerRefField;
			}
			set {
				this.partnerRefField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string roleRef {
			get {
				return this.roleRefField;
			}
			set {
				this.roleRefField = value;
			}
		}
	}
}
