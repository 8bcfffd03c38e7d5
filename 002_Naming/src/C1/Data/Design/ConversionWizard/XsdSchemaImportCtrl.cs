using System;
using System.Windows.Forms;

namespace C1.Data.Design.ConversionWizard
{
	/// <summary>
	/// The page of the conversion wizard that names the ADO.NET schema file (.XSD) to import.
	/// </summary>
	internal class XsdSchemaImportCtrl : System.Windows.Forms.UserControl
	{
		#region Fields
		private System.Windows.Forms.Label labelFile;
		internal System.Windows.Forms.TextBox textFile;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		#endregion

		public XsdSchemaImportCtrl()
		{
			InitializeComponent();

			// The filter is no control's text, so it is translated as an item.
			string[] filter = new string[] {openFileDialog.Filter};
			C1.Util.Localization.Localizer.Localize(this, null, filter);
			// Only the translated filter is written back, at index 0, the one position the array
			// has.
			openFileDialog.Filter = filter[0];
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelFile = new System.Windows.Forms.Label();
			this.textFile = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// labelFile
			// 
			this.labelFile.Location = new System.Drawing.Point(16, 16);
			this.labelFile.Name = "labelFile";
			this.labelFile.Size = new System.Drawing.Size(448, 20);
			this.labelFile.TabIndex = 0;
			this.labelFile.Text = "Select an XSD file containing an ADO.NET DataSet schema:";
			// 
			// textFile
			// 
			this.textFile.Location = new System.Drawing.Point(16, 40);
			this.textFile.Name = "textFile";
			this.textFile.Size = new System.Drawing.Size(408, 20);
			this.textFile.TabIndex = 1;
			this.textFile.Text = "";
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Location = new System.Drawing.Point(432, 39);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(32, 22);
			this.buttonBrowse.TabIndex = 2;
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "XSD files|*.xsd|All files|*.*";
			// 
			// XsdSchemaImportCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelFile,
																		  this.textFile,
																		  this.buttonBrowse});
			this.Name = "XsdSchemaImportCtrl";
			this.Size = new System.Drawing.Size(480, 280);
			this.ResumeLayout(false);
		}
		#endregion

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			// The dialog starts at the path already typed. Cancelling leaves the text as it was.
			openFileDialog.FileName = textFile.Text;
			if (openFileDialog.ShowDialog(this) == DialogResult.OK)
				textFile.Text = openFileDialog.FileName;
		}
	}
}
