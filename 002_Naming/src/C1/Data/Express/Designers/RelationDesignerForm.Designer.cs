namespace C1.Data.Express.Designers
{
	partial class RelationDesignerForm
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.relationsListView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.relationContextMenu = new System.Windows.Forms.ContextMenu();
			this.RenameMenuItem = new System.Windows.Forms.MenuItem();
			this.ReverseMenuItem = new System.Windows.Forms.MenuItem();
			this.addRelationButton = new System.Windows.Forms.Button();
			this.deleteRelationButton = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.relationNameTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.parentTableComboBox = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.parentTableNameComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.childTableComboBox = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.childTableNameComboBox = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.joinsListBox = new System.Windows.Forms.ListBox();
			this.addJoinButton = new System.Windows.Forms.Button();
			this.editJoinButton = new System.Windows.Forms.Button();
			this.removeJoinButton = new System.Windows.Forms.Button();
			this.enforceConstraintsCheckBox = new System.Windows.Forms.CheckBox();
			this.masterDetailCheckBox = new System.Windows.Forms.CheckBox();
			this.passBackCheckBox = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.insertRuleComboBox = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.deleteRuleComboBox = new System.Windows.Forms.ComboBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Relations:";
			// 
			// relationsListView
			// 
			this.relationsListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.relationsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								this.columnHeader1});
			this.relationsListView.ContextMenu = this.relationContextMenu;
			this.relationsListView.FullRowSelect = true;
			this.relationsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.relationsListView.HideSelection = false;
			this.relationsListView.Location = new System.Drawing.Point(8, 26);
			this.relationsListView.MultiSelect = false;
			this.relationsListView.Name = "relationsListView";
			this.relationsListView.Size = new System.Drawing.Size(200, 296);
			this.relationsListView.SmallImageList = this.imageList;
			this.relationsListView.TabIndex = 1;
			this.relationsListView.View = System.Windows.Forms.View.Details;
			this.relationsListView.SelectedIndexChanged += new System.EventHandler(this.relationsListView_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Width = 180;
			// 
			// imageList
			// 
			// The repository has no image files: the image of a relation is a blank placeholder.
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.Images.Add(new System.Drawing.Bitmap(16, 16));
			// 
			// relationContextMenu
			// 
			// Nothing in the form handles the two items: only Popup is wired.
			this.relationContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.RenameMenuItem,
																								this.ReverseMenuItem});
			this.relationContextMenu.Popup += new System.EventHandler(this.ContextMenu_Popup);
			// 
			// RenameMenuItem
			// 
			this.RenameMenuItem.Index = 0;
			this.RenameMenuItem.Text = "Rename";
			// 
			// ReverseMenuItem
			// 
			this.ReverseMenuItem.Index = 1;
			this.ReverseMenuItem.Text = "Reverse";
			// 
			// addRelationButton
			// 
			this.addRelationButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.addRelationButton.Location = new System.Drawing.Point(8, 330);
			this.addRelationButton.Name = "addRelationButton";
			this.addRelationButton.Size = new System.Drawing.Size(96, 23);
			this.addRelationButton.TabIndex = 2;
			this.addRelationButton.Text = "Add";
			this.addRelationButton.Click += new System.EventHandler(this.addRelation_Click);
			// 
			// deleteRelationButton
			// 
			this.deleteRelationButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.deleteRelationButton.Location = new System.Drawing.Point(112, 330);
			this.deleteRelationButton.Name = "deleteRelationButton";
			this.deleteRelationButton.Size = new System.Drawing.Size(96, 23);
			this.deleteRelationButton.TabIndex = 3;
			this.deleteRelationButton.Text = "Remove";
			this.deleteRelationButton.Click += new System.EventHandler(this.deleteRelation_Click);
			// 
			// button2
			// 
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button2.Location = new System.Drawing.Point(8, 358);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 23);
			this.button2.TabIndex = 4;
			this.button2.Text = "Move up";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.button1.Location = new System.Drawing.Point(112, 358);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 23);
			this.button1.TabIndex = 5;
			this.button1.Text = "Move down";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(220, 10);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(96, 16);
			this.label9.TabIndex = 6;
			this.label9.Text = "Name:";
			// 
			// relationNameTextBox
			// 
			this.relationNameTextBox.Location = new System.Drawing.Point(320, 8);
			this.relationNameTextBox.Name = "relationNameTextBox";
			this.relationNameTextBox.Size = new System.Drawing.Size(232, 20);
			this.relationNameTextBox.TabIndex = 7;
			this.relationNameTextBox.Text = "";
			this.relationNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.relationNameTextBox_Validating);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(220, 38);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 8;
			this.label2.Text = "Parent:";
			// 
			// parentTableComboBox
			// 
			this.parentTableComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.parentTableComboBox.Location = new System.Drawing.Point(320, 36);
			this.parentTableComboBox.Name = "parentTableComboBox";
			this.parentTableComboBox.Size = new System.Drawing.Size(232, 21);
			this.parentTableComboBox.TabIndex = 9;
			this.parentTableComboBox.SelectedIndexChanged += new System.EventHandler(this.parentTableComboBox_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(232, 64);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(84, 16);
			this.label5.TabIndex = 10;
			this.label5.Text = "using fields of:";
			// 
			// parentTableNameComboBox
			// 
			this.parentTableNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.parentTableNameComboBox.Location = new System.Drawing.Point(320, 62);
			this.parentTableNameComboBox.Name = "parentTableNameComboBox";
			this.parentTableNameComboBox.Size = new System.Drawing.Size(232, 21);
			this.parentTableNameComboBox.TabIndex = 11;
			this.parentTableNameComboBox.SelectedIndexChanged += new System.EventHandler(this.parentTableName_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(220, 92);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 12;
			this.label3.Text = "Child:";
			// 
			// childTableComboBox
			// 
			this.childTableComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.childTableComboBox.Location = new System.Drawing.Point(320, 90);
			this.childTableComboBox.Name = "childTableComboBox";
			this.childTableComboBox.Size = new System.Drawing.Size(232, 21);
			this.childTableComboBox.TabIndex = 13;
			this.childTableComboBox.SelectedIndexChanged += new System.EventHandler(this.childTableComboBox_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(232, 118);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(84, 16);
			this.label6.TabIndex = 14;
			this.label6.Text = "using fields of:";
			// 
			// childTableNameComboBox
			// 
			this.childTableNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.childTableNameComboBox.Location = new System.Drawing.Point(320, 116);
			this.childTableNameComboBox.Name = "childTableNameComboBox";
			this.childTableNameComboBox.Size = new System.Drawing.Size(232, 21);
			this.childTableNameComboBox.TabIndex = 15;
			this.childTableNameComboBox.SelectedIndexChanged += new System.EventHandler(this.childTableName_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(220, 146);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(96, 16);
			this.label4.TabIndex = 16;
			this.label4.Text = "Joins:";
			// 
			// joinsListBox
			// 
			this.joinsListBox.IntegralHeight = false;
			this.joinsListBox.Location = new System.Drawing.Point(220, 164);
			this.joinsListBox.Name = "joinsListBox";
			this.joinsListBox.Size = new System.Drawing.Size(292, 96);
			this.joinsListBox.TabIndex = 17;
			this.joinsListBox.DoubleClick += new System.EventHandler(this.joinsListBox_DoubleClick);
			// 
			// addJoinButton
			// 
			this.addJoinButton.Location = new System.Drawing.Point(520, 164);
			this.addJoinButton.Name = "addJoinButton";
			this.addJoinButton.Size = new System.Drawing.Size(32, 23);
			this.addJoinButton.TabIndex = 18;
			this.addJoinButton.Text = "+";
			this.toolTip1.SetToolTip(this.addJoinButton, "Add join");
			this.addJoinButton.Click += new System.EventHandler(this.addJoinButton_Click);
			// 
			// editJoinButton
			// 
			this.editJoinButton.Location = new System.Drawing.Point(520, 192);
			this.editJoinButton.Name = "editJoinButton";
			this.editJoinButton.Size = new System.Drawing.Size(32, 23);
			this.editJoinButton.TabIndex = 19;
			this.editJoinButton.Text = "...";
			this.toolTip1.SetToolTip(this.editJoinButton, "Edit selected join");
			this.editJoinButton.Click += new System.EventHandler(this.editJoin_Click);
			// 
			// removeJoinButton
			// 
			this.removeJoinButton.Location = new System.Drawing.Point(520, 220);
			this.removeJoinButton.Name = "removeJoinButton";
			this.removeJoinButton.Size = new System.Drawing.Size(32, 23);
			this.removeJoinButton.TabIndex = 20;
			this.removeJoinButton.Text = "-";
			this.toolTip1.SetToolTip(this.removeJoinButton, "Remove selected join");
			this.removeJoinButton.Click += new System.EventHandler(this.removeJoin_Click);
			// 
			// enforceConstraintsCheckBox
			// 
			this.enforceConstraintsCheckBox.Location = new System.Drawing.Point(220, 268);
			this.enforceConstraintsCheckBox.Name = "enforceConstraintsCheckBox";
			this.enforceConstraintsCheckBox.Size = new System.Drawing.Size(160, 20);
			this.enforceConstraintsCheckBox.TabIndex = 21;
			this.enforceConstraintsCheckBox.Text = "Enforce constraints";
			this.enforceConstraintsCheckBox.CheckedChanged += new System.EventHandler(this.enforceConstraintsCheckBox_CheckedChanged);
			// 
			// masterDetailCheckBox
			// 
			this.masterDetailCheckBox.Location = new System.Drawing.Point(392, 268);
			this.masterDetailCheckBox.Name = "masterDetailCheckBox";
			this.masterDetailCheckBox.Size = new System.Drawing.Size(160, 20);
			this.masterDetailCheckBox.TabIndex = 22;
			this.masterDetailCheckBox.Text = "Master-detail";
			this.masterDetailCheckBox.CheckedChanged += new System.EventHandler(this.masterDetailCheckBox_CheckedChanged);
			// 
			// passBackCheckBox
			// 
			this.passBackCheckBox.Location = new System.Drawing.Point(220, 290);
			this.passBackCheckBox.Name = "passBackCheckBox";
			this.passBackCheckBox.Size = new System.Drawing.Size(160, 20);
			this.passBackCheckBox.TabIndex = 23;
			this.passBackCheckBox.Text = "GetRowsEvent";
			this.passBackCheckBox.CheckedChanged += new System.EventHandler(this.passBackCheckBox_CheckedChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(220, 320);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(96, 16);
			this.label7.TabIndex = 24;
			this.label7.Text = "Update rule:";
			// 
			// insertRuleComboBox
			// 
			// The items are the names of ReferentialIntegrityRuleEnum in the order of its values:
			// the index is the value.
			this.insertRuleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.insertRuleComboBox.Items.AddRange(new object[] {
																	"Cascade",
																	"None",
																	"SetDefault",
																	"SetNull"});
			this.insertRuleComboBox.Location = new System.Drawing.Point(320, 318);
			this.insertRuleComboBox.Name = "insertRuleComboBox";
			this.insertRuleComboBox.Size = new System.Drawing.Size(232, 21);
			this.insertRuleComboBox.TabIndex = 25;
			this.insertRuleComboBox.SelectedIndexChanged += new System.EventHandler(this.insertRuleComboBox_SelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(220, 346);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(96, 16);
			this.label8.TabIndex = 26;
			this.label8.Text = "Delete rule:";
			// 
			// deleteRuleComboBox
			// 
			this.deleteRuleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.deleteRuleComboBox.Items.AddRange(new object[] {
																	"Cascade",
																	"None",
																	"SetDefault",
																	"SetNull"});
			this.deleteRuleComboBox.Location = new System.Drawing.Point(320, 344);
			this.deleteRuleComboBox.Name = "deleteRuleComboBox";
			this.deleteRuleComboBox.Size = new System.Drawing.Size(232, 21);
			this.deleteRuleComboBox.TabIndex = 27;
			this.deleteRuleComboBox.SelectedIndexChanged += new System.EventHandler(this.deleteRuleComboBox_SelectedIndexChanged);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(396, 376);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 28;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(477, 376);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 29;
			this.cancelButton.Text = "Cancel";
			// 
			// RelationDesignerForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(560, 407);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cancelButton,
																		  this.okButton,
																		  this.deleteRuleComboBox,
																		  this.label8,
																		  this.insertRuleComboBox,
																		  this.label7,
																		  this.passBackCheckBox,
																		  this.masterDetailCheckBox,
																		  this.enforceConstraintsCheckBox,
																		  this.removeJoinButton,
																		  this.editJoinButton,
																		  this.addJoinButton,
																		  this.joinsListBox,
																		  this.label4,
																		  this.childTableNameComboBox,
																		  this.label6,
																		  this.childTableComboBox,
																		  this.label3,
																		  this.parentTableNameComboBox,
																		  this.label5,
																		  this.parentTableComboBox,
																		  this.label2,
																		  this.relationNameTextBox,
																		  this.label9,
																		  this.button1,
																		  this.button2,
																		  this.deleteRelationButton,
																		  this.addRelationButton,
																		  this.relationsListView,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RelationDesignerForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Relations";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
