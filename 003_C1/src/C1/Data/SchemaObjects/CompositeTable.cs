using System;
using System.ComponentModel;
using System.Xml.Serialization;
using C1.Util.Localization;
using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Defines a table that is defined in terms of other tables, in contrast to a DbTable, which is
	/// defined in terms of a database table.
	/// </summary>
	public class CompositeTable : Table, C1.Util.Xml.Serialization.IMemberTypeEncoder
	{
		private CompositeTableDef _diagram;
		private bool _allowMultipleConnections = false;
		/// <summary>
		/// For deserialization use only.
		/// </summary>
		public CompositeTable(Schema schema, C1DataRow userObjPrototype) : base(schema, userObjPrototype)
		{
			// Each composite table owns its definition diagram; the parameterless constructor
			// leaves it null until the deserializer assigns CompositeTableDef.
			_diagram = new CompositeTableDef(this);
		}
		/// <summary>
		/// Constructor 
		/// </summary>
		public CompositeTable(Schema schema) : base(schema)
		{
			_diagram = new CompositeTableDef(this);
		}
		/// <summary>
		/// For deserialization only
		/// </summary>
		public CompositeTable() : base()
		{}
		protected internal override void AfterDeserialize(Schema schema)
		{
			// The definition diagram is restored before the base restores the fields, so the table
			// views are resolved first.
			_diagram.AfterDeserialize(schema);
			base.AfterDeserialize(schema);
		}

		/// <summary>
		/// Gets the composite table definition diagram.
		/// </summary>
		[C1.Util.Xml.Serialization.TypeSerialization(C1.Util.Xml.Serialization.TypeSerialization.Custom)]
		[LocalizedDescription("CompositeTable.CompositeTableDef", "Gets the composite table definition diagram.")]
		[LocalizedCategory("Schema")]
		[Browsable(false)]
		public CompositeTableDef CompositeTableDef
		{
			get{return _diagram;}
			set{_diagram = value;}
		}
		/// <summary>
		/// For a composite table, EffectiveReadOnly=True if all table views have their EffectiveReadOnly True.
		/// </summary>
		[Browsable(false)]
		public override bool EffectiveReadOnly
		{
			get
			{
				// An explicit ReadOnly wins; otherwise one writable table view is enough for
				// false, and a definition with no table views yields true.
				if (ReadOnly) return true;
				foreach (TableView curTableView in _diagram.TableViews)
				{
					if (!curTableView.EffectiveReadOnly)
						return false;
				}
				return true;
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether constituent tables are allowed to use different connections.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(false)]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CompositeTable.AllowMultipleConnections", "Gets or sets a value indicating whether constituent tables are allowed to use different connections.")]
		public bool AllowMultipleConnections
		{
			set
			{
				// Unlike the other setters, this one does not notify the schema manager, so the
				// change does not mark the schema dirty.
				_allowMultipleConnections = value;
			}
			get{return _allowMultipleConnections;}
		}

		private static C1.Util.Xml.Serialization.MemberTypeEncoderHelper _MemberTypeEncoderHelper;

		static CompositeTable()
		{
			// Both the short and the full name map to each definition type so that either spelling
			// can be read back.
			object[,] types = new object[2+2,2];
			types[0,0] = typeof(DataSetDef);
			types[0,1] = "DataSetDef";
			types[1,0] = typeof(DataSetDef);
			types[1,1] = "C1.Data.DataSetDef";
			types[2,0] = typeof(CompositeTableDef);
			types[2,1] = "CompositeTableDef";
			types[3,0] = typeof(CompositeTableDef);
			types[3,1] = "C1.Data.CompositeTableDef";
			_MemberTypeEncoderHelper = new C1.Util.Xml.Serialization.MemberTypeEncoderHelper(types);
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public string TypeToString(object o)
		{
			return _MemberTypeEncoderHelper.TypeToString(o);
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public System.Type StringToType(string str)
		{
			return _MemberTypeEncoderHelper.StringToType(str);
		}
		/// <summary>
		/// For compatibility
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[Browsable(false)]
		[XmlAttribute]
		[DefaultValue(TableUpdateLocateModeEnum.PrimaryKeyAndChangedFields)]
		public override TableUpdateLocateModeEnum UpdateLocateMode
		{
			set { base.UpdateLocateMode = value; }
			get { return base.UpdateLocateMode; }
		}
		/// <summary>
		/// For compatibility
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[Browsable(false)]
		[XmlAttribute]
		[DefaultValue(TableUpdateRefreshModeEnum.IfPossible)]
		public override TableUpdateRefreshModeEnum UpdateRefreshMode
		{
			set { base.UpdateRefreshMode = value; }
			get { return base.UpdateRefreshMode; }
		}
		/// <summary>
		/// For compatibility
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		[Browsable(false)]
		[XmlAttribute]
		[DefaultValue(true)]
		public override bool IgnoreDeleteError
		{
			set { base.IgnoreDeleteError = value; }
			get { return base.IgnoreDeleteError; }
		}
	}
}
