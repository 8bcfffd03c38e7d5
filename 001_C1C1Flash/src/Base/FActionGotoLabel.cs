namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionGotoLabel encapsulates the SWF ActionGotoLabel action.
	/// </summary>
	public class FActionGotoLabel : FActionRecord
	{
		private StringRecord label_;

		/// <summary>
		/// Initializes a new FActionGotoLabel object.
		/// </summary>
		/// <param name="label">string that is the name of the frame.</param>
		public FActionGotoLabel(string label)
		{
			// The string record is built once here and reused on every write.
			label_ = new StringRecord(label, true);
		}

		/// <summary>
		/// Stores content of an FActionGotoLabel object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// The length word counts the label's bytes and its closing zero.
			stream.WriteByte(0x8c);
			stream.WriteWord((uint)label_.Length + 1);
			label_.WriteToSWFStream(stream);
		}
	}
}
