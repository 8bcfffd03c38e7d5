using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// A page text of the slide (header, footer or page number), drawn as the slide draws it: in
	/// its font and color, from the top left of its box.
	/// </summary>
	internal class UIText : UIElement
	{
		private bool autoSize = false;

		internal UIText(Rectangle rc, string text) : base(rc, text)
		{
		}

		#region properties
		/// <summary>
		/// When set, the size follows the text: it is measured again on every change of text or font.
		/// </summary>
		[DefaultValue(false)]
		public bool AutoSize
		{
			get { return autoSize; }
			set { autoSize = value; FitText(); }
		}

		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; FitText(); }
		}

		public override Font Font
		{
			get { return base.Font; }
			set { base.Font = value; FitText(); }
		}

		protected override Size DefaultSize
		{
			get { return MeasureText(); }
		}
		#endregion

		#region methods
		private Size MeasureText()
		{
			// No text to measure keeps the current size.
			if (Text == null || Text.Length == 0)
				return Size;
			using (Bitmap bm = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bm))
			{
				return Size.Ceiling(g.MeasureString(Text, Font, PointF.Empty, StringFormat.GenericDefault));
			}
		}

		private void FitText()
		{
			if (autoSize)
				Size = MeasureText();
		}

		internal override void Draw(Graphics g, Rectangle rc)
		{
			if (Text == null)
				return;
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				g.DrawString(Text, Font, brush, rc, StringFormat.GenericDefault);
			}
		}
		#endregion
	}
}
