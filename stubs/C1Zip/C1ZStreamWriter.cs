// Stand-in for C1.C1Zip.C1ZStreamWriter, the zlib stream writer of the C1Zip library, which is not available.
// C1.C1Flash (001_C1C1Flash, DefineBitsLosslessTag) writes the colour table and the pixels of a lossless bitmap
// through a BinaryWriter over it, closes the writer and takes the bytes from the underlying stream. Close
// completes the zlib stream (RFC 1950): the two header bytes, the deflate data (made by
// System.IO.Compression.DeflateStream) and the Adler-32 of the uncompressed bytes. The base stream is left open.

using System;
using System.IO;
using System.IO.Compression;

namespace C1.C1Zip
{
	/// <summary>
	/// A write-only stream that compresses what is written to it into a zlib stream on the base stream.
	/// </summary>
	public class C1ZStreamWriter : Stream
	{
		private Stream baseStream;
		private DeflateStream deflater;
		// Adler-32 of the uncompressed bytes: a = 1 + sum of the bytes, b = sum of the a's, both mod 65521.
		private uint adlerA = 1;
		private uint adlerB = 0;
		private bool finished;

		/// <summary>
		/// Starts a zlib stream on baseStream: writes the header (deflate, 32K window, default level).
		/// </summary>
		public C1ZStreamWriter(Stream baseStream)
		{
			this.baseStream = baseStream;
			baseStream.WriteByte(0x78);
			baseStream.WriteByte(0x9C);
			deflater = new DeflateStream(baseStream, CompressionMode.Compress, true);
		}

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return !finished; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++)
			{
				adlerA = (adlerA + buffer[i]) % 65521;
				adlerB = (adlerB + adlerA) % 65521;
			}
			deflater.Write(buffer, offset, count);
		}

		public override void WriteByte(byte value)
		{
			Write(new byte[] { value }, 0, 1);
		}

		/// <summary>
		/// Flushes the deflate data written so far; the zlib stream stays open.
		/// </summary>
		public override void Flush()
		{
			if (!finished)
			{
				deflater.Flush();
			}
		}

		/// <summary>
		/// Ends the zlib stream: the last deflate block, then the Adler-32, most significant byte first.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !finished)
			{
				finished = true;
				deflater.Close();
				uint adler = (adlerB << 16) | adlerA;
				baseStream.WriteByte((byte)(adler >> 24));
				baseStream.WriteByte((byte)(adler >> 16));
				baseStream.WriteByte((byte)(adler >> 8));
				baseStream.WriteByte((byte)adler);
				baseStream.Flush();
			}
			base.Dispose(disposing);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
	}
}
