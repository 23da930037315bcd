/*
 * Exposes one Process element of a package: its trimmed text as the process name and its Stop,
 * Start, StartHidden, Arguments and IfAnyAreSet attributes. The text, Arguments and IfAnyAreSet
 * are read on first get and cached, and setters can replace the cached value. The three flags are
 * read from the node again on every get. A null node yields defaults instead of errors: empty
 * strings, an empty array, Stop true, and Start and StartHidden false.
 */
using System;
using System.Xml;
using System.Xml.XPath; 

using Tortaza;

namespace SettingsPackageLib 
{
	public class PackageProcess 
	{
		private XmlNode m_rootNode = null;
		private string m_process = null;
		/// <summary>
		/// Each Stop get overwrites this field before returning it, so its initial value never
		/// reaches a caller.
		/// </summary>
		private bool m_stopProcess = true;
		private bool m_startProcess = false;
		private bool m_startHidden = false;
		private string m_arguments = null;
		private string[] m_ifAnyAreSet = null;
		
		public PackageProcess(XmlNode node)
		{
			m_rootNode = node;
		}

		public string Process
		{
			get 
			{
				// Null means not yet read, so assigning null through the setter makes the next get
				// read the node again.
				if (m_process == null)
				{
					m_process = String.Empty;
					if (m_rootNode != null)
					{
						m_process = m_rootNode.InnerText.Trim();
					}
				}
				return m_process;
			}
			set
			{
				m_process = value;
			}
		}

		public bool Stop
		{
			get 
			{
				m_stopProcess = true;
				if (m_rootNode != null)
				{
					XmlNode stopNode = m_rootNode.SelectSingleNode(PackageSchema.ProcessStopAttributePath);
					// An attribute that is present but empty keeps the default of true, the same
					// as a missing one.
					if (stopNode != null && stopNode.Value.Length > 0)
					{
						m_stopProcess = SettingsConverter.ConvertToBool(stopNode.Value);
					}
				}
				return m_stopProcess;
			}
		}

		public bool Start
		{
			get 
			{
				m_startProcess = false;
				if (m_rootNode != null)
				{
					XmlNode startNode = m_rootNode.SelectSingleNode(PackageSchema.ProcessStartAttributePath);
					if (startNode != null && startNode.Value.Length > 0)
					{
						m_startProcess = SettingsConverter.ConvertToBool(startNode.Value);
					}
				}
				return m_startProcess;
			}
		}

		public bool StartHidden
		{
			get 
			{
				m_startHidden = false;
				if (m_rootNode != null)
				{
					XmlNode startHiddenNode = m_rootNode.SelectSingleNode(PackageSchema.ProcessStartHiddenAttributePath);
					if (startHiddenNode != null && startHiddenNode.Value.Length > 0)
					{
						m_startHidden = SettingsConverter.ConvertToBool(startHiddenNode.Value);
					}
				}
				return m_startHidden;
			}
		}

		public string Arguments
		{
			get 
			{
				if (m_arguments == null)
				{
					m_arguments = String.Empty;
					if (m_rootNode != null)
					{
						XmlNode startNode = m_rootNode.SelectSingleNode(PackageSchema.ProcessArgumentsAttributePath);
						if (startNode != null && startNode.Value.Length > 0)
						{
							m_arguments = startNode.Value.Trim();
						}
					}
				}
				return m_arguments;
			}
			set
			{
				m_arguments = value;
			}
		}

		public string[] IfAnyAreSet
		{
			get 
			{
				if (m_ifAnyAreSet == null)
				{
					m_ifAnyAreSet = new string[0];
					if (m_rootNode != null)
					{
						XmlNode ifSet = m_rootNode.SelectSingleNode(PackageSchema.ProcessIfAnyAreSetAttributePath);
						// The length check turns an empty attribute into an empty array rather
						// than one empty entry. Trim applies only to the whole value, so " A | B "
						// splits into "A " and " B".
						if (ifSet != null && ifSet.Value.Length > 0)
						{
							m_ifAnyAreSet = ifSet.Value.Trim().Split('|');
						}
					}
				}
				return m_ifAnyAreSet;
			}
			set
			{
				m_ifAnyAreSet = value;
			}
		}
	}
}
