/*
 * Redirects XML resolution of toolbar.dtd to a file in a configured directory; every other URI
 * resolves as in the base XmlUrlResolver.
 */
using System;
using System.Xml;
using Tortaza;

namespace OpenOfficePlugin
{
	public class OpenOfficeDTDResolver : XmlUrlResolver
	{
		private string m_pathToDTDs;
		
		private const string c_toolbarDTD = @"toolbar.dtd";
		
		public OpenOfficeDTDResolver(string pathToDTDs)
		{
			m_pathToDTDs = pathToDTDs;
		}

		public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
		{
			return base.GetEntity(absoluteUri, role, ofObjectToReturn);
		}
		public override Uri ResolveUri(Uri baseUri, string relativeUri)
		{
			// Only an exact, case-sensitive match redirects; a prefixed path like ../toolbar.dtd
			// falls through.
			if(relativeUri == c_toolbarDTD)
			{
				return new Uri(PathEx.Combine(m_pathToDTDs, c_toolbarDTD));
			}
			return base.ResolveUri(baseUri, relativeUri);
		}
	}
}
