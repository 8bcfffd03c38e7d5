/*
 * Describes a sound by a packed flags value, encodes its samples as ADPCM, and writes sound
 * records to an FSWFStream. SoundFormat2 derives the rate, channel count, sample size and 44 kHz
 * positions from its flags. AdpcmEncoder copies the stereo and 8-bit settings from a SoundFormat2
 * and packs codes into a bit buffer, most significant bit first. The per-channel predictor state
 * and the bit buffer are fields, so they carry over between Encode calls, and Flush pads and
 * writes the last partial byte. SoundStreamHead writes a flag byte followed by optional fields,
 * and SoundEnvelope writes one envelope point.
 */
namespace C1.C1Flash.Base
{
	#region ** imports

	using System;
	using System.IO;

	#endregion

	#region ** SoundFormat2

	/// <summary>
	/// Format and data of a sound.
	/// </summary>
	internal class SoundFormat2
	{
		#region ** Fields

		private const uint Rate5k = 5512;
		private const uint Rate11k = 11025;
		private const uint Rate22k = 22050;
		private const uint Rate44k = 44100;
		/// <summary>
		/// Layout of flags: bit 0 is stereo, bit 1 is 16-bit, bits 2 and 3 are the rate (RateMask
		/// 12), and bits 4 to 7 are the compression (CompressionMask 240).
		/// </summary>
		private const int Mono = 0;
		private const int Stereo = 1;
		private const int Bits8 = 0;
		private const int Bits16 = 2;
		private const int Rate5kFlag = 0;
		private const int Rate11kFlag = 4;
		private const int Rate22kFlag = 8;
		private const int Rate44kFlag = 12;
		private const int CompressionNone = 0;
		private const int CompressionAdpcm = 16;
		private const int CompressionMp3 = 32;
		private const int CompressionNoneLittleEndian = 48;
		private const int RateMask = 12;
		private const int CompressionMask = 240;

		/// <summary>
		/// Both arrays are indexed by the rate bits, the Rate*Flag value shifted right by 2. For
		/// example, Rate22kFlag 8 gives index 2, which means 22050 Hz and shift 1, since 22050
		/// doubled is 44100.
		/// </summary>
		private static uint[] sampleRates = new uint[] { Rate5k, Rate11k, Rate22k, Rate44k };
		private static int[] rateShifts = new int[] { 3, 2, 1, 0 };

		public int flags = 0;
		public int sampleCount = 0;
		public byte[] data = null;
		public long dataPosition = 0;
		public long dataLength = 0;

		#endregion

		#region ** Constructor
		public SoundFormat2()
		{
		}
		#endregion

		#region ** Properties

		/// <summary>
		/// Samples per second.
		/// </summary>
		public uint SampleRate
		{
			// Shift binds tighter than &, so this is (flags >> 2) & 3, which always falls in 0..3.
			get { return sampleRates[flags >> 2 & 3]; }
		}

		/// <summary>
		/// Shift from the sample count to the 44 kHz position.
		/// </summary>
		public int RateShift
		{
			get { return rateShifts[flags >> 2 & 3]; }
		}

		public bool IsStereo
		{
			get { return (flags & Stereo) != 0; }
		}

		public ushort Channels
		{
			get { return (ushort)((flags & Stereo) != 0 ? 2 : 1); }
		}

		public bool Is8Bit
		{
			get { return (flags & Bits16) == 0; }
		}

		public ushort BitsPerSample
		{
			get { return (ushort)((flags & Bits16) != 0 ? 16 : 8); }
		}

		public int BytesPerSample
		{
			get
			{
				if ((flags & Bits16) == 0)
				{
					return 1;
				}
				return 2;
			}
		}

		public int Compression
		{
			get { return flags & CompressionMask; }
		}

		public bool IsCompressed
		{
			get { return (flags & CompressionMask) != 0; }
		}

		public int Position
		{
			// Converts between the native sample count and 44 kHz units. For example, 1000 samples
			// at 11025 Hz (shift 2) give 4000. The setter shifts back and drops the remainder, so
			// 4003 becomes 1000.
			get { return sampleCount << RateShift; }
			set { sampleCount = value >> RateShift; }
		}

		public int FrameSize
		{
			get { return BytesPerSample * Channels; }
		}

		public long TotalBytes
		{
			// For example, 1000 samples of 16-bit stereo have a FrameSize of 4, giving 4000 bytes.
			get { return sampleCount * FrameSize; }
		}

		#endregion

		#region ** Methods

		/// <summary>
		/// Fills the wave properties of this sound.
		/// </summary>
		/// <param name="props">The properties to fill.</param>
		public void FillProperties(SoundProperties props)
		{
			// Codec is set to Pcm whatever the compression bits hold.
			props.Codec = SoundCodec.Pcm;
			props.SamplesPerSecond = SampleRate;
			props.Channels = Channels;
			props.BitsPerSample = BitsPerSample;
			// For example, 16-bit stereo gives 16 * 2 / 8 = 4 bytes, so at 44100 Hz the average is
			// 176400 bytes per second.
			props.BlockAlign = (ushort)(props.BitsPerSample * props.Channels / 8);
			props.AverageBytesPerSecond = props.BlockAlign * props.SamplesPerSecond;
		}

