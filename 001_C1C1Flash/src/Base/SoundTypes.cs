namespace C1.C1Flash.Base
{
	#region ** SoundChannelMode

	/// <summary>
	/// Channels of a sound, written as the one-bit sound type.
	/// </summary>
	internal enum SoundChannelMode
	{
		Mono = 0,
		Stereo = 1,
	}

	#endregion

	#region ** SoundCodec

	/// <summary>
	/// Wave format tags.
	/// </summary>
	internal enum SoundCodec
	{
		Pcm = 1,
	}

	#endregion

	#region ** SoundHeader

	/// <summary>
	/// Format and data of a sound character (DefineSound).
	/// </summary>
	internal class SoundHeader
	{
		/// <summary>
		/// Sound format, 4 bits: 0 uncompressed, 1 ADPCM, 2 MP3, 3 uncompressed little-endian.
		/// </summary>
		public int Format;
		/// <summary>
		/// Sample rate, 2 bits: 0 5.5 kHz, 1 11 kHz, 2 22 kHz, 3 44 kHz.
		/// </summary>
		public int Rate;
		/// <summary>
		/// Sample size, 1 bit: 0 8 bits, 1 16 bits.
		/// </summary>
		public int SampleSize;
		public SoundChannelMode Channels;
		/// <summary>
		/// Number of samples (per channel).
		/// </summary>
		public int SampleCount;
		public byte[] Data;
		/// <summary>
		/// Number of bytes of Data that belong to the sound.
		/// </summary>
		public int DataLength;
	}

	#endregion

	#region ** SoundProperties

	/// <summary>
	/// Wave properties of a sound (the fields of a WAVEFORMATEX).
	/// </summary>
	internal class SoundProperties
	{
		public SoundCodec Codec;
		public uint SamplesPerSecond;
		public ushort Channels;
		public ushort BitsPerSample;
		public ushort BlockAlign;
		public uint AverageBytesPerSecond;
	}

	#endregion
}
