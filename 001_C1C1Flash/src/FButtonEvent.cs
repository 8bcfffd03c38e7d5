namespace C1.C1Flash
{
	/// <summary>
	/// The mouse events of a button that can start its actions.
	/// </summary>
	public enum FButtonEvent
	{
		/// <summary>
		/// The mouse moves onto the button.
		/// </summary>
		ROLL_OVER,
		/// <summary>
		/// The mouse moves off the button.
		/// </summary>
		ROLL_OUT,
		/// <summary>
		/// The mouse button is pressed over the button.
		/// </summary>
		PRESS,
		/// <summary>
		/// The mouse button is released over the button.
		/// </summary>
		RELEASE,
		/// <summary>
		/// The mouse moves off the button while the mouse button is down.
		/// </summary>
		PUSH_DRAG_OUT,
		/// <summary>
		/// The mouse moves back onto the button while the mouse button is down.
		/// </summary>
		PUSH_DRAG_OVER,
		/// <summary>
		/// The mouse button is released off the button after being pressed on it.
		/// </summary>
		PUSH_RELEASE_OUTSIDE,
		/// <summary>
		/// The mouse moves onto a menu button while the mouse button is down.
		/// </summary>
		MENU_DRAG_OVER,
		/// <summary>
		/// The mouse moves off a menu button while the mouse button is down.
		/// </summary>
		MENU_DRAG_OUT,
	}
}
