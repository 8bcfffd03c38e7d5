/*
 * Static drawing helpers for diagram lines: arrow heads, labels, icons and markers placed along a
 * segment. They also draw resize handles and a raised frame, and compute a point-to-line distance.
 * ArrowPosition gives a fraction of the way from the start point (0) to the end point (1). Most
 * helpers find a point a given distance back from (x2, y2) toward (x1, y1) by the same steps: the
 * absolute x and y spans give a slope, k is the cosine of the line's angle, and comparing the
 * coordinates supplies the signs. DrawArrowWithLabel combines a line, DrawArrowHead and DrawLabel.
 */
namespace C1.Data.Designer.Common
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

    /// <summary>
	/// This class specifies where the arrow head is on the arrow line.
	/// </summary>
	public class ArrowPosition
	{
		/// <summary>
		/// Fraction of the way from (x1, y1) to (x2, y2) at which an arrow head tip or icon is
		/// placed.
		/// </summary>
		double pos = 1.0;

		/// <summary>
		/// Initializes an instance of ArrowPosition.
		/// </summary>
		/// <param name="position">The position of the arrow. It MUST be 0, 0.5 or 1.</param>
		public ArrowPosition(double position)
		{
			pos = position;
		}

		/// <summary>
		/// Gets a value indicating the position of the arrow. It MUST be 0, 0.5 or 1.
		/// </summary>
		public double Position
		{
			get
			{
				return pos;
			}
		}

		/// <summary>
		/// Gets a staic one of <see cref="ArrowPosition"/> with value 0.5.
		/// </summary>
		public static readonly ArrowPosition Middle = new ArrowPosition(0.5);

		/// <summary>
		/// Gets a staic one of <see cref="ArrowPosition"/> with value 0.
		/// </summary>
		public static readonly ArrowPosition Begin = new ArrowPosition(0);

		/// <summary>
		/// Gets a staic one of <see cref="ArrowPosition"/> with value 1.
		/// </summary>
		public static readonly ArrowPosition End = new ArrowPosition(1);
	}

	/// <summary>
	/// Provides drawing methods.
	/// </summary>
    public sealed class GraphicsServices
	{
		/// <summary>
		/// Private constructor, since only the static members are used.
		/// </summary>
		private GraphicsServices(){}

		/// <summary>
		/// Fills a triangle whose tip sits at Position of the way from (x1, y1) to (x2, y2). Its
		/// base center lies size pixels back from the tip along the line, and its base corners lie
		/// thinness pixels to each side. For (0, 0) to (30, 40), size 10, thinness 3 and End: k =
		/// 0.6, the tip is (30, 40), the base center (24, 32), and the corners (21.6, 33.8) and
		/// (26.4, 30.2), truncated to (21, 33) and (26, 30).
		/// </summary>
		internal static void DrawArrowHead( Graphics g, Pen p, int x1, int y1, int x2, int y2, int size, int thinness,
			ArrowPosition position)
		{
			double x, y, z, r;
			double deltaX, deltaY;
			
			deltaX = (x2 - x1);
			if (x2 < x1)
				deltaX = x1 - x2;

			deltaY = (y1 - y2);
			if (y2 > y1)
				deltaY = y2 - y1;

			// A vertical line makes deltaX zero and the slope infinite; k then stays 0 and sideY
			// takes the whole size, so the base lies straight above or below the tip.
			double slope = deltaY / deltaX;

			double k = 0;
			if (deltaX!= 0)
				k = 1 / System.Math.Sqrt(1 + slope * slope);

			double sideX = size * k;

			double sideY = 0;
			if (deltaX != 0)
				sideY = slope * sideX;
			else
				sideY = size;

			double xx = x2 > x1 ? x2 - (x2 - x1) * (1 - position.Position) - sideX : x2 +( x1- x2) * (1 - position.Position) + sideX;
			double yy = y2 < y1 ? y2 + (y1 - y2) * (1 - position.Position) + sideY : y2 - (y2 - y1) * (1 - position.Position) - sideY;

			// Sine of the line's angle. The base corners step along (sine, cosine), which is
			// perpendicular to the line.
			double thick = System.Math.Sqrt( 1 - k * k);
			if( x1 < x2)
			{
				x = xx - thick * thinness;
				z = xx + thick * thinness;
			}
			else
			{
				x = xx + thick * thinness;
				z = xx - thick * thinness;
			}

			if(y1 < y2)
			{
				y = yy - k * thinness;
				r = yy + k * thinness;
			}
			else
			{
				y = yy + k * thinness;
				r = yy - k * thinness;
			}


			GraphicsPath gp = new GraphicsPath();
			int xxx = x2, yyy = y2;
			if(x2 > x1)
				xxx = (int)(x2 - System.Math.Abs(x1 - x2) * (1 - position.Position));
			else
				xxx = (int)(x1 - System.Math.Abs(x1 - x2) * (position.Position));
			if(y2 > y1)
				yyy =(int)(y2 - System.Math.Abs(y2 - y1) * (1 - position.Position));
			else
				yyy = (int)(y1 - System.Math.Abs(y2 - y1) * (position.Position));
			gp.AddLine(xxx, yyy, (int)x, (int)r);
			gp.AddLine( (int)x, (int)r, (int)z, (int)y);
			gp.AddLine( (int)z, (int)y, xxx, yyy);
			// Filled with the pen's brush, so the head takes the line's color.
			g.FillPath( p.Brush, gp);
		}

		internal static void DrawArrowWithLabel( Graphics g, Pen p, int x1, int y1, int x2, int y2, int size, int thinness,
									string label, ArrowPosition position)
		{
			g.DrawLine( p, new Point( x1, y1), new Point(x2,y2));
			DrawArrowHead( g, p, x1, y1, x2, y2, size, thinness, position);
			// The label is placed size + 10 pixels back from (x2, y2), whatever the arrow
			// position.
			DrawLabel( g, p, x1, y1, x2, y2, label, size + 10);
		}

		internal static void DrawLabel( Graphics g, Pen p, int x1, int y1, int x2, int y2, string label, int size)
		{
			double deltaX, deltaY;
			
			deltaX = (x2 - x1);
			if (x2 < x1)
				deltaX = x1 - x2;

			deltaY = (y1 - y2);
			if (y2 > y1)
				deltaY = y2 - y1;

			double slope = deltaY / deltaX;

			double k = 0;
			if (deltaX!= 0)
				k = 1 / System.Math.Sqrt(1 + slope * slope);

			double sideX = size * k;

			double sideY = 0;
			if (deltaX != 0)
				sideY = slope * sideX;
			else
				sideY = size;

			// Same offset as CalculatePointAlongLine: the label's top-left corner lies size pixels
			// back from (x2, y2) toward (x1, y1).
			double xx = x2 > x1 ? x2 - sideX : x2 + sideX;
			double yy = y2 < y1 ? y2 + sideY : y2 - sideY;

			Font font = new Font( FontFamily.GenericSansSerif, 8);
			g.DrawString( label, font, SystemBrushes.WindowText, new RectangleF((float)xx, (float)yy, (float)xx + 200 ,(float)yy + 50 ), new StringFormat());
		}

		internal static void DrawEndpointMarkers(Graphics g, int x1, int y1, int x2, int y2, Brush b, Pen p, int size)
		{
			double len = System.Math.Sqrt((double)((x1-x2)*(x1-x2)+(y1-y2)*(y1-y2)));
			// Half the length measured back from the end point gives the midpoint, so markers go
			// at the start, middle and end.
			Point pt = CalculatePointAlongLine( x1, y1, x2, y2, (int)(len/2));
			int x11 = pt.X - size/2, y11 = pt.Y - size/2;
			int x22 = x1 - size/2, y22 = y1 - size/2;
			int x33 = x2 - size / 2, y33 = y2 - size/2;

			// Each marker is outlined at size by size and filled inset by one pixel, centered on
			// its point.
			g.DrawRectangle(p, x11, y11, size, size);
			g.FillRectangle(b, x11 + 1, y11 + 1, size - 1, size - 1);
			g.DrawRectangle(p, x22, y22, size, size);
			g.FillRectangle(b, x22 + 1, y22 + 1, size - 1, size - 1);
			g.DrawRectangle(p, x33, y33, size, size);
			g.FillRectangle(b, x33 + 1, y33 + 1, size - 1, size - 1);
		}

		internal static void DrawIconAtPosition(Graphics g, int x1, int y1, int x2, int y2, Icon ico, ArrowPosition position)
		{
			Point pt = new Point(0,0);
			// Compared by reference: only the static Begin and End instances place the icon 15
			// pixels in from an end point. Any other instance, even with the same Position, takes
			// the last branch.
			if( position == ArrowPosition.Begin )
			{
				pt = CalculatePointAlongLine( x1, y1, x2, y2, 15);
			}
			else if( position == ArrowPosition.End)
			{
				pt = CalculatePointAlongLine( x2, y2, x1, y1, 15);
			}
			else
			{
				double s = System.Math.Sqrt((double)((x1-x2)*(x1-x2)+(y1-y2)*(y1-y2)));
				double size = s*position.Position;
				// Measured back from (x2, y2), so Middle gives the midpoint.
				pt = CalculatePointAlongLine( x1, y1, x2, y2, (int)size);
			}

			// Shifting by 16 centers a 32-by-32 icon on the point.
			pt.X -= 16; pt.Y -= 16;
			g.DrawIcon( ico, pt.X, pt.Y);
		}

		/// <summary>
		/// Returns the point size pixels back from (x2, y2) toward (x1, y1), truncated to int. For
		/// (0, 0) to (30, 40) and size 10: deltaX 30, deltaY 40, k = 0.6, sideX 6, sideY 8, giving
		/// (24, 32).
		/// </summary>
		internal static Point CalculatePointAlongLine(int x1, int y1, int x2, int y2, int size)
		{
			double deltaX, deltaY;
			
			deltaX = x2 - x1;
			if (x2 < x1)
				deltaX = x1 - x2;

			deltaY = y1 - y2;
			if (y2 > y1)
				deltaY = y2 - y1;

			double slope = deltaY / deltaX;
			double k = 0;
			// For a vertical line k stays 0 and the whole size goes to y; if the two points
			// coincide, the result lies size pixels above them.
			if (deltaX!= 0)
				k = 1 / System.Math.Sqrt(1 + slope * slope);

			double sideX = size * k;

			double sideY = 0;
			if (deltaX != 0)
				sideY = slope * sideX;
			else
				sideY = size;

			double midX = x2 > x1 ? x2 - sideX : x2 + sideX;
			double midY = y2 < y1 ? y2 + sideY : y2 - sideY;

			return new Point((int)midX, (int)midY);
		}
		
		internal static void DrawResizeHandles( Graphics g, int x, int y, int width, int height)
		{
			Pen picPen = new Pen(SystemBrushes.ScrollBar);
			picPen.Width = 6;
			// A 6-pixel pen centered 3 pixels in covers the outermost 6 pixels of the width by
			// height area as a border.
			g.DrawRectangle(picPen, 3, 3, width-6, height-6);
			// Eight 6-by-6 black squares at the corners and edge midpoints, then a white 4-by-4
			// fill inside each.
			g.DrawRectangle( Pens.Black, 0,0,6,6);
			g.DrawRectangle( Pens.Black, 0,height-7,6,6);
			g.DrawRectangle( Pens.Black, 0,height/2-3,6,6);
			g.DrawRectangle( Pens.Black, width-7,height-7,6,6);
			g.DrawRectangle( Pens.Black, width-7,0,6,6);
			g.DrawRectangle( Pens.Black, width-7,height/2-3,6,6);
			g.DrawRectangle( Pens.Black, width/2-3,0,6,6);
			g.DrawRectangle( Pens.Black, width/2-3,height-7,6,6);

			g.FillRectangle(Brushes.White, 1, 1, 4, 4);
			g.FillRectangle(Brushes.White, 1, height - 5, 4, 4);
			g.FillRectangle(Brushes.White, 1, height/2-2, 4, 4);
			g.FillRectangle(Brushes.White, width - 5, 1, 4, 4);	
			g.FillRectangle(Brushes.White, width - 5, height - 5, 4, 4);	
			g.FillRectangle(Brushes.White, width - 5, height/2-2, 4, 4);	

			g.FillRectangle(Brushes.White, width /2-2, 1, 4, 4);
			g.FillRectangle(Brushes.White, width /2-2, height - 5, 4, 4);
		}

		/// <summary>
		/// Fills four trapezoids, each between an outer edge one pixel inside the rectangle and an
		/// inner edge thickness pixels further in. Left and top use ControlLightLight, bottom and
		/// right use ControlDark, which gives a raised look.
		/// </summary>
		internal static void Draw3DFrame( Graphics g, int x, int y, int width, int height, int thickness)
		{
			GraphicsPath gp = new GraphicsPath();
			//Draw left
			gp.AddLine( x + 1, y + 1, x + 1, y + height -2 );
			gp.AddLine( x + 1, y + 1, x + thickness + 1, y + thickness + 1);
			gp.AddLine( x + thickness + 1, y + thickness + 1, x + thickness + 1, y + height - thickness - 2);
			gp.AddLine( x + thickness + 1, y + height - thickness - 2 , x + 1, y + height - 2);
			g.FillPath( SystemBrushes.ControlLightLight, gp);
			// Reset empties the path so each side is filled on its own.
			gp.Reset();
			//Draw top
			gp.AddLine( x + 1, y + 1, x + width - 2, y + 1);
			gp.AddLine( x + 1, y + 1, x + thickness + 1, y + thickness + 1);
			gp.AddLine( x + thickness + 1, y + thickness + 1, x + width - thickness - 2, y + thickness + 1);
			gp.AddLine( x + width - thickness - 2, y + thickness + 1 , x + width - 1 , y + 1);
			g.FillPath( SystemBrushes.ControlLightLight, gp);
			gp.Reset();
			//Draw Bottom
			gp.AddLine( x + 1, y + height - 1, x + width - 1, y + height - 1);
			gp.AddLine( x + 1, y + height - 1, x + thickness + 1, y + height - thickness - 1);
			gp.AddLine( x + thickness + 1, y + height - thickness - 1, x + width - thickness - 2, y + height - thickness - 1);
			gp.AddLine( x + width - thickness - 2, y + height - thickness - 1 , x + width - 1 , y + height - 1);
			g.FillPath( SystemBrushes.ControlDark, gp);
			gp.Reset();
			//Draw right
			gp.AddLine( x + width - 1, y + 1, x + width - 1, y + height - 2);
			gp.AddLine( x + width - 1, y + 1, x + width - thickness - 2, y + thickness + 1);
			gp.AddLine( x + width - thickness - 2, y + thickness + 1, x + width - thickness - 2, y + height - thickness -2);
			gp.AddLine( x + width - thickness - 2, y + height - thickness - 2 , x + width - 1 , y + height - 2);
			g.FillPath( SystemBrushes.ControlDark, gp);
		}

		/// <summary>
		/// Returns the perpendicular distance from c to the infinite line through a and b,
		/// truncated to int.
		/// </summary>
		internal static  int GetDistanceToLine( Point a, Point b, Point c)
		{
			// Vertical and horizontal lines are measured directly, which also keeps the divisor
			// below from being zero.
			if( a.X == b.X)
				return System.Math.Abs( c.X - a.X);
			if( a.Y == b.Y)
				return System.Math.Abs( c.Y - a.Y);
			
			double x, y, x1, y1;
			if( a.X > b.X)
			{
				x = b.X; y = b.Y;
				x1 = a.X; y1 = a.Y;
			}
			else
			{
				x = a.X; y = a.Y;
				x1 = b.X; y1 = b.Y;
			}

			double k = (y1 - y) / (x1 - x);

			double k1 = 1/ System.Math.Sqrt( 1 + k * k);

			double b1 = y -  k * x;

			if((y - (k * x + b1)) > 2)
				System.Windows.Forms.MessageBox.Show("error");

			// The vertical gap between c and the line at c.X, times the cosine k1, is the
			// perpendicular distance. For a (0, 0), b (10, 10) and c (10, 0), the gap is 10, k1 is
			// about 0.707, and the result is 7.
			double ys2 = k * c.X + b1;
			double dix = System.Math.Abs( c.Y- ys2);

			double movex = dix*k1;
			return (int)movex;
		}
	}
}
