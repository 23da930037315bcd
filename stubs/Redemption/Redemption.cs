// Stands in for Redemption (a third-party COM library that reads Outlook items' guarded properties
// without Outlook's security prompts): SafeTaskItem over an Outlook TaskItem, giving its body, its
// contacts and its attachments from the Outlook stand-in's item.
using System;
using System.Collections;

namespace Redemption
{
	public class SafeTaskItem
	{
		Outlook.TaskItem m_item;

		public object Item
		{
			get { return m_item; }
			set { m_item = (Outlook.TaskItem)value; }
		}

		public string Body
		{
			get { return m_item.Body; }
		}

		/// <summary>The item's contact names, one a string.</summary>
		public object Contacts
		{
			get
			{
				string[] names = m_item.ContactNames.Split(';');
				for (int i = 0; i < names.Length; i++)
					names[i] = names[i].Trim();
				return names.Length == 1 && names[0].Length == 0 ? new string[0] : names;
			}
		}

		public IEnumerable Attachments
		{
			get
			{
				ArrayList attachments = new ArrayList();
				foreach (Outlook.Attachment attachment in m_item.Attachments)
					attachments.Add(new Attachment(attachment));
				return attachments;
			}
		}
	}

	public class SafeTaskItemClass : SafeTaskItem
	{
	}

	public class Attachment
	{
		readonly Outlook.Attachment m_attachment;

		internal Attachment(Outlook.Attachment attachment)
		{
			m_attachment = attachment;
		}

		public string FileName
		{
			get { return m_attachment.FileName; }
		}

		public string PathName
		{
			get { return m_attachment.PathName; }
		}

		public void SaveAsFile(string path)
		{
			m_attachment.SaveAsFile(path);
		}
	}
}
