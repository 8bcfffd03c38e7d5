using System;
using System.IO;
using System.Drawing;

namespace C1.C1Flash
{
/// <summary>
/// Encapsulates information about a DIB.  Used internally to avoid dealing
/// with .NET image system.
/// </summary>
internal class FlashBitmap
{
	#region constants
	// Compression modes
	const int BI_RGB = 0;
	const int BI_RLE8 = 1;
	const int BI_RLE4 = 2;
	const int BI_BITFIELDS = 3;
	const int BI_JPEG = 4;
	const int BI_PNG = 5;
	#endregion

	private BitmapHeader bmiSrc;
	private int offBmiSrc;
	private int cbBmiSrc;
	private int offBitsCur;
	private int cbBitsSrc;
	private byte[] data;
	private bool hasMask;
	private bool notMask;
	private FlashBitmap maskBits;

	/// <summary>
	/// Construes the DIB info given a DIB within a BinaryReader.
	/// </summary>
	/// <param name="br"></param>
	internal FlashBitmap(BinaryReader br, byte[] data, 
		int offBmiSrc, int cbBmiSrc, int offBitsSrc, int cbBitsSrc)
	{
		// The header and pixel offsets are stored 8 less than the values passed in. Every later
		// read of data and of the stream uses these shifted values directly.
		this.offBmiSrc = offBmiSrc - 8;
		this.cbBmiSrc = cbBmiSrc;
		// IsSameImage and GetPaletteAndBits index data from this shifted offset.
		this.offBitsCur = offBitsSrc - 8;
		this.cbBitsSrc = cbBitsSrc;

		// Read out the BITMAPINFOHEADER at the given offset.
		br.BaseStream.Position = this.offBmiSrc;
		this.bmiSrc = new BitmapHeader( br );
		this.data = data;
	}
	/// Returns whether we can handle the bitmap.  If so, then 
	/// the DIB has biWidth, biHeight, biBitCount and biCompression with valid values.
	internal bool IsSupportedFormat
	{
		get
		{
			if( bmiSrc == null || data == null )
			{
				return false;
			}

			if ((bmiSrc.Compression != BI_RGB && !IsUncompressed) ||
				bmiSrc.Planes != 1 ||
				IsCompressed )
			{
				return false;
			}

			if( !IsUncompressed && !PixelRowsFitInData() )
			{
				return false;
			}

			switch( bmiSrc.BitCount )
			{
				case 1: 
				case 4: 
				case 8: 
				case 16:
				case 24:
				case 32: return true;
				default: return false;
			}
		}
	}

	private bool PixelRowsFitInData()
	{
		// int.MinValue is rejected because Math.Abs of it overflows in ImageSize.
		if( bmiSrc.Width <= 0 || bmiSrc.Height == 0 || bmiSrc.Height == int.MinValue ||
			bmiSrc.BitCount <= 0 || offBitsCur < 0 )
		{
			return false;
		}
		// This is the row length padded to a 4-byte boundary. For example, 24 bits at width 10
		// gives (240+31)/32*4 = 32 bytes.
		long stride = ((long)bmiSrc.BitCount * bmiSrc.Width + 31) / 32 * 4;
		// The sum is done in long so that a large width or height cannot overflow before the
		// comparison. The sign of the height only gives row order, so its absolute value is used.
		return stride * Math.Abs( (long)bmiSrc.Height ) <= (long)data.Length - offBitsCur;
	}

	/// <summary>
	/// Whether the bitmap is monochrome.
	/// </summary>
	internal bool IsMonochrome
	{
		get
		{
			return !IsUncompressed && !IsCompressed && bmiSrc.BitCount == 1 ;
		}
	}

	internal bool IsUncompressed
	{
		get { return bmiSrc.Compression == BI_JPEG; }
	}

	internal bool IsCompressed
	{
		get { return bmiSrc.Compression == BI_PNG; }
	}

	/// <summary>
	/// Returns biBitCount in the BITMAPINFOHEADER.
	/// </summary>
	internal int BitCount
	{
		get { return bmiSrc.BitCount; }
	}

	/// <summary>
	/// XY dimensions of the DIB.
	/// </summary>
	internal Size ImageSize
	{
		get { return new Size( bmiSrc.Width, Math.Abs( bmiSrc.Height ) ); }
	}

	/// <summary>
	/// Returns the number of bytes per row when each row is padded to
	/// DWORD boundaries. 
	/// </summary>
	internal int RowBytes
	{
		// This relies on the header's ImageSize being stride times the absolute height. A height
		// of 0 throws DivideByZeroException here.
		get { return bmiSrc.ImageSize / ImageSize.Height; }
	}

