using System.Drawing;

using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// A rectangle shape.
	/// </summary>
	public class FRectangle : FShape
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FRectangle"/> class.
		/// </summary>
		/// <param name="rect">The bounds of the rectangle in twips.</param>
		public FRectangle(Rectangle rect):base(rect)
		{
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

				// Clockwise from the top left corner, so the fill on the right of the edges is
				// the inside.
				currentShape.Shape.AddRecord(new PathMove(false, true, true, false, true,
					Geometry.xMin,
					Geometry.yMin,
					FillStyleId,
					AlternateFillStyleId,
					LineStyleId, null, null));
				currentShape.Shape.AddRecord(new LineEdge(Geometry.Width, 0));
				currentShape.Shape.AddRecord(new LineEdge(0, Geometry.Height));
				currentShape.Shape.AddRecord(new LineEdge(- Geometry.Width, 0));
				currentShape.Shape.AddRecord(new LineEdge(0, - Geometry.Height));

				currentShape.Shape.AddRecord(new ShapeEnd());
				w.Add(currentShape);
				isDefined = true;
			}
			if (b2Export == false)
				WritePlacement(w, movie);
		}
		#endregion
	}
}
