using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

namespace C1.C1Flash
{
	internal partial class MetafileRenderer
	{
		/// <summary>
		/// Plays the records of a metafile onto the page. The drawing state starts as in a new
		/// device context; the mapping records change the state of dc, which is saved before and
		/// restored after. The records give points, which are fitted into bounds, in pixels of the
		/// page (96 an inch); an empty bounds keeps the place and the size of the metafile. With
		/// flip the picture is turned upside down within bounds.
		/// </summary>
		private void EnumerateMetafile(Metafile metafile, bool flip, RectangleF bounds, DeviceContext dc)
		{
			hdc = dc.Hdc;
			placeableMetafile = metafile.GetMetafileHeader().Type == MetafileType.WmfPlaceable;
			mf = convertToMetafile(metafile);
			using (Graphics g = Graphics.FromHdc(hdc))
			{
				// The resolution of the device context turns its device units into points.
				viewportOrg = new PointF(g.DpiX, g.DpiY);
			}

			// The frame of the metafile, from device units to points.
			Rectangle device = mf.GetMetafileHeader().Bounds;
			RectangleF frame = new RectangleF(device.X * 72 / viewportOrg.X, device.Y * 72 / viewportOrg.Y,
				device.Width * 72 / viewportOrg.X, device.Height * 72 / viewportOrg.Y);
			if (bounds.IsEmpty)
			{
				bounds = new RectangleF(frame.X * 96 / 72, frame.Y * 96 / 72, frame.Width * 96 / 72, frame.Height * 96 / 72);
			}
			// Scale x, scale y, offset x, offset y.
			float scaleX = bounds.Width / frame.Width;
			float scaleY = bounds.Height / frame.Height;
			transform = new float[4];
			transform[0] = scaleX;
			transform[2] = bounds.X - frame.X * scaleX;
			if (flip)
			{
				transform[1] = -scaleY;
				transform[3] = bounds.Bottom + frame.Y * scaleY;
			}
			else
			{
				transform[1] = scaleY;
				transform[3] = bounds.Y - frame.Y * scaleY;
			}

			// The objects a new device context starts with: the black pen, the white brush, and
			// black text on white.
			gdiObject = new Hashtable();
			pen = Pens.Black;
			brush = Brushes.White;
			txtBrush = new SolidBrush(Color.Black);
			bkgndBrush = new SolidBrush(Color.White);

			SaveDC(hdc);
			// In the advanced mode the world transform records take effect in LPtoDP.
			SetGraphicsMode(hdc, GM_ADVANCED);
			using (Bitmap target = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(target))
			{
				// The records are only read; nothing is drawn on the bitmap.
				g.EnumerateMetafile(mf, PointF.Empty, meta);
			}
			RestoreDC(hdc, -1);
		}
	}
}
