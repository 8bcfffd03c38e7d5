/*
 * Hosts the tool-window list of the active schema's data connections as a flat tree, where each
 * node's Tag holds its Connection object. Commands from the toolbar, the context menu, the
 * keyboard and the mouse all act on the selected node, either directly or through the MainForm
 * schema controller and its clipboard. New connections get a unique name and open straight into
 * label editing. Rename, delete, move and sort change MainForm.ActiveSchema.Connections, and the
 * code relies on the tree's node order matching that collection's order. Move and sort rebuild the
 * tree from the collection afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Data.Common;

using App.Data;
using C1.Data.Designer;
using C1.Data.Designer.Common;
using C1.Data.SchemaObjects;
using C1.Util.Localization;

namespace C1.Data.Designer.Gui
{
    /// <summary>
    /// The base tool window supplies panel1, toolBar1, contextMenu1 and the shared menu items such
    /// as menuAdd, menuEdit and menuCut, and this class fills them in for connections.
    /// </summary>
    public class ConnectionsListCtrl : ToolWindowBaseCtrl
    {
        private System.Windows.Forms.TreeView listConnections;
        private System.Windows.Forms.ContextMenu menuConnectionTypes;
        private System.Windows.Forms.MenuItem menuOleConnection;
        private System.Windows.Forms.MenuItem menuOracleConnection;
        private System.Windows.Forms.MenuItem menuMSOracleConnection;
        private System.Windows.Forms.MenuItem menuSqlServerConnection;
        private System.Windows.Forms.MenuItem menuBorlandDPConnection;
        private System.Windows.Forms.MenuItem menuCustomConnection;
        private System.Windows.Forms.ToolBarButton tbbAdd;
        private System.Windows.Forms.ToolBarButton tbbRemove;
		private System.ComponentModel.Container components = null;
		#region Constructor

		/// <summary>
		/// InitializeComponent must run before Localizer.Localize and the menu setup below, because
		/// both touch the controls it creates.
		/// </summary>
		public ConnectionsListCtrl()
		{
			InitializeComponent();
            Localizer.Localize(this, components);

            // turn the control over
            this.ItemsControl = listConnections;
            // The controller is given this tree, and the tree the images, only when a main form
            // exists.
            if (MainForm.Current != null)
            {
                // The schema controller fills and rebuilds this tree itself, as
                // RefreshConnectionsTree does after a move or a sort, so it must get this exact
                // TreeView instance.
                MainForm.SchemaController.ConnectionsTree = this.listConnections;
                listConnections.ImageList = MainForm.Current.MainImages;
            }

            base.Text = Consts.ConnectionsCaption;

			// Connections are never cut, so the Cut item is hidden and disabled.
			menuCut.Visible = false;
			menuCut.Enabled = false;

			// The designer leaves these captions empty, so the provider names are filled in here
			// and must be set before the items are cloned below.
			menuMSOracleConnection.Text = DataObjectsResources.MsOracleProviderName;
			menuOleConnection.Text = DataObjectsResources.OleDbProviderName;
			menuOracleConnection.Text = DataObjectsResources.OracleProviderName;
			menuSqlServerConnection.Text = DataObjectsResources.SqlServerProviderName;
			menuBorlandDPConnection.Text = DataObjectsResources.BorlandProviderName;
			menuCustomConnection.Text = DataObjectsResources.CustomProviderName;

			// A MenuItem can belong to only one parent menu. The toolbar drop-down keeps the
			// originals, and the context menu's Add submenu gets clones.
			menuAdd.MenuItems.Add(menuMSOracleConnection.CloneMenu());
			menuAdd.MenuItems.Add(menuOleConnection.CloneMenu());
			menuAdd.MenuItems.Add(menuOracleConnection.CloneMenu());
			menuAdd.MenuItems.Add(menuSqlServerConnection.CloneMenu());
			menuAdd.MenuItems.Add(menuBorlandDPConnection.CloneMenu());
			menuAdd.MenuItems.Add(menuCustomConnection.CloneMenu());
		}

		#endregion		
        
        #region Clean Up
        /// <summary>
        /// Only the designer's components container is disposed here. The base class handles
        /// everything else.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// This layout is designer-generated. tbbAdd is a drop-down button whose arrow shows
        /// menuConnectionTypes, while a plain click on it is handled in toolBar1_ButtonClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.listConnections = new System.Windows.Forms.TreeView();
            this.menuConnectionTypes = new System.Windows.Forms.ContextMenu();
            this.menuMSOracleConnection = new System.Windows.Forms.MenuItem();
            this.menuOleConnection = new System.Windows.Forms.MenuItem();
            this.menuOracleConnection = new System.Windows.Forms.MenuItem();
            this.menuSqlServerConnection = new System.Windows.Forms.MenuItem();
            this.menuBorlandDPConnection = new System.Windows.Forms.MenuItem();
            this.menuCustomConnection = new System.Windows.Forms.MenuItem();
            this.tbbAdd = new System.Windows.Forms.ToolBarButton();
            this.tbbRemove = new System.Windows.Forms.ToolBarButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Size = new System.Drawing.Size(184, 24);
            // 
            // toolBar1
            // 
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                        this.tbbAdd,
                                                                                        this.tbbRemove});
            this.toolBar1.Size = new System.Drawing.Size(184, 23);
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // menuEdit
            // 
            this.menuEdit.Click += new System.EventHandler(this.EditConnection);
            // 
            // listConnections
            // 
            this.listConnections.ContextMenu = this.contextMenu1;
            this.listConnections.ImageIndex = -1;
            this.listConnections.LabelEdit = true;
            this.listConnections.Location = new System.Drawing.Point(16, 72);
            this.listConnections.Name = "listConnections";
            this.listConnections.SelectedImageIndex = -1;
            this.listConnections.ShowLines = false;
            this.listConnections.ShowPlusMinus = false;
            this.listConnections.ShowRootLines = false;
            this.listConnections.Size = new System.Drawing.Size(136, 176);
            this.listConnections.TabIndex = 1;
            this.listConnections.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listConnections_KeyDown);
            this.listConnections.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listConnections_KeyPress);
            this.listConnections.DoubleClick += new System.EventHandler(this.listConnections_DoubleClick);
            this.listConnections.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.listConnections_AfterLabelEdit);
            this.listConnections.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listConnections_MouseDown);
            // 
            // menuConnectionTypes
            // 
            this.menuConnectionTypes.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                                 this.menuBorlandDPConnection,
                                                                                                 this.menuCustomConnection,
                                                                                                 this.menuMSOracleConnection,
                                                                                                 this.menuOleConnection,
                                                                                                 this.menuOracleConnection,
                                                                                                 this.menuSqlServerConnection});
            // 
            // menuBorlandDPConnection
            // 
            this.menuBorlandDPConnection.Index = 0;
            this.menuBorlandDPConnection.Text = "";
            this.menuBorlandDPConnection.Click += new System.EventHandler(this.menuBorlandDPConnection_Click);
            // 
            // menuCustomConnection
            // 
            this.menuCustomConnection.Index = 1;
            this.menuCustomConnection.Text = "";
            this.menuCustomConnection.Click += new System.EventHandler(this.menuCustomConnection_Click);
            // 
            // menuMSOracleConnection
            // 
            this.menuMSOracleConnection.Index = 2;
            this.menuMSOracleConnection.Text = "";
            this.menuMSOracleConnection.Click += new System.EventHandler(this.menuMSOracleConnection_Click);
            // 
            // menuOleConnection
            // 
            this.menuOleConnection.DefaultItem = true;
            this.menuOleConnection.Index = 3;
            this.menuOleConnection.Text = "";
            this.menuOleConnection.Click += new System.EventHandler(this.menuOleDbConnection_Click);
            // 
            // menuOracleConnection
            // 
            this.menuOracleConnection.Index = 4;
            this.menuOracleConnection.Text = "";
            this.menuOracleConnection.Click += new System.EventHandler(this.menuOracleConnection_Click);
            // 
            // menuSqlServerConnection
            // 
            this.menuSqlServerConnection.Index = 5;
            this.menuSqlServerConnection.Text = "";
            this.menuSqlServerConnection.Click += new System.EventHandler(this.menuSqlServerConnection_Click);
            // 
            // tbbAdd
            // 
            this.tbbAdd.DropDownMenu = this.menuConnectionTypes;
            this.tbbAdd.ImageIndex = 25;
            this.tbbAdd.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.tbbAdd.ToolTipText = "Add";
            // 
            // tbbRemove
            // 
            this.tbbRemove.ImageIndex = 1;
            this.tbbRemove.ToolTipText = "Remove";
            // 
            // ConnectionsListCtrl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.panel1,
                                                                          this.listConnections});
            this.Name = "ConnectionsListCtrl";
            this.Size = new System.Drawing.Size(184, 296);
            this.VisibleChanged += new System.EventHandler(this.ConnectionsListCtrl_VisibleChanged);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region Function

        /// <summary>
        /// Any type not named in the switch, including OleDb, falls to the default and creates an
        /// OLE DB connection.
        /// </summary>
        private void CreateNewConnection(ConnectionTypeEnum type)
        {
            Connection connection = null;
            switch (type)
            {
                case ConnectionTypeEnum.SqlServer:
                    connection = new C1SqlServerConnection(MainForm.ActiveSchema);
                    break;
                case ConnectionTypeEnum.Oracle:
                    connection = new C1OracleConnection(MainForm.ActiveSchema);
                    break;
                case ConnectionTypeEnum.MSOracle:
                    connection = new C1MSOracleConnection(MainForm.ActiveSchema);
                    break;
                case ConnectionTypeEnum.BorlandDataProvider:
                    connection = new C1BorlandDPConnection(MainForm.ActiveSchema);
                    break;
                case ConnectionTypeEnum.Custom:
                    connection = new C1CustomConnection(MainForm.ActiveSchema);
                    break;
                default:
                    connection = new C1OleDbConnection(MainForm.ActiveSchema);
                    break;

            }
            // The name comes from the existing connections, so it does not collide with the name
            // of any connection already in the schema.
            string conName = Schema.GetUniqueName(MainForm.ActiveSchema.Connections, Consts.ConnectionCaption + "_", Consts.ConnectionCaption);

            connection.Name = conName;
            // A node is added only when no node already carries this connection object. The node
            // gets image index Consts.ErrorCode21.
            TreeNode node = ComCtrlServices.FindTreeNodeByTag(listConnections, connection);
            if(node == null)
            {
                node = listConnections.Nodes.Add(conName);
                node.Tag = connection;
                node.ImageIndex = Consts.ErrorCode21;
                node.SelectedImageIndex = Consts.ErrorCode21;
            }
            // The new node is selected and put into label editing at once, so the user types the
            // real name, and listConnections_AfterLabelEdit checks it.
            listConnections.SelectedNode = node;
            node.BeginEdit();
        }

        /// <summary>
        /// This handles the Edit menu item, Enter and double-click. It opens the designer for the
        /// selected node's Tag and does nothing when no node is selected.
        /// </summary>
        private void EditConnection(object sender, System.EventArgs e)
        {
            if(listConnections.SelectedNode != null)
            {
                MainForm.SchemaController.OpenDesigner(listConnections.SelectedNode.Tag);
            }
        }

        private void menuMSOracleConnection_Click(object sender, System.EventArgs e)
        {
            CreateNewConnection(ConnectionTypeEnum.MSOracle);
        }

        private void menuOleDbConnection_Click(object sender, System.EventArgs e)
        {
            CreateNewConnection(ConnectionTypeEnum.OleDb);
        }

        private void menuOracleConnection_Click(object sender, System.EventArgs e)
        {
            CreateNewConnection(ConnectionTypeEnum.Oracle);
        }

        private void menuSqlServerConnection_Click(object sender, System.EventArgs e)
        {
            CreateNewConnection(ConnectionTypeEnum.SqlServer);
        }

        private void menuBorlandDPConnection_Click(object sender, System.EventArgs e)
        {
            CreateNewConnection(ConnectionTypeEnum.BorlandDataProvider);
        }

        private void menuCustomConnection_Click(object sender, System.EventArgs e)
        {
            CreateNewConnection(ConnectionTypeEnum.Custom);
        }

        #endregion

        #region Overrides

		/// <summary>
		/// This runs from the Remove toolbar button, the Delete key and the base delete command. It
		/// does nothing while the node's label is being edited.
		/// </summary>
		protected override void OnDeleteClick()
		{
            if(listConnections.SelectedNode != null)
			{
                if(listConnections.SelectedNode.IsEditing)
                {
                    return;
                }
				// Query the user whether to delete the connection.

                Connection connection = (Connection) listConnections.SelectedNode.Tag;
				// A connection that is still in use gets a Yes/No prompt. An unused one gets the
				// standard deletion confirmation.
				bool isUsed = C1DataSchemaManager.IsObjectInUse(connection);
				bool result = true;

				if (isUsed)
				{
					result = MessageBox.Show(
						string.Format(CultureInfo.CurrentUICulture, Consts.DeleteConnectionPrompt, connection.Name),
						Consts.AppTitle,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question) == DialogResult.No ? false : true;
				}
				else
				{
					result = MainForm.ConfirmDeletion(
						string.Format(CultureInfo.CurrentUICulture, Consts.DeleteObjectPrompt,
                        Consts.ConnectionCaption, connection));
				}

				// The schema entry is removed by the node's position. This is correct only while
				// the tree order equals the collection order, for example node 2 removes
				// Connections[2].
				if (result)
				{
					// Delete the node
                    int selectedIndex = listConnections.SelectedNode.Index;

                    // Delete the connection in the schema
					MainForm.ActiveSchema.Connections.RemoveAt(selectedIndex);

					// The node is found again by its Tag rather than through SelectedNode, so the
					// right node is removed after the collection has changed.
					TreeNode node = ComCtrlServices.FindTreeNodeByTag(listConnections, connection);
					if(node != null)
						node.Remove();
	
					// Refresh the toolbar buttons and context menu states
					this.RefreshToolButtonStates();
				}
			}
		}

        /// <summary>
        /// The edit is rejected in three cases: a null label, which means the user made no change;
        /// an empty label; or a name that matches another connection's name, compared
        /// case-insensitively.
        /// </summary>
        private void listConnections_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
        {
            // Check if the value of treeView is null
            if(e.Label == null)
            {
                e.CancelEdit = true;
                return;
            }			

            //Check if the new text is empty
            if (e.Label.Length == 0)
            {
                MessageBox.Show(
                    Consts.GetMessageFormat(SchemaCodes.Code401),
                    Consts.AppTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                e.CancelEdit = true;
                return;
            }
			
            // Check if the name already exists in the collection
            for (int i = 0; i < MainForm.ActiveSchema.Connections.Count; i++)
            {
                // The entry whose object is this node's own Tag is skipped, so renaming "Conn1" to
                // "CONN1" is accepted.
                if(string.Compare(e.Label, MainForm.ActiveSchema.Connections[i].Name, true, CultureInfo.InvariantCulture) == 0 && MainForm.ActiveSchema.Connections[i] != e.Node.Tag)
                {
                    MessageBox.Show(
                        string.Format(CultureInfo.CurrentUICulture, Consts.RenameFailedMessage, Consts.GetObjectTypeName(e.Node.Tag), e.Node.Tag),
                        Consts.AppTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    e.CancelEdit = true;
                    return;
                }
            }

            ((Connection)e.Node.Tag).Name = e.Label;
            // The title is refreshed after the rename so it reflects the changed schema.
            MainForm.Current.UpdateTitle();
        }
        /// <summary>
        /// Delete, Rename, Edit and Copy need a selected node. Paste is enabled from the result of
        /// the clipboard's Paste call with its extra true argument.
        /// </summary>
        public override void RefreshContextMenuState()
        {
            base.RefreshContextMenuState();

            bool isConnSelected = 
                (listConnections.SelectedNode != null);

            menuDelete.Enabled = isConnSelected;
            menuRename.Enabled = isConnSelected;
            menuEdit.Enabled = isConnSelected;
            menuCopy.Enabled = isConnSelected;
            menuPaste.Enabled = MainForm.SchemaController.TableClipboard.Paste(MainForm.ActiveSchema, MainForm.ActiveSchema.Connections, true);
        }

        /// <summary>
        /// The description panel shows the selected connection, and it is cleared to null when
        /// nothing is selected.
        /// </summary>
        protected override void RefreshToolButtonStates()
        {
            base.RefreshToolButtonStates();

            TreeNode node = listConnections.SelectedNode;
            object obj = null;
            if(node != null)
            {
                obj = node.Tag;
            }

            MainForm.Current.ObjectDescriptionPanel.InspectedObject = obj;
        }

        #endregion

        #region Events

        private void listConnections_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Character 13 is Enter, which opens the selected connection's designer just as a
            // double-click does.
            if(e.KeyChar == (char)13)
            {
                EditConnection(null, null);
            }
        }

        private void listConnections_DoubleClick(object sender, System.EventArgs e)
        {
            EditConnection(null, null);
        }

        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if(e.Button == tbbAdd)
            {
                // A plain click on Add, not on its drop-down arrow, always creates an OLE DB
                // connection.
                menuOleDbConnection_Click(null, null);
            }
            if(e.Button == tbbRemove)
            {
                OnDeleteClick();
            }
        }

        private void ConnectionsListCtrl_VisibleChanged(object sender, System.EventArgs e)
        {
            // The main form's Connections button stays pushed exactly while this window is
            // visible.
            MainForm.Current.ConnectionsButton.Pushed = this.Visible;
        }

		/// <summary>
		/// Copies the selected connection to the clipboard.
		/// </summary>
		/// <seealso cref="OnPasteClick"/>
		protected override void OnCopyClick()
		{
			// The clipboard takes a list, so the single selected connection is wrapped in a
			// one-element ArrayList.
			if (listConnections.SelectedNode != null)
			{
				ArrayList list = new ArrayList();
				list.Add(listConnections.SelectedNode.Tag);
				MainForm.SchemaController.TableClipboard.CopyConnections(list);
			}
		}

		/// <summary>
		/// Pastes the connection in the clipboard to the collection.
		/// </summary>
		/// <seealso cref="OnCopyClick"/>
		protected override void OnPasteClick()
		{
			// The paste adds to the active schema's connection collection.
			MainForm.SchemaController.TableClipboard.Paste(MainForm.ActiveSchema, 
				MainForm.ActiveSchema.Connections);
		}

		/// <summary>
		/// Renames the current object.
		/// </summary>
		protected override void OnRenameClick()
		{
			// A null selection is ignored, so Rename with nothing selected does nothing.
			TreeNode node = listConnections.SelectedNode;
			if (node != null)
			{
				node.BeginEdit();
			}
		}

		private void listConnections_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F2 and Delete act only when the selected node's Tag is a Connection.
			if (e.KeyCode == Keys.F2 && listConnections.SelectedNode != null && listConnections.SelectedNode.Tag is Connection )
			{
				listConnections.SelectedNode.BeginEdit();
			}		
	
			if (e.KeyCode == Keys.Delete && listConnections.SelectedNode != null && listConnections.SelectedNode.Tag is Connection )
			{
				OnDeleteClick();
			}
		}


        # region Menu Ext
        /// <summary>
        /// Moves the selected connection down in the collection.
        /// </summary>
        /// <seealso cref="OnMoveUp"/>
        protected override void OnMoveDown()
        {
            // This returns without change when nothing is selected, when the node has no Tag, or
            // when the node is already last.
            if (listConnections.SelectedNode == null)
                return;

            if (listConnections.SelectedNode.Tag == null)
                return;

            Connection setup = (Connection)listConnections.SelectedNode.Tag;

            TreeNode nextNode = listConnections.SelectedNode.NextNode;
            if (nextNode == null)
                return;

            Connection nextSetup = (Connection)nextNode.Tag;

            // Locate in real collection
            int index = MainForm.ActiveSchema.Connections.IndexOf(setup);
            int nextIndex = MainForm.ActiveSchema.Connections.IndexOf(nextSetup);

            // swap the item
            if (nextIndex != index)
            {
                MainForm.ActiveSchema.Connections.SwapItems(index, nextIndex);
                // Rebuilding the tree can replace its nodes, so the moved connection is found
                // again by its Tag and reselected.
                MainForm.SchemaController.RefreshConnectionsTree();
                TreeNode node = ComCtrlServices.FindTreeNodeByTag(this.listConnections, setup);
                if (node != null)
                    listConnections.SelectedNode = node;
            }
        }

        /// <summary>
        /// Moves the selected connection up in the collection.
        /// </summary>
        /// <seealso cref="OnMoveDown"/>
        protected override void OnMoveUp()
        {
            // This mirrors OnMoveDown. It stops at the first node, where PrevNode is null.
            if (listConnections.SelectedNode == null)
                return;

            if (listConnections.SelectedNode.Tag == null)
                return;

            Connection setup = (Connection)listConnections.SelectedNode.Tag;

            TreeNode prevNode = listConnections.SelectedNode.PrevNode;
            if (prevNode == null)
                return;

            Connection prevSetup = (Connection)prevNode.Tag;

            // Locate in real collection
            int index = MainForm.ActiveSchema.Connections.IndexOf(setup);
            int prevIndex = MainForm.ActiveSchema.Connections.IndexOf(prevSetup);

            // Swap items
            // swap the item
            if (prevIndex != index)
            {
                // After the swap the tree is rebuilt from the collection and the moved connection
                // is reselected by its Tag.
                MainForm.ActiveSchema.Connections.SwapItems(index, prevIndex);
                MainForm.SchemaController.RefreshConnectionsTree();
                TreeNode node = ComCtrlServices.FindTreeNodeByTag(this.listConnections, setup);
                if (node != null)
                    listConnections.SelectedNode = node;
            }
        }


        /// <summary>
        /// Sorts the connections by names.
        /// </summary>
        protected override void OnSortClick()
        {
            // This is a selection sort done in place on the collection. For each i, the smallest
            // name from i onward is swapped into place. For example, "b","a","c" first swaps 0 and
            // 1, giving "a","b","c".
            listConnections.BeginUpdate();
            for (int i = 0; i < MainForm.ActiveSchema.Connections.Count; ++i)
            {
                Connection setup = MainForm.ActiveSchema.Connections[i];
                int index = i;
                for (int j = i; j < MainForm.ActiveSchema.Connections.Count; ++j)
                {
                    // String.CompareTo uses the current culture, so the order follows the user's
                    // culture rules, not ordinal order.
                    if (MainForm.ActiveSchema.Connections[j].Name.CompareTo(setup.Name) < 0)
                    {
                        setup = MainForm.ActiveSchema.Connections[j];
                        index = j;
                    }
                }
                if (i != index)
                    MainForm.ActiveSchema.Connections.SwapItems(i, index);
            }

            // The tree is rebuilt once after all swaps, inside BeginUpdate/EndUpdate, so it
            // repaints only once.
            MainForm.SchemaController.RefreshConnectionsTree();
            listConnections.EndUpdate();
        }


		#endregion

		/// <summary>
		/// A right-click selects the node under the cursor first, so the context menu commands act
		/// on that node. A click on empty space keeps the current selection.
		/// </summary>
		private void listConnections_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button != MouseButtons.Right)
			{
				return;
			}
			TreeNode node =listConnections.GetNodeAt (e.X,e.Y) ;
			if ( node != null)
			{
				listConnections.SelectedNode = node;
			}
		}
		
        #endregion

       
    }
}
