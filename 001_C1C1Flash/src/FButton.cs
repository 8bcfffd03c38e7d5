using System.Collections;

using C1.C1Flash.Base;

namespace C1.C1Flash
{
	/// <summary>
	/// A button built of shapes for its up, over, down and hit states.
	/// </summary>
	public class FButton: FObject
	{
		internal ArrayList 			Shapes		= new ArrayList();
		private	  Hashtable			condActions = new Hashtable();
		
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FButton"/> class.
		/// </summary>
		/// <param name="shapeUp">The <see cref="FShape"/> for the up state of the button. </param>
		/// <param name="shapeOver">The <see cref="FShape"/> for the over state of the button. </param>
		/// <param name="shapeDown">The <see cref="FShape"/> for the down state of the button. </param>
		/// <param name="shapeHit">The <see cref="FShape"/> for the hit area of the button. </param>
		public FButton(FShape shapeUp, FShape shapeOver, FShape shapeDown, FShape shapeHit)
		{
			// add the shape the list of shapes.
			Shapes.Add(shapeUp);
			Shapes.Add(shapeOver);
			Shapes.Add(shapeDown);
			Shapes.Add(shapeHit);
		}

		#endregion
		#region Method
		private ButtonEventHandler InternalResetActions(ButtonEventKind cond)
		{
			// There is one handler per condition, and actions added with the same condition are
			// appended to it in the order they were added.
			ButtonEventHandler ca = (ButtonEventHandler)condActions[cond];
			if (ca == null)
			{
				ca = new ButtonEventHandler();
				ca.SetCondition(cond);
				condActions.Add(cond, ca);
			}
			return ca;
		}

		private ButtonEventKind InternalConvertFButtonEventToActionCondition(FButtonEvent ev)
		{
			switch (ev)
			{
				case FButtonEvent.MENU_DRAG_OUT:
					return ButtonEventKind.MenuDragOut;
				case FButtonEvent.MENU_DRAG_OVER:
					return ButtonEventKind.MenuDragOver;
				case FButtonEvent.PUSH_RELEASE_OUTSIDE:
					return ButtonEventKind.ReleaseOutside;
				case FButtonEvent.PUSH_DRAG_OVER:
					return ButtonEventKind.DragOver;
				case FButtonEvent.PUSH_DRAG_OUT:
					return ButtonEventKind.DragOut;
				case FButtonEvent.RELEASE:
					return ButtonEventKind.Release;
				case FButtonEvent.PRESS:
					return ButtonEventKind.Press;
				case FButtonEvent.ROLL_OUT:
					return ButtonEventKind.RollOut;
				case FButtonEvent.ROLL_OVER:
					return ButtonEventKind.RollOver;
				default:
					// Events that are not in the list are treated as Release.
					return ButtonEventKind.Release;
			}
		}
		
		/// <summary>
		/// Adds an action to this button.
		/// </summary>
		/// <param name="ev">The trigger condition of the action record.</param>
		/// <param name="record">The action record.</param>
		public void AddAction(FButtonEvent ev, FActionRecord record)
		{
			ButtonEventKind cond = InternalConvertFButtonEventToActionCondition(ev);
			ButtonEventHandler ca = InternalResetActions(cond);
			ca.AddAction(record);
		}

		
		internal override void Draw(ShapeCollection w, C1FlashMovie movie)
		{
			if (!IsDefinedIn(movie))
			{
				// write the definition of the shapes of the button.
				foreach (FShape button in Shapes)
				{
					// The child shapes are defined only, without being placed; the button shows
					// them through its button records.
					button.b2Export = true;
					button.Draw(w, movie);
				}

				DefineButton2Tag DefineButton = new DefineButton2Tag(false);
				AssignShapeID(DefineButton.ID);

				int i;
				for (i=0; i<Shapes.Count; i++)
				{
					FShape shape = (FShape)Shapes[i];

					// Every state record uses the identity matrix and an empty colour transform,
					// so any transform or opacity set on a state shape is not applied.
					MatrixRecord matrix = new MatrixRecord();
					ColorTransformAlpha color = new ColorTransformAlpha(false, false, 0,0,0,0,0,0,0,0);

					// Index 0 is up, 1 is over, 2 is down and 3 is hit, which matches the order
					// the constructor adds them in.
					ButtonRecord buttonRecord = new
						ButtonRecord(i==0,
						i==1,
						i==2,
						i==3,
						shape.ID,
						1,
						matrix,
						color
						);

					DefineButton.AddButtonAction(buttonRecord);
				}

				// Hashtable order is unspecified, so the handlers can be written in any order.
				foreach (ButtonEventHandler cond in condActions.Values)
				{
					DefineButton.AddButtonRecord(cond);
				}

				w.Add(DefineButton);
			}
			WritePlacement(w, movie);
		}
		#endregion Method
	}
}
