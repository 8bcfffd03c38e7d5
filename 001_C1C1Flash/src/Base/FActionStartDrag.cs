namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionStartDrag encapsulates the SWF ActionStartDrag action.
	/// </summary>
	public class FActionStartDrag : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionStartDrag object.
		/// </summary>
		public FActionStartDrag()
		{
		}

		/// <summary>
		/// Stores content of an FActionStartDrag object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no payload, so no length word follows this byte.
			stream.WriteByte(0x27);
		}
	}
}
