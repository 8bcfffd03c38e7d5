using System;
using System.Drawing;
using System.Windows.Forms;
using App.Data;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Frame of a docked tool window: a title bar with a close button above the client control.
	/// DockPanel.ManualDock wraps every docked window in one of these.
	/// </summary>
	public class ToolWindowContainerCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel titlePanel;
		internal System.Windows.Forms.Label _title;
		private System.Windows.Forms.Label closeButton;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.Container components = null;
		private Control _client;

		public ToolWindowContainerCtrl()
		{
			InitializeComponent();
			toolTip.SetToolTip(closeButton, Consts.CloseCaption);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.titlePanel = new System.Windows.Forms.Panel();
			this._title = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.titlePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// titlePanel
			// 
			this.titlePanel.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.titlePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this._title,
																					 this.closeButton});
			this.titlePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.titlePanel.Name = "titlePanel";
			this.titlePanel.Size = new System.Drawing.Size(200, 18);
			this.titlePanel.TabIndex = 0;
			// 
			// _title
			// 
			this._title.Dock = System.Windows.Forms.DockStyle.Fill;
			this._title.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this._title.Name = "_title";
			this._title.TabIndex = 0;
			this._title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// closeButton
			// 
			this.closeButton.BackColor = System.Drawing.SystemColors.Control;
			this.closeButton.Dock = System.Windows.Forms.DockStyle.Right;
			this.closeButton.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(18, 18);
			this.closeButton.TabIndex = 1;
			this.closeButton.Text = "x";
			this.closeButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// ToolWindowContainerCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.titlePanel});
			this.Name = "ToolWindowContainerCtrl";
			this.Size = new System.Drawing.Size(200, 248);
			this.titlePanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The docked window. Setting it moves the control into this frame, fills the area under
		/// the title bar with it and shows its Text as the title.
		/// </summary>
		public Control Client
		{
			get
			{
				return _client;
			}
			set
			{
				if (_client != null)
					Controls.Remove(_client);
				_client = value;
				if (_client != null)
				{
					_client.Dock = DockStyle.Fill;
					Controls.Add(_client);
					// The fill control must come first in the z-order, so the title bar is
					// docked before it.
					_client.BringToFront();
					_title.Text = _client.Text;
				}
			}
		}

		private void closeButton_Click(object sender, System.EventArgs e)
		{
			DockPanel.ShowToolWindow(this, false);
		}
	}
}
