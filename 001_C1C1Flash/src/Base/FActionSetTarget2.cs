namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionSetTarget2 encapsulates the SWF ActionSetTarget2 action.
	/// </summary>
	public class FActionSetTarget2 : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionSetTarget2 object.
		/// </summary>
		public FActionSetTarget2()
		{
		}

		/// <summary>
		/// Stores content of an FActionSetTarget2 object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no payload, so no length word follows this byte.
			stream.WriteByte(0x20);
		}
	}
}
