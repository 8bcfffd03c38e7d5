namespace C1.C1Flash.Base
{
	#region ** imports

	using System;
	using System.Collections;
	using System.Drawing;

	#endregion

	#region ** ShapeBounds

	/// <summary>
	/// A rectangle in twips, written as a SWF RECT: the bounds of a shape, a glyph or a text.
	/// </summary>
	internal class ShapeBounds
	{
		internal int xMin;
		internal int xMax;
		internal int yMin;
		internal int yMax;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShapeBounds"/> class from its edges.
		/// </summary>
		public ShapeBounds(int left, int top, int right, int bottom)
		{
			xMin = left;
			yMin = top;
			xMax = right;
			yMax = bottom;
		}

		public int Width
		{
			get { return xMax - xMin; }
		}

		public int Height
		{
			get { return yMax - yMin; }
		}

		public Rectangle ToRect()
		{
			return Rectangle.FromLTRB(xMin, yMin, xMax, yMax);
		}

		/// <summary>
		/// A 5-bit field count, then the four edges as signed fields of that many bits, in the
		/// order xMin, xMax, yMin, yMax; the record ends on a byte boundary.
		/// </summary>
		public void WriteToSWFStream(FSWFStream stream)
		{
			uint nbits = FSWFStream.MinBits(FSWFStream.MaxNum(xMin, xMax, yMin, yMax), 1);
			stream.WriteBits(nbits, 5);
			stream.WriteBits((uint)xMin, nbits);
			stream.WriteBits((uint)xMax, nbits);
			stream.WriteBits((uint)yMin, nbits);
			stream.WriteBits((uint)yMax, nbits);
			stream.FlushBits();
		}
	}

	#endregion

	#region ** ShapeData

	/// <summary>
	/// The body of a DefineShape tag (SHAPEWITHSTYLE): the fill and line style arrays, then the
	/// shape records. Style ids handed out by AddFillStyle and AddLineStyle start at 1; 0 means
	/// no style.
	/// </summary>
	internal class ShapeData
	{
		/// <summary>
		/// True for DefineShape3, whose style colours carry alpha.
		/// </summary>
		internal bool hasAlpha;
		private ArrayList fillStyles = new ArrayList();
		private ArrayList lineWidths = new ArrayList();
		private ArrayList lineColors = new ArrayList();
		private ArrayList records = new ArrayList();

		public void AddRecord(ShapeRecord record)
		{
			records.Add(record);
		}

		public int AddFillStyle(ShapeFill fill)
		{
			fillStyles.Add(fill);
			return fillStyles.Count;
		}

		/// <param name="width">The width in twips.</param>
		/// <param name="color">The colour.</param>
		public int AddLineStyle(int width, SwfColor color)
		{
			lineWidths.Add(width);
			lineColors.Add(color);
			return lineWidths.Count;
		}

		public void WriteToSWFStream(FSWFStream stream)
		{
			// A count of 255 or more is written as 0xFF followed by the count in a word.
			WriteCount(stream, fillStyles.Count);
			foreach (ShapeFill fill in fillStyles)
			{
				fill.WriteToSWFStream(stream, hasAlpha);
			}

			WriteCount(stream, lineWidths.Count);
			for (int i = 0; i < lineWidths.Count; i++)
			{
				SwfColor color = (SwfColor)lineColors[i];
				color.hasAlpha = hasAlpha;
				stream.WriteWord((uint)(int)lineWidths[i]);
				color.WriteToSWFStream(stream);
			}

			// The style ids in the records take just enough bits for the largest id.
			ShapeRecord.WriteRecords(stream, records, FSWFStream.MinBits((uint)fillStyles.Count, 0), FSWFStream.MinBits((uint)lineWidths.Count, 0));
		}

		private static void WriteCount(FSWFStream stream, int count)
		{
			if (count < 0xff)
			{
				stream.WriteByte((uint)count);
			}
			else
			{
				stream.WriteByte(0xff);
				stream.WriteWord((uint)count);
			}
		}
	}

	#endregion

	#region ** shape records

	/// <summary>
	/// A record of a shape outline: a style change or move, a straight or curved edge, or the end.
	/// Edges hold deltas from the current point; moves hold positions.
	/// </summary>
	internal abstract class ShapeRecord
	{
		/// <summary>
		/// Writes the record; the style ids of a style change take fillBits and lineBits bits.
		/// </summary>
		internal abstract void WriteToSWFStream(FSWFStream stream, uint fillBits, uint lineBits);

		/// <summary>
		/// Writes NumFillBits and NumLineBits, then the records, which end with a ShapeEnd, then
		/// pads to a byte boundary.
		/// </summary>
		internal static void WriteRecords(FSWFStream stream, ArrayList records, uint fillBits, uint lineBits)
		{
			stream.WriteBits(fillBits, 4);
			stream.WriteBits(lineBits, 4);
			foreach (ShapeRecord record in records)
			{
				record.WriteToSWFStream(stream, fillBits, lineBits);
			}
			stream.FlushBits();
		}

		/// <summary>
		/// Bits of an edge field: the signed size of the largest delta, at least 2, since the
		/// record stores the count less 2 in 4 bits.
		/// </summary>
		internal static uint EdgeBits(int a, int b, int c, int d)
		{
			return Math.Max(2, FSWFStream.MinBits(FSWFStream.MaxNum(a, b, c, d), 1));
		}
	}

	/// <summary>
	/// A style change record: picks the fill and line styles for the edges after it and/or moves
	/// the pen to a position. The flags come in the order of the record's bits.
	/// </summary>
	internal class PathMove : ShapeRecord
	{
		private bool newStyles;
		private bool lineStyle;
		private bool fillStyle1;
		private bool fillStyle0;
		private bool moveTo;
		private int x;
		private int y;
		private uint fill1;
		private uint fill0;
		private uint line;

		/// <param name="newStyles">Starts new style arrays; always false, as no shape needs more styles.</param>
		/// <param name="lineStyle">Writes the line style id.</param>
		/// <param name="fillStyle1">Writes the fill on the right of the edges (the inside of a clockwise outline).</param>
		/// <param name="fillStyle0">Writes the fill on the left of the edges.</param>
		/// <param name="moveTo">Moves the pen to x, y.</param>
		/// <param name="x">The position in twips.</param>
		/// <param name="y">The position in twips.</param>
		/// <param name="fill1">The id of the right fill.</param>
		/// <param name="fill0">The id of the left fill.</param>
		/// <param name="line">The id of the line style.</param>
		/// <param name="fillStyles">New fill styles; unused, always null.</param>
		/// <param name="lineStyles">New line styles; unused, always null.</param>
		public PathMove(bool newStyles, bool lineStyle, bool fillStyle1, bool fillStyle0, bool moveTo,
			int x, int y, uint fill1, uint fill0, uint line, object fillStyles, object lineStyles)
		{
			this.newStyles = newStyles;
			this.lineStyle = lineStyle;
			this.fillStyle1 = fillStyle1;
			this.fillStyle0 = fillStyle0;
			this.moveTo = moveTo;
			this.x = x;
			this.y = y;
			this.fill1 = fill1;
			this.fill0 = fill0;
			this.line = line;
		}

		internal override void WriteToSWFStream(FSWFStream stream, uint fillBits, uint lineBits)
		{
			stream.WriteBits(0, 1);		// not an edge
			stream.WriteBits((uint)(newStyles ? 1 : 0), 1);
			stream.WriteBits((uint)(lineStyle ? 1 : 0), 1);
			stream.WriteBits((uint)(fillStyle1 ? 1 : 0), 1);
			stream.WriteBits((uint)(fillStyle0 ? 1 : 0), 1);
			stream.WriteBits((uint)(moveTo ? 1 : 0), 1);
			if (moveTo)
			{
				uint nbits = FSWFStream.MinBits(FSWFStream.MaxNum(x, y, 0, 0), 1);
				stream.WriteBits(nbits, 5);
				stream.WriteBits((uint)x, nbits);
				stream.WriteBits((uint)y, nbits);
			}
			// The fields follow in the order fill 0, fill 1, line.
			if (fillStyle0)
			{
				stream.WriteBits(fill0, fillBits);
			}
			if (fillStyle1)
			{
				stream.WriteBits(fill1, fillBits);
			}
			if (lineStyle)
			{
				stream.WriteBits(line, lineBits);
			}
		}
	}

	/// <summary>
	/// A straight edge by dx, dy twips.
	/// </summary>
	internal class LineEdge : ShapeRecord
	{
		private int dx;
		private int dy;

		public LineEdge(int dx, int dy)
		{
			this.dx = dx;
			this.dy = dy;
		}

		internal override void WriteToSWFStream(FSWFStream stream, uint fillBits, uint lineBits)
		{
			uint nbits = EdgeBits(dx, dy, 0, 0);
			stream.WriteBits(1, 1);		// edge
			stream.WriteBits(1, 1);		// straight
			stream.WriteBits(nbits - 2, 4);
			// A horizontal or vertical line stores only the delta that is not 0.
			if (dx != 0 && dy != 0)
			{
				stream.WriteBits(1, 1);	// general line
				stream.WriteBits((uint)dx, nbits);
				stream.WriteBits((uint)dy, nbits);
			}
			else
			{
				stream.WriteBits(0, 1);
				stream.WriteBits((uint)(dx == 0 ? 1 : 0), 1);	// vertical
				stream.WriteBits((uint)(dx == 0 ? dy : dx), nbits);
			}
		}
	}

	/// <summary>
	/// A quadratic Bezier edge: the control point as a delta from the current point, then the
	/// anchor point as a delta from the control point.
	/// </summary>
	internal class CurveEdge : ShapeRecord
	{
		private int controlDX;
		private int controlDY;
		private int anchorDX;
		private int anchorDY;

		public CurveEdge(int controlDX, int controlDY, int anchorDX, int anchorDY)
		{
			this.controlDX = controlDX;
			this.controlDY = controlDY;
			this.anchorDX = anchorDX;
			this.anchorDY = anchorDY;
		}

		internal override void WriteToSWFStream(FSWFStream stream, uint fillBits, uint lineBits)
		{
			uint nbits = EdgeBits(controlDX, controlDY, anchorDX, anchorDY);
			stream.WriteBits(1, 1);		// edge
			stream.WriteBits(0, 1);		// curved
			stream.WriteBits(nbits - 2, 4);
			stream.WriteBits((uint)controlDX, nbits);
			stream.WriteBits((uint)controlDY, nbits);
			stream.WriteBits((uint)anchorDX, nbits);
			stream.WriteBits((uint)anchorDY, nbits);
		}
	}

	/// <summary>
	/// Ends the records of a shape: six zero bits.
	/// </summary>
	internal class ShapeEnd : ShapeRecord
	{
		internal override void WriteToSWFStream(FSWFStream stream, uint fillBits, uint lineBits)
		{
			stream.WriteBits(0, 6);
		}
	}

	#endregion

	#region ** fill styles

	/// <summary>
	/// A fill style: a type byte and the data of that type.
	/// </summary>
	internal abstract class ShapeFill
	{
		/// <param name="stream">The stream.</param>
		/// <param name="hasAlpha">True in DefineShape3, whose colours are RGBA.</param>
		internal abstract void WriteToSWFStream(FSWFStream stream, bool hasAlpha);
	}

	internal class SolidFill : ShapeFill
	{
		private SwfColor color;

		public SolidFill(SwfColor color)
		{
			this.color = color;
		}

		internal override void WriteToSWFStream(FSWFStream stream, bool hasAlpha)
		{
			stream.WriteByte(0x00);
			color.hasAlpha = hasAlpha;
			color.WriteToSWFStream(stream);
		}
	}

	/// <summary>
	/// A linear (0x10) or radial (0x12) gradient. The matrix maps the gradient square,
	/// -16384..16384 twips on each axis, onto the shape. The colours of the records are written as
	/// they were made (RGBA), which suits DefineShape3.
	/// </summary>
	internal class GradientFill : ShapeFill
	{
		private bool linear;
		private MatrixRecord matrix;
		private GradientRecordCollection gradient;

		public GradientFill(bool linear, MatrixRecord matrix, GradientRecordCollection gradient)
		{
			this.linear = linear;
			this.matrix = matrix;
			this.gradient = gradient;
		}

		internal override void WriteToSWFStream(FSWFStream stream, bool hasAlpha)
		{
			stream.WriteByte((uint)(linear ? 0x10 : 0x12));
			matrix.WriteToSWFStream(stream);
			gradient.WriteToSWFStream(stream);
		}
	}

	/// <summary>
	/// A bitmap fill: tiled (0x40) or clipped (0x41), and for players from SWF 8 on, without
	/// smoothing (0x42, 0x43). The matrix maps bitmap pixels onto the shape in twips.
	/// </summary>
	internal class BitmapFill : ShapeFill
	{
		private bool tiled;
		private bool smoothed;
		private ushort bitmapId;
		private MatrixRecord matrix;

		public BitmapFill(bool tiled, bool smoothed, ushort bitmapId, MatrixRecord matrix)
		{
			this.tiled = tiled;
			this.smoothed = smoothed;
			this.bitmapId = bitmapId;
			this.matrix = matrix;
		}

		public BitmapFill(bool tiled, ushort bitmapId, MatrixRecord matrix) : this(tiled, true, bitmapId, matrix)
		{
		}

		internal override void WriteToSWFStream(FSWFStream stream, bool hasAlpha)
		{
			stream.WriteByte((uint)((tiled ? 0x40 : 0x41) + (smoothed ? 0 : 2)));
			stream.WriteWord(bitmapId);
			matrix.WriteToSWFStream(stream);
		}
	}

	#endregion

	#region ** ImageFormatKind

	/// <summary>
	/// The BitmapFormat byte of DefineBitsLossless: 8-bit colour-mapped, 15-bit and 24-bit
	/// (32 bits a pixel) images.
	/// </summary>
	internal enum ImageFormatKind
	{
		Colormapped8 = 3,
		Rgb15 = 4,
		Rgb24 = 5,
	}

	#endregion
}
