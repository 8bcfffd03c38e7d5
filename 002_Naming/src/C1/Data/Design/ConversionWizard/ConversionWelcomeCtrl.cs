using System;
using System.Windows.Forms;

namespace C1.Data.Design.ConversionWizard
{
	/// <summary>
	/// The first page of the conversion wizard: where the schema comes from, and whether the
	/// existing schema objects go before the import.
	/// </summary>
	internal class ConversionWelcomeCtrl : System.Windows.Forms.UserControl
	{
		#region Fields
		private System.Windows.Forms.Label labelIntro;
		/// <summary>
		/// radioDataSet starts checked. The three radios share this control, so checking one
		/// unchecks the others.
		/// </summary>
		internal System.Windows.Forms.RadioButton radioDataSet;
		private System.Windows.Forms.Label labelDataSet;
		internal System.Windows.Forms.RadioButton radioXsd;
		private System.Windows.Forms.Label labelXsd;
		internal System.Windows.Forms.RadioButton radioExpress;
		private System.Windows.Forms.Label labelExpress;
		internal System.Windows.Forms.CheckBox checkClear;
		#endregion

		public ConversionWelcomeCtrl()
		{
			InitializeComponent();

			// This runs after InitializeComponent, so the designer texts are in place. There is no
			// components container, so null is passed.
			C1.Util.Localization.Localizer.Localize(this, null);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelIntro = new System.Windows.Forms.Label();
			this.radioDataSet = new System.Windows.Forms.RadioButton();
			this.labelDataSet = new System.Windows.Forms.Label();
			this.radioXsd = new System.Windows.Forms.RadioButton();
			this.labelXsd = new System.Windows.Forms.Label();
			this.radioExpress = new System.Windows.Forms.RadioButton();
			this.labelExpress = new System.Windows.Forms.Label();
			this.checkClear = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// labelIntro
			// 
			this.labelIntro.Location = new System.Drawing.Point(16, 8);
			this.labelIntro.Name = "labelIntro";
			this.labelIntro.Size = new System.Drawing.Size(448, 32);
			this.labelIntro.TabIndex = 0;
			// The key of this text ends in two spaces.
			this.labelIntro.Text = "This wizard allows you to import schema information from a schema file or from existing ADO.NET or C1DataExpress components.  ";
			// 
			// radioDataSet
			// 
			this.radioDataSet.Checked = true;
			this.radioDataSet.Location = new System.Drawing.Point(16, 48);
			this.radioDataSet.Name = "radioDataSet";
			this.radioDataSet.Size = new System.Drawing.Size(448, 20);
			this.radioDataSet.TabIndex = 1;
			this.radioDataSet.TabStop = true;
			this.radioDataSet.Text = "Import from ADO.NET DataSet";
			// 
			// labelDataSet
			// 
			this.labelDataSet.Location = new System.Drawing.Point(36, 70);
			this.labelDataSet.Name = "labelDataSet";
			this.labelDataSet.Size = new System.Drawing.Size(428, 32);
			this.labelDataSet.TabIndex = 2;
			this.labelDataSet.Text = "Imports schema from an ADO.NET DataSet. This dataset must be located in a form open in the IDE.";
			// 
			// radioXsd
			// 
			this.radioXsd.Location = new System.Drawing.Point(16, 108);
			this.radioXsd.Name = "radioXsd";
			this.radioXsd.Size = new System.Drawing.Size(448, 20);
			this.radioXsd.TabIndex = 3;
			this.radioXsd.Text = "Import from ADO.NET schema file";
			// 
			// labelXsd
			// 
			this.labelXsd.Location = new System.Drawing.Point(36, 130);
			this.labelXsd.Name = "labelXsd";
			this.labelXsd.Size = new System.Drawing.Size(428, 20);
			this.labelXsd.TabIndex = 4;
			this.labelXsd.Text = "Imports schema from an ADO.NET schema file (.XSD).";
			// 
			// radioExpress
			// 
			this.radioExpress.Location = new System.Drawing.Point(16, 156);
			this.radioExpress.Name = "radioExpress";
			this.radioExpress.Size = new System.Drawing.Size(448, 20);
			this.radioExpress.TabIndex = 5;
			this.radioExpress.Text = "Import from C1DataExpress";
			// 
			// labelExpress
			// 
			this.labelExpress.Location = new System.Drawing.Point(36, 178);
			this.labelExpress.Name = "labelExpress";
			this.labelExpress.Size = new System.Drawing.Size(428, 32);
			this.labelExpress.TabIndex = 6;
			this.labelExpress.Text = "Imports schema from C1DataExpress components (C1ExpressTable, C1ExpressConnection).";
			// 
			// checkClear
			// 
			this.checkClear.Location = new System.Drawing.Point(16, 236);
			this.checkClear.Name = "checkClear";
			this.checkClear.Size = new System.Drawing.Size(448, 20);
			this.checkClear.TabIndex = 7;
			this.checkClear.Text = "Clear existing schema";
			// 
			// ConversionWelcomeCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelIntro,
																		  this.radioDataSet,
																		  this.labelDataSet,
																		  this.radioXsd,
																		  this.labelXsd,
																		  this.radioExpress,
																		  this.labelExpress,
																		  this.checkClear});
			this.Name = "ConversionWelcomeCtrl";
			this.Size = new System.Drawing.Size(480, 280);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
