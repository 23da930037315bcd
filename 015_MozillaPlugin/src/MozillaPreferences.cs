using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using System.Globalization;

using Tortaza;

namespace MozillaPlugin
{
	public class MozillaPreferences
	{
		private const string c_preferencesFile = "prefs.js";
		private const string c_userFile = "user.js";
		private string m_profileDirectory;

		private Hashtable m_preferences;

		private bool m_isValid;
		private Encoding m_encoding;

		//constructeur
		//on envoi l'adresse du dossier de profil pour savoir ou aller chercher les fichier de préférence
		public MozillaPreferences(string profileDirectory)
		{
			m_preferences = new Hashtable();

			m_isValid = false;
			m_encoding = Encoding.GetEncoding(Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage);

			m_profileDirectory = profileDirectory;

			LoadPreferences();
		}

		//fonction permettant de passer au prochain '\n'
		private void SkipALine(Stream prefStream)
		{
			int lastByte;

			while ( (lastByte = prefStream.ReadByte()) != -1 )
			{
				if ( lastByte == 13 )
				{
					int nextByte = prefStream.ReadByte();
					if ( nextByte != '\n' )
					{
						// A lone CR ends the line too, so the byte after it is stepped back over
						// to let the caller read it again.
						prefStream.Seek(-1, SeekOrigin.Current);
					}

					return;
				}
				else if ( lastByte == '\n' )
				{
					return;
				}
			}
		}

		//fonction permettant de passer à la prochaine fermeture de commentaire
		private void SkipACStyleComment(Stream prefStream)
		{
			int lastByte;

			while ( (lastByte = prefStream.ReadByte()) != -1 )
			{
				if ( lastByte == '*' )
				{
					int nextByte = prefStream.ReadByte();

					if ( nextByte == '/' )
					{
						return;
					}
					else if ( nextByte == '*' )
					{
						// A run of asterisks may end the comment, so the last one is read again.
						prefStream.Seek(-1, SeekOrigin.Current);
					}
				}
			}
		}

		//fonction utilisé pour passer sur les espaces
		private void SkipSpaces(Stream prefStream)
		{
			int lastByte;

			while ( (lastByte = prefStream.ReadByte()) != -1 )
			{
				//si ce n'est pas un caractère d'espacement
				if ( lastByte != ' ' && lastByte != '\t' )
				{
					//on retourne en arrière d'un caractère pour simuler un seek
					prefStream.Seek(-1, SeekOrigin.Current);
					return;
				}
			}
		}

		//fonction pour lire le titre d'un nom de préférence
		private string ReadPrefName(Stream prefStream)
		{
			int lastByte;
			ArrayList nameBytes = new ArrayList();
			while ( (lastByte = prefStream.ReadByte()) != -1 )
			{
				//si c'est les guillemets on a fini de lire le titre
				if ( lastByte == '"' )
				{
					break;
				}

				//on sauvegarde le caractère
				nameBytes.Add((byte) lastByte);
			}

			// The name ends at the closing quote; a following comma is consumed so that SkipSpaces
			// lands on the value, and any other byte is pushed back.
			if ( (lastByte = prefStream.ReadByte()) != ',' )
			{
				prefStream.Seek(-1, SeekOrigin.Current);
			}

			//on retourne le titre converti en string
			return m_encoding.GetString( (byte[]) nameBytes.ToArray(typeof(byte)) );
		}

		//fonction pour lire la valeur d'une préférence
		private object ReadPrefValue(Stream prefStream)
		{
			int lastByte = prefStream.ReadByte();

			object returnValue = null;

			if ( lastByte == '"' )
			{
				ArrayList valueBytes = new ArrayList();

				while ( (lastByte = prefStream.ReadByte()) != -1 )
				{
					// A backslash keeps only the next byte, so \" and \\ are stored as " and \.
					// The stored bytes are unescaped, and SavePreferences escapes them again on
					// write.
					if ( lastByte == '\\' )
					{
						lastByte = prefStream.ReadByte();
						if ( lastByte != -1 )
						{
							valueBytes.Add( (byte) lastByte );
						}
					}
					else if ( lastByte == '"' )
					{
						break;
					}
					else
					{
						valueBytes.Add( (byte) lastByte );
					}
				}

				// String values stay as raw bytes in the profile's encoding; callers decode them
				// with an encoding of their choice through PreferenceByName or GetSubKey.
				returnValue = valueBytes.ToArray(typeof(byte));
			}
			else
			{
				ArrayList valueBytes = new ArrayList();
				// The first byte was already read to test for a quote and belongs to the value.
				// Any spaces between it and ')' stay in the text and are then handed to the
				// converter.
				valueBytes.Add( (byte) lastByte );

				while ( (lastByte = prefStream.ReadByte()) != -1 )
				{
					if ( lastByte == ')' )
					{
						break;
					}

					valueBytes.Add( (byte) lastByte );
				}

				string returnValueString = m_encoding.GetString( (byte[]) valueBytes.ToArray(typeof(byte)) ).ToLower(CultureInfo.InvariantCulture);

				if ( returnValueString == "true" )
				{
					returnValue = true;		
				}
				else if ( returnValueString == "false" )
				{
					returnValue = false;
				}
				else
				{
					//si la valeur contient un séparateur décimal
					if ( returnValueString.IndexOf(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator) > -1 )
					{
						double retVal = SettingsConverter.ConvertToDecimal(returnValueString);
						returnValue = retVal;
					}
					else
					{
						long retVal = SettingsConverter.ConvertToNumber(returnValueString);
						returnValue = retVal;
					}
				}
			}

