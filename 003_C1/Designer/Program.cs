using System;
using System.Windows.Forms;
using C1.Data.Designer.Gui;

namespace C1.Data.Designer
{
	/// <summary>
	/// Start of the schema designer.
	/// </summary>
	internal sealed class Program
	{
		private Program()
		{
		}

		/// <summary>
		/// "C1.Data.Designer.exe [file]" edits a schema file (a new schema without one).
		/// "C1.Data.Designer.exe remoting id" edits the schema of a C1SchemaDef component: the
		/// Schema Designer verb in Visual Studio starts it so, and the schema goes to and fro
		/// through the shared memory named with id (Windows only).
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			MainForm form;
			if (args.Length == 2 && args[0] == "remoting")
				form = MainForm.OpenRemotingSession(args[1]);
			else
				form = new MainForm(args.Length > 0 ? args[0] : null);
			Application.Run(form);
		}
	}
}
