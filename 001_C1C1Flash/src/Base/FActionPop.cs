namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionPop encapsulates the SWF ActionPop action.
	/// </summary>
	public class FActionPop : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionPop object.
		/// </summary>
		public FActionPop()
		{
		}

		/// <summary>
		/// Stores content of an FActionPop object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// A single byte with no length field, because action codes below 0x80 never carry
			// data.
			stream.WriteByte(0x17);
		}
	}
}
