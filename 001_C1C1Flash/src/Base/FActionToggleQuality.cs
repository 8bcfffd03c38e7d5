namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionToggleQuality encapsulates the SWF ActionToggleQuality action.
	/// </summary>
	public class FActionToggleQuality : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionToggleQuality object.
		/// </summary>
		public FActionToggleQuality()
		{
		}

		/// <summary>
		/// Stores content of an FActionToggleQuality object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no payload, so this single byte is the complete
			// record.
			stream.WriteByte(0x08);
		}
	}
}
