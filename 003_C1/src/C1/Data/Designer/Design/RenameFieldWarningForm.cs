/*
 * A fixed-size modal dialog that offers two choices for renaming dependent fields after a field
 * rename, plus an "always rename" check box. OK and Cancel set the DialogResult, and Enter and
 * Escape trigger them. warningLabel, renameAllRadio and alwaysRenameCheck are internal so the
 * caller can fill the {0} placeholder in the label and read the user's choices.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Data.SchemaObjects;

namespace C1.Data.Designer.Design
{
	/// <summary>
	/// Summary description for RenameFieldWarningForm.
	/// </summary>
	public class RenameFieldWarningForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.PictureBox pictureBox1;
		internal System.Windows.Forms.Label warningLabel;
		private System.Windows.Forms.RadioButton radioButton1;
		/// <summary>
		/// radioButton1 starts checked, so this reads false unless the user selects it.
		/// </summary>
		internal System.Windows.Forms.RadioButton renameAllRadio;
		internal System.Windows.Forms.CheckBox alwaysRenameCheck;


		private System.ComponentModel.Container components = null;

		public RenameFieldWarningForm()
		{
			InitializeComponent();
			// Localization runs after InitializeComponent so that the controls it works on already
			// exist.
			C1.Util.Localization.Localizer.Localize(this, this.components);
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

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RenameFieldWarningForm));
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.alwaysRenameCheck = new System.Windows.Forms.CheckBox();
			this.warningLabel = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.renameAllRadio = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(408, 176);
			this.button1.Name = "button1";
			this.button1.TabIndex = 4;
			this.button1.Text = "OK";
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(488, 176);
			this.button2.Name = "button2";
			this.button2.TabIndex = 5;
			this.button2.Text = "Cancel";
			// 
			// alwaysRenameCheck
			// 
			this.alwaysRenameCheck.Location = new System.Drawing.Point(96, 120);
			this.alwaysRenameCheck.Name = "checkAutoRename";
			this.alwaysRenameCheck.Size = new System.Drawing.Size(416, 48);
			this.alwaysRenameCheck.TabIndex = 3;
			this.alwaysRenameCheck.Text = "Always rename dependent fields without asking, using the selected option (you can" +
				" cancel this later in the Options dialog, Schema design tab).";
			// 
			// warningLabel
			// 
			this.warningLabel.Location = new System.Drawing.Point(88, 8);
			this.warningLabel.Name = "labelWarning";
			this.warningLabel.Size = new System.Drawing.Size(464, 48);
			this.warningLabel.TabIndex = 0;
			this.warningLabel.Text = "You have renamed field {0}. All dependent fields (table view fields, composite ta" +
				"ble fields) can be renamed too. You can rename dependent fields using one of the" +
				" following options:";
			this.warningLabel.Click += new System.EventHandler(this.labelWarning_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(24, 16);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(40, 50);
			this.pictureBox1.TabIndex = 4;
			this.pictureBox1.TabStop = false;
			// 
			// radioButton1
			// 
			this.radioButton1.Checked = true;
			this.radioButton1.Location = new System.Drawing.Point(96, 64);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(424, 24);
			this.radioButton1.TabIndex = 1;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "Rename dependent fields having the original field name";
			// 
			// renameAllRadio
			// 
			this.renameAllRadio.Location = new System.Drawing.Point(96, 96);
			this.renameAllRadio.Name = "radioRenameAll";
			this.renameAllRadio.Size = new System.Drawing.Size(424, 24);
			this.renameAllRadio.TabIndex = 2;
			this.renameAllRadio.Text = "Rename all dependent fields";
			// 
			// RenameFieldWarningForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(578, 207);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.renameAllRadio,
																		  this.radioButton1,
																		  this.pictureBox1,
																		  this.warningLabel,
																		  this.alwaysRenameCheck,
																		  this.button2,
																		  this.button1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RenameFieldWarningForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}

		private void labelWarning_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
