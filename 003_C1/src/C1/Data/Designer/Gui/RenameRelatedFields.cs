/*
 * Declares a handler delegate taking a sender and DiffProgressEventArgs, the public
 * RenameRelatedFields enum, and the internal GuiStateEnum, whose states Undefined, Designer and
 * Preview take 0 to 2.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.Win32;
using C1.Win;
using C1.Data.Designer.Design;
using C1.Data.Design;
using C1.Data.Designer.Common;
using C1.Data.SchemaObjects;

namespace C1.Data.Designer.Gui
{
	#region - RenameRelatedFields

	public delegate void DiffProgressStatusEventHandler( object sender, DiffProgressEventArgs e );

	public enum RenameRelatedFields
	{
		All,
		ContainingOriginalName,
		AskConfirmation
	}

	#endregion

	internal enum GuiStateEnum
	{
		Undefined, Designer, Preview
	}
}
