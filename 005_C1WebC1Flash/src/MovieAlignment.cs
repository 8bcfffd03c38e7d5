/*
 * Holds a horizontal and vertical alignment pair and renders it as a short letter code. Each
 * constructor routes through Initialize, and any axis it leaves unspecified becomes Center.
 * ToString writes the horizontal letter first and then the vertical letter, with Center
 * contributing nothing.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace C1.Web.C1Flash
{
	#region MovieAlignemnt

	internal class MovieAlignment
	{
		#region private fields

		private HorizontalAlignment		_halign;
		private VerticalAlignment		_valign;

		#endregion

		#region public

		public HorizontalAlignment HorizontalAlign
		{
			get
			{
				return _halign;
			}
			set
			{
				_halign = value;
			}
		}

		public VerticalAlignment VerticalAlign
		{
			get
			{
				return _valign;
			}
			set
			{
				_valign = value;
			}
		}

		#region ** constructor
		public MovieAlignment()
		{
			Initialize(HorizontalAlignment.Center, VerticalAlignment.Center);
		}

		public MovieAlignment(HorizontalAlignment h)
		{
			Initialize(h, VerticalAlignment.Center);
		}

		public MovieAlignment(VerticalAlignment v)
		{
			Initialize(HorizontalAlignment.Center, v);
		}
		
		public MovieAlignment(HorizontalAlignment h, VerticalAlignment v)
		{
			Initialize(h, v);
		}
		#endregion

		#endregion

		#region protected
		/// <summary>
		/// All four constructors share this method, so both fields are assigned in one place.
		/// </summary>
		protected void Initialize(HorizontalAlignment h, VerticalAlignment v)
		{
			_halign = h;
			_valign = v;
		}

		#endregion

		#region Override

		public override string ToString()
		{
			string salign = "";
			// Center adds no letter on either axis, so the code's length tells how many axes are
			// off-center.
			switch (HorizontalAlign)
			{
				case HorizontalAlignment.Center:
					salign = "";
					break;
				case HorizontalAlignment.Left:
					salign = "L";
					break;
				case HorizontalAlignment.Right:
					salign = "R";
					break;
			}

			switch (VerticalAlign)
			{
				case VerticalAlignment.Center:
					salign += "";
					break;
				case VerticalAlignment.Top:
					salign += "T";
					break;
				case VerticalAlignment.Bottom:
					salign += "B";
					break;
			}

			// For example, Left with Top gives "LT", Right with Center gives "R", and Center with
			// Center gives an empty string.
			return salign;
		}

		#endregion
	}

	#endregion
}
