using System;
using System.IO;
using System.Text.RegularExpressions;
using BrowserLib;
using Tortaza;
using System.Web;
using System.Xml;
using System.Globalization;

namespace MozillaPlugin
{
	/// <summary>
	/// Reads and writes the tab-separated cookies.txt in a profile.
	/// </summary>
	public class CookieFinderMozilla : CookieFinder
	{
		private const string c_cookieFile = "cookies.txt";
		private string m_profilePath;

		/// <summary>
		/// Creates a new instance of a CookieFinderMozilla object.
		/// </summary>
		/// <param name="profilePath">The path to the profile that contains the cookies.txt file.</param>
		public CookieFinderMozilla(string profilePath) 
		{
			m_profilePath = profilePath;
		}

		/// <summary>
		/// Locates all the cookies in the Mozilla Cookies file (cookies.txt) and creates
		/// Cookie objects for each one.
		/// </summary>
		public override void FindCookies()
		{
			string cookieFileFullPath = PathEx.Combine(m_profilePath, c_cookieFile);

			if (FileEx.Exists(cookieFileFullPath))
			{
				try
				{
					using(StreamReader sr = new StreamReaderEx(cookieFileFullPath))
					{
						string currentLine;
						while((currentLine = sr.ReadLine()) != null)
						{
							// Lines starting with '#' are comment lines in this format and are
							// skipped.
							if(!currentLine.StartsWith("#") && currentLine != String.Empty)
							{
								Cookie cookie;

								// The fields in order are: host, domain-wide flag, path, secure
								// flag, expiry in seconds since the epoch, name, and value. The
								// value may be empty.
								Regex r = new Regex(@"^\s*(?<siteName>[^\t]+)\s+(?<domainWide>[^\t]+)\s+(?<path>[^\t]+)\s+(?<secure>[^\t]+)\s+(?<expiration>[^\t]+)\s+(?<name>[^\t]+)\s+(?<value>[^\t]*)\s*$", 
									RegexOptions.IgnoreCase);
					
								for(Match m = r.Match(currentLine); m.Success; m = m.NextMatch())
								{
									GroupCollection groups = m.Groups;

									cookie = new Cookie();
									cookie.VariableName = groups["name"].Value;
									cookie.VariableValue = groups["value"].Value;
									cookie.Site = groups["siteName"].Value;
									cookie.Path = groups["path"].Value;

									// Convert strings to true/false
									if (groups["secure"].Value == "TRUE")
										cookie.Secure = true;
									else
										cookie.Secure = false;

									if (groups["domainWide"].Value == "TRUE")
										cookie.DomainWide = true;
									else
										cookie.DomainWide = false;

									try
									{
										// A non-numeric expiry, an overflowing one, or one past
										// the DateTime range becomes DateTime.MaxValue. These
										// cookies are treated as never expiring, not dropped.
										cookie.Expiration = epoch.AddSeconds(long.Parse(groups["expiration"].Value));
									}
									catch (FormatException)
									{
										// The cookie has given us an invalid date, so just set it to the maximum possible date.
										cookie.Expiration = DateTime.MaxValue;
									}
									catch (OverflowException)
									{
										// The cookie has given us an invalid date, so just set it to the maximum possible date.
										cookie.Expiration = DateTime.MaxValue;
									}
									catch (ArgumentOutOfRangeException)
									{
										// The cookie has given us an invalid date, so just set it to the maximum possible date.
										cookie.Expiration = DateTime.MaxValue;
									}

									base.AddCookie(cookie);
								}
							}
						}
					}
				}
				catch (System.Threading.ThreadAbortException)
				{
					throw;
				}
				catch(Exception)
				{}
			}
		}

		public void InsertCookies(XmlElement root)
		{
			foreach (XmlElement cookieElement in root.SelectNodes("Cookie"))
			{
				Cookie cookie = new Cookie();

				cookie.Site = cookieElement.SelectSingleNode("Site").InnerText;
				cookie.Path = cookieElement.SelectSingleNode("Path").InnerText;
				cookie.VariableName = HttpUtility.UrlDecode(cookieElement.SelectSingleNode("CookieName").InnerText);
				cookie.VariableValue = cookieElement.SelectSingleNode("Value").InnerText;
				if (cookieElement.SelectSingleNode("Secure").InnerText == "true")
					cookie.Secure = true;
				else
					cookie.Secure = false;
				if (cookieElement.SelectSingleNode("DomainWide").InnerText == "true")
					cookie.DomainWide = true;
				else
					cookie.DomainWide = false;
				
				try
				{
					// If the expiration text can't be parsed, the Cookie keeps its default
					// Expiration.
					cookie.Expiration = Convert.ToDateTime(cookieElement.SelectSingleNode ("Expiration").InnerText);
				}
				catch(ArgumentException)
				{}
				catch(FormatException)
				{}
				catch(OverflowException)
				{}

				base.AddCookie(cookie);
			}

			int seconds;
			TimeSpan ts;
			string cookieFileFullPath = PathEx.Combine(m_profilePath, c_cookieFile);

			// Mozilla will completely rewrite the cookie file when it exits.
			using (StreamWriter sw = new StreamWriterEx(cookieFileFullPath))
			{
				// base.Cookies holds both the cookies added above and any found earlier. All of
				// them are written over the existing file.
				foreach (Cookie cookie in base.Cookies)
				{
					seconds = 0;
					
					ts = cookie.Expiration.Subtract(epoch);

					// Seconds are clamped to the Int32 range. For example, DateTime.MaxValue is
					// written as 2147483647.
					if (ts.TotalSeconds >= Int32.MaxValue)
					{
						seconds = Int32.MaxValue;
					}
					else if (ts.TotalSeconds <= Int32.MinValue)
					{
						seconds = Int32.MinValue;
					}
					else
					{
						seconds = Convert.ToInt32(ts.TotalSeconds);
					}
							
					sw.WriteLine(
						String.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}", 
						cookie.Site,
						// cookie.DomainWide.ToString().ToUpper():  If the given host is domain wide, the "flag"
						// TRUE is the text; otherwise, the text is FALSE.
						cookie.DomainWide.ToString().ToUpper(CultureInfo.InvariantCulture),
						cookie.Path,
						cookie.Secure.ToString().ToUpper(),
						seconds.ToString(),
						cookie.VariableName,
						cookie.VariableValue));
				}
			}
		}

		// This is used for the Mozilla Year2038 issue
		// Mozilla represents the time as "the number of seconds since the Netscape epoch", 
		// which is January 1, 1970, 00:00:00 GMT. This is different from many other 
		// systems that use January 1, 1970, 00:00:00 UTC as their epoch, but it shouldn't 
		// make things work all that badly there.
		private static DateTime epoch = new DateTime(1970,1,1,0,0,0,0);
	}
} 
