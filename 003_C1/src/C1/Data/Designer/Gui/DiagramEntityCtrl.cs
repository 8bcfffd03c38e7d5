/*
 * Shows one table or view as a movable, resizable box on a diagram panel: a title label over a
 * list of its fields, with context menus for cut, copy, paste, delete and field editing. Mouse
 * handlers on the title and the control drive moving, edge resizing and relationship dragging.
 * Results are written into the entity's DesignTimeInfo, and the DiagramDesignerCtrl held in
 * Designer is told about each change. Some state is shared only through UI properties: the current
 * Cursor decides whether a press starts a resize, and BackColor doubles as the active flag. In
 * composite mode a second, checkable list maps view fields into the composite table being
 * designed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Designer.Common;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// The entity is either a Table or a TableView, and most members cast _entity to one of the
	/// two. Designer must be set before the mouse, menu and paint handlers run, because they use it
	/// without a null check.
	/// </summary>
	public class DiagramEntityCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ContextMenu _entityMenu;
		private System.Windows.Forms.MenuItem _menuItemFields;
		private System.Windows.Forms.MenuItem _menuItemSep1;
		private System.Windows.Forms.MenuItem _menuItemRetrieveFields;
		private System.Windows.Forms.MenuItem _menuItemSep3;
		private System.Windows.Forms.MenuItem _menuItemCut1;
		private System.Windows.Forms.MenuItem _menuItemCopy1;
		private System.Windows.Forms.MenuItem _menuItemPaste1;
		private System.Windows.Forms.ContextMenu _fieldMenu;
		private System.Windows.Forms.MenuItem _menuItemEdit;
		private System.Windows.Forms.MenuItem _menuItemSep4;
		private System.Windows.Forms.MenuItem _menuItemCut2;
		private System.Windows.Forms.MenuItem _menuItemCopy2;
		private System.Windows.Forms.MenuItem _menuItemPaste2;
		private System.Windows.Forms.MenuItem _menuItemDelete2;
		internal System.Windows.Forms.Label TitleLabel;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ListBox listFields;
		private CheckedListBox2 listFields2;
		private System.Windows.Forms.MenuItem _menuItemDelete1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Localization runs after InitializeComponent because it needs the created menus and
		/// components. Double buffering reduces flicker while the box is dragged and repainted.
		/// </summary>
		public DiagramEntityCtrl()
		{
			this.InitializeComponent();
			C1.Util.Localization.Localizer.Localize(this, this.components, new object[] { this._entityMenu, this._fieldMenu });
			this._moving = false;
			this._resizing = false;
			this._bComplexEntityMode = false;
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.BackColor = SystemColors.Control;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();
			base.Dispose(disposing);
		}

		private void  InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._menuItemRetrieveFields = new System.Windows.Forms.MenuItem();
			this._fieldMenu = new System.Windows.Forms.ContextMenu();
			this._menuItemEdit = new System.Windows.Forms.MenuItem();
			this._menuItemSep3 = new System.Windows.Forms.MenuItem();
			this._menuItemCut2 = new System.Windows.Forms.MenuItem();
			this._menuItemCopy2 = new System.Windows.Forms.MenuItem();
			this._menuItemPaste2 = new System.Windows.Forms.MenuItem();
			this._menuItemDelete2 = new System.Windows.Forms.MenuItem();
			this._menuItemPaste1 = new System.Windows.Forms.MenuItem();
			this._entityMenu = new System.Windows.Forms.ContextMenu();
			this._menuItemFields = new System.Windows.Forms.MenuItem();
			this._menuItemSep1 = new System.Windows.Forms.MenuItem();
			this._menuItemSep4 = new System.Windows.Forms.MenuItem();
			this._menuItemCut1 = new System.Windows.Forms.MenuItem();
			this._menuItemCopy1 = new System.Windows.Forms.MenuItem();
			this._menuItemDelete1 = new System.Windows.Forms.MenuItem();
			this.TitleLabel = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panel1 = new System.Windows.Forms.Panel();
			this.listFields2 = new CheckedListBox2();
			this.listFields = new System.Windows.Forms.ListBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _menuItemRetrieveFields
			// 
			this._menuItemRetrieveFields.Index = 2;
			this._menuItemRetrieveFields.Text = "Retrieve fields";
			this._menuItemRetrieveFields.Click += new System.EventHandler(this.OnRetrieveFieldsClick);
			// 
			// _fieldMenu
			// 
			this._fieldMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this._menuItemEdit,
																					   this._menuItemSep3,
																					   this._menuItemCut2,
																					   this._menuItemCopy2,
																					   this._menuItemPaste2,
																					   this._menuItemDelete2});
			this._fieldMenu.Popup += new System.EventHandler(this._fieldMenu_Popup);
			// 
			// _menuItemEdit
			// 
			this._menuItemEdit.DefaultItem = true;
			this._menuItemEdit.Index = 0;
			this._menuItemEdit.Text = "Edit";
			this._menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
			// 
			// _menuItemSep3
			// 
			this._menuItemSep3.Index = 1;
			this._menuItemSep3.Text = "-";
			// 
			// _menuItemCut2
			// 
			this._menuItemCut2.Index = 2;
			this._menuItemCut2.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this._menuItemCut2.Text = "Cu&t";
			this._menuItemCut2.Click += new System.EventHandler(this.menuItemCut_Click);
			// 
			// _menuItemCopy2
			// 
			this._menuItemCopy2.Index = 3;
			this._menuItemCopy2.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this._menuItemCopy2.Text = "Cop&y";
			this._menuItemCopy2.Click += new System.EventHandler(this.menuItemCopy2_Click);
			// 
			// _menuItemPaste2
			// 
			this._menuItemPaste2.Index = 4;
			this._menuItemPaste2.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this._menuItemPaste2.Text = "&Paste";
			this._menuItemPaste2.Click += new System.EventHandler(this.menuItemPaste2_Click);
			// 
			// _menuItemDelete2
			// 
			this._menuItemDelete2.Index = 5;
			this._menuItemDelete2.Shortcut = System.Windows.Forms.Shortcut.Del;
			this._menuItemDelete2.Text = "&Delete";
			this._menuItemDelete2.Click += new System.EventHandler(this.menuItemDelete2_Click);
			// 
			// _menuItemPaste1
			// 
			this._menuItemPaste1.Index = 6;
			this._menuItemPaste1.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this._menuItemPaste1.Text = "&Paste";
			this._menuItemPaste1.Click += new System.EventHandler(this.menuItemPaste_Click);
			// 
			// _entityMenu
			// 
			this._entityMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this._menuItemFields,
																						this._menuItemSep1,
																						this._menuItemRetrieveFields,
																						this._menuItemSep4,
																						this._menuItemCut1,
																						this._menuItemCopy1,
																						this._menuItemPaste1,
																						this._menuItemDelete1});
			this._entityMenu.Popup += new System.EventHandler(this._entityMenu_Popup);
			// 
			// _menuItemFields
			// 
			this._menuItemFields.Index = 0;
			this._menuItemFields.Text = "Fields...";
			this._menuItemFields.Click += new System.EventHandler(this.menuItemFields_Click);
			// 
			// _menuItemSep1
			// 
			this._menuItemSep1.Index = 1;
			this._menuItemSep1.Text = "-";
			// 
			// _menuItemSep4
			// 
			this._menuItemSep4.Index = 3;
			this._menuItemSep4.Text = "-";
			// 
			// _menuItemCut1
			// 
			this._menuItemCut1.Index = 4;
			this._menuItemCut1.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this._menuItemCut1.Text = "Cu&t";
			this._menuItemCut1.Click += new System.EventHandler(this.menuItemCut_Click);
			// 
			// _menuItemCopy1
			// 
			this._menuItemCopy1.Index = 5;
			this._menuItemCopy1.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this._menuItemCopy1.Text = "Cop&y";
			this._menuItemCopy1.Click += new System.EventHandler(this.menuItemCopy_Click);
			// 
			// _menuItemDelete1
			// 
			this._menuItemDelete1.Index = 7;
			this._menuItemDelete1.Shortcut = System.Windows.Forms.Shortcut.Del;
			this._menuItemDelete1.Text = "&Delete";
			this._menuItemDelete1.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// TitleLabel
			// 
			this.TitleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.TitleLabel.Location = new System.Drawing.Point(6, 6);
			this.TitleLabel.Name = "label1";
			this.TitleLabel.Size = new System.Drawing.Size(124, 16);
			this.TitleLabel.TabIndex = 2;
			this.TitleLabel.Text = "label_1";
			this.TitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.TitleLabel.Resize += new System.EventHandler(this.labelTitle_Resize);
			this.TitleLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.labelTitle_MouseUp);
			this.TitleLabel.DoubleClick += new System.EventHandler(this.DiagramEntityCtrl_DoubleClick);
			this.TitleLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelTitle_MouseMove);
			this.TitleLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.labelTitle_MouseDown);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.listFields2,
																				 this.listFields});
			this.panel1.Location = new System.Drawing.Point(6, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(123, 41);
			this.panel1.TabIndex = 3;
			// 
			// listFields2
			// 
			this.listFields2.CheckOnClick = true;
			this.listFields2.IntegralHeight = false;
			this.listFields2.Location = new System.Drawing.Point(56, 8);
			this.listFields2.Name = "listFields2";
			this.listFields2.Size = new System.Drawing.Size(56, 24);
			this.listFields2.TabIndex = 1;
			this.listFields2.OnItemDraw2 += new CheckedListBox2.DrawItemEventHandler(this.listFields_OnDrawItem2);
			this.listFields2.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listFields_OnDrawItem1);
			this.listFields2.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listFields2_ItemCheck);
			// 
			// listFields
			// 
			this.listFields.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listFields.IntegralHeight = false;
			this.listFields.ItemHeight = 16;
			this.listFields.Location = new System.Drawing.Point(8, 8);
			this.listFields.Name = "listFields";
			this.listFields.Size = new System.Drawing.Size(32, 24);
			this.listFields.TabIndex = 0;
			this.listFields.SelectedIndexChanged += new System.EventHandler(this.OnListFieldsSelectedIndexChanged);
			this.listFields.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listFields_KeyDown);
			this.listFields.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listFields_OnDrawItem1);
			// 
			// DiagramEntityCtrl
			// 
			this.ContextMenu = this._entityMenu;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel1,
																		  this.TitleLabel});
			this.Name = "DiagramEntityCtrl";
			this.Size = new System.Drawing.Size(136, 72);
			this.Resize += new System.EventHandler(this.OnDiagramTableCtrlResize);
			this.Enter += new System.EventHandler(this.DiagramEntityCtrl_Enter);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DiagramEntityCtrl_MouseUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DiagramTableCtrl_Paint);
			this.DoubleClick += new System.EventHandler(this.DiagramEntityCtrl_DoubleClick);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DiagramEntityCtrl_MouseMove);
			this.MouseLeave += new System.EventHandler(this.DiagramTableCtrl_MouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DiagramEntityCtrl_MouseDown);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		// design time info
		public DesignTimeInfo DesignInfo
		{
			// Anything that is not a TableView is cast to Table, so an entity of any other type
			// throws here.
			get
			{
				DesignTimeInfo info;
				if (this._entity is TableView)
					info = ((TableView)this._entity).DesignInfo;
				else
					info = ((Table)this._entity).DesignInfo;
				return info;
			}
		}

		// entity
		public object Entity
		{
			get
			{
				return this._entity;
			}
			// ComplexEntityMode is set before RefreshFieldsList because that flag decides which of
			// the two lists gets filled. Views get the entity menu and tables get the field menu.
			// In composite mode the Fields, Retrieve fields and their separators are hidden, which
			// leaves only the clipboard and delete items.
			set
			{
				this._entity = value;
				if (value is TableView)
				{
					ContextMenu = this._entityMenu;
					this.TitleLabel.ContextMenu = this._entityMenu;
					this.listFields.ContextMenu = this._entityMenu;
					TableView tableView = (TableView)value;
					this.ComplexEntityMode = (tableView.Diagram is CompositeTableDef);
					this._menuItemFields.Visible = !this.ComplexEntityMode;
					this._menuItemSep1.Visible = !this.ComplexEntityMode;
					this._menuItemRetrieveFields.Visible = !this.ComplexEntityMode;
					this._menuItemSep4.Visible = !this.ComplexEntityMode;
				}
				else
				{
					ContextMenu = this._fieldMenu;
					this.TitleLabel.ContextMenu = this._fieldMenu;
					this.listFields.ContextMenu = this._fieldMenu;
					Table table = (Table)value;
					this.ComplexEntityMode = false;
				}

				// The list is filled before OnSizeUpdated builds the title, so both reflect the
				// new entity.
				this.RefreshFieldsList();
				this.OnSizeUpdated();
			}
		}

		// misc
		public void ActivateElement()
		{
			// deactivate rest of elements
			for (int i = 0; i < this.Designer.DiagramPanel.Controls.Count; ++i)
				if (this.Designer.DiagramPanel.Controls[i] is DiagramEntityCtrl &&
					this.Designer.DiagramPanel.Controls[i] != this)
					((DiagramEntityCtrl)this.Designer.DiagramPanel.Controls[i]).DeactivateElement();
			// The ActiveCaption back color is also what the Activated property tests, so the
			// highlight and the active state cannot drift apart.
			this.BackColor =  SystemColors.ActiveCaption;
			this.TitleLabel.ForeColor = SystemColors.ActiveCaptionText;
			this.Focus();
			this.BringToFront();
		}
		/// <summary>
		/// Sending the box to the back lets the active box, which ActivateElement brings to the
		/// front, stay on top.
		/// </summary>
		public void DeactivateElement()
		{
			this.BackColor =  SystemColors.Control;
			this.TitleLabel.ForeColor = SystemColors.ControlText;
			this.SendToBack();
		}
		// diagram designer
		public DiagramDesignerCtrl Designer
		{
			get
			{
				return this._diagramDesignerCtrl;
			}
			set
			{
				this._diagramDesignerCtrl = value;
			}
		}

		/// <summary>
		/// The cursor already chosen by DiagramEntityCtrl_MouseMove decides what a press does. With
		/// the default cursor, a press on an unselected entity only selects it in the grid. A
		/// resize cursor starts a resize and records the press point as the first tracked position.
		/// The four resize branches are identical apart from the cursor they test.
		/// </summary>
		private void DiagramEntityCtrl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.Cursor == Cursors.Default && 
				this._diagramDesignerCtrl.GridPanel.SelectedObject != this._entity)
			{
				this._diagramDesignerCtrl.SelectGridItem(this._entity);
				return;
			}
			if (this.Cursor == Cursors.SizeWE && !this._resizing)
			{
				this._resizing = true;
				this._lastPosX = e.X;
				this._lastPosY = e.Y;
				return;
			}
			if (this.Cursor == Cursors.SizeNS && !this._resizing)
			{
				this._resizing = true;
				this._lastPosX = e.X;
				this._lastPosY = e.Y;
				return;
			}
			if (this.Cursor == Cursors.SizeNWSE && !this._resizing)
			{
				this._resizing = true;
				this._lastPosX = e.X;
				this._lastPosY = e.Y;
				return;
			}
			if (this.Cursor == Cursors.SizeNESW && !this._resizing)
			{
				this._resizing = true;
				this._lastPosX = e.X;
				this._lastPosY = e.Y;
				return;
			}
		}

		/// <summary>
		/// While the designer is placing a relation, a press on the title only marks this entity as
		/// the start of the relation. Otherwise the press may select or start a resize, and it
		/// always starts a move. The count of 2 is the edge-throttle counter that
		/// labelTitle_MouseMove uses.
		/// </summary>
		private void labelTitle_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.Designer.DroppingRelation)
			{
				this.Designer.StartingEntity = this._entity;
				return;
			}
			this.DiagramEntityCtrl_MouseDown(sender, e);
			this._moving = true;
			this._mouseMoveCount = 2;
			this._startPosX = e.X;
			this._startPosY = e.Y;
		}

		/// <summary>
		/// While a relation drag is active, the pointer position is shifted by this control's Left
		/// and Top so the panel can be probed. The cursor shows whether the drop target is another
		/// entity box.
		/// </summary>
		private void labelTitle_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this.Designer.StartingEntity != null)
			{
				Point p = new Point(e.X, e.Y);
				p.X += this.Left;
				p.Y += this.Top;
				Control control = this.Designer.DiagramPanel.GetChildAtPoint(p);
				if (control is DiagramEntityCtrl)
					if (control != this)
						_diagramDesignerCtrl.DiagramPanel.Cursor = MainForm.Current.RelationshipCursor;
					else
						_diagramDesignerCtrl.DiagramPanel.Cursor = MainForm.Current.RelationshipIgnoreCursor;
				else
					_diagramDesignerCtrl.DiagramPanel.Cursor = MainForm.Current.RelationshipIgnoreCursor;
				return;
			}
			// At or past any edge of the panel's client area, only every second move event is
			// applied. For example, the counter goes from 2 to 1 and the event is ignored, then
			// from 1 to 0 and the event is applied, after which the counter is reset to 2.
			if (this._moving)
			{
				Rectangle controlRect = this._diagramDesignerCtrl.DiagramPanel.ClientRectangle;

				if (this.Left <= 0 || this.Left + this.Width >= controlRect.Width ||
					this.Top <= 0 || this.Top + this.Height >= controlRect.Height)
				{
					// cancel movement
					if (--this._mouseMoveCount != 0)
						return;
				}
				this._mouseMoveCount = 2;
				Point pt1 = this.PointToScreen(new Point(e.X, e.Y));
				Point ctrlPoint = this._diagramDesignerCtrl.DiagramPanel.PointToClient(pt1);
				// A pointer left or above the panel's client origin is ignored, which stops a box
				// from being dragged off the top or left.
				if (ctrlPoint.X < 0 || ctrlPoint.Y < 0)
				{
					return;
				}
				// The relationship region is read before DesignInfo moves, and it is passed to
				// UpdateRegion after the move.
				Region hidRegion = this._diagramDesignerCtrl.GetRelationshipRegion(this._entity);
				Point localPosUpdate = new Point(this._startPosX, this._startPosY);
				Point screenPos = new Point(e.X, e.Y);
				if (this._startPosX == e.X && this._startPosY == e.Y)
				{
					return;
				}
				// The new position is the drag offset from the press point added to the current
				// Left, minus AutoScrollPosition, which is zero or negative when scrolled. For
				// example, Left 100, press X 10, pointer X 25 and scroll X -50 give 100 + 15 + 50
				// = 165. DesignInfo therefore holds unscrolled coordinates.
				if (e.X < 0)
					this.DesignInfo.Left = this.Left + e.X - this._diagramDesignerCtrl.DiagramPanel.AutoScrollPosition.X;
				else
					this.DesignInfo.Left = this.Left + (screenPos.X - localPosUpdate.X) - this._diagramDesignerCtrl.DiagramPanel.AutoScrollPosition.X;
				if (e.Y < 0)
					this.DesignInfo.Top = this.Top + e.Y - this._diagramDesignerCtrl.DiagramPanel.AutoScrollPosition.Y;
				else
					this.DesignInfo.Top = this.Top + (screenPos.Y - localPosUpdate.Y) - this._diagramDesignerCtrl.DiagramPanel.AutoScrollPosition.Y;
				this._diagramDesignerCtrl.UpdateRegion(this._entity, hidRegion);
				return;
			}
			if (this._diagramDesignerCtrl.DroppingRelation)
			{
				this._diagramDesignerCtrl.DiagramPanel.Cursor = MainForm.Current.RelationshipCursor;
				return;
			}
		}

		/// <summary>
		/// A drop over a different entity box creates the relationship and switches the toolbox
		/// back to Pointer. Every release clears the drag, move and resize state, whether or not a
		/// relationship was created.
		/// </summary>
		private void labelTitle_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (this._diagramDesignerCtrl.StartingEntity != null)
			{
				Point p = new Point(e.X, e.Y);
				p.X += this.Left;
				p.Y += this.Top;
				Control control = this._diagramDesignerCtrl.DiagramPanel.GetChildAtPoint(p);
				if (control is DiagramEntityCtrl && control != this)
				{
					this._diagramDesignerCtrl.CreateRelationship(this, (DiagramEntityCtrl)control);
					this._diagramDesignerCtrl.DiagramToolboxSelection = DiagramToolboxSelection.Pointer;
				}
				this._diagramDesignerCtrl.DiagramPanel.Cursor = Cursors.Default;
			}
			this._diagramDesignerCtrl.StartingEntity = null;
			this._moving = false;
			this._resizing = false;
		}

		private void menuItemDelete2_Click(object sender, System.EventArgs e)
		{
			this._diagramDesignerCtrl.Delete();
		}

		/// <summary>
		/// Opens the collection editor on the view's field list. This is reached only from the
		/// entity menu, which the Entity setter assigns only to views.
		/// </summary>
		private void menuItemFields_Click(object sender, System.EventArgs e)
		{
			DiagramFieldCollectionEditor edit = new DiagramFieldCollectionEditor(typeof(TableViewField));
			edit.ManualEdit(this._entity, ((TableView)this._entity).Fields);
		}

		internal void OnRetrieveFieldsClick(object sender, System.EventArgs e)
		{
			MainForm.SchemaController.RetrieveViewFields((TableView)this._entity);
		}

		/// <summary>
		/// Sets the selection on the plain list only, even in composite mode.
		/// </summary>
		internal void SelectListItem(object valueToSelect)
		{
			this.listFields.SelectedItem = valueToSelect;
		}


		/// <summary>
		/// Updates a single field in place instead of rebuilding the list. The guard flag stops
		/// re-entry, and it also makes listFields2_ItemCheck ignore the check change made below, so
		/// the composite table is not edited while the display is refreshed.
		/// </summary>
		public void RefreshFieldsList(object selectField)
		{
			if (this._bUpdatingFieldsList)
				return;
			this._bUpdatingFieldsList = true;
			ListBox listFields = (this.ComplexEntityMode)? this.listFields2: this.listFields;
			int index = listFields.Items.IndexOf(selectField);
			bool checkExists = false;
			if (this._entity is Table)
			{
				TableField tableField = (TableField)selectField;
				Table table = (Table)this._entity;
				if (table.Fields.IndexOf(tableField) > -1)
					checkExists = true;
			}
			else
			{
				TableViewField tableViewField = (TableViewField)selectField;
				TableView tableView = (TableView)this._entity;
				if (tableView.Fields.IndexOf(tableViewField) > -1)
					checkExists = true;
			}
			// A field that is still in the entity is written back to its own slot so the list
			// redraws it. A field that is gone is removed from the list.
			if (checkExists)
			{
				listFields.Items[index] = selectField;
				if (this.ComplexEntityMode)
				{
					bool hiddenField = C1DataSchemaManager.IsHiddenRelatedField((TableViewField)selectField);
					bool freeField = C1DataSchemaManager.IsFreePrimaryKeyField((TableViewField)selectField);
					// The tag drives drawing and the check state drives the list. A hidden related
					// field gets tag Indeterminate (2) and unchecked. A free primary key gets tag
					// Checked|Indeterminate (1|2 = 3) and checked. Any other field is checked only
					// if some composite field maps to it.
					CheckState value = System.Windows.Forms.CheckState.Unchecked;
					CheckState checkValue = System.Windows.Forms.CheckState.Unchecked;
					if (hiddenField)
					{
						value = System.Windows.Forms.CheckState.Indeterminate;
					}
					else if (freeField)
					{
						value = (CheckState)((int)System.Windows.Forms.CheckState.Checked | (int)System.Windows.Forms.CheckState.Indeterminate);
						checkValue = System.Windows.Forms.CheckState.Checked;
					}
					else
					{
						CompositeTable compositeTable = (CompositeTable)this._diagramDesignerCtrl.ComplexEntityDesigner.SchemaObject;
						for (int i = 0; i < compositeTable.Fields.Count; ++i)
						{
							CompositeTableField compositeTableField = (CompositeTableField)compositeTable.Fields[i];
							if (compositeTableField.TableViewField == selectField)
							{
								value = System.Windows.Forms.CheckState.Checked;
								checkValue = System.Windows.Forms.CheckState.Checked;
								break;
							}
						}
					}
					listFields2.SetItemCheckState(index, checkValue);
					listFields2.SetItemTagValue(index, value);
					this.listFields.Refresh();
				}
			}
			else
				listFields.Items.Remove(selectField);
			this._bUpdatingFieldsList = false;
		}

		/// <summary>
		/// The guard flag stays set for the whole rebuild so that SetItemCheckState cannot reach
		/// listFields2_ItemCheck and add or remove composite fields. Tables have no check states,
		/// so that branch returns early after filling the list and resizing the title.
		/// </summary>
		public void RefreshFieldsList()
		{
			// Rebuilds the list from the entity's field collection; in composite mode each view
			// field also gets a check state from the composite table mappings. Drawing waits for
			// EndUpdate, so no item is drawn before its tag is set.
			this._bUpdatingFieldsList = true;
			ListBox listFields = (this.ComplexEntityMode)? this.listFields2: this.listFields;
			listFields.BeginUpdate();
			listFields.Items.Clear();
			if (this._entity is Table)
			{
				Table table = (Table)this._entity;
				for (int i = 0; i < table.Fields.Count; ++i)
					listFields.Items.Add(table.Fields[i]);
				listFields.EndUpdate();
				this.OnSizeUpdated();
				this._bUpdatingFieldsList = false;
				return;
			}
			TableView tableView = (TableView)this._entity;
			for (int i = 0; i < tableView.Fields.Count; ++i)
			{
				listFields.Items.Add(tableView.Fields[i]);
				if (this.ComplexEntityMode)
				{
					bool hiddenField = C1DataSchemaManager.IsHiddenRelatedField(tableView.Fields[i]);
					bool freeField = C1DataSchemaManager.IsFreePrimaryKeyField(tableView.Fields[i]);
					CheckState value = System.Windows.Forms.CheckState.Unchecked;
					CheckState checkValue = System.Windows.Forms.CheckState.Unchecked;
					if (hiddenField)
					{
						value = System.Windows.Forms.CheckState.Indeterminate;
					}
					else if (freeField)
					{
						value = (CheckState)((int)System.Windows.Forms.CheckState.Checked | (int)System.Windows.Forms.CheckState.Indeterminate);
						checkValue = System.Windows.Forms.CheckState.Checked;
					}
					else
					{
						CompositeTable compositeTable = (CompositeTable)this._diagramDesignerCtrl.ComplexEntityDesigner.SchemaObject;
						for (int j = 0; j < compositeTable.Fields.Count; ++j)
						{
							CompositeTableField compositeTableField = (CompositeTableField)compositeTable.Fields[j];
							if (compositeTableField.TableViewField == tableView.Fields[i])
							{
								value = System.Windows.Forms.CheckState.Checked;
								checkValue = System.Windows.Forms.CheckState.Checked;
								break;
							}
						}
					}
					listFields2.SetItemTagValue(i, value);
					listFields2.SetItemCheckState(i, checkValue);
				}
			}
			listFields.EndUpdate();
			// visual
			this.OnSizeUpdated();
			this._bUpdatingFieldsList = false;
		}


		private bool _bUpdatingFieldsList = false;

		/// <summary>
		/// A selected entity gets resize handles. The box also gets handles when any field it owns
		/// is selected, or when a non-empty multi-selection's first item is a field of the same
		/// kind as this entity. Otherwise it draws a plain 3D frame.
		/// </summary>
		private void DiagramTableCtrl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (this._diagramDesignerCtrl.SelectedGridItemCollection.IndexOf(this._entity) > -1)
			{
				GraphicsServices.DrawResizeHandles(e.Graphics, 0, 0, this.Width, this.Height);
				return;
			}
			// This table has selected fields
			bool bSelected = false;
			for (int i = 0; i < this._diagramDesignerCtrl.SelectedGridItemCollection.Count; ++i)
			{
				// Is there a multiple selection of fields?
				if (this._diagramDesignerCtrl.SelectedGridItemCollection[i] is ArrayList)
				{
					ArrayList selection = (ArrayList)this._diagramDesignerCtrl.SelectedGridItemCollection[i];
					if (selection.Count != 0)
					{
						if (this._entity is Table && selection[0] is TableField)
							bSelected = true;
						else if (this._entity is TableView && selection[0] is TableViewField)
							bSelected = true;
					}
				}
				// Is there a selected TableField?
				else if (this._diagramDesignerCtrl.SelectedGridItemCollection[i] is TableField)
				{
					TableField field = (TableField)this._diagramDesignerCtrl.SelectedGridItemCollection[i];
					if (field.Table == this._entity)
					{
						bSelected = true;
						break;
					}
				}
				// Is there a selected TableViewField?
				else if (this._diagramDesignerCtrl.SelectedGridItemCollection[i] is TableViewField)
				{
					TableViewField field = (TableViewField)this._diagramDesignerCtrl.SelectedGridItemCollection[i];
					if (field.TableView == this._entity)
					{
						bSelected = true;
						break;
					}
				}
			}
			if (bSelected)
			{
				GraphicsServices.DrawResizeHandles(e.Graphics, 0, 0, this.Width, this.Height);
				return;
			}
			// Untouched rectangle
			GraphicsServices.Draw3DFrame(e.Graphics, 0, 0, this.Width, this.Height, 1);
		}

		/// <summary>
		/// DesignInfo is stored in unscrolled coordinates, like the move code, by subtracting
		/// AutoScrollPosition. The relationship region is taken before the bounds change and passed
		/// to UpdateRegion afterwards. With no entity yet, the control only repaints.
		/// </summary>
		private void OnDiagramTableCtrlResize(object sender, System.EventArgs e)
		{
			if (this._entity != null)
			{
				Region hidRegion = this._diagramDesignerCtrl.GetRelationshipRegion(this._entity);
				this.DesignInfo.SetBounds(this.Left - this.Designer.DiagramPanel.AutoScrollPosition.X,
					this.Top - this.Designer.DiagramPanel.AutoScrollPosition.Y,
					this.Width, this.Height);
				MainForm.SchemaController.SetStatusText(true);
				this.Designer.UpdateRegion(this._entity, hidRegion);
			}
			this.Refresh();
		}

		/// <summary>
		/// True when the drag moves the right or bottom edge, so width or height is set straight
		/// from the pointer position. False when it moves the left or top edge, so Left or Top
		/// shifts and the opposite edge stays put.
		/// </summary>
		internal bool ResizeFromEnd
		{
			get
			{
				return this._scalingFromRightSide;
			}
			set
			{
				this._scalingFromRightSide = value;
			}
		}

		/// <summary>
		/// The minimum size is 60 wide and 30 high. A resize is applied only when the pointer
		/// actually moved on the relevant axis, and only one branch runs for each event, chosen by
		/// the cursor.
		/// </summary>
		private void DiagramEntityCtrl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int SIZE_NCOLS = 60;
			int SIZE_NROWS = 30;
			if (this._resizing && e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				int oldXPos = this._lastPosX;
				int oldYPos = this._lastPosY;
				if (e.X != this._lastPosX)
					this._lastPosX = e.X;
				if (e.Y != this._lastPosY)
					this._lastPosY = e.Y;
				if (oldXPos != this._lastPosX && this.Cursor == Cursors.SizeWE)
				{
					// Right edge: for example, pointer X 150 gives width 150. Left edge: Left 100,
					// Right 236 and pointer X -10 give width 146, so Left becomes 90 and Width 146
					// while Right stays at 236.
					if (this._scalingFromRightSide)
					{
						if (this._lastPosX > SIZE_NCOLS)
							this.Width = this._lastPosX;
					}
					else
					{
						int right = this.Right;
						int width = right - this.Left - e.X;
						if (width > SIZE_NCOLS)
						{
							this.Left += e.X;
							this.Width = right - this.Left;
						}
					}
					return;
				}
				if (oldYPos != this._lastPosY && this.Cursor == Cursors.SizeNS)
				{
					if (this._scalingFromRightSide)
					{
						if (this._lastPosY > SIZE_NROWS)
							this.Height = this._lastPosY;
					}
					else
					{
						int bottom = this.Bottom;
						int height = bottom - this.Top - e.Y;
						if (height > SIZE_NROWS)
						{
							this.Top += e.Y;
							this.Height = bottom - this.Top;
						}
					}
					return;
				}
				// The diagonal cursors combine both axes. SizeNESW with _scalingFromRightSide true
				// moves the left edge and the bottom edge. With it false, SizeNESW moves the top
				// edge and the right edge.
				if ((oldYPos != this._lastPosY || oldXPos != this._lastPosX) && this.Cursor == Cursors.SizeNWSE)
				{
					if (this._scalingFromRightSide)
					{
						if (this._lastPosX > SIZE_NCOLS)
							this.Width = this._lastPosX;
						if (this._lastPosY > SIZE_NROWS)
							this.Height = this._lastPosY;
					}
					else
					{
						int bottom = this.Bottom;
						int height = bottom - this.Top - e.Y;
						if (height > SIZE_NROWS)
						{
							this.Top += e.Y;
							this.Height = bottom - this.Top;
						}
						int right = this.Right;
						int width = right - this.Left - e.X;
						if (width > SIZE_NCOLS)
						{
							this.Left += e.X;
							this.Width = right - this.Left;
						}
					}
					return;
				}
				if ((oldYPos != this._lastPosY || oldXPos != this._lastPosX) && this.Cursor == Cursors.SizeNESW)
				{
					if (this._scalingFromRightSide)
					{
						int right = this.Right;
						int width = right - this.Left - e.X;
						if (width > SIZE_NCOLS)
						{
							this.Left += e.X;
							this.Width = right - this.Left;
						}
						if (this._lastPosY > SIZE_NROWS)
							this.Height = this._lastPosY;
					}
					else
					{
						int bottom = this.Bottom;
						int height = bottom - this.Top - e.Y;
						if (height > SIZE_NROWS)
						{
							this.Top += e.Y;
							this.Height = bottom - this.Top;
						}
						if (this._lastPosX > SIZE_NCOLS)
							this.Width = this._lastPosX;
					}
					return;
				}
			}
			else
			{
				// Only an active box shows resize cursors. The hit zones are 6 pixel strips along
				// the edges and 6 pixel windows centred on each side's midpoint, plus the four
				// corners. The bottom-right corner is tested first, and the first zone that
				// matches wins.
				if (this.Activated)
				{
					if (e.X > this.Width - 6 && e.X < this.Width &&
						e.Y > this.Height - 6 && e.Y < this.Height)
					{
						this.Cursor = Cursors.SizeNWSE;
						this._scalingFromRightSide = true;
					}
					else if (e.X > this.Width - 6 && e.X < this.Width &&
						e.Y > (this.Height / 2) - 3 && e.Y < (this.Height / 2) + 3)
					{
						this.Cursor = Cursors.SizeWE;
						this._scalingFromRightSide = true;
					}
					else if (e.X > (this.Width / 2) - 3 && e.X < (this.Width / 2) + 3 &&
						e.Y > this.Height - 6 && e.Y < this.Height)
					{
						this.Cursor = Cursors.SizeNS;
						this._scalingFromRightSide = true;
					}
					else if (e.X > (this.Width / 2) - 3 && e.X < (this.Width / 2) + 3 &&
						e.Y > 0 && e.Y < 6)
					{
						this.Cursor = Cursors.SizeNS;
						this._scalingFromRightSide = false;
					}
					else if (e.X > 0 && e.X < 6 &&
						e.Y > 0 && e.Y < 6)
					{
						this.Cursor = Cursors.SizeNWSE;
						this._scalingFromRightSide = false;
					}
					else if (e.X > this.Width - 6 && e.X < this.Width &&
						e.Y > 0 && e.Y < 6)
					{
						this.Cursor = Cursors.SizeNESW;
						this._scalingFromRightSide = false;
					}
					else if (e.X > 0 && e.X < 6 &&
						e.Y > this.Height - 6 && e.Y < this.Height)
					{
						this.Cursor = Cursors.SizeNESW;
						this._scalingFromRightSide = true;
					}
					else if (e.X > 0 && e.X < 6 &&
						e.Y > (this.Height / 2) - 3 && e.Y < (this.Height / 2) + 3)
					{
						this.Cursor = Cursors.SizeWE;
						this._scalingFromRightSide = false;
					}
					else
						this.Cursor = Cursors.Default;
				}
				else
					this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// A release on the control body ends both a resize and a move.
		/// </summary>
		private void DiagramEntityCtrl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this._resizing = false;
			this._moving = false;
		}

		/// <summary>
		/// Derived from the back color set by ActivateElement and DeactivateElement, not from a
		/// separate flag.
		/// </summary>
		public bool Activated
		{
			get
			{
				return (this.BackColor == SystemColors.ActiveCaption);
			}
		}

		/// <summary>
		/// The cast assumes a TableView, which holds because only views get this menu. Retrieve
		/// fields is enabled only when the view has a base table.
		/// </summary>
		private void _entityMenu_Popup(object sender, System.EventArgs e)
		{
			this._menuItemPaste1.Enabled = this.Designer.CanPasteFields;
			this._menuItemCopy1.Enabled = this.Designer.CanCopyFields;
			this._menuItemCut1.Enabled = this.Designer.CanCutFields;
			this._menuItemDelete1.Enabled = this.Designer.CanDeleteFields;
			this._menuItemRetrieveFields.Enabled = ((TableView)this._entity).Table != null;
		}

		private void _fieldMenu_Popup(object sender, System.EventArgs e)
		{
			this._menuItemCut2.Enabled = this.Designer.CanCutFields;
			this._menuItemCopy2.Enabled = this.Designer.CanCopyFields;
			this._menuItemPaste2.Enabled = this.Designer.CanPasteFields;
			this._menuItemDelete2.Enabled = this.Designer.CanDeleteFields;
		}


		#region CompositeTable
		public bool ComplexEntityMode
		{
			get
			{
				return this._bComplexEntityMode;
			}
			// Exactly one list is visible at a time. Whichever list is shown is docked to fill the
			// panel, and the hidden list keeps any dock it had before.
			set
			{
				this._bComplexEntityMode = value;
				this.listFields.Visible = !this._bComplexEntityMode;
				this.listFields2.Visible = this._bComplexEntityMode;
				if (this._bComplexEntityMode)
					this.listFields2.Dock = DockStyle.Fill;
				else
					this.listFields.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// The grid receives a single field, an ArrayList of fields when several are selected, or
		/// the entity itself when nothing is selected. The paint handler recognises the ArrayList
		/// form.
		/// </summary>
		private void OnListFieldsSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.listFields.SelectedIndices.Count == 1)
				this._diagramDesignerCtrl.SelectGridItem(this.listFields.SelectedItems[0]);
			else if (this.listFields.SelectedIndices.Count > 1)
			{
				ArrayList itemCollection = new ArrayList();
				for (int i = 0; i < this.listFields.SelectedItems.Count; ++i)
				{
					itemCollection.Add(this.listFields.SelectedItems[i]);
				}
				this._diagramDesignerCtrl.SelectGridItem(itemCollection);
			}
			else
				this._diagramDesignerCtrl.SelectGridItem(this._entity);
		}

		/// <summary>
		/// Ignored outside composite mode and during refreshes. A free primary key is forced to
		/// stay checked and a hidden related field is forced to stay unchecked. Checking a field
		/// adds a mapping only if no composite field already points to it.
		/// </summary>
		private void listFields2_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (!this._bComplexEntityMode)
				return;
			if (this._bUpdatingFieldsList)
				return;
			TableViewField item = (TableViewField)this.listFields2.Items[e.Index];
			if (C1DataSchemaManager.IsFreePrimaryKeyField(item))
			{
				e.NewValue = System.Windows.Forms.CheckState.Checked;
				return;
			}
			if (C1DataSchemaManager.IsHiddenRelatedField(item))
			{
				e.NewValue = System.Windows.Forms.CheckState.Unchecked;
				return;
			}
			if (e.NewValue == System.Windows.Forms.CheckState.Checked)
			{
				// add
				TableViewField tableViewField = (TableViewField)this.listFields2.Items[e.Index];
				CompositeTable compositeTable = (CompositeTable)this._diagramDesignerCtrl.ComplexEntityDesigner.SchemaObject;
				for (int i = 0; i < compositeTable.Fields.Count; ++i)
				{
					CompositeTableField compositeTableField = (CompositeTableField)compositeTable.Fields[i];
					if (compositeTableField.TableViewField == tableViewField)
						// duplicate entry
						return;
				}
				// The new composite field's name comes from Schema.GetUniqueName with the view
				// field's name and an underscore prefix. Type, native type and read-only flag are
				// copied from the view field before the link is set.
				CompositeTableField newField = new CompositeTableField(compositeTable,
					Schema.GetUniqueName(compositeTable.Fields, tableViewField.Name + "_", tableViewField.Name));
				newField.DataType = tableViewField.DataType;
				newField.NativeDbType = tableViewField.NativeDbType;
				newField.ReadOnly = tableViewField.ReadOnly;
				newField.TableViewField = tableViewField;
				return;
			}
			// remove
			TableViewField tableViewField1 = (TableViewField)this.listFields2.Items[e.Index];
			CompositeTable compositeTable1 = (CompositeTable)this._diagramDesignerCtrl.ComplexEntityDesigner.SchemaObject;
			bool loop = true;
			while(loop)
			{
				loop = false;
				for (int i = 0; i < compositeTable1.Fields.Count; ++i)
				{
					if (((CompositeTableField)compositeTable1.Fields[i]).TableViewField == tableViewField1)
					{
						CompositeTableField field = (CompositeTableField)compositeTable1.Fields[i];
						compositeTable1.Fields.RemoveAt(i);
						loop = true;
						break;
					}
				}
			}
		}
		#endregion CompositeTables

		#region Copy-paste-delete
		private void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			this._diagramDesignerCtrl.Copy();
		}

		private void menuItemCopy2_Click(object sender, System.EventArgs e)
		{
			this._diagramDesignerCtrl.Copy();
		}

		private void menuItemPaste_Click(object sender, System.EventArgs e)
		{
			this._diagramDesignerCtrl.Paste();
		}

		private void menuItemPaste2_Click(object sender, System.EventArgs e)
		{
			this._diagramDesignerCtrl.Paste();
		}

		private void menuItemCut_Click(object sender, System.EventArgs e)
		{
			this._diagramDesignerCtrl.Cut();
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			this._diagramDesignerCtrl.Delete();
		}

		private void menuItemEdit_Click(object sender, System.EventArgs e)
		{
			MainForm.SchemaController.OpenDesigner(this._entity);
		}

		/// <summary>
		/// Double-click opens the entity's designer only when the designer is not in diagram mode.
		/// </summary>
		private void DiagramEntityCtrl_DoubleClick(object sender, System.EventArgs e)
		{
			if (this._diagramDesignerCtrl.DiagramMode == false)
				MainForm.SchemaController.OpenDesigner(this._entity);
		}

		/// <summary>
		/// Focus moving into an inactive box selects its entity in the grid.
		/// </summary>
		private void DiagramEntityCtrl_Enter(object sender, System.EventArgs e)
		{
			if (!this.Activated)
				this._diagramDesignerCtrl.SelectGridItem(this._entity);
		}

		/// <summary>
		/// Delete runs only when the highlighted field is also in the designer's current selection
		/// and the designer allows deletion.
		/// </summary>
		private void listFields_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && this.listFields.SelectedIndex > -1 &&
				this._diagramDesignerCtrl.SelectedGridItemCollection.IndexOf(this.listFields.Items[this.listFields.SelectedIndex]) > -1 &&
				this._diagramDesignerCtrl.CanDeleteFields)
				this._diagramDesignerCtrl.Delete();
		}
		#endregion

		#region Size for diagram tables
		/// <summary>
		/// The title is the entity's ToString. A view with a base table adds that table's name in
		/// parentheses, for example "Orders(OrderTable)". The full title is cached in _oTitle so a
		/// label resize can trim it again.
		/// </summary>
		private void OnSizeUpdated()
		{
			if (this._entity == null)
				return;
			String sTitle = _oTitle;
			if (this._entity is Table)
			{
				sTitle = this._entity.ToString();
			}
			else
			{
				sTitle = this._entity.ToString();
				TableView tableView = (TableView)this._entity;
				Table table = tableView.Table;
				if (table != null)
					sTitle = sTitle + "(" + table.Name + ")";
			}
			_oTitle = sTitle;
			this.RenewControlLabel(this._oTitle);
		}
		private void labelTitle_Resize(object sender, System.EventArgs e)
		{
			this.RenewControlLabel(_oTitle);
		}

		/// <summary>
		/// Removes one trailing character at a time until the text fits in the label width minus
		/// the width of "...". The ellipsis is added only when at least one character was removed,
		/// so a title that already fits is shown unchanged.
		/// </summary>
		private void RenewControlLabel(String sText)
		{
			Graphics graphics = this.TitleLabel.CreateGraphics();
			int contentWidth = this.TitleLabel.Width - graphics.MeasureString("...", this.TitleLabel.Font).ToSize().Width;
			// initial size
			int beforeWidth = graphics.MeasureString(sText, this.TitleLabel.Font).ToSize().Width;
			int afterWidth = beforeWidth;
			while (afterWidth > contentWidth)
			{
				sText = sText.Substring(0, sText.Length - 1); 
				afterWidth = graphics.MeasureString(sText, this.TitleLabel.Font).ToSize().Width;
			}
			// different, add "..."
			if (afterWidth != beforeWidth)
			{
				this.TitleLabel.Text = sText + "...";
			}
			else
			{
				this.TitleLabel.Text = sText;
			}
		}
		#endregion

		#region listFields
		/// <summary>
		/// Chooses an icon index by field kind, primary key and Bound. It shows the name in bold
		/// when the primary-key icon was chosen, and in italic when the field takes part in a join
		/// of the relation selected in the grid.
		/// </summary>
		private void listFields_OnDrawItem1(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			if (e.Index == -1)
				return;
			e.DrawBackground();
			Field field = (Field)this.listFields.Items[e.Index];
			int imgIdx = Consts.ErrorCode4;
			bool usedInRelation = false;
			if (field is TableViewField)
			{
				TableViewField tableViewField = (TableViewField)field;
				if (tableViewField.TableField != null && tableViewField.TableField.PrimaryKey)
					imgIdx = Consts.ErrorCode33;
				else if (tableViewField.Bound)
					imgIdx = Consts.ErrorCode32;
				else
					imgIdx = Consts.ErrorCode14;
				if (this._diagramDesignerCtrl.GridPanel.SelectedObject is ViewRelation)
				{
					ViewRelation viewRelation = (ViewRelation)this._diagramDesignerCtrl.GridPanel.SelectedObject;
					if (viewRelation.Parent == this._entity || viewRelation.Child == this._entity)
					{
						Relation relation1 = viewRelation.Relation;
						SimpleRelation simpleRelation = null;
						if (relation1 is SimpleRelation)
							simpleRelation = (SimpleRelation)relation1;
						else if (relation1 is CompositeRelation)
							simpleRelation = ((CompositeRelation)relation1).SimpleRelation;
						if (simpleRelation != null)
						{
							// For a view field backed by a composite field, the search uses the
							// table field behind the composite field's mapped view field.
							TableField soughtField = tableViewField.TableField;
							if (tableViewField.TableField is CompositeTableField)
							{
								TableViewField relatedField = ((CompositeTableField)tableViewField.TableField).TableViewField;
								if (relatedField != null)
									soughtField = relatedField.TableField;
							}
							if (viewRelation.Parent != null && simpleRelation.Parent != null &&
								viewRelation.Child != null && simpleRelation.Child != null)
							{
								// When the relation's parent and child tables match the view
								// relation's parent and child, each view's fields are compared
								// with the join side of the same role. Otherwise the roles are
								// swapped.
								if (simpleRelation.Parent.Equals(viewRelation.Parent.Table) &&
									simpleRelation.Child.Equals(viewRelation.Child.Table))
								{
									for (int i = 0; i < simpleRelation.Joins.Count; ++i)
										if (soughtField == simpleRelation.Joins[i].ParentField &&
											tableViewField.TableView == viewRelation.Parent)
										{
											usedInRelation = true;
											break;
										}
										else if (soughtField == simpleRelation.Joins[i].ChildField &&
											tableViewField.TableView == viewRelation.Child)
										{
											usedInRelation = true;
											break;
										}
								}
								else
								{
									for (int i = 0; i < simpleRelation.Joins.Count; ++i)
										if (soughtField == simpleRelation.Joins[i].ParentField && 
											tableViewField.TableView == viewRelation.Child)
										{
											usedInRelation = true;
											break;
										}
										else if (soughtField == simpleRelation.Joins[i].ChildField && 
											tableViewField.TableView == viewRelation.Parent)
										{
											usedInRelation = true;
											break;
										}
								}
							}
						}
					}
				}
			}
			else
			{
				TableField tableField = (TableField)field;
				if (tableField.PrimaryKey)
					imgIdx = Consts.ErrorCode30;
				else if (!tableField.Bound)
					imgIdx = Consts.ErrorCode14;
				// For a table, a field is marked as used only when the selected grid object is a
				// SimpleRelation that has this table as its parent or child.
				if (this._diagramDesignerCtrl.GridPanel.SelectedObject is SimpleRelation)
				{
					SimpleRelation simpleRelation = (SimpleRelation)this._diagramDesignerCtrl.GridPanel.SelectedObject;
					if (simpleRelation.Parent == this._entity || simpleRelation.Child == this._entity)
					{
						for (int i = 0; i < simpleRelation.Joins.Count; ++i)
							if (simpleRelation.Joins[i].ParentField == field || simpleRelation.Joins[i].ChildField == field)
							{
								usedInRelation = true;
								break;
							}
					}
				}
			}
			e.Graphics.DrawImage(MainForm.Current.MainImages.Images[imgIdx],
                new Rectangle(e.Bounds.Left,e.Bounds.Top,16,16));
			FontStyle style = (imgIdx == Consts.ErrorCode30 || imgIdx == Consts.ErrorCode33) ? FontStyle.Bold : FontStyle.Regular;
			if (usedInRelation)
				style |= FontStyle.Italic;
			Font font = new Font(e.Font, style);
			e.Graphics.DrawString(Consts.GetObjectName(this.listFields.Items[e.Index]), font, new SolidBrush(e.ForeColor), e.Bounds.X + 20, e.Bounds.Y + 3);
		}

		/// <summary>
		/// Draws the composite-mode row: a 15 pixel check box, the icon at an offset of 17 and the
		/// name at an offset of 34. Unlike listFields_OnDrawItem1, a view field is italic if it
		/// appears on either side of any join, whatever its direction.
		/// </summary>
		private void listFields_OnDrawItem2(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			if (e.Index == -1)
				return;
			e.DrawBackground();
			Field field = (Field)this.listFields2.Items[e.Index];
			int imgIdx = Consts.ErrorCode32;
			if (field.PrimaryKey)
				imgIdx = Consts.ErrorCode33;
			if (!field.Bound)
				imgIdx = Consts.ErrorCode14;
			bool usedInRelation = false;
			if (field is TableViewField)
			{
				TableViewField tableViewField = (TableViewField)field;
				if (this._diagramDesignerCtrl.GridPanel.SelectedObject is ViewRelation)
				{
					ViewRelation viewRelation = (ViewRelation)this._diagramDesignerCtrl.GridPanel.SelectedObject;
					if (viewRelation.Parent == this._entity || viewRelation.Child == this._entity)
					{
						Relation relation1 = viewRelation.Relation;
						SimpleRelation simpleRelation = null;
						if (relation1 is SimpleRelation)
							simpleRelation = (SimpleRelation)relation1;
						else if (relation1 is CompositeRelation)
							simpleRelation = ((CompositeRelation)relation1).SimpleRelation;
						if (simpleRelation != null)
						{
							for (int i = 0; i < simpleRelation.Joins.Count; ++i)
								if (tableViewField.TableField == simpleRelation.Joins[i].ParentField ||
									tableViewField.TableField == simpleRelation.Joins[i].ChildField)
								{
									usedInRelation = true;
									break;
								}
						}
					}
				}
			}
			System.Windows.Forms.ButtonState state = System.Windows.Forms.ButtonState.Normal;

			// The tag's bits control the box. The Checked bit draws it checked and the
			// Indeterminate bit draws it inactive, so tag 3 (a free primary key) is shown as a
			// greyed, checked box.
			System.Windows.Forms.CheckState value = (System.Windows.Forms.CheckState)this.listFields2.GetItemTagValue(e.Index);
			if (((int)value & (int)System.Windows.Forms.CheckState.Checked) == (int)System.Windows.Forms.CheckState.Checked)
				state |= System.Windows.Forms.ButtonState.Checked;
			if (((int)value & (int)System.Windows.Forms.CheckState.Indeterminate) == (int)System.Windows.Forms.CheckState.Indeterminate)
				state |= System.Windows.Forms.ButtonState.Inactive;
			ControlPaint.DrawCheckBox(e.Graphics, e.Bounds.Left, e.Bounds.Top, 15, 15, state);
			e.Graphics.DrawImage(MainForm.Current.MainImages.Images[imgIdx],
                new Rectangle(e.Bounds.Left + 17,e.Bounds.Top,16,16));
			FontStyle style = (imgIdx == Consts.ErrorCode30 || imgIdx == Consts.ErrorCode33) ? FontStyle.Bold : FontStyle.Regular;
			if (usedInRelation)
				style |= FontStyle.Italic;
			Font font = new Font(e.Font, style);
			String sFieldName = Consts.GetObjectName(this.listFields2.Items[e.Index]);
			// When more than one composite field maps this view field, the count is added to the
			// name, for example "ID (2)".
			int nusedcount = 0;
			CompositeTable compositeTable = ((CompositeTableDef)((TableView)this._entity).Diagram).CompositeTable;
			for (int i = 0; i < compositeTable.Fields.Count; ++i)
			{
				CompositeTableField compositeTableField = (CompositeTableField)compositeTable.Fields[i];
				if (compositeTableField.TableViewField == field)
					nusedcount ++;
			}
			if (nusedcount > 1)
			{
				sFieldName = sFieldName + " (" + nusedcount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
			}
			e.Graphics.DrawString(sFieldName, font, new SolidBrush(e.ForeColor), e.Bounds.Left + 18 + 16 ,e.Bounds.Top + 1);
		}
		#endregion
		
		/// <summary>
		/// Returns whichever list is currently visible, following ComplexEntityMode.
		/// </summary>
		public System.Windows.Forms.ListControl ListControl
		{
			get
			{
				if (!this._bComplexEntityMode)
					return this.listFields;
				return this.listFields2;
			}
		}

		/// <summary>
		/// Clears a resize cursor when the pointer leaves. Without this, a stale resize cursor
		/// would make the next press start a resize in DiagramEntityCtrl_MouseDown.
		/// </summary>
		private void DiagramTableCtrl_MouseLeave(object sender, System.EventArgs e)
		{
			if (this.Cursor == Cursors.SizeWE ||
				this.Cursor == Cursors.SizeNS ||
				this.Cursor == Cursors.SizeNESW ||
				this.Cursor == Cursors.SizeNWSE)
				this.Cursor = Cursors.Default;
		}

		private bool _scalingFromRightSide = true;
		private bool _resizing;
		private bool _moving;
		/// <summary>
		/// A countdown from 2 used by labelTitle_MouseMove to apply only every second move event
		/// while the box touches the panel's edge.
		/// </summary>
		private int _mouseMoveCount;
		/// <summary>
		/// The press point in title-label coordinates, subtracted from the current pointer position
		/// to get the drag offset.
		/// </summary>
		private int _startPosX;
		private int _startPosY;
		/// <summary>
		/// The last pointer position seen during a resize, used to detect movement on each axis.
		/// </summary>
		private int _lastPosX;
		private int _lastPosY;

		// design surface
		private DiagramDesignerCtrl _diagramDesignerCtrl;
		/// <summary>
		/// The untrimmed title, reused by the label's resize handler.
		/// </summary>
		private String _oTitle = "";

		/// <summary>
		/// The Table or TableView shown by this box, and the object passed to the grid and the
		/// designer.
		/// </summary>
		private object _entity = null;
		private bool _bComplexEntityMode = false;
	}
}
