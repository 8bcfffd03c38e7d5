using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// The slide canvas of the designer: draws the slide (BackColor is the slide's background) with
	/// its elements, optional rulers and grid, scrolls it with its two scroll bar wrappers, and lets
	/// the user select, move and align the elements. It also carries the slide's interval and mode
	/// while the designer edits them.
	/// </summary>
	internal class ScrollOwner : Control
	{
		// the gap between the rulers and the slide, and the ruler thickness, in pixels
		private const int SlideMargin = 10;
		private const int RulerSize = 16;
		// grid and ruler tick spacing, in slide pixels
		private const int GridSize = 10;

		private Size slideSize = new Size(550, 400);
		private bool showGrid = false;
		private bool showRulers = true;
		private int scrollX = 0;
		private int scrollY = 0;

		private HorizontalScrollBarWrapper hScroll;
		private VerticalScrollBarHost vScroll;

		// dragging the selection
		private bool dragging = false;
		private bool moved = false;
		private Point dragStart;

		/// <summary>
		/// The elements on the canvas, drawn in order; the last one is on top.
		/// </summary>
		internal readonly ElementCollection Elements;

		/// <summary>
		/// Interval between pages, in seconds.
		/// </summary>
		internal decimal IntervalSeconds = 3;

		/// <summary>
		/// The slide mode.
		/// </summary>
		internal SlideMode SlideMode;

		/// <summary>
		/// Raised when the selection changes, and after the selected elements are moved or aligned.
		/// </summary>
		internal event EventHandler SelectionChanged;

		internal ScrollOwner()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			Elements = new ElementCollection(this);

			hScroll = new HorizontalScrollBarWrapper(this);
			vScroll = new VerticalScrollBarHost(this);
			hScroll.IsVisible = false;
			vScroll.Visible = false;
			Controls.Add(hScroll.ScrollBar);
			Controls.Add(vScroll.ScrollBar);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				hScroll.Dispose(true);
				vScroll.Dispose(true);
			}
			base.Dispose(disposing);
		}

		#region properties
		/// <summary>
		/// The slide size in pixels.
		/// </summary>
		internal Size SlideSize
		{
			get { return slideSize; }
			set { slideSize = value; UpdateScrollBars(); }
		}

		/// <summary>
		/// Show the grid on the slide.
		/// </summary>
		internal bool ShowGrid
		{
			get { return showGrid; }
			set { showGrid = value; Invalidate(); }
		}

		/// <summary>
		/// Show the rulers along the top and left edges.
		/// </summary>
		internal bool ShowRulers
		{
			get { return showRulers; }
			set { showRulers = value; UpdateScrollBars(); }
		}

		/// <summary>
		/// The number of selected elements.
		/// </summary>
		internal int SelectedCount
		{
			get
			{
				int count = 0;
				foreach (UIElement ele in Elements)
				{
					if (ele.Selected)
						count++;
				}
				return count;
			}
		}

		// where slide pixel (0, 0) is drawn on the control
		private Point SlideOrigin
		{
			get
			{
				int ruler = showRulers ? RulerSize : 0;
				return new Point(ruler + SlideMargin - scrollX, ruler + SlideMargin - scrollY);
			}
		}
		#endregion

		#region layout and scrolling
		/// <summary>
		/// Lays out the scroll bars for the slide size, the rulers and the control size, keeps the
		/// scroll position in range, and redraws.
		/// </summary>
		internal void UpdateScrollBars()
		{
			int ruler = showRulers ? RulerSize : 0;
			int totalW = slideSize.Width + 2 * SlideMargin;
			int totalH = slideSize.Height + 2 * SlideMargin;
			int viewW = ClientSize.Width - ruler;
			int viewH = ClientSize.Height - ruler;

			// A bar shown for one direction takes room from the other, so each is decided twice.
			bool needH = totalW > viewW;
			bool needV = totalH > (needH ? viewH - hScroll.ScrollBarHeight : viewH);
			if (needV) viewW -= vScroll.Width;
			needH = totalW > viewW;
			if (needH) viewH -= hScroll.ScrollBarHeight;

			scrollX = needH ? Math.Max(0, Math.Min(scrollX, totalW - viewW)) : 0;
			scrollY = needV ? Math.Max(0, Math.Min(scrollY, totalH - viewH)) : 0;

			hScroll.IsVisible = needH;
			if (needH)
			{
				hScroll.ScrollBarLocation = new Point(0, ClientSize.Height - hScroll.ScrollBarHeight);
				hScroll.ScrollBarWidth = Math.Max(0, ClientSize.Width - (needV ? vScroll.Width : 0));
				hScroll.MinimumValue = 0;
				hScroll.MaximumValue = totalW - 1;
				hScroll.LargeChangeValue = viewW;
				hScroll.SmallChangeValue = GridSize;
				hScroll.ScrollValue = scrollX;
			}
			vScroll.Visible = needV;
			if (needV)
			{
				vScroll.Location = new Point(ClientSize.Width - vScroll.Width, 0);
				vScroll.Height = Math.Max(0, ClientSize.Height - (needH ? hScroll.ScrollBarHeight : 0));
				vScroll.Minimum = 0;
				vScroll.Maximum = totalH - 1;
				vScroll.LargeChange = Math.Max(1, viewH);
				vScroll.SmallChange = GridSize;
				vScroll.Value = scrollY;
			}
			Invalidate();
		}

		/// <summary>
		/// Scroll events of both scroll bar wrappers.
		/// </summary>
		internal void HandleScrollEvents(ScrollEventArgs e)
		{
			if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
				scrollX = e.NewValue;
			else
				scrollY = e.NewValue;
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateScrollBars();
		}
		#endregion

		#region selection
		/// <summary>
		/// Clears the selection.
		/// </summary>
		internal void ClearSelection()
		{
			bool changed = false;
			foreach (UIElement ele in Elements)
			{
				if (ele.Selected)
				{
					ele.Selected = false;
					changed = true;
				}
			}
			if (changed)
			{
				Invalidate();
				OnSelectionChanged();
			}
		}

		/// <summary>
		/// Ends the editing once the designer has written the elements back: clears the selection
		/// and removes every element from the canvas.
		/// </summary>
		internal void EndEditing()
		{
			ClearSelection();
			while (Elements.Count > 0)
				Elements.Remove(Elements[Elements.Count - 1]);
			Invalidate();
		}

		private void OnSelectionChanged()
		{
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		// the topmost element under a point of the control, or null
		private UIElement HitTest(Point pt)
		{
			Point origin = SlideOrigin;
			pt.Offset(-origin.X, -origin.Y);
			for (int i = Elements.Count - 1; i >= 0; i--)
			{
				if (Elements[i].Bounds.Contains(pt))
					return Elements[i];
			}
			return null;
		}
		#endregion

		#region alignment
		// The selected elements are aligned to the first selected one in canvas order.
		private delegate Point AlignTo(Rectangle reference, Rectangle bounds);

		private void AlignSelection(AlignTo align)
		{
			UIElement reference = null;
			foreach (UIElement ele in Elements)
			{
				if (!ele.Selected)
					continue;
				if (reference == null)
					reference = ele;
				else
					ele.Location = align(reference.Bounds, ele.Bounds);
			}
			if (reference != null)
				OnSelectionChanged();
		}

		/// <summary>
		/// Aligns the left edges.
		/// </summary>
		internal void AlignLeft()
		{
			AlignSelection((r, b) => new Point(r.Left, b.Top));
		}

		/// <summary>
		/// Aligns the right edges.
		/// </summary>
		internal void AlignRight()
		{
			AlignSelection((r, b) => new Point(r.Right - b.Width, b.Top));
		}

		/// <summary>
		/// Aligns the horizontal centers.
		/// </summary>
		internal void AlignCenter()
		{
			AlignSelection((r, b) => new Point(r.Left + (r.Width - b.Width) / 2, b.Top));
		}

		/// <summary>
		/// Aligns the top edges.
		/// </summary>
		internal void AlignTop()
		{
			AlignSelection((r, b) => new Point(b.Left, r.Top));
		}

		/// <summary>
		/// Aligns the bottom edges.
		/// </summary>
		internal void AlignBottom()
		{
			AlignSelection((r, b) => new Point(b.Left, r.Bottom - b.Height));
		}

		/// <summary>
		/// Aligns the vertical middles.
		/// </summary>
		internal void AlignMiddle()
		{
			AlignSelection((r, b) => new Point(b.Left, r.Top + (r.Height - b.Height) / 2));
		}
		#endregion

		#region mouse
		/// <summary>
		/// A click selects the element under the mouse (Ctrl adds it to or removes it from the
		/// selection); a click on the empty slide clears the selection. Dragging moves the selection.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			UIElement ele = HitTest(new Point(e.X, e.Y));
			if (ele == null)
			{
				ClearSelection();
				return;
			}
			if ((Control.ModifierKeys & Keys.Control) != 0)
			{
				ele.Selected = !ele.Selected;
			}
			else if (!ele.Selected)
			{
				foreach (UIElement other in Elements)
					other.Selected = false;
				ele.Selected = true;
			}
			Invalidate();
			OnSelectionChanged();
			dragging = ele.Selected;
			moved = false;
			dragStart = new Point(e.X, e.Y);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!dragging)
				return;
			int dx = e.X - dragStart.X;
			int dy = e.Y - dragStart.Y;
			if (dx == 0 && dy == 0)
				return;
			foreach (UIElement ele in Elements)
			{
				if (ele.Selected)
					ele.Location = new Point(ele.Location.X + dx, ele.Location.Y + dy);
			}
			dragStart = new Point(e.X, e.Y);
			moved = true;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (dragging && moved)
				OnSelectionChanged();
			dragging = false;
		}
		#endregion

		#region painting
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(SystemColors.AppWorkspace);

			Point origin = SlideOrigin;
			Rectangle slide = new Rectangle(origin, slideSize);
			using (SolidBrush brush = new SolidBrush(BackColor))
			{
				g.FillRectangle(brush, slide);
			}
			g.DrawRectangle(SystemPens.ControlDarkDark, slide.X - 1, slide.Y - 1, slide.Width + 1, slide.Height + 1);

			if (showGrid)
			{
				for (int x = 0; x < slideSize.Width; x += GridSize)
				{
					for (int y = 0; y < slideSize.Height; y += GridSize)
						g.FillRectangle(Brushes.Gray, origin.X + x, origin.Y + y, 1, 1);
				}
			}

			foreach (UIElement ele in Elements)
			{
				Rectangle rc = ele.Bounds;
				rc.Offset(origin);
				ele.Draw(g, rc);
				if (ele.Selected)
				{
					rc.Inflate(2, 2);
					using (Pen pen = new Pen(Color.Black))
					{
						pen.DashStyle = DashStyle.Dot;
						g.DrawRectangle(pen, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
					}
				}
			}

			if (showRulers)
				DrawRulers(g, origin);
			base.OnPaint(e);
		}

		// Ticks every GridSize pixels, longer every 50, numbered every 100, from the slide's origin.
		private void DrawRulers(Graphics g, Point origin)
		{
			g.FillRectangle(SystemBrushes.Control, 0, 0, ClientSize.Width, RulerSize);
			g.FillRectangle(SystemBrushes.Control, 0, 0, RulerSize, ClientSize.Height);
			g.DrawLine(SystemPens.ControlDark, RulerSize - 1, RulerSize - 1, ClientSize.Width, RulerSize - 1);
			g.DrawLine(SystemPens.ControlDark, RulerSize - 1, RulerSize - 1, RulerSize - 1, ClientSize.Height);
			using (Font font = new Font(Font.FontFamily, 6.5f))
			{
				for (int v = 0; v <= Math.Max(slideSize.Width, slideSize.Height); v += GridSize)
				{
					int len = (v % 100 == 0) ? RulerSize / 2 : (v % 50 == 0) ? RulerSize / 3 : RulerSize / 5;
					int x = origin.X + v;
					int y = origin.Y + v;
					if (v <= slideSize.Width && x >= RulerSize)
					{
						g.DrawLine(SystemPens.ControlText, x, RulerSize - len, x, RulerSize - 1);
						if (v % 100 == 0)
							g.DrawString(v.ToString(), font, SystemBrushes.ControlText, x + 1, 0);
					}
					if (v <= slideSize.Height && y >= RulerSize)
					{
						g.DrawLine(SystemPens.ControlText, RulerSize - len, y, RulerSize - 1, y);
						if (v % 100 == 0)
							g.DrawString(v.ToString(), font, SystemBrushes.ControlText, 0, y + 1);
					}
				}
			}
			g.FillRectangle(SystemBrushes.Control, 0, 0, RulerSize, RulerSize);
		}
		#endregion
	}

	/// <summary>
	/// The elements of a canvas. Adding an element makes the canvas its owner, so its changes
	/// redraw the canvas; removing it does not change its selection flag.
	/// </summary>
	internal class ElementCollection : CollectionBase
	{
		private ScrollOwner owner;

		internal ElementCollection(ScrollOwner owner)
		{
			this.owner = owner;
		}

		internal UIElement this[int index]
		{
			get { return (UIElement)InnerList[index]; }
		}

		/// <summary>
		/// Whether the element is on the canvas.
		/// </summary>
		internal bool Contains(UIElement ele)
		{
			return InnerList.Contains(ele);
		}

		/// <summary>
		/// Adds the element on top of the others.
		/// </summary>
		internal void Add(UIElement ele)
		{
			InnerList.Add(ele);
			ele.owner = owner;
		}

		/// <summary>
		/// Removes the element.
		/// </summary>
		internal void Remove(UIElement ele)
		{
			InnerList.Remove(ele);
			ele.owner = null;
		}
	}
}
