/*
 * Handles string ids that may be references. A reference starts with "^" and may end with ":" and
 * a scope, where "a" or "atomScope" means atom and anything else means column. An Oid instance
 * resolves its own id against a column or atom dictionary. The static helpers work the other way,
 * building "^id", "^id:a" or "^id:c" strings from a value by reverse lookup, and splitting off or
 * comparing scopes. OidComparer orders reference strings by their hexadecimal number.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using Tortaza;

namespace MozillaPlugin
{
	public class Oid
	{
		#region Public interface

		public enum ELiteralType
		{
			atom,
			column
		}

		public const string AtomScopeShort =	"a";
		public const string AtomScopeLong =		"atomScope";
		public const string ColumnScopeShort =	"c";

		#endregion

		#region Private constants

		private const string DereferenceToken =	"^";
		private const char ScopeSeparator =		':';

		#endregion

		#region Public methods
		
		/// <summary>
		/// Returns the id unchanged unless it starts with "^". Otherwise a scope after ":"
		/// overrides defaultType, the "^" is stripped and the rest is looked up: "^1A:c" reads key
		/// "1A" from columnDictionary, and a missing key gives null. m_id is left stripped, so a
		/// second call returns the bare id.
		/// </summary>
		public string ResolveReference( StringDictionary columnDictionary, StringDictionary atomDictionary, ELiteralType defaultType )
		{
			string	strOriginal	= m_id;

			// if the oid value is actually a reference pointer, look it up in the scoped dictionary
			if ( m_id.StartsWith( DereferenceToken ) )
			{
				string[]	secondaryRef = m_id.Split( new char[] { ScopeSeparator } );

				if ( secondaryRef.Length != 1 )
				{
					// if the reference id was scoped as an atom
					if ( secondaryRef[ 1 ] == AtomScopeShort || secondaryRef[ 1 ] == AtomScopeLong )
					{
						defaultType = ELiteralType.atom;
					}
					else
					// otherwise the reference id was scoped as a column
					{
						defaultType = ELiteralType.column;
					}

					m_id = secondaryRef[ 0 ];
				}

				if ( defaultType == ELiteralType.atom )
				{
					m_id = m_id.Substring( 1 );
					strOriginal = atomDictionary[ m_id ];
				}
				else
				{
					m_id = m_id.Substring( 1 );
					strOriginal = columnDictionary[ m_id ];
				}
			}

			return strOriginal;
		}

		public static string LookupIdOnly( string value, Hashtable dict )
		{
			string	rValue = String.Empty;

			// Reverse lookup that returns the first key whose value equals value, or an empty
			// string. Hashtable order is unspecified, so with duplicate values any matching key
			// may come back.
			foreach( string id in dict.Keys )
			{
				if( (string)dict[ id ] == value )
				{
					rValue = id;
					break;
				}
			}

			return rValue;
		}

		public static string Lookup( string value, StringDictionary dict )
		{
			string	rValue = String.Empty;

			foreach ( string id in dict.Keys )
			{
				if ( dict[ id ] == value )
				{
					rValue = DereferenceToken + id;
					break;
				}
			}

			return rValue;
		}

		/// <summary>
		/// Same reverse lookup, but the key gets a scope suffix: a value stored under "1f" with
		/// atom type gives "^1f:a".
		/// </summary>
		public static string Lookup( string value, StringDictionary dict, ELiteralType literalType )
		{
			string	rValue = String.Empty;

			foreach ( string id in dict.Keys )
			{
				if ( dict[ id ] == value )
				{
					string scopeToUse = null;

					if ( literalType == ELiteralType.atom )
					{
						scopeToUse = AtomScopeShort;
					}
					else
					{
						scopeToUse =ColumnScopeShort;
					}

					rValue =
						DereferenceToken + id +
						ScopeSeparator + 
						scopeToUse;

					break;
				}
			}

			return rValue;
		}

		public static string GetReferenceString( string id )
		{
			return DereferenceToken + id;
		}

		public static string GetReferenceString( int id )
		{
			return DereferenceToken + id.ToString( CultureInfo.InvariantCulture );
		}

		public static bool IsFullyScoped( string id )
		{
			if( id.IndexOf( ScopeSeparator ) != -1 )
			{
				return true;
			}

			return false;
		}

		public static string GetNamespace( string id )
		{
			int		ind			= id.IndexOf( ScopeSeparator );
			string	namespaceId	= String.Empty;

			if( ind != -1 )
			{
				namespaceId = id.Substring( ind+1 );
			}

			return namespaceId;
		}

		/// <summary>
		/// An unscoped id takes its default scope before comparing through CaseInsensitiveString,
		/// so "^5" with default "c" becomes "^5:c". An empty default leaves the id as it is.
		/// </summary>
		public static bool CompareIds( string id1, string defaultScope1, string id2, string defaultScope2 )
		{
			if ( !IsFullyScoped( id1 ) && defaultScope1 != string.Empty )
			{
				id1 += ScopeSeparator + defaultScope1;
			}

			if ( !IsFullyScoped( id2 ) && defaultScope2 != string.Empty )
			{
				id2 += ScopeSeparator + defaultScope2;
			}

			return new CaseInsensitiveString( id1 ) == new CaseInsensitiveString( id2 );
		}

		#endregion

		#region Construction and destruction

		public Oid( string oid )
		{
			m_id = oid;
		}

		#endregion

		#region IComparer class

		public class OidComparer : IComparer
		{
			/// <summary>
			/// Casts both arguments to string, drops one leading "^" and parses the rest as
			/// hexadecimal, so "^1A" sorts after "^F" (26 against 15). A scoped id such as "^1A:c",
			/// or any non-hex text, throws FormatException.
			/// </summary>
			public int Compare( Object x, Object y )
			{
				string name1 = (string)x;
				string name2 = (string)y;

				if( name1.StartsWith( "^" ) )
				{
					name1 = name1.Substring( "^".Length );
				}
				if( name2.StartsWith( "^" ) )
				{
					name2 = name2.Substring( "^".Length );
				}

				int n1 = int.Parse( name1, NumberStyles.HexNumber, CultureInfo.InvariantCulture );
				int n2 = int.Parse( name2, NumberStyles.HexNumber, CultureInfo.InvariantCulture );

				if( n1 > n2 )
				{
					return 1;
				}
				else if( n1 == n2 )
				{
					return 0;
				}
				else
				{
					return -1;
				}
			}
		}

		#endregion

		#region Private members data

		private string	m_id = null;

		#endregion
	}
}
