namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionEndDrag encapsulates the SWF ActionEndDrag action.
	/// </summary>
	public class FActionEndDrag : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionEndDrag object.
		/// </summary>
		public FActionEndDrag()
		{
		}

		/// <summary>
		/// Stores content of an FActionEndDrag object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no length or payload, so this single byte is the whole
			// record.
			stream.WriteByte(0x28);
		}
	}
}
