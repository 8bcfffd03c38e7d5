namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionRecord is the base class for all SWF action records.
	/// </summary>
	public abstract class FActionRecord : SwfElement
	{
		/// <summary>
		/// Initializes a new FActionRecord object.
		/// </summary>
		public FActionRecord()
		{
		}

		/// <summary>
		/// Stores content of an action record to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public virtual void WriteToSWFStream(FSWFStream stream)
		{
		}
	}
}
