using System.IO;

namespace C1.C1Flash
{
	/// <summary>
	/// A component whose flash content a web page can show: it renders its movie into a stream.
	/// </summary>
	public interface IWebFlashSink
	{
		/// <summary>
		/// Renders the flash content to a memory stream.
		/// </summary>
		void RenderToStream(MemoryStream memStream);
	}
}
