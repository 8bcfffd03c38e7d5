namespace C1.C1Flash
{
	/// <summary>
	/// Specifies how a slide show goes from page to page.
	/// </summary>
	public enum SlideMode
	{
		/// <summary>
		/// Each page stops until the viewer presses a navigation button.
		/// </summary>
		Manual,
		/// <summary>
		/// The pages follow one another after the slide's interval, without buttons.
		/// </summary>
		Auto,
	}
}
