namespace C1.C1Flash.Base
{
	#region ** imports

	using System.Collections;

	#endregion

	#region ** ButtonEventKind

	/// <summary>
	/// The state changes of a button that can start actions. The values are the condition bits of
	/// a BUTTONCONDACTION, written as one little-endian word.
	/// </summary>
	internal enum ButtonEventKind
	{
		/// <summary>idle to over up: the mouse enters the button.</summary>
		RollOver = 0x0001,
		/// <summary>over up to idle: the mouse leaves the button.</summary>
		RollOut = 0x0002,
		/// <summary>over up to over down: the mouse button is pressed over the button.</summary>
		Press = 0x0004,
		/// <summary>over down to over up: the mouse button is released over the button.</summary>
		Release = 0x0008,
		/// <summary>over down to out down: the mouse leaves the button while pressed.</summary>
		DragOut = 0x0010,
		/// <summary>out down to over down: the mouse comes back while pressed.</summary>
		DragOver = 0x0020,
		/// <summary>out down to idle: the mouse button is released outside the button.</summary>
		ReleaseOutside = 0x0040,
		/// <summary>idle to over down: a pressed mouse enters the button (menu buttons).</summary>
		MenuDragOver = 0x0080,
		/// <summary>over down to idle: a pressed mouse leaves the button (menu buttons).</summary>
		MenuDragOut = 0x0100,
	}

	#endregion

	#region ** ButtonEventHandler

	/// <summary>
	/// The actions a button runs on one condition (a BUTTONCONDACTION of DefineButton2).
	/// </summary>
	internal class ButtonEventHandler : SwfElement
	{
		private ButtonEventKind m_Condition;
		private ArrayList m_Actions = new ArrayList();

		public ButtonEventHandler()
		{
		}

		public void SetCondition(ButtonEventKind condition)
		{
			m_Condition = condition;
		}

		/// <summary>
		/// Actions run in the order they are added.
		/// </summary>
		public void AddAction(FActionRecord action)
		{
			m_Actions.Add(action);
		}

		/// <summary>
		/// Writes the record with its size word, which counts the whole record (itself included),
		/// that is the offset of the next record.
		/// </summary>
		public void WriteToSWFStream(FSWFStream stream)
		{
			Write(stream, false);
		}

		/// <summary>
		/// Writes the record as the last of the button: its size word is 0.
		/// </summary>
		public void WriteLastToSWFStream(FSWFStream stream)
		{
			Write(stream, true);
		}

		private void Write(FSWFStream stream, bool last)
		{
			FSWFStream body = new FSWFStream();
			body.WriteWord((uint)m_Condition);
			foreach (FActionRecord action in m_Actions)
			{
				action.WriteToSWFStream(body);
			}
			// end of actions
			body.WriteByte(0);

			stream.WriteWord(last ? 0 : body.Size + 2);
			stream.Append(body);
		}
	}

	#endregion
}
