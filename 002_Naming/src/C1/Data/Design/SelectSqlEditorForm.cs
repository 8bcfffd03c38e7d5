/*
 * Builds a resizable dialog whose multiline SQL box starts with "SELECT * FROM " and grows with
 * the window, while OK and Cancel stay pinned bottom-right. Escape triggers Cancel through
 * CancelButton, but Enter inside the text box adds a line because AcceptsReturn is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Util.Localization;

namespace C1.Data.Design
{
	/// <summary>
	/// Dialog for editing a select statement. OK and Cancel set DialogResult, so ShowDialog reports
	/// which was pressed and the caller reads SqlTextBox.Text.
	/// </summary>
	public class SelectSqlEditorForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Internal, so code in this assembly can read the edited text after the dialog closes.
		/// </summary>
		internal System.Windows.Forms.Button OkButton;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label label1;
		internal System.Windows.Forms.TextBox SqlTextBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SelectSqlEditorForm()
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
				// InitializeComponent never assigns components, so it stays null here and this
				// check skips disposing it.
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
			this.OkButton = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SqlTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// OkButton
			// 
			this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(264, 224);
			this.OkButton.Name = "buttonOK";
			this.OkButton.TabIndex = 0;
			this.OkButton.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(344, 224);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			// 
			// SqlTextBox
			// 
			this.SqlTextBox.AcceptsReturn = true;
			this.SqlTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SqlTextBox.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.SqlTextBox.Location = new System.Drawing.Point(8, 24);
			this.SqlTextBox.Multiline = true;
			this.SqlTextBox.Name = "textSql";
			this.SqlTextBox.Size = new System.Drawing.Size(424, 192);
			this.SqlTextBox.TabIndex = 2;
			this.SqlTextBox.Text = "SELECT * FROM ";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.TabIndex = 3;
			this.label1.Text = "SQL statement:";
			// 
			// SelectSqlEditorForm
			// 
			this.AcceptButton = this.OkButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(440, 253);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.SqlTextBox,
																		  this.label1,
																		  this.buttonCancel,
																		  this.OkButton});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectSqlEditorForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SelectCommandText property";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
