using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// How a shape is filled.
	/// </summary>
	internal enum FillKind
	{
		NoFill,
		SolidColor,
		FillStyleLinearGrad,
		FillStyleRadialGrad,
		Bitmap,
	}

	/// <summary>
	/// How the image of a shape was embedded: as a JPEG or as a lossless bitmap.
	/// </summary>
	internal enum ImageSourceKind
	{
		Jpeg,
		Lossless,
	}

	/// <summary>
	/// The image a shape is filled with: the bitmap character written with the shape and the
	/// size of the image in pixels.
	/// </summary>
	internal struct ImageFillState
	{
		internal ImageSourceKind SourceKind;
		internal int Width;
		internal int Height;
		/// <summary>
		/// Size of the JPEG data in bytes.
		/// </summary>
		internal int DataLength;
		internal bool Tiled;
		internal CharacterTag Character;
	}

	/// <summary>
	/// Specifies how an image fills a shape.
	/// </summary>
	public enum FImageFillType
	{
		/// <summary>
		/// The image is stretched over the bounds of the shape.
		/// </summary>
		Stretch,
		/// <summary>
		/// The image is repeated at its own size, one pixel to 20 twips.
		/// </summary>
		Tile,
	}
}
