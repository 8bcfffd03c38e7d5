using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// Wraps a VScrollBar and forwards its Scroll events to the owning ScrollOwner; the wrapper
	/// owns and disposes the bar.
	/// </summary>
	[Serializable, TypeConverter(typeof(GenericTypeConverter))]
	internal class VerticalScrollBarHost : IDisposable
	{
		// data
		ScrollOwner _owner = null;
		bool _visible = false;

		bool		_fDisposed = false;
		VScrollBar	_vscrollbar = null;

		internal VerticalScrollBarHost(ScrollOwner owner)
		{
			_owner = owner;

			_vscrollbar = new VScrollBar();
			_vscrollbar.Cursor = Cursors.Default;
			// An empty range of 0 to 0 until the owner sets real bounds.
			_vscrollbar.Minimum = _vscrollbar.Maximum = 0;
			_vscrollbar.Scroll += new ScrollEventHandler(OnScroll);
		}

		#region IDisposable interface
		void IDisposable.Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Safe to call more than once; the flag stops a second unhook and dispose.
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
			if (!_fDisposed)
			{
				if (disposing)
				{
					// Unhooking before disposing keeps a late Scroll event from reaching the
					// owner.
					_vscrollbar.Scroll -= new ScrollEventHandler(OnScroll);
					_vscrollbar.Dispose();
				}
				_fDisposed = true;
			}
		}
		#endregion

		#region event-handling
		void OnScroll(object sender, ScrollEventArgs e)
		{
			// With no owner, scroll events are dropped.
			if (_owner != null)
			{
				_owner.HandleScrollEvents(e);
			}
		}
		#endregion

		#region property definitions
		internal VScrollBar ScrollBar { get { return this._vscrollbar; } }

		// width of the vscrollbar itself
		public int Width { get { return _vscrollbar.Width; } set { _vscrollbar.Width = value; } }

		// height of the vscrollbar itself
		internal int Height { get { return _vscrollbar.Height; } set { _vscrollbar.Height = value; } }

		// whether the vscrollbar is visible to the user or not
		internal bool Visible { get { return _vscrollbar.Visible; } set { _vscrollbar.Visible = value; _visible = value; } }

		internal bool VisibleFlag { get { return this._visible; } set { this._visible = value; } }

		// position of the top-left corner of the vscrollbar relative to its parent control
		internal Point Location { get { return this._vscrollbar.Location; } set { this._vscrollbar.Location = value; } }

		// the maximum value that can be assigned/searched for in a (vscroll)bar.
		internal int Maximum { get { return this._vscrollbar.Maximum; } set { this._vscrollbar.Maximum = value; } }

		// the minimum value that can be assigned/searched for in a (vscroll)bar.
		internal int Minimum { get { return this._vscrollbar.Minimum; } set { this._vscrollbar.Minimum = value; } }

		// the amount by which the value of the slider changes if the user hits the "page up/down" type keys
		internal int LargeChange
		{
			get { return this._vscrollbar.LargeChange; }
			set
			{
				// Negative values are ignored and the old value kept, since the bar itself rejects
				// them.
				if (value >= 0)
					this._vscrollbar.LargeChange = value;
			}
		}

		// the amount by which the value of the slider changes if the user hits the "+/- or arrow" type keys
		internal int SmallChange
		{
			get { return this._vscrollbar.SmallChange; }
			set
			{
				if (value >= 0)
					this._vscrollbar.SmallChange = value;
			}
		}

		// the value of a scrollbar is between its minimum and maximum; this property represents
		// the value that lies some where between these two range of values defined by the user
		internal int Value
		{
			get { return this._vscrollbar.Value; }
			set
			{
				// Clamps to the range before assigning, so out-of-range input is pinned to an end
				// instead of throwing; e.g. with 0 to 50, setting 80 gives 50.
				if (value < this._vscrollbar.Minimum)
					value = this._vscrollbar.Minimum;
				if (value > (this._vscrollbar.Maximum))
					value = this._vscrollbar.Maximum;
				this._vscrollbar.Value = value;
			}
		}
		#endregion

		public override string ToString()
		{
			return "Vertical ScrollBar";
		}
	}
}
