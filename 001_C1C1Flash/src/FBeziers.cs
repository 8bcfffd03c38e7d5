using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;

using C1.Util.Localization;
using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// A series of quadratic Bezier curves; after the start point each curve is 
	/// defined by a control point and an anchor point, the anchor point of each 
	/// curve serves as first point of the next one.
	/// </summary>
	public class FBeziers : FShape
	{
		private Point[] points = null;

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FBeziers"/> class.
		/// </summary>
		/// <param name="points">The start point followed by pairs of control and anchor points.
		/// It consists of "n * 2 + 1" points, at least three.</param>
		public FBeziers(Point[] points):base(-1073741724, -1073741724, 1073741723, 1073741723)
		{
			// The start point is followed by pairs, so the length must be odd and at least 3.
			if (points.Length < 3 || (points.Length-1) % 2 != 0)
			{
				throw new ArgumentException(Localizer.GetString("Invalid number of Points"));
			}
			this.points = points;
		}

		#endregion

		#region Method

		internal override void Draw(ShapeCollection w, C1FlashMovie movie)
		{
			if (!IsDefinedIn(movie))
			{
				DefineShape3Tag currentShape = new DefineShape3Tag(Geometry);
				AssignShapeID(currentShape.ID);

				WriteFillRecords(w, currentShape);
				
				// walk through the list of Bezier coords
				if (points[0].Equals(points[points.Length - 1]))
				{
					currentShape.Shape.AddRecord(new PathMove(false, true, true, false, true, points[0].X, points[0].Y, FillStyleId, AlternateFillStyleId, LineStyleId, null, null));
				}
				else 
				{
					currentShape.Shape.AddRecord(new PathMove(false, true, true, false, true, points[0].X, points[0].Y, 0, 0, LineStyleId, null, null));
				}

				Point pCurPos = this.points[0];
				for (int i=1;i<this.points.Length ; i+=2)
				{
					int controlX = points[i].X - pCurPos.X;
					int controlY = points[i].Y - pCurPos.Y;
					int anchorX = points[i+1].X - points[i].X;
					int anchorY = points[i+1].Y - points[i].Y;

					// Curves of zero length are skipped, but the current position still moves to
					// the anchor.
					if (controlX != 0 || controlY != 0 || anchorX != 0 || anchorY != 0)
						currentShape.Shape.AddRecord(new CurveEdge(controlX, controlY, anchorX, anchorY));
					pCurPos = points[i+1];
				}

				currentShape.Shape.AddRecord(new ShapeEnd());
				w.Add(currentShape);
				isDefined = true;
			}
			if (b2Export == false)
				WritePlacement(w, movie);
		}

		internal static Point Lerp(Point p1, Point p2, float fraction)
		{
			Point pt= Point.Empty;
			pt.X = (int) (p1.X + (p2.X - p1.X) * fraction);
			pt.Y = (int) (p1.Y + (p2.Y - p1.Y) * fraction);
			return pt;
		}

		internal static Point Midpoint(Point p1, Point p2)
		{
			return Lerp(p1, p2, 0.5f);
		}

		/// <summary>
		/// Converts a cubic Bezier spline to a flash-bezier spline.
		/// </summary>
		/// <param name="cubics">a cubic  Bezier spline.</param>
		/// <returns>Returns a flash-bezier spline.</returns>
		internal static Point[] SplitCubicToQuadratics(Point[] cubics)
		{
			if (cubics.Length < 4 || (cubics.Length - 1) % 3 != 0)
			{
				throw new ArgumentException(Localizer.GetString("Invalid number of Points"));
			}
			int nCubicNumbers = ((cubics.Length-1)/3);
			// Each cubic turns into four quadratics, 8 points, and neighbouring cubics share their
			// end point; one extra slot holds the final end point.
			Point[] p = new Point[nCubicNumbers*8+1]; // add one for termination of the path.
			for (int i=0; i<nCubicNumbers; i++)
			{
				Point p0 = cubics[i*3+0];
				Point p1 = cubics[i*3+1];
				Point p2 = cubics[i*3+2];
				Point p3 = cubics[i*3+3];
				Point q1 = Lerp(p0, p1, 0.75f);
				Point q2 = Lerp(p3, p2, 0.75f);
				// The inner control points are moved by a sixteenth of the chord from p0 to p3.
				int adjustX = ((p3.X - p0.X) / 16);
				int adjustY = ((p3.Y - p0.Y) / 16);
				
				Point cont_1 = Lerp(p0, p1, 0.375f);
				Point cont_4 = Lerp(q1, q2, 0.375f);
				cont_4.X -= adjustX;
				cont_4.Y -= adjustY;
				Point cont_5 = Lerp(q2, q1, 0.375f);
				cont_5.X += adjustX;
				cont_5.Y += adjustY;
				Point cont_8 = Lerp(p3, p2, 0.375f);
				Point anchor_2 = Midpoint(cont_1, cont_4);
				Point anchor_3 = Midpoint(q1, q2);
				Point anchor_4 = Midpoint(cont_5, cont_8);
				
				int nCurPos = i*8;
				p[nCurPos+0] = p0;
				p[nCurPos+1] = cont_1;
				p[nCurPos+2] = anchor_2;
				p[nCurPos+3] = cont_4;
				p[nCurPos+4] = anchor_3;
				p[nCurPos+5] = cont_5;
				p[nCurPos+6] = anchor_4;
				p[nCurPos+7] = cont_8;
				// The final point overwrites slot 0 of the next cubic, which holds the same point.
				p[nCurPos+8] = p3;
			}
			return p;
		}
		#endregion Method
	}
}
