namespace C1.C1Flash
{
	/// <summary>
	/// The navigation buttons of a slide show. The value is the offset of the button's depth from
	/// the first one; the lower-case name is part of the names of its images.
	/// </summary>
	internal enum ButtonType
	{
		/// <summary>
		/// Goes to the first page.
		/// </summary>
		First,
		/// <summary>
		/// Goes to the previous page.
		/// </summary>
		Back,
		/// <summary>
		/// Goes to the next page.
		/// </summary>
		Next,
		/// <summary>
		/// Goes to the last page.
		/// </summary>
		Last,
	}
}
