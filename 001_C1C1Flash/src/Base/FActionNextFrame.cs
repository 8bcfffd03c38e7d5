namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionNextFrame encapsulates the SWF ActionNextFrame action.
	/// </summary>
	public class FActionNextFrame : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionNextFrame object.
		/// </summary>
		public FActionNextFrame()
		{
		}

		/// <summary>
		/// Stores content of an FActionNextFrame object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no payload, so no length word follows this byte.
			stream.WriteByte(0x04);
		}
	}
}
