using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// A font embedded in a flash movie: the outlines of the printable ASCII characters taken from
	/// a system font, with their advances, bounds and kerning pairs. Texts drawn with it look the
	/// same whatever fonts the viewer has.
	/// </summary>
	/// <remarks>
	/// Outlines and metrics are in the 1024 units of the EM square, with the baseline at 0. Only
	/// the family and the style of the font are used, not its size.
	/// </remarks>
	public class FFont : FObject
	{
		#region Fields
		/// <summary>
		/// The characters that get a glyph: ' ' to '~'; glyph i is character FirstChar + i.
		/// </summary>
		private const char FirstChar = ' ';
		private const char LastChar = '~';
		private const int EmSquare = 1024;

		private string name;
		private bool bold;
		private bool italic;
		private GlyphEntry[] glyphs;
		private ArrayList kernings = new ArrayList();
		/// <summary>
		/// Height above the baseline, depth below it and the gap between lines, in EM square units.
		/// </summary>
		internal int Ascent;
		internal int Descent;
		internal int Leading;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FFont"/> class from a system font.
		/// </summary>
		/// <param name="font">The font whose family and style give the glyphs.</param>
		public FFont(Font font)
		{
			FontFamily family = font.FontFamily;
			FontStyle style = font.Style;
			name = font.Name;
			bold = font.Bold;
			italic = font.Italic;

			float scale = (float)EmSquare / family.GetEmHeight(style);
			Ascent = (int)Math.Round(family.GetCellAscent(style) * scale);
			Descent = (int)Math.Round(family.GetCellDescent(style) * scale);
			Leading = (int)Math.Round(family.GetLineSpacing(style) * scale) - Ascent - Descent;

			int count = LastChar - FirstChar + 1;
			glyphs = new GlyphEntry[count];
			float[] widths = new float[count];
			using (Font emFont = new Font(family, EmSquare, style, GraphicsUnit.Pixel))
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bitmap))
			using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
			{
				// The typographic format measures the advance alone, with no padding; a space
				// would measure 0 without MeasureTrailingSpaces.
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				for (int i = 0; i < count; i++)
				{
					string s = ((char)(FirstChar + i)).ToString();
					widths[i] = g.MeasureString(s, emFont, PointF.Empty, format).Width;
					using (GraphicsPath path = new GraphicsPath())
					{
						// The path has its origin at the top of the line, with the baseline at
						// the ascent.
						path.AddString(s, family, (int)style, EmSquare, PointF.Empty, format);
						GlyphEntry glyph = new GlyphEntry();
						glyph.Code = (ushort)(FirstChar + i);
						glyph.Advance = (short)Math.Round(widths[i]);
						glyph.Outline = GetOutline(path, Ascent);
						RectangleF r = path.GetBounds();
						glyph.Bounds = path.PointCount == 0 ? new ShapeBounds(0, 0, 0, 0) :
							new ShapeBounds((int)Math.Floor(r.Left), (int)Math.Floor(r.Top) - Ascent, (int)Math.Ceiling(r.Right), (int)Math.Ceiling(r.Bottom) - Ascent);
						glyphs[i] = glyph;
					}
				}

				// A pair is kerned by the amount its measured width differs from the sum of the
				// two advances.
				for (int i = 0; i < count; i++)
				{
					for (int j = 0; j < count; j++)
					{
						string pair = ((char)(FirstChar + i)).ToString() + (char)(FirstChar + j);
						int adjustment = (int)Math.Round(g.MeasureString(pair, emFont, PointF.Empty, format).Width - widths[i] - widths[j]);
						if (adjustment != 0)
						{
							kernings.Add(new KerningRecord(glyphs[i].Code, glyphs[j].Code, (short)adjustment));
						}
					}
				}
			}
		}
		#endregion

		#region Method
		/// <summary>
		/// Turns a glyph path into shape records, moving the baseline to 0. Cubic curves become
		/// four quadratic ones each; closed figures get a closing edge.
		/// </summary>
		private static GlyphOutline GetOutline(GraphicsPath path, int ascent)
		{
			GlyphOutline outline = new GlyphOutline();
			if (path.PointCount == 0)
			{
				outline.AddRecord(new ShapeEnd());
				return outline;
			}
			PointF[] points = path.PathPoints;
			byte[] types = path.PathTypes;
			Point[] p = new Point[points.Length];
			for (int i = 0; i < points.Length; i++)
			{
				p[i] = new Point((int)Math.Round(points[i].X), (int)Math.Round(points[i].Y) - ascent);
			}

			Point current = Point.Empty;
			Point start = Point.Empty;
			bool first = true;
			for (int i = 0; i < p.Length; i++)
			{
				switch ((PathPointType)types[i] & PathPointType.PathTypeMask)
				{
					case PathPointType.Start:
						// The first move also picks fill style 1 for the left side, as glyphs
						// want.
						outline.AddRecord(new PathMove(false, false, false, first, true, p[i].X, p[i].Y, 0, 1, 0, null, null));
						first = false;
						start = current = p[i];
						break;
					case PathPointType.Line:
						if (p[i] != current)
						{
							outline.AddRecord(new LineEdge(p[i].X - current.X, p[i].Y - current.Y));
						}
						current = p[i];
						break;
					case PathPointType.Bezier:
						Point[] q = FBeziers.SplitCubicToQuadratics(new Point[] { current, p[i], p[i + 1], p[i + 2] });
						for (int k = 1; k < q.Length; k += 2)
						{
							if (q[k] != q[k - 1] || q[k + 1] != q[k])
							{
								outline.AddRecord(new CurveEdge(q[k].X - q[k - 1].X, q[k].Y - q[k - 1].Y, q[k + 1].X - q[k].X, q[k + 1].Y - q[k].Y));
							}
						}
						current = p[i + 2];
						i += 2;
						break;
				}
				if (((PathPointType)types[i] & PathPointType.CloseSubpath) != 0 && current != start)
				{
					outline.AddRecord(new LineEdge(start.X - current.X, start.Y - current.Y));
					current = start;
				}
			}
			outline.AddRecord(new ShapeEnd());
			return outline;
		}

		/// <summary>
		/// Returns the glyph index of a character, or -1 when the font has no glyph for it.
		/// </summary>
		internal int GetGlyphIndexFromAscii(char ch)
		{
			if (ch < FirstChar || ch > LastChar)
			{
				return -1;
			}
			return ch - FirstChar;
		}

		/// <summary>
		/// Returns the advance of a glyph in EM square units, which are twips at the text
		/// height of 1024.
		/// </summary>
		internal int GetAdvance(int index)
		{
			return glyphs[index].Advance;
		}

		/// <summary>
		/// Writes the font definition (DefineFont2) once per movie. A font is never placed: the
		/// texts drawn with it refer to its id.
		/// </summary>
		internal override void Draw(ShapeCollection w, C1FlashMovie movie)
		{
			if (!IsDefinedIn(movie))
			{
				DefineFont2Tag tag = new DefineFont2Tag(name, FontEncodeType.ANSI, italic, bold, (short)Ascent, (short)Descent, (short)Leading);
				AssignShapeID(tag.ID);
				foreach (GlyphEntry glyph in glyphs)
				{
					tag.AddGlyph(glyph.Outline, glyph.Code, glyph.Advance, glyph.Bounds);
				}
				foreach (KerningRecord kerning in kernings)
				{
					tag.AddKerningRecord(kerning);
				}
				w.Add(tag);
			}
		}
		#endregion
	}
}
