/*
 * Lays out a fixed properties dialog whose Entity tab pairs Name and Total fields captions with
 * the value labels labelName and labelNum, while the second tab holds no controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Data.Designer;
using C1.Data.SchemaObjects;
using C1.Util.Localization;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Summary description for PropertiesForm.
	/// </summary>
	public class PropertiesForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The single Close button is both AcceptButton and CancelButton and returns
		/// DialogResult.Cancel, so Enter, Escape and a click all close the dialog with a Cancel
		/// result.
		/// </summary>
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabEntity;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelNum;
		
		private System.ComponentModel.Container components = null;

		public PropertiesForm()
		{
			InitializeComponent();
			
			Localizer.Localize( this, components );
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			this.label1 = new System.Windows.Forms.Label();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabEntity = new System.Windows.Forms.TabPage();
			this.labelNum = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.labelName = new System.Windows.Forms.Label();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.button1 = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tabEntity.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Name:";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tabEntity,
																					  this.tabPage2});
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(288, 296);
			this.tabControl1.TabIndex = 1;
			// 
			// tabEntity
			// 
			this.tabEntity.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.labelNum,
																					this.label3,
																					this.labelName,
																					this.label1});
			this.tabEntity.Location = new System.Drawing.Point(4, 22);
			this.tabEntity.Name = "tabEntity";
			this.tabEntity.Size = new System.Drawing.Size(280, 270);
			this.tabEntity.TabIndex = 0;
			this.tabEntity.Text = "Entity";
			// 
			// labelNum
			// 
			this.labelNum.Location = new System.Drawing.Point(88, 64);
			this.labelNum.Name = "labelNum";
			this.labelNum.TabIndex = 3;
			this.labelNum.Text = "label4";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 64);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(64, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Total fields:";
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point(88, 16);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(184, 23);
			this.labelName.TabIndex = 1;
			this.labelName.Text = "label2";
			// 
			// tabPage2
			// 
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(280, 270);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "tabPage2";
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(224, 312);
			this.button1.Name = "button1";
			this.button1.TabIndex = 0;
			this.button1.Text = "Close";
			// 
			// PropertiesForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size(304, 341);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabControl1,
																		  this.button1});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.Name = "PropertiesForm";
			this.Text = "Properties";
			this.tabControl1.ResumeLayout(false);
			this.tabEntity.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
