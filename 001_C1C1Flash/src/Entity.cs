using System.Drawing;

namespace C1.C1Flash
{
	public partial class Entity
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Entity"/> class with a text; the location
		/// and size are set afterwards.
		/// </summary>
		/// <param name="text">The text to show.</param>
		public Entity(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Entity"/> class at a place on the slide.
		/// </summary>
		/// <param name="location">The top left corner in pixels.</param>
		/// <param name="size">The size in pixels.</param>
		public Entity(Point location, Size size)
		{
			this.location = location;
			this.size = size;
		}
	}
}
