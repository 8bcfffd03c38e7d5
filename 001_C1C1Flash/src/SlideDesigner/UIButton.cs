using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// A navigation button of the "System" style: a 3D button face with its caption, as the slide
	/// draws it when it has no button images.
	/// </summary>
	internal class UIButton : UIElement
	{
		internal UIButton(Rectangle rc, string text) : base(rc, text)
		{
		}

		/// <summary>
		/// The size the designer gives a button without an image.
		/// </summary>
		protected override Size DefaultSize
		{
			get { return new Size(62, 23); }
		}

		internal override void Draw(Graphics g, Rectangle rc)
		{
			ControlPaint.DrawButton(g, rc, ButtonState.Normal);
			rc.Inflate(-2, -2);

			// ContentAlignment keeps its columns in the bits 0x111 (left), 0x222 (center) and 0x444
			// (right), and its rows in 0x007 (top), 0x070 (middle) and 0x700 (bottom).
			int align = (int)TextAlign;
			StringFormat format = new StringFormat(StringFormat.GenericDefault);
			format.Alignment = ((align & 0x111) != 0) ? StringAlignment.Near : ((align & 0x444) != 0) ? StringAlignment.Far : StringAlignment.Center;
			format.LineAlignment = ((align & 0x007) != 0) ? StringAlignment.Near : ((align & 0x700) != 0) ? StringAlignment.Far : StringAlignment.Center;
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				g.DrawString(Text, Font, brush, rc, format);
			}
			format.Dispose();
		}
	}
}
