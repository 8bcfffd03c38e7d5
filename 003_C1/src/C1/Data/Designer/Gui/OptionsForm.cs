using System;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Data.Design;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// The Options dialog: property grids over the designer's options and the options of the
	/// data objects library. The grids edit copies, which OK writes back to the main window's
	/// options.
	/// </summary>
	public class OptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabDesigner;
		private System.Windows.Forms.TabPage tabLibrary;
		private System.Windows.Forms.PropertyGrid designerGrid;
		private System.Windows.Forms.PropertyGrid libraryGrid;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		private DesignerOptions _options = new DesignerOptions();
		private DataLibraryOptions _libraryOptions = new DataLibraryOptions();

		public OptionsForm()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize(this, components);

			// The grids edit copies, so Cancel or closing the dialog leaves the main window's
			// options untouched; only OK writes them back.
			CopyProperties(MainForm.Current.Options, _options);
			CopyProperties(MainForm.Current.LibraryOptions, _libraryOptions);
			designerGrid.SelectedObject = _options;
			libraryGrid.SelectedObject = _libraryOptions;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabDesigner = new System.Windows.Forms.TabPage();
			this.tabLibrary = new System.Windows.Forms.TabPage();
			this.designerGrid = new System.Windows.Forms.PropertyGrid();
			this.libraryGrid = new System.Windows.Forms.PropertyGrid();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.tabControl.SuspendLayout();
			this.tabDesigner.SuspendLayout();
			this.tabLibrary.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.tabDesigner,
																					 this.tabLibrary});
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(400, 320);
			this.tabControl.TabIndex = 0;
			// 
			// tabDesigner
			// 
			this.tabDesigner.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.designerGrid});
			this.tabDesigner.Name = "tabDesigner";
			this.tabDesigner.TabIndex = 0;
			this.tabDesigner.Text = "Environment";
			// 
			// designerGrid
			// 
			this.designerGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.designerGrid.Name = "designerGrid";
			this.designerGrid.TabIndex = 0;
			this.designerGrid.ToolbarVisible = false;
			// 
			// tabLibrary
			// 
			this.tabLibrary.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.libraryGrid});
			this.tabLibrary.Name = "tabLibrary";
			this.tabLibrary.TabIndex = 1;
			this.tabLibrary.Text = "DataObjects DLL";
			// 
			// libraryGrid
			// 
			this.libraryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.libraryGrid.Name = "libraryGrid";
			this.libraryGrid.TabIndex = 0;
			this.libraryGrid.ToolbarVisible = false;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(252, 336);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(333, 336);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// OptionsForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(416, 368);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabControl,
																		  this.buttonOK,
																		  this.buttonCancel});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.tabControl.ResumeLayout(false);
			this.tabDesigner.ResumeLayout(false);
			this.tabLibrary.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Copies every property that can be written, as the property grid shows them.
		/// </summary>
		private static void CopyProperties(object source, object target)
		{
			// Properties come from the source's descriptors, so the target must have the same
			// properties. Read-only ones are skipped, because SetValue on them would fail.
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(source))
				if (!property.IsReadOnly)
					property.SetValue(target, property.GetValue(source));
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// The OK button has DialogResult.OK, so the form closes right after this write-back.
			CopyProperties(_options, MainForm.Current.Options);
			CopyProperties(_libraryOptions, MainForm.Current.LibraryOptions);
		}
	}
}
