/*
 * Gives managed code static entry points into Win32 window messaging, key state, scroll-bar state
 * and window scrolling, and paints 3D borders with GDI+ system pens. The message helpers take a
 * Control, read its handle and pack their arguments into wParam and lParam before calling the
 * private SendMessage or PostMessage imports. The scroll helpers build a ScrollInfo whose mask
 * names the fields to read or write, call GetScrollInfo or SetScrollInfo, and return one field or
 * the call's result. DrawBorder3D shrinks the rectangle and combines two edge painters, one for
 * the top and left edges and one for the bottom and right edges, into one or two rings. The class
 * keeps no state, so each call stands alone.
 */
using System;
using System.Security;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace C1.C1Flash.Util
{
	/// <summary>
	/// Thin managed wrappers over USER32 messaging, key state, scroll info and window scrolling,
	/// plus a GDI+ 3D border painter; all methods take a live window handle or a control whose
	/// Handle is read. The device context calls serve metafile playback.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal class NativeMethods
	{
		internal const int WindowStyleBorder = 8388608;
		internal const int WindowStyleVScroll = 2097152;
		internal const int WindowStyleHScroll = 1048576;
		internal const int WindowStyleChild = 67108864;
		internal const int WindowStyleClipSiblings = 33554432;
		internal const int ScrollFlagH = 8;
		internal const int ScrollFlagV = 32;
		internal const int MessageFlag128 = 128;
		internal const int MessageFlag512 = 512;
		internal const int MessageFlag16384 = 16384;
		internal const int MessageFlag131072 = 131072;
		internal const int MessageFlag1048576 = 1048576;
		internal const int MessageFlag4194304 = 4194304;
		internal const uint WindowStyleHighBit = 2147483648u;
		internal const int KeyCodeCapital = 20;
		internal const int MessageKeyDown = 256;
		internal const int MessageKeyUp = 257;
		internal const int MessageChar = 258;
		internal const int MessageMouseMove = 513;
		internal const int MessageLButtonDown = 514;
		internal const int MessageLButtonUp = 515;
		internal const int MessageRButtonDown = 516;
		internal const int MessageRButtonUp = 517;
		internal const int MessageRButtonDblClk = 518;
		internal const int MessageMButtonDown = 519;
		internal const int MessageMButtonUp = 520;
		internal const int MessageMButtonDblClk = 521;
		internal const int MessageSysKeyDown = 276;
		internal const int MessageSysKeyUp = 277;
		internal const int MessageMouseWheel = 522;
		internal const int MessageMouseMoveAlt = 512;
		internal const int MessageNcLButtonDown = 161;
		internal const int MessageNcLButtonUp = 162;
		internal const int MessageImeStartComposition = 269;
		internal const int MessageMouseHWheel = 794;
		internal const int MessageCapture = 215;
		internal const int MessageCommand = 201;
		internal const int MessageSysCommand = 186;
		internal const int MessageFlagA = 178;
		internal const int MessageFlagB = 179;
		internal const int MessageFlag132 = 132;
		internal const int NoneValue = -1;
		internal const int KeyCodeCapitalAlt = 20;
		internal const int MessageFlag144 = 144;
		internal const int MessageFlag145 = 145;
		internal const int MessageFlag120 = 120;
		internal const int ScrollCodeLineUp = 0;
		internal const int ScrollCodeLineDown = 1;
		internal const int ScrollCodePageUp = 2;
		internal const int ScrollCodePageDown = 3;
		internal const int ScrollCodeTop = 0;
		internal const int ScrollCodeBottom = 1;
		internal const int ScrollCodeThumbPosition = 2;
		internal const int ScrollCodeThumbTrack = 3;
		internal const int ScrollCodeEnd = 4;
		internal const int ScrollCodeStep5 = 5;
		internal const int ScrollCodeStep6 = 6;
		internal const int ScrollCodeStep7 = 7;
		internal const int ScrollCodeStep8 = 8;
		internal const int ScrollInfoRange = 1;
		internal const int ScrollInfoPage = 2;
		internal const int ScrollInfoPosition = 4;
		internal const int ScrollInfoDisableNoScroll = 8;
		internal const int ScrollInfoTrackPosition = 16;
		/// <summary>
		/// Equals the sum of the range, page, position and track-position flags: 1 + 2 + 4 + 16 =
		/// 23. The disable-no-scroll flag (8) is not included.
		/// </summary>
		internal const int ScrollInfoAll = 23;
		internal const int ScrollBarFlagH = 1;
		internal const int ScrollBarFlagV = 2;
		internal const int ScrollBarFlagCtl = 4;
		internal const int ScrollBarFlagBoth = 16;

		/// <summary>
		/// The imports are private, so callers go through the Control-based wrappers below. Those
		/// wrappers read Control.Handle, and WinForms creates the window at that point if it does
		/// not exist yet.
		/// </summary>
		[DllImport("USER32.DLL")]
		private static extern int SendMessage(IntPtr hwnd, int msgid, IntPtr wpar, IntPtr lpar);
		/// <summary>
		/// Passes the rectangle by reference, so the window procedure receives a pointer in lParam.
		/// SendMessageRect takes its argument by value, so anything the receiver writes only
		/// reaches the wrapper's local copy.
		/// </summary>
		[DllImport("USER32.DLL")]
		private static extern int SendMessage(IntPtr hwnd, int msgid, IntPtr wpar, ref NativeRect lpar);
		[DllImport("USER32.DLL")]
		private static extern int PostMessage(IntPtr hwnd, int msgid, IntPtr wpar, IntPtr lpar);
		[DllImport("USER32.DLL")]
		private static extern int GetKeyState(int vk);
		[DllImport("USER32.DLL")]
		private static extern int ScrollWindowEx(IntPtr hWnd, int dx, int dy, ref NativeRect clip, ref NativeRect scroll, IntPtr rgn, IntPtr scrOut, uint flags);

		[DllImport("USER32.DLL")]
		private static extern bool GetScrollInfo(IntPtr hwnd, int fnBar, ref ScrollInfo scroll);
		[DllImport("USER32.DLL")]
		private static extern int SetScrollInfo(IntPtr hwnd, int fnBar, ref ScrollInfo scroll, int fRedraw);

		// Device contexts, for metafile playback.
		[DllImport("USER32.DLL")]
		internal static extern IntPtr GetDC(IntPtr hwnd);
		/// <summary>
		/// A DC from GetDC must be returned with ReleaseDC for the same window. A DC from
		/// CreateCompatibleDC is freed with DeleteDC instead.
		/// </summary>
		[DllImport("USER32.DLL")]
		internal static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
		[DllImport("GDI32.DLL")]
		internal static extern IntPtr CreateCompatibleDC(IntPtr hdc);
		[DllImport("GDI32.DLL")]
		internal static extern bool DeleteDC(IntPtr hdc);

		/// <summary>
		/// The Send wrappers block until the target window has processed the message and return its
		/// result. The int arguments are widened to IntPtr.
		/// </summary>
		internal static int SendMessageInt(Control ctl, int msgid, int wpar, int lpar)
		{
			return SendMessage(ctl.Handle, msgid, (IntPtr)wpar, (IntPtr)lpar);
		}
		internal static int SendMessagePoint(Control ctl, int msgid, int wpar, Point lpar)
		{
			return SendMessage(ctl.Handle, msgid, (IntPtr)wpar, PointToLParam(lpar));
		}
		internal static int SendMessageWithIntLParam(Control ctl, int msgid, int wpar)
		{
			return SendMessage(ctl.Handle, msgid, (IntPtr)wpar, IntPtr.Zero);
		}
		internal static int SendMessageNoParams(Control ctl, int msgid)
		{
			return SendMessage(ctl.Handle, msgid, IntPtr.Zero, IntPtr.Zero);
		}
		internal static int SendMessageRect(Control ctl, int msgid, NativeRect rc)
		{
			return SendMessage(ctl.Handle, msgid, IntPtr.Zero, ref rc);
		}
		/// <summary>
		/// The Post wrappers queue the message and return at once, so the result only tells whether
		/// posting succeeded, not how the message was handled.
		/// </summary>
		internal static int PostMessageInt(Control ctl, int msgid, int wpar, int lpar)
		{
			return PostMessage(ctl.Handle, msgid, (IntPtr)wpar, (IntPtr)lpar);
		}
		internal static int PostMessagePoint(Control ctl, int msgid, int wpar, Point lpar)
		{
			return PostMessage(ctl.Handle, msgid, (IntPtr)wpar, PointToLParam(lpar));
		}
		internal static int PostMessageWithIntLParam(Control ctl, int msgid, int wpar)
		{
			return PostMessage(ctl.Handle, msgid, (IntPtr)wpar, IntPtr.Zero);
		}
		internal static int PostMessageNoParams(Control ctl, int msgid)
		{
			return PostMessage(ctl.Handle, msgid, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// The low bit of GetKeyState is the toggle state, so this reports whether Caps Lock is
		/// switched on, not whether the key is held down.
		/// </summary>
		internal static bool IsCapsLockOn()
		{
			return ((GetKeyState(KeyCodeCapital) & 0x01) != 0);
		}

		/// <summary>
		/// The bar argument is passed straight through as GetScrollInfo's bar selector. The call's
		/// result is ignored, and every field starts at zero from the ScrollInfo constructor.
		/// </summary>
		internal static int GetScrollTrackPosition(IntPtr hwnd, int bar)
		{
			ScrollInfo scroll = new ScrollInfo(ScrollInfoPosition | ScrollInfoTrackPosition);
			GetScrollInfo(hwnd, bar, ref scroll);
			return scroll.TrackPosition;
		}
		/// <summary>
		/// Uses the same mask as the track query but returns the committed position rather than the
		/// position during a thumb drag.
		/// </summary>
		internal static int GetScrollPosition(IntPtr hwnd, int bar)
		{
			ScrollInfo scroll = new ScrollInfo(ScrollInfoPosition | ScrollInfoTrackPosition);
			GetScrollInfo(hwnd, bar, ref scroll);
			return scroll.Position;
		}
		/// <summary>
		/// Returns Max minus Min; for example, Min 0 and Max 100 give 100. The page size is not
		/// subtracted.
		/// </summary>
		internal static int GetScrollRange(IntPtr hwnd, int bar)
		{
			ScrollInfo scroll = new ScrollInfo(ScrollInfoRange);
			GetScrollInfo(hwnd, bar, ref scroll);
			return scroll.Max - scroll.Min;
		}
		/// <summary>
		/// Only the position is written, because the mask has nothing else set. The final 1 asks
		/// Windows to redraw the bar.
		/// </summary>
		internal static int SetScrollPosition(IntPtr hwnd, int bar, int v)
		{
			ScrollInfo scroll = new ScrollInfo(ScrollInfoPosition);
			scroll.Position = v;
			return SetScrollInfo(hwnd, bar, ref scroll, 1);
		}
		/// <summary>
		/// Min keeps the constructor's 0 and is sent along with the range flag. For example, nmax
		/// 100 and npage 20 give a 0..100 range with a 20-unit page.
		/// </summary>
		internal static int SetScrollRange(IntPtr hwnd, int bar, int nmax, int npage)
		{
			ScrollInfo scroll = new ScrollInfo(ScrollInfoRange | ScrollInfoPage);
			scroll.Max = nmax;
			scroll.Page = (uint)npage;
			return SetScrollInfo(hwnd, bar, ref scroll, 1);
		}
		/// <summary>
		/// The same rectangle serves as both the scroll area and the clip, so content moved past
		/// its edges is cut off. Both output pointers are zero, so no update region or rectangle
		/// comes back.
		/// </summary>
		internal static int ScrollRectangle(IntPtr hwnd, ref NativeRect rc, int dx, int dy)
		{
			uint flags = ScrollBarFlagV;
			return ScrollWindowEx(hwnd, dx, dy, ref rc, ref rc, IntPtr.Zero, IntPtr.Zero, flags);
		}

		/// <summary>
		/// The shift binds tighter than the OR, so Y fills the high 16 bits and X the low bits. For
		/// example, X = 10 and Y = 3 give 3 &lt;&lt; 16 | 10 = 196618.
		/// </summary>
		internal static IntPtr PointToLParam(Point pt)
		{
			return (IntPtr)(pt.X | pt.Y << 16);
		}

		#region helpers
		/// <summary>
		/// Width and Height lose one pixel so that the Right and Bottom lines fall inside the area.
		/// For example, (0,0,10,10) puts the right edge at x = 9.
		/// </summary>
		internal static void DrawBorder3D(Graphics graphics, Rectangle rectangle, Border3DStyle style)
		{
			Pen penControl = SystemPens.Control;
			Pen penControlLightLight = SystemPens.ControlLightLight;
			Pen penControlDark = SystemPens.ControlDark;
			Pen penControlDarkDark = SystemPens.ControlDarkDark;
			rectangle.Width -= 1;
			rectangle.Height -= 1;

			// In the two-ring styles, Inflate(-1,-1) moves each side in by one pixel, so the
			// second pair of pens draws a ring just inside the first.
			switch (style)
			{
				case Border3DStyle.Raised:
					DrawRaisedInner(graphics, rectangle, penControl);
					DrawRaisedOuter(graphics, rectangle, penControlDarkDark);
					rectangle.Inflate(-1, -1);
					DrawRaisedInner(graphics, rectangle, penControlLightLight);
					DrawRaisedOuter(graphics, rectangle, penControlDark);
					break;
				case Border3DStyle.Sunken:
					DrawRaisedInner(graphics, rectangle, penControlDark);
					DrawRaisedOuter(graphics, rectangle, penControlLightLight);
					rectangle.Inflate(-1, -1);
					DrawRaisedInner(graphics, rectangle, penControlDarkDark);
					DrawRaisedOuter(graphics, rectangle, penControl);
					break;
				case Border3DStyle.Etched:
					DrawRaisedInner(graphics, rectangle, penControlDark);
					DrawRaisedOuter(graphics, rectangle, penControlLightLight);
					rectangle.Inflate(-1, -1);
					DrawRaisedInner(graphics, rectangle, penControlLightLight);
					DrawRaisedOuter(graphics, rectangle, penControlDark);
					break;
				case Border3DStyle.RaisedInner:
					DrawRaisedInner(graphics, rectangle, penControlLightLight);
					DrawRaisedOuter(graphics, rectangle, penControlDark);
					break;
				case Border3DStyle.RaisedOuter:
					DrawRaisedInner(graphics, rectangle, penControl);
					DrawRaisedOuter(graphics, rectangle, penControlDarkDark);
					break;
				case Border3DStyle.SunkenInner:
					DrawRaisedInner(graphics, rectangle, penControlDarkDark);
					DrawRaisedOuter(graphics, rectangle, penControl);
					break;
				case Border3DStyle.SunkenOuter:
					DrawRaisedInner(graphics, rectangle, penControlDark);
					DrawRaisedOuter(graphics, rectangle, penControlLightLight);
					break;
				case Border3DStyle.Bump:
					DrawRaisedInner(graphics, rectangle, penControl);
					DrawRaisedOuter(graphics, rectangle, penControlDarkDark);
					rectangle.Inflate(-1, -1);
					DrawRaisedInner(graphics, rectangle, penControlDarkDark);
					DrawRaisedOuter(graphics, rectangle, penControl);
					break;
				// Flat draws two complete outlines instead of split light and dark edges.
				case Border3DStyle.Flat:
					graphics.DrawRectangle(penControlDark, rectangle);
					rectangle.Inflate(-1, -1);
					graphics.DrawRectangle(penControl, rectangle);
					break;
				// Any style value not listed above throws ArgumentException.
				default:
					throw new ArgumentException("Unsupported border style.", "style");
			}
		}
		/// <summary>
		/// Draws the left edge from bottom to top, then the top edge from left to right.
		/// </summary>
		static private void DrawRaisedInner(Graphics graphics, Rectangle rectangle, Pen pen)
		{
			graphics.DrawLine(pen, rectangle.Left, rectangle.Bottom, rectangle.Left, rectangle.Top);
			graphics.DrawLine(pen, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Top);
		}
		/// <summary>
		/// Draws the bottom edge, then the right edge, so the two painters together close the
		/// rectangle at the bottom-left and top-right corners.
		/// </summary>
		static private void DrawRaisedOuter(Graphics graphics, Rectangle rectangle, Pen pen)
		{
			graphics.DrawLine(pen, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
			graphics.DrawLine(pen, rectangle.Right, rectangle.Bottom, rectangle.Right, rectangle.Top);
		}
		#endregion

		/// <summary>
		/// Sequential layout keeps the fields in declared order, which must match the Win32
		/// SCROLLINFO structure for marshalling to work.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct ScrollInfo
		{
			internal uint Size;
			internal uint Mask;
			internal int Min;
			internal int Max;
			internal uint Page;
			internal int Position;
			internal int TrackPosition;
			/// <summary>
			/// Size must hold the marshalled size of the struct: seven four-byte fields make 28.
			/// Mask tells Windows which of the other fields to read or fill.
			/// </summary>
			internal ScrollInfo(uint mask)
			{
				Mask = mask;
				Size = (uint)Marshal.SizeOf(typeof(ScrollInfo));
				Min = Max = Position = TrackPosition = 0;
				Page = 0;
			}
		}

		/// <summary>
		/// Right and Bottom are exclusive edges, matching Rectangle.Right and Rectangle.Bottom.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct NativeRect
		{
			internal int Left;
			internal int Top;
			internal int Right;
			internal int Bottom;
			internal NativeRect(Rectangle rc)
			{
				Left = rc.X;
				Top = rc.Y;
				Right = rc.Right;
				Bottom = rc.Bottom;
			}
			/// <summary>
			/// A round trip keeps values intact: Rectangle(10,20,30,40) becomes Left 10, Top 20,
			/// Right 40, Bottom 60, and converts back with Width 30 and Height 40.
			/// </summary>
			public static implicit operator Rectangle(NativeRect rc)
			{
				return new Rectangle(rc.Left, rc.Top, rc.Width, rc.Height);
			}
			public static implicit operator NativeRect(Rectangle rc)
			{
				return new NativeRect(rc);
			}
			/// <summary>
			/// Moves both edges on each axis by the same amount, so Width and Height stay the same.
			/// </summary>
			internal void Offset(int dx, int dy)
			{
				Left += dx; Right += dx;
				Top += dy; Bottom += dy;
			}
			internal int Width { get { return Right - Left; } }
			internal int Height { get { return Bottom - Top; } }
		}
	}
}
