using System.ComponentModel;
using System.ComponentModel.Design;
using App.Data;
using C1.Util;
using C1.Util.Localization;
using System.Xml.Serialization;

namespace C1.Data.SchemaObjects
{
	#region CompositeDefView
	/// <summary>
	/// Represents a table view used in composite editing for multiple entities, defining the selection criteria for the main entity
	/// and relationships to detail entities. When rows are retrieved in the table view object, a row is automatically created in
	/// the corresponding entity managed by the <see cref="CompositeTable"/> object.
	/// </summary>
	public class CompositeDefView : TableView
	{
		#region Construction, destruction

		/// <summary>
		/// Constructs a new <b>CompositeDefView</b> linked to the specified parent table (in a non-composite diagram) and underlying collection of user objects.
		/// </summary>
		/// <param name="diagram">The diagram the table view belongs to.</param>
		/// <param name="table">The table the table view references.</param>
		/// <param name="userObjPrototype">The underlying collection of user objects.</param>
		public CompositeDefView(Diagram diagram, Table table, C1DataRow userObjPrototype) : base(diagram, table, userObjPrototype)
		{
		}

		/// <summary>
		/// Constructs a new <b>CompositeDefView</b> linked to the specified parent table (in a non-composite diagram).
		/// </summary>
		/// <param name="diagram">The diagram the table view belongs to.</param>
		/// <param name="table">The table the table view references.</param>
		public CompositeDefView(Diagram diagram, Table table) : base(diagram, table)
		{
		}

		/// <summary>
		/// Constructs a new <b>CompositeDefView</b>.
		/// </summary>
		public CompositeDefView()
		{
		}
		#endregion
		/// <summary>
		/// Gets or sets the alias used for this table view in the SQL statement generated for fetching rows into the composite table.
		/// </summary>
		[DefaultValue(typeof(string), ""), BrowsableAttribute(true), EditorBrowsable(EditorBrowsableState.Always), XmlAttribute(), LocalizedCategory("Misc"), LocalizedDescription("CompositeDefView.Alias", "Gets or sets the alias used for this table view in the SQL statement generated for fetching rows into the composite table.")]
		public override string Alias
		{
			// Overridden only to make Alias visible in the property grid and editor, since the
			// base hides it.
			get
			{
				return base.Alias;
			}
			set
			{
				base.Alias = value;
			}
		}

		/// <summary>
		/// If false, the composite table made from the realtion set rooted by this <see cref="C1.Data.SchemaObjects.CompositeDefView"/> cannot be used for deleting rows.
		/// </summary>
		[DefaultValue(true), BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never), XmlAttribute()]
		public override bool AllowDelete
		{
			// Hidden from the designer while keeping the base behaviour.
			get
			{
				return base.AllowDelete;
			}
			set
			{
				base.AllowDelete = value;
			}
		}

		#region Not used at all
		/// <summary>
		/// Has no effect: record-level constraints are not supported in composite editing.
		/// </summary>
		/// <remarks>
		/// To perform business rule validation on composite rows, you should process the BeforeComposit* events of the <see cref="App.Data.CompositeDataSet"/> object, or the <see cref="C1.Data.SchemaObjects.CompositeTable.GetConstraints()"/> method's return value.
		/// </remarks>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override ConstraintCollection ConstraintsRecordLevel
		{
			// Hidden because composite editing ignores record-level constraints; the base
			// collection is still returned.
			get{return base.ConstraintsRecordLevel;}
		}

		/// <summary>
		/// Has no effect: field-level constraints are not supported in composite editing.
		/// </summary>
		/// <remarks>
		/// To perform business rule validation on composite rows, you should process the BeforeComposit* events of the <see cref="App.Data.CompositeDataSet"/> object, or the <see cref="C1.Data.SchemaObjects.CompositeTable.GetConstraints()"/> method's return value.
		/// </remarks>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override ConstraintCollection ConstraintsFieldLevel
		{
			get{return base.ConstraintsFieldLevel;}
		}


		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never), BrowsableAttribute(false), XmlAttribute(), DefaultValue(typeof(string), "")]
		public override string FillSort
		{
			// The overrides in this region only change attributes to hide settings that have no
			// role in composite editing; values still go to the base, which still trims, clamps
			// and marks the schema dirty.
			get
			{
				return base.FillSort;
			}
			set
			{
				base.FillSort = value;
			}
		}

		/// <exclude/>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never), XmlAttribute(), DefaultValue(false)]
		public override bool FillIgnore
		{
			get
			{
				return base.FillIgnore;
			}
			set
			{
				base.FillIgnore = value;
			}
		}

		/// <exclude/>
		[EditorBrowsable(EditorBrowsableState.Never), BrowsableAttribute(false), XmlAttribute(), DefaultValue(true)]
		public override bool AutoEndAddNew
		{
			get
			{
				return base.AutoEndAddNew;
			}
			set
			{
				base.AutoEndAddNew = value;
			}
		}

		#endregion Not used at all

		/// <exclude/>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(DataAccessModeEnum.Static), XmlAttribute()]
		public override DataAccessModeEnum DataAccessMode
		{
			// Hidden from the designer; the default stays Static, so the virtual settings below
			// keep their defaults unless set in code or serialized data.
			get
			{
				return base.DataAccessMode;
			}
			set
			{
				base.DataAccessMode = value;
			}
		}
		/// <exclude/>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(4), XmlAttribute()]
		public override int VirtualSegmentCount
		{
			get
			{
				return base.VirtualSegmentCount;
			}
			set
			{
				base.VirtualSegmentCount = value;
			}
		}
		/// <exclude/>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(400), XmlAttribute()]
		public override int VirtualSegmentSize
		{
			// Still goes through the base setter, so negative values become 0 and odd values are
			// rounded up to even.
			get
			{
				return base.VirtualSegmentSize;
			}
			set
			{
				base.VirtualSegmentSize = value;
			}
		}
		/// <exclude/>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(30), XmlAttribute()]
		public override int VirtualAsyncThreshold
		{
			get
			{
				return base.VirtualAsyncThreshold;
			}
			set
			{
				// The base setter can also lower VirtualSyncThreshold when this is set.
				base.VirtualAsyncThreshold = value;
			}
		}
		/// <exclude/>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(12), XmlAttribute()]
		public override int VirtualSyncThreshold
		{
			get
			{
				return base.VirtualSyncThreshold;
			}
			set
			{
				base.VirtualSyncThreshold = value;
			}
		}
		/// <exclude/>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(true), XmlAttribute()]
		public override bool VirtualConsolidateRows
		{
			get
			{
				return base.VirtualConsolidateRows;
			}
			set
			{
				base.VirtualConsolidateRows = value;
			}
		}

		/// <exclude/>
		[BrowsableAttribute(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(true), XmlAttribute()]
		public override bool ExposedInBinding
		{
			// Hidden in the designer, yet the value still decides whether the view is offered for
			// binding.
			get
			{
				return base.ExposedInBinding;
			}
			set
			{
				base.ExposedInBinding = value;
			}
		}

	}
	#endregion CompositeDefView
}
