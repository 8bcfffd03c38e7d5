namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionSetTarget encapsulates the SWF ActionSetTarget action.
	/// </summary>
	public class FActionSetTarget : FActionRecord
	{
		private StringRecord targetName_;

		/// <summary>
		/// Initializes a new FActionSetTarget object.
		/// </summary>
		/// <param name="targetName">string that is the target instance path name.</param>
		public FActionSetTarget(string targetName)
		{
			// The string record is built once here and reused on every write.
			targetName_ = new StringRecord(targetName, true);
		}

		/// <summary>
		/// Stores content of an FActionSetTarget object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// The length word counts the target name's bytes and its closing zero.
			stream.WriteByte(0x8b);
			stream.WriteWord((uint)targetName_.Length + 1);
			targetName_.WriteToSWFStream(stream);
		}
	}
}
