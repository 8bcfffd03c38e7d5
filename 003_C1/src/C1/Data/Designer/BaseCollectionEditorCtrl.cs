/*
 * Shows a collection as a flat list of tree nodes on the left, each tagged with its item, and a
 * property grid on the right for the selected item. A BaseCollectionEditor, set through
 * CollectionEditor, supplies node text and image indexes and carries out add, remove, rename,
 * copy, paste, sort and reorder. Toolbar, context-menu, key and label-edit events are routed to
 * that editor, and the control then re-syncs nodes and button states. CollectionEditor must be set
 * before Collection, because the Collection setter asks the editor for each node's text.
 * LockUpdate and UnlockUpdate bracket editor-side changes so the tree is rebuilt once, on unlock.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using App.Data;
using C1.Data.Designer.Common;
using C1.Data.Designer.Gui;
using C1.Data.Design;
using C1.Util.Localization;

namespace C1.Data.Designer
{
	#region BaseCollectionEditorCtrl
	/// <summary>
	/// Base control for editing collection-typed property
	/// </summary>
	public class BaseCollectionEditorCtrl : UserControl
	{
		private Panel m_oLeftPanel;
		internal StatusBar itemsStatusBar;
		internal System.Windows.Forms.StatusBarPanel itemsStatusPanel;
		private Splitter m_splitter;
		private Panel m_oRightPanel;
		private StatusBar m_rightStatusBar;
		private StatusBarPanel _oProperties;
        private Panel panel3;
		internal ToolBar toolBar;
		internal PropertyGrid propertyGrid;
		internal ToolBarButton addButton;
		private ToolBarButton m_btnRemove;
		private ToolBarButton m_btnMoveUp;
		private ToolBarButton m_btnMoveDown;
		private System.Windows.Forms.ContextMenu m_oContextMenu;
		internal TreeView itemsTree;
		private MenuItem m_oAdd;
		private MenuItem m_oRemove;
		private MenuItem m_oRename;
		private MenuItem m_oCut;
		private MenuItem m_oCopy;
		private MenuItem m_oPaste;
		private MenuItem m_oSort;
		private MenuItem m_oSortSeparator;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Toolbar and tree image lists are borrowed from the main form only when one exists;
		/// otherwise image indexes set later have no images to show.
		/// </summary>
		public BaseCollectionEditorCtrl()
		{
			InitializeComponent();
			Localizer.Localize(this, components);
			_oProperties.Text = ResourceStrings.PropertiesSuffix;
			if (Gui.MainForm.Current != null)
			{
				toolBar.ImageList = Gui.MainForm.Current.MainImages;
				itemsTree.ImageList = Gui.MainForm.Current.MainImages;
			}
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_btnMoveUp = new ToolBarButton();
            this.itemsTree = new TreeView();
            this.m_oContextMenu = new ContextMenu();
            this.m_oAdd = new MenuItem();
            this.m_oCut = new MenuItem();
            this.m_oCopy = new MenuItem();
            this.m_oPaste = new MenuItem();
            this.m_oRemove = new MenuItem();
            this.m_oRename = new MenuItem();
            this.m_oSortSeparator = new MenuItem();
            this.m_oSort = new MenuItem();
            this.m_oLeftPanel = new Panel();
            this.panel3 = new Panel();
            this.toolBar = new ToolBar();
            this.addButton = new ToolBarButton();
            this.m_btnRemove = new ToolBarButton();
            this.m_btnMoveDown = new ToolBarButton();
            this.itemsStatusBar = new StatusBar();
            this.itemsStatusPanel = new StatusBarPanel();
            this.m_oRightPanel = new Panel();
            this.propertyGrid = new PropertyGrid();
            this.m_rightStatusBar = new StatusBar();
            this._oProperties = new StatusBarPanel();
            this.m_splitter = new Splitter();
            this.m_oDependenciesSeparator = new MenuItem();
            this.m_ShowDependencies = new MenuItem();
            this.m_oLeftPanel.SuspendLayout();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)(this.itemsStatusPanel)).BeginInit();
            this.m_oRightPanel.SuspendLayout();
            ((ISupportInitialize)(this._oProperties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnMoveUp
            // 
            this.m_btnMoveUp.ImageIndex = 16;
            this.m_btnMoveUp.ToolTipText = "Move up";
            // 
            // itemsTree
            // 
            this.itemsTree.ContextMenu = this.m_oContextMenu;
            this.itemsTree.Dock = DockStyle.Fill;
            this.itemsTree.HideSelection = false;
            this.itemsTree.ImageIndex = -1;
            this.itemsTree.LabelEdit = true;
            this.itemsTree.Location = new Point(0, 48);
            this.itemsTree.Name = "listItems";
            this.itemsTree.SelectedImageIndex = -1;
            this.itemsTree.ShowLines = false;
            this.itemsTree.ShowPlusMinus = false;
            this.itemsTree.ShowRootLines = false;
            this.itemsTree.Size = new System.Drawing.Size(144, 248);
            this.itemsTree.TabIndex = 2;
            this.itemsTree.KeyDown += new KeyEventHandler(this.m_oCollectionList_KeyDown);
            this.itemsTree.AfterSelect += new TreeViewEventHandler(this.m_oCollectionList_AfterSelect);
            this.itemsTree.AfterLabelEdit += new NodeLabelEditEventHandler(this.m_oCollectionList_AfterLabelEdit);
            this.itemsTree.Enter += new EventHandler(this.m_oCollectionList_Enter);
            // 
            // m_oContextMenu
            // 
            this.m_oContextMenu.MenuItems.AddRange(new MenuItem[] {
                                                                      this.m_oAdd,
                                                                      this.m_oCut,
                                                                      this.m_oCopy,
                                                                      this.m_oPaste,
                                                                      this.m_oRemove,
                                                                      this.m_oRename,
                                                                      this.m_oDependenciesSeparator,
                                                                      this.m_ShowDependencies,
                                                                      this.m_oSortSeparator,
                                                                      this.m_oSort
                                                                  });
            this.m_oContextMenu.Popup += new EventHandler(this.m_oContextMenu_Popup);
            // 
            // m_oAdd
            // 
            this.m_oAdd.Index = 0;
            this.m_oAdd.Text = "Add";
            this.m_oAdd.Click += new EventHandler(this.m_oAdd_Click);
            // 
            // m_oCut
            // 
            this.m_oCut.Index = 1;
            this.m_oCut.Text = "Cu&t";
            this.m_oCut.Click += new EventHandler(this.m_oCut_Click);
            // 
            // m_oCopy
            // 
            this.m_oCopy.Index = 2;
            this.m_oCopy.Text = "Cop&y";
            this.m_oCopy.Click += new EventHandler(this.m_oCopy_Click);
            // 
            // m_oPaste
            // 
            this.m_oPaste.Index = 3;
            this.m_oPaste.Text = "Paste";
            this.m_oPaste.Click += new System.EventHandler(this.m_oPaste_Click);
            // 
            // m_oRemove
            // 
            this.m_oRemove.Index = 4;
            this.m_oRemove.ShowShortcut = false;
            this.m_oRemove.Text = "Remove";
            this.m_oRemove.Click += new EventHandler(this.m_oRemove_Click);
            // 
            // m_oRename
            // 
            this.m_oRename.Index = 5;
            this.m_oRename.Text = "Rename";
            this.m_oRename.Click += new EventHandler(this.m_oRename_Click);
            // 
            // m_oSortSeparator
            // 
            this.m_oSortSeparator.Index = 8;
            this.m_oSortSeparator.Text = "-";
            // 
            // m_oSort
            // 
            this.m_oSort.Index = 9;
            this.m_oSort.Text = "Sort by Name";
            this.m_oSort.Click += new EventHandler(this.m_oSort_Click);
            // 
            // m_oLeftPanel
            // 
            this.m_oLeftPanel.Controls.AddRange(new Control[] {
                                                                  this.itemsTree,
                                                                  this.panel3,
                                                                  this.itemsStatusBar});
            this.m_oLeftPanel.Dock = DockStyle.Left;
            this.m_oLeftPanel.Name = "panel1";
            this.m_oLeftPanel.Size = new System.Drawing.Size(144, 296);
            this.m_oLeftPanel.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.AddRange(new Control[] {
                                                            this.toolBar});
            this.panel3.Dock = DockStyle.Top;
            this.panel3.Location = new Point(0, 20);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(144, 28);
            this.panel3.TabIndex = 1;
            // 
            // toolBar
            // 
            this.toolBar.Appearance = ToolBarAppearance.Flat;
            this.toolBar.AutoSize = false;
            this.toolBar.Buttons.AddRange(new ToolBarButton[] {
                                                                    this.addButton,
                                                                    this.m_btnRemove,
                                                                    this.m_btnMoveUp,
                                                                    this.m_btnMoveDown});
            this.toolBar.Divider = false;
            this.toolBar.DropDownArrows = true;
            this.toolBar.Name = "toolBar1";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(144, 23);
            this.toolBar.TabIndex = 0;
            this.toolBar.ButtonClick += new ToolBarButtonClickEventHandler(this.m_toolBar_ButtonClick);
            // 
            // addButton
            // 
            this.addButton.ImageIndex = 0;
            this.addButton.ToolTipText = "Add";
            // 
            // m_btnRemove
            // 
            this.m_btnRemove.ImageIndex = 1;
            this.m_btnRemove.ToolTipText = "Remove";
            // 
            // m_btnMoveDown
            // 
            this.m_btnMoveDown.ImageIndex = 15;
            this.m_btnMoveDown.ToolTipText = "Move down";
            // 
            // itemsStatusBar
            // 
            this.itemsStatusBar.Dock = DockStyle.Top;
            this.itemsStatusBar.Name = "statusBar1";
            this.itemsStatusBar.Panels.AddRange(new StatusBarPanel[] {
                                                                         this.itemsStatusPanel});
            this.itemsStatusBar.ShowPanels = true;
            this.itemsStatusBar.Size = new System.Drawing.Size(144, 20);
            this.itemsStatusBar.SizingGrip = false;
            this.itemsStatusBar.TabIndex = 0;
            this.itemsStatusBar.Text = "statusPanel";
            // 
            // itemsStatusPanel
            // 
            this.itemsStatusPanel.AutoSize = StatusBarPanelAutoSize.Spring;
            this.itemsStatusPanel.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
            this.itemsStatusPanel.Text = " Items";
            this.itemsStatusPanel.Width = 144;
            // 
            // m_oRightPanel
            // 
            this.m_oRightPanel.Controls.AddRange(new Control[] {
                                                                   this.propertyGrid,
                                                                   this.m_rightStatusBar});
            this.m_oRightPanel.Dock = DockStyle.Fill;
            this.m_oRightPanel.Location = new Point(147, 0);
            this.m_oRightPanel.Name = "panel2";
            this.m_oRightPanel.Size = new System.Drawing.Size(261, 296);
            this.m_oRightPanel.TabIndex = 3;
            // 
            // propertyGrid
            // 
            this.propertyGrid.CommandsVisibleIfAvailable = true;
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.LargeButtons = false;
            this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid.Location = new Point(0, 20);
            this.propertyGrid.Name = "pgdProps";
            this.propertyGrid.PropertySort = PropertySort.Alphabetical;
            this.propertyGrid.Size = new System.Drawing.Size(261, 276);
            this.propertyGrid.TabIndex = 1;
            this.propertyGrid.Text = "propertyGrid1";
            this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            this.propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.m_pgdProps_PropertyValueChanged);
            this.propertyGrid.SelectedObjectsChanged += new EventHandler(this.m_pgdProps_SelectedObjectsChanged);
            // 
            // m_rightStatusBar
            // 
            this.m_rightStatusBar.Dock = DockStyle.Top;
            this.m_rightStatusBar.Name = "statusBar2";
            this.m_rightStatusBar.Panels.AddRange(new StatusBarPanel[] {
                                                                           this._oProperties});
            this.m_rightStatusBar.ShowPanels = true;
            this.m_rightStatusBar.Size = new System.Drawing.Size(261, 20);
            this.m_rightStatusBar.SizingGrip = false;
            this.m_rightStatusBar.TabIndex = 0;
            this.m_rightStatusBar.Text = "statusBar2";
            // 
            // _oProperties
            // 
            this._oProperties.AutoSize = StatusBarPanelAutoSize.Spring;
            this._oProperties.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.Raised;
            this._oProperties.Text = " Properties";
            this._oProperties.Width = 261;
            // 
            // m_splitter
            // 
            this.m_splitter.Location = new Point(144, 0);
            this.m_splitter.Name = "splitter1";
            this.m_splitter.Size = new System.Drawing.Size(3, 296);
            this.m_splitter.TabIndex = 2;
            this.m_splitter.TabStop = false;
            this.m_splitter.SplitterMoved += new SplitterEventHandler(this.m_splitter_SplitterMoved);
            // 
            // m_oDependenciesSeparator
            // 
            this.m_oDependenciesSeparator.Index = 6;
            this.m_oDependenciesSeparator.Text = "-";
            // 
            // m_ShowDependencies
            // 
            this.m_ShowDependencies.Index = 7;
            this.m_ShowDependencies.Text = "Dependencies...";
            this.m_ShowDependencies.Click += new EventHandler(this.m_ShowDependencies_Click);
            // 
            // BaseCollectionEditorCtrl
            // 
            this.Controls.Add(this.m_oRightPanel);
            this.Controls.Add(this.m_splitter);
            this.Controls.Add(this.m_oLeftPanel);
            this.Name = "BaseCollectionEditorCtrl";
            this.Size = new System.Drawing.Size(408, 296);
            this.Resize += new EventHandler(this.BaseCollectionEditorCtrl_Resize);
            this.m_oLeftPanel.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((ISupportInitialize)(this.itemsStatusPanel)).EndInit();
            this.m_oRightPanel.ResumeLayout(false);
            ((ISupportInitialize)(this._oProperties)).EndInit();
            this.ResumeLayout(false);
		}

		/// <summary>
		/// The editor creates the item, and RefreshTreeNode adds and selects a node for it because
		/// the new item is not in the tree yet. With renaming enabled, inline label editing starts
		/// at once, so AfterLabelEdit can pass the typed name to RenameItem.
		/// </summary>
		private void AddNewItem()
		{
			object _newObj = m_editor.AddItem();
			m_editor.RefreshTreeNode(_newObj);
			if (m_editor.EnableRename)
			{
				TreeNode _newNode = ComCtrlServices.FindTreeNodeByTag(itemsTree, _newObj);
				if (_newNode != null)
				{
					itemsTree.SelectedNode = _newNode;
                    if (_newNode != null)
                    {
                        _newNode.BeginEdit();
                    }
				}
			}
		}

		/// <summary>
		/// Stops without changes if the user declines the prompt or the editor's RemoveItem returns
		/// false. The grid is cleared before the node goes, so it never shows a removed item.
		/// Button states are recomputed even when nothing was selected.
		/// </summary>
		internal void RemoveSelectedItem()
		{
			if (itemsTree.SelectedNode != null)
			{
				object _removeObj = itemsTree.SelectedNode.Tag;
                if (!Gui.MainForm.ConfirmDeletion(string.Format(CultureInfo.CurrentUICulture, Consts.DeleteObjectPrompt, _removeObj.GetType().ToString(), _removeObj.ToString()))) return;
                if (!m_editor.RemoveItem(_removeObj)) return;
				propertyGrid.SelectedObject = null;
				for (int j = 0; j < itemsTree.Nodes.Count; j++)
				{
					if (itemsTree.Nodes[j].Tag == _removeObj)
					{
						itemsTree.Nodes[j].Remove();
						break;
					}
				}
			}
			// If removal left no selection but nodes remain, the first node becomes current so the
			// grid is not left empty.
			if (itemsTree.Nodes.Count > 0 && itemsTree.SelectedNode == null)
				itemsTree.SelectedNode = itemsTree.Nodes[0];
			m_btnRemove.Enabled = CanRemoveItem;
			if (itemsTree.SelectedNode != null)
			{
				propertyGrid.SelectedObject = itemsTree.SelectedNode.Tag;
				// With three nodes, index 0 disables Move up and index 2 disables Move down.
				m_btnMoveUp.Enabled = itemsTree.SelectedNode.Index > 0;
				m_btnMoveDown.Enabled = itemsTree.SelectedNode.Index < itemsTree.Nodes.Count - 1;
			}
			else
			{
				m_btnMoveDown.Enabled = false;
				m_btnMoveUp.Enabled = false;
			}
		}
        /// <summary>
		/// Locks the update of the collection into the node list.
		/// </summary>
		public void LockUpdate()
		{
			// While set, the Collection setter ignores every assignment, so editor code can
			// reshuffle items without the tree rebuilding after each step.
			m_updateLocked = true;
		}
		/// <summary>
		/// Unlocks the update of the collection into the node list.
		/// </summary>
		public void UnlockUpdate()
		{
			// Reassigning the stored collection rebuilds every node and reselects the first one,
			// so each LockUpdate needs a matching call here.
			m_updateLocked = false;
			Collection = m_collection;
		}

		public void RefreshItemText(object obj, string text)
		{
			// An image index of -1 is passed, so the node shows no image from the list.
			RefreshItemText(obj, text, -1);
		}

		/// <summary>
		/// Updates only the first node whose Tag is the same object reference; an unknown object is
		/// ignored.
		/// </summary>
		public void RefreshItemText(object obj, string text, int imageIndex)
		{
			for (int j = 0; j < itemsTree.Nodes.Count; j++)
			{
				if (itemsTree.Nodes[j].Tag == obj)
				{
					itemsTree.Nodes[j].Text = text;
					itemsTree.Nodes[j].ImageIndex = imageIndex;
					itemsTree.Nodes[j].SelectedImageIndex = imageIndex;
					return;
				}
			}
		}

		/// <summary>
		/// Pastes from clipboard
		/// </summary>
		internal void PasteItems()
		{
			// The base editor's PasteFromClipboard does nothing, so pasting depends on the derived
			// editor.
			m_editor.PasteFromClipboard();
		}

		/// <summary>
		/// Only the selected node's item is copied, wrapped in a one-element list.
		/// </summary>
		internal void CopySelectedItems()
		{
			if (itemsTree.SelectedNode != null)
			{
				System.Collections.ArrayList _itemsToCopy = new System.Collections.ArrayList();
				_itemsToCopy.Add(itemsTree.SelectedNode.Tag);
				m_editor.CopyItemsToClipboard(_itemsToCopy);
			}
		}

		/// <summary>
		/// Add, remove and the two move buttons are handled here; any other button, such as one a
		/// derived editor adds to the toolbar, is offered to OnCustomAction. After each handled
		/// change the schema controller's status text is updated.
		/// </summary>
		private void m_toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == addButton)
			{
				AddNewItem();
			}
			else if (e.Button == m_btnRemove)
			{
				if (CanRemoveItem)
				{
					RemoveSelectedItem();
					Gui.MainForm.SchemaController.SetStatusText(true);
				}
			}
			else if (e.Button == m_btnMoveUp)
			{
				if (itemsTree.SelectedNode != null)
				{
					object obj = itemsTree.SelectedNode.Tag;
					if (obj != null && itemsTree.SelectedNode.Index > 0)
					{
						// With index 2 selected, Swap(2, 1) exchanges the items, rebuilds the tree
						// on unlock and then selects the node at index 1, so the moved item stays
						// selected.
						m_editor.Swap(itemsTree.SelectedNode.Index, itemsTree.SelectedNode.Index - 1);
						Gui.MainForm.SchemaController.SetStatusText(true);
						return;
					}
				}
			}
			else if (e.Button == m_btnMoveDown)
			{
				if (itemsTree.SelectedNode != null)
				{
					object obj = itemsTree.SelectedNode.Tag;
					if (obj != null && itemsTree.SelectedNode.Index < itemsTree.Nodes.Count - 1)
					{
						m_editor.Swap(itemsTree.SelectedNode.Index, itemsTree.SelectedNode.Index + 1);
						Gui.MainForm.SchemaController.SetStatusText(true);
						return;
					}
				}
			}
            else if (m_editor.OnCustomAction(e.Button))
            {
                Gui.MainForm.SchemaController.SetStatusText(true);
            }
		}

		/// <summary>
		/// A grid edit may change the item's name or kind, so the selected node's text, image and
		/// the Remove button state are refreshed from the editor afterwards.
		/// </summary>
		private void m_pgdProps_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			Gui.MainForm.SchemaController.SetStatusText(true);
			if (itemsTree.SelectedNode != null)
			{
				object _tagObj = itemsTree.SelectedNode.Tag;
				
				// force update of description for selected object
				if (e.ChangedItem.PropertyDescriptor.Name == "Description" &&
					Gui.MainForm.Current.ObjectDescriptionPanel.InspectedObject == _tagObj)
				{
					Gui.MainForm.Current.ObjectDescriptionPanel.InspectedObject = _tagObj;
				}
				
				itemsTree.SelectedNode.Text = m_editor.GetItemText(_tagObj);
				itemsTree.SelectedNode.ImageIndex = m_editor.GetObjectId(_tagObj);
				itemsTree.SelectedNode.SelectedImageIndex = m_editor.GetObjectId(_tagObj);
                m_btnRemove.Enabled = CanRemoveItem;
			}
		}

		/// <summary>
		/// An empty collection or no selection clears the grid and disables all three buttons;
		/// otherwise the buttons follow the selected node's position.
		/// </summary>
		private void m_oCollectionList_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (((CollectionBase)m_collection).Count == 0 || itemsTree.SelectedNode == null)
			{
				propertyGrid.SelectedObject = null;
				m_btnRemove.Enabled = false;
				m_btnMoveUp.Enabled = false;
				m_btnMoveDown.Enabled = false;
				return;
			}
			if (itemsTree.SelectedNode.Tag != null)
				propertyGrid.SelectedObject = itemsTree.SelectedNode.Tag;
			else
				propertyGrid.SelectedObject = null;
			m_btnRemove.Enabled = CanRemoveItem;
			m_btnMoveUp.Enabled = itemsTree.SelectedNode.Index > 0;
			m_btnMoveDown.Enabled = itemsTree.SelectedNode.Index < itemsTree.Nodes.Count - 1;
		}

		/// <summary>
		/// WinForms gives a null label when the text was not changed, so such edits, like empty
		/// ones, are cancelled without calling RenameItem. A refused rename cancels the edit,
		/// putting the old text back, and warns the user.
		/// </summary>
		private void m_oCollectionList_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (ValueConverter.IsNullOrEmpty(e.Label))
			{
				e.CancelEdit = true;
				return;
			}
			object _obj = e.Node.Tag;
			bool _renameOp = m_editor.RenameItem(_obj, e.Label);
			if (!_renameOp)
			{
				e.CancelEdit = true;
				MessageBox.Show(String.Format(CultureInfo.CurrentUICulture, Consts.RenameFailedMessage, Consts.GetObjectTypeName(_obj), _obj), Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
		}

		private void m_oRename_Click(object sender, EventArgs e)
		{
			if (itemsTree.SelectedNode != null)
			{
				itemsTree.SelectedNode.BeginEdit();
			}
		}

		/// <summary>
		/// Ignored while the node's label is being edited.
		/// </summary>
		private void m_oRemove_Click(object sender, EventArgs e)
		{
			if (CanRemoveItem && itemsTree.SelectedNode != null && !itemsTree.SelectedNode.IsEditing)
				RemoveSelectedItem();
		}

		private void m_oPaste_Click(object sender, EventArgs e)
		{
			if (CanPaste)
				PasteItems();
		}

		/// <summary>
		/// Delete removes and F2 starts renaming, neither while a label edit is active. F2 also
		/// needs LabelEdit, which mirrors the editor's EnableRename.
		/// </summary>
		private void m_oCollectionList_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && itemsTree.SelectedNode != null && !itemsTree.SelectedNode.IsEditing
				&& CanRemoveItem)
				RemoveSelectedItem();
			if (e.KeyCode == Keys.F2 && itemsTree.SelectedNode != null
				&& !itemsTree.SelectedNode.IsEditing
				&& itemsTree.LabelEdit)
				itemsTree.SelectedNode.BeginEdit();
		}

		/// <summary>
		/// Sorting runs under the update lock, so the tree is rebuilt once, after the whole sort.
		/// </summary>
		private void m_oSort_Click(object sender, System.EventArgs e)
		{
			if (m_editor != null && m_editor.CanSort)
			{
				LockUpdate();
				m_editor.Sort();
				UnlockUpdate();
			}
		}

		
		private void m_oCopy_Click(object sender, System.EventArgs e)
		{
			if (CanCopy)
				CopySelectedItems();
		}

		/// <summary>
		/// Copies first, then removes. If the user declines the deletion prompt, the item stays in
		/// place but is still on the clipboard.
		/// </summary>
		private void m_oCut_Click(object sender, System.EventArgs e)
		{
			if (CanCut)
			{
				CopySelectedItems();
				RemoveSelectedItem();
			}
		}

		private void m_oAdd_Click(object sender, System.EventArgs e)
		{
			AddNewItem();
		}

        /// <summary>
        /// Menu states are recomputed from the editor each time the menu opens.
        /// </summary>
        private void m_oContextMenu_Popup(object sender, System.EventArgs e)
		{
			m_oCut.Enabled = CanCut;
			m_oCopy.Enabled = CanCopy;
			m_oPaste.Enabled = CanPaste;
			m_oRemove.Enabled = CanRemoveItem;
			m_oRename.Enabled = m_editor.EnableRename;
			m_oSort.Visible = m_editor.CanSort;
			m_oSortSeparator.Visible = m_editor.CanSort;
            m_ShowDependencies.Visible = m_editor.CanShowDependencies();
            m_oDependenciesSeparator.Visible = m_ShowDependencies.Visible;
		}

        private void m_splitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            // Stores the left panel's share of the width, e.g. 144 of 408 pixels gives about
            // 0.353, so Resize can keep the proportion.
            m_splitterPosition = (double)m_oLeftPanel.Width / (double)Width;
        }

		private void BaseCollectionEditorCtrl_Resize(object sender, System.EventArgs e)
		{
			// Reapplies the stored ratio, e.g. a 600-pixel width at 0.5 makes the left panel 300
			// pixels.
			m_oLeftPanel.Width = (int)(Width * m_splitterPosition);
		}

		private void m_pgdProps_SelectedObjectsChanged(object sender, EventArgs e)
		{
			// In modeless editing only, an object that has a Description property is shown in the
			// main form's description panel.
			if (m_modelessEditing && propertyGrid.SelectedObject != null 
				&& propertyGrid.SelectedObject.GetType().GetProperty("Description") != null)
				Gui.MainForm.Current.ObjectDescriptionPanel.InspectedObject = propertyGrid.SelectedObject;
		}

		private void m_oCollectionList_Enter(object sender, EventArgs e)
		{
			if (m_modelessEditing && propertyGrid.SelectedObject != null
				&& propertyGrid.SelectedObject.GetType().GetProperty("Description") != null)
				Gui.MainForm.Current.ObjectDescriptionPanel.InspectedObject = propertyGrid.SelectedObject;
		}

		private void m_ShowDependencies_Click(object sender, EventArgs e)
		{
			m_editor.ShowDependencies(propertyGrid.SelectedObject);
		}

		internal bool CanRemoveItem
		{
            get { return itemsTree.SelectedNode != null && m_editor.CanRemove(itemsTree.SelectedNode.Tag); }
		}
		/// <summary>
		/// Gets / sets the current collection being edited
		/// </summary>
		public object Collection
		{
			get
			{
				return m_collection;
			}
			// While locked, the value is dropped, not stored. Otherwise the old nodes are cleared
			// first, so a null value leaves an empty tree. Only CollectionBase is accepted; any
			// other type throws after the value is stored and the nodes are cleared.
			set
			{
				if (m_updateLocked)
					return;
				m_collection = value;
				itemsTree.Nodes.Clear();
				if (value == null)
					return;
				System.Collections.IEnumerator _enumerator = null;
				int _count = 0;
				if (m_collection is CollectionBase)
				{
					_count = ((System.Collections.CollectionBase)m_collection).Count;
					_enumerator = ((System.Collections.CollectionBase)m_collection).GetEnumerator();
				}
				else
				{
					throw new System.Exception("Unsupported collection type");
				}
				// Count items are read from a freshly reset enumerator, one node per item, each
				// tagged with the item.
				_enumerator.Reset();
				for (int i = 0; i < _count; i++)
				{
					_enumerator.MoveNext();
					TreeNode _newNode = itemsTree.Nodes.Add(m_editor.GetItemText(_enumerator.Current));
					_newNode.Tag = _enumerator.Current;
					_newNode.ImageIndex = m_editor.GetObjectId(_enumerator.Current);
					_newNode.SelectedImageIndex = _newNode.ImageIndex;
				}
				if (itemsTree.Nodes.Count > 0)
				{
					itemsTree.SelectedNode = itemsTree.Nodes[0];
					propertyGrid.SelectedObject = itemsTree.SelectedNode.Tag;
				}
				else
				{
					propertyGrid.SelectedObject = null;
				}
			}
		}

		public BaseCollectionEditor CollectionEditor
		{
			get
			{
				return m_editor;
			}
			set
			{
				// Keeps inline label editing in line with the new editor's EnableRename.
				m_editor = value;
				if (value!=null)
					itemsTree.LabelEdit = value.EnableRename;
			}
		}

		public bool ModelessEditing
		{
			get
			{
				return m_modelessEditing;
			}
			set
			{
				m_modelessEditing = value;
			}
		}

		internal bool CanPaste
		{
			get
			{
				return m_editor.CanPaste();
			}
		}

		internal bool CanCopy
		{
			get
			{
				return itemsTree.SelectedNode != null
					   && m_editor.CanCopy(itemsTree.SelectedNode.Tag);
			}
		}

		internal bool CanCut
		{
			get
			{
				// Cut has no rule of its own; removal is still gated by the prompt and the
				// editor's RemoveItem.
				return CanCopy;
			}
		}

		public double SplitterPosition
		{
			get
			{
				return m_splitterPosition;
			}
			// Takes a fraction of the control's width and resizes the left panel immediately, e.g.
			// 0.25 of 408 pixels gives 102.
			set
			{
                m_oLeftPanel.Width = (int)(Width * value);
				m_splitterPosition = value;
			}
		}

		private double m_splitterPosition = 0.5;

		#region Modal dialog mode only
		/// <summary>
		/// Kept even while updates are locked, so UnlockUpdate can rebuild the tree from it.
		/// </summary>
		private object m_collection;
		private BaseCollectionEditor m_editor;
		private bool m_modelessEditing;
        private bool m_updateLocked;
        private MenuItem m_ShowDependencies;
        private MenuItem m_oDependenciesSeparator;
		#endregion Modal dialog mode only
	}
	#endregion BaseCollectionEditorCtrl
}
