namespace C1.C1Flash.Base
{
	#region ** imports

	using System;
	using System.IO;

	#endregion

	#region ** FSWFStream

	/// <summary>
	/// The byte and bit writer of a SWF movie: every tag and record writes itself into one, and a
	/// tag body is written into a stream of its own first, so that its size is known before the
	/// tag header goes out.
	/// </summary>
	public class FSWFStream
	{
		#region ** Fields

		/// <summary>
		/// The bytes written so far. GetBuffer hands out its live array.
		/// </summary>
		private MemoryStream buffer = new MemoryStream();
		/// <summary>
		/// Bits of the byte being filled by WriteBits, and how many of them are used (0..7).
		/// </summary>
		private uint bitBuffer = 0;
		private int bitCount = 0;

		#endregion

		#region ** Constructor

		/// <summary>
		/// Initializes a new, empty instance of the <see cref="FSWFStream"/> class.
		/// </summary>
		public FSWFStream()
		{
		}

		#endregion

		#region ** Properties

		/// <summary>
		/// Number of whole bytes written. Bits of a byte not yet filled count once FlushBits has
		/// written it.
		/// </summary>
		public uint Size
		{
			get { return (uint)buffer.Length; }
		}

		#endregion

		#region ** Bit and byte writing

		/// <summary>
		/// Writes the low nbits bits of value, most significant first. A byte goes out as soon as
		/// its eighth bit is written, so fields adding up to whole bytes need no FlushBits.
		/// </summary>
		/// <param name="value">The value; a negative number cast to uint is written in two's complement.</param>
		/// <param name="nbits">Number of bits, 0 to 32.</param>
		public void WriteBits(uint value, uint nbits)
		{
			for (int i = (int)nbits - 1; i >= 0; i--)
			{
				bitBuffer = (bitBuffer << 1) | ((value >> i) & 1);
				bitCount++;
				if (bitCount == 8)
				{
					buffer.WriteByte((byte)bitBuffer);
					bitBuffer = 0;
					bitCount = 0;
				}
			}
		}

		/// <summary>
		/// Writes the byte being filled by WriteBits, padded with zero bits; does nothing when no
		/// bits are pending.
		/// </summary>
		public void FlushBits()
		{
			if (bitCount > 0)
			{
				buffer.WriteByte((byte)(bitBuffer << (8 - bitCount)));
				bitBuffer = 0;
				bitCount = 0;
			}
		}

		/// <summary>
		/// Writes the low byte of b. Byte fields start on a byte boundary, so pending bits are
		/// flushed first.
		/// </summary>
		public void WriteByte(uint b)
		{
			FlushBits();
			buffer.WriteByte((byte)b);
		}

		/// <summary>
		/// Writes the low 16 bits of w, least significant byte first.
		/// </summary>
		public void WriteWord(uint w)
		{
			WriteByte(w);
			WriteByte(w >> 8);
		}

		/// <summary>
		/// Writes d as 32 bits, least significant byte first.
		/// </summary>
		public void WriteDWord(uint d)
		{
			WriteWord(d);
			WriteWord(d >> 16);
		}

		/// <summary>
		/// Writes the first length bytes of data.
		/// </summary>
		public void WriteLargeData(byte[] data, uint length)
		{
			FlushBits();
			buffer.Write(data, 0, (int)length);
		}

		/// <summary>
		/// Writes the bytes of another stream after the bytes of this one.
		/// </summary>
		public void Append(FSWFStream stream)
		{
			WriteLargeData(stream.GetBuffer(), stream.Size);
		}

		/// <summary>
		/// Writes a tag: its header, then the size bytes of body (none when body is null). The short
		/// header holds the code and a size below 63 in one word; a larger tag, and every bitmap tag
		/// (the player reads those with the long header only), gets the size in a word of its own.
		/// </summary>
		/// <param name="code">The tag code.</param>
		/// <param name="size">Size of the body in bytes.</param>
		/// <param name="body">The body, or null.</param>
		internal void WriteTag(SwfStreamMode code, uint size, FSWFStream body)
		{
			bool longHeader = size >= 0x3f;
			switch (code)
			{
				case SwfStreamMode.DefineBits:
				case SwfStreamMode.DefineBitsJPEG3:
				case SwfStreamMode.DefineBitsLossless:
				case SwfStreamMode.DefineBitsLossless2:
					longHeader = true;
					break;
			}
			if (longHeader)
			{
				WriteWord(((uint)code << 6) | 0x3f);
				WriteDWord(size);
			}
			else
			{
				WriteWord(((uint)code << 6) | size);
			}
			if (body != null)
			{
				WriteLargeData(body.GetBuffer(), size);
			}
		}

		#endregion

		#region ** Output

		/// <summary>
		/// Returns the live array behind the stream: writing into it changes the stream. Only the
		/// first Size bytes belong to the stream.
		/// </summary>
		public byte[] GetBuffer()
		{
			return buffer.GetBuffer();
		}

		/// <summary>
		/// Writes the bytes of the stream to a file, replacing the file if it exists.
		/// </summary>
		public void DumpToFile(string fileName)
		{
			using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				file.Write(GetBuffer(), 0, (int)Size);
			}
		}

		/// <summary>
		/// Writes the bytes of the stream to a memory stream, at its current position.
		/// </summary>
		public void DumpToMemory(MemoryStream memoryStream)
		{
			memoryStream.Write(GetBuffer(), 0, (int)Size);
		}

		#endregion

		#region ** Bit counts

		/// <summary>
		/// The largest absolute value of the four numbers.
		/// </summary>
		public static uint MaxNum(int a, int b, int c, int d)
		{
			long max = Math.Max(Math.Max(Math.Abs((long)a), Math.Abs((long)b)), Math.Max(Math.Abs((long)c), Math.Abs((long)d)));
			return (uint)max;
		}

		/// <summary>
		/// The fewest bits that hold number, plus one for the sign when sign is 1: 5 needs 3 bits,
		/// or 4 signed; 0 needs none, or 1 signed.
		/// </summary>
		/// <param name="number">An absolute value.</param>
		/// <param name="sign">1 for a signed field, 0 for an unsigned one.</param>
		public static uint MinBits(uint number, uint sign)
		{
			uint bits = 0;
			while (number != 0)
			{
				bits++;
				number >>= 1;
			}
			return bits + sign;
		}

		#endregion
	}

	#endregion
}
