using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;

using C1.Util.Localization;
using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// A flash shape of a specific shape.
	/// </summary>
	public abstract partial class FShape : FObject
	{
		/// <summary>
		/// Bounds of the shape; the gradient centre, the transform pivot and the image fill matrix
		/// are all taken from it.
		/// </summary>
		internal ShapeBounds Geometry;
		internal int LineWidthValue;
		internal Color LineColorValue;
		internal uint LineStyleId;
		internal uint FillStyleId;
		internal uint AlternateFillStyleId;
		internal int TranslateX;
		internal int TranslateY;
		/// <summary>
		/// Rotation in degrees as 16.16 fixed point; 90 degrees is stored as 5898240.
		/// </summary>
		internal int RotationFixed;
		/// <summary>
		/// Scale factors as 16.16 fixed point, so 65536 means 1.0 and 32768 means 0.5.
		/// </summary>
		internal int ScaleXFixed;
		internal int ScaleYFixed;
		internal double OpacityValue;
		internal System.Drawing.Drawing2D.FillMode FillRule;
		internal FillKind FillType;
		internal Color SolidFillColor;
		internal ImageFillState ImageFillState;
		internal FImageFillType ImageFillTypeValue;
		internal MatrixRecord GradientMatrix;
		internal GradientRecordCollection GradientStops;
		internal ushort ImageCacheId;
		internal MatrixRecord BitmapMatrix;
		internal ushort BitmapFlags;
		internal MatrixRecord BitmapTransform;

		#region Constructor
		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="rectangle">The Rectangle</param>
		protected FShape(Rectangle rectangle):this(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom)
		{
		}

		/// <summary>
		/// Makes a shape with the given bounds in twips: opaque, untransformed, unfilled, with a
		/// black line one pixel (20 twips) wide.
		/// </summary>
		internal FShape(int left, int top, int right, int bottom)
		{
			Geometry = new ShapeBounds(left, top, right, bottom);
			ResetTransform();
			OpacityValue = 1.0;
			LineWidthValue = 20;
			LineColorValue = Color.Black;
		}

		#endregion

		#region Property

		/// <summary>
		/// Gets or sets the FillMode object of this shape.
		/// </summary>
		public System.Drawing.Drawing2D.FillMode FillMode
		{
			get
			{
				return FillRule;
			}
			set
			{
				if (value != FillRule)
				{
					FillRule	= value;
					// Any change to a style value clears isDefined so the shape definition is
					// written again on the next draw.
					isDefined  = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets the ImageFillType of this shape.
		/// </summary>
		public FImageFillType ImageFillType
		{
			get
			{
				return ImageFillTypeValue;
			}
			set
			{
				if (value != ImageFillTypeValue)
				{
					ImageFillTypeValue	= value;
					isDefined  = false;
				}
			}
		}
		/// <summary>
		/// Gets the bounds.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				return Geometry.ToRect();
			}
		}

		/// <summary>
		/// The color of the shape.
		/// </summary>
		public Color LineColor
		{
			get
			{
				return LineColorValue;
			}
			set
			{
				if (value != LineColorValue)
				{
					LineColorValue	= value;
					isDefined = false;
				}
			}
		}

		/// <summary>
		/// Determines the pen.
		/// </summary>
		public int LineWidth
		{
			get
			{
				return LineWidthValue;
			}
			set
			{
				// Negative widths are clamped to 0, and a width of 0 adds no line style at all
				// when the fill records are written.
				if (value < 0)
				{
					value = 0;
				}

				if (value != LineWidthValue)
				{
					LineWidthValue = value;
					isDefined = false;
				}
			}
		}

		#endregion

		#region Method

		/// <summary>
		/// Sets the rotation of this shape to the specified angle.
		/// </summary>
		/// <param name="degree">The angle of rotation.</param>
		public void Rotate(float degree)
		{
			// The fraction beyond 1/65536 of a degree is truncated by the int cast.
			RotationFixed = (int)(degree * 65536f);
		}

		/// <summary>
		/// Sets the scaling of this shape to the specified amounts.
		/// </summary>
		/// <param name="scaleX">The amount by which to scale this shape in the x axis direction.</param>
		/// <param name="scaleY">The amount by which to scale this shape in the y axis direction.</param>
		public void Scale(float scaleX, float scaleY)
		{
			ScaleXFixed = (int)(scaleX * 65536);
			ScaleYFixed = (int)(scaleY * 65536);
		}

		/// <summary>
		/// Sets the translation of this shape to the specified offsets.
		/// </summary>
		/// <param name="offsetX">The amount by which to translate this shape along the x axis.</param>
		/// <param name="offsetY">The amount by which to translate this shape along the y axis.</param>
		public void Translate(int offsetX, int offsetY)
		{
			TranslateX = offsetX;
			TranslateY = offsetY;
		}

		/// <summary>
		/// Resets the coordinate transformation caused by previous call on Translate, Rotate or Scale methods.
		/// </summary>
		[LocalizedDescription("Resets the coordinate transformation caused by previous call on Translate, Rotate or Scale methods.")]		
		public void ResetTransform()
		{
			TranslateX = 0;
			TranslateY = 0;
			RotationFixed = 0;
			// 1 << 16 is 1.0 in 16.16 fixed point, the identity scale that HasTransform compares
			// against.
			ScaleXFixed = ((int) 1) << 16;
			ScaleYFixed = ((int) 1) << 16;
		}

		/// <summary>
		/// Gets or sets the opacity of the shape.
		/// This property determines the transparency of the path relative to the 
		/// background. A value of 1.0 means that the path is opaque.
		/// </summary>
		/// <value>A number between 0.0 and 1.0, limits included.</value>
		/// <exception cref="ArgumentOutOfRangeException">Setting Opacity to an 
		/// invalid value will raise this exception</exception>
		public double Opacity
		{
			get
			{
				return this.OpacityValue;
			}
			set
			{
				// Out-of-range values throw and leave the old opacity in place; exactly 0.0 and
				// 1.0 are accepted.
				if (value < 0.0 || value > 1.0)
				{
					throw new ArgumentOutOfRangeException("Opacity", Localizer.GetString("Value should between 0.00 and 1.00."));
				}
				OpacityValue = value;
			}
		}


		/// <summary>
		/// Removes any filling of this shape.
		/// </summary>
		public void ClearFilling()
		{
			FillType = FillKind.NoFill;
			isDefined = false;
		}

		/// <summary>
		/// Fills this shape with solid color.
		/// </summary>
		/// <param name="color">The color of the filling.</param>
		public void FillSolidColor(Color color)
		{
			FillType = FillKind.SolidColor;
			SolidFillColor = color;
			isDefined = false;
		}

		/// <summary>
		/// Fills this shape with a gradient.
		/// </summary>
		/// <param name="blend">A blend that specifies the filling.</param>
		/// <param name="linear">Determines whether the interpolation is linear or radial.</param>
		public void FillGradientColor(ColorBlend blend, bool linear)
		{
			// The matrix comes first because it also sets FillType; GradientStops is then cleared
			// so the stops of an earlier gradient are not kept.
			ComputeGradientMatrix(linear);
			GradientStops = null;
			for (int k=0; k<blend.Colors.Length; k++)
			{
				// Positions run from 0.0 to 1.0 and are scaled to a ratio byte, so 0.5 becomes
				// 127; Positions must be at least as long as Colors.
				AddColorTransformItem((byte)(blend.Positions[k]*255), blend.Colors[k], linear);
			}
			isDefined = false;
		}

		/// <summary>
		/// Fills this shape with gradient color.
		/// </summary>
		/// <param name="a">The first color.</param>
		/// <param name="b">The second color.</param>
		/// <param name="linear">Determines whether the interpolation is linear or radial.</param>
		public void FillGradientColor(Color a, Color b, bool linear)
		{
			ComputeGradientMatrix(linear);
			GradientStops = null;
			AddColorTransformItem(0, a, linear);
			AddColorTransformItem(255, b, linear);
			isDefined = false;
		}

		internal virtual void ComputeGradientMatrix(bool linear)
		{
			FillType = linear?FillKind.FillStyleLinearGrad:FillKind.FillStyleRadialGrad;
			int centerX = (Geometry.xMin + Geometry.xMax)/2;
			int centerY = (Geometry.yMin + Geometry.yMax)/2;
			
			int scaleX;
			int scaleY;
			if (!linear)
			{
				// The radial scale uses the diagonal, so the gradient reaches the corners; 32768
				// is taken as the gradient's full extent. For a 300 by 400 box the diagonal is 500
				// and the scale is about 0.0153.
				float radius = (float)Math.Sqrt((double)(Geometry.Width * Geometry.Width + Geometry.Height * Geometry.Height))/32768f;
				scaleX = Constants.FloatToFixed(radius);
				scaleY = Constants.FloatToFixed(radius);
			}
			else
			{
				// A linear gradient is stretched separately on each axis to the width and height
				// of the bounds.
				float a1 = Geometry.Width/32768f;
				float a2 = Geometry.Height/32768f;
				scaleX = Constants.FloatToFixed(a1);
				scaleY = Constants.FloatToFixed(a2);
			}
			GradientMatrix = new MatrixRecord(scaleX, scaleY, 0, 0, centerX, centerY);
			isDefined = false;
		}

		private void AddColorTransformItem(byte ratio, Color color, bool linear)
		{
			FillType = linear?FillKind.FillStyleLinearGrad:FillKind.FillStyleRadialGrad;
			SwfColor info = new SwfColor(color);
			if (GradientStops == null)
			{
				GradientStops = new GradientRecordCollection();
			}
			GradientStops.Add(new GradientRecord(ratio, info));
			isDefined = false;
		}

		private void GetImageData(Bitmap bmp, ref byte[] bits, ref byte[] palette, ref ImageFormatKind format)
		{
			BitmapData bmd = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.ReadOnly, bmp.PixelFormat);
			
			// Alpha decides whether each palette entry gets a fourth byte; that byte is always
			// written as 255.
			bool AlphaFlag = Image.IsAlphaPixelFormat(bmp.PixelFormat);
			
			palette = null;
			// Only palettes of 256 entries or fewer are copied; otherwise palette stays null.
			if(bmp.Palette != null && bmp.Palette.Entries.Length <=256)
			{
				int elementSize = AlphaFlag? 4: 3;
				palette = new byte[bmp.Palette.Entries.Length*elementSize];
				for(int i=0; i<bmp.Palette.Entries.Length; i++)
				{
					Color color = bmp.Palette.Entries[i];
					palette[i*elementSize] = color.R;
					palette[i*elementSize+1] = color.G;
					palette[i*elementSize+2] = color.B;
					if (AlphaFlag)
						palette[i*elementSize+3] = 255;
				}
			}
			
			
			bits = null;
			switch(bmp.PixelFormat)
			{
				case PixelFormat.Format8bppIndexed:
					format = ImageFormatKind.Colormapped8;
					bits = GetRawBits(bmd);
					break;
				// The 16-bit formats are expanded to the same four-byte layout as the 32-bit
				// formats.
				case PixelFormat.Format16bppArgb1555:
					format = ImageFormatKind.Rgb24;
					bits = GetRGB24BitsFrom16Bit(bmd, bmp.PixelFormat);
					break;
				case PixelFormat.Format16bppRgb555:
					format = ImageFormatKind.Rgb24;
					bits = GetRGB24BitsFrom16Bit(bmd, bmp.PixelFormat);
					break;
				case PixelFormat.Format16bppRgb565:
					format = ImageFormatKind.Rgb24;
					bits = GetRGB24BitsFrom16Bit(bmd, bmp.PixelFormat);
					break;
				case PixelFormat.Format24bppRgb:
					format = ImageFormatKind.Rgb24;
					bits = GetRGB24BitsFromArray(bmd, 3, false);
					break;
				// The two alpha formats keep their alpha bytes; the plain 32-bit format writes 0 in
				// that slot.
				case PixelFormat.Format32bppArgb:
					format = ImageFormatKind.Rgb24;
					bits = GetRGB24BitsFromArray(bmd, 4, true);
					break;
				case PixelFormat.Format32bppPArgb:
					format = ImageFormatKind.Rgb24;
					bits = GetRGB24BitsFromArray(bmd, 4, true);
					break;
				case PixelFormat.Format32bppRgb:
					format = ImageFormatKind.Rgb24;
					bits = GetRGB24BitsFromArray(bmd, 4, false);
					break;
			}

			// The lock is released only after every branch, so an exception thrown while copying
			// leaves the bitmap locked.
			bmp.UnlockBits(bmd);
		}

		private unsafe byte[] GetRGB24BitsFromArray(BitmapData bmd, int elementSize, bool AlphaFlag)
		{
			MemoryStream ms = new MemoryStream();
			byte* pp = (byte*)(void*)bmd.Scan0;
			for (int j=0; j<bmd.Height; j++)
			{
				for (int i=0; i<bmd.Width; i++)
				{
					// Stride is used rather than Width times elementSize because rows may be
					// padded; for a 3-pixel 24bpp row the stride is 12, not 9.
					int offset = j*bmd.Stride + i*elementSize;
					// GDI+ keeps pixels as B, G, R in memory; they are written out as one alpha or
					// zero byte followed by R, G, B, four bytes per pixel in all, as SWF wants.
					if (AlphaFlag)
						ms.WriteByte((pp + offset)[3]);
					else
						ms.WriteByte(0);
					ms.WriteByte((pp + offset)[2]);
					ms.WriteByte((pp + offset)[1]);
					ms.WriteByte(*(pp + offset));
				}
			}
			ms.Close();
			return ms.ToArray();
		}

		private unsafe byte[] GetRGB24BitsFrom16Bit(BitmapData bmd, PixelFormat pixelFormat)
		{
			MemoryStream ms = new MemoryStream();
			byte* pp = (byte*)(void*)bmd.Scan0;
			for (int j=0; j<bmd.Height; j++)
			{
				for (int i=0; i<bmd.Width; i++)
				{
					byte* p = pp + j*bmd.Stride + i*2;
					int v = p[0] | (p[1] << 8);
					int r, g, b;
					if (pixelFormat == PixelFormat.Format16bppRgb565)
					{
						r = (v >> 11) & 0x1F;
						g = (v >> 5) & 0x3F;
						b = v & 0x1F;
						g = (g << 2) | (g >> 4);
					}
					else
					{
						r = (v >> 10) & 0x1F;
						g = (v >> 5) & 0x1F;
						b = v & 0x1F;
						g = (g << 3) | (g >> 2);
					}
					r = (r << 3) | (r >> 2);
					b = (b << 3) | (b >> 2);
					if (pixelFormat == PixelFormat.Format16bppArgb1555)
						ms.WriteByte((byte)((v & 0x8000) != 0 ? 255 : 0));
					else
						ms.WriteByte(0);
					ms.WriteByte((byte)r);
					ms.WriteByte((byte)g);
					ms.WriteByte((byte)b);
				}
			}
			ms.Close();
			return ms.ToArray();
		}

		private unsafe byte[] GetRawBits(BitmapData bmd)
		{
			// The whole locked block is copied, row padding included, so the result is Height
			// times Stride bytes.
			int length = bmd.Height * bmd.Stride;
			byte[] a = new byte[length];
			byte* p = (byte*)(void*)bmd.Scan0;
			for (int i=0; i<length; i++)
			{
				a[i] = p[i];
			}
			return a;
		}

		/// <summary>
		/// Fills the shape with an Image.
		/// </summary>
		/// <param name="img">The image to be filled.</param>
		/// <returns>The ID of the bitmap in the flash movie.</returns>
		public int FillImage(Image img)
		{
			
			if (img == null)
				return -1;


			// Only bitmaps in one of the listed pixel formats are stored lossless; any other
			// image, or one whose lossless conversion throws, falls through to the JPEG path
			// below.
			if (img.RawFormat.Equals(ImageFormat.Bmp) || img.RawFormat.Equals(ImageFormat.MemoryBmp))
			{
				Bitmap bmp = img as Bitmap;
				if (bmp != null)
				{
					ImageFormatKind format = ImageFormatKind.Rgb24;
					byte[] bits = null;
					byte[] palette = null;
					bool bitmapFormatSupported = true;
					switch(bmp.PixelFormat)
					{
						case PixelFormat.Format8bppIndexed:
						case PixelFormat.Format16bppArgb1555:
						case PixelFormat.Format16bppRgb555:
						case PixelFormat.Format16bppRgb565:
						case PixelFormat.Format24bppRgb:
						case PixelFormat.Format32bppArgb:
						case PixelFormat.Format32bppPArgb:
						case PixelFormat.Format32bppRgb:
							bitmapFormatSupported = true;
							break;
						default:
							bitmapFormatSupported = false;
							break;
					}

					if (bitmapFormatSupported)
					{
						try
						{
							bool AlphaFlag = Image.IsAlphaPixelFormat(bmp.PixelFormat);

							GetImageData(bmp, ref bits, ref palette, ref format);

							return FillBitmapData(format, bmp.Width, bmp.Height, AlphaFlag, bits, palette);
						}
						catch{}
					}
				}
			}

			try
			{
				MemoryStream ms = new MemoryStream();
				img.Save(ms, ImageFormat.Jpeg);
				byte[] buffer = ms.ToArray();
				ms.Close();

				// Metafiles are sized by their resolution, normalised to 96 dpi, rather than by
				// their pixel size.
				if (img.RawFormat.Equals(ImageFormat.Emf) || img.RawFormat.Equals(ImageFormat.Wmf))
				{
					Size size = GetResolutionIndependentSize(img).ToSize();
				
					return FillJpegData(size.Width, size.Height, buffer);
				}
				else
				{
					return FillJpegData(img.Width, img.Height, buffer);
				}
			}
			catch {}
			// -1 is returned both for a null image and for an image that could not be encoded.
			return -1;
		}

		private System.Drawing.SizeF GetResolutionIndependentSize(Image img)
		{
			float horzResolution = img.HorizontalResolution;
			float vertResolution = img.VerticalResolution;
			// A resolution of 0 is taken as 96 dpi so the division cannot fail. At 192 dpi, a
			// width of 200 becomes 100.
			if (horzResolution == 0)
				horzResolution = 96.0f;
			if (vertResolution == 0)
				vertResolution = 96.0f;
			float width = (float)Math.Round(img.Width*96.0f/horzResolution,4);
			float height =  (float)Math.Round(img.Height*96.0f/vertResolution,4);
				
			return new System.Drawing.SizeF(width, height);
		}
		/// <summary>
		/// Fills the shape with an Image.
		/// </summary>
		/// <param name="filename">The filename of the picture.</param>
		/// <returns>The ID of the bitmap in the flash movie.</returns>
		public int FillImage(string filename)
		{
			Image img = Image.FromFile(filename);
			int i = FillImage(img);
			// The image is disposed only when FillImage returns; an exception thrown from FromFile
			// or FillImage skips this line.
			img.Dispose();
			return i;

		}

		/// <summary>
		/// Fills the shape with a jpeg picture.
		/// </summary>
		/// <param name="width">The width of the picture.</param>
		/// <param name="height">The height of the picture</param>
		/// <param name="jpegFilename">The filename of the picture.</param>
		/// <returns>The ID of the bitmap in the flash movie.</returns>
		public int FillJpeg(int width, int height, string jpegFilename)
		{
			FileStream fs = File.Open(jpegFilename, 
				FileMode.Open, FileAccess.Read, FileShare.Read);

			//find file length
			int flen = (int) fs.Seek(0,SeekOrigin.End);
			fs.Seek(0,SeekOrigin.Begin);

			byte[] buffer = new byte[flen];
			// A single Read call is trusted to fill the whole buffer.
			fs.Read(buffer, 0, flen);
			fs.Close();
			return FillJpegData(width, height, buffer);
		}

		internal int FillJpegData(int width, int height, byte[] buffer)
		{
			isDefined = false;

			// set the fill option.
			FillType = FillKind.Bitmap;

			// set the bitmap.
			ImageFillState.SourceKind	= ImageSourceKind.Jpeg;
			ImageFillState.Width		= width;
			ImageFillState.Height		= height;
			ImageFillState.DataLength	= buffer.Length;
			
			// whether the bitmap will be tiled when the shape is fill with this bitmap.
			ImageFillState.Tiled	= ImageFillTypeValue == FImageFillType.Tile;

			// the jpeg picture.
			ImageFillState.Character		= new DefineBitsTag(buffer);
			// The returned ID is the ID of the embedded image character, not of the shape.
			return ImageFillState.Character.ID;
		}

		internal int FillBitmapData(ImageFormatKind format, int width, int height, bool AlphaFlag, byte[] bits, byte[] palette)
		{
			isDefined = false;

			// set the fill option.
			FillType = FillKind.Bitmap;

			// set the bitmap.
			ImageFillState.SourceKind	= ImageSourceKind.Lossless;
			ImageFillState.Width		= width;
			ImageFillState.Height		= height;
			ImageFillState.Tiled	= ImageFillTypeValue == FImageFillType.Tile;

			// the picture.
			ImageFillState.Character		= 
				new DefineBitsLosslessTag(format, (ushort) width, (ushort) height, palette, bits, AlphaFlag);
			return ImageFillState.Character.ID;
		}

		/// <summary>
		/// A shape counts as transformed whenever any value differs from the state that
		/// ResetTransform sets.
		/// </summary>
		internal override bool HasTransform()
		{
			if (TranslateX != 0 || TranslateY != 0 || RotationFixed != 0 || ScaleXFixed != ((int) 1) << 16 || ScaleYFixed != ((int) 1) << 16)
				return true;
			return false;
		}

		internal override MatrixRecord GetTransformMatrix()
		{
			int centerX = (Geometry.xMin + Geometry.xMax)/2;
			int centerY = (Geometry.yMin + Geometry.yMax)/2;

			float scaleX = Constants.FixedToFloat(ScaleXFixed);
			float scaleY = Constants.FixedToFloat(ScaleYFixed);
			float angle = Constants.FixedToFloat(RotationFixed);

			// tx and ty are the shift that rotating about the origin moves the centre by; they are
			// subtracted so that the rotation turns about the centre of the bounds.
			float tx = (float)(centerX * Math.Cos(System.Math.PI/180 * angle)  - centerY * Math.Sin(System.Math.PI/180 * angle) - centerX);
			float ty = (float)(centerX * Math.Sin(System.Math.PI/180 * angle)  + centerY * Math.Cos(System.Math.PI/180 * angle) - centerY);

			float q00 = (float)Math.Cos(System.Math.PI/180 * angle) * scaleX;
			float q01 = (float)Math.Sin(System.Math.PI/180 * angle) * scaleX;
			float q10 = (float)(- Math.Sin(System.Math.PI/180 * angle)) * scaleY;
			float q11 = (float)Math.Cos(System.Math.PI/180 * angle) * scaleY;

			// The matrix record takes the two scale terms first and then the two rotate terms, so
			// the argument order here differs from the q00, q01, q10, q11 naming.
			return new MatrixRecord(Constants.FloatToFixed(q00), Constants.FloatToFixed(q11), Constants.FloatToFixed(q01), Constants.FloatToFixed(q10), TranslateX- (int)(tx*scaleX), TranslateY -(int)(ty*scaleY));
		}

		internal override bool IsTranslucent()
		{
			return OpacityValue < 1.0;
		}

		internal override ColorTransformAlpha GetColorTransform()
		{
			return ColorTransformAlpha.FromOpacity(OpacityValue);
		}

		internal void WriteFillRecords(ShapeCollection w, DefineShape3Tag shape)
		{
			// The ids of an earlier definition are dropped, so a fill or line removed since then
			// is not referred to.
			FillStyleId = AlternateFillStyleId = LineStyleId = 0;
			ShapeFill fillStyle = null;
			switch(FillType)
			{
				case FillKind.Bitmap:
					{
						// The image character is added to the output before the shape, so the fill
						// can refer to its ID.
						w.Add(ImageFillState.Character);

						MatrixRecord matrix;
						if (ImageFillState.Tiled)
							matrix = new MatrixRecord(1310720, 1310720, 0, 0, Geometry.xMin - 20, Geometry.yMin - 20);
						else
							matrix = new MatrixRecord(65536*Geometry.Width/ImageFillState.Width, 65536*Geometry.Height/ImageFillState.Height, 0, 0, Geometry.xMin + 20, Geometry.yMin + 20);

						fillStyle = new BitmapFill(ImageFillState.Tiled, true, ImageFillState.Character.ID, matrix);

						MatrixRecord matrix2 = new MatrixRecord(655360, 655360, 0, 1, 0, 0);
						ShapeFill emptyFill = new BitmapFill(false, (ushort)65535, matrix2);
						// This fill style is added before the real one, so the real fill never
						// gets the first style index.
						shape.Shape.AddFillStyle(emptyFill);
						break;
					}
				case FillKind.SolidColor:
					fillStyle = new SolidFill(new SwfColor(SolidFillColor));
					break;
				case FillKind.FillStyleLinearGrad:
					fillStyle = new GradientFill(true, GradientMatrix, GradientStops);
					break;
				case FillKind.FillStyleRadialGrad:
					fillStyle = new GradientFill(false, GradientMatrix, GradientStops);
					break;
				case FillKind.NoFill:
					break;
			}
			if (fillStyle != null)
			{
				FillStyleId = (uint)shape.Shape.AddFillStyle(fillStyle);
				// With Winding the same style is put on both sides of the path; with Alternate
				// only one side is filled.
				if (this.FillRule == FillMode.Winding)
				{
					AlternateFillStyleId = FillStyleId;
				}
			}
			// A line style is only added when the width is positive; otherwise LineStyleId stays 0.
			if (LineWidthValue > 0)
				LineStyleId = (uint)shape.Shape.AddLineStyle(LineWidthValue, new SwfColor(LineColorValue));
		}

		#endregion Method
	}
}
