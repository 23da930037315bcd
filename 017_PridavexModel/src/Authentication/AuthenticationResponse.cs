namespace Pridavex.Model.Authentication {
	
	using System.Xml.Serialization;
	using Pridavex.Model.User;
	using Pridavex.Model.Contexts;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
	public class AuthenticationResponse {
		
		private User userField;

		private Contexts userContexts;
		
		public User User {
			get {
				return this.userField;
			}
			set {
				this.userField = value;
			}
		}

        public Contexts ContextInstances {
            get {
                return this.userContexts;
            }
            set {
                this.userContexts = value;
            }
        }
	}
}
