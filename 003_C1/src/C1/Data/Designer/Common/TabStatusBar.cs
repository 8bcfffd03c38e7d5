using System;
using System.Windows.Forms;

namespace C1.Data.Designer.Common
{
	/// <summary>
	/// Row of tabs docked at the bottom of a designer, used to switch between its views (for
	/// example Design and Preview data). The pages hold nothing: only the selected index counts.
	/// </summary>
	public class TabStatusBar : System.Windows.Forms.TabControl
	{
		/// <summary>
		/// Raised when the selected tab changes, by the user or through SelectedTabIndex.
		/// </summary>
		public event EventHandler TabChanged;

		public TabStatusBar()
		{
			this.Alignment = TabAlignment.Bottom;
			this.Dock = DockStyle.Bottom;
			this.Height = 22;
			this.TabStop = false;
		}

		/// <summary>
		/// One tab per string, in order.
		/// </summary>
		public string[] Tabs
		{
			set
			{
				TabPages.Clear();
				foreach (string text in value)
					TabPages.Add(new TabPage(text));
			}
		}

		/// <summary>
		/// Before the control has a window the tab control takes the index without raising
		/// SelectedIndexChanged, so TabChanged is raised here then.
		/// </summary>
		public int SelectedTabIndex
		{
			get { return SelectedIndex; }
			set
			{
				SelectedIndex = value;
				if (!IsHandleCreated && TabChanged != null)
					TabChanged(this, EventArgs.Empty);
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (TabChanged != null)
				TabChanged(this, e);
		}
	}
}
