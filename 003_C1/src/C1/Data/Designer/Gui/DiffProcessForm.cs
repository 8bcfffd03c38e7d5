/*
 * Modal progress window shown while the schema is compared with the database structure.
 * labelStatus is protected internal so the comparison code can post status text. Cancel, Enter and
 * Escape all map to button1, which closes the window with DialogResult.Cancel and asks MainForm to
 * stop the comparison thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Util.Localization;

namespace C1.Data.Designer.Gui
{
	public class DiffProcessForm : System.Windows.Forms.Form
	{
		protected internal System.Windows.Forms.Button button1;
		protected internal System.Windows.Forms.Label label2;
		protected internal System.Windows.Forms.Label labelStatus;
		protected internal System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DiffProcessForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Localizer.Localize(this, components);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(368, 48);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(72, 24);
			this.button1.TabIndex = 3;
			this.button1.Text = "Cancel";
			this.button1.Click += new System.EventHandler(this.OnCancel);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 16);
			this.label2.Name = "label2";
			this.label2.TabIndex = 0;
			this.label2.Text = "Status:";
			// 
			// labelStatus
			// 
			this.labelStatus.Location = new System.Drawing.Point(120, 16);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(328, 23);
			this.labelStatus.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 56);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(232, 23);
			this.label1.TabIndex = 4;
			this.label1.Text = "Press Cancel to break comparison";
			// 
			// DiffProcessForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size(450, 83);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label1,
																		  this.labelStatus,
																		  this.label2,
																		  this.button1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DiffProcessForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Comparing schema with database structure...";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Passes a null sender and a CancelEventArgs whose Cancel is true to
		/// MainForm.StopDiffThread.
		/// </summary>
		private void OnCancel(object sender, System.EventArgs e)
		{
			MainForm.StopDiffThread(null, new CancelEventArgs(true));
		}
	}
}
