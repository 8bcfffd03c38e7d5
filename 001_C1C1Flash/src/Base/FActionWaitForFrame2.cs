namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionWaitForFrame2 encapsulates the SWF ActionWaitForFrame2 action.
	/// </summary>
	public class FActionWaitForFrame2 : FActionRecord
	{
		private ushort skipCount_;

		/// <summary>
		/// Initializes a new FActionWaitForFrame2 object.
		/// </summary>
		/// <param name="skipCount">Number of actions to skip if the frame is not loaded.</param>
		public FActionWaitForFrame2(ushort skipCount)
		{
			skipCount_ = skipCount;
		}

		/// <summary>
		/// Stores content of an FActionWaitForFrame2 object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			stream.WriteByte(0x8d);
			// The length of 1 covers only the skip count byte that follows.
			stream.WriteWord(1);		// sp of data
			// This form carries no frame index, only the skip count.
			stream.WriteByte(skipCount_);
		}
	}
}
