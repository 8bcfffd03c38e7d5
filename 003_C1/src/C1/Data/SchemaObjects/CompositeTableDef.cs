using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms.Design;
using C1.Util.Localization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// CompositeTableDef describes a composite table (multi-view relation) design. The diagram 
	/// contains tables representing the simple tables contributing to the Composite table, 
	/// and relations between the them.
	/// </summary>
	public class CompositeTableDef : Diagram
	{
	#region Data Members
		CompositeTable _compositeTable;
		string _compositeTableName = "";
	#endregion Data Members

	#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeTableDef"/> class.
		/// </summary>
		/// <param name="compositeTable">composite table this CompositeTableDef will belong to.</param>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public CompositeTableDef( CompositeTable compositeTable ) : base( compositeTable.Schema )
		{
			// The owning composite table is held directly here; after deserialization it is
			// resolved by name instead.
			this._compositeTable = compositeTable;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeTableDef"/> class.
		/// </summary>
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public CompositeTableDef()
		{
		}
	#endregion Constructors

	#region Methods
		/// <summary>
		/// Should be called after deserialization of the objects in the schema and
		/// before the objects start being used. Cross-object references can be resolved
		/// here if necessary.
		/// </summary>
		/// <param name="schema">Schema object the CompositeTableDef belongs to.
		/// </param>
		protected internal override void AfterDeserialize( Schema schema )
		{
			base.AfterDeserialize( schema );

			// Called after base so the schema is already set; the lookup is skipped if the schema
			// is missing or the stored name is not among its tables, leaving the reference
			// unchanged.
			if( this.Schema != null && this.Schema.Tables.IndexOf( _compositeTableName ) != -1 )
				_compositeTable = this.Schema.Tables[ _compositeTableName ] as CompositeTable;
		}    

	#endregion Methods

	#region Attributes

		/// <summary>
		/// Gets the composite table the diagram belongs to.
		/// </summary>
		[LocalizedDescription("CompositeTableDef.CompositeTable", "Gets the composite table the diagram belongs to."), LocalizedCategory("Schema"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CompositeTable CompositeTable
		{
			get { return this._compositeTable; }
		}		

		/// <summary>
		/// Implementation member.
		/// </summary>
		[ XmlAttribute ]
		[ Browsable( false ) ]
		[ EditorBrowsable( EditorBrowsableState.Never ) ]
		public string CompositeTableName
		{
			get
			{
				// The getter reports the live table's name rather than the stored field, so a
				// renamed table serializes with its current name; with no table it yields an empty
				// string.
				if( this._compositeTable != null )
					return this._compositeTable.Name;
				else
					return "";
			}
			// Only records the name; the table reference is resolved later in AfterDeserialize.
			set { this._compositeTableName = value; }
		}	
	#endregion Attributes

	#region Overrides
		/// <summary>
		/// The collection of views that the diagram contains.
		/// </summary>
		[ C1.Util.Xml.Serialization.CollectionElementType( typeof( CompositeDefView ) ) ]
		public override TableViewCollection TableViews
		{
			// Overridden only to attach the element type used when the collection is serialized.
			get { return base.TableViews; }
		}

		/// <summary>
		/// The collection of view relations that the diagram contains.
		/// </summary>
		[ C1.Util.Xml.Serialization.CollectionElementType( typeof( CompositeDefRelation ) ) ]
		public override ViewRelationCollection ViewRelations
		{
			// Overridden only to attach the element type used when the collection is serialized.
			get { return base.ViewRelations; }
		}
	#endregion Overrides
	}
}
