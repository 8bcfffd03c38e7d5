using System;
using C1.Util.Localization;
using System.ComponentModel;
using System.Xml.Serialization;
using C1.Util.Xml.Serialization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Base class for a diagram of table views and the relations drawn between them. Both
	/// collections are created in every constructor, so they are never null.
	/// </summary>
	public abstract class Diagram
	{
		private Schema			m_schema;
		private string			m_name = "";
		private TableViewCollection m_tableViews;
		private ViewRelationCollection m_viewRelations;

		protected Diagram(Schema schema)
		{
			m_schema = schema;
			m_tableViews = new TableViewCollection(this);
			m_viewRelations = new ViewRelationCollection(this);
		}

		/// <summary>
		/// Used for deserialization. Schema stays null until AfterDeserialize assigns it.
		/// </summary>
		protected Diagram()
		{
			m_tableViews = new TableViewCollection(this);
			m_viewRelations = new ViewRelationCollection(this);
		}

		/// <summary>
		/// Standard ToString override. Returns the Name of this object. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToString()
		{
			return m_name;
		}

		/// <summary>
		/// Computes and returns a hash code for this object based on its Name property.
		/// </summary>
		/// <returns>The hash computed for this object.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetHashCode()
		{
			// The hash follows Name, so renaming a diagram changes its hash while it sits in a
			// hash-keyed collection.
			return m_name.GetHashCode();
		}
		
		#region Properties
		/// <summary>
		/// Gets the schema the diagram belongs to.
		/// </summary>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("Diagram.Schema", "Gets the schema the diagram belongs to.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public Schema Schema
		{
			get { return m_schema; }
		}

		/// <summary>
		/// Gets or sets the name of the diagram object.
		/// </summary>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("Diagram.Name", "Gets or sets the name of the diagram object.")]
		[XmlAttribute]
		public virtual string Name
		{
			get { return m_name; }
			// The change is reported only after the new name is stored.
			set { m_name = value; SchemaManager.NotifyDiagramNameChangeComplete(this); }
		}

		/// <summary>
		/// Gets the collection of table views.
		/// </summary>
		[Browsable(false)]
		[LocalizedCategory("Schema")]
		[LocalizedDescription("Diagram.TableViews", "Gets the collection of table views.")]
		[CollectionElementType(typeof(TableView))]
		public virtual TableViewCollection TableViews
		{
			get { return m_tableViews; }
		}

		/// <summary>
		/// Gets the collection of view relations.
		/// </summary>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("Diagram.ViewRelations", "Gets the collection of view relations.")]
		[CollectionElementType(typeof(ViewRelation))]
		[Browsable(false)]
		public virtual ViewRelationCollection ViewRelations
		{
			get { return m_viewRelations; }
		}
		#endregion
		#region Services

		/// <summary>
		/// Restores the references of the diagram and its views after deserialization.
		/// </summary>
		protected internal virtual void AfterDeserialize(Schema schema)
		{
			// The schema must be assigned before RefreshViews, which reads Schema.IsModified.
			m_schema = schema;
			foreach (TableView tv in TableViews)
				tv.AfterDeserialize(this);
			foreach (ViewRelation vr in ViewRelations)
				vr.AfterDeserialize(this);
			RefreshViews();
		}

		internal void RefreshViews()
		{
			// Rebuilding the relation lists may mark the schema modified. The flag is saved and
			// restored so a refresh alone does not make the schema dirty.
			bool isModified = Schema.IsModified;
			foreach (TableView tv in TableViews)
				tv.RebuildRelationLists();
			Schema.IsModified = isModified;
		}

		/// <summary>
		/// Renumbers the fetch indexes of the table views to 0 .. Count - 1 in their current fetch
		/// order; views with equal indexes keep their list order. TableView.FetchIndex needs the
		/// indexes to be exactly such a sequence.
		/// </summary>
		internal void EnsureUniqueTableViewOrder()
		{
			int count = TableViews.Count;
			TableView[] views = new TableView[count];
			long[] keys = new long[count];
			for (int i = 0; i < count; i++)
			{
				views[i] = TableViews[i];
				keys[i] = (long)views[i].InternalFetchIndex * count + i;
			}
			Array.Sort(keys, views);
			for (int i = 0; i < count; i++)
				views[i].InternalFetchIndex = i;
		}

		/// <summary>
		/// Adds each distinct table shown in the diagram to tables, along with the tables a
		/// composite table is built from. When relations is not null, it also collects the schema
		/// relations whose parent and child are both in tables.
		/// </summary>
		internal void CollectRelatedTables(System.Collections.ArrayList tables, System.Collections.ArrayList relations)
		{
			Table t;

			foreach (TableView tv in TableViews)
			{
				t = tv.Table;
				if (!tables.Contains(t))
					tables.Add(t);
				if (t is CompositeTable)
					((CompositeTable)t).CompositeTableDef.CollectRelatedTables(tables, null);
			}

			if (relations != null)
				foreach(Relation r in Schema.Relations)
					if (r.Parent != null && r.Child != null && tables.Contains(r.Parent) && tables.Contains(r.Child))
						relations.Add(r);
		}

		#endregion
	}
}
