using System;
using System.IO;
using Xceed.FileSystem;

namespace Progression
{
	/// <summary>
	/// A read stream of a zipped file that keeps the file object with it while it is open.
	/// </summary>
	public class XceedStreamWrapper : Stream
	{
		AbstractFile m_file;
		Stream m_stream;

		public XceedStreamWrapper(AbstractFile file, Stream stream)
		{
			m_file = file;
			m_stream = stream;
		}

		public override bool CanRead { get { return m_stream.CanRead; } }
		public override bool CanSeek { get { return m_stream.CanSeek; } }
		public override bool CanWrite { get { return m_stream.CanWrite; } }
		public override long Length { get { return m_stream.Length; } }
		public override long Position { get { return m_stream.Position; } set { m_stream.Position = value; } }
		public override void Flush() { m_stream.Flush(); }
		public override int Read(byte[] buffer, int offset, int count) { return m_stream.Read(buffer, offset, count); }
		public override long Seek(long offset, SeekOrigin origin) { return m_stream.Seek(offset, origin); }
		public override void SetLength(long value) { m_stream.SetLength(value); }
		public override void Write(byte[] buffer, int offset, int count) { m_stream.Write(buffer, offset, count); }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_stream.Dispose();
			m_file = null;
			base.Dispose(disposing);
		}
	}
}
