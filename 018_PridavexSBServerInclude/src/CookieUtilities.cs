/*
 * Returns a named request cookie's value, or null when the request has no such cookie.
 */
using System.Web;
using Pridavex.SB.Controls;

namespace Pridavex.SB.ServerInclude {
	public class CookieUtilities {
		public static string GetCookieValue(HttpRequest request, string cookieName) {
			HttpCookie cookie = request.Cookies[cookieName];
			if (cookie == null) {
				return null;
			}

			return cookie.Value;
		}

	}

}
