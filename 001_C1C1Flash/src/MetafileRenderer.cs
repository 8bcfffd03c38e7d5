/*
 * Replays the GDI records of an enhanced metafile onto an FPage, turning the metafile's logical
 * coordinates into points. Enumeration hands each record to MetafileCallback, which copies the
 * record into a BinaryReader, lets page.frameSource see it first, and then dispatches on the
 * record type to readers and drawing helpers. State records (objects, colors, alignment, mapping,
 * transforms, paths) update fields or the GDI device context hdc, and later drawing records read
 * that state. Record order therefore matters: coordinates depend on the mapping set before them,
 * and shapes use the pen, brush and font selected last. Every coordinate passes through LPtoDP on
 * hdc, a 72/viewportOrg scale and an optional transform array; while a path is open, shapes are
 * added to it instead of being drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Text;
using Drawing = System.Drawing;

namespace C1.C1Flash
{
	/// <summary>
	/// Plays the records of an enhanced metafile onto a page.
	/// </summary>
	internal partial class MetafileRenderer
	{
		// ExtTextOut options
		private const int ETO_OPAQUE = 2;
		private const int ETO_CLIPPED = 4;

		// Background modes
		private const int TRANSPARENT = 1;
		private const int OPAQUE = 2;

		// Text alignment
		private const int TA_BASELINE = 24;
		private const int TA_BOTTOM = 8;
		private const int TA_TOP = 0;
		private const int TA_CENTER = 6;
		private const int TA_LEFT = 0;
		private const int TA_RIGHT = 2;

		// Pen styles
		private const int PS_STYLE_MASK = 15;
		private const int PS_SOLID = 0;
		private const int PS_DASH = 1;
		private const int PS_DOT = 2;
		private const int PS_DASHDOT = 3;
		private const int PS_DASHDOTDOT = 4;
		private const int PS_NULL = 5;

		// Brush styles
		private const int BS_NULL = 1;

		// Font weight
		private const int FW_BOLD = 700;

		// Polygon fill modes
		private const int ALTERNATE = 1;
		private const int WINDING = 2;

		// Graphics modes
		private const int GM_COMPATIBLE = 1;
		private const int GM_ADVANCED = 2;

		// World transform modes
		private const int MWT_IDENTITY = 1;
		private const int MWT_LEFTMULTIPLY = 2;

		// Mapping modes
		private const int MM_TEXT = 1;
		private const int MM_LOMETRIC = 2;
		private const int MM_HIMETRIC = 3;
		private const int MM_LOENGLISH = 4;
		private const int MM_HIENGLISH = 5;
		private const int MM_TWIPS = 6;
		private const int MM_ISOTROPIC = 7;
		private const int MM_ANISOTROPIC = 8;

		// Raster operations
		private const int SRCCOPY = 0x00CC0020;
		private const int SRCPAINT = 0x00EE0086;
		private const int SRCAND = 0x008800C6;
		private const int SRCINVERT = 0x00660046;
		private const int SRCERASE = 0x00440328;
		private const int NOTSRCCOPY = 0x00330008;
		private const int NOTSRCERASE = 0x001100A6;
		private const int MERGECOPY = 0x00C000CA;
		private const int MERGEPAINT = 0x00BB0226;
		private const int PATCOPY = 0x00F00021;
		private const int PATPAINT = 0x00FB0A09;
		private const int PATINVERT = 0x005A0049;
		private const int DSTINVERT = 0x00550009;
		private const int BLACKNESS = 0x00000042;
		private const int WHITENESS = 0x00FF0062;

		/// <summary>
		/// Destination of every drawing call; it also supplies the frameSource hook that can take
		/// records before the built-in handling.
		/// </summary>
		private FPage page;
		private Hashtable gdiObject; //objects created by the metafile records
		/// <summary>
		/// Its X and Y divide device coordinates before they are multiplied by 72, so every
		/// coordinate helper returns NaN or infinity while either value is zero.
		/// </summary>
		private PointF viewportOrg = new PointF();
		private Metafile mf;
		/// <summary>
		/// Optional scale and offset applied after the 72/viewportOrg scale: index 0 and 1 scale X
		/// and Y, and index 2 and 3 are added to X and Y.
		/// </summary>
		float[] transform;
		/// <summary>
		/// Holds the bound MetafileCallback delegate, so one delegate instance serves every
		/// enumeration run by this renderer.
		/// </summary>
		private Graphics.EnumerateMetafileProc meta;
		/// <summary>
		/// Read by drawString to tell whether the text record directly follows an IntersectClipRect
		/// record.
		/// </summary>
		private EmfPlusRecordType lastType; //Type of last enhanced metafile record
		/// <summary>
		/// Clip rectangle taken from the last IntersectClipRect record; drawString uses it only for
		/// the next text record and then resets it to empty.
		/// </summary>
		private RectangleF pageBounds;

		/// <summary>
		/// When true, drawString clips every text record that carries no clipping option of its
		/// own.
		/// </summary>
		bool placeableMetafile = false;
		MetafileFont font;
		Pen pen; //object selected for pen
		Brush brush;// object selected for brush
		int currentAlignment = 0;
		SolidBrush txtBrush = null;
		SolidBrush bkgndBrush = null;
		/// <summary>
		/// Current position as set by MoveToEx and moved on by LineTo, PolylineTo and PolyBezierTo.
		/// </summary>
		PointF lastPt;
		bool arcClockwise = false;
		/// <summary>
		/// Fill mode given to each new path and changed by SetPolyFillMode.
		/// </summary>
		FillMode pathFillMode = FillMode.Alternate;
		/// <summary>
		/// Shared by all instances and filled on the first call to StockObject.
		/// </summary>
		private static Hashtable stockObjects;

		/// <summary>
		/// Device context that receives the GDI state calls (mapping, window/viewport, world
		/// transform, save/restore); TransformPoint converts through it with LPtoDP.
		/// </summary>
		private IntPtr hdc;
		/// <summary>
		/// Monochrome bitmap drawn with SRCAND, held back until the next bitmap record decides how
		/// it is combined.
		/// </summary>
		private FlashBitmap maskBitmap;

		// Objects used internally by the EMF playback code
		[DllImport("Gdi32.dll")] private static extern IntPtr SaveDC(IntPtr hdc);
		[DllImport("Gdi32.dll")] private static extern IntPtr RestoreDC(IntPtr hdc, int state);
		[DllImport("Gdi32.dll")] private static extern int GetTextAlign(IntPtr hdc);
		[DllImport("Gdi32.dll")] private static extern int GetTextColor(IntPtr hdc);
		[DllImport("Gdi32.dll")] private static extern int GetBkColor(IntPtr hdc);
		[DllImport("Gdi32.dll")] private static extern int GetBkMode(IntPtr hdc);
		[DllImport("Gdi32.dll")] private static extern int SetTextAlign(IntPtr hdc,int align);
		[DllImport("Gdi32.dll")] private static extern int SetTextColor(IntPtr hdc, int col);
		[DllImport("Gdi32.dll")] private static extern int SetBkColor(IntPtr hdc, int col);
		[DllImport("Gdi32.dll")] private static extern int SetBkMode(IntPtr hdc,
			int mode);
		[DllImport("Gdi32.dll")] private static extern int SetWorldTransform(IntPtr hdc, float[] xfrm);
		[DllImport("Gdi32.dll")] private static extern int ModifyWorldTransform(IntPtr hdc, 
			float[] xfrm,int iMode);
		[DllImport("Gdi32.dll")] private static extern int SetGraphicsMode(IntPtr hdc, int iMode);
		[DllImport("Gdi32.dll")] private static extern int GetGraphicsMode(IntPtr hdc);
		[DllImport("Gdi32.dll")] private static extern int ScaleViewportExtEx(IntPtr hdc,
			int Xnum,int Xdenom,int Ynum,int Ydenom,IntPtr prev_size);
		[DllImport("Gdi32.dll")] private static extern int ScaleWindowExtEx(IntPtr hdc,
			int Xnum,int Xdenom,int Ynum,int Ydenom,IntPtr prev_size);
		[DllImport("Gdi32.dll")] private static extern int SetViewportExtEx(IntPtr hdc,int x,int y, IntPtr prev_size);
		[DllImport("Gdi32.dll")] private static extern int SetWindowExtEx(IntPtr hdc,int x,int y, IntPtr prev_size);
		[DllImport("Gdi32.dll")] private static extern int SetViewportOrgEx(IntPtr hdc,int x, int y, IntPtr point);
		[DllImport("Gdi32.dll")] private static extern int SetWindowOrgEx(IntPtr hdc,int x, int y, IntPtr point);
		[DllImport("Gdi32.dll")] private static extern IntPtr SetMapMode(IntPtr hdc, int fnMapMode);
		[DllImport("Gdi32.dll")] private static extern IntPtr LPtoDP(IntPtr hdc, ref Drawing.Point pt, int c);

		protected DeviceContext deviceContext = new DeviceContext(false);
		/// <summary>
		/// Path built between BeginPath and EndPath; after EndPath it stays available to StrokePath
		/// and FillPath, while inPath goes false so new shapes are drawn directly again.
		/// </summary>
		GraphicsPath path = null;
		bool inPath = false;

		public MetafileRenderer(FPage graphics)
		{
			// The page is required because every drawing call, and the frameSource check in the
			// callback, goes through it.
			if (graphics == null)
				throw new ArgumentNullException();
			this.page = graphics;
			meta = 
				new Graphics.EnumerateMetafileProc(MetafileCallback);
		}

		internal void PlayMetafile(Metafile a)
		{
			PlayMetafileInRect(a, false, RectangleF.Empty);
		}

		/// <summary>
		/// Uses the shared deviceContext field when it is present, so GDI state set by earlier
		/// records stays on one context for the whole run.
		/// </summary>
		internal void PlayMetafileInRect(Metafile a, bool flip, RectangleF bounds)
		{
			if (deviceContext != null)
				EnumerateMetafile(a, flip, bounds, deviceContext);
			else
			{
				using (new DeviceContext(false))
					EnumerateMetafile(a, flip, bounds, deviceContext);
			}
		}

		/// <summary>
		/// Converts pixel dimensions to points at 72 per inch using the image's own resolution.
		/// Example: 960 pixels wide at 96 dpi gives 960 * 72 / 96 = 720 points; a resolution of
		/// zero is replaced by 96, which avoids dividing by zero.
		/// </summary>
		internal static SizeF GetPageSizeInPoints(Image i)
		{
			float dpix = i.HorizontalResolution;
			float dpiy = i.VerticalResolution;
			if (dpix == 0)
				dpix = 96; //sometimes the dpi is zero; this is not useful
			if (dpiy == 0)
				dpiy = 96;
			float width = (float)System.Math.Round(i.Width * 72f / dpix, 4);
			float height = (float)System.Math.Round(i.Height * 72f / dpiy, 4);
			return new SizeF(width, height);
		}

		private Metafile convertToMetafile(Metafile metafile)
		{
			if (deviceContext != null)
				return convertToMetafile(metafile, deviceContext);
			else
			using (DeviceContext g = new DeviceContext(false))
				return convertToMetafile(metafile, g);
		}

		private Metafile convertToMetafile(Metafile metafile, DeviceContext g)
		{
			// Any header type other than Emf is re-recorded into a new EMF-only metafile by
			// drawing it, so the records the callback later sees are plain EMF records; an Emf
			// metafile is returned as it is.
			if (metafile.GetMetafileHeader().Type != MetafileType.Emf) 
			{
				// if not an EMF convert it
				SizeF pixSize = GetPageSizeInPoints(metafile);
				RectangleF metafileRect = new RectangleF(PointF.Empty, pixSize);
				// The new metafile's frame is the source's page size in points, measured with the
				// device context's hdc as reference.
				Metafile placable = new Metafile(g.Hdc,
					metafileRect,
					MetafileFrameUnit.Point,
					EmfType.EmfOnly);
				using(Graphics graph = Graphics.FromImage(placable)) 
				{
					metafileRect = new RectangleF(PointF.Empty, metafile.Size); //bounds could be much smaller
					graph.DrawImage(metafile, metafileRect);
				}
				metafile = placable;
			}
			return metafile;
		}

		/// <summary>
		/// This function interprets one record of a metafile.  It is passed 
		/// as a delegate to the Enumerate metafile method.
		/// </summary>
		/// <param name="recordType"></param>
		/// <param name="flags"></param>
		/// <param name="recordDataSize"></param>
		/// <param name="recData"></param>
		/// <param name="callback"></param>
		/// <returns></returns>
		private bool MetafileCallback(EmfPlusRecordType recordType,
			int flags,
			int recordDataSize,IntPtr recData, PlayRecordCallback callback)
		{
			BinaryReader recordDataStream = null;
			byte[] recordData = null;
			// A record without data leaves recordDataStream null, so a case that reads from it
			// would fail on such a record.
			if (recData !=  IntPtr.Zero && recordDataSize>0) 
			{
				// Copy the unmanaged record to a managed byte buffer
				// that can be used by MemoryStream.
				recordData = new byte[recordDataSize];
				Marshal.Copy(recData, recordData, 0, recordDataSize);
				recordDataStream = new BinaryReader(new MemoryStream(recordData));
			}
			
			bool continueEnumeration;

			// The client hook gets the same reader; the position is reset afterwards so the
			// built-in handling reads from the start of the record data.
			if (page.frameSource != null)
			{
				// Allow client to process the record.
				continueEnumeration = page.frameSource(page, this, recordType,
					flags, recordDataStream);
				// If you read from the memory stream
				// then you need to reset the position to 0.
				if (recordDataStream != null)
					recordDataStream.BaseStream.Position = 0;
	
				// A false result from the hook skips the built-in handling of this record only;
				// the callback still returns true, so enumeration goes on, and lastType is not
				// updated.
				if (!continueEnumeration)
					return true;
			}

			int index;

			switch (recordType) 
			{
				case EmfPlusRecordType.EmfIntersectClipRect:
					pageBounds = ReadRectangleFromPoints(recordDataStream);
					break;
				case EmfPlusRecordType.EmfSetBkMode:
					EMRSETBKMODE(recordDataStream);
					break;
				case EmfPlusRecordType.EmfExtTextOutA:
					this.drawString(recordDataStream, false);
					break;
				case EmfPlusRecordType.EmfExtTextOutW:
					this.drawString(recordDataStream, true);
					break;
				// Fields are read in the order of the StretchDIBits record layout; both the bitmap
				// offsets and the record buffer go to DrawBitmap, which builds the bitmap from
				// them.
				case EmfPlusRecordType.EmfStretchDIBits:
				{
					RectangleF bounds = ReadRectangleInt(recordDataStream);
					PointF dest = ReadPoint(recordDataStream);
					ReadPoint(recordDataStream); //source origin
					ReadSize(recordDataStream);  //source size
					int offBmi = recordDataStream.ReadInt32();
					int cbBmi = recordDataStream.ReadInt32();
					int offBits = recordDataStream.ReadInt32();
					int cbBits = recordDataStream.ReadInt32();
					recordDataStream.ReadInt32(); //usage
					int rop = recordDataStream.ReadInt32();
					SizeF destSize = ReadSize(recordDataStream);
					RectangleF destRect = new RectangleF(dest, destSize);
					DrawBitmap(recordDataStream, recordData, destRect, bounds, rop, offBmi, cbBmi, offBits, cbBits);
					break;
				}
				case EmfPlusRecordType.EmfStretchBlt:
				{
					RectangleF bounds = ReadRectangleInt(recordDataStream);
					PointF dest = ReadPoint(recordDataStream);
					SizeF destSize = ReadSize(recordDataStream);
					int rop = recordDataStream.ReadInt32();
					ReadPoint(recordDataStream); //source origin
					ReadTransform(recordDataStream);
					recordDataStream.ReadInt32(); //source background color
					recordDataStream.ReadInt32(); //usage
					int offBmi = recordDataStream.ReadInt32();
					int cbBmi = recordDataStream.ReadInt32();
					int offBits = recordDataStream.ReadInt32();
					int cbBits = recordDataStream.ReadInt32();
					ReadSize(recordDataStream); //source size
					RectangleF destRect = new RectangleF(dest, destSize);
					// With the PATCOPY raster operation and no bitmap info, the destination is
					// filled with the selected brush; bitmaps are drawn only for SRCCOPY and
					// SRCPAINT, and any other raster operation draws nothing.
					if (rop == PATCOPY && cbBmi == 0)
						page.FillRectangle(brush, destRect);
					if (rop == SRCCOPY || rop == SRCPAINT)
					{
						if (offBmi != 0)
							DrawBitmap(recordDataStream, recordData, destRect, bounds, rop, offBmi, cbBmi, offBits, cbBits);
					}
					break;
				}
				// Only the PATCOPY form without bitmap info has an effect: it fills the
				// destination with the current brush, and all other BitBlt records are read and
				// then ignored.
				case EmfPlusRecordType.EmfBitBlt:
				{
					RectangleF destRect = ReadRectangleInt(recordDataStream);
					PointF dest = ReadPoint(recordDataStream);
					SizeF destSize = ReadSize(recordDataStream);
					int rop = recordDataStream.ReadInt32();
					ReadPoint(recordDataStream); //source origin
					ReadTransform(recordDataStream);
					recordDataStream.ReadInt32(); //source background color
					recordDataStream.ReadInt32(); //usage
					recordDataStream.ReadInt32(); //offset to bitmap info
					int cbBmi = recordDataStream.ReadInt32();
					recordDataStream.ReadInt32(); //offset to bits
					recordDataStream.ReadInt32(); //size of bits
					destRect = new RectangleF(dest, destSize);
					if (rop == PATCOPY && cbBmi == 0)
						page.FillRectangle(brush, destRect);
					break;
				}
				case EmfPlusRecordType.EmfCreateBrushIndirect:
				{
					index = recordDataStream.ReadInt32();
					
					// Created objects are stored by their metafile index; Hashtable.Add throws if
					// the index is already present, so each index must be deleted before it is
					// reused.
					gdiObject.Add(index, this.EMRCREATEBRUSH(recordDataStream));
					break;
				}
				case EmfPlusRecordType.EmfCreatePen:
				{
					index = recordDataStream.ReadInt32();
					
					gdiObject.Add(index, this.EMRCREATEPEN(recordDataStream));
					break;
				}
				case EmfPlusRecordType.EmfExtCreatePen:
				{
					index = recordDataStream.ReadInt32();
					
					gdiObject.Add(index, this.EMREXTCREATEPEN(recordDataStream));
					break;
				}
				case EmfPlusRecordType.EmfExtCreateFontIndirect:
				{
					index = recordDataStream.ReadInt32();
					
					gdiObject.Add(index, this.EMREXTCREATEFONTINDIRECTW(recordDataStream));
					break;
				}
				// These pattern brushes are not decoded; the currently selected brush is stored
				// under the new index in their place.
				case EmfPlusRecordType.EmfCreateMonoBrush:
				case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
				{
					index = recordDataStream.ReadInt32();

					gdiObject.Add(index, brush);
					break;
				}
				case EmfPlusRecordType.EmfSelectObject:
				{
					index = recordDataStream.ReadInt32();
					// A set high bit marks a stock object, taken from the static table; any other
					// index is looked up among the objects the metafile created, and an unknown
					// index yields null. Each selected object replaces only the field that matches
					// its type.
					object selected = (index & 0x80000000) != 0 ? StockObject(index) : gdiObject[index];
					if (selected is MetafileFont)
						font = (MetafileFont)selected;
					if (selected is Brush)
						brush = (Brush)selected;
					if (selected is Pen)
						pen = (Pen)selected;
					break;
				}
				case EmfPlusRecordType.EmfDeleteObject:
				{
					index = recordDataStream.ReadInt32();
					// Removing the entry leaves a pen, brush or font that is still selected in its
					// field, so later drawing keeps using it.
					if (this.gdiObject.Contains(index))
					{
						this.gdiObject.Remove(index);
					}
					break;
				}
				case EmfPlusRecordType.EmfSetTextColor:
				{
					txtBrush  = new SolidBrush(ColorTranslator.FromWin32(recordDataStream.ReadInt32()));
					break;
				}
				case EmfPlusRecordType.EmfSetBkColor:
				{
					bkgndBrush = new SolidBrush(ColorTranslator.FromWin32(recordDataStream.ReadInt32()));
					break;
				}
				case EmfPlusRecordType.EmfSetTextAlign:
				{
					currentAlignment = recordDataStream.ReadInt32();
					break;
				}
				case EmfPlusRecordType.EmfMoveToEx:
				{
					lastPt = ReadPoint(recordDataStream);
					break;
				}
				case EmfPlusRecordType.EmfLineTo:
				{
					PointF tmp= ReadPoint(recordDataStream);
					// LineTo adds a segment to the open path or draws it with the current pen;
					// either way the end point becomes the new current position.
					if (path != null && inPath)
						path.AddLine(lastPt, tmp);
					else
						page.DrawLine(pen,lastPt,tmp);
					lastPt = tmp; 
					break;
				}
				case EmfPlusRecordType.EmfRectangle:
				{
					RectangleF rf = ReadRectangleFromPoints(recordDataStream);
					if (path != null && inPath)
						path.AddRectangle(rf);
					else 
					{
						page.FillRectangle(brush, rf);
						page.DrawRectangle(pen, rf);
					}
					break;
				}
				case EmfPlusRecordType.EmfEllipse:
				{
					RectangleF rf2 = ReadRectangleFromPoints(recordDataStream);
					if (path != null && inPath)
						path.AddEllipse(rf2);
					else 
					{
						page.FillEllipse(brush,rf2);
						page.DrawEllipse(pen,rf2);
					}
					break;
				}
				case EmfPlusRecordType.EmfRoundRect:
				{
					RectangleF rf3 = ReadRectangleFromPoints(recordDataStream);
					SizeF sf = ReadSize(recordDataStream);
					// The round-rectangle record stores the full width and height of the corner
					// ellipse, which are halved here before they reach the page; inside a path the
					// record is added as a plain rectangle.
					sf.Width /= 2; sf.Height /= 2;
					if (path != null && inPath)
						path.AddRectangle(rf3);
					else 
					{
						page.FillRectangle(brush,rf3,sf);
						page.DrawRectangle(pen,rf3,sf);
					}
					break;
				}
				case EmfPlusRecordType.EmfPie:
					DrawArc(recordDataStream, true);
					break;
				case EmfPlusRecordType.EmfRoundArc:
				case EmfPlusRecordType.EmfChord:
				case EmfPlusRecordType.EmfArcTo:
					DrawArc(recordDataStream, false);
					break;
				case EmfPlusRecordType.EmfSetArcDirection:
				{
					// A value of 2 selects clockwise arcs and any other value counter-clockwise;
					// DrawArc uses this to choose the sweep direction.
					arcClockwise = recordDataStream.ReadInt32() == 2;
					break;
				}
				case EmfPlusRecordType.EmfBeginPath:
				case EmfPlusRecordType.EmfEndPath:
				case EmfPlusRecordType.EmfCloseFigure:
				case EmfPlusRecordType.EmfFillPath:
				case EmfPlusRecordType.EmfStrokeAndFillPath:
				case EmfPlusRecordType.EmfStrokePath:
				case EmfPlusRecordType.EmfAbortPath:
					PathRecord(recordType);
					break;
				case EmfPlusRecordType.EmfPolygon:
					DrawPolyline(recordDataStream, false, true, false);
					break;
				case EmfPlusRecordType.EmfPolyline:
					DrawPolyline(recordDataStream, false, false, false);
					break;
				case EmfPlusRecordType.EmfPolyLineTo:
					DrawPolyline(recordDataStream, false, false, true);
					break;
				case EmfPlusRecordType.EmfPolygon16:
					DrawPolyline(recordDataStream, true, true, false);
					break;
				case EmfPlusRecordType.EmfPolyline16:
					DrawPolyline(recordDataStream, true, false, false);
					break;
				case EmfPlusRecordType.EmfPolylineTo16:
					DrawPolyline(recordDataStream, true, false, true);
					break;
				case EmfPlusRecordType.EmfPolyPolygon:
					DrawPolyPolyline(recordDataStream, false, true);
					break;
				case EmfPlusRecordType.EmfPolyPolyline:
					DrawPolyPolyline(recordDataStream, false, false);
					break;
				case EmfPlusRecordType.EmfPolyPolygon16:
					DrawPolyPolyline(recordDataStream, true, true);
					break;
				case EmfPlusRecordType.EmfPolyPolyline16:
					DrawPolyPolyline(recordDataStream, true, false);
					break;
				case EmfPlusRecordType.EmfPolyBezier:
					DrawBeziers(recordDataStream, false, false);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo:
					DrawBeziers(recordDataStream, false, true);
					break;
				case EmfPlusRecordType.EmfPolyBezier16:
					DrawBeziers(recordDataStream, true, false);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo16:
					DrawBeziers(recordDataStream, true, true);
					break;
				case EmfPlusRecordType.EmfSetPolyFillMode:
				{
					// ALTERNATE selects Alternate and every other value selects Winding; the mode
					// goes to the open path and to every path created later.
					pathFillMode = recordDataStream.ReadInt32() == ALTERNATE ? FillMode.Alternate : FillMode.Winding;
					if (path != null)
						path.FillMode = pathFillMode;
					break;
				}
				case EmfPlusRecordType.EmfSaveDC:
				case EmfPlusRecordType.EmfRestoreDC:
					EMRSAVERESTORE_TEXTCOLOR(recordType, recordDataStream);
					break;
				case EmfPlusRecordType.EmfSetWorldTransform:
				case EmfPlusRecordType.EmfModifyWorldTransform: 
				{
					EMRSETTRANSFORM(recordType, recordDataStream);
					break;
				}
				case EmfPlusRecordType.EmfSetWindowExtEx:
				case EmfPlusRecordType.EmfSetWindowOrgEx:
				case EmfPlusRecordType.EmfSetViewportExtEx:
				case EmfPlusRecordType.EmfSetViewportOrgEx:
				case EmfPlusRecordType.EmfScaleViewportExtEx:
				case EmfPlusRecordType.EmfScaleWindowExtEx:
				{
					EMRSETWIN_VIEWPORT(recordType, recordDataStream);
					break;
				}
				case EmfPlusRecordType.EmfSetMapMode:
				{
					EMRSETMAPMODE(recordDataStream);
					break;
				}
			}

			this.lastType = recordType;
			return true;
		}

		/// <summary>
		/// Implements the path bracket records (EMR_BEGINPATH, EMR_ENDPATH, EMR_ABORTPATH,
		/// EMR_CLOSEFIGURE, EMR_FLATTENPATH, EMR_WIDENPATH, EMR_STROKEPATH, EMR_FILLPATH
		/// and EMR_STROKEANDFILLPATH).
		/// </summary>
		/// <param name="type"></param>
		private void PathRecord(EmfPlusRecordType type)
		{
			switch (type)
			{
				case EmfPlusRecordType.EmfBeginPath:
					// A new BeginPath discards any path still held, including one that was ended
					// but never stroked or filled.
					if (path != null)
					{
						path.Dispose();
						path = null;
					}
					path = new GraphicsPath();
					inPath = true;
					path.FillMode = pathFillMode;
					break;
				case EmfPlusRecordType.EmfEndPath:
					// Ending keeps the path for the stroke and fill records; only inPath is
					// cleared, so shapes are drawn directly again.
					inPath = false;
					break;
				case EmfPlusRecordType.EmfAbortPath:
					if (path != null)
					{
						path.Dispose();
						path = null;
					}
					inPath = false;
					break;
				case EmfPlusRecordType.EmfCloseFigure:
					if (path != null)
						path.CloseFigure();
					break;
				case EmfPlusRecordType.EmfFlattenPath:
					if (path != null)
						path.Flatten();
					break;
				case EmfPlusRecordType.EmfWidenPath:
					// Widening uses the current pen, or a black pen when none is selected yet.
					if (path != null)
						path.Widen(pen != null ? pen : Pens.Black);
					break;
				case EmfPlusRecordType.EmfStrokePath:
					// Stroke and fill records leave the path in place, so several of them can draw
					// the same path.
					page.DrawPath(pen, path);
					break;
				case EmfPlusRecordType.EmfFillPath:
					page.FillPath(brush, path);
					break;
				case EmfPlusRecordType.EmfStrokeAndFillPath:
					page.FillPath(brush, path);
					page.DrawPath(pen, path);
					break;
			}
		}

		/// <summary>
		/// Implements the EMR_EXTTEXTOUTA and EMR_EXTTEXTOUTW records.
		/// </summary>
		/// <param name="dataStream"></param>
		/// <param name="unicode"></param>
		internal void drawString(BinaryReader dataStream, bool unicode)
		{
			RectangleF bounds = ReadRectangleInt(dataStream);
			dataStream.ReadInt32();  //graphics mode
			dataStream.ReadSingle(); //x scale
			dataStream.ReadSingle(); //y scale
			PointF point = ReadPoint(dataStream);
			int length = dataStream.ReadInt32();
			int offset = dataStream.ReadInt32();
			int options = dataStream.ReadInt32();
			RectangleF clip = ReadRectangleFromPoints(dataStream);
			dataStream.ReadInt32(); //offset to character spacing
			// A record with no characters stops after its fixed fields have been read.
			if (length == 0)
				return;

			// Text without its own clipping option is still clipped after a placeable metafile or
			// right after an IntersectClipRect record: options of 0 clip to the record bounds, and
			// the pending IntersectClipRect rectangle, when present, overrides that and is used
			// only once.
			if ((options & ETO_CLIPPED) == 0)
			{
				if (placeableMetafile || lastType == EmfPlusRecordType.EmfIntersectClipRect)
				{
					if (options == 0)
						clip = bounds;
					if (lastType == EmfPlusRecordType.EmfIntersectClipRect)
					{
						clip = pageBounds;
						pageBounds = RectangleF.Empty;
					}
					options |= ETO_CLIPPED;
				}
			}

			// The string offset counts from the start of the record including its 8-byte type and
			// size header, which the data buffer does not hold. Example: an offset of 76 puts the
			// reader at 68.
			dataStream.BaseStream.Position = offset - 8;
			string text = string.Empty;
			if (unicode)
			{
				byte[] stringBytes = dataStream.ReadBytes(2*length);
				// The odd bytes are the high bytes of the little-endian UTF-16 code units; each
				// high byte equal to 0xF0 is cleared, so such a code unit keeps only its low byte.
				for (int i=1;i<stringBytes.Length; i+=2)
					if (stringBytes[i] == 0xF0)
						stringBytes[i] = 0x0;
				text = Encoding.Unicode.GetString(stringBytes);
			} 
			else
			{
				byte[] bytes = dataStream.ReadBytes(length);
				text = Encoding.Default.GetString(bytes);
			}
			// Whitespace-only strings and text before any font has been selected draw nothing.
			if (text.Trim().Length == 0 || font == null)
				return;

			// The vertical shift is 80 percent of the line height of a System font with the
			// selected font's size and style; the temporary font is disposed right after it is
			// measured.
			Font fo = new Font("System", font.Font.Size, font.Font.Style);
			int height_pix = (int)(fo.Height * 0.8f);
			fo.Dispose();

			// TA_BASELINE is 24, so this test is also true when only the TA_BOTTOM bit (8) is set.
			bool isBaseLine = (currentAlignment & TA_BASELINE) != 0; // determine vertical text alignment

			// get proper text start pos
			if(isBaseLine)
				point.Y += point.Y - bounds.Bottom;
			// correct pos of text by font height to have right bottom of the string
			float y = isBaseLine ? height_pix : 3 - this.TransformLength(3);
				
			int dx = 0;
			int dy = (int) y;
			// correct horizontal alignment
			if(((currentAlignment & TA_CENTER) != 0) && (bounds.Width > 0) && (bounds.Height > 0))
			{
				dx = (int)(point.X - bounds.X);
			}

			//correct text baseline according to font rotation
			if(font.Angle != 0)
			{
				double angle = font.Angle * Math.PI / 180; // convert angle from degrees to radians
				dx = (int) (y * Math.Sin(angle));
				dy = (int) (y * Math.Cos(angle));
			}

			point.X -= dx;
			point.Y -= dy;
			bool clipped = (options & ETO_CLIPPED) != 0;
			// The page transform is captured first so it can be restored after the rotated text
			// has been drawn.
			Matrix trans = page.Transform;
			// Rotated text is drawn by turning the page, or the open path, by the negative font
			// angle around the reference point; inside a path the rotation moves every figure
			// already in it, and it is undone after the text is added.
			if (font.Angle != 0)
			{
				if (path != null && inPath) 
				{
					Matrix m = new Matrix();
					m.RotateAt(-font.Angle, point);
					path.Transform(m);
				}
				else 
				{
					Matrix m = page.Transform;
					m.RotateAt(-font.Angle, point);
					page.Transform = m;
				}
			}

			if(text.Length>0)
			{
				// correct string alignment 
				StringAlignment align = StringAlignment.Near;
				// Center needs both TA_CENTER bits (6), right needs the TA_RIGHT bit (2), and
				// anything else is left-aligned.
				if((currentAlignment & TA_CENTER) == TA_CENTER )
					align = StringAlignment.Center; 
				else if((currentAlignment & TA_RIGHT) == TA_RIGHT)
					align = StringAlignment.Far;

				// The opaque option fills the record bounds with the background brush before the
				// text is drawn, or adds the bounds to the open path.
				if((options & ETO_OPAQUE) != 0) // fill text background
				{
					if (path != null && inPath)
						path.AddRectangle(bounds);
					else 
						page.FillRectangle(bkgndBrush, bounds);
				}

				StringFormat sf =new StringFormat(StringFormat.GenericDefault);
				sf.Alignment = align;	
				// Clipping applies only to unrotated text: a rectangle that starts at the
				// reference point and is as large as possible is cut down to the clip rectangle,
				// and text whose intersection is empty is dropped.
				if(clipped && font.Angle == 0)
				{
					RectangleF newRect = new RectangleF(point, new SizeF(int.MaxValue, int.MaxValue));
					newRect.Intersect(clip);
					if (newRect.Width > 0 && newRect.Height > 0)
					{
						if (path != null && inPath) 
						{
							path.AddString(text, font.Font.FontFamily, (int)font.Font.Style,
								font.Font.SizeInPoints, newRect, sf);
						}
						else 
						{
							page.DrawString(text, font, txtBrush, newRect, sf);
						}
					}
				}
				else
				{
					PointF pp = point;

					if (path != null && inPath) 
					{
						path.AddString(text, font.Font.FontFamily, (int)font.Font.Style, font.Font.SizeInPoints, pp, sf);
					}
					else 
					{
						page.DrawString(text, font, txtBrush, pp, sf);
					}
				}
			}
			// Undoes the rotation: the path is turned back by the positive angle, or the captured
			// page transform is put back.
			if(font.Angle != 0)
			{
				if (path != null && inPath) 
				{
					Matrix m = new Matrix();
					m.RotateAt(font.Angle, point);
					path.Transform(m);
				}
				else
					page.Transform = trans;
			}
		}

		/// <summary>
		/// Get the stock GDI object at the index
		/// </summary>
		/// <param name="a">The index of the object.</param>
		/// <returns>The GDI object</returns>
		private object StockObject(int a)
		{
			if (stockObjects == null) 
			{
				stockObjects = new Hashtable();
				stockObjects.Add(0, Brushes.White);
				stockObjects.Add(1, Brushes.LightGray);
				stockObjects.Add(2, Brushes.Gray);
				stockObjects.Add(3, Brushes.DarkGray);
				stockObjects.Add(4, Brushes.Black);
				stockObjects.Add(5, Brushes.Transparent);

				stockObjects.Add(6, Pens.White);
				stockObjects.Add(7, Pens.Black);
				stockObjects.Add(8, Pens.Transparent);

				// These entries are Font objects rather than MetafileFont, so the select handler,
				// which only accepts a MetafileFont as a font, leaves the current font unchanged
				// when one of them is selected.
				stockObjects.Add(10, Control.DefaultFont);
				stockObjects.Add(11, Control.DefaultFont);
				stockObjects.Add(12, Control.DefaultFont);
				stockObjects.Add(13, Control.DefaultFont);
				stockObjects.Add(14, Control.DefaultFont);
				stockObjects.Add(15, Control.DefaultFont);
				stockObjects.Add(16, Control.DefaultFont);
				stockObjects.Add(17, Control.DefaultFont);

				stockObjects.Add(18, Brushes.White);
				stockObjects.Add(19, Pens.White);
			}

			if ((a & 0x80000000) != 0) 
			{
				a &= 0x7fffffff;
				return stockObjects[a];
			}

			// An index without the high bit is not treated as a stock object and gives null.
			return null;
		}

		/// <summary>
		/// Implements the EMR_SAVEDC and EMR_RESTOREDC records,
		/// saving and restoring the text alignment and colors.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="dataStream"></param>
		private void EMRSAVERESTORE_TEXTCOLOR(EmfPlusRecordType type, BinaryReader dataStream)
		{
			IntPtr ptr = hdc;
			switch(type)
			{
				case EmfPlusRecordType.EmfSaveDC:
				{
					SetTextAlign(ptr, currentAlignment);
					// txtBrush and bkgndBrush start as black on white when playback begins, and the
					// color records change them.
					SetTextColor(ptr, ColorTranslator.ToWin32(txtBrush.Color));
					SetBkColor(ptr, ColorTranslator.ToWin32(bkgndBrush.Color));
					SaveDC(ptr); 
					break;
				}
				case EmfPlusRecordType.EmfRestoreDC:
				{
					int temp = dataStream.ReadInt32();
					// The saved-state argument is passed to RestoreDC as the record gives it, so
					// relative (negative) and absolute values both work as GDI defines them.
					RestoreDC(ptr, temp);
					currentAlignment = GetTextAlign(ptr);
					txtBrush = new SolidBrush(ColorTranslator.FromWin32(GetTextColor(ptr)));
					bkgndBrush = new SolidBrush(ColorTranslator.FromWin32(GetBkColor(ptr))); 
					break;
				}
			}
		}

		/// <summary>
		/// Implements the EMR_SETWORLDTRANSFORM and EMR_MODIFYWORLDTRANSFORM records.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="dataStream"></param>
		private void EMRSETTRANSFORM(EmfPlusRecordType type, BinaryReader dataStream)
		{
			IntPtr ptr = hdc;
			float[] xForm = ReadTransform(dataStream);
			int result = 0;
					
			switch(type)
			{
				case EmfPlusRecordType.EmfSetWorldTransform:
				{
					result =  SetWorldTransform(ptr, xForm); 
					break;
				}
				case EmfPlusRecordType.EmfModifyWorldTransform:
				{
					int mode = dataStream.ReadInt32();
					result = ModifyWorldTransform(ptr, xForm, mode); 
					break;
				}
			}
			// A failed GDI call is only logged to the console; playback goes on.
			if (result == 0)
				Console.WriteLine("EmfPlusWorldTransform failed.");

			if (GetGraphicsMode(hdc) != GM_ADVANCED) 
			{
				 // Elements 4 and 5 of the transform are the X and Y offsets; they get the same
				 // 72/viewportOrg scale as coordinates. Example: an X offset of 96 with
				 // viewportOrg.X 96 moves the page by 72 points.
				 float x = xForm[4] * 72 / viewportOrg.X; 
				 float y = xForm[5] * 72 / viewportOrg.Y; 
				 Matrix t = new Matrix(1f,0,0,1f, x, y);
				 page.Transform = t;
			}
		}

		/// <summary>
		/// Implements the EMR_SETWINDOWEXTEX, EMR_SETWINDOWORGEX, EMR_SETVIEWPORTEXTEX,
		/// EMR_SETVIEWPORTORGEX, EMR_SCALEVIEWPORTEXTEX and EMR_SCALEWINDOWEXTEX records.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="recordDataStream"></param>
		private void EMRSETWIN_VIEWPORT(EmfPlusRecordType type, BinaryReader recordDataStream)
		{
			IntPtr ptr = hdc;
			int result = 0;
			switch(type)
			{
				case EmfPlusRecordType.EmfScaleViewportExtEx:
				case EmfPlusRecordType.EmfScaleWindowExtEx:
				{
					int xNum = recordDataStream.ReadInt32();
					int xDenom = recordDataStream.ReadInt32();
					int yNum = recordDataStream.ReadInt32();
					int yDenom = recordDataStream.ReadInt32();

					if (type == EmfPlusRecordType.EmfScaleViewportExtEx)
						result = ScaleViewportExtEx(ptr, xNum, xDenom, yNum, yDenom, IntPtr.Zero);
					else
						result = ScaleWindowExtEx(ptr, xNum, xDenom, yNum, yDenom, IntPtr.Zero);
					break;
				}
				case EmfPlusRecordType.EmfSetWindowExtEx:
				case EmfPlusRecordType.EmfSetViewportExtEx:
				{
					int xExt = recordDataStream.ReadInt32();
					int yExt = recordDataStream.ReadInt32();
					if (type == EmfPlusRecordType.EmfSetViewportExtEx)
						result = SetViewportExtEx(ptr, xExt, yExt, IntPtr.Zero);
					else
						result = SetWindowExtEx(ptr, xExt, yExt, IntPtr.Zero);
					break;
				}
				case EmfPlusRecordType.EmfSetWindowOrgEx:
				case EmfPlusRecordType.EmfSetViewportOrgEx:
				{
					int xOrg = recordDataStream.ReadInt32();
					int yOrg = recordDataStream.ReadInt32();
					if (type == EmfPlusRecordType.EmfSetViewportOrgEx)
						result = SetViewportOrgEx(ptr, xOrg, yOrg, IntPtr.Zero);
					else
						result = SetWindowOrgEx(ptr, xOrg, yOrg, IntPtr.Zero);
					break;
				}
			}

			if (result == 0)
				Console.WriteLine("EmfPlusSetWindowViewPort failed");
		}

		/// <summary>
		/// Implements the EMR_SETMAPMODE record.
		/// Sets the current metafile mapping mode.
		/// </summary>
		/// <param name="recordDataStream"></param>
		private void EMRSETMAPMODE(BinaryReader recordDataStream)
		{
			SetMapMode(hdc, recordDataStream.ReadInt32());
		}

		/// <summary>
		/// Implementation of the EMR_SETBKMODE record.
		/// Sets the background mix mode.
		/// </summary>
		/// <param name="recordDataStream"></param>
		private void EMRSETBKMODE(BinaryReader recordDataStream)
		{
			int mix_mode = recordDataStream.ReadInt32();
			SetBkMode(hdc, mix_mode);
		}

		/// <summary>
		/// Converts a point in logical units of the metafile to page coordinates.
		/// </summary>
		/// <param name="a">The point in logical units.</param>
		/// <returns>The transformed value</returns>
		internal PointF TransformPoint(PointF a)
		{
			Drawing.Point pa = Drawing.Point.Truncate(a);
			LPtoDP(hdc, ref pa, 1);
			a = pa;
			a.X = a.X * 72 / viewportOrg.X;
			a.Y = a.Y * 72 / viewportOrg.Y;
			if (transform != null) 
			{
				a.X = a.X * transform[0] + transform[2];
				a.Y = a.Y * transform[1] + transform[3];
			}
			return a;
		}

		/// <summary>
		/// Converts a height in logical units of the metafile, using the Y direction.
		/// </summary>
		/// <param name="a">Logical unit.</param>
		/// <returns>The converted value.</returns>
		internal float TransformHeight(float a)
		{
			// Only the Y result of LPtoDP is used; the input is truncated to whole units before
			// conversion, and the result does not get the transform array.
			PointF pa = new PointF(a, a);
			Drawing.Point p = Drawing.Point.Truncate(pa);
			LPtoDP(hdc, ref p, 1);
			a = p.Y * 72 / viewportOrg.Y;
			return a;
		}

		/// <summary>
		/// Converts a size in logical units of the metafile to page units.
		/// </summary>
		/// <param name="a">The size in logical units.</param>
		/// <returns>The transformed value</returns>
		internal SizeF TransformSize(SizeF a)
		{
			// Converting both corners and taking absolute differences keeps sizes positive when
			// the mapping flips an axis. Example: a height of 100 mapping from Y 0 to Y -50 gives
			// 50.
			PointF orig = TransformPoint(PointF.Empty);
			PointF topLess = TransformPoint(new PointF(a.Width, a.Height));
			return new SizeF(Math.Abs(topLess.X - orig.X), Math.Abs(topLess.Y - orig.Y));
		}

		/// <summary>
		/// Converts a length in logical units of the metafile to page units,
		/// measured in the Y direction.
		/// </summary>
		/// <param name="a">The length in logical units.</param>
		/// <returns>The transformed value.</returns>
		internal float TransformLength(float a)
		{
			// Uses only the Y difference, so a length follows the vertical scale even where X and
			// Y scale differently.
			PointF orig = TransformPoint(PointF.Empty);
			float height = (float)Math.Abs(TransformPoint(new PointF(a, a)).Y - orig.Y);
			return height;
		}

		/// <summary>
		/// Converts a rectangle in logical units of the metafile to page units.
		/// </summary>
		/// <param name="a">The rectangle in logical units.</param>
		/// <returns>The transformed value.</returns>
		internal RectangleF TransformRectangle(RectangleF a)
		{
			// The size is converted as a difference of points, so the origin offset does not enter
			// it.
			a.Location = TransformPoint(a.Location);
			a.Size = TransformSize(a.Size);
			return a;
		}

		/// <summary>
		/// Draws a device independent bitmap contained in a bitmap record,
		/// combining it with a preceding monochrome mask where needed.
		/// </summary>
		private void DrawBitmap(BinaryReader dataStream, byte[] recordData, RectangleF destRect, RectangleF bounds, int rop, int offBmi, int cbBmi, int offBits, int cbBits)
		{
			FlashBitmap bitmap = new FlashBitmap(dataStream, recordData, offBmi, cbBmi, offBits, cbBits);
			if (!bitmap.IsSupportedFormat)
				return;
			if (rop == SRCAND && bitmap.IsMonochrome)
			{
				maskBitmap = bitmap;
				return;
			}
			if (maskBitmap != null && bitmap.ImageSize == maskBitmap.ImageSize)
			{
				if (rop == SRCINVERT)
					bitmap.SetMask(maskBitmap);
				if (rop == SRCPAINT && bitmap.IsMonochrome)
					bitmap = maskBitmap;
			}
			page.AddImageFromSource(bitmap, destRect);
			maskBitmap = null;
		}

		/// <summary>
		/// Implements the EMR_ARC, EMR_CHORD, EMR_ARCTO and EMR_PIE records.
		/// </summary>
		/// <param name="dataStream"></param>
		/// <param name="pie">True to draw a pie, false to draw an arc.</param>
		private void DrawArc(BinaryReader dataStream, bool pie)
		{		
			RectangleF rect = ReadRectangleFromPoints(dataStream);
			PointF start = ReadPoint(dataStream);
			PointF end = ReadPoint(dataStream);

			float rx = rect.Width / 2;
			float ry = rect.Height / 2;
			float w = rect.X + rx;
			float v = rect.Y + ry;
			float b = ry > 0 ? ry / rx : 1f;

			float startAngle = (float)(System.Math.Atan2(start.Y - v, b * (start.X - w)));
			float endAngle = (float)(System.Math.Atan2(end.Y - v, b * (end.X - w)));
			
			// Angles are converted to degrees and rounded to four decimals before the direction
			// adjustment.
			startAngle = (float)(System.Math.Round(startAngle * 180 / System.Math.PI, 4));
			endAngle = (float)(System.Math.Round(endAngle * 180 / System.Math.PI, 4));

			if (arcClockwise)
			{
				while (endAngle > startAngle)
					endAngle -= 360;
			}
			else
			{
				while (endAngle < startAngle)
					endAngle += 360;
			}

			// Path arcs and pies use the rectangle rounded to whole numbers; directly drawn pies
			// are filled with the brush and outlined with the pen, and other arcs are only
			// stroked.
			if (path != null && inPath) 
			{
				if (pie)
					path.AddPie(Rectangle.Round(rect), startAngle, endAngle - startAngle);
				else
					path.AddArc(Rectangle.Round(rect), startAngle, endAngle - startAngle);
			}
			else if (pie)
			{
				page.FillPie(brush, rect, startAngle, endAngle - startAngle);
				page.DrawPie(pen, rect, startAngle, endAngle - startAngle);
			}
			else
				page.DrawArc(pen, rect, startAngle, endAngle - startAngle);
		}

		/// <summary>
		/// Implements the EMR_POLYGON, EMR_POLYLINE, EMR_POLYLINETO records and their 16 bit versions.
		/// </summary>
		/// <param name="dataStream"></param>
		/// <param name="shortPoints">True when the points are stored as 16 bit values.</param>
		/// <param name="isJoined">True to draw a polygon.</param>
		/// <param name="usePos">True to start at the current position.</param>
		private void DrawPolyline(BinaryReader dataStream, bool shortPoints, bool isJoined, bool usePos)
		{
			ReadRectangleFromPoints(dataStream);
			int dataSize = dataStream.ReadInt32();
			if (!FitsInRecord(dataStream, dataSize, shortPoints ? 4 : 8))
				return;
			// For the "To" forms the current position is put in front of the read points. Example:
			// three points become a four-point line starting at lastPt, and the last of them
			// becomes the new current position.
			if (usePos)
				dataSize += 1;
			PointF[] lppt = new PointF[dataSize];
			int first = 0;
			if (usePos) 
				lppt[first++] = lastPt;

			for (int i = first; i < dataSize; i++)
				lppt[i] = shortPoints ? ReadPointShort(dataStream) : ReadPoint(dataStream);

			if (path != null && inPath)
			{
				if (isJoined)
					path.AddPolygon(lppt);
				else 
					path.AddLines(lppt);
			}
			else if (isJoined)
			{
				page.FillPolygon(brush, lppt);
				page.DrawPolygon(pen, lppt);
			}
			else
				page.DrawLines(pen, lppt);

			if (usePos) 
				lastPt = lppt[dataSize - 1];
		}

		/// <summary>
		/// Implements the EMR_POLYPOLYGON, EMR_POLYPOLYLINE records and their 16 bit versions.
		/// </summary>
		/// <param name="dataStream"></param>
		/// <param name="shortPoints">True when the points are stored as 16 bit values.</param>
		/// <param name="isJoined">True to draw polygons.</param>
		private void DrawPolyPolyline(BinaryReader dataStream, bool shortPoints, bool isJoined)
		{
			ReadRectangleFromPoints(dataStream);
			int polyCount = dataStream.ReadInt32();
			dataStream.ReadInt32();
			if (!FitsInRecord(dataStream, polyCount, 4))
				return;
			int[] polycounts = new int[polyCount];

			for (int i=0; i<polyCount; i++)
				polycounts[i] = dataStream.ReadInt32();
			
			for (int i = 0; i < polyCount; i ++)
			{
				int pointCnt = polycounts[i];
				if (!FitsInRecord(dataStream, pointCnt, shortPoints ? 4 : 8))
					return;
				PointF[] points = new PointF[pointCnt];
				for (int j = 0; j < pointCnt; j ++)
					points[j] = shortPoints ? ReadPointShort(dataStream) : ReadPoint(dataStream);

				if (path != null && inPath) 
				{
					if (isJoined)
						path.AddPolygon(points);
					else 
						path.AddLines(points);
				} 
				else if (isJoined) 
				{
					page.FillPolygon(brush, points);
					page.DrawPolygon(pen, points);
				}
				else
					page.DrawLines(pen, points);
			}
		}

		/// <summary>
		/// Implements the EMR_POLYBEZIER, EMR_POLYBEZIERTO records and their 16 bit versions.
		/// </summary>
		/// <param name="dataStream"></param>
		/// <param name="shortPoints">True when the points are stored as 16 bit values.</param>
		/// <param name="hasCurrentPos">True to start at the current position.</param>
		private void DrawBeziers(BinaryReader dataStream, bool shortPoints, bool hasCurrentPos)
		{
			ReadRectangleFromPoints(dataStream);
			int pointDataSize = dataStream.ReadInt32();
			if (!FitsInRecord(dataStream, pointDataSize, shortPoints ? 4 : 8))
				return;
			if (hasCurrentPos)
				pointDataSize++;
			PointF[] lppt = new PointF[pointDataSize];
			int first = 0;
			if (hasCurrentPos)
				lppt[first++] = lastPt;
			for (int i = first; i < lppt.Length; i++)
				lppt[i] = shortPoints ? ReadPointShort(dataStream) : ReadPoint(dataStream);

			if (path != null && inPath) 
				path.AddBeziers(lppt);
			else
				page.DrawBeziers(pen, lppt);

			if (hasCurrentPos)
				lastPt = lppt[lppt.Length - 1];
		}

		/// <summary>
		/// Checks that a count of items of the given size fits in the rest of the record.
		/// </summary>
		private static bool FitsInRecord(BinaryReader dataStream, int count, int itemSize)
		{
			if (count < 0)
				return false;
			long remaining = dataStream.BaseStream.Length - dataStream.BaseStream.Position;
			return count <= remaining / itemSize;
		}

		/// <summary>
		/// Reads a RECTL structure and scales it to page units.
		/// </summary>
		/// <param name="dataStream"></param>
		/// <returns></returns>
		internal RectangleF ReadRectangleInt(BinaryReader dataStream)
		{
			float x = dataStream.ReadInt32() * 72 / viewportOrg.X;
			float y = dataStream.ReadInt32() * 72 / viewportOrg.Y;
			float right = dataStream.ReadInt32() * 72 / viewportOrg.X;
			float bottom = dataStream.ReadInt32() * 72 / viewportOrg.Y;
			if (transform != null)
			{
				x = x * transform[0] + transform[2];
				y = y * transform[1] + transform[3];
				right = right * transform[0] + transform[2];
				bottom = bottom * transform[1] + transform[3];
			}
			return new RectangleF(x, y, right - x + 1, bottom - y + 1);
		}

		/// <summary>
		/// Reads a rectangle given by two points
		/// </summary>
		/// <param name="dataStream"></param>
		/// <returns></returns>
		internal RectangleF ReadRectangleFromPoints(BinaryReader dataStream)
		{
			PointF point = ReadPoint(dataStream);
			PointF point2 = ReadPoint(dataStream);

			return new RectangleF(point.X, point.Y, 
				point2.X - point.X + 1, point2.Y - point.Y + 1);
		}

		/// <summary>
		/// Reads a POINTL structure
		/// </summary>
		/// <param name="dataStream"></param>
		/// <returns></returns>
		internal PointF ReadPoint(BinaryReader dataStream)
		{
			Drawing.Point p = Drawing.Point.Empty;
			p.X = dataStream.ReadInt32();
			p.Y = dataStream.ReadInt32();

			return TransformPoint(p);
		}

		/// <summary>
		/// Reads a POINTS structure
		/// </summary>
		/// <param name="dataStream"></param>
		/// <returns></returns>
		internal PointF ReadPointShort(BinaryReader dataStream)
		{
			Drawing.Point p = Drawing.Point.Empty;
			p.X = dataStream.ReadInt16();
			p.Y = dataStream.ReadInt16();

			return TransformPoint(p);
		}

		/// <summary>
		/// Reads a SIZEL structure
		/// </summary>
		/// <param name="dataStream"></param>
		/// <returns></returns>
		internal SizeF ReadSize(BinaryReader dataStream)
		{
			// A SIZEL is read like a point and measured from the converted origin, so it gets the
			// logical-to-device scale without the origin offset; unlike TransformSize, the result
			// keeps its sign.
			PointF point = TransformPoint(PointF.Empty);
			PointF point2 = ReadPoint(dataStream);
			return new SizeF(point2.X - point.X, point2.Y - point.Y);
		}

		/// <summary>
		/// Implements the EMR_CREATEBRUSHINDIRECT record.
		/// Creates a logical brush from a LOGBRUSH32 structure
		/// </summary>
		/// <param name="recordDataStream"></param>
		private Brush EMRCREATEBRUSH(BinaryReader recordDataStream)
		{
			int style = recordDataStream.ReadInt32();
			int color = recordDataStream.ReadInt32();
			recordDataStream.ReadInt32();

			Color col = (style == BS_NULL) ? Color.Transparent : ColorTranslator.FromWin32(color);
			Brush b = new SolidBrush(col);
			return b;
		}

		/// <summary>
		/// Implements the EMR_CREATEPEN record.
		/// Creates a pen from a LOGPEN structure.
		/// </summary>
		/// <param name="recordDataStream">
		/// The input stream as the source of the data object
		/// </param>
		private Pen EMRCREATEPEN(BinaryReader recordDataStream) 
		{
			int penStyle = recordDataStream.ReadInt32();
			SizeF size = ReadSize(recordDataStream);
			int color = recordDataStream.ReadInt32();
			Pen pen = CreatePen(color, (size.Width == 0 ? 1f : size.Width), penStyle);

			return pen;
		}

		/// <summary>
		/// Implementation of the EMR_EXTCREATEPEN record.
		/// Creates an extended logical pen that has specified style, width, and brush attributes.
		/// </summary>
		/// <param name="recordDataStream"></param>
		private Pen EMREXTCREATEPEN(BinaryReader recordDataStream)
		{
			//Offsets and sizes of the brush bitmap
			recordDataStream.ReadInt32();
			recordDataStream.ReadInt32();
			recordDataStream.ReadInt32();
			recordDataStream.ReadInt32();

			int expPenStyle = recordDataStream.ReadInt32();
					
			int expWidth = recordDataStream.ReadInt32();

			recordDataStream.ReadInt32(); //brush style

			int expColor = recordDataStream.ReadInt32();

			recordDataStream.ReadInt32(); //hatch
			recordDataStream.ReadInt32(); //number of style entries

			// The width is converted in the Y direction, like font sizes.
			return CreatePen(expColor, TransformLength(expWidth), expPenStyle);
		}

		Pen CreatePen(int color, float width, int penStyle)
		{
			// Only the low four bits hold the line style; PS_NULL becomes a transparent pen, and
			// styles other than the four dash styles stay solid. A width of zero becomes one.
			int style = penStyle & PS_STYLE_MASK;
			Color pCol = style == PS_NULL ? Color.Transparent : ColorTranslator.FromWin32(color);
			Pen pen = new Pen(pCol, (width == 0 ? 1f : width));
			switch (style)
			{
				case PS_DASH:
					pen.DashStyle = DashStyle.Dash;
					break;
				case PS_DOT:
					pen.DashStyle = DashStyle.Dot;
					break;
				case PS_DASHDOT:
					pen.DashStyle = DashStyle.DashDot;
					break;
				case PS_DASHDOTDOT:
					pen.DashStyle = DashStyle.DashDotDot;
					break;
			}
			return pen;
		}

		/// <summary>
		/// Reads the extended log font structure
		/// </summary>
		/// <param name="dataStream"></param>
		/// <returns></returns>
		private MetafileFont EMREXTCREATEFONTINDIRECTW(BinaryReader dataStream)
		{
			return new MetafileFont(this, dataStream);
		}

		/// <summary>
		/// Reads a transform
		/// </summary>
		/// <param name="dataStream"></param>
		/// <returns></returns>
		private float[] ReadTransform(BinaryReader dataStream)
		{
			float[] xForm = new float[6];
			for(int i =0; i < xForm.Length; i++)
				xForm[i] = dataStream.ReadSingle();
			return xForm;
		}

		/// <summary>
		/// Wraps a font built from the record's LOGFONT together with its rotation angle in
		/// degrees; the implicit conversion lets it be passed where a Font is expected.
		/// </summary>
		private class MetafileFont : IDisposable
		{
			private Font font;
			private float angle;

			internal MetafileFont(MetafileRenderer fmeta, BinaryReader br)
			{
				LogFont logFnt = new LogFont();
				logFnt.LfHeight = br.ReadInt32();
				logFnt.LfWidth = br.ReadInt32();
				logFnt.LfEscapement = br.ReadInt32();
				
				logFnt.LfOrientation = br.ReadInt32();
				logFnt.LfWeight = br.ReadInt32();
				logFnt.LfItalic = br.ReadByte();
				logFnt.LfUnderline = br.ReadByte();
				logFnt.LfStrikeOut = br.ReadByte();
				logFnt.LfCharSet = br.ReadByte();
				logFnt.LfOutPrecision = br.ReadByte();
				logFnt.LfClipPrecision = br.ReadByte();
				logFnt.LfQuality = br.ReadByte();
				logFnt.LfPitchAndFamily = br.ReadByte();

				// The face name occupies 64 bytes, 32 UTF-16 characters.
				byte[] chars = br.ReadBytes(64);
				logFnt.LfFacename = Encoding.Unicode.GetString(chars, 0, chars.Length);

				FontStyle style = 0;

				// A weight of FW_BOLD (700) or more gives bold; any non-zero italic, underline or
				// strike-out byte sets that style.
				if (logFnt.LfWeight >= FW_BOLD)
					style |= FontStyle.Bold;
				if (logFnt.LfItalic != 0)
					style |= FontStyle.Italic;
				if (logFnt.LfUnderline != 0)
					style |= FontStyle.Underline;

				if (logFnt.LfStrikeOut != 0)
					style |= FontStyle.Strikeout;
				// The LOGFONT size is turned into points by the framework, then scaled like a
				// vertical length; a result of zero or less becomes one.
				Font dFont = Font.FromLogFont(logFnt);
				float emSize = fmeta.TransformLength(dFont.SizeInPoints);
				dFont.Dispose();
				if (emSize <= 0)
					emSize = 1f;
				font  = new Font(logFnt.LfFacename,emSize , style);

				// When the mapping makes Y grow upward (logical Y 100 lands above the origin), the
				// escapement changes sign so the rotation keeps its visual direction.
				if (logFnt.LfEscapement != 0) 
				{
					PointF pt = fmeta.TransformPoint(PointF.Empty);
					PointF anotherPt = fmeta.TransformPoint(new PointF(0, 100));
					if (anotherPt.Y < pt.Y)
						logFnt.LfEscapement = -logFnt.LfEscapement;
				}

				// Escapement is in tenths of a degree and is divided with integer division, so 455
				// gives 45.
				angle = logFnt.LfEscapement / 10;
			}

			void IDisposable.Dispose()
			{
				// Disposing releases the wrapped font and clears the reference, so Font returns
				// null afterwards.
				font.Dispose();
				font = null;
			}

			public static implicit operator Font(MetafileFont mf)
			{
				return mf.Font;
			}

			internal Font Font 
			{ 
				get { return font; }
			}

			internal float Angle 
			{ 
				get { return angle; }
			}
		}
	} 

}
