/*
 * Holds one Mork cell as a left and right string, given directly or parsed from cell text, and
 * rebuilds its parenthesized text through FullCell. Parsing splits at '=' when present, otherwise
 * at '^' tokens, and FullCell leaves out the '=' when the right side starts with '^'.
 */
using System;

namespace MozillaPlugin
{
	public class MorkCell
	{
		public const char CellStart                     = '(';
		public const char CellEnd                       = ')';
		public const char Separator                     = '=';
		private const string CellFormat                = "({0}={1})";		
		private const string CellFormatNoEquals         = "({0}{1})";
		private const char DereferenceToken          = '^';

		private string m_left = string.Empty;
		private string m_right = string.Empty;

		public MorkCell(string left, string right)
		{	
			m_left = left;
			m_right = right;
		}

		public MorkCell(string cell)
		{
			try
			{
				string[] s = null;
				if (cell.IndexOf(Separator) != -1)
				{					
					s = cell.Split(new char[]{Separator});
					if (s.Length > 2)
					{						
						// Only the first '=' separates the sides; later pieces are rejoined, so
						// "a=b=c" gives left "a" and right "b=c".
						for (int i = 2; i < s.Length; i++)
						{							
							s[1] += Separator + s[i];
						}
					}
				}
				else
				{
					// Without '=', "abc^5" gives left "abc" and right "^5", while "^2^571" gives
					// left "^2" and right "^571".
					int firstIndex = cell.IndexOf(DereferenceToken);
					int secondIndex = cell.IndexOf(DereferenceToken, firstIndex + 1);
					if (secondIndex == -1 || secondIndex == cell.Length - 1)
					{
						// ^limit^
						s = cell.Split(new Char[]{DereferenceToken});
						s[1] = DereferenceToken + s[1];
					}
					else
					{
						// ^2^571
						s = cell.Split(new Char[]{DereferenceToken});
						s[0] = DereferenceToken + s[1];
						s[1] = DereferenceToken + s[2];
					}
				}

				// Null text, or text with neither '=' nor '^', fails before these assignments, and
				// the swallowed exception leaves both sides empty.
				m_left = s[0];
				m_right = s[1];
			}
			catch(System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch(Exception)
			{}
		}
		
		public string Left
		{
			get
			{
				return m_left;
			}
			set
			{
				m_left = value;
			}
		}

		public string Right
		{
			get
			{
				return m_right;
			}
			set
			{
				m_right = value;
			}
		}

		public string FullCell
		{
			get
			{
				if (Right.StartsWith(DereferenceToken.ToString()))
				{
					return String.Format(CellFormatNoEquals, Left, Right);
				}
				else
				{
					return String.Format(CellFormat, Left, Right);
				}
			}
		}
	}
}
