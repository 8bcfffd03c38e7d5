using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Designer.Common;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Diagram surface: one DiagramEntityCtrl box per table view (data set and composite table
	/// definitions) or per table (the schema graph), lines with arrows for the relations between
	/// them, a toolbox for selecting, inserting tables and drawing relations, and a property grid
	/// for the selected object.
	/// </summary>
	public class DiagramDesignerCtrl : SchemaItemDesignerBaseCtrl
	{
		#region Fields
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton pointerButton;
		private System.Windows.Forms.ToolBarButton tableButton;
		private System.Windows.Forms.ToolBarButton relationButton;
		private System.Windows.Forms.Panel diagramPanel;
		private System.Windows.Forms.Splitter splitter;
		private ObjectInspectorCtrl gridPanel;
		private System.Windows.Forms.ContextMenu diagramMenu;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuInvert;
		private System.Windows.Forms.MenuItem menuRemove;
		private System.Windows.Forms.MenuItem menuPaste;
		private System.Windows.Forms.MenuItem menuClear;
		private System.ComponentModel.Container components = null;

		private bool _complexEntityMode;
		private bool _diagramMode;
		private ComplexEntityDesignerCtrl _complexEntityDesigner;
		private object _startingEntity;
		private DiagramToolboxSelection _toolboxSelection = DiagramToolboxSelection.Pointer;
		private ArrayList _selectedGridItems = new ArrayList();
		#endregion

		#region Constructor
		public DiagramDesignerCtrl()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize(this, components, diagramMenu);

			// The diagram has no preview page; this also stretches the design panel over the control.
			AllowPreview = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.pointerButton = new System.Windows.Forms.ToolBarButton();
			this.tableButton = new System.Windows.Forms.ToolBarButton();
			this.relationButton = new System.Windows.Forms.ToolBarButton();
			this.diagramPanel = new System.Windows.Forms.Panel();
			this.splitter = new System.Windows.Forms.Splitter();
			this.gridPanel = new ObjectInspectorCtrl();
			this.diagramMenu = new System.Windows.Forms.ContextMenu();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuInvert = new System.Windows.Forms.MenuItem();
			this.menuRemove = new System.Windows.Forms.MenuItem();
			this.menuPaste = new System.Windows.Forms.MenuItem();
			this.menuClear = new System.Windows.Forms.MenuItem();
			this.panelDesign.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.pointerButton,
																					   this.tableButton,
																					   this.relationButton});
			this.toolBar.Divider = false;
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// pointerButton
			// 
			this.pointerButton.Pushed = true;
			this.pointerButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.pointerButton.Text = "Pointer";
			this.pointerButton.ToolTipText = "Selection mode";
			// 
			// tableButton
			// 
			this.tableButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.tableButton.Text = "Table";
			this.tableButton.ToolTipText = "Insert new table";
			// 
			// relationButton
			// 
			this.relationButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.relationButton.Text = "Relation";
			this.relationButton.ToolTipText = "Insert new relation between two tables";
			// 
			// diagramPanel
			// 
			this.diagramPanel.AllowDrop = true;
			this.diagramPanel.AutoScroll = true;
			this.diagramPanel.BackColor = System.Drawing.SystemColors.Window;
			this.diagramPanel.ContextMenu = this.diagramMenu;
			this.diagramPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagramPanel.Name = "diagramPanel";
			this.diagramPanel.TabIndex = 0;
			this.diagramPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.diagramPanel_Paint);
			this.diagramPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.diagramPanel_MouseDown);
			this.diagramPanel.DoubleClick += new System.EventHandler(this.diagramPanel_DoubleClick);
			this.diagramPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.diagramPanel_DragOver);
			this.diagramPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.diagramPanel_DragOver);
			this.diagramPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.diagramPanel_DragDrop);
			this.diagramPanel.Scroll += new System.Windows.Forms.ScrollEventHandler(this.diagramPanel_Scroll);
			// 
			// splitter
			// 
			this.splitter.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter.Name = "splitter";
			this.splitter.Size = new System.Drawing.Size(3, 342);
			this.splitter.TabStop = false;
			// 
			// gridPanel
			// 
			this.gridPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.gridPanel.Name = "gridPanel";
			this.gridPanel.Size = new System.Drawing.Size(220, 342);
			this.gridPanel.TabIndex = 1;
			this.gridPanel.SelectedValueChanged += new System.EventHandler(this.gridPanel_SelectedValueChanged);
			this.gridPanel.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.gridPanel_PropertyValueChanged);
			// 
			// diagramMenu
			// 
			this.diagramMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuEdit,
																						this.menuInvert,
																						this.menuRemove,
																						this.menuPaste,
																						this.menuClear});
			this.diagramMenu.Popup += new System.EventHandler(this.diagramMenu_Popup);
			// 
			// menuEdit
			// 
			this.menuEdit.DefaultItem = true;
			this.menuEdit.Index = 0;
			this.menuEdit.Text = "Edit";
			this.menuEdit.Click += new System.EventHandler(this.menuEdit_Click);
			// 
			// menuInvert
			// 
			this.menuInvert.Index = 1;
			this.menuInvert.Text = "Invert";
			this.menuInvert.Click += new System.EventHandler(this.menuInvert_Click);
			// 
			// menuRemove
			// 
			this.menuRemove.Index = 2;
			this.menuRemove.Text = "Remove";
			this.menuRemove.Click += new System.EventHandler(this.menuRemove_Click);
			// 
			// menuPaste
			// 
			this.menuPaste.Index = 3;
			this.menuPaste.Text = "&Paste";
			this.menuPaste.Click += new System.EventHandler(this.menuPaste_Click);
			// 
			// menuClear
			// 
			this.menuClear.Index = 4;
			this.menuClear.Text = "Clear diagram";
			this.menuClear.Click += new System.EventHandler(this.menuClear_Click);
			// 
			// panelDesign
			// 
			this.panelDesign.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.diagramPanel,
																					  this.splitter,
																					  this.gridPanel,
																					  this.toolBar});
			// 
			// DiagramDesignerCtrl
			// 
			this.Name = "DiagramDesignerCtrl";
			this.panelDesign.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		/// <summary>
		/// A DataSetDef or CompositeTableDef shows its table views; the Schema shows its tables
		/// (the schema graph). Assigning rebuilds the diagram.
		/// </summary>
		public override object SchemaObject
		{
			get { return base.SchemaObject; }
			set
			{
				base.SchemaObject = value;
				gridPanel.TheDiagram = value as Diagram;
				_selectedGridItems.Clear();
				RefreshEntities();
			}
		}

		/// <summary>
		/// A rebuild of the diagram goes with a full refresh.
		/// </summary>
		public override void RefreshObjectInfo(bool captionOnly)
		{
			base.RefreshObjectInfo(captionOnly);
			if (!captionOnly)
				RefreshEntities();
		}

		/// <summary>
		/// Set for the diagram of a composite table definition: its boxes show check lists of the
		/// composite table's fields.
		/// </summary>
		public bool ComplexEntityMode
		{
			get { return _complexEntityMode; }
			set { _complexEntityMode = value; }
		}

		/// <summary>
		/// Set for diagrams of table views; in the schema graph (false) a double click opens the
		/// designer of the table or relation.
		/// </summary>
		public bool DiagramMode
		{
			get { return _diagramMode; }
			set { _diagramMode = value; }
		}

		/// <summary>
		/// The composite table designer hosting this diagram in ComplexEntityMode.
		/// </summary>
		public ComplexEntityDesignerCtrl ComplexEntityDesigner
		{
			get { return _complexEntityDesigner; }
			set { _complexEntityDesigner = value; }
		}

		/// <summary>
		/// The entity a relation is being drawn from, while the Relation tool is active.
		/// </summary>
		public object StartingEntity
		{
			get { return _startingEntity; }
			set { _startingEntity = value; }
		}

		/// <summary>
		/// True while the Relation tool is active: a press on a box title starts a relation.
		/// </summary>
		public bool DroppingRelation
		{
			get { return _toolboxSelection == DiagramToolboxSelection.Relation; }
		}

		public DiagramToolboxSelection DiagramToolboxSelection
		{
			get { return _toolboxSelection; }
			set
			{
				_toolboxSelection = value;
				pointerButton.Pushed = value == DiagramToolboxSelection.Pointer;
				tableButton.Pushed = value == DiagramToolboxSelection.Table;
				relationButton.Pushed = value == DiagramToolboxSelection.Relation;
				if (value != DiagramToolboxSelection.Relation)
					_startingEntity = null;
				diagramPanel.Cursor = value == DiagramToolboxSelection.Pointer ? Cursors.Default : Cursors.Cross;
			}
		}

		/// <summary>
		/// The surface holding the DiagramEntityCtrl boxes; relation lines are painted on it.
		/// </summary>
		public Panel DiagramPanel
		{
			get { return diagramPanel; }
		}

		/// <summary>
		/// The list of the diagram's objects and the property grid of the selected one.
		/// </summary>
		public ObjectInspectorCtrl GridPanel
		{
			get { return gridPanel; }
		}

		/// <summary>
		/// The selected objects; an ArrayList item stands for several selected fields.
		/// </summary>
		public ArrayList SelectedGridItemCollection
		{
			get { return _selectedGridItems; }
		}

		public bool CanCopyFields
		{
			get { return _selectedGridItems.Count > 0; }
		}

		public bool CanCutFields
		{
			get { return _selectedGridItems.Count > 0; }
		}

		public bool CanDeleteFields
		{
			get { return _selectedGridItems.Count > 0; }
		}

		public bool CanPasteFields
		{
			get
			{
				SchemaClipboard clipboard;
				return GetPasteTarget(out clipboard) != null;
			}
		}

		private Diagram Diagram
		{
			get { return SchemaObject as Diagram; }
		}
		#endregion

		#region Selection
		/// <summary>
		/// Selects an entity, a relation, a field or a list of fields: shows it in the property
		/// grid and the information window, and activates the box it belongs to.
		/// </summary>
		public void SelectGridItem(object item)
		{
			_selectedGridItems.Clear();
			if (item != null)
				_selectedGridItems.Add(item);
			gridPanel.SelectedObject = item;
			if (MainForm.Current != null && !(item is ArrayList))
				MainForm.Current.ObjectDescriptionPanel.InspectedObject = item;

			object owner = GetOwnerEntity(item);
			foreach (Control control in diagramPanel.Controls)
			{
				DiagramEntityCtrl box = control as DiagramEntityCtrl;
				if (box == null)
					continue;
				if (box.Entity == owner)
				{
					if (!box.Activated)
						box.ActivateElement();
				}
				else if (box.Activated)
					box.DeactivateElement();
				box.Invalidate(true);
			}
			diagramPanel.Invalidate();
		}

		/// <summary>
		/// The box entity an item belongs to: the entity itself, or the table or view of a field.
		/// </summary>
		private static object GetOwnerEntity(object item)
		{
			if (item is ArrayList && ((ArrayList)item).Count > 0)
				item = ((ArrayList)item)[0];
			if (item is TableViewField)
				return ((TableViewField)item).TableView;
			if (item is TableField)
				return ((TableField)item).Table;
			if (item is TableView || item is Table)
				return item;
			return null;
		}

		private void gridPanel_SelectedValueChanged(object sender, EventArgs e)
		{
			SelectGridItem(sender);
		}

		private void gridPanel_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// A changed table or name shows in the box; the lines follow changed relations.
			DiagramEntityCtrl box = FindBox(GetOwnerEntity(gridPanel.SelectedObject));
			if (box != null)
				box.Entity = box.Entity;
			diagramPanel.Invalidate(true);
		}
		#endregion

		#region Boxes
		/// <summary>
		/// Rebuilds every box from the diagram's table views, or from the schema's tables in the
		/// schema graph.
		/// </summary>
		public void RefreshEntities()
		{
			diagramPanel.SuspendLayout();
			for (int i = diagramPanel.Controls.Count - 1; i >= 0; i--)
				diagramPanel.Controls[i].Dispose();
			if (Diagram != null)
			{
				for (int i = 0; i < Diagram.TableViews.Count; i++)
					AddBox(Diagram.TableViews[i]);
			}
			else if (SchemaObject is Schema)
			{
				Schema schema = (Schema)SchemaObject;
				for (int i = 0; i < schema.Tables.Count; i++)
					if (schema.Tables[i] is DbTable)
						AddBox(schema.Tables[i]);
			}
			diagramPanel.ResumeLayout();
			diagramPanel.Invalidate();
		}

		/// <summary>
		/// The bounds are set before the entity, so the box does not store them back as a change.
		/// </summary>
		private DiagramEntityCtrl AddBox(object entity)
		{
			DiagramEntityCtrl box = new DiagramEntityCtrl();
			box.Designer = this;
			box.Bounds = GetBoxBounds(entity);
			box.Entity = entity;
			diagramPanel.Controls.Add(box);
			return box;
		}

		/// <summary>
		/// Positions are stored without the scroll offset; a box never sized gets a default size,
		/// and one never placed (a table new to the schema graph) a place in rows of four by its
		/// position in the collection.
		/// </summary>
		private Rectangle GetBoxBounds(object entity)
		{
			DesignTimeInfo info = entity is TableView ? ((TableView)entity).DesignInfo : ((Table)entity).DesignInfo;
			Point scroll = diagramPanel.AutoScrollPosition;
			int width = info.Width > 0 ? info.Width : 160;
			int height = info.Height > 0 ? info.Height : 120;
			Point location = new Point(info.Left, info.Top);
			if (info.Left == 0 && info.Top == 0 && info.Width == 0 && info.Height == 0)
			{
				IList entities = Diagram != null ? (IList)Diagram.TableViews : ((Schema)SchemaObject).Tables;
				int index = entities.IndexOf(entity);
				location = new Point(10 + index % 4 * (width + 60), 10 + index / 4 * (height + 60));
			}
			return new Rectangle(location.X + scroll.X, location.Y + scroll.Y, width, height);
		}

		private DiagramEntityCtrl FindBox(object entity)
		{
			if (entity == null)
				return null;
			foreach (Control control in diagramPanel.Controls)
				if (control is DiagramEntityCtrl && ((DiagramEntityCtrl)control).Entity == entity)
					return (DiagramEntityCtrl)control;
			return null;
		}

		public DiagramEntityCtrl FindByEntity(TableView tableView)
		{
			return FindBox(tableView);
		}

		public void RefreshDiagramEntity(TableView tableView)
		{
			RefreshDiagramEntity(tableView, false);
		}

		/// <summary>
		/// Moves and sizes the view's box from its design info; unless positionOnly, also reloads
		/// its title and fields, and adds the box of a view new to the diagram.
		/// </summary>
		public void RefreshDiagramEntity(TableView tableView, bool positionOnly)
		{
			RefreshBox(tableView, positionOnly);
		}

		/// <summary>
		/// The same for a table of the schema graph.
		/// </summary>
		public void RefreshEntity(Table table, bool positionOnly)
		{
			RefreshBox(table, positionOnly);
		}

		private void RefreshBox(object entity, bool positionOnly)
		{
			DiagramEntityCtrl box = FindBox(entity);
			if (box == null)
			{
				if (!positionOnly)
					AddBox(entity);
				diagramPanel.Invalidate();
				return;
			}
			Region oldRegion = GetRelationshipRegion(entity);
			box.Bounds = GetBoxBounds(entity);
			if (!positionOnly)
				box.Entity = entity;
			UpdateRegion(entity, oldRegion);
		}

		/// <summary>
		/// Removes the box of a table view or table that left the diagram.
		/// </summary>
		public void RemoveEntity(object entity)
		{
			DiagramEntityCtrl box = FindBox(entity);
			if (box != null)
				box.Dispose();
			if (_selectedGridItems.Count > 0 && GetOwnerEntity(_selectedGridItems[0]) == entity)
				SelectGridItem(null);
			diagramPanel.Invalidate();
		}

		/// <summary>
		/// Reloads the check list of the view whose field backs the composite field; a field with
		/// no view field reloads every box.
		/// </summary>
		public void RefreshCompositeField(CompositeTableField field)
		{
			DiagramEntityCtrl box = null;
			if (field.TableViewField != null)
				box = FindBox(field.TableViewField.TableView);
			if (box != null)
			{
				box.RefreshFieldsList(field.TableViewField);
				return;
			}
			foreach (Control control in diagramPanel.Controls)
				if (control is DiagramEntityCtrl)
					((DiagramEntityCtrl)control).RefreshFieldsList();
		}
		#endregion

		#region Relations
		/// <summary>
		/// The relations drawn: the view relations of the diagram, or the schema's relations.
		/// </summary>
		private IList GetRelations()
		{
			if (Diagram != null)
				return Diagram.ViewRelations;
			if (SchemaObject is Schema)
				return ((Schema)SchemaObject).Relations;
			return new ArrayList();
		}

		private static void GetRelationEnds(object relation, out object parent, out object child)
		{
			if (relation is ViewRelation)
			{
				parent = ((ViewRelation)relation).Parent;
				child = ((ViewRelation)relation).Child;
			}
			else
			{
				parent = ((Relation)relation).Parent;
				child = ((Relation)relation).Child;
			}
		}

		/// <summary>
		/// The line of a relation runs between the edges of its two boxes, from parent to child.
		/// False when a box is missing or both ends are the same box.
		/// </summary>
		private bool GetRelationLine(object relation, out Point start, out Point end)
		{
			object parent, child;
			GetRelationEnds(relation, out parent, out child);
			DiagramEntityCtrl parentBox = FindBox(parent);
			DiagramEntityCtrl childBox = FindBox(child);
			start = end = Point.Empty;
			if (parentBox == null || childBox == null || parentBox == childBox)
				return false;
			Point parentCenter = new Point(parentBox.Left + parentBox.Width / 2, parentBox.Top + parentBox.Height / 2);
			Point childCenter = new Point(childBox.Left + childBox.Width / 2, childBox.Top + childBox.Height / 2);
			start = GetEdgePoint(parentBox.Bounds, childCenter);
			end = GetEdgePoint(childBox.Bounds, parentCenter);
			return true;
		}

		/// <summary>
		/// The point where the line from the rectangle's centre toward target leaves the rectangle.
		/// </summary>
		private static Point GetEdgePoint(Rectangle rect, Point target)
		{
			double cx = rect.Left + rect.Width / 2.0, cy = rect.Top + rect.Height / 2.0;
			double dx = target.X - cx, dy = target.Y - cy;
			if (dx == 0 && dy == 0)
				return new Point((int)cx, (int)cy);
			double sx = dx != 0 ? (rect.Width / 2.0) / Math.Abs(dx) : double.MaxValue;
			double sy = dy != 0 ? (rect.Height / 2.0) / Math.Abs(dy) : double.MaxValue;
			double s = Math.Min(sx, sy);
			return new Point((int)(cx + dx * s), (int)(cy + dy * s));
		}

		private static string GetRelationName(object relation)
		{
			return relation is ViewRelation ? ((ViewRelation)relation).Name : ((Relation)relation).Name;
		}

		/// <summary>
		/// The area covered by the lines and labels of the relations of an entity; the box
		/// controls repaint it before and after a move.
		/// </summary>
		public Region GetRelationshipRegion(object entity)
		{
			Region region = new Region();
			region.MakeEmpty();
			IList relations = GetRelations();
			for (int i = 0; i < relations.Count; i++)
			{
				object parent, child;
				GetRelationEnds(relations[i], out parent, out child);
				Point start, end;
				if ((parent == entity || child == entity) && GetRelationLine(relations[i], out start, out end))
				{
					Rectangle line = Rectangle.FromLTRB(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y),
						Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));
					line.Inflate(12, 12);
					region.Union(line);
					// The label is written from the middle of the line.
					Point label = new Point((start.X + end.X) / 2, (start.Y + end.Y) / 2);
					region.Union(new Rectangle(label.X - 4, label.Y - 4, 208, 24));
				}
			}
			return region;
		}

		/// <summary>
		/// Moves the entity's box to its design info and repaints the old and new line areas.
		/// </summary>
		public void UpdateRegion(object entity, Region oldRegion)
		{
			DiagramEntityCtrl box = FindBox(entity);
			if (box != null)
			{
				box.Location = GetBoxBounds(entity).Location;
			}
			if (oldRegion != null)
				diagramPanel.Invalidate(oldRegion);
			diagramPanel.Invalidate(GetRelationshipRegion(entity));
		}

		public void RefreshRelation(ViewRelation relation)
		{
			diagramPanel.Invalidate(true);
		}

		public void RefreshRelation(Relation relation)
		{
			if (_selectedGridItems.Contains(relation) && !GetRelations().Contains(relation))
				SelectGridItem(null);
			diagramPanel.Invalidate(true);
		}

		public void RemoveRelation(ViewRelation relation)
		{
			if (_selectedGridItems.Contains(relation))
				SelectGridItem(null);
			diagramPanel.Invalidate(true);
		}

		/// <summary>
		/// The relation whose line passes within 4 pixels of the point, or null.
		/// </summary>
		private object GetRelationAt(Point point)
		{
			IList relations = GetRelations();
			for (int i = 0; i < relations.Count; i++)
			{
				Point start, end;
				if (!GetRelationLine(relations[i], out start, out end))
					continue;
				Rectangle line = Rectangle.FromLTRB(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y),
					Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));
				line.Inflate(4, 4);
				if (line.Contains(point) && GraphicsServices.GetDistanceToLine(start, end, point) <= 4)
					return relations[i];
			}
			return null;
		}

		/// <summary>
		/// Draws a relation from the first box to the second: a view relation based on a schema
		/// relation between their tables when there is one, or a new simple relation between two
		/// tables of the schema graph.
		/// </summary>
		public void CreateRelationship(DiagramEntityCtrl from, DiagramEntityCtrl to)
		{
			object created;
			if (Diagram != null)
			{
				TableView parent = (TableView)from.Entity;
				TableView child = (TableView)to.Entity;
				Relation relation = null;
				for (int i = 0; i < MainForm.ActiveSchema.Relations.Count && relation == null; i++)
				{
					Relation r = MainForm.ActiveSchema.Relations[i];
					if ((r.Parent == parent.Table && r.Child == child.Table) ||
						(r.Parent == child.Table && r.Child == parent.Table))
						relation = r;
				}
				string name = relation != null ? relation.Name : parent.Name + " - " + child.Name;
				ViewRelation viewRelation = Diagram is CompositeTableDef ?
					new CompositeDefRelation(Diagram, relation) : new ViewRelation(Diagram, relation);
				viewRelation.Name = Schema.GetUniqueName(Diagram.ViewRelations, name + "_", name);
				viewRelation.Parent = parent;
				viewRelation.Child = child;
				created = viewRelation;
			}
			else
			{
				Table parent = (Table)from.Entity;
				Table child = (Table)to.Entity;
				SimpleRelation relation = new SimpleRelation(MainForm.ActiveSchema);
				string name = parent.Name + " - " + child.Name;
				relation.Name = Schema.GetUniqueName(MainForm.ActiveSchema.Relations, name + "_", name);
				relation.Parent = parent;
				relation.Child = child;
				created = relation;
			}
			MainForm.SchemaController.SetStatusText(true);
			SelectGridItem(created);
		}
		#endregion

		#region Surface events
		/// <summary>
		/// Lines are drawn under the boxes, with the arrow at the child and the name from the
		/// middle; the selected relation is thicker and marked.
		/// </summary>
		private void diagramPanel_Paint(object sender, PaintEventArgs e)
		{
			IList relations = GetRelations();
			for (int i = 0; i < relations.Count; i++)
			{
				Point start, end;
				if (!GetRelationLine(relations[i], out start, out end))
					continue;
				bool selected = _selectedGridItems.Contains(relations[i]);
				using (Pen pen = new Pen(selected ? SystemColors.Highlight : SystemColors.WindowText, selected ? 2 : 1))
				{
					e.Graphics.DrawLine(pen, start, end);
					GraphicsServices.DrawArrowHead(e.Graphics, pen, start.X, start.Y, end.X, end.Y, 10, 4, ArrowPosition.End);
					int half = (int)Math.Sqrt((end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y)) / 2;
					GraphicsServices.DrawLabel(e.Graphics, pen, start.X, start.Y, end.X, end.Y, GetRelationName(relations[i]), half);
					if (selected)
						GraphicsServices.DrawEndpointMarkers(e.Graphics, start.X, start.Y, end.X, end.Y, Brushes.White, pen, 6);
				}
			}
		}

		/// <summary>
		/// With the Table tool a press inserts a table there; otherwise it selects the relation
		/// under the pointer, or nothing.
		/// </summary>
		private void diagramPanel_MouseDown(object sender, MouseEventArgs e)
		{
			if (_toolboxSelection == DiagramToolboxSelection.Table && e.Button == MouseButtons.Left)
			{
				InsertEntity(e.X - diagramPanel.AutoScrollPosition.X, e.Y - diagramPanel.AutoScrollPosition.Y);
				DiagramToolboxSelection = DiagramToolboxSelection.Pointer;
				return;
			}
			if (_toolboxSelection == DiagramToolboxSelection.Relation)
				DiagramToolboxSelection = DiagramToolboxSelection.Pointer;
			SelectGridItem(GetRelationAt(new Point(e.X, e.Y)));
		}

		/// <summary>
		/// In the schema graph a double click on a relation opens its designer.
		/// </summary>
		private void diagramPanel_DoubleClick(object sender, EventArgs e)
		{
			if (!DiagramMode && _selectedGridItems.Count == 1 && _selectedGridItems[0] is Relation)
				MainForm.SchemaController.OpenDesigner(_selectedGridItems[0]);
		}

		private void diagramPanel_Scroll(object sender, ScrollEventArgs e)
		{
			diagramPanel.Invalidate();
		}

		private void InsertEntity(int x, int y)
		{
			object entity;
			if (Diagram != null)
			{
				TableView tableView = ComplexEntityMode ? new CompositeDefView(Diagram, null) : new TableView(Diagram, null);
				tableView.Name = Schema.GetUniqueName(Diagram.TableViews, Consts.TableViewCaption + "_", Consts.TableViewCaption);
				tableView.DesignInfo.Left = x;
				tableView.DesignInfo.Top = y;
				entity = tableView;
			}
			else
			{
				DbTable table = new DbTable(MainForm.ActiveSchema, null);
				table.Name = Schema.GetUniqueName(MainForm.ActiveSchema.Tables, Consts.TableCaption + "_", Consts.TableCaption);
				table.DesignInfo.Left = x;
				table.DesignInfo.Top = y;
				entity = table;
			}
			RefreshBox(entity, false);
			MainForm.SchemaController.SetStatusText(true);
			SelectGridItem(entity);
		}

		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == tableButton)
				DiagramToolboxSelection = DiagramToolboxSelection.Table;
			else if (e.Button == relationButton)
				DiagramToolboxSelection = DiagramToolboxSelection.Relation;
			else
				DiagramToolboxSelection = DiagramToolboxSelection.Pointer;
		}

		/// <summary>
		/// Tables dragged from the tables list come through the table clipboard; the drop is
		/// allowed where a trial paste succeeds.
		/// </summary>
		private void diagramPanel_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = MainForm.SchemaController.TableClipboard.Paste(MainForm.ActiveSchema, GetDropTarget(), true) ?
				DragDropEffects.Copy : DragDropEffects.None;
		}

		private void diagramPanel_DragDrop(object sender, DragEventArgs e)
		{
			Point point = diagramPanel.PointToClient(new Point(e.X, e.Y));
			MainForm.SchemaController.TableClipboard.Paste(MainForm.ActiveSchema, GetDropTarget(),
				point.X - diagramPanel.AutoScrollPosition.X, point.Y - diagramPanel.AutoScrollPosition.Y);
			RefreshEntities();
		}

		/// <summary>
		/// Views are pasted into the diagram; the schema graph takes new tables.
		/// </summary>
		private object GetDropTarget()
		{
			return Diagram != null ? (object)Diagram : MainForm.ActiveSchema;
		}
		#endregion

		#region Menu
		private void diagramMenu_Popup(object sender, EventArgs e)
		{
			bool relationSelected = _selectedGridItems.Count == 1 &&
				(_selectedGridItems[0] is ViewRelation || _selectedGridItems[0] is Relation);
			menuEdit.Visible = relationSelected;
			menuInvert.Visible = relationSelected && _selectedGridItems[0] is ViewRelation;
			menuRemove.Visible = relationSelected;
			menuPaste.Visible = !relationSelected;
			menuPaste.Enabled = CanPasteFields;
			menuClear.Visible = !relationSelected && Diagram != null;
		}

		/// <summary>
		/// Opens the designer of the relation, or of the schema relation behind a view relation.
		/// </summary>
		private void menuEdit_Click(object sender, EventArgs e)
		{
			object relation = _selectedGridItems[0];
			if (relation is ViewRelation)
				relation = ((ViewRelation)relation).Relation;
			MainForm.SchemaController.OpenDesigner(relation);
		}

		private void menuInvert_Click(object sender, EventArgs e)
		{
			ViewRelation relation = (ViewRelation)_selectedGridItems[0];
			TableView parent = relation.Parent;
			relation.Parent = relation.Child;
			relation.Child = parent;
			MainForm.SchemaController.SetStatusText(true);
			SelectGridItem(relation);
		}

		private void menuRemove_Click(object sender, EventArgs e)
		{
			Delete();
		}

		private void menuPaste_Click(object sender, EventArgs e)
		{
			Paste();
		}

		private void menuClear_Click(object sender, EventArgs e)
		{
			if (!MainForm.ConfirmDeletion(string.Format(System.Globalization.CultureInfo.CurrentUICulture,
				Consts.DeleteObjectsPrompt, Diagram.TableViews.Count + Diagram.ViewRelations.Count)))
				return;
			while (Diagram.ViewRelations.Count > 0)
				Diagram.ViewRelations.Remove(Diagram.ViewRelations[0]);
			while (Diagram.TableViews.Count > 0)
				Diagram.TableViews.Remove(Diagram.TableViews[0]);
			MainForm.SchemaController.SetStatusText(true);
			SelectGridItem(null);
			RefreshEntities();
		}
		#endregion

		#region Copy, cut, paste, delete
		/// <summary>
		/// The selection flattened into one list.
		/// </summary>
		private ArrayList GetSelectedObjects()
		{
			ArrayList list = new ArrayList();
			foreach (object item in _selectedGridItems)
			{
				if (item is ArrayList)
					list.AddRange((ArrayList)item);
				else
					list.Add(item);
			}
			return list;
		}

		/// <summary>
		/// Fields go to the field clipboard; views (with the relations between them), tables and
		/// relations to the table clipboard.
		/// </summary>
		public void Copy()
		{
			ArrayList entities = new ArrayList(), relations = new ArrayList(), fields = new ArrayList();
			foreach (object item in GetSelectedObjects())
			{
				if (item is TableViewField || item is TableField)
					fields.Add(item);
				else if (item is TableView || item is Table)
					entities.Add(item);
				else if (item is ViewRelation || item is Relation)
					relations.Add(item);
			}
			if (fields.Count > 0)
			{
				if (fields[0] is TableViewField)
					MainForm.SchemaController.FieldClipboard.CopyDiagramEntityFields(fields);
				else
					MainForm.SchemaController.FieldClipboard.CopyEntityFields(fields);
			}
			else if (Diagram != null)
				MainForm.SchemaController.TableClipboard.CopyDiagramElements(entities, relations);
			else if (entities.Count > 0)
				MainForm.SchemaController.TableClipboard.CopyEntities(entities);
			else if (relations.Count > 0)
				MainForm.SchemaController.TableClipboard.CopyRelationships(relations);
		}

		public void Cut()
		{
			Copy();
			DeleteSelection(false);
		}

		/// <summary>
		/// Fields are pasted into the selected box; views and tables into the diagram, or into
		/// the schema in the schema graph, and relations into the schema's relations.
		/// </summary>
		private object GetPasteTarget(out SchemaClipboard clipboard)
		{
			Schema schema = MainForm.ActiveSchema;
			object owner = _selectedGridItems.Count > 0 ? GetOwnerEntity(_selectedGridItems[0]) : null;
			clipboard = MainForm.SchemaController.FieldClipboard;
			if (owner != null && clipboard.Paste(schema, owner, true))
				return owner;
			clipboard = MainForm.SchemaController.TableClipboard;
			object target = GetDropTarget();
			if (clipboard.Paste(schema, target, true))
				return target;
			if (Diagram == null && clipboard.Paste(schema, schema.Relations, true))
				return schema.Relations;
			return null;
		}

		public void Paste()
		{
			SchemaClipboard clipboard;
			object target = GetPasteTarget(out clipboard);
			if (target == null)
				return;
			clipboard.Paste(MainForm.ActiveSchema, target, 10 - diagramPanel.AutoScrollPosition.X, 10 - diagramPanel.AutoScrollPosition.Y);
			MainForm.SchemaController.SetStatusText(true);
			RefreshEntities();
		}

		public void Delete()
		{
			DeleteSelection(true);
		}

		/// <summary>
		/// Removes the selected objects from their collections, after asking when confirm is set.
		/// </summary>
		private void DeleteSelection(bool confirm)
		{
			ArrayList items = GetSelectedObjects();
			if (items.Count == 0)
				return;
			if (confirm)
			{
				string prompt = items.Count == 1 ?
					string.Format(System.Globalization.CultureInfo.CurrentUICulture, Consts.DeleteObjectPrompt, Consts.GetObjectTypeName(items[0]), items[0]) :
					string.Format(System.Globalization.CultureInfo.CurrentUICulture, Consts.DeleteObjectsPrompt, items.Count);
				if (!MainForm.ConfirmDeletion(prompt))
					return;
			}
			foreach (object item in items)
			{
				if (item is TableViewField)
					((TableViewField)item).TableView.Fields.Remove((TableViewField)item);
				else if (item is TableField)
					((TableField)item).Table.Fields.Remove((TableField)item);
				else if (item is ViewRelation)
					((ViewRelation)item).Diagram.ViewRelations.Remove((ViewRelation)item);
				else if (item is TableView)
					((TableView)item).Diagram.TableViews.Remove((TableView)item);
				else if (item is Relation)
					MainForm.ActiveSchema.Relations.Remove((Relation)item);
				else if (item is Table)
					MainForm.ActiveSchema.Tables.Remove((Table)item);
			}
			MainForm.SchemaController.SetStatusText(true);
			SelectGridItem(null);
			RefreshEntities();
		}
		#endregion
	}
}
