using System;

using C1.C1Flash.Util;

namespace C1.C1Flash
{
	/// <summary>
	/// A Windows device context. Metafile playback keeps the mapping state of the records in it
	/// (map mode, window and viewport, world transform) and turns logical units into device units
	/// with it.
	/// </summary>
	internal class DeviceContext : IDisposable
	{
		private IntPtr hdc;
		private bool screen;

		/// <summary>
		/// Gets a device context of the screen.
		/// </summary>
		/// <param name="screen">True for the screen's own device context; false for a memory device
		/// context compatible with the screen, whose state can be changed without touching the
		/// screen.</param>
		internal DeviceContext(bool screen)
		{
			this.screen = screen;
			hdc = screen ? NativeMethods.GetDC(IntPtr.Zero) : NativeMethods.CreateCompatibleDC(IntPtr.Zero);
		}

		/// <summary>
		/// The handle of the device context.
		/// </summary>
		internal IntPtr Hdc
		{
			get
			{
				return hdc;
			}
		}

		/// <summary>
		/// Gives the device context back: the screen's is released, a memory one deleted.
		/// </summary>
		public void Dispose()
		{
			if (hdc != IntPtr.Zero)
			{
				if (screen)
				{
					NativeMethods.ReleaseDC(IntPtr.Zero, hdc);
				}
				else
				{
					NativeMethods.DeleteDC(hdc);
				}
				hdc = IntPtr.Zero;
			}
		}
	}
}