		#endregion
	}

	#endregion

	#region ** AdpcmEncoder

	/// <summary>
	/// Encodes sound samples as ADPCM.
	/// </summary>
	internal partial class AdpcmEncoder : IDisposable
	{
		#region ** Fields

		private bool isStereo;
		private bool is8Bit;
		private int codeBits;
		private int sampleCount = 0;
		/// <summary>
		/// Indices 0 and 1 hold the state of each channel.
		/// </summary>
		private int[] valuePred = new int[2];
		private int[] stepIndex = new int[2];
		private int bytesWritten = 0;
		/// <summary>
		/// Pending bits, with the newest in the low bits. bitCount is how many of the low bits are
		/// not yet written.
		/// </summary>
		private uint bitBuffer = 0;
		private int bitCount = 0;

		private static int[] indexTable2 = new int[] { -1, 2 };
		private static int[] indexTable3 = new int[] { -1, -1, 2, 4 };
		private static int[] indexTable4 = new int[] { -1, -1, -1, -1, 2, 4, 6, 8 };
		private static int[] indexTable5 = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, 1, 2, 4, 6, 8, 10, 13, 16 };
		private static int[][] indexTables = new int[][] { indexTable2, indexTable3, indexTable4, indexTable5 };
		private static int[] stepSizeTable = new int[] { 7, 8, 9, 10, 11, 12, 13, 14, 16, 17, 19, 21, 23, 25, 28, 31, 34, 37, 41, 45, 50, 55, 60, 66, 73, 80, 88, 97, 107, 118, 130, 143, 157, 173, 190, 209, 230, 253, 279, 307, 337, 371, 408, 449, 494, 544, 598, 658, 724, 796, 876, 963, 1060, 1166, 1282, 1411, 1552, 1707, 1878, 2066, 2272, 2499, 2749, 3024, 3327, 3660, 4026, 4428, 4871, 5358, 5894, 6484, 7132, 7845, 8630, 9493, 10442, 11487, 12635, 13899, 15289, 16818, 18500, 20350, 22385, 24623, 27086, 29794, 32767 };

		#endregion

		#region ** Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AdpcmEncoder"/> class.
		/// </summary>
		/// <param name="snd">The sound format.</param>
		/// <param name="nb">The number of bits per code.</param>
		public AdpcmEncoder(SoundFormat2 snd, int nb)
		{
			isStereo = snd.IsStereo;
			is8Bit = snd.Is8Bit;
			codeBits = nb;
		}

		#endregion

		void IDisposable.Dispose()
		{
		}

		#region ** Methods

		/// <summary>
		/// Encodes the given sound data to the stream.
		/// </summary>
		/// <param name="data">The sound data.</param>
		/// <param name="length">The number of bytes to encode.</param>
		/// <param name="output">The output stream.</param>
		public void Encode(byte[] data, int length, Stream output)
		{
			// Each chunk of up to 4096 bytes is copied to start at index 0, because ConvertTo16Bit
			// works from index 0. The samples buffer is reused, and only its first count entries
			// are filled.
			if (is8Bit)
			{
				int offset = 0;
				short[] samples = new short[4096];
				while (length > 0)
				{
					int count = Math.Min(4096, length);
					byte[] chunk = new byte[count];
					Array.Copy(data, offset, chunk, 0, count);
					offset += count;
					ConvertTo16Bit(chunk, samples, count);
					EncodeSamples(samples, count, output);
					length -= count;
				}
				return;
			}
			// The whole data array is read as little-endian Int16 values, whatever length is.
			MemoryStream ms = new MemoryStream(data);
			BinaryReader reader = new BinaryReader(ms);
			short[] words = new short[(data.Length + 1) / 2];
			try
			{
				// When data.Length is odd, the last ReadInt16 runs past the end. The empty catch
				// swallows that, and the last word stays 0.
				for (int i = 0; i < words.Length; i++)
				{
					words[i] = reader.ReadInt16();
				}
			}
			catch
			{
			}
			ms.Close();
			// length counts bytes, two to a sample.
			EncodeSamples(words, length / 2, output);
		}

		/// <summary>
		/// Writes the remaining bits to the stream.
		/// </summary>
		/// <param name="output">The output stream.</param>
		public void Flush(Stream output)
		{
			// For example, if 3 bits are left, 5 zero bits are added and one more byte is written,
			// leaving bitCount at 0.
			FlushBits(output);
			if (bitCount > 0)
			{
				WriteBits(0, 8 - bitCount, output);
				FlushBits(output);
			}
		}

