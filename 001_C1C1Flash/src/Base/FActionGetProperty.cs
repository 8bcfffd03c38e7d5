namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionGetProperty encapsulates the SWF ActionGetProperty action.
	/// </summary>
	public class FActionGetProperty : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionGetProperty object.
		/// </summary>
		public FActionGetProperty()
		{
		}

		/// <summary>
		/// Stores content of an FActionGetProperty object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// A single byte with no length field, because action codes below 0x80 never carry a
			// payload.
			stream.WriteByte(0x22);
		}
	}
}
