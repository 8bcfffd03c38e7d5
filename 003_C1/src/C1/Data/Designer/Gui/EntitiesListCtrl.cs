/*
 * Shows the active schema's tables in a tree and turns tree, toolbar and menu actions into edits
 * of MainForm.ActiveSchema.Tables. The tree is handed to the schema controller, which rebuilds its
 * nodes on refresh, so after a reorder the moved table's node is found again by its Tag. Each
 * node's Tag holds its Table object; new simple tables go under the first root node and composite
 * ones under the second. Copy, drag and paste all pass through the controller's TableClipboard,
 * and the selected node's Tag is sent to the description panel by RefreshToolButtonStates.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using C1.Util.Localization;

using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Designer.Common;


namespace C1.Data.Designer.Gui
{
    /// <summary>
    /// Summary description for EntitiesListCtrl.
    /// </summary>
	public class EntitiesListCtrl :	ToolWindowBaseCtrl
	{
		#region Component Designer generated code
		private System.Windows.Forms.TreeView treeEntities;
		private System.Windows.Forms.ToolBarButton btnAddEntity;
		private System.Windows.Forms.ToolBarButton btnDeleteEntity;
		private System.Windows.Forms.ContextMenu menuAddEntity;
		private System.Windows.Forms.MenuItem menuSimpleTable;
		private System.Windows.Forms.MenuItem menuCompositeTable;
		private System.Windows.Forms.MenuItem menuPreview;
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			this.menuAddEntity = new System.Windows.Forms.ContextMenu();
			this.menuSimpleTable = new System.Windows.Forms.MenuItem();
			this.menuCompositeTable = new System.Windows.Forms.MenuItem();
			this.treeEntities = new System.Windows.Forms.TreeView();
			this.btnAddEntity = new System.Windows.Forms.ToolBarButton();
			this.btnDeleteEntity = new System.Windows.Forms.ToolBarButton();
			this.menuPreview = new System.Windows.Forms.MenuItem();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.btnAddEntity,
																						this.btnDeleteEntity});
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuPreview});
			// 
			// menuEdit
			// 
			this.menuEdit.Click += new System.EventHandler(this.OnEditClick);
			// 
			// menuAddEntity
			// 
			this.menuAddEntity.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.menuSimpleTable,
																						  this.menuCompositeTable});
			// 
			// menuSimpleTable
			// 
			this.menuSimpleTable.DefaultItem = true;
			this.menuSimpleTable.Index = 0;
			this.menuSimpleTable.Text = "Simple Table";
			this.menuSimpleTable.Click += new System.EventHandler(this.menuSimpleTable_Click);
			// 
			// menuCompositeTable
			// 
			this.menuCompositeTable.Index = 1;
			this.menuCompositeTable.Text = "Composite Table";
			this.menuCompositeTable.Click += new System.EventHandler(this.menuCompositeTable_Click);
			// 
			// treeEntities
			// 
			this.treeEntities.AllowDrop = true;
			this.treeEntities.ContextMenu = this.contextMenu1;
			this.treeEntities.ImageIndex = -1;
			this.treeEntities.LabelEdit = true;
			this.treeEntities.Location = new System.Drawing.Point(32, 56);
			this.treeEntities.Name = "treeEntities";
			this.treeEntities.SelectedImageIndex = -1;
			this.treeEntities.Size = new System.Drawing.Size(136, 144);
			this.treeEntities.TabIndex = 1;
			this.treeEntities.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeEntities_AfterLabelEdit);
			this.treeEntities.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTreeKeyDown);
			this.treeEntities.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeEntities_DragEnter);
			this.treeEntities.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeEntities_ItemDrag);
			this.treeEntities.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeEntities_BeforeLabelEdit);
			this.treeEntities.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeEntities_DragDrop);
			this.treeEntities.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.treeEntities_KeyPress);
			this.treeEntities.DoubleClick += new System.EventHandler(this.treeEntities_DoubleClick);
			this.treeEntities.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeEntities_MouseDown);
			// 
			// btnAddEntity
			// 
			this.btnAddEntity.DropDownMenu = this.menuAddEntity;
			this.btnAddEntity.ImageIndex = 0;
			this.btnAddEntity.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.btnAddEntity.ToolTipText = "Add";
			// 
			// btnDeleteEntity
			// 
			this.btnDeleteEntity.ImageIndex = 1;
			this.btnDeleteEntity.ToolTipText = "Remove";
			// 
			// menuPreview
			// 
			this.menuPreview.Index = 1;
			this.menuPreview.Text = "Preview data";
			this.menuPreview.Click += new System.EventHandler(this.menuPreview_Click);
			// 
			// EntitiesListCtrl
			// 
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.treeEntities);
			this.Name = "EntitiesListCtrl";
			this.VisibleChanged += new System.EventHandler(this.EntitiesListCtrl_VisibleChanged);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTreeKeyDown);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		public EntitiesListCtrl()
		{
			InitializeComponent();

			Localizer.Localize(this, components, menuAddEntity);

			// Copies of the toolbar drop-down items are added to the inherited Add menu, so the
			// context menu offers the same two kinds of table.
			menuAdd.MenuItems.Add(
				menuSimpleTable.CloneMenu());
			menuAdd.MenuItems.Add(
				menuCompositeTable.CloneMenu());

			// The tree is registered as this tool window's items control for the base class.
			this.ItemsControl = treeEntities;

			// The schema controller, made with the main form, is given this tree so it can
			// rebuild the nodes when it refreshes data.
			if (MainForm.Current != null)
				MainForm.SchemaController.TablesTree = treeEntities;

			if (MainForm.Current != null)
			{
				treeEntities.ImageList = MainForm.Current.MainImages;
			}

			this.Text = Consts.TablesCaption;

			// Cut is hidden and disabled because this window has no cut handler; tables are only
			// copied, pasted or deleted.
			menuCut.Visible = false;
			menuCut.Enabled = false;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}



		/// <summary>
		/// Opens the designer only when the selected node carries a Table; the category root nodes
		/// and empty selections are ignored, which is why Enter and double-click can route here
		/// safely.
		/// </summary>
		private void OnEditClick(object sender, EventArgs e)
		{
			TreeNode node	= treeEntities.SelectedNode;
			if(node == null) return;
			object	tag		= node.Tag;
			if(tag is Table)
			{
				MainForm.SchemaController.OpenDesigner(tag);
			}
		}

		public override void RefreshContextMenuState()
		{
			base.RefreshContextMenuState ();

			bool			enable	= false;

			TreeNode		node	= treeEntities.SelectedNode;
			object			tag		= null;
			if(node != null)
			{
				// Edit, Preview, Delete and Rename stay disabled when nothing is selected or when
				// the node's image index is any of these four codes.
				enable	= node.ImageIndex != Consts.ErrorCode6
						 && node.ImageIndex != Consts.ErrorCode3
						 && node.ImageIndex != Consts.ErrorCode4
						 && node.ImageIndex != Consts.ErrorCode14;

				tag		= node.Tag;
			}

			menuEdit.Enabled	= enable;
			menuPreview.Enabled	= enable;
			menuDelete.Enabled	= enable;
			menuRename.Enabled	= enable;

			// Copy needs a real Table in the Tag, so it can differ from the other items for the
			// same node.
			menuCopy.Enabled	= tag is Table;
			// The Paste call with a trailing true is used only for its boolean result here, which
			// decides whether Paste is enabled.
			menuPaste.Enabled	= MainForm.SchemaController.TableClipboard.Paste(MainForm.ActiveSchema,
																									MainForm.ActiveSchema.Tables,
																									true);
		}


		protected override void RefreshToolButtonStates ()
		{
			base.RefreshToolButtonStates ();

			TreeNode		node = treeEntities.SelectedNode;
			object			obj = null;

			if(node != null)
			{
				obj = node.Tag;
			}
			// Passing null when nothing is selected keeps the description panel from showing a
			// stale object.
			MainForm.Current.ObjectDescriptionPanel.InspectedObject = obj;
		}



		protected override void OnDeleteClick()
		{
			if(treeEntities.SelectedNode == null) return;
			if(!(treeEntities.SelectedNode.Tag is Table)) return;

			if(treeEntities.SelectedNode.IsEditing) return;

			Table		table	= (Table)treeEntities.SelectedNode.Tag;

			// The index is looked up by name before anything is removed, because RemoveAt below
			// needs the position in the schema's list.
			int			pos		= MainForm.ActiveSchema.Tables.IndexOf(table.Name);

			bool		dependent	= C1DataSchemaManager.IsObjectInUse(table);

			bool		ask			= true;
			// A table still in use by other schema objects gets its own yes/no prompt naming it;
			// otherwise the main form's general deletion confirmation is used.
			if(dependent)
			{
				ask = MessageBox.Show (string.Format (CultureInfo.CurrentUICulture, Consts.DeleteTablePrompt, table.Name), Consts.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
			}
			else
			{
				ask = MainForm.ConfirmDeletion
					(
						string.Format(
						CultureInfo.CurrentUICulture,
						Consts.DeleteObjectPrompt,
						Consts.TableCaption,
						table
						)
					);
			}
			
			if(ask)
			{
				// The table is removed from the schema first, and its node is then removed
				// directly instead of rebuilding the whole tree.
				MainForm.ActiveSchema.Tables.RemoveAt(pos);

				TreeNode	entityNode	= ComCtrlServices.FindTreeNodeByTag(treeEntities, table);
				if(entityNode != null)
					entityNode.Remove();

				this.RefreshToolButtonStates();
			}
		}

		protected override void OnRenameClick()
		{

			TreeNode		tn	= treeEntities.SelectedNode;
			if(tn != null) tn.BeginEdit();
		}



		protected override void OnMoveDown ()
		{
			if(treeEntities.SelectedNode == null) return;
			if(treeEntities.SelectedNode.Tag == null) return;

			Table		table1	= (Table)treeEntities.SelectedNode.Tag;
			TreeNode	tn		= treeEntities.SelectedNode.NextNode;
			if(tn == null) return;
			Table		table2	= (Table)tn.Tag;

			// Both tables are located in the schema list rather than by tree position, since the
			// swap is done on the schema and the tree is then rebuilt from it.
			int			pos1	= MainForm.ActiveSchema.Tables.IndexOf(table1);
			int			pos2	= MainForm.ActiveSchema.Tables.IndexOf(table2);

			if(pos2 != pos1)
			{
				MainForm.ActiveSchema.Tables.SwapItems(pos1, pos2);
				MainForm.SchemaController.RefreshAllTables();

				// RefreshAllTables replaces the nodes, so the old SelectedNode is gone and the
				// moved table's new node is searched by tag to keep it selected.
				TreeNode	treeNode	= ComCtrlServices.FindTreeNodeByTag(treeEntities, table1);
				if(treeNode != null)
					treeEntities.SelectedNode = treeNode;
			}
		}

		protected override void OnMoveUp ()
		{
			if(treeEntities.SelectedNode == null) return;
			if(treeEntities.SelectedNode.Tag == null) return;

			Table		table1	= (Table)treeEntities.SelectedNode.Tag;
			TreeNode	tn		= treeEntities.SelectedNode.PrevNode;
			if(tn == null) return;
			Table		table2	= (Table)tn.Tag;

			int			pos1	= MainForm.ActiveSchema.Tables.IndexOf(table1);
			int			pos2	= MainForm.ActiveSchema.Tables.IndexOf(table2);

			if(pos2 != pos1)
			{
				MainForm.ActiveSchema.Tables.SwapItems(pos1, pos2);
				MainForm.SchemaController.RefreshAllTables();

				TreeNode	treeNode	= ComCtrlServices.FindTreeNodeByTag(treeEntities, table1);
				if(treeNode != null)
					treeEntities.SelectedNode = treeNode;
			}

		}

		protected override void OnSortClick()
		{
			// BeginUpdate holds tree repainting until the sort and the rebuild are both done.
			treeEntities.BeginUpdate();

			// Selection sort on the schema's list: for each slot i, the smallest name from i
			// onward is swapped into i. For names B, A, C, pass 0 finds A at 1 and swaps, giving
			// A, B, C; passes 1 and 2 find nothing smaller.
			for(int i=0; i<MainForm.ActiveSchema.Tables.Count; i++)
			{
				Table	newFirstTable	= MainForm.ActiveSchema.Tables[i];
				int		pos			= i;
				for(int j=i; j<MainForm.ActiveSchema.Tables.Count; j++)
				{
					if(MainForm.ActiveSchema.Tables[j].Name.CompareTo(newFirstTable.Name) < 0)
					{
						newFirstTable = MainForm.ActiveSchema.Tables[j];
						pos = j;
					}
				}
				if(i != pos) MainForm.ActiveSchema.Tables.SwapItems(i, pos);
			}

			MainForm.SchemaController.RefreshAllTables();
			treeEntities.EndUpdate();
		}



		private void menuSimpleTable_Click(object sender, EventArgs e)
		{
			//Add new empty table to schema
			string				newName	= C1.Data.SchemaObjects.Schema.GetUniqueName(
				MainForm.ActiveSchema.Tables,
				Consts.TableCaption + "_",
				Consts.TableCaption);

			DbTable			 	table		= new C1.Data.SchemaObjects.DbTable(MainForm.ActiveSchema, null);
			table.Name		= newName;

			// A node is created under the simple-tables root only if none carries this table yet.
			TreeNode	tn	= ComCtrlServices.FindTreeNodeByTag(treeEntities, table);
			if (tn == null)
			{
				tn = treeEntities.Nodes[0].Nodes.Add(newName);
				tn.Tag			= table;
				tn.ImageIndex	= Consts.ErrorCode5;
				tn.SelectedImageIndex	= tn.ImageIndex;
			}
			treeEntities.Nodes[0].Expand();
			treeEntities.SelectedNode = tn;

			// The node is selected before the controller refreshes the new table's designer, which
			// the insert has opened. BeginEdit comes last so that the user can type the name
			// straight away.
			MainForm.SchemaController.RefreshDbTable(table);
			
			tn.BeginEdit();
		}

		private void menuCompositeTable_Click(object sender, EventArgs e)
		{
			// Same flow as the simple table, but the node goes under the second root node and the
			// composite-table refresh is used.
			string newName = C1.Data.SchemaObjects.Schema.GetUniqueName(
				MainForm.ActiveSchema.Tables,
				Consts.CompositeTableTypeName + "_",
				Consts.CompositeTableTypeName);

			C1.Data.SchemaObjects.CompositeTable	cTable		= new C1.Data.SchemaObjects.CompositeTable (MainForm.ActiveSchema, null);
			cTable.Name		= newName;

			TreeNode			tn	= ComCtrlServices.FindTreeNodeByTag(treeEntities, cTable);
			if (tn == null)
			{
				tn = treeEntities.Nodes[1].Nodes.Add(newName);
				tn.Tag			= cTable;
				tn.ImageIndex	= Consts.ErrorCode2;
				tn.SelectedImageIndex	= tn.ImageIndex;
			}
			treeEntities.Nodes[1].Expand();
			treeEntities.SelectedNode = tn;

			MainForm.SchemaController.RefreshCompositeTable(cTable);
			
			tn.BeginEdit();
		}


		private void treeEntities_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// A null label means the edit ended with no new text, so the node keeps its old label
			// and nothing changes.
			if(e.Label == null) { e.CancelEdit = true; return; }
			if(e.Label.Length == 0)
			{
				MessageBox.Show(
					Consts.GetMessageFormat(SchemaCodes.Code101),
					Consts.AppTitle,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);

				e.CancelEdit = true;
				return;
			}
			if(e.Node.Tag is Table)
			{
				// Names must be unique ignoring case under the invariant culture; the table being
				// renamed is skipped, so "Orders" can become "ORDERS", but renaming "Customers" to
				// "orders" while "Orders" exists is refused.
				for(int i=0; i<MainForm.ActiveSchema.Tables.Count; i++)
				{
					if(String.Compare(e.Label, MainForm.ActiveSchema.Tables[i].Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0
						&& MainForm.ActiveSchema.Tables[i] != e.Node.Tag)
					{
						MessageBox.Show(
							string.Format(
								CultureInfo.CurrentUICulture,
								Consts.RenameFailedMessage,
								Consts.GetObjectTypeName(e.Node.Tag),
								e.Node.Tag
								),
							Consts.AppTitle,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);

						e.CancelEdit = true;
						return;
					}
				}

				((Table)e.Node.Tag).Name = e.Label;
				MainForm.Current.UpdateTitle();
			}
		}

		private void treeEntities_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// Two of the image codes that disable menu items also block label editing outright,
			// covering F2 and clicks on a selected label.
			if (e.Node.ImageIndex == Consts.ErrorCode6 || e.Node.ImageIndex == Consts.ErrorCode3)
				e.CancelEdit = true;
		}

		private void treeEntities_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				OnEditClick(null, null);
			}
		}

		private void treeEntities_DoubleClick(object sender, EventArgs e)
		{
			OnEditClick(null, null);
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == this.btnAddEntity)
			{
				// A click on the Add button body, not its drop-down arrow, adds a simple table.
				menuSimpleTable_Click(null, null);
			}
			if(e.Button == this.btnDeleteEntity)
			{
				OnDeleteClick();
			}
		}

		protected override void OnCopyClick()
		{
			if(treeEntities.SelectedNode != null)
			{
				if(treeEntities.SelectedNode.Tag != null)
				{
					ArrayList	entities	= new ArrayList();
					entities.Add(treeEntities.SelectedNode.Tag);

					MainForm.SchemaController.TableClipboard.CopyEntities(entities);
				}
			}
		}

		protected override void OnPasteClick()
		{
			// Pastes whatever the TableClipboard holds into the active schema's table list.
			MainForm.SchemaController.TableClipboard.Paste(MainForm.ActiveSchema, MainForm.ActiveSchema.Tables);
		}

		private void treeEntities_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if(treeEntities.SelectedNode != null)
			{
				if(treeEntities.SelectedNode.Tag == null) return;

				ArrayList	entities	= new ArrayList();
				entities.Add(treeEntities.SelectedNode.Tag);

				// Dragging also copies the table to the clipboard, because the drop handler pastes
				// from the clipboard rather than from the drag data.
				MainForm.SchemaController.TableClipboard.CopyEntities(entities);
			
				this.treeEntities.DoDragDrop(treeEntities.SelectedNode.Tag, DragDropEffects.Copy);
			}
		}

		private void treeEntities_DragDrop(object sender, DragEventArgs e)
		{
			// The event gives screen coordinates; they are converted to this control's client
			// space before being passed to Paste.
			Point		pt = this.PointToClient(new Point(e.X,e.Y));
			MainForm.SchemaController.TableClipboard.Paste(
				MainForm.ActiveSchema, 
				MainForm.ActiveSchema.Tables, pt.X, pt.Y);
		}

		private void treeEntities_DragEnter(object sender, DragEventArgs e)
		{
			if(MainForm.SchemaController.TableClipboard.StoredDataType.IsSubclassOf(typeof(Table)))
			{
				e.Effect = DragDropEffects.None;
			}
			else if(MainForm.SchemaController.TableClipboard.Paste(
				MainForm.ActiveSchema, 
				MainForm.ActiveSchema.Tables, e.X, e.Y, true))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}


		private void EntitiesListCtrl_VisibleChanged(object sender, EventArgs e)
		{
			// Keeps the main form's Tables toolbar button pushed exactly while this window is
			// visible.
			MainForm.Current.TablesButton.Pushed = this.Visible;
		}

		/// <summary>
		/// Bound to both the tree and the control; F2 and Delete act only when the selected node
		/// holds a Table.
		/// </summary>
		private void OnTreeKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F2 && treeEntities.SelectedNode != null
				&&  treeEntities.SelectedNode.Tag is Table)
			{
				treeEntities.SelectedNode.BeginEdit();
			}
			if (e.KeyCode == Keys.Delete && treeEntities.SelectedNode != null
				&&  treeEntities.SelectedNode.Tag is Table)
			{
				OnDeleteClick();
			}
		}

		private void treeEntities_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			TreeNode cNode = treeEntities.GetNodeAt(e.X, e.Y);
			if(cNode != null)
			{
				// A TreeView does not select a node on right-click by itself, so the node under
				// the pointer is selected first so the context menu and drag act on it.
				treeEntities.SelectedNode = cNode;
			}
		}

		private void menuPreview_Click(object sender, EventArgs e)
		{
			TreeNode node	= treeEntities.SelectedNode;
			if(node == null) return;
			object	tag		= node.Tag;
			if(tag is Table)
			{
				// Opens the table's designer straight in preview mode instead of design mode.
				MainForm.SchemaController.OpenDesignerWith(tag, GuiStateEnum.Preview);
			}
		}
	}

}
