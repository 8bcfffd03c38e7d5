namespace C1.C1Flash.Base
{
	#region ** imports

	using System;
	using System.Collections;

	#endregion

	#region ** font records

	/// <summary>
	/// The character encoding flag of a font definition.
	/// </summary>
	internal enum FontEncodeType
	{
		ANSI,
		Unicode,
		ShiftJIS,
	}

	/// <summary>
	/// The outline of one glyph (a SHAPE without style arrays), in the 1024 units of the EM
	/// square with the baseline at 0. The records end with a ShapeEnd; the first one selects fill
	/// style 1 on the left side.
	/// </summary>
	internal class GlyphOutline
	{
		internal uint NumFillBits = 1;
		internal uint NumLineBits = 0;
		private ArrayList records = new ArrayList();

		public void AddRecord(ShapeRecord record)
		{
			records.Add(record);
		}

		public void WriteToSWFStream(FSWFStream stream)
		{
			ShapeRecord.WriteRecords(stream, records, NumFillBits, NumLineBits);
		}
	}

	/// <summary>
	/// A glyph of a font: its outline, the character code, the advance and the bounds, the last
	/// two in EM square units.
	/// </summary>
	internal class GlyphEntry
	{
		internal short Advance;
		internal ShapeBounds Bounds;
		internal ushort Code;
		internal GlyphOutline Outline;
	}

	/// <summary>
	/// A kerning pair: the advance of the first character is changed by Adjustment EM square units
	/// when the second one follows it.
	/// </summary>
	internal class KerningRecord
	{
		/// <summary>
		/// Codes as words rather than bytes; must agree with the wide codes flag of the font.
		/// </summary>
		internal bool WideCodes;
		internal ushort Code1;
		internal ushort Code2;
		internal short Adjustment;

		public KerningRecord(ushort code1, ushort code2, short adjustment)
		{
			Code1 = code1;
			Code2 = code2;
			Adjustment = adjustment;
		}

		public void WriteToSWFStream(FSWFStream stream)
		{
			if (WideCodes)
			{
				stream.WriteWord(Code1);
				stream.WriteWord(Code2);
			}
			else
			{
				stream.WriteByte(Code1);
				stream.WriteByte(Code2);
			}
			stream.WriteWord((uint)Adjustment);
		}
	}

	#endregion

	#region ** DefineText

	/// <summary>
	/// A static text (DefineText): text records that set the font, colour, position and height,
	/// each followed by the glyphs drawn with them.
	/// </summary>
	internal class TextTag : CharacterTag
	{
		private ShapeBounds m_Bounds;
		private MatrixRecord m_Matrix;
		/// <summary>
		/// TextRecord and GlyphList objects in the order they are written.
		/// </summary>
		private ArrayList m_Records = new ArrayList();

		public TextTag(ShapeBounds bounds, MatrixRecord matrix)
		{
			m_Bounds = bounds;
			m_Matrix = matrix;
		}

		/// <summary>
		/// Adds the style part of a text record; the glyphs drawn with it are added next.
		/// </summary>
		public void AddRecord(TextRecord record)
		{
			m_Records.Add(record);
		}

		/// <summary>
		/// Adds the glyphs drawn with the style added before them.
		/// </summary>
		public void AddRecord(GlyphList glyphs)
		{
			m_Records.Add(glyphs);
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			// The glyph indexes and advances of every record share two field sizes, written
			// once ahead of the records.
			uint maxIndex = 0;
			uint maxAdvance = 0;
			foreach (object record in m_Records)
			{
				GlyphList glyphs = record as GlyphList;
				if (glyphs != null)
				{
					maxIndex = Math.Max(maxIndex, glyphs.MaxIndex);
					maxAdvance = Math.Max(maxAdvance, glyphs.MaxAdvance);
				}
			}
			uint glyphBits = FSWFStream.MinBits(maxIndex, 0);
			uint advanceBits = FSWFStream.MinBits(maxAdvance, 1);

			FSWFStream buffer = new FSWFStream();
			buffer.WriteWord(ID);
			m_Bounds.WriteToSWFStream(buffer);
			m_Matrix.WriteToSWFStream(buffer);
			buffer.WriteByte(glyphBits);
			buffer.WriteByte(advanceBits);
			foreach (object record in m_Records)
			{
				if (record is GlyphList)
				{
					((GlyphList)record).WriteToSWFStream(buffer, glyphBits, advanceBits);
				}
				else
				{
					((TextRecord)record).WriteToSWFStream(buffer);
				}
			}
			// end of records
			buffer.WriteByte(0);

			stream.WriteTag(SwfStreamMode.DefineText, buffer.Size, buffer);
		}
	}

	/// <summary>
	/// The style part of a text record. The flags come in the order of the record's bits; the
	/// height is in twips, and the colour is written as RGB, as DefineText wants.
	/// </summary>
	internal class TextRecord
	{
		private bool hasFont;
		private bool hasColor;
		private bool hasYOffset;
		private bool hasXOffset;
		private ushort fontId;
		private int height;
		private SwfColor color;
		private int x;
		private int y;

		public TextRecord(bool hasFont, bool hasColor, bool hasYOffset, bool hasXOffset, ushort fontId, int height, SwfColor color, int x, int y)
		{
			this.hasFont = hasFont;
			this.hasColor = hasColor;
			this.hasYOffset = hasYOffset;
			this.hasXOffset = hasXOffset;
			this.fontId = fontId;
			this.height = height;
			this.color = color;
			this.color.hasAlpha = false;
			this.x = x;
			this.y = y;
		}

		public void WriteToSWFStream(FSWFStream stream)
		{
			stream.WriteBits(1, 1);		// text record type
			stream.WriteBits(0, 3);		// reserved
			stream.WriteBits((uint)(hasFont ? 1 : 0), 1);
			stream.WriteBits((uint)(hasColor ? 1 : 0), 1);
			stream.WriteBits((uint)(hasYOffset ? 1 : 0), 1);
			stream.WriteBits((uint)(hasXOffset ? 1 : 0), 1);
			if (hasFont)
			{
				stream.WriteWord(fontId);
			}
			if (hasColor)
			{
				color.WriteToSWFStream(stream);
			}
			if (hasXOffset)
			{
				stream.WriteWord((uint)x);
			}
			if (hasYOffset)
			{
				stream.WriteWord((uint)y);
			}
			if (hasFont)
			{
				stream.WriteWord((uint)height);
			}
		}
	}

	/// <summary>
	/// The glyphs of a text record: glyph indexes into the font and the advance after each, in
	/// twips.
	/// </summary>
	internal class GlyphList
	{
		private ArrayList indexes = new ArrayList();
		private ArrayList advances = new ArrayList();

		public void AddGlyph(ushort index, ushort advance)
		{
			indexes.Add(index);
			advances.Add((short)advance);
		}

		internal uint MaxIndex
		{
			get
			{
				uint max = 0;
				foreach (ushort index in indexes)
				{
					max = Math.Max(max, index);
				}
				return max;
			}
		}

		internal uint MaxAdvance
		{
			get
			{
				uint max = 0;
				foreach (short advance in advances)
				{
					max = Math.Max(max, (uint)Math.Abs((int)advance));
				}
				return max;
			}
		}

		/// <summary>
		/// A record holds at most 255 glyphs: the rest go into records of their own, each opened
		/// by a record header that keeps the style.
		/// </summary>
		public void WriteToSWFStream(FSWFStream stream, uint glyphBits, uint advanceBits)
		{
			int i = 0;
			do
			{
				if (i > 0)
				{
					stream.WriteByte(0x80);
				}
				int count = Math.Min(255, indexes.Count - i);
				stream.WriteByte((uint)count);
				for (int end = i + count; i < end; i++)
				{
					stream.WriteBits((ushort)indexes[i], glyphBits);
					stream.WriteBits((uint)(short)advances[i], advanceBits);
				}
				stream.FlushBits();
			}
			while (i < indexes.Count);
		}
	}

	#endregion
}
