namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionGotoFrame encapsulates the SWF ActionGotoFrame action.
	/// </summary>
	public class FActionGotoFrame : FActionRecord
	{
		private ushort frameIndex_;

		/// <summary>
		/// Initializes a new FActionGotoFrame object.
		/// </summary>
		/// <param name="frameIndex">Zero-based index of the frame.</param>
		public FActionGotoFrame(ushort frameIndex)
		{
			frameIndex_ = frameIndex;
		}

		/// <summary>
		/// Stores content of an FActionGotoFrame object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			stream.WriteByte(0x81);
			// The payload is one 16-bit frame index, so its length is always 2 bytes; for example,
			// frame 5 is written as 81 02 00 05 00.
			stream.WriteWord(2);		// sp of data
			stream.WriteWord(frameIndex_);
		}

	}
}
