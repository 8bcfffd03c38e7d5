using System;
using System.Collections.Specialized;
using System.Windows.Forms;

using C1.Data.Designer.Common;

namespace C1.Data.Design.ConversionWizard
{
	/// <summary>
	/// The page of the conversion wizard that chooses the tables of the data set (or of the
	/// database) that become schema tables, with relations made from the foreign keys when asked.
	/// </summary>
	internal class DBImportTablesCtrl : System.Windows.Forms.UserControl
	{
		#region Fields
		private System.Windows.Forms.Label labelAvailable;
		internal System.Windows.Forms.ListView listAvailable;
		private System.Windows.Forms.Label labelSelected;
		internal System.Windows.Forms.ListView listSelected;
		internal System.Windows.Forms.Button buttonAdd;
		internal System.Windows.Forms.Button buttonAddAll;
		internal System.Windows.Forms.Button buttonRemove;
		internal System.Windows.Forms.Button buttonRemoveAll;
		internal System.Windows.Forms.CheckBox checkRelations;
		#endregion

		public DBImportTablesCtrl()
		{
			InitializeComponent();

			// Localization runs after InitializeComponent, since the controls it translates must
			// already exist.
			C1.Util.Localization.Localizer.Localize(this, null);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelAvailable = new System.Windows.Forms.Label();
			this.listAvailable = new System.Windows.Forms.ListView();
			this.labelSelected = new System.Windows.Forms.Label();
			this.listSelected = new System.Windows.Forms.ListView();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonAddAll = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonRemoveAll = new System.Windows.Forms.Button();
			this.checkRelations = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// labelAvailable
			// 
			this.labelAvailable.Location = new System.Drawing.Point(8, 4);
			this.labelAvailable.Name = "labelAvailable";
			this.labelAvailable.Size = new System.Drawing.Size(200, 16);
			this.labelAvailable.TabIndex = 0;
			this.labelAvailable.Text = "Available tables:";
			// 
			// listAvailable
			// 
			this.listAvailable.HideSelection = false;
			this.listAvailable.Location = new System.Drawing.Point(8, 22);
			this.listAvailable.Name = "listAvailable";
			this.listAvailable.Size = new System.Drawing.Size(200, 216);
			this.listAvailable.TabIndex = 1;
			this.listAvailable.View = System.Windows.Forms.View.List;
			// 
			// labelSelected
			// 
			this.labelSelected.Location = new System.Drawing.Point(272, 4);
			this.labelSelected.Name = "labelSelected";
			this.labelSelected.Size = new System.Drawing.Size(200, 16);
			this.labelSelected.TabIndex = 2;
			this.labelSelected.Text = "Create schema tables:";
			// 
			// listSelected
			// 
			this.listSelected.HideSelection = false;
			this.listSelected.Location = new System.Drawing.Point(272, 22);
			this.listSelected.Name = "listSelected";
			this.listSelected.Size = new System.Drawing.Size(200, 216);
			this.listSelected.TabIndex = 7;
			this.listSelected.View = System.Windows.Forms.View.List;
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(220, 48);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(40, 23);
			this.buttonAdd.TabIndex = 3;
			this.buttonAdd.Text = ">";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonAddAll
			// 
			this.buttonAddAll.Location = new System.Drawing.Point(220, 80);
			this.buttonAddAll.Name = "buttonAddAll";
			this.buttonAddAll.Size = new System.Drawing.Size(40, 23);
			this.buttonAddAll.TabIndex = 4;
			this.buttonAddAll.Text = ">>";
			this.buttonAddAll.Click += new System.EventHandler(this.buttonAddAll_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Location = new System.Drawing.Point(220, 128);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(40, 23);
			this.buttonRemove.TabIndex = 5;
			this.buttonRemove.Text = "<";
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// buttonRemoveAll
			// 
			this.buttonRemoveAll.Location = new System.Drawing.Point(220, 160);
			this.buttonRemoveAll.Name = "buttonRemoveAll";
			this.buttonRemoveAll.Size = new System.Drawing.Size(40, 23);
			this.buttonRemoveAll.TabIndex = 6;
			this.buttonRemoveAll.Text = "<<";
			this.buttonRemoveAll.Click += new System.EventHandler(this.buttonRemoveAll_Click);
			// 
			// checkRelations
			// 
			this.checkRelations.Checked = true;
			this.checkRelations.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkRelations.Location = new System.Drawing.Point(8, 248);
			this.checkRelations.Name = "checkRelations";
			this.checkRelations.Size = new System.Drawing.Size(464, 20);
			this.checkRelations.TabIndex = 8;
			this.checkRelations.Text = "Create relations from foreign key information";
			// 
			// DBImportTablesCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelAvailable,
																		  this.listAvailable,
																		  this.labelSelected,
																		  this.listSelected,
																		  this.buttonAdd,
																		  this.buttonAddAll,
																		  this.buttonRemove,
																		  this.buttonRemoveAll,
																		  this.checkRelations});
			this.Name = "DBImportTablesCtrl";
			this.Size = new System.Drawing.Size(480, 280);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Lists the tables the importer read, none chosen yet.
		/// </summary>
		internal void Fill(StringCollection tables)
		{
			// Both lists are emptied first, so a repeated Fill starts over with nothing chosen
			// instead of adding to what a previous call listed.
			listAvailable.Items.Clear();
			listSelected.Items.Clear();
			// Each name is added as given: a name that occurs twice in the collection is listed
			// twice.
			foreach (string name in tables)
				listAvailable.Items.Add(name);
		}

		#region Table lists
		private void buttonAdd_Click(object sender, EventArgs e)
		{
			// Add and Remove make the same calls with the lists swapped, so a table can always
			// move back.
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
