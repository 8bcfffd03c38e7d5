namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionGetVariable encapsulates the SWF ActionGetVariable action.
	/// </summary>
	public class FActionGetVariable : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionGetVariable object.
		/// </summary>
		public FActionGetVariable()
		{
		}

		/// <summary>
		/// Stores content of an FActionGetVariable object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no payload, so no length word follows this byte.
			stream.WriteByte(0x1c);
		}
	}
}
