using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Util.Localization;

namespace C1.Data.Express.Designers
{
	/// <summary>
	/// Dialog for one join of a relation: a field of one table equal to a field of the other. The
	/// caller fills both lists (and may preselect a join to edit) and reads the chosen items after
	/// OK, which is enabled only while both sides are chosen.
	/// </summary>
	public class AddJoinForm : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.ComboBox cboSourceLeft;
		internal System.Windows.Forms.ComboBox cboSourceRight;
		private System.Windows.Forms.Label labelLeft;
		private System.Windows.Forms.Label labelEquals;
		private System.Windows.Forms.Label labelRight;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddJoinForm()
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
			this.labelLeft = new System.Windows.Forms.Label();
			this.cboSourceLeft = new System.Windows.Forms.ComboBox();
			this.labelEquals = new System.Windows.Forms.Label();
			this.labelRight = new System.Windows.Forms.Label();
			this.cboSourceRight = new System.Windows.Forms.ComboBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelLeft
			// 
			this.labelLeft.Location = new System.Drawing.Point(8, 8);
			this.labelLeft.Name = "labelLeft";
			this.labelLeft.Size = new System.Drawing.Size(160, 16);
			this.labelLeft.TabIndex = 0;
			this.labelLeft.Text = "Parent field:";
			// 
			// cboSourceLeft
			// 
			this.cboSourceLeft.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSourceLeft.Location = new System.Drawing.Point(8, 26);
			this.cboSourceLeft.Name = "cboSourceLeft";
			this.cboSourceLeft.Size = new System.Drawing.Size(160, 21);
			this.cboSourceLeft.TabIndex = 1;
			this.cboSourceLeft.SelectedIndexChanged += new System.EventHandler(this.cboSource_SelectedIndexChanged);
			// 
			// labelEquals
			// 
			this.labelEquals.Location = new System.Drawing.Point(172, 28);
			this.labelEquals.Name = "labelEquals";
			this.labelEquals.Size = new System.Drawing.Size(16, 16);
			this.labelEquals.TabIndex = 2;
			this.labelEquals.Text = "=";
			this.labelEquals.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelRight
			// 
			this.labelRight.Location = new System.Drawing.Point(192, 8);
			this.labelRight.Name = "labelRight";
			this.labelRight.Size = new System.Drawing.Size(160, 16);
			this.labelRight.TabIndex = 3;
			this.labelRight.Text = "Child field:";
			// 
			// cboSourceRight
			// 
			this.cboSourceRight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboSourceRight.Location = new System.Drawing.Point(192, 26);
			this.cboSourceRight.Name = "cboSourceRight";
			this.cboSourceRight.Size = new System.Drawing.Size(160, 21);
			this.cboSourceRight.TabIndex = 4;
			this.cboSourceRight.SelectedIndexChanged += new System.EventHandler(this.cboSource_SelectedIndexChanged);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Enabled = false;
			this.okButton.Location = new System.Drawing.Point(196, 60);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 5;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(277, 60);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Cancel";
			// 
			// AddJoinForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(360, 93);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cancelButton,
																		  this.okButton,
																		  this.cboSourceRight,
																		  this.labelRight,
																		  this.labelEquals,
																		  this.cboSourceLeft,
																		  this.labelLeft});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddJoinForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add new join";
			this.ResumeLayout(false);

		}
		#endregion

		private void cboSource_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The callers read both chosen items after OK.
			okButton.Enabled = cboSourceLeft.SelectedIndex > -1 && cboSourceRight.SelectedIndex > -1;
		}
	}
}
