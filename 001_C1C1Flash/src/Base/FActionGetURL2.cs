namespace C1.C1Flash.Base
{
	/// <summary>
	/// FActionGetURL2 encapsulates the SWF ActionGetURL2 action.
	/// </summary>
	public class FActionGetURL2 : FActionRecord
	{
		/// <summary>
		/// Represents the values the send method parameter for the
		/// FActionGetURL2 constructor can be set to.
		/// </summary>
		public enum SendMethod
		{
			/// <summary>
			/// No data is transmitted to the target URL.
			/// </summary>
			None = 0,

			/// <summary>
			/// Variables are appended to the URL and transmitted using the HTTP GET method.
			/// </summary>
			GET = 1,

			/// <summary>
			/// Variables are transmitted in the HTTP request body using the HTTP POST method.
			/// </summary>
			POST = 2,
		}

		private bool loadTarget_;
		private bool loadVariables_;
		private SendMethod method_;

		/// <summary>
		/// Initializes a new FActionGetURL2 object.
		/// </summary>
		/// <param name="method">One of the SendMethod values specifying the method for transmitted data.</param>
		/// <param name="loadTarget">
		/// Set to true to specify that the target parameter represents a window or levelX ("_level0" or "_level123", for example). 
		/// Set to false to specify that the target parameter represents a movie clip instance label or a path.
		/// </param>
		/// <param name="loadVariables">Set to true if variables from the current movie are to be sent; otherwise, set to false.
		/// Control is returned immediately to the calling script either way.
		/// </param>
		public FActionGetURL2(SendMethod method, bool loadTarget, bool loadVariables)
		{
			method_ = method;
			loadTarget_ = loadTarget;
			loadVariables_ = loadVariables;
		}

		/// <summary>
		/// Stores content of an FActionGetURL2 object to the specified SWF stream.
		/// </summary>
		/// <param name="stream">SWF stream to write to.</param>
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// The length word is 1: the four bit fields below add up to exactly 8 bits and fill
			// one byte.
			stream.WriteByte(0x9a);
			stream.WriteWord(1);
			// The method takes two bits, which fits the SendMethod values 0 through 2.
			stream.WriteBits((uint)method_, 2);
			// Four reserved bits are written as zero to keep the two flags in the lowest bits of
			// the byte.
			stream.WriteBits(0, 4);
			// The target flag must come before the variables flag; swapping them changes how the
			// byte is read.
			stream.WriteBits((uint)(loadTarget_ ? 1 : 0), 1);
			stream.WriteBits((uint)(loadVariables_ ? 1 : 0), 1);
		}
	}
}
