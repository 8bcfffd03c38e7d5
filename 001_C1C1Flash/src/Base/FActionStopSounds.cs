namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionStopSounds encapsulates the SWF ActionStopSounds action.
	/// </summary>
	public class FActionStopSounds : FActionRecord
	{
		/// <summary>
		/// Initializes a new FActionStopSounds object.
		/// </summary>
		public FActionStopSounds()
		{
		}

		/// <summary>
		/// Stores content of an FActionStopSounds object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Action codes below 0x80 carry no payload, so no length word follows this byte.
			stream.WriteByte(0x09);
		}
	}
}
