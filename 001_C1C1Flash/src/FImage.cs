using System.Drawing;

namespace C1.C1Flash
{
	/// <summary>
	/// An image: a rectangle without a line, filled with a picture stretched over it.
	/// </summary>
	public class FImage : FRectangle
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FImage"/> class. The image is embedded at
		/// once, so it may be disposed afterwards.
		/// </summary>
		/// <param name="rect">The bounds of the image in twips.</param>
		/// <param name="image">The picture; bitmaps are embedded lossless, other images as JPEG.</param>
		public FImage(Rectangle rect, Image image):base(rect)
		{
			LineWidth = 0;
			FillImage(image);
		}
		#endregion
	}
}
