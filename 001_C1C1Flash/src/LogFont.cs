using System.Runtime.InteropServices;

namespace C1.C1Flash
{
	/// <summary>
	/// The Windows LOGFONT structure, read from the font records of a metafile and handed to
	/// Font.FromLogFont; the field order is the native one.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	internal class LogFont
	{
		internal int LfHeight;
		internal int LfWidth;
		internal int LfEscapement;
		internal int LfOrientation;
		internal int LfWeight;
		internal byte LfItalic;
		internal byte LfUnderline;
		internal byte LfStrikeOut;
		internal byte LfCharSet;
		internal byte LfOutPrecision;
		internal byte LfClipPrecision;
		internal byte LfQuality;
		internal byte LfPitchAndFamily;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		internal string LfFacename;
	}
}
