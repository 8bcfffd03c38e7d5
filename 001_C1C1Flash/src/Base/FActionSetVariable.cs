namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionSetVariable encapsulates the SWF ActionSetVariable action.
	/// </summary>
	public class FActionSetVariable : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionSetVariable object.
		/// </summary>
		public FActionSetVariable()
		{
		}

		/// <summary>
		/// Stores content of an FActionSetVariable object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no payload, so no length word follows this byte.
			stream.WriteByte(0x1d);
		}
	}
}
