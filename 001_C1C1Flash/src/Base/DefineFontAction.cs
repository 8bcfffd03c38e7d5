/*
 * Builds the bodies of SWF tags for actions, frame labels, object placement, background color,
 * sounds, bitmaps, buttons, edit text, fonts and shapes. Most tag classes take their fields from a
 * constructor or Add methods. Each WriteToSWFStream override serializes into a fresh FSWFStream
 * buffer, then hands that buffer to the output stream's WriteTag with a tag kind and the buffer
 * size. Nothing reaches the output until WriteToSWFStream is called, and list-based records are
 * written in the order they were added. Lossless bitmap data is compressed once in the
 * constructor, while font glyph offsets are computed at write time from the outlines.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace C1.C1Flash.Base
{
	#region ** action context

	/// <summary>
	/// Collects action records and emits them as a single DoAction tag.
	/// </summary>
	internal class DoActionTag : FlashTag
	{
		/// <summary>
		/// Action records in the order AddAction received them; they are serialized in that order.
		/// </summary>
		ArrayList m_Actions = new ArrayList();
		public DoActionTag()
		{
		}
		public void AddAction(FActionRecord action)
		{
			m_Actions.Add(action);
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Actions are serialized into a separate buffer first so that WriteTag can be given
			// the total body size. With no actions added, the body is just the zero byte written
			// below.
			FSWFStream actionData = new FSWFStream();
			foreach(FActionRecord action in m_Actions)action.WriteToSWFStream(actionData);

			// make sure to always write last endaction
			actionData.WriteByte(0);

			stream.WriteTag(SwfStreamMode.DoAction, actionData.Size, actionData);
		}
	}

	#endregion

	#region ** common tag type

	/// <summary>
	/// FrameLabel tag whose body is only the frame name string record.
	/// </summary>
	internal class FrameLabelTag : FlashTag
	{
		private StringRecord m_FrameName;
		public FrameLabelTag(string framename)
		{
			m_FrameName = new StringRecord(framename, true);
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();
			m_FrameName.WriteToSWFStream(buffer);

			stream.WriteTag(SwfStreamMode.FrameLabel, buffer.Size, buffer);
		}
	}

	/// <summary>
	/// PlaceObject tag: character ID word, depth word, matrix, then an optional color transform.
	/// </summary>
	internal class PlaceObjectTag : FlashTag
	{
		private ushort m_CharacterID;
		private ushort m_Depth;
		private MatrixRecord m_Matrix;
		private ColorTransform m_ColorTransform;

		public PlaceObjectTag(ushort characterID, ushort depth, MatrixRecord matrix, ColorTransform colorTransform)
		{
			// The matrix is required because it is always serialized; a null colorTransform is
			// accepted and simply left out of the body.
			if (matrix == null)
				throw new ArgumentNullException();

			m_CharacterID = characterID;
			m_Depth = depth;
			m_Matrix = matrix;
			m_ColorTransform = colorTransform;
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			buffer.WriteWord(m_CharacterID);
			buffer.WriteWord(m_Depth);

			m_Matrix.WriteToSWFStream(buffer);
			// No flag marks the color transform, so its presence shows only in the tag length
			// passed to WriteTag.
			if (m_ColorTransform != null)
				m_ColorTransform.WriteToSWFStream(buffer);

			stream.WriteTag(SwfStreamMode.PlaceObject, buffer.Size, buffer);
		}
	}

	/// <summary>
	/// SetBackgroundColor tag whose body is only the color record.
	/// </summary>
	internal class SetBackgroundColorTag : FlashTag
	{
		private SwfColor m_Color;
		public SetBackgroundColorTag(SwfColor color)
		{
			m_Color = color;
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			m_Color.WriteToSWFStream(buffer);

			stream.WriteTag(SwfStreamMode.SetBackgroundColor, buffer.Size, buffer);
		}
	}

	/// <summary>
	/// StartSound tag: the sound character ID word followed by the sound info record.
	/// </summary>
	internal class StartSoundTag : FlashTag
	{
		private ushort m_SoundID;
		private SoundStreamHead m_SoundInfo;
		public StartSoundTag(ushort id, SoundStreamHead si)
		{
			m_SoundID = id;
			m_SoundInfo = si;
		}
		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();
			buffer.WriteWord(m_SoundID);
			// m_SoundInfo is used without a check, so the si given to the constructor must be set
			// by the time this runs.
			m_SoundInfo.WriteToSWFStream(buffer);
			stream.WriteTag(SwfStreamMode.StartSound, buffer.Size, buffer);
		}
	}

	#endregion

	#region ** DefineImage

	/// <summary>
	/// DefineBits tag: the character ID word followed by the image bytes exactly as given, with no
	/// header added here.
	/// </summary>
	internal class DefineBitsTag : CharacterTag
	{
		private byte[] m_Image;
		public DefineBitsTag(byte[] image)
		{
			m_Image = image;
		}
		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			buffer.WriteWord(ID);
			buffer.WriteLargeData(m_Image, (uint)m_Image.Length);

			stream.WriteTag(SwfStreamMode.DefineBits, buffer.Size, buffer);
		}
	}

	/// <summary>
	/// DefineBitsJPEG3 tag: JPEG bytes wrapped in markers, with an alpha block appended after them.
	/// </summary>
	internal class DefineBitsJpegTag : CharacterTag
	{
		private byte[] m_JpegData;
		private byte[] m_AlphaData;
		public DefineBitsJpegTag(byte[] JPEGStream, byte[] alphaStream)
		{
			m_JpegData = JPEGStream;
			m_AlphaData = alphaStream;
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			buffer.WriteWord(ID);

			// write data length(4 bytes)
			uint length = (uint)(m_JpegData.Length + 6);
			// The 6 counts the four marker bytes written before the JPEG data and the two after
			// it, so this value is the distance to the alpha bytes. For example, 1000 JPEG bytes
			// give 1006.
			buffer.WriteDWord(length);

			// write jpeg markers(4 bytes)
			buffer.WriteByte(0xff);
			buffer.WriteByte(0xd9);
			buffer.WriteByte(0xff);
			buffer.WriteByte(0xd8);

			// write jpeg stream
			buffer.WriteLargeData(m_JpegData, (uint)m_JpegData.Length);

			// write jpeg end marker(2 bytes)
			buffer.WriteByte(0xff);
			buffer.WriteByte(0xd9);

			// write alpha stream
			buffer.WriteLargeData(m_AlphaData, (uint)m_AlphaData.Length);

			// write data to stream
			stream.WriteTag(SwfStreamMode.DefineBitsJPEG3, buffer.Size, buffer);
		}
	}

	#endregion

	#region ** DefineBitsLossless
	
	/// <summary>
	/// DefineBitsLossless or DefineBitsLossless2 tag. The color table and pixel data are compressed
	/// together in the constructor, and only the compressed bytes are kept.
	/// </summary>
	internal class DefineBitsLosslessTag : CharacterTag
	{
		/// <summary>
		/// Written as a single byte right after the ID.
		/// </summary>
		ImageFormatKind m_Format;
		ushort m_Width;
		ushort m_Height;
		/// <summary>
		/// Counts color table entries, not bytes. A value of 0 means no table, and then no
		/// table-size byte is written.
		/// </summary>
		int m_ColorTableSize;
		bool m_Alpha;
		byte[] m_CompressedData;
	
		// format: image format
		// colorTableData: RGB or RGBA
		// imageData: pixelData
		public DefineBitsLosslessTag(ImageFormatKind format, ushort width, ushort height, byte[] colorTableData, byte[] imageData, bool alpha)
		{
			m_Format = format;
			m_Width = width;
			m_Height = height;
			m_Alpha = alpha;

			// color table entries are RGBA with alpha, RGB otherwise
			m_ColorTableSize = 0;
			// Example: a 768-byte RGB table gives 256 entries, while the same bytes read as RGBA
			// would give 192. Leftover bytes past a whole entry are dropped from the count but are
			// still compressed, because the whole array is written.
			int iColor = alpha ? 4 : 3;
			if (colorTableData != null)
				m_ColorTableSize = colorTableData.Length / iColor;

			// The table bytes and then the pixel bytes go through one compressor in sequence, so
			// the reader gets a single compressed block with the table first.
			MemoryStream memData = new MemoryStream();
			C1.C1Zip.C1ZStreamWriter lines = new C1.C1Zip.C1ZStreamWriter(memData);
			BinaryWriter bwNew = new System.IO.BinaryWriter(lines);
			// Without a table the pixel data come first.
			if (m_ColorTableSize > 0)
			{
				bwNew.Write(colorTableData);
			}

			bwNew.Write(imageData);

			// The compressed bytes are read straight from the memory stream, so the writers are
			// closed first: that ends the zlib stream.
			bwNew.Close();

			m_CompressedData = memData.ToArray();
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			buffer.WriteWord(ID);
			// Tag body order: ID, format byte, width word, height word, optional table-size byte,
			// then the compressed block.
			buffer.WriteByte((uint)m_Format);
			buffer.WriteWord(m_Width);
			buffer.WriteWord(m_Height);
			// The table size is stored minus one so that 256 entries fit in a byte: 256 becomes
			// 255. With no table the byte is left out entirely.
			if (m_ColorTableSize > 0)
				buffer.WriteByte((uint)(m_ColorTableSize - 1));

			buffer.WriteLargeData(m_CompressedData, (uint)m_CompressedData.Length);

			// for Lossless2, format is RGBA
			if (m_Alpha)
				stream.WriteTag(SwfStreamMode.DefineBitsLossless2, buffer.Size, buffer);
			else
				stream.WriteTag(SwfStreamMode.DefineBitsLossless, buffer.Size, buffer);
		}
	}

	/// <summary>
	/// Fixed to alpha = false, so table entries count as 3-byte RGB and the tag kind is
	/// DefineBitsLossless.
	/// </summary>
	internal class DefineBitsLosslessOpaqueTag : DefineBitsLosslessTag
	{
		public DefineBitsLosslessOpaqueTag(ImageFormatKind format, ushort width, ushort height, byte[] colorTableData, byte[] imageData)
			: base(format, width, height, colorTableData, imageData, false)
		{
		}
	}

	/// <summary>
	/// Fixed to alpha = true, so table entries count as 4-byte RGBA and the tag kind is
	/// DefineBitsLossless2.
	/// </summary>
	internal class DefineBitsLossless2Tag : DefineBitsLosslessTag
	{
		public DefineBitsLossless2Tag(ImageFormatKind format, ushort width, ushort height, byte[] colorTableData, byte[] imageData)
			: base(format, width, height, colorTableData, imageData, true)
		{
		}
	}

	#endregion

	#region ** DefineButton2

	#region ** buttonRecord

	// main type for DefineButton2
	internal class DefineButton2Tag : CharacterTag
	{
		/// <summary>
		/// Written as a whole byte, 1 or 0, right after the button ID.
		/// </summary>
		bool m_MenuFlag;
		/// <summary>
		/// Filled by AddButtonRecord and written after the offset word. Each entry uses
		/// WriteToSWFStream except the last, which uses WriteLastToSWFStream.
		/// </summary>
		ArrayList m_ButtonRecords = new ArrayList();
		/// <summary>
		/// Filled by AddButtonAction and written first, in add order, followed by a zero byte.
		/// </summary>
		ArrayList m_ButtonActions = new ArrayList();

		public DefineButton2Tag(bool menuFlag)
		{
			m_MenuFlag = menuFlag;
		}
		public void AddButtonRecord(ButtonEventHandler record)
		{
			m_ButtonRecords.Add(record);
		}
		public void AddButtonAction(ButtonRecord action)
		{
			m_ButtonActions.Add(action);
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			buffer.WriteWord(ID);
			buffer.WriteByte((uint)(m_MenuFlag ? 1 : 0));

			FSWFStream actionData = new FSWFStream();

			foreach(ButtonRecord action in m_ButtonActions)action.WriteToSWFStream(actionData);
			actionData.WriteByte(0);    // end of button actions

			// The word counts itself (2 bytes) plus the block after it, so it is the distance from
			// the word to the first entry of m_ButtonRecords. Example: two 8-byte entries plus the
			// zero byte give 17, written as 19.
			uint length = actionData.Size + 2;

			buffer.WriteWord(length);
			buffer.Append(actionData);

			int i, size;
			ButtonEventHandler record;

			// With no entries in m_ButtonRecords nothing is written here; otherwise exactly one
			// entry, the last, goes through WriteLastToSWFStream.
			for (i = 0, size = m_ButtonRecords.Count; i < size; i++)
			{
				record = (ButtonEventHandler)m_ButtonRecords[i];

				if (i == size - 1)
					record.WriteLastToSWFStream(buffer);
				else
					record.WriteToSWFStream(buffer);
			}

			stream.WriteTag(SwfStreamMode.DefineButton2, buffer.Size, buffer);
		}
	}

	#endregion

	#region EditText
	/// <summary>
	/// DefineEditText tag: bounds, a 16-bit flag set, then only the optional fields whose flags are
	/// on, then the variable name and the optional initial text.
	/// </summary>
	internal class DefineEditTextTag : CharacterTag
	{
		ShapeBounds m_Bounds;
		/// <summary>
		/// Each Has flag decides both its own bit and whether the matching field is written; the
		/// values of disabled fields are ignored.
		/// </summary>
		bool m_AutoSize, m_HasFont, m_HasMaxLength, m_HasTextColor, m_ReadOnly, m_Password, m_Multiline, m_WordWrap, m_HasText, m_Html, m_UseOutlines, m_Border, m_NoSelect, m_HasLayout;
		ushort m_FontID, m_FontHeight;
		SwfColor m_TextColor;
		ushort m_MaxLength;
		byte m_Alignment;
		ushort m_LeftMargin, m_RightMargin, m_Indent, m_Leading;
		StringRecord m_VariableName, m_InitialText;

		public DefineEditTextTag(ShapeBounds bounds,
			bool autoSize,
			bool hasFont,
			bool hasMaxLength,
			bool hasTextColor,
			bool readOnly,
			bool password,
			bool multiline,
			bool wordWrap,
			bool hasText,
			bool html,
			bool useOutlines,
			bool border,
			bool noSelect,
			bool hasLayout,
			ushort fontID,
			ushort fontHeight,
			SwfColor textColor,
			ushort maxLength,
			byte alignment,
			ushort leftMargin,
			ushort rightMargin,
			ushort indent,
			ushort leading,
			StringRecord variableName,
			StringRecord initialText)
		{
			m_Bounds = bounds;

			m_AutoSize = autoSize;

			m_HasFont = hasFont;
			m_HasMaxLength = hasMaxLength;
			m_HasTextColor = hasTextColor;

			m_ReadOnly = readOnly;
			m_Password = password;
			m_Multiline = multiline;
			m_WordWrap = wordWrap;
			m_HasText = hasText;

			m_Html = html;
			m_UseOutlines = useOutlines;
			m_Border = border;

			m_NoSelect = noSelect;
			m_HasLayout = hasLayout;

			m_FontID = fontID;
			m_FontHeight = fontHeight;

			m_TextColor = textColor;
			m_MaxLength = maxLength;

			m_Alignment = alignment;

			m_LeftMargin = leftMargin;
			m_RightMargin = rightMargin;
			m_Indent = indent;
			m_Leading = leading;

			m_VariableName = variableName;
			m_InitialText = initialText;
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			buffer.WriteWord(ID);

			m_Bounds.WriteToSWFStream(buffer);

			// The sixteen flags are written as single bits in this fixed order. HasFontClass and
			// WasStatic are always 0.
			buffer.WriteBits((uint)(m_HasText ? 1 : 0), 1);		// HasText
			buffer.WriteBits((uint)(m_WordWrap ? 1 : 0), 1);		// WordWrap
			buffer.WriteBits((uint)(m_Multiline ? 1 : 0), 1);		// Multiline
			buffer.WriteBits((uint)(m_Password ? 1 : 0), 1);		// Password
			buffer.WriteBits((uint)(m_ReadOnly ? 1 : 0), 1);		// ReadOnly
			buffer.WriteBits((uint)(m_HasTextColor ? 1 : 0), 1);		// HasTextColor
			buffer.WriteBits((uint)(m_HasMaxLength ? 1 : 0), 1);		// HasMaxLength
			buffer.WriteBits((uint)(m_HasFont ? 1 : 0), 1);		// HasFont
			buffer.WriteBits(0, 1);					// HasFontClass
			buffer.WriteBits((uint)(m_AutoSize ? 1 : 0), 1);		// AutoSize
			buffer.WriteBits((uint)(m_HasLayout ? 1 : 0), 1);		// HasLayout
			buffer.WriteBits((uint)(m_NoSelect ? 1 : 0), 1);		// NoSelect
			buffer.WriteBits((uint)(m_Border ? 1 : 0), 1);		// Border
			buffer.WriteBits(0, 1);					// WasStatic
			buffer.WriteBits((uint)(m_Html ? 1 : 0), 1);		// Html
			buffer.WriteBits((uint)(m_UseOutlines ? 1 : 0), 1);		// UseOutlines

			if (m_HasFont)
			{
				buffer.WriteWord(m_FontID);
				buffer.WriteWord(m_FontHeight);
			}

			// The color is forced to carry alpha here, whatever state it was built with.
			if (m_HasTextColor)
			{
				m_TextColor.hasAlpha = true;
				m_TextColor.WriteToSWFStream(buffer);
			}

			if (m_HasMaxLength)
			{
				buffer.WriteWord(m_MaxLength);
			}

			// The layout block writes alignment as a byte and the four measurements as words, 9
			// bytes in all.
			if (m_HasLayout)
			{
				buffer.WriteByte(m_Alignment);
				buffer.WriteWord(m_LeftMargin);
				buffer.WriteWord(m_RightMargin);
				buffer.WriteWord(m_Indent);
				buffer.WriteWord(m_Leading);
			}

			// variable name is always null terminated
			m_VariableName.nullTerminated = true;
			// The variable name is written whatever the flags are, so a variableName record must
			// be supplied. m_InitialText is only touched when hasText is set.
			m_VariableName.WriteToSWFStream(buffer);

			if (m_HasText)
			{
				// initial text is null terminated with normalized line breaks
				m_InitialText.nullTerminated = true;
				m_InitialText.normalizeNewlines = true;
				m_InitialText.WriteToSWFStream(buffer);
			}

			stream.WriteTag(SwfStreamMode.DefineEditText, buffer.Size, buffer);
		}
	}
	#endregion

	#endregion

	#region ** DefineFont2

	/// <summary>
	/// DefineFont2 tag: glyph outlines with their offset table, the code table, and, when layout is
	/// on, metrics, advances, bounds and kerning.
	/// </summary>
	internal class DefineFont2Tag : CharacterTag
	{
		FontEncodeType m_EncodeType;
		bool m_Italic;
		bool m_Bold;
		StringRecord m_FontName;
		
		/// <summary>
		/// Delegates with ANSI encoding, not italic and not bold; the ascender, descender and
		/// leading stay 0.
		/// </summary>
		public DefineFont2Tag(string fontName) : this(fontName, FontEncodeType.ANSI, false, false)
		{
		}

		/// <summary>
		/// Always true in this class, so the layout block is always written.
		/// </summary>
		bool m_HasLayout = true;
		short m_AscenderHeight = 0;
		short m_DescenderHeight = 0;
		short m_LeadingHeight = 0;
		/// <summary>
		/// GlyphEntry items in add order. A glyph's position here is its index in the offset, code,
		/// advance and bounds tables alike.
		/// </summary>
		ArrayList m_Glyphs = new ArrayList();
		ArrayList m_KerningRecords = new ArrayList();

		public DefineFont2Tag(string fontName, FontEncodeType encodeType, bool italic, bool bold)
		{
			m_EncodeType = encodeType;
			m_Italic = italic;
			m_Bold = bold;

			// The name length byte written later comes from this record's Length.
			m_FontName = new StringRecord(fontName, false);
		}

		public DefineFont2Tag(string fontName, FontEncodeType encodeType, bool italic, bool bold, short ascenderHeight, short descenderHeight, short leadingHeight)
		{
			m_EncodeType = encodeType;
			m_Italic = italic;
			m_Bold = bold;

			m_FontName = new StringRecord(fontName, false);

			m_AscenderHeight = ascenderHeight;
			m_DescenderHeight = descenderHeight;
			m_LeadingHeight = leadingHeight;
		}

		public string FontName
		{
			get{return m_FontName.Text;}
			// Replaces the record rather than editing it.
			set{m_FontName = new StringRecord(value, false);}
		}

		public bool Italic
		{
			get{return m_Italic;}
			set{m_Italic = value;}
		}

		public bool Bold
		{
			get{return m_Bold;}
			set{m_Bold = value;}
		}

		public short AscenderHeight
		{
			get{return m_AscenderHeight;}
			set{m_AscenderHeight = value;}
		}

		public short DescenderHeight
		{
			get{return m_DescenderHeight;}
			set{m_DescenderHeight = value;}
		}

		public short LeadingHeight
		{
			get{return m_LeadingHeight;}
			set{m_LeadingHeight = value;}
		}

		/// <summary>
		/// Passes the largest glyph index, Count - 1, to MinBits; with no glyphs it returns 0
		/// without calling it. For example, 5 glyphs pass 4.
		/// </summary>
		ushort GlyphIndexBits
		{
			get
			{
				if (m_Glyphs.Count > 0)
					return (ushort)(FSWFStream.MinBits((uint)m_Glyphs.Count - 1, 0));
				else
					return 0;
			}
		}

		public void AddKerningRecord(KerningRecord kerning)
		{
			m_KerningRecords.Add(kerning);
		}

		public void AddGlyph(GlyphOutline outline, ushort code, short advance, ShapeBounds bounds)
		{
			// font shapes must always fill with solid fill
			outline.NumFillBits = 1;
			outline.NumLineBits = 0;

			// Advance, bounds and code are stored with the outline so that the later tables can
			// each be written per glyph in the same order.
			GlyphEntry glyph = new GlyphEntry();
			glyph.Advance = advance;
			glyph.Bounds = bounds;
			glyph.Code = code;
			glyph.Outline = outline;

			m_Glyphs.Add(glyph);
		}
		
		public override void WriteToSWFStream(FSWFStream stream)
		{
			// The code table is written in words, so the wide codes flag is always set (as the
			// player wants from SWF 6 on).
			bool wide = true;

			FSWFStream buffer = new FSWFStream();
			FSWFStream glyphData = new FSWFStream();

			int i = 0;
			// Set only when the offsets would not fit in 16 bits.
			bool wideOffset = false;
			uint[] offsets = null;
			// offsets stays null when there are no glyphs; then only the code-table offset is
			// written below.
			if (m_Glyphs.Count > 0) offsets = new uint[m_Glyphs.Count];
			foreach(GlyphEntry glyph in m_Glyphs)
			{
				// Each offset is the size of the glyph data before that glyph is appended, so the
				// first glyph is always at 0; the size of the offset table is added when written.
				offsets[i] = glyphData.Size;

				glyph.Outline.WriteToSWFStream(glyphData);
				i++;
			}
			// The offsets count from the start of the offset table, which holds one offset per
			// glyph and the offset of the code table. Any offset above 0xffff switches the whole
			// table to the wide form, 4 bytes each instead of 2.
			uint tableSize = (uint)(m_Glyphs.Count + 1) * 2;
			// Example: 3 glyphs of 10, 12 and 8 bytes give offsets 0, 10 and 22, and tableSize 8.
			// The written offsets are 8, 18 and 30, and the code table offset is 38. Only if 30 +
			// 8 exceeded 0xffff would tableSize double to 16.
			if (glyphData.Size + tableSize > 0xffff)
			{
				wideOffset = true;
				tableSize *= 2;
			}

			// write font flags
			buffer.WriteWord(ID);

			// These eight bits form one flag byte: layout, three encoding bits of which the
			// matching case sets one, wide offsets, wide codes, italic and bold.
			buffer.WriteBits((uint)(m_HasLayout ? 1 : 0), 1);		// has layout
			switch (m_EncodeType)
			{
				case FontEncodeType.Unicode:
					buffer.WriteBits(1, 1);	// unicode = 1
					buffer.WriteBits(0, 1);	// shiftJIS = 0
					buffer.WriteBits(0, 1);	// ANSI = 0
					break;
				case FontEncodeType.ShiftJIS:
					buffer.WriteBits(0, 1);	// unicode = 0
					buffer.WriteBits(1, 1);	// shiftJIS = 1
					buffer.WriteBits(0, 1);	// ANSI = 0
					wide = true;
					break;
				case FontEncodeType.ANSI:
					buffer.WriteBits(0, 1);	// unicode = 0
					buffer.WriteBits(0, 1);	// shiftJIS = 0
					buffer.WriteBits(1, 1);	// ANSI = 1
					break;
			}
			buffer.WriteBits((uint)(wideOffset ? 1 : 0), 1);
			buffer.WriteBits((uint)(wide ? 1 : 0), 1);
			buffer.WriteBits((uint)(m_Italic ? 1 : 0), 1);		// italic
			buffer.WriteBits((uint)(m_Bold ? 1 : 0), 1);		// bold
			// The language byte is always 0.
			buffer.WriteByte(0);				// language

			// Name length byte, then the name, then the glyph count word. After that come Count
			// offsets plus one more for the code table.
			buffer.WriteByte((uint)m_FontName.Length);
			m_FontName.WriteToSWFStream(buffer);

			// glyph number
			buffer.WriteWord((uint)m_Glyphs.Count);

			// write glyph offsets, then the offset of the code table
			if (offsets != null)
			{
				for(i = 0; i < offsets.Length; i++)
				{
					if (wideOffset)
						buffer.WriteDWord(offsets[i] + tableSize);
					else
						buffer.WriteWord(offsets[i] + tableSize);
				}
			}
			if (wideOffset)
				buffer.WriteDWord(tableSize + glyphData.Size);
			else
				buffer.WriteWord(tableSize + glyphData.Size);
			// Glyph data goes directly after the offset table, which is why tableSize was added to
			// every offset. The code table follows as one word per glyph, in glyph order.
			buffer.Append(glyphData);
			foreach(GlyphEntry glyph in m_Glyphs)
				buffer.WriteWord(glyph.Code);

			// write layout row if has layout
			if (m_HasLayout)
			{
				// Ascender, descender and leading are cast through uint and written as words.
				buffer.WriteWord((uint)m_AscenderHeight);
				buffer.WriteWord((uint)m_DescenderHeight);
				buffer.WriteWord((uint)m_LeadingHeight);

				// Advances and then bounds are written as two separate runs, each in glyph order,
				// rather than interleaved per glyph.
				foreach(GlyphEntry glyph in m_Glyphs)
					buffer.WriteWord((uint)glyph.Advance);

				foreach(GlyphEntry glyph in m_Glyphs)
					glyph.Bounds.WriteToSWFStream(buffer);
				
				// write kerning table
				buffer.WriteWord((uint)m_KerningRecords.Count);
				// Kerning records keep their add order. Each one's WideCodes is set to match the
				// word-sized code table before it is written.
				foreach(KerningRecord kerning in m_KerningRecords)
				{
					// Kerning codes take the size of the glyph codes.
					kerning.WideCodes = wide;
					kerning.WriteToSWFStream(buffer);
				}
			}

			stream.WriteTag(SwfStreamMode.DefineFont2, buffer.Size, buffer);
		}
	}

	/// <summary>
	/// DefineFontInfo tag: font ID, name, a flag byte, then the code list, whose width is chosen
	/// from the largest code.
	/// </summary>
	internal class DefineFontInfoTag : CharacterTag
	{
		StringRecord m_FontName;
		FontEncodeType m_EncodeType;
		bool m_Italic;
		bool m_Bold;
		/// <summary>
		/// Holds boxed ushort values; they are unboxed as ushort when scanned and written.
		/// </summary>
		ArrayList m_Codes;
		ushort m_FontID;

		public DefineFontInfoTag(string fontName, ushort fontID, FontEncodeType encodeType, bool italic, bool bold)
		{
			m_FontName = new StringRecord(fontName, false);
			m_FontID = fontID;
			m_EncodeType = encodeType;
			m_Italic = italic;
			m_Bold = bold;
		
			m_Codes = new ArrayList();
		}

		public void AddCode(ushort code)
		{
			m_Codes.Add(code);
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			// Stays 0 when no code is above 0xff or when there are no codes; then each code is one
			// byte. Example: codes 0x41 and 0x3042 make wide 1, and both are written as words.
			ushort wide = 0;
			FSWFStream buffer = new FSWFStream();
			// Any code above 0xff makes every code two bytes. Otherwise each code is written as
			// one byte.
			foreach(ushort code in m_Codes)
				if (code > 0xff) wide = 1;

			// write FontID, name length, name and font flags
			buffer.WriteWord(m_FontID);
			buffer.WriteByte((uint)m_FontName.Length);
			m_FontName.WriteToSWFStream(buffer);
			// Two reserved bits, three encoding bits, italic, bold and wide make up one byte.
			buffer.WriteBits(0, 2);	// reserved 2
			// The encoding bits sit differently from DefineFont2Tag's: ShiftJIS sets the first
			// bit, Unicode the second and ANSI the third.
			switch (m_EncodeType)
			{
				case FontEncodeType.Unicode:
					buffer.WriteBits(0, 1);
					buffer.WriteBits(1, 1);
					buffer.WriteBits(0, 1);
					break;
				case FontEncodeType.ShiftJIS:
					buffer.WriteBits(1, 1);
					buffer.WriteBits(0, 1);
					buffer.WriteBits(0, 1);
					break;
				case FontEncodeType.ANSI:
					buffer.WriteBits(0, 1);
					buffer.WriteBits(0, 1);
					buffer.WriteBits(1, 1);
					break;
			}
			buffer.WriteBits((uint)(m_Italic ? 1 : 0), 1);			// italic
			buffer.WriteBits((uint)(m_Bold ? 1 : 0), 1);			// bold
			buffer.WriteBits(wide, 1);					// wide codes

			// The flag and the code width come from the same wide value, so every code has the
			// size the flag announces.
			foreach (ushort code in m_Codes)
			{
				if (wide == 1)
					buffer.WriteWord(code);
				else
					buffer.WriteByte(code);
			}

			stream.WriteTag(SwfStreamMode.DefineFontInfo, buffer.Size, buffer);
		}
	}

	#endregion

	#region ** DefineShape

	// main for shape
	internal class DefineShapeTag : CharacterTag
	{
		/// <summary>
		/// Written right after the shape ID.
		/// </summary>
		ShapeBounds m_Bounds;
		/// <summary>
		/// Created lazily by Shape. WriteToSWFStream reads this field directly, so Shape must have
		/// been read at least once before writing.
		/// </summary>
		ShapeData m_Shape;

		public DefineShapeTag(ShapeBounds bounds)
		{
			m_Bounds = bounds;
		}

		/// <summary>
		/// Callers fill the returned ShapeData in place; every read returns the same instance.
		/// </summary>
		public ShapeData Shape
		{
			get
			{
				if (m_Shape == null)
					m_Shape = new ShapeData();

				return m_Shape;
			}
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			// write shape id
			buffer.WriteWord(ID);

			// write bounds
			m_Bounds.WriteToSWFStream(buffer);

			// write shape actual byte array
			m_Shape.WriteToSWFStream(buffer);

			// write type
			stream.WriteTag(SwfStreamMode.DefineShape, buffer.Size, buffer);
		}
	}

	#endregion

	#region DefineShape2
	// main for shape2
	internal class DefineShape2Tag : CharacterTag
	{
		ShapeBounds m_Bounds;
		/// <summary>
		/// Follows the same lazy creation rule as DefineShapeTag; only the tag kind written
		/// differs.
		/// </summary>
		ShapeData m_Shape;

		public DefineShape2Tag(ShapeBounds bounds)
		{
			m_Bounds = bounds;
		}

		public ShapeData Shape
		{
			get
			{
				if (m_Shape == null)
					m_Shape = new ShapeData();

				return m_Shape;
			}
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			// write shape id
			buffer.WriteWord(ID);

			// write bounds
			m_Bounds.WriteToSWFStream(buffer);

			// write shape actual byte array
			m_Shape.WriteToSWFStream(buffer);

			// write type
			stream.WriteTag(SwfStreamMode.DefineShape2, buffer.Size, buffer);
		}
	}
	#endregion

	#region DefineShape3

	/// <summary>
	/// DefineShape3 tag. The shape it creates has alpha turned on, so its colors carry alpha.
	/// </summary>
	internal class DefineShape3Tag : CharacterTag
	{
		ShapeBounds m_Bounds;
		ShapeData m_Shape;

		public DefineShape3Tag(ShapeBounds bounds)
		{
			m_Bounds = bounds;
		}

		public ShapeData Shape
		{
			get
			{
				if (m_Shape == null)
				{
					m_Shape = new ShapeData();
					// Set only at creation, so any shape made through this getter has alpha.
					m_Shape.hasAlpha = true;
				}

				return m_Shape;
			}
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			// write shape id
			buffer.WriteWord(ID);

			// write bounds
			m_Bounds.WriteToSWFStream(buffer);

			// write shape actual byte array
			m_Shape.WriteToSWFStream(buffer);

			// write type
			stream.WriteTag(SwfStreamMode.DefineShape3, buffer.Size, buffer);
		}
	}

	#endregion

	#region DefineSound

	/// <summary>
	/// DefineSound tag. header and soundData are assigned from outside the class, and header must
	/// be set before any member below is used.
	/// </summary>
	internal class DefineSoundTag : CharacterTag
	{
		internal SoundHeader header;
		internal byte[] soundData;

		public DefineSoundTag()
		{
		}
		public int SampleCount{get{return header.SampleCount;}}
		/// <summary>
		/// Packs the rate into bits 2 and up, the sample size into bit 1 and the channels into bit
		/// 0. Example: rate 3, size 1 and channels 1 give 12 + 2 + 1 = 15.
		/// </summary>
		public int SoundFlags{get{return ((int)header.Rate << 2) | ((int)header.SampleSize << 1) | (int)header.Channels; }}
		public SoundChannelMode Channels{get{ return header.Channels;}}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			buffer.WriteWord(ID);

			// Format (4 bits), rate (2), sample size (1) and channels (1) fill exactly one byte.
			// The low three fields are in the same order that SoundFlags packs them.
			buffer.WriteBits((uint)header.Format, 4);	// format

			buffer.WriteBits((uint)header.Rate, 2);	// rate

			buffer.WriteBits((uint)header.SampleSize, 1);	// sample size
			buffer.WriteBits((uint)header.Channels, 1);	// channels

			buffer.WriteDWord((uint)header.SampleCount);		// sample count

			// Writes header.DataLength bytes of header.Data, so the length comes from the header
			// rather than from the array.
			buffer.WriteLargeData(header.Data, (uint)header.DataLength);

			stream.WriteTag(SwfStreamMode.DefineSound, buffer.Size, buffer);
		}
	}

	#endregion
}
