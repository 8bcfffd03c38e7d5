using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace C1.Data.Designer.Gui
{
	partial class MainForm
	{
		#region Schema/database comparison

		/// <summary>
		/// The comparison runs on this thread while diffProcessForm shows its progress; its
		/// results go to the Output window's DiffTree.
		/// </summary>
		private static Thread diffThread;
		private static DiffProcessForm diffProcessForm;

		/// <summary>
		/// Runs the comparison on a worker thread and shows the progress dialog until it ends or
		/// is cancelled. The checker posts its rows to the UI thread through AddDiffNode, its
		/// status through ReportDiffProgress, and its end through StopDiffThread.
		/// </summary>
		internal void CompareSchema(DiffChecker checker)
		{
			OutputWindow.DiffTree.Nodes.Clear();
			OutputWindow.SelectDiffMode();
			DockPanel.ShowToolWindow(OutputWindow, true);

			TreeView tree = OutputWindow.DiffTree;
			diffThread = new Thread(delegate() { checker.Execute(tree); });
			diffProcessForm = new DiffProcessForm();
			diffThread.Start();
			diffProcessForm.ShowDialog(this);
			diffProcessForm.Dispose();
			diffProcessForm = null;
		}

		/// <summary>
		/// Adds a result row of the comparison to the Output window.
		/// </summary>
		internal static void AddDiffNode(object sender, TreeViewEventArgs e)
		{
			Current.OutputWindow.DiffTree.Nodes.Add(e.Node);
			e.Node.Expand();
		}

		internal static void ReportDiffProgress(object sender, DiffProgressEventArgs e)
		{
			if (diffProcessForm != null)
				diffProcessForm.labelStatus.Text = e.StatusText;
		}

		/// <summary>
		/// Ends the comparison: on Cancel in the progress dialog, or posted by the checker when it
		/// has finished. A thread still running is aborted.
		/// </summary>
		internal static void StopDiffThread(object sender, CancelEventArgs e)
		{
			if (diffThread != null && diffThread.IsAlive)
				diffThread.Abort();
			diffThread = null;
			if (diffProcessForm != null && diffProcessForm.Modal)
				diffProcessForm.Close();
		}

		#endregion
	}
}
