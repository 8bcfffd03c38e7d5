namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionPrevFrame encapsulates the SWF ActionPrevFrame action.
	/// </summary>
	public class FActionPrevFrame : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionPrevFrame object.
		/// </summary>
		public FActionPrevFrame()
		{
		}

		/// <summary>
		/// Stores content of an FActionPrevFrame object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no payload, so no length word follows this byte.
			stream.WriteByte(0x05);
		}
	}
}
