/*
 * Hosted remotely as a server singleton, it hands callers bytes from the stream set through
 * Stream. ReadBytes makes one Read call and trims the buffer: asking 4096 and getting 1000 returns
 * 1000 bytes, and end of stream returns an empty array.
 */
using System;
using System.IO;

namespace NetworkLib
{
	internal class NetworkStreamHelper : ServerSingleton
	{
		Stream m_stream;

		public NetworkStreamHelper()
		{
		}

		public Stream Stream
		{
			set { m_stream = value;}
		}

		public byte[] ReadBytes(int amountToRead, out int amountRead)
		{
			byte[] bytes = new byte[amountToRead];
			amountRead = m_stream.Read(bytes, 0, amountToRead);

			if (amountToRead == amountRead)
				return bytes;
			else
			{
				byte[] returnedBytes = new byte[amountRead];
				Array.Copy(bytes, 0, returnedBytes, 0, amountRead);
				return returnedBytes;
			}
		}
	}
}
