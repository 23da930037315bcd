namespace Tortaza
{
	//p: defines an enumeration for the ini read state, 
	//p| similar to the one implemented in XmlReader, which
	//p| makes reading the ini files from a stream easier
	public enum IniReadState
	{
		Closed,
		EndOfFile,
		Error,
		Initial,
		/// <summary>
		/// Interactive is the normal state while reading in the middle of a file.
		/// </summary>
		Interactive,
	}

	//p: enumerates the possible types of Ini types
	public enum IniType
	{
		Section,
		Key,
		Empty,
	}
    
	//p: enumeration of the possible ini style formats
	//p|
	//p| values:
	//p| - Standard: a standard ini format matching
	//p| | the following rules:
	//p|
	//p|		[Section]
	//p|		Key=Value
	//p|		Key = Value
	//p|		; Comment
	//p|
	//p| - PythonStyle: defines the following ini format style,
	//p| | which stricly requires multi-valued entries to be used when
	//p| | wanting to add key-value pair entries to an existing section:
	//p|
	//p|		[Section]
	//p|		Key=Value
	//p|		Key=Value2
	//p|		; Comment
	//p|
	//p| - SambaStyle: defines a bracketed ini file style, similiar to the standard, but follows these rules:
	//p|
	//p|		[Section]
	//p|		Key = Value
	//p|		; Comment
	//p|		// Comment
	//p|		{Block}
	//p|		{
	//p|		...
	//p|		}
	//p|
	//p| - KDEStyle: defines an ini style with the following properties:
	//p|
	//p|		[Section][Subsection]
	//p|		Key=Value
	//p|		Key2=Value2
	//p|		...
	//p|		[NextSection][NextSubsection]
	//p|		Key=Value
	//p|		...

	public enum IniFileType
	{
		// Generic ini file styles
		Standard,
		/// <summary>
		/// Repeats the key for each extra value in a section rather than adding a new section.
		/// </summary>
		PythonStyle,

		// Samba, a linux like windows filemapping
		SambaStyle,

		// For KDE linux systems
		KDEStyle,
		StandardCaseInsensitive,
		NonCaseSensitive = StandardCaseInsensitive,
		KDECaseSensitive = KDEStyle
    } //end enum IniFileType

    //p: enumerates the possible states of an IniWriter object
	public enum IniWriteState
	{
		Start,
		/// <summary>
		/// Set before any section header has been written, when only keys or comments can appear.
		/// </summary>
		BeforeFirstSection,
		Section,
		Closed,
	}
}