			return returnValue;
		}

		//fonction utilisé pour la lecture d'une préférence
		private void ReadPotentialUserPrefLine(Stream prefStream)
		{
			byte[] usefBytes = new byte[11];	//user_pref("
			// Eleven bytes are compared with the literal user_pref(" as a whole. A partial match
			// such as "user_foo" loses the rest of its line.
			if ( prefStream.Read(usefBytes, 0, 11) != 11 || m_encoding.GetString(usefBytes) != "user_pref(\"" )
			{
				SkipALine(prefStream);
				return;
			}

			string prefName = ReadPrefName(prefStream);

			//maintenant, on skips les espaces si jamais il y en a
			SkipSpaces(prefStream);

			//on a donc le titre de la préférence, maintenant, déterminons sa valeur
			object prefValue = ReadPrefValue(prefStream);

			SkipALine(prefStream);

			// Assignment rather than Add, so user.js, read after prefs.js, overrides a name that
			// appears in both files.
			PreferenceList[prefName] = prefValue;
		}

		protected void LoadPreferences()
		{
			// The profile is valid when at least one of the two files exists. An empty or
			// unreadable file still counts as valid.
			if ( ! FileEx.Exists( PathEx.Combine(m_profileDirectory, c_preferencesFile) ) &&
				 ! FileEx.Exists( PathEx.Combine(m_profileDirectory, c_userFile) ) )
			{
				return;
			}
			m_isValid = true;

			try
			{

				//on load d'abord les préférences classiques
				foreach( string filename in new string[] { c_preferencesFile, c_userFile } )
				{
					string fileTolookFor = PathEx.Combine(m_profileDirectory, filename);

					if ( FileEx.Exists(fileTolookFor) )
					{
						Stream prefStream = new FileStreamEx(fileTolookFor, FileMode.Open, FileAccess.Read, FileShare.Read);

						using (prefStream)
						{
							int lastByte;

							while ( (lastByte = prefStream.ReadByte()) != -1 )
							{
								//pour au prochain retour à la ligne
								if ( lastByte == '#' )	//on ne prend pas en compte les dieses
								{
									SkipALine(prefStream);
								}
								else if ( lastByte == '/' )
								{
									lastByte = prefStream.ReadByte();

									if ( lastByte == '/' )
									{
										SkipALine(prefStream);
									}
									else if ( lastByte == '*' )
									{
										SkipACStyleComment(prefStream);
									}
									else
									{
										// A '/' not starting a comment drops the rest of the line.
										// The byte already read after it is not checked again.
										SkipALine(prefStream);
									}
								}
								else if ( lastByte == 'u' )	//si c'est une préférence utilisateur, on passe en mode prefReading
								{
									// The 'u' is stepped back over so that the eleven-byte prefix
									// check sees the whole word.
									prefStream.Seek(-1, SeekOrigin.Current);
									ReadPotentialUserPrefLine(prefStream);
								}
							}
						}
					}
				}
			}
			catch (IOException)
			{
			}
		}

		public void SavePreferences()
		{
			using (BinaryWriter bw = new BinaryWriter(
									 new FileStreamEx(Path.Combine(m_profileDirectory, c_preferencesFile), FileMode.Create, FileAccess.Write, FileShare.None) ) )
			{
				ArrayList names = new ArrayList(PreferenceList.Keys);
				// Names are sorted ordinally by Hashtable key comparison, so the written file is
				// stable between saves.
				names.Sort();

				foreach(string name in names)
				{
					object oValue = PreferenceList[name];
					if ( oValue == null )
					{
						// Null values and empty strings are never written, so they vanish from the
						// file after a save.
						continue;
					}

					if ( oValue.GetType() == typeof(byte[]) && ((byte[]) oValue).Length == 0 )
					{
						continue;
					}

					bw.Write( m_encoding.GetBytes("user_pref(\"") );
					bw.Write( m_encoding.GetBytes(name) );
					bw.Write( m_encoding.GetBytes("\", ") );
					if ( oValue.GetType() == typeof(byte[]) )
					{
						// BinaryWriter.Write(char) emits the character in the writer's UTF-8
						// encoding. Here that is one byte for '"'.
						bw.Write('"');

						foreach( byte oneByte in ((byte[]) oValue))
						{
							if ( oneByte == '\\' )
							{
								bw.Write( m_encoding.GetBytes("\\\\") );
							}
							else if ( oneByte == '\"' )
							{
								bw.Write( m_encoding.GetBytes("\\\"") );
							}
							else
							{
								bw.Write(oneByte);
							}
						}

						bw.Write('"');
					}
					else
					{
						// Non-string values are lowercased so that booleans come out as
						// true/false, matching what the reader recognises.
						bw.Write( m_encoding.GetBytes( SettingsConverter.ConvertToString( oValue ).ToLower(CultureInfo.InvariantCulture) ) );
					}

					//on ecrit la fin de la ligne
					bw.Write( m_encoding.GetBytes(");\r\n") );
				}
			}

			// user.js is removed because its entries are already merged into prefs.js. Otherwise
			// it would override the saved values on the next load.
			FileEx.Delete( PathEx.Combine(m_profileDirectory, c_userFile) );
		}

