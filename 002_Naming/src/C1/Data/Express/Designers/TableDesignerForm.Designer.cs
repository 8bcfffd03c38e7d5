namespace C1.Data.Express.Designers
{
	partial class TableDesignerForm
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.splitArea = new System.Windows.Forms.Label();
			this.ilSplitArea = new System.Windows.Forms.ImageList(this.components);
			this.tvTables = new System.Windows.Forms.TreeView();
			this.ImageListMain = new System.Windows.Forms.ImageList(this.components);
			this.newTableContextMenu = new System.Windows.Forms.ContextMenu();
			this.mnuAddDataViews = new System.Windows.Forms.MenuItem();
			this.mnuAddAsParent = new System.Windows.Forms.MenuItem();
			this.mnuAddAsChild = new System.Windows.Forms.MenuItem();
			this.mnuMeAddJoin = new System.Windows.Forms.MenuItem();
			this.deleteTableToolStripMenuItem1 = new System.Windows.Forms.MenuItem();
			this.btnAddTable = new System.Windows.Forms.Button();
			this.btnDeleteTable = new System.Windows.Forms.Button();
			this.chkUpdateable = new System.Windows.Forms.CheckBox();
			this.chkEnforceConstraints = new System.Windows.Forms.CheckBox();
			this.grbJoins = new System.Windows.Forms.Label();
			this.lstJoins = new System.Windows.Forms.ListBox();
			this.btnAddJoin = new System.Windows.Forms.Button();
			this.btnEditJoin = new System.Windows.Forms.Button();
			this.btnDeleteJoin = new System.Windows.Forms.Button();
			this.MeBtOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// splitArea
			// 
			this.splitArea.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.splitArea.ImageIndex = 0;
			this.splitArea.ImageList = this.ilSplitArea;
			this.splitArea.Location = new System.Drawing.Point(8, 8);
			this.splitArea.Name = "splitArea";
			this.splitArea.Size = new System.Drawing.Size(240, 16);
			this.splitArea.TabIndex = 0;
			this.splitArea.Text = "Table structure:";
			// 
			// ilSplitArea
			// 
			// The repository has no image files: the images are blank placeholders.
			this.ilSplitArea.ImageSize = new System.Drawing.Size(16, 16);
			this.ilSplitArea.Images.Add(new System.Drawing.Bitmap(16, 16));
			// 
			// tvTables
			// 
			this.tvTables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.tvTables.ContextMenu = this.newTableContextMenu;
			this.tvTables.HideSelection = false;
			this.tvTables.ImageList = this.ImageListMain;
			this.tvTables.Location = new System.Drawing.Point(8, 26);
			this.tvTables.Name = "tvTables";
			this.tvTables.Size = new System.Drawing.Size(240, 296);
			this.tvTables.TabIndex = 1;
			this.tvTables.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvTables_AfterSelect);
			this.tvTables.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvTables_BeforeExpand);
			// 
			// ImageListMain
			// 
			// Image 0 marks a table on the parent side of its relation, image 1 one on the child
			// side; both are blank placeholders.
			this.ImageListMain.ImageSize = new System.Drawing.Size(16, 16);
			this.ImageListMain.Images.Add(new System.Drawing.Bitmap(16, 16));
			this.ImageListMain.Images.Add(new System.Drawing.Bitmap(16, 16));
			// 
			// newTableContextMenu
			// 
			this.newTableContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.mnuAddDataViews,
																								this.mnuAddAsParent,
																								this.mnuAddAsChild,
																								this.mnuMeAddJoin,
																								this.deleteTableToolStripMenuItem1});
			this.newTableContextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
			// 
			// mnuAddDataViews
			// 
			this.mnuAddDataViews.Index = 0;
			this.mnuAddDataViews.Text = "Insert top-level table";
			// 
			// mnuAddAsParent
			// 
			this.mnuAddAsParent.Index = 1;
			this.mnuAddAsParent.Text = "Add child table with one-to-many (1->M) relation";
			// 
			// mnuAddAsChild
			// 
			this.mnuAddAsChild.Index = 2;
			this.mnuAddAsChild.Text = "Add child table with many-to-one (M->1) relation";
			// 
			// mnuMeAddJoin
			// 
			this.mnuMeAddJoin.Index = 3;
			this.mnuMeAddJoin.Text = "Add join";
			this.mnuMeAddJoin.Click += new System.EventHandler(this.mnuMeAddJoin_Click);
			// 
			// deleteTableToolStripMenuItem1
			// 
			this.deleteTableToolStripMenuItem1.Index = 4;
			this.deleteTableToolStripMenuItem1.Text = "Delete table";
			this.deleteTableToolStripMenuItem1.Click += new System.EventHandler(this.btnDeleteTable_Click);
			// 
			// btnAddTable
			// 
			this.btnAddTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnAddTable.Location = new System.Drawing.Point(8, 330);
			this.btnAddTable.Name = "btnAddTable";
			this.btnAddTable.Size = new System.Drawing.Size(90, 23);
			this.btnAddTable.TabIndex = 2;
			this.btnAddTable.Text = "Add table";
			this.btnAddTable.Click += new System.EventHandler(this.btnAddTable_Click);
			// 
			// btnDeleteTable
			// 
			this.btnDeleteTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnDeleteTable.Location = new System.Drawing.Point(104, 330);
			this.btnDeleteTable.Name = "btnDeleteTable";
			this.btnDeleteTable.Size = new System.Drawing.Size(90, 23);
			this.btnDeleteTable.TabIndex = 3;
			this.btnDeleteTable.Text = "Delete table";
			this.ToolTip1.SetToolTip(this.btnDeleteTable, "Remove selected table");
			this.btnDeleteTable.Click += new System.EventHandler(this.btnDeleteTable_Click);
			// 
			// chkUpdateable
			// 
			this.chkUpdateable.Location = new System.Drawing.Point(256, 26);
			this.chkUpdateable.Name = "chkUpdateable";
			this.chkUpdateable.Size = new System.Drawing.Size(256, 20);
			this.chkUpdateable.TabIndex = 4;
			this.chkUpdateable.Text = "Selected table is &read only";
			this.chkUpdateable.CheckedChanged += new System.EventHandler(this.chkUpdateable_CheckedChanged);
			// 
			// chkEnforceConstraints
			// 
			this.chkEnforceConstraints.Location = new System.Drawing.Point(256, 50);
			this.chkEnforceConstraints.Name = "chkEnforceConstraints";
			this.chkEnforceConstraints.Size = new System.Drawing.Size(256, 20);
			this.chkEnforceConstraints.TabIndex = 5;
			this.chkEnforceConstraints.Text = "En&force constraints for joins";
			this.chkEnforceConstraints.CheckedChanged += new System.EventHandler(this.chkEnforceConstraints_CheckedChanged);
			// 
			// grbJoins
			// 
			this.grbJoins.Location = new System.Drawing.Point(256, 80);
			this.grbJoins.Name = "grbJoins";
			this.grbJoins.Size = new System.Drawing.Size(256, 30);
			this.grbJoins.TabIndex = 6;
			this.grbJoins.Text = "Selected table is connected with parent using the following joins:";
			// 
			// lstJoins
			// 
			this.lstJoins.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstJoins.IntegralHeight = false;
			this.lstJoins.Location = new System.Drawing.Point(256, 112);
			this.lstJoins.Name = "lstJoins";
			this.lstJoins.Size = new System.Drawing.Size(216, 210);
			this.lstJoins.TabIndex = 7;
			this.lstJoins.DoubleClick += new System.EventHandler(this.lstJoins_DoubleClick);
			// 
			// btnAddJoin
			// 
			this.btnAddJoin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAddJoin.Location = new System.Drawing.Point(480, 112);
			this.btnAddJoin.Name = "btnAddJoin";
			this.btnAddJoin.Size = new System.Drawing.Size(32, 23);
			this.btnAddJoin.TabIndex = 8;
			this.btnAddJoin.Text = "+";
			this.ToolTip1.SetToolTip(this.btnAddJoin, "Add join");
			this.btnAddJoin.Click += new System.EventHandler(this.mnuMeAddJoin_Click);
			// 
			// btnEditJoin
			// 
			this.btnEditJoin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEditJoin.Location = new System.Drawing.Point(480, 140);
			this.btnEditJoin.Name = "btnEditJoin";
			this.btnEditJoin.Size = new System.Drawing.Size(32, 23);
			this.btnEditJoin.TabIndex = 9;
			this.btnEditJoin.Text = "...";
			this.ToolTip1.SetToolTip(this.btnEditJoin, "Edit selected join");
			this.btnEditJoin.Click += new System.EventHandler(this.btnEditJoin_Click);
			// 
			// btnDeleteJoin
			// 
			this.btnDeleteJoin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteJoin.Location = new System.Drawing.Point(480, 168);
			this.btnDeleteJoin.Name = "btnDeleteJoin";
			this.btnDeleteJoin.Size = new System.Drawing.Size(32, 23);
			this.btnDeleteJoin.TabIndex = 10;
			this.btnDeleteJoin.Text = "-";
			this.ToolTip1.SetToolTip(this.btnDeleteJoin, "Remove selected join");
			this.btnDeleteJoin.Click += new System.EventHandler(this.btnDeleteJoin_Click);
			// 
			// MeBtOK
			// 
			this.MeBtOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.MeBtOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.MeBtOK.Location = new System.Drawing.Point(356, 366);
			this.MeBtOK.Name = "MeBtOK";
			this.MeBtOK.TabIndex = 11;
			this.MeBtOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(437, 366);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "Cancel";
			// 
			// TableDesignerForm
			// 
			this.AcceptButton = this.MeBtOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(520, 397);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.MeBtOK,
																		  this.btnDeleteJoin,
																		  this.btnEditJoin,
																		  this.btnAddJoin,
																		  this.lstJoins,
																		  this.grbJoins,
																		  this.chkEnforceConstraints,
																		  this.chkUpdateable,
																		  this.btnDeleteTable,
																		  this.btnAddTable,
																		  this.tvTables,
																		  this.splitArea});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TableDesignerForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Composite Table Editor";
			// TableDesignerForm_Closed is left unwired: it clears the views and relations of the
			// composite table whatever the dialog result, which after OK would throw away the
			// table just designed (Cancel puts the saved schema back anyway).
			this.Closing += new System.ComponentModel.CancelEventHandler(this.TableDesignerForm_Closing);
			this.Activated += new System.EventHandler(this.TableDesignerForm_Activated);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
