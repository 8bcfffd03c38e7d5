namespace C1.C1Flash
{
	#region ** imports

	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using C1.C1Flash.Base;
	using C1.Util.Localization;

	#endregion

	#region ** FText

	/// <summary>
	/// Represents a Text of the Flash movie.
	/// </summary>
	public class FText : FShape
	{
		#region ** Fields
		/// <summary>
		/// Never null: the constructor and the Font setter both reject null.
		/// </summary>
		private FFont _font;
		private string _text;
		#endregion

		#region ** Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FText"/> class.
		/// </summary>
		/// <param name="text">The text to display.</param>
		/// <param name="font">The font of the text.</param>
		public FText(string text, FFont font) : base(0, 0, 0, 0)
		{
			// Null text is stored as an empty string so Draw can loop without a null
			// check. A null font throws instead.
			if (text == null)
			{
				text = string.Empty;
			}
			if (font == null)
			{
				throw new ArgumentNullException();
			}
			_text = text;
			_font = font;
			ResetBound();
		}
		#endregion

		#region ** public properties
		
		/// <summary>
		/// Gets or sets Text to be displayed.
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				if(value == null)
				{
					value = string.Empty;
				}
				// Assigning equal text leaves isDefined alone, so the text tag is not written
				// again.
				if (value != _text)
				{
					_text = value;
					ResetBound();
					isDefined = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets font for the text to display.
		/// </summary>
		public FFont Font
		{
			get
			{
				return _font;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				// Any assignment forces a redefinition, even when the same font is set again.
				_font = value;
				ResetBound();
				isDefined = false;
			}
		}

		#endregion

		#region ** internal methods

		internal override void Draw(ShapeCollection f, C1FlashMovie m)
		{
			// The font goes first because the text record below refers to _font.ID.
			_font.Draw(f, m);					// define font first.

			// Define text
			if (!IsDefinedIn(m))
			{
				TextTag dsn = new TextTag(Geometry, new MatrixRecord());
				// Marks the text as defined in this movie, so later frames skip this block.
				AssignShapeID(dsn.ID);

				dsn.AddRecord(new TextRecord(true, true, false, false, this._font.ID, 1024, new SwfColor(this.SolidFillColor), 0, 0));

				GlyphList gl = new GlyphList();
				for(int i=0;i<_text.Length;i++)
				{
					char ch = _text[i];
					int glyphindex = this._font.GetGlyphIndexFromAscii(ch);
					// Characters with no glyph in the font give a negative index and are dropped.
					// The glyph list can then be shorter than the text.
					if(glyphindex >= 0)
					{
						gl.AddGlyph((ushort)glyphindex,(ushort)this._font.GetAdvance(glyphindex));
					}
				}
				dsn.AddRecord(gl);

				f.Add(dsn);
				isDefined = true;
			}

			// The placement carries the transform and the opacity, whether or not the text tag
			// was written in this call.
			if (b2Export == false)
				WritePlacement(f, m);
		}

		/// <summary>
		/// The bounds of the text drawn at a height of 1024 twips from the origin on its
		/// baseline: from the font's ascent above it to its descent below, as wide as the sum of
		/// the advances.
		/// </summary>
		private void ResetBound()
		{
			int width = 0;
			foreach (char ch in _text)
			{
				int glyphindex = _font.GetGlyphIndexFromAscii(ch);
				if (glyphindex >= 0)
				{
					width += _font.GetAdvance(glyphindex);
				}
			}
			Geometry = new ShapeBounds(0, -_font.Ascent, width, _font.Descent);
		}
		#endregion
	}

	#endregion
}