		public object PreferenceByName(string name, object valueIfNotFound)
		{
			// Both overloads return null when no preference file was found, ignoring
			// valueIfNotFound.
			if ( ! IsValid )
			{
				return null;
			}

			object returnValue = m_preferences[name];

			return returnValue == null ? valueIfNotFound : returnValue;
		}

		public string PreferenceByName(string name, Encoding encoding, string valueIfNotFound)
		{
			object returnObject = PreferenceByName(name, null);

			// Only string values are decoded. A boolean or a number stored under the name yields
			// valueIfNotFound.
			if ( returnObject == null || ! (returnObject is byte[]) )
			{
				return valueIfNotFound;
			}

			return encoding.GetString( (byte[]) returnObject );
		}

		//cette fonction permet de retourner un sous ensemble composé de ttes les préférences commençant par la clée spécifiée
		//ex: GetSubKey("network.proxy")
		//va retourner un KeyTree composé de toutes les clées sous network.proxy
		public object GetSubKey(string parent)
		{
			if ( ! IsValid )
			{
				return null;
			}

			//tout d'abord, on crée le noeud parent
			SettingsPackageLib.KeyTree rootKey = new SettingsPackageLib.KeyTree(parent);

			//ensuite, on teste chaque clée
			foreach( string name in PreferenceList.Keys )
			{
				//si la clée commence par le parent, alors on l'ajout
				if ( name.StartsWith(parent) )
				{
					//on enleve le parent de la clée
					int englobingParentLen = parent.Length;
					// The prefix is cut by length, so for parent "network.proxy" the name
					// "network.proxy.http" leaves ".http", which splits to "" and "http".
					string removedEnglobingParent = name.Remove(0, englobingParentLen);

					//on récupere ttes les sous clées
					string[] allSubKeys = removedEnglobingParent.Split('.');

					//on crée les noeuds intermédiaires
					SettingsPackageLib.KeyTree currentParentKey = rootKey;
					ArrayList keyList = new ArrayList(rootKey.SubKeys);
					for(int i=0; i<allSubKeys.Length-1; i++)
					{
						string currentKey = allSubKeys[i];

						SettingsPackageLib.KeyTree comparedTreeKey = new SettingsPackageLib.KeyTree(currentKey);
						if ( keyList.Contains(comparedTreeKey) )
						{
							int index = keyList.IndexOf(comparedTreeKey);
							currentParentKey = rootKey.SubKeys[index];
						}
						else
						{
							currentParentKey = rootKey.AddSubKey(currentKey);
						}
					}

					object oValue = PreferenceList[name];
					//on convertit les tableaux de bytes en string dans ce cas précis (user_name, password)
					if ( oValue != null && oValue.GetType() == typeof(byte[]) )
					{
						// String values are decoded as UTF-8 here, unlike PreferenceByName, where
						// the caller chooses the encoding.
						oValue = Encoding.UTF8.GetString( (byte[]) oValue );
					}

					// The last segment of the name becomes the value's name under the chosen
					// parent node.
					currentParentKey.AddValue( allSubKeys[allSubKeys.Length-1], oValue );
				}
			}

			return rootKey;
		}

		public void SetPreference(string name, object newValue, Type type)
		{
			//si ce n'est pas une chaine
			if ( type != typeof(string) )
			{
				// Any non-string type is reparsed from its text form, so "TRUE" becomes a boolean
				// and "3.0" a double, mirroring ReadPrefValue.
				string currentValue = SettingsConverter.ConvertToString(newValue).ToLower(CultureInfo.InvariantCulture);

				//on determine quel type convertir
				if ( currentValue == "true" )
				{
					newValue = true;		
				}
				else if ( currentValue == "false" )
				{
					newValue = false;
				}
				else
				{
					//si la valeur contient un séparateur décimal
					if ( currentValue.IndexOf(CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator) > -1 )
					{
						newValue = SettingsConverter.ConvertToDecimal(newValue);
					}
					else
					{
						newValue = SettingsConverter.ConvertToNumber(newValue);
					}
				}
			}

			// String values are kept as given, while values read from disk are byte arrays.
			// SavePreferences writes only byte arrays as quoted strings.
			m_preferences[name] = newValue; 
		}

		//accesseurs
		
		protected Hashtable PreferenceList
		{
			get
			{
				return m_preferences;
			}
		}

		public bool IsValid
		{
			get
			{
				return m_isValid;
			}

			set
			{
				m_isValid = value;
			}
		}
	}
}
