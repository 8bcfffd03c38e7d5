using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Util.Localization;

namespace C1.Data.Express.Designers
{
	/// <summary>
	/// Dialog for a table to add to a composite table: the caller fills the list of database
	/// tables and enables the kinds of relation to the selected table; OK is enabled once a
	/// table is chosen.
	/// </summary>
	public class AddTableForm : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.ListBox cboDataSources;
		internal System.Windows.Forms.RadioButton rbAsParent;
		internal System.Windows.Forms.RadioButton rbAsChild;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddTableForm()
		{
			InitializeComponent();

			// Localization runs after InitializeComponent so the controls it translates already
			// exist.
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
			this.cboDataSources = new System.Windows.Forms.ListBox();
			this.rbAsParent = new System.Windows.Forms.RadioButton();
			this.rbAsChild = new System.Windows.Forms.RadioButton();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cboDataSources
			// 
			this.cboDataSources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cboDataSources.IntegralHeight = false;
			this.cboDataSources.Location = new System.Drawing.Point(8, 8);
			this.cboDataSources.Name = "cboDataSources";
			this.cboDataSources.Size = new System.Drawing.Size(280, 160);
			this.cboDataSources.TabIndex = 0;
			this.cboDataSources.SelectedIndexChanged += new System.EventHandler(this.cboDataSources_SelectedIndexChanged);
			// 
			// rbAsParent
			// 
			// The first table of a composite table is added with both choices disabled; it is the
			// main table, so this one is checked from the start.
			this.rbAsParent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.rbAsParent.Checked = true;
			this.rbAsParent.Location = new System.Drawing.Point(8, 176);
			this.rbAsParent.Name = "rbAsParent";
			this.rbAsParent.Size = new System.Drawing.Size(280, 20);
			this.rbAsParent.TabIndex = 1;
			this.rbAsParent.TabStop = true;
			this.rbAsParent.Text = "using one-to-many (1-M) relation";
			// 
			// rbAsChild
			// 
			this.rbAsChild.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.rbAsChild.Location = new System.Drawing.Point(8, 198);
			this.rbAsChild.Name = "rbAsChild";
			this.rbAsChild.Size = new System.Drawing.Size(280, 20);
			this.rbAsChild.TabIndex = 2;
			this.rbAsChild.Text = "using many-to-one (M-1) relation";
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Enabled = false;
			this.okButton.Location = new System.Drawing.Point(132, 228);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(213, 228);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			// 
			// AddTableForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(296, 259);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cancelButton,
																		  this.okButton,
																		  this.rbAsChild,
																		  this.rbAsParent,
																		  this.cboDataSources});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddTableForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add table";
			this.ResumeLayout(false);

		}
		#endregion

		private void cboDataSources_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The caller adds the selected table after OK.
			okButton.Enabled = cboDataSources.SelectedIndex > -1;
		}
	}
}
