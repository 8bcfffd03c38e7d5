/*
 * Wraps a WinForms HScrollBar and passes its Scroll events to a ScrollOwner through
 * HandleScrollEvents. Its properties pass size, location, visibility, range and step values
 * straight to the bar. The setters reject or clamp bad values rather than letting the bar throw.
 * IsVisibleSet keeps the last visibility requested, apart from the bar's own Visible, which
 * WinForms reports as false while the bar is not actually shown. Dispose(true) unhooks the handler
 * and disposes the bar once; later calls do nothing.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// Horizontal scroll bar wrapper that forwards scrolling to its owner.
	/// </summary>
	[Serializable, TypeConverter(typeof(GenericTypeConverter))]
	internal class HorizontalScrollBarWrapper : IDisposable
	{
		/// <summary>
		/// May be null, and then scroll events are simply dropped.
		/// </summary>
		private ScrollOwner baseOwner = null;
		private bool bVisible = false;
		/// <summary>
		/// Makes sure the event handler is unhooked and the bar disposed only once.
		/// </summary>
		private bool bDisposed = false;
		private HScrollBar sBar = null ;


		// ======================================================= constructor ============================
		internal HorizontalScrollBarWrapper(ScrollOwner owner)
		{
			baseOwner = owner;

			#region  sBar
			sBar = new HScrollBar();
			sBar.Cursor = Cursors.Default;
			// An empty 0..0 range leaves nothing to scroll until the owner sets MaximumValue.
			sBar.Minimum = sBar.Maximum = 0;
			sBar.Scroll += new ScrollEventHandler(OnScrollbarScroll);
			#endregion
		} // end of constructor

		#region IDisposable Members
		void IDisposable.Dispose()
		{
			Dispose(true);
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		public virtual void  Dispose(bool disposing)
		{
			if (!bDisposed)
			{
				if(disposing)
				{
					// Removing a new delegate instance works because delegates compare equal by
					// target and method.
					sBar.Scroll -= new ScrollEventHandler(OnScrollbarScroll);
					sBar.Dispose();
				}
				bDisposed = true;
			}		
		}
		#endregion

		private void OnScrollbarScroll(object sender, ScrollEventArgs se)
		{
			if (baseOwner!= null)
				baseOwner.HandleScrollEvents(se);
		}


		internal HScrollBar ScrollBar
		{
			get{ return sBar;}
		}

		// ==================[ properties - UI properties] =================================
		/// <summary>
		/// Height
		/// </summary>
		public int ScrollBarHeight
		{
			get{ return sBar.Height;}
			set{ sBar.Height = value;}
		}

		/// <summary>
		/// Width
		/// </summary>
		internal int ScrollBarWidth
		{
			get{ return sBar.Width;}
			set{ sBar.Width = value;}
		}

		/// <summary>
		/// Visible
		/// </summary>
		internal bool IsVisible
		{
			get{ return sBar.Visible;}
			set
			{
				sBar.Visible = value;
				bVisible = value;
			}
		}
		/// <summary>
		/// Can be set without touching the bar, so the owner can record a wanted state by itself.
		/// </summary>
		internal bool IsVisibleSet
		{
			get{ return bVisible;}
			set{ bVisible = value;}
		}

		/// <summary>
		/// Location
		/// </summary>
		internal Point ScrollBarLocation
		{
			get
			{
				return sBar.Location;
			}
			set
			{
				sBar.Location = value;
			}
		}

		#region  scroll bar specific properties
		internal int MaximumValue
		{
			get{ return sBar.Maximum;}
			set{ sBar.Maximum = value;}
		}
		internal int MinimumValue
		{
			get{ return sBar.Minimum;}
			set{ sBar.Minimum = value;}
		}
		internal int LargeChangeValue
		{
			get{ return sBar.LargeChange;}
			set
			{
				// Zero or negative steps are ignored, so setting 0 or -5 keeps the previous
				// LargeChange.
				if (value > 0)
					sBar.LargeChange = value;
			}
		}
		internal int SmallChangeValue
		{
			get{ return sBar.SmallChange;}
			set
			{
				if (value > 0)
					sBar.SmallChange = value;
			}
		}
		internal int ScrollValue
		{
			get{ return sBar.Value;}
			set
			{
				// Clamps to the bar's range, because HScrollBar.Value throws outside it; with
				// range 0..100, 150 becomes 100 and -3 becomes 0.
				if (value < sBar.Minimum) value = sBar.Minimum;
				if (value > sBar.Maximum) value = sBar.Maximum;
				sBar.Value = value;
			}
		}
		#endregion
		public override string ToString()
		{
			return	"Horizontal ScrollBar";
		}
	}
} // end of namespace
