using System.Drawing;

using C1.Util.Localization;

namespace C1.C1Flash
{
	/// <summary>
	/// A circle shape.
	/// </summary>
	public class FCircle:FOval
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FCircle"/> class.
		/// </summary>
		/// <param name="centerX">The x-coordinate of the center of circle.</param>
		/// <param name="centeryY">The y-coordinate of the center of circle.</param>
		/// <param name="radius">The radius of the circle.</param>
		public FCircle(int centerX, int centeryY, int radius):
			base(new Rectangle(centerX - radius, centeryY - radius, 
			radius*2, radius*2))
		{

		}

        /// <summary>
        /// Initializes a new instance of the <see cref="FCircle"/> class.
        /// </summary>
        /// <param name="center">The center of this circle</param>
        /// <param name="radius">The radius of this circle.</param>
		public FCircle(Point center, int radius):this(center.X, center.Y, radius)
		{
		}

		#endregion
	}
}
