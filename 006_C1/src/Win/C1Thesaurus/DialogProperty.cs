using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.C1Thesaurus
{
	/// <summary>
	/// The title, font and location of the synonym dialog. An empty Title keeps the caption of the
	/// dialog language, a zero coordinate keeps the centred position, and a null Font keeps the
	/// dialog's own font.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DialogProperty
	{
		private string m_Title = "";
		private Font m_Font = null;
		private Point m_Location = Point.Empty;

		/// <summary>
		/// Sets or returns the caption of the dialog.
		/// </summary>
		[DefaultValue("")]
		public string Title
		{
			get
			{
				return m_Title;
			}
			set
			{
				m_Title = value;
			}
		}

		/// <summary>
		/// Sets or returns the font of the dialog.
		/// </summary>
		[DefaultValue(null)]
		public Font Font
		{
			get
			{
				return m_Font;
			}
			set
			{
				m_Font = value;
			}
		}

		/// <summary>
		/// Sets or returns the screen location of the dialog.
		/// </summary>
		public Point Location
		{
			get
			{
				return m_Location;
			}
			set
			{
				m_Location = value;
			}
		}
	}
}
