namespace C1.C1Flash.Base
{
	#region ** CharacterTag

	/// <summary>
	/// Base class of the tags that define a character (shape, bitmap, button, font, text, sound).
	/// The character id is handed out when the tag is made, so it can be read right after
	/// construction; the tags that use the character refer to it by this id.
	/// </summary>
	internal class CharacterTag : FlashTag
	{
		internal ushort ID;

		public CharacterTag()
		{
			ID = MovieWriter.AllocateCharacterId();
		}
	}

	#endregion

	#region ** ShowFrameTag

	/// <summary>
	/// Ends a frame: the player shows the display list built by the tags before it.
	/// </summary>
	internal class ShowFrameTag : FlashTag
	{
		internal override bool IsShowFrame()
		{
			return true;
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			stream.WriteTag(SwfStreamMode.ShowFrame, 0, null);
		}
	}

	#endregion

	#region ** PositionedTag

	/// <summary>
	/// Places a character on the display list at a depth (PlaceObject2), with an optional matrix
	/// and an optional colour transform with alpha. The placed instance gets a name once the
	/// movie knows the frame it is written in.
	/// </summary>
	internal class PositionedTag : FlashTag
	{
		private ushort m_CharacterID;
		private ushort m_Depth;
		private MatrixRecord m_Matrix;
		private ColorTransformAlpha m_ColorTransform;
		private StringRecord m_Name;

		/// <param name="characterID">The character to place.</param>
		/// <param name="depth">The depth; it must be free at this frame.</param>
		/// <param name="matrix">The transform, or null for none.</param>
		/// <param name="colorTransform">The colour transform, or null for none.</param>
		public PositionedTag(ushort characterID, ushort depth, MatrixRecord matrix, ColorTransformAlpha colorTransform)
		{
			m_CharacterID = characterID;
			m_Depth = depth;
			m_Matrix = matrix;
			m_ColorTransform = colorTransform;
		}

		/// <summary>
		/// Names the instance after the frame it is placed in and its depth, for example "f2_5"
		/// for depth 5 in frame 2, so actions can address it.
		/// </summary>
		/// <param name="frame">The zero-based number of the frame.</param>
		public void SetCharacterName(int frame)
		{
			m_Name = new StringRecord("f" + frame + "_" + m_Depth, true);
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();

			// flags: clip actions, clip depth, name, ratio, colour transform, matrix, character,
			// move
			buffer.WriteBits(0, 1);
			buffer.WriteBits(0, 1);
			buffer.WriteBits((uint)(m_Name != null ? 1 : 0), 1);
			buffer.WriteBits(0, 1);
			buffer.WriteBits((uint)(m_ColorTransform != null ? 1 : 0), 1);
			buffer.WriteBits((uint)(m_Matrix != null ? 1 : 0), 1);
			buffer.WriteBits(1, 1);
			buffer.WriteBits(0, 1);

			buffer.WriteWord(m_Depth);
			buffer.WriteWord(m_CharacterID);
			if (m_Matrix != null)
			{
				m_Matrix.WriteToSWFStream(buffer);
			}
			if (m_ColorTransform != null)
			{
				m_ColorTransform.WriteToSWFStream(buffer);
			}
			if (m_Name != null)
			{
				m_Name.WriteToSWFStream(buffer);
			}

			stream.WriteTag(SwfStreamMode.PlaceObject2, buffer.Size, buffer);
		}
	}

	#endregion

	#region ** RemoveObject2Tag

	/// <summary>
	/// Takes the character at a depth off the display list (RemoveObject2).
	/// </summary>
	internal class RemoveObject2Tag : FlashTag
	{
		private ushort m_Depth;

		public RemoveObject2Tag(ushort depth)
		{
			m_Depth = depth;
		}

		public override void WriteToSWFStream(FSWFStream stream)
		{
			FSWFStream buffer = new FSWFStream();
			buffer.WriteWord(m_Depth);
			stream.WriteTag(SwfStreamMode.RemoveObject2, buffer.Size, buffer);
		}
	}

	#endregion
}
