using System;
using System.Drawing;

using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// A text field drawn by the player with a device font: the system font of the same name on the
	/// viewer's machine, so no glyphs are embedded.
	/// </summary>
	public class FEditText : FObject
	{
		#region Fields
		private string text;
		private string fontName;
		private bool bold;
		private bool italic;
		/// <summary>
		/// Height of the em in twips.
		/// </summary>
		private ushort fontHeight;
		private Color color;
		private ShapeBounds bounds;
		private bool readOnly;
		private bool wordWrap;
		/// <summary>
		/// 0 left, 1 right, 2 center.
		/// </summary>
		private byte alignment;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FEditText"/> class.
		/// </summary>
		/// <param name="text">The text; line breaks start new lines.</param>
		/// <param name="font">The font; its name, style and size are used.</param>
		/// <param name="color">The colour of the text.</param>
		/// <param name="bounds">The box of the field in twips.</param>
		/// <param name="readOnly">True when the viewer may not edit the text.</param>
		/// <param name="format">Alignment and wrapping; null for left aligned, wrapped text.</param>
		internal FEditText(string text, Font font, Color color, Rectangle bounds, bool readOnly, StringFormat format)
		{
			this.text = text == null ? string.Empty : text;
			fontName = font.Name;
			bold = font.Bold;
			italic = font.Italic;
			// The movie has 20 twips a pixel and the screen 96 pixels an inch.
			fontHeight = (ushort)Math.Round(font.SizeInPoints * 96f / 72f * Constants.TWIPS);
			this.color = color;
			this.bounds = new ShapeBounds(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
			this.readOnly = readOnly;
			wordWrap = format == null || (format.FormatFlags & StringFormatFlags.NoWrap) == 0;
			if (format != null && format.Alignment == StringAlignment.Far)
			{
				alignment = 1;
			}
			else if (format != null && format.Alignment == StringAlignment.Center)
			{
				alignment = 2;
			}
		}
		#endregion

		#region Method
		internal override void Draw(ShapeCollection w, C1FlashMovie movie)
		{
			if (!IsDefinedIn(movie))
			{
				// The device font is a font definition with the name and no glyphs.
				DefineFont2Tag font = new DefineFont2Tag(fontName, FontEncodeType.ANSI, italic, bold);
				w.Add(font);

				bool multiline = wordWrap || text.IndexOf('\n') >= 0;
				DefineEditTextTag field = new DefineEditTextTag(bounds,
					false,			// autoSize
					true,			// hasFont
					false,			// hasMaxLength
					true,			// hasTextColor
					readOnly,
					false,			// password
					multiline,
					wordWrap,
					true,			// hasText
					false,			// html
					false,			// useOutlines: the device font draws the text
					false,			// border
					false,			// noSelect
					true,			// hasLayout: the alignment
					font.ID,
					fontHeight,
					new SwfColor(color),
					0,
					alignment,
					0, 0, 0, 0,
					new StringRecord(string.Empty),
					new StringRecord(text));
				AssignShapeID(field.ID);
				w.Add(field);
			}
			if (b2Export == false)
				WritePlacement(w, movie);
		}
		#endregion
	}
}
