using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// Lets a client handle a record of a metafile played onto a page before the page does;
	/// returning false skips the page's own handling of the record.
	/// </summary>
	internal delegate bool MetafileRecordCallback(FPage page, MetafileRenderer renderer, EmfPlusRecordType recordType, int flags, BinaryReader data);

	/// <summary>
	/// A page of a flash movie, one frame of it, drawn on like a System.Drawing.Graphics.
	/// </summary>
	/// <remarks>
	/// Coordinates are pixels of 20 twips; font sizes in points are drawn at 96 pixels an inch,
	/// as on the screen. The transform of the page applies to everything drawn after it is set.
	/// Each call adds one object to the frame of the page, over the objects drawn before it.
	/// Null pens and brushes draw nothing, nor do transparent ones.
	/// </remarks>
	public class FPage : Component
	{
		#region Fields
		internal C1FlashMovie movie;
		/// <summary>
		/// The number of the frame of the page in its movie.
		/// </summary>
		internal int pageIndex;
		/// <summary>
		/// The slide show the page belongs to, or null.
		/// </summary>
		internal C1FlashSlide slide;
		/// <summary>
		/// Sees the records of a metafile first; see MetafileRecordCallback.
		/// </summary>
		internal MetafileRecordCallback frameSource;

		private Matrix transform = new Matrix();
		/// <summary>
		/// The objects drawn on the page, and the tags they wrote into its frame.
		/// </summary>
		private ArrayList objects = new ArrayList();
		private ArrayList drawnTags = new ArrayList();
		/// <summary>
		/// True once ClearObjects ran: the objects of the page before do not show on this one.
		/// </summary>
		private bool cleared;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new page; the deriving class sets the movie and the frame number.
		/// </summary>
		protected FPage()
		{
		}

		internal FPage(C1FlashMovie movie, int pageIndex)
		{
			this.movie = movie;
			this.pageIndex = pageIndex;
			// Taking the frame makes the movie that long, so an empty page is a frame as well.
			movie.Frames(pageIndex);
		}
		#endregion

		#region Property
		/// <summary>
		/// Gets or sets a copy of the world transformation of the page.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Matrix Transform
		{
			get
			{
				return transform.Clone();
			}
			set
			{
				transform = value.Clone();
			}
		}

		private FFrame Frame
		{
			get
			{
				return movie[pageIndex];
			}
		}
		#endregion

		#region Page
		/// <summary>
		/// Resets the world transformation of the page to the identity.
		/// </summary>
		public void ResetTransform()
		{
			transform.Reset();
		}

		/// <summary>
		/// Clears the page: the objects drawn on it are taken out of its frame, and on a page of a
		/// slide show the objects drawn on the page before it no longer show on it.
		/// </summary>
		public void ClearObjects()
		{
			ShapeCollection tags = Frame.GetTags();
			foreach (FlashTag tag in drawnTags)
			{
				tags.Remove(tag);
			}
			drawnTags.Clear();
			objects.Clear();

			FPage previous = OtherPage(-1);
			if (!cleared && previous != null)
			{
				foreach (FObject obj in previous.objects)
				{
					Frame.RemoveObject(obj);
				}
			}
			cleared = true;
		}

		/// <summary>
		/// Draws an image stretched into a rectangle. A metafile is played record by record, so
		/// its lines, shapes, texts and bitmaps become objects of the page.
		/// </summary>
		public void DrawImage(Image image, RectangleF rect)
		{
			Metafile metafile = image as Metafile;
			if (metafile != null)
			{
				// The playback sets the transform for its own records; the page keeps its own.
				Matrix saved = transform;
				new MetafileRenderer(this).PlayMetafileInRect(metafile, false, rect);
				transform = saved;
			}
			else
			{
				AddObject(new FImage(ToTwips(rect), image));
			}
		}

		/// <summary>
		/// Makes a text field for a slide show: its text, font and colour, its box in pixels and
		/// the alignment and wrapping of the format.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="font">The font, a device font of the viewer's machine.</param>
		/// <param name="brush">A SolidBrush of the colour of the text.</param>
		/// <param name="bounds">The box in pixels.</param>
		/// <param name="readOnly">True when the viewer may not edit the text.</param>
		/// <param name="format">The alignment and wrapping.</param>
		public static FEditText CreateEditText(string text, Font font, Brush brush, Rectangle bounds, bool readOnly, StringFormat format)
		{
			Rectangle twips = new Rectangle(bounds.X * Constants.TWIPS, bounds.Y * Constants.TWIPS,
				bounds.Width * Constants.TWIPS, bounds.Height * Constants.TWIPS);
			return new FEditText(text, font, ((SolidBrush)brush).Color, twips, readOnly, format);
		}

		/// <summary>
		/// Adds an object at the depth set on it; a slide show keeps its buttons and texts over the
		/// drawing that way.
		/// </summary>
		internal void AddObject2(FObject obj)
		{
			obj.Draw(Frame.GetTags(), movie);
		}

		/// <summary>
		/// Takes an object off the stage from this page on.
		/// </summary>
		internal void RemoveObject(FObject obj)
		{
			Frame.RemoveObject(obj);
		}

		/// <summary>
		/// Adds a navigation button at the depth set on it. Its actions go to a page and stop there,
		/// as the stop of each page does.
		/// </summary>
		internal void AddButtonWithStop(FButton button)
		{
			AddObject2(button);
		}

		/// <summary>
		/// Takes a navigation button off the stage from this page on.
		/// </summary>
		internal void RemoveButton(FButton button)
		{
			Frame.RemoveObject(button);
		}

		/// <summary>
		/// Stops the movie at this page.
		/// </summary>
		internal void AddStopAction()
		{
			DoActionTag action = new DoActionTag();
			action.AddAction(new FActionStop());
			Frame.GetTags().Add(action);
		}

		/// <summary>
		/// Draws a bitmap of a metafile record stretched into a rectangle.
		/// </summary>
		internal void AddImageFromSource(FlashBitmap bitmap, RectangleF rect)
		{
			PathShape shape;
			using (GraphicsPath path = RectanglePath(rect))
			{
				shape = MakeShape(path, true, 0);
			}
			shape.LineWidth = 0;
			byte[] palette = null;
			byte[] bits = null;
			bitmap.GetPaletteAndBits(ref palette, ref bits);
			Size size = bitmap.ImageSize;
			if (bitmap.IsUncompressed)
			{
				// the bits of a JPEG bitmap are the JPEG data
				shape.FillJpegData(size.Width, size.Height, bits);
			}
			else if (bitmap.IsMonochrome)
			{
				// One byte a pixel, 0 black and 1 white, in rows of whole bytes of the bitmap;
				// SWF wants the rows padded to 4 bytes.
				int from = (size.Width + 7) / 8 * 8;
				int to = (size.Width + 3) / 4 * 4;
				byte[] rows = new byte[to * size.Height];
				for (int y = 0; y < size.Height; y++)
				{
					Array.Copy(bits, y * from, rows, y * to, size.Width);
				}
				shape.FillBitmapData(ImageFormatKind.Colormapped8, size.Width, size.Height, false, rows, new byte[] { 0, 0, 0, 255, 255, 255 });
			}
			else
			{
				shape.FillBitmapData(ImageFormatKind.Rgb24, size.Width, size.Height, false, bits, null);
			}
			AddObject(shape);
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Draws a line between two points.
		/// </summary>
		public void DrawLine(Pen pen, PointF pt1, PointF pt2)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddLine(pt1, pt2);
				AddPath(path, pen, null);
			}
		}

		/// <summary>
		/// Draws a series of lines joining the points.
		/// </summary>
		public void DrawLines(Pen pen, PointF[] points)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddLines(points);
				AddPath(path, pen, null);
			}
		}

		/// <summary>
		/// Draws the outline of a rectangle.
		/// </summary>
		public void DrawRectangle(Pen pen, RectangleF rect)
		{
			using (GraphicsPath path = RectanglePath(rect))
			{
				AddPath(path, pen, null);
			}
		}

		/// <summary>
		/// Draws the outline of a rectangle with rounded corners.
		/// </summary>
		/// <param name="pen">The pen.</param>
		/// <param name="rect">The rectangle.</param>
		/// <param name="radius">The radii of the corners.</param>
		public void DrawRectangle(Pen pen, RectangleF rect, SizeF radius)
		{
			using (GraphicsPath path = RoundRectanglePath(rect, radius))
			{
				AddPath(path, pen, null);
			}
		}

		/// <summary>
		/// Fills a rectangle.
		/// </summary>
		public void FillRectangle(Brush brush, RectangleF rect)
		{
			using (GraphicsPath path = RectanglePath(rect))
			{
				AddPath(path, null, brush);
			}
		}

		/// <summary>
		/// Fills a rectangle with rounded corners.
		/// </summary>
		/// <param name="brush">The brush.</param>
		/// <param name="rect">The rectangle.</param>
		/// <param name="radius">The radii of the corners.</param>
		public void FillRectangle(Brush brush, RectangleF rect, SizeF radius)
		{
			using (GraphicsPath path = RoundRectanglePath(rect, radius))
			{
				AddPath(path, null, brush);
			}
		}

		/// <summary>
		/// Draws the outline of the ellipse within a rectangle.
		/// </summary>
		public void DrawEllipse(Pen pen, RectangleF rect)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse(rect);
				AddPath(path, pen, null);
			}
		}

		/// <summary>
		/// Fills the ellipse within a rectangle.
		/// </summary>
		public void FillEllipse(Brush brush, RectangleF rect)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddEllipse(rect);
				AddPath(path, null, brush);
			}
		}

		/// <summary>
		/// Draws an arc of the ellipse within a rectangle; the angles are in degrees, clockwise from
		/// the x axis.
		/// </summary>
		public void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddArc(rect, startAngle, sweepAngle);
				AddPath(path, pen, null);
			}
		}

		/// <summary>
		/// Draws the outline of a pie: an arc of the ellipse within a rectangle and the two lines
		/// from its ends to the centre.
		/// </summary>
		public void DrawPie(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPie(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
				AddPath(path, pen, null);
			}
		}

		/// <summary>
		/// Fills a pie.
		/// </summary>
		public void FillPie(Brush brush, RectangleF rect, float startAngle, float sweepAngle)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPie(rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
				AddPath(path, null, brush);
			}
		}

		/// <summary>
		/// Draws the outline of a polygon.
		/// </summary>
		public void DrawPolygon(Pen pen, PointF[] points)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPolygon(points);
				AddPath(path, pen, null);
			}
		}

		/// <summary>
		/// Fills a polygon.
		/// </summary>
		public void FillPolygon(Brush brush, PointF[] points)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddPolygon(points);
				AddPath(path, null, brush);
			}
		}

		/// <summary>
		/// Draws cubic Bézier curves: a start point, then two control points and an end point for
		/// each curve.
		/// </summary>
		public void DrawBeziers(Pen pen, PointF[] points)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddBeziers(points);
				AddPath(path, pen, null);
			}
		}

		/// <summary>
		/// Draws the outline of a path.
		/// </summary>
		public void DrawPath(Pen pen, GraphicsPath path)
		{
			AddPath(path, pen, null);
		}

		/// <summary>
		/// Fills the figures of a path.
		/// </summary>
		public void FillPath(Brush brush, GraphicsPath path)
		{
			AddPath(path, null, brush);
		}

		/// <summary>
		/// Draws a string in a layout rectangle; the outlines of the letters are filled with the
		/// brush.
		/// </summary>
		public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddString(s, font.FontFamily, (int)font.Style, EmSize(font), layoutRectangle, format);
				AddPath(path, null, brush);
			}
		}

		/// <summary>
		/// Draws a string at a point; the outlines of the letters are filled with the brush.
		/// </summary>
		public void DrawString(string s, Font font, Brush brush, PointF point, StringFormat format)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				path.AddString(s, font.FontFamily, (int)font.Style, EmSize(font), point, format);
				AddPath(path, null, brush);
			}
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Adds an object drawn on the page to its frame, over the objects drawn before.
		/// </summary>
		private void AddObject(FObject obj)
		{
			FFrame frame = Frame;
			ShapeCollection tags = frame.GetTags();
			int count = tags.Count;
			frame.AddObject(obj);
			for (int i = count; i < tags.Count; i++)
			{
				drawnTags.Add(tags[i]);
			}
			objects.Add(obj);

			// A cleared page after this one takes the object off the stage again.
			FPage next = OtherPage(1);
			if (next != null && next.cleared)
			{
				next.Frame.RemoveObject(obj);
			}
		}

		/// <summary>
		/// The page of the slide show that many pages from this one, or null.
		/// </summary>
		private FPage OtherPage(int offset)
		{
			int index = pageIndex + offset;
			if (slide == null || index < 0 || index >= slide.PageCount)
			{
				return null;
			}
			return slide[index];
		}

		/// <summary>
		/// Adds the shape of a path, outlined with the pen or filled with the brush.
		/// </summary>
		private void AddPath(GraphicsPath path, Pen pen, Brush brush)
		{
			bool line = pen != null && pen.Color.A != 0;
			SolidBrush solid = brush as SolidBrush;
			bool fill = brush != null && (solid == null || solid.Color.A != 0);
			if (!line && !fill)
			{
				return;
			}

			// A pen draws one pixel at least, as in GDI+.
			int lineWidth = line ? Math.Max(Constants.TWIPS, (int)Math.Round(pen.Width * Constants.TWIPS)) : 0;
			PathShape shape = MakeShape(path, fill, lineWidth);
			shape.LineWidth = lineWidth;
			if (line)
			{
				shape.LineColor = pen.Color;
			}
			if (solid != null)
			{
				shape.FillSolidColor(solid.Color);
			}
			else if (brush is LinearGradientBrush)
			{
				Color[] colors = ((LinearGradientBrush)brush).LinearColors;
				shape.FillGradientColor(colors[0], colors[1], true);
			}
			else if (brush is PathGradientBrush)
			{
				PathGradientBrush radial = (PathGradientBrush)brush;
				shape.FillGradientColor(radial.CenterColor, radial.SurroundColors[0], false);
			}
			else if (brush is TextureBrush)
			{
				shape.ImageFillType = FImageFillType.Tile;
				shape.FillImage(((TextureBrush)brush).Image);
			}
			else if (brush is HatchBrush)
			{
				shape.FillSolidColor(((HatchBrush)brush).ForegroundColor);
			}
			AddObject(shape);
		}

		/// <summary>
		/// The shape of a path drawn with the transform of the page.
		/// </summary>
		private PathShape MakeShape(GraphicsPath path, bool fill, int lineWidth)
		{
			using (GraphicsPath twips = (GraphicsPath)path.Clone())
			{
				twips.Transform(TwipsMatrix());
				return PathShape.FromPath(twips, fill, lineWidth);
			}
		}

		/// <summary>
		/// The transform of the page followed by the scale from pixels to twips.
		/// </summary>
		private Matrix TwipsMatrix()
		{
			Matrix matrix = transform.Clone();
			matrix.Scale(Constants.TWIPS, Constants.TWIPS, MatrixOrder.Append);
			return matrix;
		}

		/// <summary>
		/// The bounds in twips of a rectangle drawn with the transform of the page.
		/// </summary>
		private Rectangle ToTwips(RectangleF rect)
		{
			using (GraphicsPath path = RectanglePath(rect))
			{
				path.Transform(TwipsMatrix());
				return Rectangle.Round(path.GetBounds());
			}
		}

		/// <summary>
		/// The em height in pixels of a font.
		/// </summary>
		private static float EmSize(Font font)
		{
			return font.SizeInPoints * 96f / 72f;
		}

		private static GraphicsPath RectanglePath(RectangleF rect)
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(rect);
			return path;
		}

		private static GraphicsPath RoundRectanglePath(RectangleF rect, SizeF radius)
		{
			float w = radius.Width * 2;
			float h = radius.Height * 2;
			GraphicsPath path = new GraphicsPath();
			path.AddArc(rect.X, rect.Y, w, h, 180, 90);
			path.AddArc(rect.Right - w, rect.Y, w, h, 270, 90);
			path.AddArc(rect.Right - w, rect.Bottom - h, w, h, 0, 90);
			path.AddArc(rect.X, rect.Bottom - h, w, h, 90, 90);
			path.CloseFigure();
			return path;
		}
		#endregion
	}

	/// <summary>
	/// A shape of the figures of a path: lines, and the cubic curves split into quadratic ones.
	/// </summary>
	internal class PathShape : FShape
	{
		/// <summary>
		/// One list of segments per figure. The first segment holds the start point; a segment of
		/// one point is a line to it, one of two points a curve through a control point to the
		/// second.
		/// </summary>
		private ArrayList figures;

		private PathShape(ArrayList figures, Rectangle bounds) : base(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom)
		{
			this.figures = figures;
		}

		/// <summary>
		/// Makes the shape of a path in twips. A filled shape has its figures closed and turned
		/// clockwise, as the fill is on the right of the edges, but for the holes.
		/// </summary>
		/// <param name="path">The path, in twips.</param>
		/// <param name="fill">True when the shape is filled.</param>
		/// <param name="lineWidth">The width of the line in twips, which the bounds take in.</param>
		internal static PathShape FromPath(GraphicsPath path, bool fill, int lineWidth)
		{
			ArrayList figures = new ArrayList();
			ArrayList figure = null;
			PointF[] points = path.PathPoints;
			byte[] types = path.PathTypes;
			for (int i = 0; i < points.Length; i++)
			{
				int type = types[i] & (int)PathPointType.PathTypeMask;
				if (type == (int)PathPointType.Start)
				{
					figure = new ArrayList();
					figures.Add(figure);
					figure.Add(new Point[] { Point.Round(points[i]) });
				}
				else if (type == (int)PathPointType.Line)
				{
					figure.Add(new Point[] { Point.Round(points[i]) });
				}
				else
				{
					Point[] cubic = { End(figure), Point.Round(points[i]), Point.Round(points[i + 1]), Point.Round(points[i + 2]) };
					Point[] quadratics = FBeziers.SplitCubicToQuadratics(cubic);
					for (int k = 1; k < quadratics.Length; k += 2)
					{
						figure.Add(new Point[] { quadratics[k], quadratics[k + 1] });
					}
					i += 2;
				}
				// the end of a figure: a closed or filled one goes back to its start
				bool last = i + 1 == points.Length || (types[i + 1] & (int)PathPointType.PathTypeMask) == (int)PathPointType.Start;
				if (last && (fill || (types[i] & (int)PathPointType.CloseSubpath) != 0) && End(figure) != Start(figure))
				{
					figure.Add(new Point[] { Start(figure) });
				}
			}

			if (fill)
			{
				// As with the alternate fill mode of GDI+, a figure within an odd number of others
				// is a hole: it runs counterclockwise, the others clockwise.
				Point[][] polygons = new Point[figures.Count][];
				for (int f = 0; f < figures.Count; f++)
				{
					polygons[f] = Polygon((ArrayList)figures[f]);
				}
				for (int f = 0; f < figures.Count; f++)
				{
					int within = 0;
					for (int g = 0; g < figures.Count; g++)
					{
						if (g != f && Contains(polygons[g], polygons[f][0]))
						{
							within++;
						}
					}
					if ((Area(polygons[f]) > 0) == (within % 2 == 1))
					{
						figures[f] = Reverse((ArrayList)figures[f]);
					}
				}
			}

			Rectangle bounds = Rectangle.Round(path.GetBounds());
			bounds.Inflate(lineWidth / 2, lineWidth / 2);
			return new PathShape(figures, bounds);
		}

		private static Point Start(ArrayList figure)
		{
			return ((Point[])figure[0])[0];
		}

		private static Point End(ArrayList figure)
		{
			Point[] segment = (Point[])figure[figure.Count - 1];
			return segment[segment.Length - 1];
		}

		/// <summary>
		/// The points of a figure, control points included, taken as a polygon.
		/// </summary>
		private static Point[] Polygon(ArrayList figure)
		{
			ArrayList points = new ArrayList();
			foreach (Point[] segment in figure)
			{
				points.AddRange(segment);
			}
			return (Point[])points.ToArray(typeof(Point));
		}

		/// <summary>
		/// Twice the area of a polygon; positive for a clockwise one, as y grows downwards.
		/// </summary>
		private static double Area(Point[] polygon)
		{
			double area = 0;
			Point previous = polygon[polygon.Length - 1];
			foreach (Point pt in polygon)
			{
				area += (double)previous.X * pt.Y - (double)pt.X * previous.Y;
				previous = pt;
			}
			return area;
		}

		/// <summary>
		/// Tells whether a point lies within a polygon: a ray from it to the right crosses the
		/// edges an odd number of times.
		/// </summary>
		private static bool Contains(Point[] polygon, Point pt)
		{
			bool inside = false;
			Point previous = polygon[polygon.Length - 1];
			foreach (Point p in polygon)
			{
				if ((p.Y > pt.Y) != (previous.Y > pt.Y)
					&& pt.X < previous.X + (double)(p.X - previous.X) * (pt.Y - previous.Y) / (p.Y - previous.Y))
				{
					inside = !inside;
				}
				previous = p;
			}
			return inside;
		}

		/// <summary>
		/// The figure run backwards: each segment keeps its control point and ends where it
		/// started.
		/// </summary>
		private static ArrayList Reverse(ArrayList figure)
		{
			ArrayList reversed = new ArrayList();
			reversed.Add(new Point[] { End(figure) });
			for (int j = figure.Count - 1; j >= 1; j--)
			{
				Point[] segment = (Point[])figure[j];
				Point[] before = (Point[])figure[j - 1];
				Point start = before[before.Length - 1];
				reversed.Add(segment.Length == 2 ? new Point[] { segment[0], start } : new Point[] { start });
			}
			return reversed;
		}

		internal override void Draw(ShapeCollection w, C1FlashMovie movie)
		{
			if (!IsDefinedIn(movie))
			{
				DefineShape3Tag currentShape = new DefineShape3Tag(Geometry);
				AssignShapeID(currentShape.ID);

				WriteFillRecords(w, currentShape);

				foreach (ArrayList figure in figures)
				{
					Point pos = Start(figure);
					currentShape.Shape.AddRecord(new PathMove(false, true, true, false, true,
						pos.X,
						pos.Y,
						FillStyleId,
						AlternateFillStyleId,
						LineStyleId, null, null));
					for (int j = 1; j < figure.Count; j++)
					{
						Point[] segment = (Point[])figure[j];
						Point anchor = segment[segment.Length - 1];
						// Edges hold deltas; empty ones are left out.
						if (segment.Length == 2)
						{
							Point control = segment[0];
							if (control != pos || anchor != control)
							{
								currentShape.Shape.AddRecord(new CurveEdge(control.X - pos.X, control.Y - pos.Y, anchor.X - control.X, anchor.Y - control.Y));
							}
						}
						else if (anchor != pos)
						{
							currentShape.Shape.AddRecord(new LineEdge(anchor.X - pos.X, anchor.Y - pos.Y));
						}
						pos = anchor;
					}
				}

				currentShape.Shape.AddRecord(new ShapeEnd());
				w.Add(currentShape);
				isDefined = true;
			}
			if (b2Export == false)
				WritePlacement(w, movie);
		}
	}
}
