/*
 * A tool window that lists the active schema's relations in a flat TreeView, with each node's Tag
 * holding its Relation. When a main form exists, it registers the tree with
 * MainForm.SchemaController as RelationsTree. Add, delete, rename, copy, paste, move and sort
 * override the ToolWindowBaseCtrl hooks and change MainForm.ActiveSchema.Relations. Move and sort
 * then call SchemaController.RefreshRelationsTree to rebuild the nodes and reselect by tag.
 * Toolbar, keyboard, double-click and right-click events all route into these same handlers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Designer;
using C1.Data.Designer.Common;
using C1.Data.Designer.Design;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Summary description for RelationshipsListCtrl.
	/// </summary>
	public class RelationshipsListCtrl : ToolWindowBaseCtrl
	{
		private ToolBarButton btnAdd;
		private ToolBarButton btnRemove;
		private System.Windows.Forms.TreeView listRelationships;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RelationshipsListCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			C1.Util.Localization.Localizer.Localize(this, this.components);

			// ItemsControl is set before the MainForm.Current check, so it is assigned even when
			// no main form exists.
			ItemsControl = listRelationships;
			// Without a current main form, the image list and the registration with the schema
			// controller are skipped.
			if(MainForm.Current!=null)
			{
				listRelationships.ImageList = MainForm.Current.MainImages;
				MainForm.SchemaController.RelationsTree = listRelationships;
			}
			this.Text = Consts.RelationsCaption;
			// The cut command is hidden and disabled here, while copy and paste stay available.
			menuCut.Visible = false;
			menuCut.Enabled = false;

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnAdd = new System.Windows.Forms.ToolBarButton();
			this.btnRemove = new System.Windows.Forms.ToolBarButton();
			this.listRelationships = new System.Windows.Forms.TreeView();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.btnAdd,
																						this.btnRemove});
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// menuEdit
			// 
			this.menuEdit.Click += new System.EventHandler(this.menuEdit_Click);
			// 
			// menuDelete
			// 
			this.menuDelete.Shortcut = System.Windows.Forms.Shortcut.None;
			// 
			// menuAdd
			// 
			this.menuAdd.Click += new System.EventHandler(this.menuAdd_Click);
			// 
			// menuRename
			// 
			this.menuRename.Click += new System.EventHandler(this.OnRenameMenuClick);
			// 
			// MoveUpButton
			// 
			this.MoveUpButton.Enabled = false;
			// 
			// MoveDownButton
			// 
			this.MoveDownButton.Enabled = false;
			// 
			// btnAdd
			// 
			this.btnAdd.ImageIndex = 13;
			this.btnAdd.ToolTipText = "Add";
			// 
			// btnRemove
			// 
			this.btnRemove.ImageIndex = 1;
			this.btnRemove.ToolTipText = "Remove";
			// 
			// listRelationships
			// 
			this.listRelationships.ContextMenu = this.contextMenu1;
			this.listRelationships.ImageIndex = -1;
			this.listRelationships.LabelEdit = true;
			this.listRelationships.Location = new System.Drawing.Point(24, 56);
			this.listRelationships.Name = "listRelationships";
			this.listRelationships.SelectedImageIndex = -1;
			this.listRelationships.ShowLines = false;
			this.listRelationships.ShowPlusMinus = false;
			this.listRelationships.ShowRootLines = false;
			this.listRelationships.Size = new System.Drawing.Size(152, 160);
			this.listRelationships.TabIndex = 1;
			this.listRelationships.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listRelationships_KeyDown);
			this.listRelationships.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listRelationships_MouseDown);
			this.listRelationships.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listRelationships_KeyPress);
			this.listRelationships.DoubleClick += new System.EventHandler(this.listRelationships_DoubleClick);
			this.listRelationships.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.listRelationships_AfterLabelEdit);
			// 
			// RelationshipsListCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1,
																		  this.listRelationships});
			this.Name = "RelationshipsListCtrl";
			this.VisibleChanged += new System.EventHandler(this.RelationshipsListCtrl_VisibleChanged);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void menuEdit_Click(object sender, System.EventArgs e)
		{
			if(listRelationships.SelectedNode!=null)
			{					
				// The node's Tag is the Relation itself, and it is handed straight to the
				// designer.
				MainForm.SchemaController.OpenDesigner(listRelationships.SelectedNode.Tag);
			}
		}
		private void menuAdd_Click(object sender, System.EventArgs e)
		{
			SimpleRelation r = new SimpleRelation(MainForm.ActiveSchema);
			// The name is made unique against the existing relations, using Consts.RelationCaption
			// plus "_" as the prefix.
			r.Name = Schema.GetUniqueName(MainForm.ActiveSchema.Relations, Consts.RelationCaption + "_", Consts.RelationCaption);
		

			// If the tree already holds a node tagged with the new relation, that node is reused;
			// otherwise one is added below.
			TreeNode node = ComCtrlServices.FindTreeNodeByTag(listRelationships, r);

		
			if(node==null)
			{				
				node = listRelationships.Nodes.Add(r.Name);
				// Consts.ErrorCode12 is used as the image index for both the normal and the
				// selected state.
				node.ImageIndex = Consts.ErrorCode12;
				node.SelectedImageIndex = Consts.ErrorCode12;
				node.Tag = r;
			}

			listRelationships.SelectedNode = node;
			// Label editing starts at once, and the typed name is then checked in
			// listRelationships_AfterLabelEdit.
			node.BeginEdit();
		
		}

		protected override void OnDeleteClick()
		{	
			TreeNode node = listRelationships.SelectedNode;
			if (node==null)
				return;

			// No deletion happens while the node's label is being edited.
			if (node.IsEditing)
				return;
			
			
			C1.Data.SchemaObjects.Relation rel = ((C1.Data.SchemaObjects.Relation)(listRelationships.SelectedNode.Tag));
			// Whether the relation is in use picks the prompt: a Yes/No message with
			// DeleteRelationPrompt, or MainForm.ConfirmDeletion with the generic prompt.
			bool IsUsed = C1DataSchemaManager.IsObjectInUse(rel);
			bool conf = true;

			if (IsUsed)
			{
				conf = MessageBox.Show(	String.Format(System.Globalization.CultureInfo.CurrentUICulture, Consts.DeleteRelationPrompt, rel.Name), 
					Consts.AppTitle, 
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Question) == DialogResult.Yes;
			}
			else
			{
				conf = MainForm.ConfirmDeletion(String.Format(System.Globalization.CultureInfo.CurrentUICulture, Consts.DeleteObjectPrompt, Consts.RelationCaption, rel));
			}

			if (conf)
			{
				// The relation is located by its name and removed from the schema, then its node
				// is removed from the tree.
				int i = MainForm.ActiveSchema.Relations.IndexOf(rel.Name);
				MainForm.ActiveSchema.Relations.RemoveAt(i);
				TreeNode node1 = ComCtrlServices.FindTreeNodeByTag(listRelationships, rel);
				if (node1!=null)
					node1.Remove();
				// Refreshing the tool buttons also updates the inspected object in the description
				// panel.
				RefreshToolButtonStates();
			}
		}

		public override void RefreshContextMenuState()
		{
			base.RefreshContextMenuState ();

			bool bFocus = false;

			TreeNode node = listRelationships.SelectedNode;

			if (node!=null)
				bFocus = true;
			
			menuEdit.Enabled = bFocus;
			menuDelete.Enabled = bFocus;
			menuRename.Enabled = bFocus;
			menuCopy.Enabled = bFocus;
			// Paste is called with a third argument of true, and its boolean result decides
			// whether Paste is enabled; OnPasteClick calls it without that argument.
			menuPaste.Enabled = MainForm.SchemaController.TableClipboard.Paste(MainForm.ActiveSchema, MainForm.ActiveSchema.Relations, true);
		}

		protected override void RefreshToolButtonStates()
		{
			base.RefreshToolButtonStates();
			TreeNode node = listRelationships.SelectedNode;
			object obj = null;

			if (node!=null)
			{
				obj = node.Tag;
			}

			// The description panel shows the selected node's Tag, or null when nothing is
			// selected.
			MainForm.Current.ObjectDescriptionPanel.InspectedObject = obj;
		}

		protected override void OnRenameClick()
		{
			if (listRelationships.SelectedNode!=null)
				listRelationships.SelectedNode.BeginEdit();
		}

		protected override void OnCopyClick()
		{
			if (listRelationships.SelectedNode != null && listRelationships.SelectedNode.Tag != null)
			{
				// The single selected relation is wrapped in a list because CopyRelationships
				// takes a list.
				ArrayList list = new ArrayList();
				list.Add(listRelationships.SelectedNode.Tag);
				MainForm.SchemaController.TableClipboard.CopyRelationships(list);
			}
		}

		protected override void OnPasteClick()
		{
			MainForm.SchemaController.TableClipboard.Paste(
				MainForm.ActiveSchema, 
				MainForm.ActiveSchema.Relations);
		}

		private void listRelationships_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// WinForms passes a null Label when the edit is cancelled, so nothing is renamed.
			if(e.Label==null)
			{
				e.CancelEdit = true;
				return;
			}

			if (e.Label.Length==0)
			{
				MessageBox.Show(Consts.GetMessageFormat(SchemaCodes.Code301), Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				e.CancelEdit = true;
				return;
			}

			// The comparison ignores case under the invariant culture, so "rel_1" clashes with
			// "Rel_1". A match with the node's own relation is allowed, so changing only the case
			// of its own name passes.
			for(int i=0;i<MainForm.ActiveSchema.Relations.Count;i++)
			{
				if (string.Compare(e.Label, MainForm.ActiveSchema.Relations[i].Name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)					
				{
					if (MainForm.ActiveSchema.Relations[i] != e.Node.Tag) 					
					{
						MessageBox.Show(String.Format(System.Globalization.CultureInfo.CurrentUICulture, Consts.RenameFailedMessage, Consts.GetObjectTypeName(e.Node.Tag), e.Node.Tag), Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						e.CancelEdit = true;
						return;
					}
				}
			}
			
			Relation rel = (Relation)e.Node.Tag;
			// The name is assigned only after every check has passed, then the window title is
			// refreshed.
			rel.Name = e.Label;
			MainForm.Current.UpdateTitle();
			
		}

		private void listRelationships_DoubleClick(object sender, System.EventArgs e)
		{
			// menuEdit_Click ignores its arguments, so nulls are passed.
			menuEdit_Click(null, null);
		}

		private void listRelationships_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar==(char)(Keys.Enter))
				menuEdit_Click(null, null);
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The two checks are independent; a click matches at most one button.
			if(e.Button==btnAdd)
				menuAdd_Click(null, null);

			if(e.Button==btnRemove)
				OnDeleteClick();

		}

		private void RelationshipsListCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			// Keeps the main form's Relations button pushed exactly while this window is visible.
			MainForm.Current.RelationsButton.Pushed = this.Visible;
		}

		private void listRelationships_KeyDown(object sender, KeyEventArgs e)
		{
			// F2 and Delete act only when the selected node's Tag is a Relation.
			if (e.KeyCode==Keys.F2 && listRelationships.SelectedNode != null && listRelationships.SelectedNode.Tag is Relation)
				listRelationships.SelectedNode.BeginEdit();

			if (e.KeyCode==Keys.Delete && listRelationships.SelectedNode != null && listRelationships.SelectedNode.Tag is Relation)
				OnDeleteClick();
			
		}

		protected override void OnMoveDown()
		{
			if (listRelationships.SelectedNode==null) 
				return;
			if (listRelationships.SelectedNode.Tag==null) 
				return;
			
			// Swaps the selected relation with the next node's relation in the schema collection.
			// For example, with A, B, C and B selected, n=1 and nNext=2, giving A, C, B.
			SchemaObjects.Relation currTable = (SchemaObjects.Relation)listRelationships.SelectedNode.Tag;
			TreeNode nextNode = listRelationships.SelectedNode.NextNode;
			if (nextNode==null) 
				return;
			SchemaObjects.Relation nextTable = (SchemaObjects.Relation)nextNode.Tag;

			int n = MainForm.ActiveSchema.Relations.IndexOf(currTable);
			int nNext = MainForm.ActiveSchema.Relations.IndexOf(nextTable);

			if (nNext!=n)
			{
				MainForm.ActiveSchema.Relations.SwapItems(n, nNext);
				// Rebuilding the tree replaces its nodes, so the moved relation's new node is
				// found by tag and selected again.
				MainForm.SchemaController.RefreshRelationsTree();
				TreeNode foundNode = ComCtrlServices.FindTreeNodeByTag(listRelationships, currTable);
				if (foundNode != null)
					listRelationships.SelectedNode = foundNode;
			}
		}

		protected override void OnMoveUp()
		{
			if (listRelationships.SelectedNode==null) 
				return;
			if (listRelationships.SelectedNode.Tag==null) 
				return;
			
			// Mirrors OnMoveDown using the previous node: with A, B, C and B selected, the order
			// becomes B, A, C.
			SchemaObjects.Relation currTable = (SchemaObjects.Relation)listRelationships.SelectedNode.Tag;
			TreeNode prevNode = listRelationships.SelectedNode.PrevNode;
			if (prevNode==null) 
				return;
			SchemaObjects.Relation prevTable = (SchemaObjects.Relation)prevNode.Tag;

			int n = MainForm.ActiveSchema.Relations.IndexOf(currTable);
			int nPrev = MainForm.ActiveSchema.Relations.IndexOf(prevTable);

			if (nPrev!=n)
			{
				MainForm.ActiveSchema.Relations.SwapItems(n, nPrev);
				MainForm.SchemaController.RefreshRelationsTree();
				TreeNode foundNode = ComCtrlServices.FindTreeNodeByTag(listRelationships, currTable);
				if (foundNode != null)
					listRelationships.SelectedNode = foundNode;
			}
		}

		protected override void OnSortClick()
		{
			// Selection sort by Name with string.CompareTo. Each pass finds the smallest name from
			// i onward and swaps it into i; C, A, B becomes A, C, B, then A, B, C. The strict
			// less-than test leaves the first of equal names in place.
			listRelationships.BeginUpdate();
			for(int i=0; i<MainForm.ActiveSchema.Relations.Count; i++)
			{
				Relation tableAt_i = MainForm.ActiveSchema.Relations[i];
				int index = i;
				for(int j=i; j<MainForm.ActiveSchema.Relations.Count; j++)
				{
					if(MainForm.ActiveSchema.Relations[j].Name.CompareTo(tableAt_i.Name) < 0)
					{
						tableAt_i = MainForm.ActiveSchema.Relations[j];
						index = j;
					}
				}
				if(i != index)
				{
					MainForm.ActiveSchema.Relations.SwapItems(i, index);
				}
			}
			// The tree is rebuilt once after sorting, inside BeginUpdate/EndUpdate, to avoid
			// redrawing during the rebuild.
			MainForm.SchemaController.RefreshRelationsTree();
			listRelationships.EndUpdate();
		}

		private void listRelationships_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A right click selects the node under the pointer, so the context menu commands act
			// on that node rather than on the previous selection.
			if(e.Button != MouseButtons.Right) 
				return;

			TreeNode node = ((TreeView)sender).GetNodeAt(e.X, e.Y);
			if(node != null)
				((TreeView)sender).SelectedNode = node;
		}

	}
}
