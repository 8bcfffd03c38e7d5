namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionSetProperty encapsulates the SWF ActionSetProperty action.
	/// </summary>
	public class FActionSetProperty : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionSetProperty object.
		/// </summary>
		public FActionSetProperty()
		{
		}

		/// <summary>
		/// Stores content of an FActionSetProperty object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no payload, so no length word follows this byte.
			stream.WriteByte(0x23);
		}
	}
}
