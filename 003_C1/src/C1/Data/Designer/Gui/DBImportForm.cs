using System;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Design;
using C1.Data.Designer.Common;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// "Import database structure" wizard: the first page chooses the connection and the kinds of
	/// objects to read, the second the database tables that become schema tables, with relations
	/// made from the foreign keys when asked.
	/// </summary>
	public class DBImportForm : System.Windows.Forms.Form
	{
		#region Fields
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button buttonBack;
		private System.Windows.Forms.Button buttonNext;
		private System.Windows.Forms.Button buttonCancel;
		private DBConnectionCtrl dbConnectionCtrl;
		private System.Windows.Forms.Panel tablesPage;
		private System.Windows.Forms.Label labelAvailable;
		private System.Windows.Forms.ListView listAvailable;
		private System.Windows.Forms.Label labelSelected;
		private System.Windows.Forms.ListView listSelected;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonAddAll;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Button buttonRemoveAll;
		private System.Windows.Forms.CheckBox checkRelations;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Made on each Next from the first page, so a changed connection is read again.
		/// </summary>
		private SchemaImporter _importer;
		#endregion

		public DBImportForm()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize(this, components);
			C1.Util.Localization.Localizer.Localize(tablesPage, null);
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
			this.panelButtons = new System.Windows.Forms.Panel();
			this.buttonBack = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.dbConnectionCtrl = new DBConnectionCtrl();
			this.tablesPage = new System.Windows.Forms.Panel();
			this.labelAvailable = new System.Windows.Forms.Label();
			this.listAvailable = new System.Windows.Forms.ListView();
			this.labelSelected = new System.Windows.Forms.Label();
			this.listSelected = new System.Windows.Forms.ListView();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonAddAll = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonRemoveAll = new System.Windows.Forms.Button();
			this.checkRelations = new System.Windows.Forms.CheckBox();
			this.panelButtons.SuspendLayout();
			this.tablesPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.buttonBack,
																					   this.buttonNext,
																					   this.buttonCancel});
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(464, 40);
			this.panelButtons.TabIndex = 2;
			// 
			// buttonBack
			// 
			this.buttonBack.Enabled = false;
			this.buttonBack.Location = new System.Drawing.Point(216, 8);
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.TabIndex = 0;
			this.buttonBack.Text = "< Back";
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// buttonNext
			// 
			this.buttonNext.Location = new System.Drawing.Point(296, 8);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.TabIndex = 1;
			this.buttonNext.Text = "Next >";
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(384, 8);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// dbConnectionCtrl
			// 
			this.dbConnectionCtrl.Location = new System.Drawing.Point(40, 8);
			this.dbConnectionCtrl.Name = "dbConnectionCtrl";
			this.dbConnectionCtrl.Size = new System.Drawing.Size(384, 264);
			this.dbConnectionCtrl.TabIndex = 0;
			// 
			// tablesPage
			// 
			this.tablesPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.labelAvailable,
																					 this.listAvailable,
																					 this.buttonAdd,
																					 this.buttonAddAll,
																					 this.buttonRemove,
																					 this.buttonRemoveAll,
																					 this.labelSelected,
																					 this.listSelected,
																					 this.checkRelations});
			this.tablesPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tablesPage.Name = "DBImportTablesCtrl";
			this.tablesPage.TabIndex = 1;
			this.tablesPage.Visible = false;
			// 
			// labelAvailable
			// 
			this.labelAvailable.Location = new System.Drawing.Point(8, 8);
			this.labelAvailable.Name = "labelAvailable";
			this.labelAvailable.Size = new System.Drawing.Size(184, 16);
			this.labelAvailable.TabIndex = 0;
			this.labelAvailable.Text = "Available tables:";
			// 
			// listAvailable
			// 
			this.listAvailable.HideSelection = false;
			this.listAvailable.Location = new System.Drawing.Point(8, 26);
			this.listAvailable.Name = "listAvailable";
			this.listAvailable.Size = new System.Drawing.Size(184, 218);
			this.listAvailable.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listAvailable.TabIndex = 1;
			this.listAvailable.View = System.Windows.Forms.View.List;
			this.listAvailable.DoubleClick += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(204, 60);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(56, 23);
			this.buttonAdd.TabIndex = 2;
			this.buttonAdd.Text = ">";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonAddAll
			// 
			this.buttonAddAll.Location = new System.Drawing.Point(204, 90);
			this.buttonAddAll.Name = "buttonAddAll";
			this.buttonAddAll.Size = new System.Drawing.Size(56, 23);
			this.buttonAddAll.TabIndex = 3;
			this.buttonAddAll.Text = ">>";
			this.buttonAddAll.Click += new System.EventHandler(this.buttonAddAll_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Location = new System.Drawing.Point(204, 130);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(56, 23);
			this.buttonRemove.TabIndex = 4;
			this.buttonRemove.Text = "<";
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// buttonRemoveAll
			// 
			this.buttonRemoveAll.Location = new System.Drawing.Point(204, 160);
			this.buttonRemoveAll.Name = "buttonRemoveAll";
			this.buttonRemoveAll.Size = new System.Drawing.Size(56, 23);
			this.buttonRemoveAll.TabIndex = 5;
			this.buttonRemoveAll.Text = "<<";
			this.buttonRemoveAll.Click += new System.EventHandler(this.buttonRemoveAll_Click);
			// 
			// labelSelected
			// 
			this.labelSelected.Location = new System.Drawing.Point(272, 8);
			this.labelSelected.Name = "labelSelected";
			this.labelSelected.Size = new System.Drawing.Size(184, 16);
			this.labelSelected.TabIndex = 6;
			this.labelSelected.Text = "Create schema tables:";
			// 
			// listSelected
			// 
			this.listSelected.HideSelection = false;
			this.listSelected.Location = new System.Drawing.Point(272, 26);
			this.listSelected.Name = "listSelected";
			this.listSelected.Size = new System.Drawing.Size(184, 218);
			this.listSelected.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listSelected.TabIndex = 7;
			this.listSelected.View = System.Windows.Forms.View.List;
			this.listSelected.DoubleClick += new System.EventHandler(this.buttonRemove_Click);
			// 
			// checkRelations
			// 
			this.checkRelations.Checked = true;
			this.checkRelations.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkRelations.Location = new System.Drawing.Point(8, 252);
			this.checkRelations.Name = "checkRelations";
			this.checkRelations.Size = new System.Drawing.Size(448, 20);
			this.checkRelations.TabIndex = 8;
			this.checkRelations.Text = "Create relations from foreign key information";
			// 
			// DBImportForm
			// 
			this.AcceptButton = this.buttonNext;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(464, 320);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tablesPage,
																		  this.dbConnectionCtrl,
																		  this.panelButtons});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DBImportForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Database Structure";
			this.panelButtons.ResumeLayout(false);
			this.tablesPage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Pages
		/// <summary>
		/// Next on the first page reads the catalog and lists its tables; Finish on the second
		/// imports the chosen ones.
		/// </summary>
		private void buttonNext_Click(object sender, EventArgs e)
		{
			// The visible connection control marks the first page; the tables page is shown only
			// after a successful read.
			if (dbConnectionCtrl.Visible)
			{
				if (ReadTables())
				{
					dbConnectionCtrl.Visible = false;
					tablesPage.Visible = true;
					buttonBack.Enabled = true;
					buttonNext.Text = Consts.FinishButtonCaption;
				}
				// Returning here keeps one click from both reading the tables and importing them.
				return;
			}
			// Finish with nothing chosen warns and leaves the dialog open on the tables page.
			if (listSelected.Items.Count == 0)
			{
				MessageBox.Show(Consts.NoTablesToImportMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			Import();
			// Set only after Import returns, so an exception from Import leaves the dialog open.
			DialogResult = DialogResult.OK;
		}

		private void buttonBack_Click(object sender, EventArgs e)
		{
			tablesPage.Visible = false;
			dbConnectionCtrl.Visible = true;
			buttonBack.Enabled = false;
			buttonNext.Text = Consts.NextButtonCaption;
		}

		/// <summary>
		/// Opens the importer on the chosen connection and lists the tables it found. Custom
		/// connections have no catalog reader, and a failure keeps the first page.
		/// </summary>
		private bool ReadTables()
		{
			_importer = dbConnectionCtrl.OpenImporter(Consts.ImportCustomNotSupportedMessage);
			if (_importer == null)
				return false;
			FillTables();
			if (listAvailable.Items.Count == 0)
			{
				MessageBox.Show(Consts.NoTablesMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Lists the tables the importer read; each item's Tag is the table's name in the
		/// importer's data set.
		/// </summary>
		internal void FillTables()
		{
			listAvailable.Items.Clear();
			// The chosen list is emptied too, since its items belong to the previous importer's
			// tables.
			listSelected.Items.Clear();
			foreach (string name in _importer.Tables)
				listAvailable.Items.Add(name).Tag = name;
		}

		/// <summary>
		/// Imports the chosen tables, after offering to clear the schema first; the clear keeps
		/// the connections, the import's among them.
		/// </summary>
		private void Import()
		{
			Schema schema = MainForm.ActiveSchema;
			// Answering No imports the tables next to the existing ones.
			if (schema.Tables.Count > 0 &&
				MessageBox.Show(Consts.ClearSchemaBeforeImportPrompt, Consts.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// Removing index 0 until the collection is empty avoids changing a collection
				// while enumerating it. Data set definitions and relations go before the tables.
				while (schema.DataSetDefs.Count > 0)
					schema.DataSetDefs.Remove(schema.DataSetDefs[0]);
				while (schema.Relations.Count > 0)
					schema.Relations.Remove(schema.Relations[0]);
				while (schema.Tables.Count > 0)
					schema.Tables.Remove(schema.Tables[0]);
			}

			// Rebuilt from the right-hand list, whose Tags hold the importer's table names.
			_importer.SelectedTables.Clear();
			foreach (ListViewItem item in listSelected.Items)
				_importer.SelectedTables.Add((string)item.Tag);

			// The new tables and relations are not each opened in a designer.
			MainForm.SchemaController.DesignersSuppressed = true;
			// The finally block turns designers back on even when the import throws. Otherwise
			// every later table or relation would stay without a designer.
			try
			{
				_importer.Import(checkRelations.Checked);
			}
			finally
			{
				MainForm.SchemaController.DesignersSuppressed = false;
			}
			// The views are refreshed once, after the whole import, rather than per object.
			MainForm.SchemaController.RefreshAllTables();
			MainForm.SchemaController.RefreshRelationsTree();
			MainForm.SchemaController.RefreshEntityDesigners();
			MainForm.SchemaController.SetStatusText(true);
		}
		#endregion

		#region Table lists
		private void buttonAdd_Click(object sender, EventArgs e)
		{
			ComCtrlServices.MoveSelectedItems(listAvailable, listSelected);
		}

		private void buttonAddAll_Click(object sender, EventArgs e)
		{
			ComCtrlServices.MoveAllItems(listAvailable, listSelected);
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			ComCtrlServices.MoveSelectedItems(listSelected, listAvailable);
		}

		private void buttonRemoveAll_Click(object sender, EventArgs e)
		{
			ComCtrlServices.MoveAllItems(listSelected, listAvailable);
		}
		#endregion
	}
}
