/*
 * Shows BDP connection strings in a tree grouped under provider nodes, lets the user add, remove,
 * rename and test them, and edits the selected one in a property grid. The field thisConnStr
 * carries the current connection string throughout. The caller sets it through ConnectionString
 * before showing the form, and Form1_Load uses it to preselect a matching node or create one.
 * Selection and grid edits then overwrite it, and the caller reads it back after OK. Provider
 * nodes have a null Tag, while connection nodes hold their connection-string object in Tag.
 * Storage goes through BdpServices, and connections are saved on close only when the checkbox is
 * ticked.
 */
using System;

using App.Data;
using C1.Util.Localization;

namespace C1.Data.Design
{
	/// <summary>
	/// Dialog for managing and testing BDP connections.
	/// </summary>
	public class BdpConnectionEditorForm: System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        internal System.Windows.Forms.PropertyGrid SettingsGrid;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TreeView treeConnections;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.CheckBox checkSave;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.ToolBarButton toolBarButtonNew;
        private System.Windows.Forms.ToolBarButton toolBarButtonDelete;
        private System.Windows.Forms.ToolBarButton toolBarButtonTest;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep;
        /// <summary>
        /// Current connection string. While it is empty, OK keeps the form open and a double-click
        /// does nothing.
        /// </summary>
        private string thisConnStr = "";

