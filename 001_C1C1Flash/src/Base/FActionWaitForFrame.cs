namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionWaitForFrame encapsulates the SWF ActionWaitForFrame action.
	/// </summary>
	public class FActionWaitForFrame : FActionRecord
	{
		private ushort frameIndex_;
		private ushort skipCount_;

		/// <summary>
		/// Initializes a new FActionWaitForFrame object.
		/// </summary>
		/// <param name="frameIndex">Zero-based index of the frame to wait for.</param>
		/// <param name="skipCount">Number of actions to skip if the frame is not loaded.</param>
		public FActionWaitForFrame(ushort frameIndex, ushort skipCount)
		{
			frameIndex_ = frameIndex;
			skipCount_ = skipCount;
		}

		/// <summary>
		/// Stores content of an FActionWaitForFrame object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			stream.WriteByte(0x8a);
			// The length of 3 covers the 2-byte frame index plus the 1-byte skip count; the byte
			// order after it must match that length.
			stream.WriteWord(3);		// sp of data
			stream.WriteWord(frameIndex_);
			// The skip count field is one byte wide, so values above 255 do not fit it.
			stream.WriteByte(skipCount_);
		}
	}
}
