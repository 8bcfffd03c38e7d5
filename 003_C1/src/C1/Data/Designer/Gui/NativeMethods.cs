using System;
using System.Runtime.InteropServices;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// USER32 calls of the designer windows. Used only on Windows (see
	/// ToolWindowBaseCtrl.ProcessAccelerator).
	/// </summary>
	internal sealed class NativeMethods
	{
		private NativeMethods()
		{
		}

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
	}
}
