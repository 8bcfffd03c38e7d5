/*
 * Provides a tool-window panel with a top-docked toolbar holding move-up and move-down buttons,
 * plus a shared context menu, around one items control set through ItemsControl. That control can
 * be a TreeView or a ListView. Assigning ItemsControl hooks the control's focus, selection and
 * label-edit events, which refresh the button states or report renamed items to the schema
 * controller. It also lays the control out below the toolbar panel. Menu and toolbar clicks route
 * to empty virtual hooks; cut, copy, paste and delete are first offered to an active tree label
 * edit through ProcessAccelerator. Selections whose Tag is null are ignored by the Dependencies
 * item and by the move buttons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using C1.Data.Designer.Gui;
using C1.Data.Designer.Common;
using C1.Util.Localization;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// The layout and state logic below does nothing until ItemsControl is assigned.
	/// </summary>
	public class ToolWindowBaseCtrl : System.Windows.Forms.UserControl
	{
		protected internal System.Windows.Forms.Panel panel1;
		protected internal System.Windows.Forms.ToolBar toolBar1;
		protected internal System.Windows.Forms.ContextMenu contextMenu1;
		protected internal System.Windows.Forms.MenuItem menuEdit;
		protected internal System.Windows.Forms.MenuItem menuCut;
		protected internal System.Windows.Forms.MenuItem menuCopy;
		protected internal System.Windows.Forms.MenuItem menuPaste;
		protected internal System.Windows.Forms.MenuItem menuDelete;
		protected internal System.Windows.Forms.MenuItem menuSep1;
		protected internal System.Windows.Forms.MenuItem menuAdd;
		protected internal System.Windows.Forms.MenuItem menuRename;
		protected internal System.Windows.Forms.MenuItem menuSort;
		protected internal System.Windows.Forms.MenuItem menuItem1;
		internal System.Windows.Forms.ToolBarButton MoveUpButton;
		internal System.Windows.Forms.ToolBarButton MoveDownButton;
		protected internal System.Windows.Forms.MenuItem menuItem3;
		protected internal System.Windows.Forms.MenuItem menuDependencies;
		
		/// <summary>
		/// Null until ItemsControl is set; every method checks whether it is a TreeView or a
		/// ListView before casting, so any other control type only gets layout.
		/// </summary>
		private System.Windows.Forms.Control _itemsctrl = null;

		#region Initialization
  
		private System.ComponentModel.Container components = null;

		public ToolWindowBaseCtrl()
		{
			InitializeComponent();
			Localizer.Localize(this, components);
			// Without a current main form the toolbar gets no image list, so the image indexes set
			// on the move buttons have nothing to show.
			if(MainForm.Current != null)
			{
				this.toolBar1.ImageList = MainForm.Current.MainImages;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.MoveUpButton = new System.Windows.Forms.ToolBarButton();
			this.MoveDownButton = new System.Windows.Forms.ToolBarButton();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuDependencies = new System.Windows.Forms.MenuItem();
			this.menuSep1 = new System.Windows.Forms.MenuItem();
			this.menuAdd = new System.Windows.Forms.MenuItem();
			this.menuCut = new System.Windows.Forms.MenuItem();
			this.menuCopy = new System.Windows.Forms.MenuItem();
			this.menuPaste = new System.Windows.Forms.MenuItem();
			this.menuRename = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuSort = new System.Windows.Forms.MenuItem();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.toolBar1});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(200, 24);
			this.panel1.TabIndex = 0;
			// 
			// toolBar1
			// 
			this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.MoveUpButton,
																						this.MoveDownButton});
			this.toolBar1.Divider = false;
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(200, 23);
			this.toolBar1.TabIndex = 0;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// MoveUpButton
			// 
			this.MoveUpButton.ImageIndex = 16;
			this.MoveUpButton.ToolTipText = "Move Up";
			// 
			// MoveDownButton
			// 
			this.MoveDownButton.ImageIndex = 15;
			this.MoveDownButton.ToolTipText = "Move Down";
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuEdit,
																						 this.menuItem3,
																						 this.menuDependencies,
																						 this.menuSep1,
																						 this.menuAdd,
																						 this.menuCut,
																						 this.menuCopy,
																						 this.menuPaste,
																						 this.menuRename,
																						 this.menuDelete,
																						 this.menuItem1,
																						 this.menuSort});
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// menuEdit
			// 
			this.menuEdit.DefaultItem = true;
			this.menuEdit.Index = 0;
			this.menuEdit.Text = "Open";
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "-";
			// 
			// menuDependencies
			// 
			this.menuDependencies.Index = 2;
			this.menuDependencies.Text = "Dependencies...";
			this.menuDependencies.Click += new System.EventHandler(this.menuOpenDep_Click);
			// 
			// menuSep1
			// 
			this.menuSep1.Index = 3;
			this.menuSep1.Text = "-";
			// 
			// menuAdd
			// 
			this.menuAdd.Index = 4;
			this.menuAdd.Text = "Add";
			// 
			// menuCut
			// 
			this.menuCut.Index = 5;
			this.menuCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.menuCut.ShowShortcut = false;
			this.menuCut.Text = "Cut";
			this.menuCut.Click += new System.EventHandler(this.OnCutMenuClick);
			// 
			// menuCopy
			// 
			this.menuCopy.Index = 6;
			this.menuCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menuCopy.ShowShortcut = false;
			this.menuCopy.Text = "Copy";
			this.menuCopy.Click += new System.EventHandler(this.OnCopyMenuClick);
			// 
			// menuPaste
			// 
			this.menuPaste.Index = 7;
			this.menuPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.menuPaste.ShowShortcut = false;
			this.menuPaste.Text = "Paste";
			this.menuPaste.Click += new System.EventHandler(this.OnPasteMenuClick);
			// 
			// menuRename
			// 
			this.menuRename.Index = 8;
			this.menuRename.Text = "Rename";
			this.menuRename.Click += new System.EventHandler(this.OnRenameMenuClick);
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 9;
			this.menuDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.menuDelete.ShowShortcut = false;
			this.menuDelete.Text = "Delete";
			this.menuDelete.Click += new System.EventHandler(this.OnDeleteMenuClick);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 10;
			this.menuItem1.Text = "-";
			// 
			// menuSort
			// 
			this.menuSort.Index = 11;
			this.menuSort.Text = "Sort by Name";
			this.menuSort.Click += new System.EventHandler(this.OnSortClick);
			// 
			// ToolWindowBaseCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1});
			this.Name = "ToolWindowBaseCtrl";
			this.Size = new System.Drawing.Size(200, 248);
			this.Resize += new System.EventHandler(this.OnSizeChanged);
			this.Load += new System.EventHandler(this.OnLoad);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region Member: ItemsControl
		public System.Windows.Forms.Control ItemsControl
		{
			get
			{
				return _itemsctrl;
			}
			// Each assignment adds handlers to the new control, giving a TreeView its label-edit
			// and selection handlers and a ListView the matching pair, and then sizes it to fill
			// the area below the toolbar.
			set
			{
				_itemsctrl = value;
				// Entering the control refreshes the move buttons so they match the current
				// selection when focus returns.
				_itemsctrl.Enter += new EventHandler(_itemsCtrl_GotFocus);

				if(_itemsctrl is TreeView)
				{
					TreeView tv = (TreeView)_itemsctrl;

					tv.AfterLabelEdit += new NodeLabelEditEventHandler(tv_AfterLabelEdit);
					tv.AfterSelect += new TreeViewEventHandler(treeView1_AfterSelect);
				}

				if(_itemsctrl is ListView)
				{
					ListView lv = (ListView)_itemsctrl;

					lv.AfterLabelEdit += new LabelEditEventHandler(lv_AfterLabelEdit);
					lv.SelectedIndexChanged += new EventHandler(lv_SelectedIndexChanged);
				}

				OnSizeChanged();
			}
		}

		private void _itemsCtrl_GotFocus(object sender, EventArgs e)
		{
			RefreshToolButtonStates();
		}

		private void lv_SelectedIndexChanged(object sender, EventArgs e)
		{
			RefreshToolButtonStates();
		}

		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			RefreshToolButtonStates();
		}

		/// <summary>
		/// After a tree label edit, the selected node's Tag is passed to the schema controller, or
		/// null if no node is selected.
		/// </summary>
		private void tv_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			object modified = null;

			if(_itemsctrl is TreeView)
			{
				TreeView tv = (TreeView)_itemsctrl;
				if(tv.SelectedNode != null)
					modified = tv.SelectedNode.Tag;
			}

			MainForm.SchemaController.RefreshDesignerInfo(modified, true);
		}

		private void lv_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			object modified = null;

			if(_itemsctrl is ListView)
			{
				ListView lv = (ListView)_itemsctrl;
				// Only a single selection counts; with zero or several selected items, null is
				// passed.
				if(lv.SelectedItems.Count == 1)
					modified = lv.SelectedItems[0].Tag;
			}

			MainForm.SchemaController.RefreshDesignerInfo(modified, true);

		}
		#endregion

		#region Member: Text
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				// When the control is hosted in a ToolWindowContainerCtrl, the new text is copied
				// to that container's title so the caption follows Text.
				if(Parent is ToolWindowContainerCtrl)
				{
					ToolWindowContainerCtrl tw = (ToolWindowContainerCtrl)Parent;
					tw._title.Text = value;
				}
			}
		}

		#endregion

		#region Event Handlers
		private void OnSizeChanged(object sender, System.EventArgs e)
		{
			OnSizeChanged();
		}

		/// <summary>
		/// Places the items control directly under the toolbar panel and gives it the remaining
		/// client area; for example, with client height 248 and panel height 24, it gets Top 24 and
		/// Height 224.
		/// </summary>
		private void OnSizeChanged()
		{
			if(_itemsctrl != null)
			{
				_itemsctrl.Top = this.panel1.Height;
				_itemsctrl.Left = 0;
				_itemsctrl.Height = this.ClientSize.Height - this.panel1.Height;
				_itemsctrl.Width = this.panel1.Width;
			}
		}

		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			RefreshContextMenuState();
		}

		/// <summary>
		/// Dependencies is enabled only when the selection has a non-null Tag; for a ListView the
		/// first selected item decides, and with nothing selected the previous Enabled value stays.
		/// </summary>
		public virtual void RefreshContextMenuState()
		{
			if(_itemsctrl is TreeView)
			{
				TreeView tv = (TreeView)ItemsControl;
				menuDependencies.Enabled = tv.SelectedNode != null
					&& tv.SelectedNode.Tag != null;
			}
			else if(_itemsctrl is ListView)
			{
				ListView lv = (ListView)ItemsControl;
				if(lv.SelectedItems.Count > 0)
				{
					menuDependencies.Enabled = 
						(lv.SelectedItems[0].Tag != null);
				}
			}
		}
        
		protected virtual void OnCopyClick()
		{
		}

		protected virtual void OnCutClick()
		{
		}

		protected virtual void OnPasteClick()
		{
		}

		protected virtual void OnDeleteClick()
		{
		}

		protected virtual void OnRenameClick()
		{
		}

		protected virtual void OnSortClick()
		{
		}

		protected virtual void OnMoveUp()
		{
		}

		protected virtual void OnMoveDown()
		{
		}

		/// <summary>
		/// If a tree label is being edited, the message goes to the edit box and OnCutClick is
		/// skipped.
		/// </summary>
		internal void OnCutMenuClick(object sender, System.EventArgs e)
		{
			if(ProcessAccelerator(0x300, 0, 0)) return;
			OnCutClick();
		}

		internal void OnCopyMenuClick(object sender, System.EventArgs e)
		{
			if(ProcessAccelerator(0x301, 0, 0)) return;
			OnCopyClick();
		}
        
		internal void OnPasteMenuClick(object sender, System.EventArgs e)
		{
			if(ProcessAccelerator(0x302, 0, 0)) return;
			OnPasteClick();
		}

		internal void OnRenameMenuClick(object sender, System.EventArgs e)
		{
			OnRenameClick();		
		}

		internal void OnDeleteMenuClick(object sender, System.EventArgs e)
		{
			// Delete passes its own message and parameter values but follows the same rule: an
			// active label edit takes the message instead of OnDeleteClick.
			if(ProcessAccelerator(0x100, 0x2E, 0)) return;
			OnDeleteClick();		
		}
        
		private void OnSortClick(object sender, System.EventArgs e)
		{
			OnSortClick();		
		}

      
		/// <summary>
		/// Only the two move buttons are handled; clicks on any other button are ignored.
		/// </summary>
		private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if(e.Button.Equals(MoveDownButton))
			{
				OnMoveDown();
				return;
			}
			if(e.Button.Equals(MoveUpButton))
			{
				OnMoveUp();
				return;
			}
		}

		/// <summary>
		/// Removing and re-adding the move buttons puts them after any buttons already on toolBar1,
		/// then their initial enabled state is set.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			this.toolBar1.Buttons.Remove(this.MoveUpButton);
			this.toolBar1.Buttons.Remove(this.MoveDownButton);
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[]{this.MoveUpButton,
																				   this.MoveDownButton});
			RefreshToolButtonStates();
		}

		/// <summary>
		/// Down is enabled when a later sibling or item exists and up when an earlier one exists.
		/// For example, in a 3-item ListView with index 2 selected, down is off (2 &lt; 2 is false)
		/// and up is on. A missing or untagged selection disables both.
		/// </summary>
		protected virtual void RefreshToolButtonStates()
		{
			bool upenabled = false;
			bool downenabled = false;

			if(_itemsctrl is TreeView)
			{
				TreeView tv = (TreeView)_itemsctrl;
                
				if(tv.SelectedNode != null && tv.SelectedNode.Tag != null)
				{
					downenabled = (tv.SelectedNode.NextNode != null);
					upenabled = (tv.SelectedNode.PrevNode != null);
				}

			}
			else if(_itemsctrl is ListView)
			{
				ListView lv = (ListView)_itemsctrl;
				if(lv.SelectedItems.Count == 1 &&
					lv.SelectedItems[0].Tag != null)
				{
					downenabled = (lv.SelectedItems[0].Index < lv.Items.Count-1);
					upenabled = (lv.SelectedItems[0].Index > 0);
				}
			}

			MoveUpButton.Enabled = upenabled;
			MoveDownButton.Enabled = downenabled;
		}


		#endregion

		#region Public/Internal methods

		/// <summary>
		/// Only on Win32NT or Win32Windows, and only while the tree's selected node is being
		/// edited, this asks the tree for a handle by message and forwards msg, wparam and lparam
		/// to it. It then returns true so the caller skips its own action; otherwise it returns
		/// false.
		/// </summary>
		protected bool ProcessAccelerator(int msg, int wparam, int lparam)
		{
			if(Environment.OSVersion.Platform == PlatformID.Win32NT
				|| Environment.OSVersion.Platform == PlatformID.Win32Windows)
			{
				if(_itemsctrl is TreeView)
				{
					TreeView tv = (TreeView)_itemsctrl;

					if(tv.SelectedNode != null &&
						tv.SelectedNode.IsEditing)
					{
						IntPtr edit = NativeMethods.SendMessage(tv.Handle, 0x110F, 
							IntPtr.Zero, IntPtr.Zero);

						NativeMethods.SendMessage(
							edit, msg, new IntPtr(wparam), new IntPtr(lparam));
						
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Shows dependencies for the selected node's Tag, or for a ListView the first selected
		/// item's Tag; nothing happens without a tagged selection.
		/// </summary>
		private void menuOpenDep_Click(object sender, System.EventArgs e)
		{
			if(ItemsControl is TreeView)
			{
				TreeView tv = (TreeView)ItemsControl;

				if(tv.SelectedNode != null &&
					tv.SelectedNode.Tag != null)
				{
					MainForm.SchemaController.ShowDependencies(
						tv.SelectedNode.Tag);
				}
			}
			else if(ItemsControl is ListView)
			{
				ListView lv = (ListView)ItemsControl;
				if(lv.SelectedItems.Count > 0 &&
					lv.SelectedItems[0].Tag != null)
				{
					MainForm.SchemaController.ShowDependencies(
						lv.SelectedItems[0].Tag);
				}
			}
		}
	}
}
