// Stand-in for the zlib port bundled with the ElectroServer 5 client (Electrotank.Electroserver5.Ionic.Zlib): GZipStream over System.IO.Compression.
using System;
using System.IO;

namespace Electrotank.Electroserver5.Ionic.Zlib
{
	public enum CompressionMode
	{
		Decompress,
	}

	/// <summary>Reads gzip data from a stream (hands on to System.IO.Compression.GZipStream).</summary>
	public class GZipStream : IDisposable
	{
		private readonly System.IO.Compression.GZipStream m_stream;

		public GZipStream(Stream p_stream, CompressionMode p_mode)
		{
			m_stream = new System.IO.Compression.GZipStream(p_stream, System.IO.Compression.CompressionMode.Decompress);
		}

		public int Read(byte[] p_buffer, int p_offset, int p_count)
		{
			return m_stream.Read(p_buffer, p_offset, p_count);
		}

		public void Dispose()
		{
			m_stream.Dispose();
		}
	}
}
