namespace C1.C1Flash.Base
{
	#region ** imports

	using System;
	using System.IO;

	#endregion

	#region ** AdpcmEncoder

	internal partial class AdpcmEncoder
	{
		#region ** Methods

		/// <summary>
		/// Encodes count sample values (left and right alternating for stereo) as SWF ADPCM. The
		/// stream starts with the 2-bit code size; every 4096 samples a packet starts with the
		/// first sample of each channel as it is (16 bits) and its 6-bit step index, and each
		/// other sample becomes one code of codeBits bits per channel. Flush writes the last bits.
		/// </summary>
		/// <param name="samples">The 16-bit samples.</param>
		/// <param name="count">The number of values of samples to encode.</param>
		/// <param name="output">The output stream.</param>
		public void EncodeSamples(short[] samples, int count, Stream output)
		{
			int channels = isStereo ? 2 : 1;
			int[] indexTable = indexTables[codeBits - 2];
			int signMask = 1 << (codeBits - 1);

			if (sampleCount == 0)
			{
				WriteBits(codeBits - 2, 2, output);
			}
			for (int i = 0; i + channels <= count; i += channels)
			{
				for (int c = 0; c < channels; c++)
				{
					int sample = samples[i + c];
					if ((sampleCount & 0xfff) == 0)
					{
						// Start with the first step that covers the move to the next sample; the
						// index field has 6 bits.
						int next = i + channels + c < count ? samples[i + channels + c] : sample;
						int diff = Math.Abs(next - sample);
						int index = 0;
						while (index < 63 && stepSizeTable[index] < diff)
						{
							index++;
						}
						valuePred[c] = sample;
						stepIndex[c] = index;
						WriteBits(sample, 16, output);
						WriteBits(index, 6, output);
					}
					else
					{
						WriteBits(EncodeSample(sample, c, indexTable, signMask), codeBits, output);
					}
				}
				sampleCount++;
			}
		}

		/// <summary>
		/// One ADPCM code: the sign bit and the difference to the predicted value in steps, the
		/// step halving for each lower bit. The predictor then moves as the decoder's does.
		/// </summary>
		private int EncodeSample(int sample, int channel, int[] indexTable, int signMask)
		{
			int step = stepSizeTable[stepIndex[channel]];
			int diff = sample - valuePred[channel];
			int sign = 0;
			if (diff < 0)
			{
				sign = signMask;
				diff = -diff;
			}

			int delta = 0;
			int vpdiff = step >> (codeBits - 1);
			for (int bit = signMask >> 1; bit != 0; bit >>= 1)
			{
				if (diff >= step)
				{
					delta |= bit;
					diff -= step;
					vpdiff += step;
				}
				step >>= 1;
			}

			int pred = sign != 0 ? valuePred[channel] - vpdiff : valuePred[channel] + vpdiff;
			valuePred[channel] = Math.Max(-32768, Math.Min(32767, pred));
			stepIndex[channel] = Math.Max(0, Math.Min(stepSizeTable.Length - 1, stepIndex[channel] + indexTable[delta]));
			return delta | sign;
		}

		#endregion
	}

	#endregion
}
