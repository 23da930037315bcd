namespace Tortaza
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// An extended version of the System.IO.StreamReader class that sets the
    /// FileShare.Read flag and disables CAS for the new read stream.
    /// </summary>
    /// <seealso cref="System.IO.StreamReader" />
    public class StreamReaderEx : StreamReader
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified stream.
        /// </summary>
        /// <param name="stream">The stream to read. </param>
        public StreamReaderEx(Stream stream)
            : base(stream)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified file path.
        /// </summary>
        /// <param name="path">The complete file path to be read. </param>
        public StreamReaderEx(string path)
            : base(new FileStreamEx(path, FileMode.Open, FileAccess.Read))
        { }

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified stream, with the option to look for byte order marks.
        /// </summary>
        /// <param name="stream">The stream to be read. </param>
        /// <param name="detectEncodingFromByteOrderMarks">Indicates whether to look for byte order marks at the beginning of the file. </param>
        public StreamReaderEx(Stream stream, bool detectEncodingFromByteOrderMarks)
            : base(stream, detectEncodingFromByteOrderMarks)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified stream, with the specified character encoding.
        /// </summary>
        /// <param name="stream">The stream to read. </param>
        /// <param name="encoding">The character encoding to use. </param>
        public StreamReaderEx(Stream stream, Encoding encoding)
            : base(stream, encoding)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified file path, with the option to look for byte order marks.
        /// </summary>
        /// <param name="path">The complete file path to read. </param>
        /// <param name="detectEncodingFromByteOrderMarks">Indicates whether to look for byte order marks at the beginning of the file. </param>
        public StreamReaderEx(string path, bool detectEncodingFromByteOrderMarks)
            : base(new FileStreamEx(path, FileMode.Open, FileAccess.Read), detectEncodingFromByteOrderMarks)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified file path, with the specified character encoding.
        /// </summary>
        /// <param name="path">The complete file path to read. </param>
        /// <param name="encoding">The character encoding to use. </param>
        public StreamReaderEx(string path, Encoding encoding)
            : base(new FileStreamEx(path, FileMode.Open, FileAccess.Read), encoding)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified stream, with the specified character encoding and byte order mark detection option.
        /// </summary>
        /// <param name="stream">The stream to read. </param>
        /// <param name="encoding">The character encoding to use. </param>
        /// <param name="detectEncodingFromByteOrderMarks">Indicates whether to look for byte order marks at the beginning of the file. </param>
        public StreamReaderEx(Stream stream, Encoding encoding, bool detectEncodingFromByteOrderMarks)
            : base(stream, encoding, detectEncodingFromByteOrderMarks)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified file path, with the specified character encoding and byte order mark detection option.
        /// </summary>
        /// <param name="path">The complete file path to be read. </param>
        /// <param name="encoding">The character encoding to use. </param>
        /// <param name="detectEncodingFromByteOrderMarks">Indicates whether to look for byte order marks at the beginning of the file. </param>
        public StreamReaderEx(string path, Encoding encoding, bool detectEncodingFromByteOrderMarks)
            : base(new FileStreamEx(path, FileMode.Open, FileAccess.Read), encoding, detectEncodingFromByteOrderMarks)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified stream, with the specified byte order mark detection option, the specified character encoding, and a suggested buffer size.
        /// </summary>
        /// <param name="stream">The stream to be read. </param>
        /// <param name="encoding">The character encoding to use. </param>
        /// <param name="detectEncodingFromByteOrderMarks">Indicates whether to look for byte order marks at the beginning of the file. </param>
        /// <param name="bufferSize">The minimum buffer size. </param>
        public StreamReaderEx(Stream stream, Encoding encoding, bool detectEncodingFromByteOrderMarks, Int32 bufferSize)
            : base(stream, encoding, detectEncodingFromByteOrderMarks, bufferSize)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamReaderEx class for the specified file path, with the specified character encoding, byte order mark detection option, and buffer size.
        /// </summary>
        /// <param name="path">The complete file path to read. </param>
        /// <param name="encoding">The character encoding to use. </param>
        /// <param name="detectEncodingFromByteOrderMarks">Indicates whether to look for byte order marks at the beginning of the file. </param>
        /// <param name="bufferSize">The minimum buffer size. </param>
        public StreamReaderEx(string path, Encoding encoding, bool detectEncodingFromByteOrderMarks, Int32 bufferSize)
            : base(new FileStreamEx(path, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize), encoding, detectEncodingFromByteOrderMarks, bufferSize)
        { }
        #endregion
    }
}