	/// <summary>
	/// Sets the given monochrome image as the mask of this image.
	/// </summary>
	/// <param name="mask"></param>
	internal void SetMask(FlashBitmap mask)
	{
		SetMask(mask,false);
	}
	internal void SetMask(FlashBitmap mask, bool notMask)
	{
		if (!mask.IsMonochrome)
			throw new ArgumentException( "Mask images must be monochrome." );

		maskBits = mask;

		// The flags are set on this bitmap. IsSameImage compares hasMask,
		// so a masked bitmap never matches a plain bitmap.
		this.hasMask = true;
		this.notMask = notMask;
	}

	/// <summary>
	/// Returns a hashcode that might be used to avoid duplicate copies of
	/// the same bitmaps.
	/// </summary>
	/// <returns></returns>
	public int ComputeDataHash()
	{
		// The hash comes from the array reference rather than its bytes. Two bitmaps get the same
		// hash only when they share one buffer.
		return data.GetHashCode();
	}

	/// <summary>
	/// Returns whether the given o is the same image as this.
	/// </summary>
	/// <param name="o"></param>
	/// <returns></returns>
	public bool IsSameImage( object o )
	{
		FlashBitmap other =  o as FlashBitmap;
		if( other == null )
		{
			return false;
		}

		if( hasMask != other.hasMask )
		{
			return false;
		}

		if( 
			cbBmiSrc != other.cbBmiSrc ||
			offBmiSrc != other.offBmiSrc ||
			 cbBitsSrc != other.cbBitsSrc ||
			offBitsCur != other.offBitsCur  )
		{
			return false;
		}

		// Both bitmaps are indexed at the same offsets, so those ranges must lie inside both
		// buffers.
		int off = offBmiSrc;
		int end = offBmiSrc + cbBmiSrc;
		for( int i=off; i<end; i++ )
		{
			if( data[i] != other.data[i] )
				return false;
		}
		
		off = offBitsCur;
		end = offBitsCur + cbBitsSrc;
		for( int i=off; i<end; i++ )
		{
			if( data[i] != other.data[i] )
				return false;
		}

		return true;
	}

	
	/// <summary>
	/// Returns the palette as RGB triples (768 bytes, or null when there is
	/// no palette) and the pixels as 4 bytes each: 0, R, G, B, the layout of
	/// a 24-bit lossless SWF bitmap, which needs no palette.
	/// </summary>
	/// <param name="rgb">Array for output of RGB triples.  May be null.</param>
	/// <param name="bits">Array for output of pixels.</param>
	public void GetPaletteAndBits( ref byte[] rgb, ref byte[] bits )
	{
		// JPEG data is passed through as raw bytes with no palette.
		if( bmiSrc.Compression == BI_JPEG )
		{
			rgb = null;
			bits = new byte[cbBitsSrc];
			Array.Copy( data, offBitsCur, bits, 0, cbBitsSrc );
			return;
		}

		rgb = null;
		if( bmiSrc.Palette.Length > 0 )
		{
			// The table is always 256 entries. Entries past the palette length stay zero.
			rgb = new byte[ 3 * 256 ];
			for( int i=0; i<bmiSrc.Palette.Length; i++ )
			{
				int rgbQuad = bmiSrc.Palette[i];
				// A palette int read little-endian holds blue in the low byte, so bits 16-23 are
				// red. The output is R, G, B.
				rgb[ i*3 + 0 ] = (byte)((rgbQuad>>16)&0xff);
				rgb[ i*3 + 1 ] = (byte)((rgbQuad>> 8)&0xff);
				rgb[ i*3 + 2 ] = (byte)((rgbQuad>> 0)&0xff);
			}
		}

		bits = GetBgraBits();
	}
	private byte[] GetBgraBits()
	{
		MemoryStream ms = new MemoryStream();
		switch( bmiSrc.BitCount )
		{
			case 1: GetMonochrome(ms); break;
			case 4: Get4Bit(ms); break;
			case 8: Get8Bit(ms); break;
			case 16: Get16Bit(ms); break;
			case 24: Get24Or32Bit(ms); break;
			case 32: Get24Or32Bit(ms); break;
		}

		// MemoryStream.ToArray still works after Close.
		ms.Close();
		return ms.ToArray();
	}

