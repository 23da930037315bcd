using System;

namespace Tortaza
{
	/// <summary>
	///	A utility function to encode and decode xml strings.
	/// </summary>
	public class XmlEncoder
	{
		private XmlEncoder() {}

		public static string EncodeValue(string valueToEncode)
		{		

			// The ampersand must be replaced first, or the entities added after it would be
			// escaped again.
			valueToEncode = valueToEncode.Replace("&","&amp;");
			valueToEncode = valueToEncode.Replace("\"","&quot;");
			valueToEncode = valueToEncode.Replace("'","&apos;");  
			valueToEncode = valueToEncode.Replace("<","&lt;");
			valueToEncode = valueToEncode.Replace(">","&gt;");

			return valueToEncode;
		}

		public static string DecodeValue(string valueToDecode)
		{		

			// The reverse order: &amp; is decoded last, so "&amp;lt;" becomes "&lt;" and not "<".
			valueToDecode = valueToDecode.Replace("&gt;",">");
			valueToDecode = valueToDecode.Replace("&lt;","<");
			valueToDecode = valueToDecode.Replace("&apos;","'");  
			valueToDecode = valueToDecode.Replace("&quot;","\"");
			valueToDecode = valueToDecode.Replace("&amp;","&");
			
			return valueToDecode;
		}

		/// <summary>
		/// Encode a sting so it runs with XPath Search.
		/// </summary>
		public static string EncodeXPathString(string strInput)
		{
			string[] strings;

			System.Text.StringBuilder sbXPath = new System.Text.StringBuilder();

			// split the qoutes
			strings = strInput.Split("\"".ToCharArray());
	
			// XPath 1.0 literals cannot escape a quote, so double quotes are spliced in with
			// concat. For example a"b becomes concat("a",'"',"b").
			if (strings.Length == 1)
			{
				// doesn't need to concatentate if there are no quotes;
				sbXPath.Append("\"" + strInput + "\"");
			}
			else
			{
				// start the concat
				sbXPath.Append("concat("); 

				// loop through to start the concat
				sbXPath.Append("\"" + strings[0] + "\""); 

				for (int i = 1; i < strings.Length;i++)
				{
					// add the quote at the end
					sbXPath.Append(",'\"'," + "\""+strings[i]+"\"");
				}

				// end the concat
				sbXPath.Append(")");
			}
			
			return sbXPath.ToString();
		}
	}
}