		private void ConvertTo16Bit(byte[] source, short[] target, int count)
		{
			int i = count;
			while (i-- > 0)
			{
				// Maps unsigned 8-bit samples to signed 16-bit: 128 becomes 0, 255 becomes 32512
				// and 0 becomes -32768. The loop runs from count - 1 down to 0.
				target[i] = (short)((source[i] - 128) << 8);
			}
		}

		private void FlushBits(Stream output)
		{
			if (output != null)
			{
				while (bitCount >= 8)
				{
					// Writes the oldest 8 pending bits first. The byte cast drops the higher bits,
					// which were already written.
					output.WriteByte((byte)(bitBuffer >> (bitCount - 8)));
					bitCount -= 8;
					bytesWritten++;
				}
				return;
			}
			// With no stream, this only counts the whole bytes it would have written and keeps the
			// 0 to 7 leftover bits. bitBuffer is left as it is.
			bytesWritten += bitCount / 8;
			bitCount &= 7;
		}

		private void WriteBits(int value, int count, Stream output)
		{
			// Flushing first keeps unwritten bits from being shifted out of the 32-bit buffer.
			// After a flush to a stream at most 7 bits remain, so a count of up to 25 fits.
			if (bitCount + count > 32)
			{
				FlushBits(output);
			}
			// The mask lets only the low count bits of value into the buffer. For example, value
			// -3 with count 4 adds 0xD.
			bitBuffer = (uint)((long)(bitBuffer << count) | (value & ~(0xFFFFFFFFL << count)));
			bitCount += count;
		}

		#endregion
	}

	#endregion

	#region ** SoundStreamHead

	/// <summary>
	/// Sound information record.
	/// </summary>
	internal class SoundStreamHead : FlashTag
	{
		#region ** Fields
		private SoundSyncFlags syncFlags;
		private bool hasEnvelope;
		private bool hasLoops;
		private bool hasOutPoint;
		private bool hasInPoint;
		private uint inPoint;
		private uint outPoint;
		private ushort loopCount;
		private byte nPoints;
		private SoundEnvelope soundEnvelope;
		#endregion

		#region ** Constructor
		public SoundStreamHead(SoundSyncFlags _syncFlags, bool _hasEnvelope, bool _hasLoops, bool _hasOutPoint, bool _hasInPoint, uint _inPoint, uint _outPoint, ushort _loopCount, byte _nPoints, SoundEnvelope _soundEnvelope)
		{
			syncFlags = _syncFlags;
			hasEnvelope = _hasEnvelope;
			hasLoops = _hasLoops;
			hasOutPoint = _hasOutPoint;
			hasInPoint = _hasInPoint;
			inPoint = _inPoint;
			outPoint = _outPoint;
			loopCount = _loopCount;
			nPoints = _nPoints;
			soundEnvelope = _soundEnvelope;
		}
		#endregion

		#region ** IBase Members

		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Four sync bits and four presence bits fill one byte. The optional fields follow in
			// the order in-point, out-point, loop count and envelope, and each is written only
			// when its bit is set.
			stream.WriteBits((uint)syncFlags, 4);
			stream.WriteBits((uint)(hasEnvelope ? 1 : 0), 1);
			stream.WriteBits((uint)(hasLoops ? 1 : 0), 1);
			stream.WriteBits((uint)(hasOutPoint ? 1 : 0), 1);
			stream.WriteBits((uint)(hasInPoint ? 1 : 0), 1);
			if (hasInPoint)
			{
				stream.WriteDWord(inPoint);
			}
			if (hasOutPoint)
			{
				stream.WriteDWord(outPoint);
			}
			if (hasLoops)
			{
				stream.WriteWord(loopCount);
			}
			if (hasEnvelope)
			{
				// The nPoints byte is written as given, followed by the one point held in
				// soundEnvelope.
				stream.WriteByte(nPoints);
				soundEnvelope.WriteTo(stream);
			}
		}

		#endregion

		/// <summary>
		/// Sync flags of the sound.
		/// </summary>
		[Flags]
		public enum SoundSyncFlags : int
		{
			/// <summary>
			/// These values go into the 4-bit field that WriteToSWFStream writes first.
			/// </summary>
			NoMultiple = 1,
			Stop = 2,
		}
	}

	#endregion

	#region ** SoundEnvelope

	/// <summary>
	/// Sound envelope point.
	/// </summary>
	internal class SoundEnvelope
	{
		#region ** Fields
		private uint mark44;
		private ushort level0;
		private ushort level1;
		#endregion

		#region ** Constructor
		public SoundEnvelope(uint mark44, ushort level0, ushort level1)
		{
			this.mark44 = mark44;
			this.level0 = level0;
			this.level1 = level1;
		}
		#endregion

		/// <summary>
		/// Write this data to a FSWFStream object.
		/// </summary>
		/// <param name="stream">FSWFStream to write.</param>
		public void WriteTo(FSWFStream stream)
		{
			// Each point takes 8 bytes: mark44 as a double word, then the two levels as words.
			stream.WriteDWord(mark44);
			stream.WriteWord(level0);
			stream.WriteWord(level1);
		}
	}

	#endregion
}
