using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// An element of the slide canvas: a navigation button or a page text, with the layout settings
	/// of the slide Entity it edits. Location and Size are in slide pixels. The public properties are
	/// the ones the designer's property grid shows.
	/// </summary>
	internal abstract class UIElement
	{
		/// <summary>
		/// Selected on the canvas. Only ScrollOwner sets it.
		/// </summary>
		internal bool Selected = false;

		/// <summary>
		/// The canvas holding the element, set by its element collection; it is redrawn on every change.
		/// </summary>
		internal ScrollOwner owner = null;

		private Rectangle bounds;
		private string text;
		private bool visible = true;
		private Font font = null;
		private Color foreColor = Color.Empty;
		private ContentAlignment textAlign = ContentAlignment.MiddleCenter;

		protected UIElement(Rectangle rc, string text)
		{
			this.bounds = rc;
			this.text = text;
		}

		#region properties
		public virtual string Text
		{
			get { return text; }
			set { text = value; Changed(); }
		}

		public Point Location
		{
			get { return bounds.Location; }
			set { bounds.Location = value; Changed(); }
		}

		public virtual Size Size
		{
			get { return bounds.Size; }
			set { bounds.Size = value; Changed(); }
		}

		/// <summary>
		/// Written back to the slide; the canvas draws every element it holds.
		/// </summary>
		[DefaultValue(true)]
		public bool Visible
		{
			get { return visible; }
			set { visible = value; Changed(); }
		}

		/// <summary>
		/// A null font reads as the Windows Forms default font, as in Entity.
		/// </summary>
		public virtual Font Font
		{
			get { return (font == null) ? Control.DefaultFont : font; }
			set { font = value; Changed(); }
		}

		/// <summary>
		/// Color.Empty reads as the default control text color, as in Entity.
		/// </summary>
		public Color ForeColor
		{
			get { return (foreColor == Color.Empty) ? Control.DefaultForeColor : foreColor; }
			set { foreColor = value; Changed(); }
		}

		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment TextAlign
		{
			get { return textAlign; }
			set { textAlign = value; Changed(); }
		}

		internal Rectangle Bounds
		{
			get { return bounds; }
		}

		/// <summary>
		/// The size "Use Default" gives back to the element.
		/// </summary>
		protected abstract Size DefaultSize { get; }
		#endregion

		#region methods
		internal void ResetDefault()
		{
			this.Size = DefaultSize;
		}

		/// <summary>
		/// Takes the text settings of a slide entity. Location and size stay as constructed: the
		/// designer decides them itself.
		/// </summary>
		internal void ReadFrom(Entity e)
		{
			this.text = e.Text;
			this.visible = e.Visible;
			this.font = e.Font;
			this.foreColor = e.ForeColor;
			this.textAlign = e.TextAlign;
			Changed();
		}

		/// <summary>
		/// Writes the element's layout and text settings back to a slide entity.
		/// </summary>
		internal void WriteTo(Entity e)
		{
			e.Location = this.Location;
			e.Size = this.Size;
			e.Visible = this.visible;
			e.Text = this.text;
			e.Font = this.Font;
			e.ForeColor = this.ForeColor;
			e.TextAlign = this.textAlign;
		}

		/// <summary>
		/// Draws the element into rc, its bounds on the canvas.
		/// </summary>
		internal abstract void Draw(Graphics g, Rectangle rc);

		protected void Changed()
		{
			if (owner != null)
				owner.Invalidate();
		}
		#endregion
	}
}
