namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionGotoFrame2 encapsulates the SWF ActionGotoFrame2 action.
	/// </summary>
	public class FActionGotoFrame2 : FActionRecord
	{
		private bool play_;

		/// <summary>
		/// Initializes a new FActionGotoFrame2 object.
		/// </summary>
		/// <param name="play">
		/// Set to true to specifies that the timeline proceeds from the new frame.
		/// Set to false to specifies that the movie stops at the new frame.
		/// </param>
		public FActionGotoFrame2(bool play)
		{
			play_ = play;
		}

		/// <summary>
		/// Stores content of an FActionGotoFrame2 object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// The payload is a single flag byte, which is why the length below is fixed at 1.
			stream.WriteByte(0x9f);
			stream.WriteWord(1);
			// 1 means play from the new frame and 0 means stop there.
			stream.WriteByte((byte)(play_ ? 1 : 0));
		}
	}
}
