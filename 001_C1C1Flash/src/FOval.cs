/*
 * Builds an ellipse inside the shape's bounds as one closed path of eight quadratic curve edges,
 * and writes that definition to the collection only once per movie. The fill and line records come
 * first, and then the path, which refers to the style ids they set. A placement follows unless the
 * shape is being drawn as one state of a button.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using C1.Util.Localization;
using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// An ellipse shape.
	/// </summary>
	public class FOval : FShape
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FOval"/> class.
		/// </summary>
		/// <param name="rect">The Rectangle that supplies the bounds of the FOval.</param>
		public FOval(Rectangle rect):base(rect)
		{
		}

		internal override void ComputeGradientMatrix(bool linear)
		{
			base.ComputeGradientMatrix (linear);
			// Only radial gradients are narrowed, to 0.7 of the base scale, which comes from the
			// bounds' diagonal; a scale of 100000 becomes 70000.
			if (!linear && GradientMatrix != null)
			{
				GradientMatrix.scaleX = (int)(GradientMatrix.scaleX * 0.7);
				GradientMatrix.scaleY = (int)(GradientMatrix.scaleY * 0.7);
			}
		}
		
		internal override void Draw(ShapeCollection w, C1FlashMovie movie)
		{
			if (!IsDefinedIn(movie))
			{
				DefineShape3Tag currentShape = new DefineShape3Tag(Geometry);
				AssignShapeID(currentShape.ID);
				
				// Must run before PathMove is built, since it sets FillStyleId,
				// AlternateFillStyleId and LineStyleId.
				WriteFillRecords(w, currentShape);

				double dBF = 0.1465;
				double dCF = 0.207;
				double sx = Geometry.Width;
				double sy = Geometry.Height;
				double dAF = 0.8535;

				// The path starts at 0.8535 of the width and height, on the lower right part of
				// the ellipse.
				int dax = (int) (Geometry.xMin + dAF * sx);
				int day = (int) (Geometry.yMin + dAF * sy);

				currentShape.Shape.AddRecord(new PathMove(false, true, true, false, true,
					dax, 
					day,
					FillStyleId,
					AlternateFillStyleId,
					LineStyleId, null, null));

				// Each pair of edges reaches a side midpoint: edge one moves by -0.3535w and
				// +0.1465h to the bottom centre (0.5w, h), and edge three ends at the left centre
				// (0, 0.5h).
				currentShape.Shape.AddRecord(new CurveEdge((int)(- dBF * sx), (int)(dBF * sy), 
					(int)(- dCF * sx), 0));
				currentShape.Shape.AddRecord(new CurveEdge((int)(- dCF * sx), 0,
					(int)(- dBF * sx), (int)(- dBF * sy)));
				currentShape.Shape.AddRecord(new CurveEdge((int)(- dBF * sx), (int)(- dBF * sy),
					0, (int)(- dCF * sy)));
				currentShape.Shape.AddRecord(new CurveEdge(0, (int)(- dCF * sy),
					(int)(dBF * sx), (int)(- dBF * sy)));
				currentShape.Shape.AddRecord(new CurveEdge((int)(dBF * sx), (int)(- dBF * sy),
					(int)(dCF * sx), 0));
				currentShape.Shape.AddRecord(new CurveEdge((int)(dCF * sx), 0,
					(int)(dBF * sx), (int)(dBF * sy)));
				currentShape.Shape.AddRecord(new CurveEdge((int)(dBF * sx), (int)(dBF * sy),
					0, (int)(dCF * sy)));
				currentShape.Shape.AddRecord(new CurveEdge(0, (int)(dCF * sy),
					(int)(- dBF * sx), (int)(dBF * sy)));
				
				currentShape.Shape.AddRecord(new ShapeEnd());
				w.Add(currentShape);
				isDefined = true;
			}
			// b2Export is set by a button that draws its state shapes, so those write only their
			// definition.
			if (b2Export == false)
				WritePlacement(w, movie);
		}
		#endregion
		
	}
}
