/*
 * Carries one status text string to handlers of diff progress events; the text is set only at
 * construction.
 */
using System;

namespace C1.Data.Designer.Gui
{
	public class DiffProgressEventArgs : EventArgs
	{
		private string statusText = "";

		public DiffProgressEventArgs(string statusText)
		{
			this.statusText = statusText;
		}

		public string StatusText
		{
			get
			{
				return statusText;
			}
		}
	}
}
