namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionGetURL encapsulates the SWF ActionGetURL action.
	/// </summary>
	public class FActionGetURL : FActionRecord
	{
		private StringRecord url_;
		private StringRecord window_;

		/// <summary>
		/// Initializes a new FActionGetURL object.
		/// </summary>
		/// <param name="url">string encapsulating the URL of a Web page.</param>
		public FActionGetURL(string url) : this(url, null)
		{
		}

		/// <summary>
		/// Initializes a new FActionGetURL object.
		/// </summary>
		/// <param name="url">string encapsulating the URL of a Web page.</param>
		/// <param name="window">string that is the name of a Web browser window.</param>
		public FActionGetURL(string url, string window)
		{
			// Null arguments become empty strings, so both string records always exist and are
			// always written.
			if (url == null)
				url = "";
			if (window == null)
				window = "";

			url_ = new StringRecord(url, true);
			window_ = new StringRecord(window, true);
		}

		/// <summary>
		/// Stores content of an FActionGetURL object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// The strings go to a scratch stream first so their combined size is known before the
			// length word that must come before them.
			FSWFStream mem = new FSWFStream();
			url_.WriteToSWFStream(mem);
			window_.WriteToSWFStream(mem);

			stream.WriteByte(0x83);
			// The length word counts only the two strings, not the action code or the length word
			// itself.
			stream.WriteWord(mem.Size);
			stream.Append(mem);
		}
	}
}
