namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionStop encapsulates the SWF ActionStop action.
	/// </summary>
	public class FActionStop : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionStop object.
		/// </summary>
		public FActionStop()
		{
		}

		/// <summary>
		/// Stores content of an FActionStop object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 have no length field, so this byte is the whole record.
			stream.WriteByte(0x07);
		}
	}
}
