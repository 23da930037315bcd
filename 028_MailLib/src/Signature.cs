/*
 * Holds one signature as a string, together with a type that marks it as File or Text; the class
 * only stores this pair.
 */
using System;

namespace MailLib
{
	/// <summary>
	/// Summary description for Signature.
	/// </summary>
	public class Signature
	{
		public Signature(string sigInfo, SignatureType type)
		{									
			m_signatureInfo = sigInfo;
			m_type = type;
		}

		#region Instance Fields
				
		string m_signatureInfo;

		SignatureType m_type;
			
		#endregion

		#region Public Enumerations
		/// <summary>
		/// File is 0 and Text is 1. The constructor requires both arguments, so a signature never
		/// falls back to a default type.
		/// </summary>
		public enum SignatureType
		{		
			File,			
			Text
		}

		#endregion

		#region Public Accessor Methods
		public string SignatureInformation
		{
			get	{ return m_signatureInfo; }
			set	{ m_signatureInfo = value; }
		}

		public SignatureType Type
		{
			get { return m_type; }
			set	{ m_type = value; }
		}			
		#endregion

	}
}
