/*
 * Abstract base page that runs a cache check whenever a derived page loads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Pridavex.SB.ServerInclude {
	public abstract class KJSPage : System.Web.UI.Page {

		protected void CheckCache() {
		}

		protected override void OnLoad(EventArgs e) {
			// Called before base.OnLoad, so the check comes ahead of any Load event handlers.
			CheckCache();
			base.OnLoad(e);
		}
	}
}