		public BdpConnectionEditorForm()
		{
            // Localization runs after InitializeComponent so the controls and components it works
            // on already exist.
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
				// components is created in InitializeComponent, and imageList1 was created with it
				// as its container, so disposing it also disposes the image list.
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BdpConnectionEditorForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.SettingsGrid = new System.Windows.Forms.PropertyGrid();
            this.label1 = new System.Windows.Forms.Label();
            this.treeConnections = new System.Windows.Forms.TreeView();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButtonNew = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonDelete = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonTest = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.checkSave = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(296, 336);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 6;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.ButtonOk_OnClick);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(376, 336);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Location = new System.Drawing.Point(8, 320);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(448, 8);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // SettingsGrid
            // 
            this.SettingsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.SettingsGrid.CommandsVisibleIfAvailable = true;
            this.SettingsGrid.HelpVisible = false;
            this.SettingsGrid.LargeButtons = false;
            this.SettingsGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.SettingsGrid.Location = new System.Drawing.Point(168, 40);
            this.SettingsGrid.Name = "propertyGrid1";
            this.SettingsGrid.Size = new System.Drawing.Size(288, 272);
            this.SettingsGrid.TabIndex = 3;
            this.SettingsGrid.Text = "propertyGrid1";
            this.SettingsGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.SettingsGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            this.SettingsGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.PropertyGrid_OnPropertyValueChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(168, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(232, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Connection &Settings:";
            // 
            // treeConnections
            // 
            this.treeConnections.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Bottom));
            this.treeConnections.ContextMenu = this.contextMenu1;
            this.treeConnections.HideSelection = false;
            this.treeConnections.ImageIndex = -1;
            this.treeConnections.LabelEdit = true;
            this.treeConnections.Location = new System.Drawing.Point(8, 40);
            this.treeConnections.Name = "treeConnections";
            this.treeConnections.SelectedImageIndex = -1;
            this.treeConnections.Size = new System.Drawing.Size(152, 272);
            this.treeConnections.TabIndex = 0;
            this.treeConnections.DoubleClick += new System.EventHandler(this.TreeConnections_DoubleClick);
            this.treeConnections.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeConnections_AfterSelect);
            this.treeConnections.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.TreeConnections_OnAfterLabelEdit);
            this.treeConnections.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.TreeConnections_OnBeforeLabelEdit);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                          this.menuItem1,
                                                                                          this.menuItem2,
                                                                                          this.menuItem3});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.Text = "Add";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "Remove";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "Rename";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // toolBar1
            // 
            this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                        this.toolBarButtonNew,
                                                                                        this.toolBarButtonDelete,
                                                                                        this.toolBarButtonSep,
                                                                                        this.toolBarButtonTest});
            this.toolBar1.ButtonSize = new System.Drawing.Size(23, 23);
            this.toolBar1.Divider = false;
            this.toolBar1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Location = new System.Drawing.Point(8, 8);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(100, 23);
            this.toolBar1.TabIndex = 1;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_OnButtonClick);
            // 
            // toolBarButtonNew
            // 
            this.toolBarButtonNew.ImageIndex = 0;
            this.toolBarButtonNew.ToolTipText = "New connection";
            // 
            // toolBarButtonDelete
            // 
            this.toolBarButtonDelete.ImageIndex = 1;
            this.toolBarButtonDelete.ToolTipText = "Remove connection";
            // 
            // toolBarButtonSep
            // 
            this.toolBarButtonSep.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonTest
            // 
            this.toolBarButtonTest.ImageIndex = 2;
            this.toolBarButtonTest.ToolTipText = "Test connection";
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // checkSave
            // 
            this.checkSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkSave.Location = new System.Drawing.Point(8, 336);
            this.checkSave.Name = "checkSave";
            this.checkSave.Size = new System.Drawing.Size(272, 24);
            this.checkSave.TabIndex = 5;
            this.checkSave.Text = "Save as default BDP connections on exit";
            // 
            // BdpConnectionEditorForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(464, 366);
            this.Controls.Add(this.checkSave);
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.treeConnections);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.SettingsGrid);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BdpConnectionEditorForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BDP Connections Editor";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }
		#endregion

        /* *
         * Tests the selected BDP connection
         */
        private void TestConnection()
        {
            // Root nodes are providers (or the fallback user-defined node), so only a selected
            // connection node is tested.
            System.Windows.Forms.TreeNode tn = treeConnections.SelectedNode;
            if(tn == null || tn.Parent == null)
                return;

            // Create a connection and open
            C1.Data.SchemaObjects.C1BorlandDPConnection conn = new C1.Data.SchemaObjects.C1BorlandDPConnection();
            // The test uses thisConnStr rather than the node's Tag. AfterSelect and the grid's
            // change handler keep it equal to the selected object's ConnectionString property.
            conn.ConnectionString = thisConnStr;
            bool ok = true;
            try
            {
                conn.Open();
            }
            catch(Exception e)
            {
                ok = false;
                System.Windows.Forms.MessageBox.Show(e.Message, ResourceStrings.BorlandProviderName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            finally
            {
                // Runs in finally but acts only when Open did not throw, so Close is called only
                // on an opened connection. The success message appears only after a real open; a
                // failure shows the exception text instead.
                if(ok)
                {
                    conn.Close();
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.ConnectionSuccessfulMessage, ResourceStrings.BorlandProviderName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
            }
        }

        /* *
         * Creates a new BDP connection under default selected provider node
         */
        private void NewConnection()
        {
            // Nothing is added when no node is selected.
            System.Windows.Forms.TreeNode tn = treeConnections.SelectedNode;
            if(tn == null)
                return;

            // Add a new connectionstring under the 'Provider' node
            string currentProvider = "MSSQL";
            System.Windows.Forms.TreeNode pn = tn;
            // A non-null Tag marks a connection node, so the new entry goes under its parent
            // provider. A tagged root node has no parent, so nothing is added for it. An untagged
            // node is itself a provider and its text names the provider. Every path that reaches
            // the add overwrites the initial "MSSQL" value.
            if(tn.Tag != null)
            {
                if(tn.Parent == null)
                    return;
                currentProvider = tn.Parent.Text;
                pn = tn.Parent;
            }
            else
                currentProvider = tn.Text;

            // Add a new connectionstring
            System.Collections.Hashtable connections = BdpServices.GetConnections("");

            // Determine a unique name
            string _name = "BdpConnection";
            // Builds a name not yet used as a key in the full connection table. For example, if
            // "BdpConnection" and "BdpConnection_1" exist, the first pass matches and tries "_1",
            // the next pass matches that and tries "_2", and the third pass finds no match and
            // keeps "BdpConnection_2".
            string nname = _name;
            bool found = true;
            int i = 0;
            while(found)
            {
                found = false;
                System.Collections.IDictionaryEnumerator xe = connections.GetEnumerator();
                while(xe.MoveNext())
                    if((string)xe.Key == nname)
                    {
                        found = true;
                        i++;
                        nname = _name + "_" + i.ToString();
                        // Leaving the inner loop restarts the scan from the first key, since the
                        // new candidate could equal a key already passed.
                        break;
                    }
            }

            // The same object goes into the node's Tag and into the grid, so grid edits change the
            // object the tree refers to.
            object connString = BdpServices.NewConnectionString(nname, currentProvider, true);
            System.Windows.Forms.TreeNode ctn = pn.Nodes.Add(nname);
            ctn.Tag = connString;
            ctn.ImageIndex = ctn.SelectedImageIndex = 4;
            // Selecting the node raises AfterSelect, which also updates the grid and thisConnStr
            // from the new object.
            treeConnections.SelectedNode = ctn;
            SettingsGrid.SelectedObject = connString;
        }

        /* *
         * Removes the currently selected connection
         */
        private void RemoveConnection()
        {
            System.Windows.Forms.TreeNode tn = treeConnections.SelectedNode;
            if(tn == null)
                return;

            // Root nodes cannot be removed, so provider nodes always stay.
            if(tn.Parent == null)
                return;

            BdpServices.RemoveConnectionString(tn.Tag);
            SettingsGrid.SelectedObject = null;
            // The parent is selected before the node is removed. Since it is a provider with a
            // null Tag, AfterSelect clears the grid and thisConnStr.
            treeConnections.SelectedNode = tn.Parent;
            tn.Remove();
        }

        /* *
         * Form load event
         */
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Adds one root node per provider (image 3) and one child per stored connection (image
            // 4), with the connection object as Tag. A child whose ConnectionString equals
            // thisConnStr is selected and its provider is expanded. If several match, the last one
            // stays selected.
            treeConnections.ImageList = imageList1;
            // Create a node for each provider and get the connections within each
            string[] providers = BdpServices.Providers;
            for(int i = 0; i < providers.Length; i++)
            {
                System.Windows.Forms.TreeNode tn = treeConnections.Nodes.Add(providers[i]);
                tn.ImageIndex = tn.SelectedImageIndex = 3;
                System.Collections.Hashtable connections = BdpServices.GetConnections(providers[i]);
                System.Collections.IDictionaryEnumerator xe = connections.GetEnumerator();
                while(xe.MoveNext())
                {
                    System.Windows.Forms.TreeNode ctn = tn.Nodes.Add((string)xe.Key);
                    ctn.Tag = xe.Value;      // The tag is the connection string itself
                    ctn.ImageIndex = ctn.SelectedImageIndex = 4;
                    if(thisConnStr == BdpServices.GetConnStrProperty(xe.Value, "ConnectionString"))
                    {
                        treeConnections.SelectedNode = ctn;
                        tn.Expand();
                    }
                }
            }
            // If a connection string is passed, but could not be found, create a node under the appropriate provider
            if(treeConnections.SelectedNode == null)
            {
                // No stored connection matched. thisConnStr is parsed into a temporary object only
                // to read its Provider, and the new node holds a separate object named after the
                // user-defined text, with thisConnStr copied in.
                System.Windows.Forms.TreeNode otn = null;

                // Create a temporary connection string for the current provider
                object os = BdpServices.NewConnectionString(thisConnStr, false);
                string provider = BdpServices.GetConnStrProperty(os, "Provider");
                // Index i in providers matches treeConnections.Nodes[i] because the root nodes
                // were added above in provider order, with no other roots.
                for(int i = 0; i < providers.Length; i++) {
                    if(providers[i] == provider) {
                        otn = treeConnections.Nodes[i].Nodes.Add(ResourceStrings.UserDefinedItemText);
                        object ns = BdpServices.NewConnectionString(otn.Text, provider, false);
                        BdpServices.SetConnStrProperty(ns, "ConnectionString", thisConnStr);
                        otn.Tag = ns;   // Tag of node is the connection string
                        otn.ImageIndex = otn.SelectedImageIndex = 4;
                        treeConnections.SelectedNode = otn;
                        otn.Expand();
                        break;
                    }
                }
                // Default
                if(otn == null && thisConnStr.Length > 0)
                {
                    // No provider root matched and a string was passed, so the temporary object
                    // itself goes into a root-level node. With an empty string, nothing is
                    // selected and the grid stays empty.
                    otn = treeConnections.Nodes.Add(ResourceStrings.UserDefinedItemText);
                    otn.Tag = os;
                    otn.ImageIndex = otn.SelectedImageIndex = 4;
                    treeConnections.SelectedNode = otn;
                }
            }
        }

        /* *
         * Property Change handler. Updates propertygrid's changes in treeview
         */
        private void PropertyGrid_OnPropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            // Every grid edit re-reads ConnectionString, so Test and OK see the edited value. A
            // change to Name is also copied to the selected node's text.
            if(SettingsGrid.SelectedObject != null)
                thisConnStr = BdpServices.GetConnStrProperty(SettingsGrid.SelectedObject, "ConnectionString");
            if(SettingsGrid.SelectedObject != null && e.ChangedItem.PropertyDescriptor.Name == "Name")
                treeConnections.SelectedNode.Text = BdpServices.GetConnStrProperty(SettingsGrid.SelectedObject, "Name");
        }

        private void TreeConnections_AfterSelect(object s, System.Windows.Forms.TreeViewEventArgs e)
        {
            if(e.Node != null)
            {
                // Selecting a provider node (null Tag) clears the grid and thisConnStr, which
                // blocks OK until a connection is selected.
                if(e.Node.Tag != null) {
                    SettingsGrid.SelectedObject = e.Node.Tag;
                    thisConnStr = BdpServices.GetConnStrProperty(SettingsGrid.SelectedObject, "ConnectionString");
                }
                else
                {
                    SettingsGrid.SelectedObject = null;
                    thisConnStr = "";
                }
            }
        }

        private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close, Cancel included, whenever the checkbox is ticked.
            if(checkSave.Checked)
                BdpServices.SaveConnections();
        }

        private void toolBar1_OnButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons are matched by reference; the separator matches none and does nothing.
            if(e.Button == toolBarButtonNew)
                NewConnection();
            else if(e.Button == toolBarButtonDelete)
                RemoveConnection();
            else if(e.Button == toolBarButtonTest)
                TestConnection();
        }

        private void TreeConnections_OnAfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
        {
            // A null label means the edit was cancelled. Otherwise the new label becomes the
            // object's Name, and the refresh makes the grid show it.
            if(e.Label == null)
                return;
            BdpServices.SetConnStrProperty(e.Node.Tag, "Name", e.Label);
            SettingsGrid.Refresh();
        }

        private void TreeConnections_OnBeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
        {
            // Provider roots and the user-defined node cannot be renamed in place.
            if(e.Node.Parent == null || e.Node.Text == ResourceStrings.UserDefinedItemText)
                e.CancelEdit = true;
        }

        private void ButtonOk_OnClick(object sender, System.EventArgs e)
        {
            // The button has already set the form's DialogResult to OK before this Click handler
            // runs. Resetting it to None keeps the dialog open while no connection string is
            // chosen.
            if(thisConnStr.Length == 0)
                this.DialogResult = System.Windows.Forms.DialogResult.None;
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            NewConnection();
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            RemoveConnection();
        }

        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            // Only non-root nodes can be renamed; BeginEdit still passes through
            // TreeConnections_OnBeforeLabelEdit, which also blocks the user-defined node.
            System.Windows.Forms.TreeNode tn = treeConnections.SelectedNode;
            if(tn == null || tn.Parent == null)
                return;
            tn.BeginEdit();
        }

        private void TreeConnections_DoubleClick(object sender, System.EventArgs e)
        {
            // Follows the same rule as OK, accepting only when a connection string is set.
            if(thisConnStr.Length != 0) {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }
        /// <summary>
        /// Set before showing the dialog to preselect a connection, and read after OK to get the
        /// chosen string.
        /// </summary>
        internal string ConnectionString
        {
            get { 
                return thisConnStr;
            }
            set { 
                thisConnStr = value;
            }
        }
    }
}
