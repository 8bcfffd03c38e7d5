using System;
using System.Drawing;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// A navigation button drawn with the image of its button style, stretched to its size.
	/// </summary>
	internal class UIImage : UIElement
	{
		private Image image;

		internal UIImage(Rectangle rc, Image image) : base(rc, null)
		{
			this.image = image;
		}

		/// <summary>
		/// The natural size of the image.
		/// </summary>
		protected override Size DefaultSize
		{
			get { return image.Size; }
		}

		internal override void Draw(Graphics g, Rectangle rc)
		{
			g.DrawImage(image, rc);
		}
	}
}
