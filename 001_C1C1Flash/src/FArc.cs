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
	/// An elliptical arc shape, optionally closed as a pie or a chord.
	/// </summary>
	public class FArc: FShape
	{
		private float startAngle;
		private float sweepAngle;
		private bool pie = false;
		private bool chord = false;
	
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FArc"/> class.
		/// </summary>
		/// <param name="rectangle">The rectangle that bounds the this Arc.</param>
		/// <param name="startAngle">The starting angle of the arc.</param>
		/// <param name="sweepAngle">The angle between degrees separate the starting and ending angle of the arc.</param>
		public FArc(Rectangle rectangle, float startAngle, float sweepAngle):base(rectangle)
		{
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="FArc"/> class.
		/// A "pie shape" is a closed combination of an arc with a hub
		/// at Center and two lines, from Center to the start
		/// and end of the arc. A "chord shape" closes the arc with a line
		/// from its end to its start.
		/// </summary>
		/// <param name="rectangle">The rectangle that bounds the this Arc.</param>
		/// <param name="startAngle">The starting angle of the arc.</param>
		/// <param name="sweepAngle">The angle between degrees separate the starting and ending angle of the arc.</param>
		/// <param name="pie">The flag which indicates whether the shape is "pie shape" or not.</param>
		/// <param name="chord">The flag which indicates whether the shape is "chord shape" or not.</param>
		/// <exception cref="ArgumentException">If pie and chord both are true, 
		/// then this excepion thrown out.</exception>
		public FArc(Rectangle rectangle, float startAngle, float sweepAngle, bool pie, bool chord):this(rectangle, startAngle, sweepAngle)
		{
			if (pie && chord)
			{
				throw new ArgumentException(Localizer.GetString("At most only one can be True among the parameters pie and chord."));
			}
			this.pie = pie;
			this.chord = chord;
		}

		#endregion

		#region Method
		private void PrepareData(ShapeCollection w, DefineShape3Tag shape, int arcX, int arcY, int arcWi,
			int arcHi, float startAngle, float sweepAngle)
		{
			float angle = sweepAngle;
			// The sweep is split into pieces of at most 2π/7 radians, so each quadratic piece
			// stays close to the ellipse. A sweep of π gives 1 + floor(3.5) = 4 pieces.
			int number_of_arcs = (int)(1+ Math.Floor(7*Math.Abs(angle)/(2*Math.PI)));
			float arc_sweep = angle / number_of_arcs;
			float theta = startAngle;
			int endPointX = (int)(arcX+arcWi*Math.Cos(theta));
			int endPointY = (int)(arcY+arcHi*Math.Sin(theta));

			// Open arcs are drawn with fill ids of 0, so they get no fill; pie, chord and
			// full-circle arcs keep the fill.
			if (this.pie || this.chord || Math.Abs(sweepAngle) >= 2*Math.PI)
			{
				shape.Shape.AddRecord(new PathMove(false, true, true, false, true,
					endPointX, 
					endPointY,
					FillStyleId,
					AlternateFillStyleId,
					LineStyleId, null, null));
			}
			else
			{
				shape.Shape.AddRecord(new PathMove(false, true, true, false, true,
					endPointX, 
					endPointY,
					0,
					0,
					LineStyleId, null, null));
			}

			int x = endPointX, y= endPointY;
			for (int i= 0; i< number_of_arcs; i++)
			{
				theta += arc_sweep/2;
				// The control point is pushed out by 1/cos(half the step), which makes the
				// quadratic touch the ellipse at the middle of the piece.
				int x1 = (int)(arcX+arcWi*Math.Cos(theta)/Math.Cos(arc_sweep/2));
				int y1 = (int)(arcY+arcHi*Math.Sin(theta)/Math.Cos(arc_sweep/2));
				theta += arc_sweep/2;
				int x2 = (int)(arcX+arcWi*Math.Cos(theta));
				int y2 = (int)(arcY+arcHi*Math.Sin(theta));
				// Curve edges hold deltas: the control point from the current point, then the
				// anchor from the control point.
				shape.Shape.AddRecord(new CurveEdge((x1-x), (y1 - y), x2 - x1, y2 - y1));
				x = x2;
				y = y2;
			}

			if (pie)
			{
				shape.Shape.AddRecord(new LineEdge(arcX - x, arcY - y));
				// The pie closes through the centre and then back to the starting point.
				shape.Shape.AddRecord(new LineEdge(endPointX - arcX, endPointY - arcY));
			}
			else if (chord)
			{
				shape.Shape.AddRecord(new LineEdge(endPointX - x, endPointY - y));
			}

			shape.Shape.AddRecord(new ShapeEnd());
		}

		internal override void Draw(ShapeCollection w, C1FlashMovie movie)
		{
			if (!IsDefinedIn(movie))
			{
				DefineShape3Tag currentShape = new DefineShape3Tag(Geometry);
				
				AssignShapeID(currentShape.ID);

				WriteFillRecords(w, currentShape);

				int arcCenterX = Geometry.xMin + Geometry.Width/2;
				int arcCenterY = Geometry.yMin + Geometry.Height/2;

				// Angles are brought within one turn, but a sweep that is a nonzero multiple of
				// 360 stays a full turn instead of becoming zero.
				startAngle %= 360;
				if (sweepAngle > 0)
				{
					sweepAngle %= 360;
					if (sweepAngle == 0)
						sweepAngle = 360;
				}
				else if (sweepAngle < 0)
				{
					sweepAngle %= 360;
					if (sweepAngle == 0)
						sweepAngle = -360;
				}

				// PrepareData changes the stored angles, which is why they are converted from
				// degrees to radians only at this point.
				float theta  = (float)(startAngle * Math.PI/180.0);
				float rad_sweep = (float)(sweepAngle*Math.PI/180.0);
				PrepareData(w, currentShape, arcCenterX, arcCenterY, Geometry.Width/2, Geometry.Height/2, theta, rad_sweep);
				
				w.Add(currentShape);
				isDefined = true;
			}
			if (b2Export == false)
				WritePlacement(w, movie);
		}
		#endregion		
	}
}
