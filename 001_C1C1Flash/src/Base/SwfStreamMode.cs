namespace C1.C1Flash.Base
{
	#region ** SwfStreamMode

	/// <summary>
	/// The codes of the SWF tags the movie writer writes.
	/// </summary>
	internal enum SwfStreamMode
	{
		End = 0,
		ShowFrame = 1,
		DefineShape = 2,
		PlaceObject = 4,
		SetBackgroundColor = 9,
		DefineText = 11,
		DoAction = 12,
		DefineFontInfo = 13,
		DefineSound = 14,
		StartSound = 15,
		DefineBitsLossless = 20,
		/// <summary>
		/// A JPEG character that carries its own encoding tables (DefineBitsJPEG2). DefineBitsTag
		/// writes a whole JPEG file and no JPEGTables tag is ever written, so the plain DefineBits
		/// code 6, which takes its tables from that tag, cannot be used.
		/// </summary>
		DefineBits = 21,
		DefineShape2 = 22,
		PlaceObject2 = 26,
		RemoveObject2 = 28,
		DefineShape3 = 32,
		DefineButton2 = 34,
		DefineBitsJPEG3 = 35,
		DefineBitsLossless2 = 36,
		DefineEditText = 37,
		FrameLabel = 43,
		DefineFont2 = 48,
	}

	#endregion
}
