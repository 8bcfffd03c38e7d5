using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing.Design;
using System.Xml.Serialization;
using App.Data;
using C1.Util;
using C1.Util.Localization;
using C1.Util.Xml.Serialization;
using C1.Data.Designer;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Represent a table view
	/// </summary>
	public class TableView : BaseTable
	{
		#region Private declarations

		private Diagram _diagram;
		private Table _table;
		private string _tableName = "";
		private string _name = "";
		private string _alias = "";
		private string _fillSort = "";
		private bool _fillIgnore;
		private bool _autoEndAddNew = true;
		private ViewRelationCollection _parents;
		private ViewRelationCollection _children;
		private TableViewFieldCollection _fields;
		private DataAccessModeEnum _dataAccessMode = DataAccessModeEnum.Static;
		private int _virtualSegmentSize = 400;
		private int _virtualFetchSize;
		private int _virtualSegmentCount = 4;
		private int _virtualAsyncThreshold = 30;
		private int _virtualSyncThreshold = 12;
		private bool _virtualConsolidateRows = true;
		private bool _memoryResident;
		private bool _exposedInBinding = true;
		private C1.Data.Designer.DesignTimeInfo _designInfo;
		private int _fetchIndex = -1;
		private System.Type _rowType = null;

		#endregion

		#region Construction, destruction

		/// <summary>
		/// Constructs a new <b>TableView</b> linked to the specified parent table (in a non-composite diagram) and underlying collection of user objects.
		/// </summary>
		/// <param name="diagram">The diagram the table view belongs to.</param>
		/// <param name="table">The table the table view references.</param>
		/// <param name="userObjPrototype">The underlying collection of user objects.</param>
		public TableView(Diagram diagram, Table table, C1DataRow userObjPrototype) : base(diagram.Schema, userObjPrototype)
		{
			// The base constructor reads diagram.Schema before this body runs, so a null diagram
			// throws here rather than being handled by Initialize.
			_diagram = diagram;
			_table = table;
			Initialize();
		}

		/// <summary>
		/// Constructs a new <b>TableView</b> linked to the specified parent table (in a non-composite diagram).
		/// </summary>
		/// <param name="diagram">The diagram the table view belongs to.</param>
		/// <param name="table">The table the table view references.</param>
		public TableView(Diagram diagram, Table table) : base(diagram.Schema)
		{
			_diagram = diagram;
			_table = table;
			Initialize();
		}

		/// <summary>
		/// Constructs a new <b>TableView</b>.
		/// </summary>
		public TableView()
		{
			// No diagram is set, so Initialize skips registration and leaves Parents and Children
			// null until AfterDeserialize or RebuildRelationLists creates them.
			Initialize(); 
		}
		#endregion
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			return _name;
		}

		#region Serialization support

		/// <summary>
		/// Restores parent and primary key relationships after deserialization.
		/// </summary>
		/// <param name="diagram">Parent diagram.</param>
		protected internal virtual void AfterDeserialize(Diagram diagram)
		{
			// A fetch index read from the serialized form is kept; only a view without one takes
			// its position in the diagram's list, so the order follows declaration order.
			if (_fetchIndex == -1)
			{
				_fetchIndex = diagram.TableViews.IndexOf(this);
			}

			_diagram = diagram;
			// The relation lists are recreated empty here and are filled only by
			// RebuildRelationLists, which needs every view of the diagram to be in place first.
			_parents = new ViewRelationCollection(_diagram);
			_children = new ViewRelationCollection(_diagram);

			// TableName was stored as text when read; it becomes a Table reference only if the
			// schema has a table by that name, otherwise the previous reference is kept.
			if (_diagram.Schema != null && _diagram.Schema.Tables.IndexOf(_tableName) != -1)
			{
				_table = _diagram.Schema.Tables[_tableName];
			}

			// Fields are restored after _diagram and _table are set, so each field can resolve
			// itself against this view's current table.
			foreach (TableViewField field in _fields)
			{
				field.AfterDeserialize(this);
			}
		}

		#endregion

		#region Private and internal methods

		/// <summary>
		/// Clears and refills both lists from the diagram's relations, so calling it again never
		/// duplicates entries. A relation whose parent and child are both this view lands in both
		/// lists.
		/// </summary>
		internal void RebuildRelationLists()
		{
			if (_parents == null)
				_parents = new ViewRelationCollection(_diagram);
			if (_children == null)
				_children = new ViewRelationCollection(_diagram);
			_parents.Clear();
			_children.Clear();

			// A relation naming this view as parent is one of its children, and the reverse, so
			// the lists are filled crosswise.
			foreach (ViewRelation rel in _diagram.ViewRelations)
			{
				if (rel.Parent == this)
				{
					_children.Add(rel);
				}
				if (rel.Child == this)
				{
					_parents.Add(rel);
				}
			}
		}

		/// <summary>
		/// Rebuilds the field collection from the fields of the underlying table.
		/// </summary>
		public void RetrieveFields()
		{
			// Existing fields are dropped even when no table is set, leaving the view with an
			// empty field list.
			_fields.Clear();
			if (_table == null)
				return;
			for (int i = 0; i < _table.Fields.Count; i++)
			{
				TableField field = _table.Fields[i];
				// The new field is created with this view as its owner but is not added here; it
				// must reach Fields through that owner for this loop to rebuild the list.
				TableViewField newField = new TableViewField(this);
				newField.Name = field.Name;
				newField.DataType = field.DataType;
				newField.TableField = field;
			}
			if (_diagram == null)
				return;
			Schema schema = null;
			// A composite diagram takes its schema from its CompositeTable, which may be null, and
			// then the provider is not told.
			if (_diagram is CompositeTableDef)
			{
				CompositeTable ct = ((CompositeTableDef)_diagram).CompositeTable;
				if (ct != null)
					schema = ct.Schema;
			}
			else
			{
				schema = _diagram.Schema;
			}
			if (schema != null && schema.Provider != null)
			{
				schema.Provider.DiagramEntityStyleChanged(this);
			}
			// Raised only when _diagram is set, because the early return above skips it otherwise.
			SchemaManager.NotifyDirty(this.OwnerSchema);
		}

		private void Initialize()
		{
			_designInfo = new DesignTimeInfo();
			_designInfo.Owner = this;
			_fields = new TableViewFieldCollection(this);
			if (_diagram != null)
			{
				// Registration in the diagram happens during construction, so every constructed
				// view with a diagram is immediately one of its TableViews.
				_diagram.TableViews.Add(this);
				_parents = new ViewRelationCollection(_diagram);
				_children = new ViewRelationCollection(_diagram);
			}
		}


		internal void SetDiagram(Diagram value)
		{
			_diagram = value;
		}

		/// <summary>
		/// Remaps each field to a field of the new table by database field name; a field with no
		/// match, or whose composite source has no table field, is left with no TableField.
		/// </summary>
		internal void RebindFields(Table value)
		{
			_table = value;
            for (int i = 0; i < Fields.Count; i++)
            {
                TableViewField fld = Fields[i];
                TableField tf = fld.TableField;
                // Fields whose TableField is neither kind are left untouched and keep their old
                // reference.
                if (tf != null && tf is DbTableField)
                {
                    string fn = ((DbTableField)tf).DbFieldName;
                    int newindex = value.Fields.IndexOf(fn);
                    if (newindex > -1)
                        fld.TableField = value.Fields[newindex];
                    else
                        fld.TableField = null;
                }
                else if (tf != null && tf is CompositeTableField)
                {
                    CompositeTableField ctf = (CompositeTableField)tf;
                    if (ctf.TableViewField != null && ctf.TableViewField.TableField != null)
                    {
                        // Assumes the composite field's source is a DbTableField; any other kind
                        // makes this cast throw.
                        DbTableField dtf = (DbTableField)ctf.TableViewField.TableField;
                        string fn = dtf.DbFieldName;
                        int newindex = value.Fields.IndexOf(fn);
                        if (newindex > -1)
                            fld.TableField = value.Fields[newindex];
                        else
                            fld.TableField = null;
                    }
                    else
                        fld.TableField = null;
                }
			}
			SchemaManager.NotifyDirty(this.OwnerSchema);
		}

		internal Schema OwnerSchema
		{
			get
			{
				if (_diagram == null)
					return null;
				return _diagram.Schema;
			}
		}
		#endregion

		#region Public properties

		/// <summary>
		/// Gets the diagram this table view belongs to.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedCategory("Schema"), LocalizedDescription("TableView.Diagram", "Gets the diagram this table view belongs to.")]
		public Diagram Diagram
		{
			get
			{
				return _diagram;
			}
		}

		/// <summary>
		/// Gets or sets the table this table view is based on.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), LocalizedCategory("Schema"), LocalizedDescription("TableView.Table", "Gets the table this table view is based on."), Editor(typeof(C1.Data.Designer.EntityEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public Table Table
		{
			get
			{
				return _table;
			}
			set
			{
				_table = value;
				SchemaManager.NotifyDiagramEntityEntityDefChangeComplete(this, null);
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets the name of the table view. The name is used for display purposes and also for locating field information.
		/// </summary>
		[LocalizedDescription("TableView.Name", "Gets or sets the name of the table view."), LocalizedCategory("Schema"), XmlAttribute()]
		public override string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
				SchemaManager.NotifyDiagramEntityNameChangeComplete(this);
			}
		}
		/// <summary>
		/// Gets or sets the alias used for this table when the table is queried using an SQL SELECT statement.
		/// </summary>
		[XmlAttribute(), DefaultValue(""), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public virtual string Alias
		{
			get
			{
				return _alias;
			}
			set
			{
				_alias = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether this table view is skipped when the data set is filled with data.
		/// </summary>
		[DefaultValue(false), LocalizedCategory("Fill"), LocalizedDescription("TableView.FillIgnore", "Gets or sets a value indicating whether this table view is skipped when the data set is filled with data."), XmlAttribute()]
		public virtual bool FillIgnore
		{
			get
			{
				return _fillIgnore;
			}
			set
			{
				_fillIgnore = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets the sort field or fields, and sort order for filling the table view with data.
		/// </summary>
		[DefaultValue(""), LocalizedCategory("Fill"), LocalizedDescription("TableView.FillSort", "Gets or sets the sort field or fields, and sort order for filling the table view with data."), XmlAttribute()]
		public virtual string FillSort
		{
			get
			{
				return _fillSort;
			}
			set
			{
				if (value == null)
					value = "";
				_fillSort = value.Trim();
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether EndEdit must be called automatically for newly added rows
		/// once their primary key is defined.
		/// </summary>
		[DefaultValue(true), LocalizedCategory("AddNew"), LocalizedDescription("TableView.AutoEndAddNew", "Gets or sets a value indicating whether EndEdit must be called automatically for newly added rows once their primary key is defined."), XmlAttribute()]
		public virtual bool AutoEndAddNew
		{
			get
			{
				return _autoEndAddNew;
			}
			set
			{
				_autoEndAddNew = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}

		/// <summary>
		/// Returns the collection of parent table views related to this table view.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ViewRelationCollection Parents
		{
			get
			{
				return _parents;
			}
		}

		/// <summary>
		/// Returns the collection of child table views related to this table view.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ViewRelationCollection Children
		{
			get
			{
				return _children;
			}
		}

		/// <summary>
		/// Gets the field collection of the table view.
		/// </summary>
		[Browsable(false), Description("TableView fields"), LocalizedCategory("Data"), LocalizedDescription("TableView.Fields", "Gets the field collection of the table view."), C1.Util.Xml.Serialization.CollectionElementType(typeof(TableViewField))]
		public TableViewFieldCollection Fields
		{
			get
			{
				return _fields;
			}
		}

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public C1.Data.Designer.DesignTimeInfo DesignInfo
		{
			get
			{
				return _designInfo;
			}
			set
			{
				// Only position and size are copied so the existing DesignTimeInfo, with its
				// Owner, stays attached; a null value throws.
				_designInfo.Left = value.Left;
				_designInfo.Top = value.Top;
				_designInfo.Width = value.Width;
				_designInfo.Height = value.Height;
			}
		}

		#endregion

		#region Serializable support properties

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false), XmlAttribute()]
		public string TableName
		{
			get
			{
				// The getter reports the bound table, not _tableName, so the name set before
				// deserialization ends may differ from what is read back.
				if (_table != null)
					return _table.Name;
				return "";
			}
			set
			{
				_tableName = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how data is fetched from the database to the table view.
		/// </summary>
		[DefaultValue(DataAccessModeEnum.Static), LocalizedCategory("Data"), LocalizedDescription("TableView.DataAccessMode", "Gets or sets a value specifying how data is fetched from the database to the table view."), XmlAttribute()]
		public virtual DataAccessModeEnum DataAccessMode
		{
			get
			{
				return _dataAccessMode;
			}
			set
			{
				_dataAccessMode = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}
		/// <summary>
		/// Gets or sets the maximum number of segments in the cache in virtual mode.
		/// </summary>
		[DefaultValue(4), LocalizedDescription("TableView.VirtualSegmentCount", "Gets or sets the maximum number of segments in the cache in virtual mode."), LocalizedCategory("Data"), XmlAttribute()]
		public virtual int VirtualSegmentCount
		{
			get
			{
				return _virtualSegmentCount;
			}
			set
			{
				// Negative counts become 0.
				if (value < 0)
					value = 0;
				_virtualSegmentCount = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}

		/// <summary>
		/// Unlimited and automatic virtual modes always report 0 segments, whatever
		/// VirtualSegmentCount holds.
		/// </summary>
		internal int EffectiveSegmentCount
		{
			get
			{
				if (_dataAccessMode == DataAccessModeEnum.VirtualUnlimited || _dataAccessMode == DataAccessModeEnum.VirtualAutomatic)
					return 0;
				return _virtualSegmentCount;
			}
		}

		/// <summary>
		/// Gets or sets the size (number of rows) of a segment of rows fetched from the database in virtual mode.
		/// </summary>
		[DefaultValue(400), LocalizedDescription("TableView.VirtualSegmentSize", "Gets or sets the size (number of rows) of a segment of rows fetched from the database in virtual mode."), LocalizedCategory("Data"), XmlAttribute()]
		public virtual int VirtualSegmentSize
		{
			get
			{
				return _virtualSegmentSize;
			}
			set
			{
				if (value < 0)
					value = 0;
				// if odd round up
				if ((value % 2) != 0)
					value++;
				_virtualSegmentSize = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}

		/// <summary>
		/// Static mode always reports 0; otherwise the larger of the fetch size and segment size
		/// wins, so with 400 segments and a fetch size of 250 the limit is 400.
		/// </summary>
		internal int VirtualFetchLimit
		{
			get
			{
				if (_dataAccessMode == DataAccessModeEnum.Static)
					return 0;
				if (_virtualFetchSize > _virtualSegmentSize)
					return _virtualFetchSize;
				return _virtualSegmentSize;
			}
			set
			{
				_virtualFetchSize = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}

		/// <summary>
		/// Gets or sets a percent value from 0 to 100 determining (in virtual mode) the distance to the end of a segment that is considered a "preemptive fetch zone".
		/// </summary>
		[DefaultValue(30), LocalizedDescription("TableView.VirtualAsyncThreshold", "Gets or sets a percent value from 0 to 100 determining (in virtual mode) the distance to the end of a segment that is considered a \"preemptive fetch zone\"."), LocalizedCategory("Data"), XmlAttribute()]
		public virtual int VirtualAsyncThreshold
		{
			get
			{
				return _virtualAsyncThreshold;
			}
			set
			{
				if (value < 0)
					value = 0;
				if (value > 100)
					value = 100;
				_virtualAsyncThreshold = value;
				// Keeps the sync threshold no greater than a nonzero async threshold: setting 10
				// while sync is 12 lowers sync to 10. Setting 0 leaves sync unchanged.
				if (value != 0 && value < _virtualSyncThreshold)
					_virtualSyncThreshold = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}
		/// <summary>
		/// Gets or sets a percent value from 0 to 100 determining (in virtual mode) the distance to the end of a segment that is considered a "mandatory fetch zone".
		/// </summary>
		[DefaultValue(12), LocalizedDescription("TableView.VirtualSyncThreshold", "Gets or sets a percent value from 0 to 100 determining (in virtual mode) the distance to the end of a segment that is considered a \"mandatory fetch zone\"."), LocalizedCategory("Data"), XmlAttribute()]
		public virtual int VirtualSyncThreshold
		{
			get
			{
				return _virtualSyncThreshold;
			}
			set
			{
				if (value < 0)
					value = 0;
				if (value > 100)
					value = 100;
				// Setting this does not adjust the async threshold, so sync may end up above it.
				_virtualSyncThreshold = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}
		/// <summary>
		/// Gets or sets a value indicating (in VirtualAutomatic mode) whether the table view rebuilds its rowset after all rows are fetched. 
		/// The advantage of consolidation is that memory management is more effective; the disadvantage is that it makes the transition due to the consolidation process apparent to the end user. Use you best judgement when setting this property.
		/// </summary>
		[DefaultValue(true), LocalizedCategory("Data"), LocalizedDescription("TableView.VirtualConsolidateRows", "Gets or sets a value indicating (in VirtualAutomatic mode) whether the table view rebuilds its rowset after all rows are fetched."), XmlAttribute()]
		public virtual bool VirtualConsolidateRows
		{
			get
			{
				return _virtualConsolidateRows;
			}
			set
			{
				_virtualConsolidateRows = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether this table view data must be kept in its entirety in memory at all times, to optimize performance (can only be used in read-only mode).
		/// </summary>
		[DefaultValue(false), LocalizedCategory("Data"), LocalizedDescription("TableView.MemoryResident", "Gets or sets a value indicating whether this table view data must be kept in its entirety in memory at all times, to optimize performance (can only be used in read-only mode)."), XmlAttribute()]
		public bool MemoryResident
		{
			get
			{
				return _memoryResident;
			}
			set
			{
				_memoryResident = value;
				SchemaManager.NotifyDirty(this.OwnerSchema);
			}
		}

		#endregion

		#region Overridden properties

		/// <exclude />
		public override bool EffectiveReadOnly
		{
			get
			{
				// A read-only underlying table makes the view read-only whatever the view's own
				// settings are.
				if (_table != null && _table.EffectiveReadOnly)
					return true;
				return base.EffectiveReadOnly;
			}
		}

		/// <exclude />
		public override bool EffectiveUserReadOnly
		{
			get
			{
				if (_table != null && _table.EffectiveUserReadOnly)
					return true;
				return base.EffectiveUserReadOnly;
			}
		}

		/// <exclude />
		public override bool EffectiveAllowAddNew
		{
			get
			{
				// The underlying table can only restrict adding or deleting, never allow what the
				// view forbids.
				if (_table != null && !_table.EffectiveAllowAddNew)
					return false;
				return base.EffectiveAllowAddNew;
			}
		}

		/// <exclude />
		public override bool EffectiveAllowDelete
		{
			get
			{
				if (_table != null && !_table.EffectiveAllowDelete)
					return false;
				return base.EffectiveAllowDelete;
			}
		}
		/// <exclude />
		public override string PrimaryKey
		{
			get
			{
				// Key field names joined in field order with ", "; empty when no field is a key.
				string pkeys = "";
				foreach (TableViewField field in Fields)
				{
					if (field.PrimaryKey)
					{
						if (pkeys.Length != 0)
							pkeys += ", ";
						pkeys += field.Name;
					}
				}
				return pkeys;
			}
		}

		/// <exclude />
		protected internal override bool EffectiveAutoEndAddNew
		{
			get
			{
				return AutoEndAddNew;
			}
		}

		#endregion

		#region Extended binding support

		/// <summary>
		/// Gets or sets a value indicating whether table view is used for data binding (shown in the DataMember property of bound controls).
		/// </summary>
		[XmlAttribute(), DefaultValue(true), LocalizedCategory("Misc"), LocalizedDescription("TableView.ExposedInBinding", "Gets or sets a value indicating whether table view is used for data binding (shown in the DataMember property of bound controls).")]
		public virtual bool ExposedInBinding
		{
			get
			{
				return _exposedInBinding;
			}
			set
			{
				_exposedInBinding = value;
				// Unlike the other setters this one passes OwningSchema rather than OwnerSchema.
				SchemaManager.NotifyDirty(this.OwningSchema);
			}
		}

		/// <exclude />
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Type RowType
		{
			get
			{
				// An explicitly set row type wins over the table's, and the base type is used only
				// when neither is present.
				if (_rowType != null)
					return _rowType;
				if (this.Table != null)
					return this.Table.RowType;
				return base.RowType;
			}
			set
			{
				base.RowType = value;
				this._rowType = value;
			}
		}

		#endregion

		#region internal
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public int InternalFetchIndex
		{
			get
			{
				return _fetchIndex;
			}
			set
			{
				_fetchIndex = value;
			}
		}


		/// <summary>
		/// Gets or sets fetching order of the TableView.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
		LocalizedDescription("TableView.FetchIndex", "Gets or sets the fetch order of the table view.")]
		public int FetchIndex
		{
			get
			{
				return _fetchIndex;
			}
			set
			{
				// Values outside 0 to TableViews.Count - 1 are ignored silently.
				if (value < 0)
					return;
				if (value > this.Diagram.TableViews.Count - 1)
					return;

				// Swaps with the view that holds the requested index, so indexes stay a
				// permutation; for example moving from 3 to 1 gives the view at 1 index 3. With a
				// gap no view holds it and nothing is swapped.
				for (int i = 0; i < this.Diagram.TableViews.Count; i++)
				{
					TableView tv = this.Diagram.TableViews[i];
					if (tv.InternalFetchIndex == value)
					{
						tv.InternalFetchIndex = this._fetchIndex;
						break;
					}
				}
				_fetchIndex = value;


			}
		
		}
		#endregion internal
	}
}
