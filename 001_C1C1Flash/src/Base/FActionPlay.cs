namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionPlay encapsulates the SWF ActionPlay action.
	/// </summary>
	public class FActionPlay : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionPlay object.
		/// </summary>
		public FActionPlay()
		{
		}

		/// <summary>
		/// Stores content of an FActionPlay object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 have no length field, so this byte is the whole record.
			stream.WriteByte(0x06);
		}
	}
}