	private void GetMonochrome( Stream dst )
	{
		int heightPx = ImageSize.Height;
		int widthBytes = RowBytes;

		//Rows are read bottom-up
		bool topDown = false;

		// Only bytes that hold pixels are read. For width 10 that is 2 bytes, and the rest of the
		// 4-byte padded row is skipped.
		int widthBytesTrue = ImageSize.Width / 8 ;
		if( ImageSize.Width % 8 != 0 )
			widthBytesTrue++;
		
		// A palette with a non-zero entry 0 and a black entry 1 has its bits flipped, so that
		// output 0 always means black and 1 white.
		bool invert = bmiSrc.Palette.Length > 1 &&
			bmiSrc.Palette[0] != 0 && bmiSrc.Palette[1] == 0;
			
		for( int row=0; row<heightPx; row++ )
		{
			// DIB rows are stored bottom-up, so the last stored row is emitted first.
			int rowSrc = topDown ? row : heightPx - row - 1; 
			for( int col=0; col<widthBytesTrue; col++ )
			{
				int tt = rowSrc * widthBytes + col;	//Offset in src

				byte bb = data[ offBitsCur + tt ];
				if( invert )
				{
					bb = (byte) ~bb;
				}
				// One byte of 0 or 1 is written per bit, most significant bit first. Padding bits
				// in the last byte are written too, so width 10 yields 16 values per row.
				for( int bit=7; bit>=0; bit-- )
				{
					byte val = (byte) ( ( bb >> bit) & 0x01 );
					dst.WriteByte( val );
				}
			}			
		}
	}
	private void Get4Bit( Stream dst )
	{
		int heightPx = ImageSize.Height;
		int widthBytes = RowBytes;
		bool topDown = false;

		for( int row=0; row<heightPx; row++ )
		{
			for( int col=0; col<bmiSrc.Width; col+=2 )
			{
				int rowSrc = topDown ? row : heightPx - row - 1; 
				int tt = rowSrc * widthBytes + (col/2);		//Offset in src

				//First pixel
				int val = (data[ offBitsCur + tt ]>>4) & 0x0f;
				// An index past the palette gives black rather than throwing.
				int rgbQuad = val < bmiSrc.Palette.Length ? bmiSrc.Palette[ val ] : 0;
				dst.WriteByte( (byte) 0 );
				dst.WriteByte( (byte) ( (rgbQuad>>16) & 0xFF ) );
				dst.WriteByte( (byte) ( (rgbQuad>> 8) & 0xFF ) );
				dst.WriteByte( (byte) ( (rgbQuad>> 0) & 0xFF ) );

				//Second pixel
				//If width is odd, roundoff to next widthByte
				if( col+1 >= bmiSrc.Width )
					break;

				val = (data[ offBitsCur + tt ]) & 0x0f;
				rgbQuad = val < bmiSrc.Palette.Length ? bmiSrc.Palette[ val ] : 0;
				dst.WriteByte( (byte) 0 );
				dst.WriteByte( (byte) ( (rgbQuad>>16) & 0xFF ) );
				dst.WriteByte( (byte) ( (rgbQuad>> 8) & 0xFF ) );
				dst.WriteByte( (byte) ( (rgbQuad>> 0) & 0xFF ) );
			}			
		}
	}

	private void Get8Bit( Stream dst )
	{
		int heightPx = ImageSize.Height;
		int widthBytes = RowBytes;
		bool topDown = false;

		for( int row=0; row<heightPx; row++ )
		{
			for( int col=0; col<bmiSrc.Width; col++ )
			{
				int rowSrc = topDown ? row : heightPx - row - 1; 
				int tt = rowSrc * widthBytes + col;		//Offset in src

				int val = data[ offBitsCur + tt ];

				int rgbQuad = val < bmiSrc.Palette.Length ? bmiSrc.Palette[ val ] : 0;
				dst.WriteByte( (byte) 0 );
				dst.WriteByte( (byte) ( (rgbQuad>>16) & 0xFF ) );
				dst.WriteByte( (byte) ( (rgbQuad>> 8) & 0xFF ) );
				dst.WriteByte( (byte) ( (rgbQuad>> 0) & 0xFF ) );
			}			
		}
	}

