namespace Tortaza
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// An extended version of the System.IO.StreamWriter class that sets the
    /// FileShare.Read flag and disables CAS for the new write stream.
    /// </summary>
    /// <seealso cref="System.IO.StreamWriter" />
    public class StreamWriterEx : StreamWriter
    {
        /// <summary>
        /// Initializes a new instance of the StreamWriterEx class for the specified stream.
        /// </summary>
        /// <param name="stream">The stream to be written to. </param>
        public StreamWriterEx(Stream stream)
            : base(stream)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamWriterEx class for the specified file on the specified path, using the default encoding and buffer size.
        /// </summary>
        /// <param name="path">The complete file path to write to. </param>
        public StreamWriterEx(string path)
            : base(new FileStreamEx(path, FileMode.Create, FileAccess.Write))
        { }

        /// <summary>
        /// Initializes a new instance of the StreamWriterEx class for the specified file on the specified path.
        /// </summary>
        /// <param name="path">The complete file path to write to. </param>
        /// <param name="append">true to append data to the file; false to overwrite the file. If the specified file does not exist, this parameter has no effect, and the constructor creates a new file.</param>
        public StreamWriterEx(string path, bool append)
            : base(new FileStreamEx(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write))
        { }

        /// <summary>
        /// Initializes a new instance of the StreamWriterEx class for the specified stream using UTF-8 encoding and the default buffer size.
        /// </summary>
        /// <param name="stream">The stream to be written to. </param>
        /// <param name="encoding">The character encoding to use. </param>
        public StreamWriterEx(Stream stream, Encoding encoding)
            : base(stream, encoding)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamWriterEx class for the specified file on the specified path using the default buffer size.
        /// </summary>
        /// <param name="path">The complete file path to write to. </param>
        /// <param name="encoding">The character encoding to use. </param>
        public StreamWriterEx(string path, Encoding encoding)
            : base(new FileStreamEx(path, FileMode.Create, FileAccess.Write), encoding)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamWriterEx class for the specified file on the specified path, with a default character encoding and buffer size.
        /// </summary>
        /// <param name="path">The complete file path to write to. </param>
        /// <param name="append">true to append data to the file; false to overwrite the file. If the specified file does not exist, this parameter has no effect, and the constructor creates a new file.</param>
        /// <param name="encoding">The character encoding to use. </param>
        public StreamWriterEx(string path, bool append, Encoding encoding)
            : base(new FileStreamEx(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write), encoding)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamWriterEx class for the specified stream, with a character encoding and buffer size.
        /// </summary>
        /// <param name="stream">The stream to be written to. </param>
        /// <param name="encoding">The character encoding to use. </param>
        /// <param name="bufferSize">The minimum buffer size. </param>
        public StreamWriterEx(Stream stream, Encoding encoding, Int32 bufferSize)
            : base(stream, encoding, bufferSize)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamWriterEx class for the specified file on the specified path, with a character encoding and buffer size.
        /// </summary>
        /// <param name="path">The complete file path to write to. </param>
        /// <param name="encoding">The character encoding to use. </param>
        /// <param name="bufferSize">The minimum buffer size. </param>
        public StreamWriterEx(string path, Encoding encoding, Int32 bufferSize)
            : base(new FileStreamEx(path, FileMode.Create, FileAccess.Write, FileShare.Read, bufferSize), encoding, bufferSize)
        { }

        /// <summary>
        /// Initializes a new instance of the StreamWriterEx class for the specified file on the specified path, with a character encoding and buffer size.
        /// </summary>
        /// <param name="path">The complete file path to write to. </param>
        /// <param name="append">true to append data to the file; false to overwrite the file. If the specified file does not exist, this parameter has no effect, and the constructor creates a new file.</param>
        /// <param name="encoding">The character encoding to use. </param>
        /// <param name="bufferSize">The minimum buffer size. </param>
        public StreamWriterEx(string path, Boolean append, Encoding encoding, Int32 bufferSize)
            : base(new FileStreamEx(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read, bufferSize), encoding, bufferSize)
        { }
    }
}
