/*
 * Dialog for schema/database comparison warning options, backed by five boolean application
 * settings read and written through ApplicationServices. On Load each check box is filled from its
 * key, and OK writes all five back. Cancel closes the dialog without saving anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Data.Designer.Common;
using C1.Util.Localization;
using Consts = App.Data.Consts;

namespace C1.Data.Designer.Gui
{
	public class DiffOptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// The check boxes are internal so that other code in the assembly can read the choices.
		/// </summary>
		internal System.Windows.Forms.CheckBox relationsCheckBox;
		internal System.Windows.Forms.CheckBox columnsCheckBox;
		internal System.Windows.Forms.CheckBox tablesCheckBox;
		internal System.Windows.Forms.CheckBox fieldPropertiesCheckBox;
		internal System.Windows.Forms.CheckBox selectCommandCheckBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DiffOptionsForm()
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
			this.button2 = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.selectCommandCheckBox = new System.Windows.Forms.CheckBox();
			this.fieldPropertiesCheckBox = new System.Windows.Forms.CheckBox();
			this.relationsCheckBox = new System.Windows.Forms.CheckBox();
			this.columnsCheckBox = new System.Windows.Forms.CheckBox();
			this.tablesCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(152, 296);
			this.button1.Name = "button1";
			this.button1.TabIndex = 0;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.OnOK);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(232, 296);
			this.button2.Name = "button2";
			this.button2.TabIndex = 1;
			this.button2.Text = "Cancel";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.selectCommandCheckBox,
																					this.fieldPropertiesCheckBox,
																					this.relationsCheckBox,
																					this.columnsCheckBox,
																					this.tablesCheckBox});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(304, 216);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Warnings";
			// 
			// selectCommandCheckBox
			// 
			this.selectCommandCheckBox.Location = new System.Drawing.Point(8, 152);
			this.selectCommandCheckBox.Name = "checkBox5";
			this.selectCommandCheckBox.Size = new System.Drawing.Size(280, 32);
			this.selectCommandCheckBox.TabIndex = 9;
			this.selectCommandCheckBox.Text = "Report empty SelectCommandText property for SQL-based tables";
			// 
			// fieldPropertiesCheckBox
			// 
			this.fieldPropertiesCheckBox.Location = new System.Drawing.Point(8, 120);
			this.fieldPropertiesCheckBox.Name = "checkBox4";
			this.fieldPropertiesCheckBox.Size = new System.Drawing.Size(264, 24);
			this.fieldPropertiesCheckBox.TabIndex = 8;
			this.fieldPropertiesCheckBox.Text = "Compare field properties";
			// 
			// relationsCheckBox
			// 
			this.relationsCheckBox.Location = new System.Drawing.Point(8, 88);
			this.relationsCheckBox.Name = "checkBox3";
			this.relationsCheckBox.Size = new System.Drawing.Size(264, 24);
			this.relationsCheckBox.TabIndex = 7;
			this.relationsCheckBox.Text = "Show missing relations";
			// 
			// columnsCheckBox
			// 
			this.columnsCheckBox.Location = new System.Drawing.Point(8, 56);
			this.columnsCheckBox.Name = "checkBox2";
			this.columnsCheckBox.Size = new System.Drawing.Size(264, 24);
			this.columnsCheckBox.TabIndex = 6;
			this.columnsCheckBox.Text = "Show missing columns";
			// 
			// tablesCheckBox
			// 
			this.tablesCheckBox.Location = new System.Drawing.Point(8, 24);
			this.tablesCheckBox.Name = "checkBox1";
			this.tablesCheckBox.Size = new System.Drawing.Size(264, 24);
			this.tablesCheckBox.TabIndex = 5;
			this.tablesCheckBox.Text = "Show missing tables";
			// 
			// DiffOptionsForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(320, 331);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox1,
																		  this.button2,
																		  this.button1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DiffOptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Schema/database comparison options";
			this.Load += new System.EventHandler(this.FormDiffOptions_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void FormDiffOptions_Load(object sender, System.EventArgs e)
		{
			// Each setting is read with true as the second argument and converted via ToString and
			// bool.Parse. A stored value that is not "True" or "False" text throws
			// FormatException.
			this.tablesCheckBox.Checked =
				bool.Parse(ApplicationServices.GetRegValue(Consts.ShowMissingTablesKey, true).ToString());

			this.columnsCheckBox.Checked =
				bool.Parse(ApplicationServices.GetRegValue(Consts.ShowMissingFieldsKey, true).ToString());

			this.relationsCheckBox.Checked =
				bool.Parse(ApplicationServices.GetRegValue(Consts.ShowMissingRelationsKey, true).ToString());

			this.fieldPropertiesCheckBox.Checked =
				bool.Parse(ApplicationServices.GetRegValue(Consts.CheckColumnPropertiesKey, true).ToString());

			this.selectCommandCheckBox.Checked =
				bool.Parse(ApplicationServices.GetRegValue(Consts.ShowWarningForEmptyCommandTextKey, true).ToString());
		}

		/// <summary>
		/// Runs on the OK button click before the dialog closes with DialogResult.OK, saving the
		/// current state of all five check boxes.
		/// </summary>
		private void OnOK(object sender, System.EventArgs e)
		{
			ApplicationServices.SetRegValue(Consts.ShowMissingTablesKey, this.tablesCheckBox.Checked);
			ApplicationServices.SetRegValue(Consts.ShowMissingFieldsKey, this.columnsCheckBox.Checked);
			ApplicationServices.SetRegValue(Consts.ShowMissingRelationsKey, this.relationsCheckBox.Checked);
			ApplicationServices.SetRegValue(Consts.CheckColumnPropertiesKey, this.fieldPropertiesCheckBox.Checked);
			ApplicationServices.SetRegValue(Consts.ShowWarningForEmptyCommandTextKey, this.selectCommandCheckBox.Checked);
		}
	}
}