	private void Get16Bit( Stream dst )
	{
		int heightPx = ImageSize.Height;
		int widthBytes = RowBytes;
		bool topDown = false;

		for( int row=0; row<heightPx; row++ )
		{
			for( int col=0; col<bmiSrc.Width; col++ )
			{
				int rowSrc = topDown ? row : heightPx - row - 1; 
				int tt = rowSrc * widthBytes + 2 * col;		//Offset in src

				// The two bytes are read little-endian as 5-5-5 with the top bit ignored. For
				// example, 0x7FFF gives 248, 248, 248.
				short val = (short)(data[ offBitsCur + tt ] + 
					(data[ offBitsCur +tt+1]<<8));

				//EXPLANATION:  5 bits give a maximum value of 31,
				//and 8 bits (look at dst.WriteByte) give a maximum value of 255.  
				//That means we must shift up by 3 (8 minus 5) to get the best value.
				dst.WriteByte( (byte) 0 );
				dst.WriteByte( (byte) (((val >> 10)&0x1f) << 3) );	//red
				dst.WriteByte( (byte) (((val >> 5)&0x1f) << 3)  );	//green
				dst.WriteByte( (byte) (((val >> 0)&0x1f) << 3)  );	//blue
			}			
		}
	}

	private void Get24Or32Bit( Stream dst )
	{
		int heightPx = ImageSize.Height;
		int widthBytes = RowBytes;
		bool copyAlpha = bmiSrc.BitCount == 32;
		bool topDown = false;
		int srcSize = copyAlpha ? 4 : 3;

		for( int row=0; row<heightPx; row++ )
		{
			for( int col=0; col<bmiSrc.Width; col++ )
			{
				int rowSrc = topDown ? row : heightPx - row - 1; 
				int tt = rowSrc * widthBytes + col * srcSize;	//Offset in src

				//The first byte is always zero (SWF's pad byte before R, G, B)
				dst.WriteByte( 0 );

				//Swap red and blue
				dst.WriteByte( data[ offBitsCur + tt + 2 ] );
				dst.WriteByte( data[ offBitsCur + tt + 1 ] );
				dst.WriteByte( data[ offBitsCur + tt + 0 ] );
			}			
		}
	}

	/// <summary>
	/// Encapsulates the BITMAPINFOHEADER.
	/// Otherwise identical to the Win32 version.
	/// </summary>
	private class BitmapHeader
	{
		/// <summary>
		/// Fields are read in BITMAPINFOHEADER order, and the palette is read straight after the 40
		/// bytes. HeaderSize is not used to skip any extra header bytes.
		/// </summary>
		internal BitmapHeader( BinaryReader br )
		{

			HeaderSize = br.ReadInt32();
			Width = br.ReadInt32();
			Height = br.ReadInt32();
			Planes = br.ReadInt16();
			BitCount = br.ReadInt16();
			Compression = br.ReadInt32();
			ImageSize = br.ReadInt32();
			XPixelsPerMeter = br.ReadInt32();
			YPixelsPerMeter = br.ReadInt32();
			ColorsUsed = br.ReadInt32();
			ColorsImportant = br.ReadInt32();

			long stride = ((long)BitCount * Width + 31) / 32 * 4;

			//Include everything through the last pixel row.  However, even with this
			//it is possible to exclude any padding bytes after the last pixel.
			long dibEnd = stride * Math.Abs( (long)Height );
			// ImageSize is replaced with the computed padded size, so RowBytes can divide it back
			// into one stride. The cast to int truncates sizes above int.MaxValue.
			ImageSize = (int)dibEnd;

			//Read the palette
			int pal = 0;
			// Only depths below 16 bits have a palette. For 16, 24 and 32 bits Palette is empty,
			// and GetPaletteAndBits returns a null rgb.
			if( BitCount < 16 )
			{
				// A ColorsUsed of 0 or one above 2^BitCount falls back to the full table for the
				// bit depth.
				int maxColors = BitCount > 0 ? 1 << BitCount : 0;
				if( ColorsUsed > 0 && ColorsUsed <= maxColors )
				{
					pal = ColorsUsed;
				}
				else
				{
					switch( BitCount )
					{
						case 1:		pal = 2; break;
						case 4:		pal = 16; break;
						case 8:		pal = 256; break;
					}
				}
			}

			//Only as many entries as the bitmap uses.
			Palette = new int[ pal ];

			for( int i=0; i<pal; i++ )
			{
				//4 bytes each.
				Palette[ i ] = br.ReadInt32();
			}
		}

		//BITMAPINFOHEADER:
		internal int		HeaderSize;							//4
		internal int		Width;							//4
		internal int		Height;						//4
		internal short		Planes;						//2
		internal short		BitCount;						//2
		internal int		Compression;					//4
		internal int		ImageSize;						//4
		internal int		XPixelsPerMeter;					//4
		internal int		YPixelsPerMeter;					//4
		internal int		ColorsUsed;						//4
		internal int		ColorsImportant;					//4
														//Sum = 40

		//Palette.  Contains the colours used by bitmaps of fewer than 16 bits per pixel.
		internal int[]	Palette;					
	}
}
}
