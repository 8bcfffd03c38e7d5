/*
 * Shows the active schema's data set definitions in a tree view and lets the user add, open,
 * preview, rename, delete, copy, paste, reorder and sort them. Each node's Tag holds its schema
 * object: Diagram or DataSetDef at the top level, TableView beneath it. Structural changes go
 * through MainForm.ActiveSchema and MainForm.SchemaController, which rebuilds the tree; afterwards
 * the moved node is found again by its Tag. Double-click is split across handlers: MouseDown
 * stores the click count in testClicks, and BeforeCollapse/BeforeExpand use it to open the
 * designer instead of toggling the branch.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms; 
using System.Drawing;
using System.ComponentModel;
using C1.Data.SchemaObjects;
using C1.Data.Designer.Common;
using C1.Util.Localization;
using Consts = App.Data.Consts;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Управление списком схем.
	/// </summary>
	public class DiagramsListCtrl : C1.Data.Designer.Gui.ToolWindowBaseCtrl
	{
		#region Components

	
		/// <summary>
		/// Tree of data set definitions. Nodes are found again by their Tag via
		/// ComCtrlServices.FindTreeNodeByTag, so each Tag must stay the same object as the one in
		/// the schema collections.
		/// </summary>
		private System.Windows.Forms.TreeView listDiagrams;
		private System.Windows.Forms.ToolBarButton bAdd;
		private System.Windows.Forms.ToolBarButton bRemove;
		private System.Windows.Forms.MenuItem previewDataMenuItem;
		/// <summary>
		///  Обязательная переменная конструктора.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		#endregion

		public DiagramsListCtrl()
		{
			InitializeComponent();

			// Localization runs after InitializeComponent so that every control and component it
			// touches already exists.
			Localizer.Localize(this, components);

			// Hands the tree to the base tool window as its items control.
			this.ItemsControl = listDiagrams;
			// MainForm.Current can be null; in that case the image list and the selection-sync
			// registration are both skipped.
			if (MainForm.Current != null)
				this.listDiagrams.ImageList = MainForm.Current.MainImages;

			//регистрируем контрол, чтобы синхронизировать выделение
			if (MainForm.Current != null)
				MainForm.SchemaController.DataSetDefsTree = listDiagrams;

			this.Text = Consts.DataSetsCaption;

			//вырезать нельзя
			menuCut.Visible = false;
			// Cut is also disabled, not only hidden, so it cannot be triggered while hidden.
			menuCut.Enabled = false;
		}

		#region Dispose
		/// <summary>
		/// Очистить все используемые ресурсы.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listDiagrams = new System.Windows.Forms.TreeView();
			this.bAdd = new System.Windows.Forms.ToolBarButton();
			this.bRemove = new System.Windows.Forms.ToolBarButton();
			this.previewDataMenuItem = new System.Windows.Forms.MenuItem();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			//добавляем кнопки
			this.toolBar1.Buttons.AddRange(new ToolBarButton[]{bAdd, bRemove});
			this.toolBar1.ButtonClick+=new ToolBarButtonClickEventHandler(toolBar1_ButtonClick);

			this.contextMenu1.MenuItems.AddRange(new MenuItem[]{previewDataMenuItem});
			this.menuEdit.Click+=new EventHandler(this.menuShowDiagram_Click);
			this.menuAdd.Click+=new EventHandler(this.menuAdd_Click);
			this.listDiagrams.ContextMenu = this.contextMenu1;
			this.listDiagrams.ImageIndex = -1;
			this.listDiagrams.LabelEdit = true;
			this.listDiagrams.Location = new System.Drawing.Point(32, 56);
			this.listDiagrams.Name = "listDiagrams";
			this.listDiagrams.SelectedImageIndex = -1;
			this.listDiagrams.Size = new System.Drawing.Size(136, 160);
			this.listDiagrams.TabIndex = 1;
			this.listDiagrams.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listDiagrams_KeyDown);
			this.listDiagrams.MouseDown+=new MouseEventHandler(listDiagrams_MouseDown);
			this.listDiagrams.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listDiagrams_KeyPress);
			this.listDiagrams.DoubleClick += new System.EventHandler(this.listDiagrams_DoubleClick);
			this.listDiagrams.AfterLabelEdit+=new NodeLabelEditEventHandler(listDiagrams_AfterLabelEdit);
			this.listDiagrams.BeforeCollapse += new TreeViewCancelEventHandler(listDiagrams_BeforeCollapse);
			this.listDiagrams.BeforeExpand += new TreeViewCancelEventHandler(listDiagrams_BeforeExpand);
			this.listDiagrams.BeforeLabelEdit+=new NodeLabelEditEventHandler(listDiagrams_BeforeLabelEdit);

			this.bAdd.ImageIndex = 11;
			this.bAdd.ToolTipText = "Add";
			this.bRemove.ImageIndex = 1;
			this.bRemove.ToolTipText = "Remove";

			//previewDataMenuItem
			this.previewDataMenuItem.Index = 1;
			this.previewDataMenuItem.Text = "Preview data";
			this.previewDataMenuItem.Click += new System.EventHandler(this.previewDataMenuItem_Click);

			//DiagramsListCtrl
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.listDiagrams);
			this.Name = "DiagramsListCtrl";
			this.VisibleChanged+=new EventHandler(DiagramsListCtrl_VisibleChanged);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Methods

		#region Новая схема

		/// <summary>
		/// Builds a unique name from the data set caption plus "_", creates a DataSetDef for the
		/// active schema and adds a node tagged with it if none exists. It then selects the node
		/// and starts label editing so the user can rename it at once; AfterLabelEdit validates the
		/// new name.
		/// </summary>
		private void menuAdd_Click(object sender, EventArgs e)
		{
			//получить имя новой схемы
			string diagName = Schema.GetUniqueName(MainForm.ActiveSchema.DataSetDefs,	Consts.DataSetCaption + "_", Consts.DataSetCaption);

            DataSetDef diagram = new DataSetDef(MainForm.ActiveSchema);
            diagram.Name = diagName;
			
			TreeNode node = ComCtrlServices.FindTreeNodeByTag(this.listDiagrams, diagram);
			if (node == null)
			{
				node = this.listDiagrams.Nodes.Add(diagram.Name);
				node.ImageIndex = Consts.ErrorCode10;
				// The selected image is set equal to the normal image so the icon does not change
				// on selection.
				node.SelectedImageIndex = node.ImageIndex;
				node.Tag = diagram;
			}
			this.listDiagrams.SelectedNode = node;
			node.BeginEdit();
		}

		#endregion
		#region Отобразить схему

		/// <summary>
		/// Opens the designer only for a node tagged with a Diagram; other tags such as TableView
		/// are ignored. Double-click, Enter and BeforeCollapse all route here.
		/// </summary>
		private void menuShowDiagram_Click(object sender, EventArgs e)
		{
            if (this.listDiagrams.SelectedNode != null && this.listDiagrams.SelectedNode.Tag is Diagram)
			{
                Diagram diag = (Diagram)this.listDiagrams.SelectedNode.Tag;
				if (diag != null)
					MainForm.SchemaController.OpenDesigner(diag); 
			}
		}

		#endregion
		#region Удалить схему

		/// <summary>
		/// Deletes the selected Diagram after confirmation: it removes the schema entry, then the
		/// tree node, then refreshes the toolbar buttons.
		/// </summary>
		protected override void OnDeleteClick()
		{
            if (this.listDiagrams.SelectedNode != null && this.listDiagrams.SelectedNode.Tag is Diagram)
			{
                if (this.listDiagrams.SelectedNode.IsEditing)
                    return; //пользователь удаляет последний символ при редактировании-проверено

                Diagram diag = (Diagram)this.listDiagrams.SelectedNode.Tag;
				if (MainForm.ConfirmDeletion(String.Format(CultureInfo.CurrentUICulture, Consts.DeleteObjectPrompt, Consts.DataSetCaption, diag)))
				{
					// The schema entry is located by the diagram's name, while the tree node is
					// located by its Tag object.
					int docInd = MainForm.ActiveSchema.DataSetDefs.IndexOf(diag.Name);

					MainForm.ActiveSchema.DataSetDefs.RemoveAt(docInd);

					TreeNode node = ComCtrlServices.FindTreeNodeByTag(this.listDiagrams, diag);
					if (node != null)
						node.Remove();
					this.RefreshToolButtonStates();
				}
			}
        }
		#endregion
		#region Переименование схемы
		/// <summary>
		/// Обработчик завершения редактирования ноды дерева
		/// </summary>
		private void listDiagrams_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// A null label means the edit ended with no new text, so the old name is kept.
			if (e.Label == null) //пользователь нажал ESC
			{
				e.CancelEdit = true;
				return;
			}

			// An empty name is rejected with a warning and the edit is cancelled.
			if (e.Label.Length == 0)
			{
				MessageBox.Show(Consts.GetMessageFormat(SchemaCodes.Code201), Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				e.CancelEdit = true;
				return;
			}
			//сравниваем с именами других наборов данных
			for (int i = 0; i < MainForm.ActiveSchema.DataSetDefs.Count; i++)
			{
				// The comparison ignores case and uses the invariant culture, so "Orders" and
				// "ORDERS" clash. The node's own object is skipped, so renaming "Orders" to
				// "orders" succeeds.
				if (string.Compare(
						e.Label, 
						MainForm.ActiveSchema.DataSetDefs[i].Name,
						true,
						CultureInfo.InvariantCulture) == 0
					&&
					MainForm.ActiveSchema.DataSetDefs[i] != e.Node.Tag)
				{
					MessageBox.Show(
						string.Format(
						CultureInfo.CurrentUICulture, Consts.RenameFailedMessage, Consts.GetObjectTypeName(e.Node.Tag), e.Node.Tag)
						, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					e.CancelEdit = true;
					return;
				}
			}
            ((Diagram)e.Node.Tag).Name = e.Label;

			// The main window title is refreshed after every accepted rename.
			MainForm.Current.UpdateTitle();
        }
			
		#endregion

		#region Вспомогательные функции
		/// <summary>
		/// Обновляет доступность/недоступность пунктов контекстного меню.
		/// </summary>
		public override void RefreshContextMenuState()
		{
			base.RefreshContextMenuState();

            // Delete, Rename, Edit, Preview and Copy are enabled only when the selection is tagged
            // with a Diagram.
            bool isDiagramSelected = this.listDiagrams.SelectedNode != null && this.listDiagrams.SelectedNode.Tag is Diagram;
			menuDelete.Enabled = isDiagramSelected;
			menuRename.Enabled = isDiagramSelected;
			menuEdit.Enabled = isDiagramSelected;
            previewDataMenuItem.Enabled = isDiagramSelected;
			menuCopy.Enabled = isDiagramSelected;
			

			// The Paste item's state comes from the clipboard's Paste call with a third argument
			// of true. OnPasteClick uses the two-argument form.
			menuPaste.Enabled = MainForm.SchemaController.TableClipboard.Paste(MainForm.ActiveSchema, MainForm.ActiveSchema.DataSetDefs, true);

		}

		protected override void RefreshToolButtonStates()
		{
			base.RefreshToolButtonStates();

			// A null selection leaves tag null, which disables Remove and clears the description
			// panel.
			TreeNode node = this.listDiagrams.SelectedNode;
			object tag = null;
			if (node != null)
			{
				tag = node.Tag;
			}

			bRemove.Enabled = tag is Diagram;

			// The description panel always shows the selected node's Tag, whether or not it is a
			// Diagram.
			MainForm.Current.ObjectDescriptionPanel.InspectedObject = tag;
		}
		#endregion

		#endregion

		#region Events

		protected override void OnRenameClick()
		{
			// Label editing is started only on Diagram nodes, matching the rule in
			// BeforeLabelEdit.
			if ((this.listDiagrams.SelectedNode != null && this.listDiagrams.SelectedNode.Tag is Diagram))
			{
				this.listDiagrams.SelectedNode.BeginEdit();
			}
		}
        
		private void listDiagrams_DoubleClick(object sender, EventArgs e)
		{
			menuShowDiagram_Click(null, null);
		}

		private void listDiagrams_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter opens the designer, the same as double-click.
			if (e.KeyChar == '\r')
			{
				menuShowDiagram_Click(null, null);
			}
		}

		/// <summary>
		/// Two independent checks; a click matches at most one button.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == bAdd)
			{
				menuAdd_Click(null, null);
			}
			if (e.Button == bRemove)
			{
				this.OnDeleteClick();
			}
		}

		protected override void OnCopyClick()
		{
			// The single selected Diagram is wrapped in a list because CopyDiagrams takes a
			// collection.
			if ((this.listDiagrams.SelectedNode != null && this.listDiagrams.SelectedNode.Tag is Diagram))
			{
				ArrayList arr = new ArrayList();
				arr.Add(this.listDiagrams.SelectedNode.Tag);
				MainForm.SchemaController.TableClipboard.CopyDiagrams(arr);
			} 
		}

		protected override void OnPasteClick()
		{			
			// The whole tree is rebuilt only when Paste reports success.
			if (MainForm.SchemaController.TableClipboard.Paste(MainForm.ActiveSchema, MainForm.ActiveSchema.DataSetDefs))
			{
				MainForm.SchemaController.RefreshDataSetDefsTree();
			}
		}

		private void DiagramsListCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			// Keeps the main form's data sets toolbar button pressed exactly while this window is
			// visible.
			MainForm.Current.DataSetsButton.Pushed = this.Visible;
		}

		private void listDiagrams_KeyDown(object sender, KeyEventArgs e)
		{
			// F2 starts renaming and Delete deletes, but only when a Diagram node is selected.
			if (e.KeyCode == Keys.F2 && 
                this.listDiagrams.SelectedNode != null && this.listDiagrams.SelectedNode.Tag is Diagram)
			{
				this.listDiagrams.SelectedNode.BeginEdit();
			}

			if (e.KeyCode == Keys.Delete && 
                this.listDiagrams.SelectedNode != null && this.listDiagrams.SelectedNode.Tag is Diagram)
			{
                this.OnDeleteClick();
			}
		}
		#endregion

		#region Move up, down; сортировка по алфавиту
		/// <summary>
		/// Swaps the selected node with its next sibling. For a TableView, the swap happens in the
		/// parent DataSetDef's TableViews and only that node is refreshed. For any other tag, the
		/// node is treated as a DataSetDef, the swap happens in the schema collection and the whole
		/// tree is rebuilt. Example: tables A, B, C with B selected give indexSD 1 and indexNext 2,
		/// so the order becomes A, C, B and B's rebuilt node is reselected. The last sibling does
		/// nothing.
		/// </summary>
		protected override void OnMoveDown()
		{
			if (this.listDiagrams.SelectedNode == null) return;
			if (this.listDiagrams.SelectedNode.Tag == null) return;

			if (this.listDiagrams.SelectedNode.Tag is TableView)
			{
				//корректируем положение таблицы в схеме, чтобы схема перестроилась без рассыпухи
				DataSetDef ds = this.listDiagrams.SelectedNode.Parent.Tag as DataSetDef;
				TableView sd = (TableView)this.listDiagrams.SelectedNode.Tag;
				if (this.listDiagrams.SelectedNode.NextNode == null) return;
				TableView next = (TableView)this.listDiagrams.SelectedNode.NextNode.Tag;

				int indexSD = ds.TableViews.IndexOf(sd);
				int indexNext = ds.TableViews.IndexOf(next);
				// Equal indexes mean there is nothing to swap, so no refresh happens.
				if (indexNext != indexSD)
				{
					ds.TableViews.Swap(indexSD, indexNext);

					MainForm.SchemaController.RefreshDataSetDefNode(ds);
					//восстанавливаем новую ноду сдвинутой таблицы(связанной с ней) после обновления дерева
					TreeNode newNode = ComCtrlServices.FindTreeNodeByTag(this.listDiagrams, sd);
					if (newNode != null)
					{
						this.listDiagrams.SelectedNode = newNode;
					}
				}
			}
			else
			{
                // Every tag that is not a TableView is cast to DataSetDef here.
                DataSetDef se = (DataSetDef)this.listDiagrams.SelectedNode.Tag;
                if (this.listDiagrams.SelectedNode.NextNode == null) return;
                DataSetDef next = (DataSetDef)this.listDiagrams.SelectedNode.NextNode.Tag;

				int indexSchemeElement = MainForm.ActiveSchema.DataSetDefs.IndexOf(se);
				int indexNext = MainForm.ActiveSchema.DataSetDefs.IndexOf(next);
				if (indexNext != indexSchemeElement)
				{
					MainForm.ActiveSchema.DataSetDefs.SwapItems(indexSchemeElement, indexNext);

					MainForm.SchemaController.RefreshDataSetDefsTree();
					//восстанавливаем новую ноду сдвинутой схемы(связанной с ней) после обновления дерева
					TreeNode newNode = ComCtrlServices.FindTreeNodeByTag(this.listDiagrams, se);
					if (newNode != null)
					{
						this.listDiagrams.SelectedNode = newNode;
					}
				}
			}
		}

		/// <summary>
		/// Mirrors OnMoveDown using the previous sibling. With A, B, C and B selected, the order
		/// becomes B, A, C; the first sibling does nothing.
		/// </summary>
		protected override void OnMoveUp()
		{
			if (this.listDiagrams.SelectedNode == null) return;
			if (this.listDiagrams.SelectedNode.Tag == null) return;

			if (this.listDiagrams.SelectedNode.Tag is TableView)
			{
				//корректируем положение таблицы в схеме, чтобы схема перестроилась без рассыпухи
				DataSetDef ds = this.listDiagrams.SelectedNode.Parent.Tag as DataSetDef;
				TableView sd = (TableView)this.listDiagrams.SelectedNode.Tag;
				if (this.listDiagrams.SelectedNode.PrevNode == null) return;
				TableView prev = (TableView)this.listDiagrams.SelectedNode.PrevNode.Tag;

				int indexSD = ds.TableViews.IndexOf(sd);
				int indexPrev = ds.TableViews.IndexOf(prev);
				if (indexSD != indexPrev)
				{
					ds.TableViews.Swap(indexSD, indexPrev);

					MainForm.SchemaController.RefreshDataSetDefNode(ds);
					//восстанавливаем новую ноду сдвинутой таблицы(связанной с ней) после обновления дерева
					TreeNode newNode = ComCtrlServices.FindTreeNodeByTag(this.listDiagrams, sd);
					if (newNode != null)
					{
						this.listDiagrams.SelectedNode = newNode;
					}
				}
			}
			else 
			{
                DataSetDef se = (DataSetDef)this.listDiagrams.SelectedNode.Tag;
                if (this.listDiagrams.SelectedNode.PrevNode == null) return;
                DataSetDef prev = (DataSetDef)this.listDiagrams.SelectedNode.PrevNode.Tag;

				int indexSchemeElement = MainForm.ActiveSchema.DataSetDefs.IndexOf(se);
				int indexPrev = MainForm.ActiveSchema.DataSetDefs.IndexOf(prev);
				if (indexSchemeElement != indexPrev)
				{
					MainForm.ActiveSchema.DataSetDefs.SwapItems(indexSchemeElement, indexPrev);

					MainForm.SchemaController.RefreshDataSetDefsTree();
					//восстанавливаем новую ноду сдвинутой схемы(связанной с ней) после обновления дерева
					TreeNode newNode = ComCtrlServices.FindTreeNodeByTag(this.listDiagrams, se);
					if (newNode != null)
					{
						this.listDiagrams.SelectedNode = newNode;
					}
				}
			}
		}

		/// <summary>
		/// Selection sort by Name using String.CompareTo. If a TableView is selected, only that
		/// data set's tables are sorted and one node is refreshed. Otherwise all data set
		/// definitions are sorted and the tree is rebuilt. Example: C, A, B has i=0 find A at 1 and
		/// swap, giving A, C, B, then i=1 finds B at 2, giving A, B, C.
		/// </summary>
		protected override void OnSortClick()
		{
			// BeginUpdate suppresses repainting during the swaps. Both branches call EndUpdate
			// before leaving.
			this.listDiagrams.BeginUpdate();

			//sort by selected node
			TreeNode node = this.listDiagrams.SelectedNode;
			if (node != null && node.Tag is TableView)
			{
				//sort table views
				DataSetDef ds = ((TableView)node.Tag).Diagram as DataSetDef;
				for (int i = 0; i < ds.TableViews.Count; i++)
				{
					TableView tmp = ds.TableViews[i];
					int index = i;

					for (int j = i; j < ds.TableViews.Count; j++)
					{
						// The strict less-than keeps the earlier of two equal names, so items with
						// the same name are not swapped.
						if (ds.TableViews[j].Name.CompareTo(tmp.Name) < 0)
						{
							tmp = ds.TableViews[j];
							index = j;
						}
					}
					if (i != index)
						ds.TableViews.Swap(i, index);
				}

				MainForm.SchemaController.RefreshDataSetDefNode(ds);
				this.listDiagrams.EndUpdate();
				
				return;
			}
			//sort data set defs
			for (int i = 0; i < MainForm.ActiveSchema.DataSetDefs.Count; i++)
			{
                DataSetDef ds = MainForm.ActiveSchema.DataSetDefs[i];
				int index = i;

				for (int j = i; j < MainForm.ActiveSchema.DataSetDefs.Count; j++)
				{
					if (MainForm.ActiveSchema.DataSetDefs[j].Name.CompareTo(ds.Name) < 0)
					{
						ds = MainForm.ActiveSchema.DataSetDefs[j];
						index = j;
					}
				}
				if (i != index)
					MainForm.ActiveSchema.DataSetDefs.SwapItems(i, index);
			}

			MainForm.SchemaController.RefreshDataSetDefsTree();
			
			this.listDiagrams.EndUpdate();
		}

		private void listDiagrams_MouseDown(object sender, MouseEventArgs e)
		{
			// The left-button click count is stored for BeforeCollapse, which treats 2 or more as
			// a double click.
			if (e.Button == MouseButtons.Left)
			{
				testClicks = e.Clicks;
			}
			if (e.Button == MouseButtons.Right)
			{
				// A right click selects the node under the cursor so the context menu acts on it.
				TreeNode node = this.listDiagrams.GetNodeAt(e.X, e.Y);
				if (node != null)
					this.listDiagrams.SelectedNode = node;
			}
		}

		/// <summary>
		/// Click count from the last left MouseDown. It is reset to 0 once a double click has been
		/// consumed.
		/// </summary>
		int testClicks = 0;

		/// <summary>
		/// Same as opening the designer, but the designer opens in GuiStateEnum.Preview state.
		/// </summary>
		private void previewDataMenuItem_Click(object sender, EventArgs e)
		{
            if (this.listDiagrams.SelectedNode != null && this.listDiagrams.SelectedNode.Tag is Diagram)
			{
                Diagram diag = (Diagram)this.listDiagrams.SelectedNode.Tag;
				if (diag != null)
					MainForm.SchemaController.OpenDesignerWith(diag, GuiStateEnum.Preview); 
			}
		}

		#endregion

		#region Переименование схемы при даблклике
		//метод срабатывает до того, как сработает полиция мыши дерева
		void listDiagrams_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
		{
			// On a double click the counter is cleared, and the expand or collapse is cancelled in
			// favour of opening the designer. The exception is a click left of the node's bounds
			// by more than the image width plus 2 pixels, which still toggles. Example: with
			// bounds starting at X 40 and 16-pixel images, clicks at X below 22 toggle the branch.
			if (testClicks >= 2)
			{
				testClicks = 0;
				Point pt = this.listDiagrams.PointToClient(Control.MousePosition);
				TreeNode node = this.listDiagrams.GetNodeAt(pt);
				if (node != null)
				{
					Rectangle r = node.Bounds;
					if (pt.X < r.Left - this.listDiagrams.ImageList.ImageSize.Width - 2)
					{
						return;
					}
				}

				e.Cancel = true;
				this.menuShowDiagram_Click(null, null); //перехватываем собственный обработчик DoubleClick дерева - разворачивание ветви отменяется
			}
		}

		void listDiagrams_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			// Expanding uses the same double-click rule as collapsing.
			this.listDiagrams_BeforeCollapse(sender, e);
		}

		private void listDiagrams_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
            // Only Diagram nodes may be renamed; editing any other node is cancelled before it
            // starts.
            if (!(e.Node.Tag is Diagram))
				e.CancelEdit = true;
		}	
		#endregion
	}
}
