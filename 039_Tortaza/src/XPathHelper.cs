using System;
using System.Xml;

namespace Tortaza
{
	/// <summary>
	/// Some interesting helpers for the xpath stuff
	/// </summary>
	public class XPathHelper
	{
		private XPathHelper() {}

		//p: creates a node from the xpath, and returns the deepest-level node created
		public static XmlNode CreateNodeFromXPath( XmlDocument doc, XmlNamespaceManager nameManager, string path, object theValue)
		{
			// find the root node we're looking for, the lower most branch
			int slash = -1; 
			// Scans from the end for the last slash outside quotes, so a '/' inside a predicate
			// value does not split the path.
			bool inSimpleQuote = false; 
			bool inDoubleQuote = false;
			for (int i = path.Length - 1; i >= 0; i--) 
			{ 
				if (inSimpleQuote) 
				{ 
					if (path[i] == '\'') 
					{ 
						inSimpleQuote = false; 
					} 
				} 
				else if (inDoubleQuote) 
				{ 
					if (path[i] == '"') 
					{ 
						inDoubleQuote = false; 
					} 
				} 
				else if (path[i] == '\'') 
				{ 
					inSimpleQuote = true; 
				} 
				else if (path[i] == '"') 
				{ 
					inDoubleQuote = true; 
				} 
				else if (path[i] == '/') 
				{ 
					slash = i; 
					break; 
				} 
			} 
			// done with the lower-branch finder

			string lower,upper;

			// With no slash the whole path is one step created right under the document.
			if (slash == -1) 
			{ 
				lower = path; 
				upper = String.Empty;
			} 
			else 
			{ 
				lower = path.Substring(slash + 1); 
				upper = path.Substring(0, slash); 
			} 

			// get the upper node
			XmlNode tmpNode = null;
			if (upper == String.Empty)
			{
				tmpNode = doc;
			}
			else
			{
				tmpNode= doc.SelectSingleNode(upper, nameManager);
				if (tmpNode == null)
				{
					// A missing parent path is built first by recursion, one step at a time from
					// the top.
					tmpNode = CreateNodeFromXPath(doc,nameManager,upper,theValue);
					if (tmpNode == null)
					{
						return null;
					}
				}
			}

			// find the lower node
			XmlNode lowerNode = null;
			lowerNode = tmpNode.SelectSingleNode(lower, nameManager);

			if (lowerNode == null)
			{
				// we have to create it
				
				// extract the index if there is one
				int index=lower.IndexOf('[');
				string[] attribs = null;
				if (index>-1)
				{
					// we should create the attributes
					attribs = lower.Substring(index).Replace("[",String.Empty).Split("]".ToCharArray());
					lower = lower.Substring(0,index);
				}

				// extract the namespace
				int closeIndex = lower.IndexOf(':');
				string nameSpace = null;
				string uri= null;
				if (closeIndex>-1)
				{
					//get rid of the namespace
					nameSpace = lower.Substring(0,closeIndex).TrimStart('@');
					// The prefix must be registered in nameManager; an unknown prefix gives a null
					// uri and the element is made without a namespace.
					uri=nameManager.LookupNamespace(nameManager.NameTable.Get(nameSpace));
					lower = lower.Substring(0, lower.StartsWith("@") ? 1 : 0) + lower.Substring(closeIndex+1);
				}


				// An attribute step writes theValue on the parent, formatted with the invariant
				// culture. theValue is used only here, for the last step.
				if (lower.StartsWith("@"))
				{
					// attrib
					string att = lower.Replace("@",String.Empty);
					if (uri == null)
						(tmpNode as XmlElement).SetAttribute(att,String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", theValue));
					else
						(tmpNode as XmlElement).SetAttribute(att,uri,String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", theValue));
					
					return (tmpNode as XmlElement).SelectSingleNode(lower);
				}
					
				// create the element
				if (uri == null)
				{
					lowerNode = doc.CreateElement(lower);
				}
				else
				{
					lowerNode = doc.CreateElement(nameSpace,lower,uri);
				}


				// create any attributes
				if (attribs != null)
				{
					foreach(string att in attribs)
					{
						int str = att.IndexOf("=");
						if (att.StartsWith("@"))
						{
							// create an attribute
							string atName = str == -1 ? att.Substring(1) : att.Substring(1,str-1);//get rid of @ and go to the =
							
							//determine if the attribute has a namespace
							int indexPrefix = atName.IndexOf(':');
							string nspreFix = null;
							string nsuri= null;
							if (indexPrefix>-1)
							{
								//get rid of the namespace
								nspreFix = atName.Substring(0,indexPrefix);
								nsuri = nameManager.LookupNamespace(nameManager.NameTable.Get(nspreFix));
								atName = atName.Substring(indexPrefix+1);
							}

							// Quotes are removed from the whole predicate, so the offset str still
							// points just past the '=' only when no quote comes before it.
							string atValue = str == -1 ? String.Empty : att.Replace("'",String.Empty);
							atValue = atValue.Replace("\"",String.Empty);

							if (nsuri == null)
							{
								(lowerNode as XmlElement).SetAttribute(atName,atValue.Substring(str+1));//get OFF the str
							}
							else	
							{
								(lowerNode as XmlElement).SetAttribute(atName,nsuri,atValue.Substring(str+1));//get OFF the str
							}
						}
						else if (str != -1)
						{
							// create a child node
							
							string nodeName = att.Substring(0,str);

							string nodeContent = att.Replace("'",String.Empty);
							nodeContent = nodeContent.Replace("\"",String.Empty);
							nodeContent=nodeContent.Substring(str+1);
								
							// determine if the attribute has a namespace
							int indexPrefix = nodeName.IndexOf(':');
							string nspreFix = null;
							string nsuri = null;
							XmlElement child;
							if (indexPrefix>-1)
							{
								//get rid of the namespace
								nspreFix = nodeName.Substring(0,indexPrefix);
								nsuri=nameManager.LookupNamespace(nameManager.NameTable.Get(nspreFix));
								nodeName = nodeName.Substring(indexPrefix+1);
							}

							if (nsuri == null)
							{
								child = doc.CreateElement(nodeName);
							}
							else
							{
								child = doc.CreateElement(nspreFix,nodeName,nsuri);
							}
							

							child.InnerText = nodeContent;
							(lowerNode as XmlElement).AppendChild(child);
						}
					}
				}
				//end attribs

				// attach to the tree
				tmpNode.AppendChild(lowerNode);
			}
			// return the node we found
			return lowerNode;
		}
	}
}
