using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using C1.Util.Xml.Serialization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Represents a collection of data set definitions in a <see cref="Schema"/>.
	/// </summary>
	public class DataSetDefCollection : CollectionBase, IMemberTypeEncoder 
	{
		Schema _schema;
		
		/// <summary>
		/// Each type has both a short tag and a full name. Serializing uses the encoder helper, and
		/// deserializing accepts either form.
		/// </summary>
		static internal readonly MemberTypeEncoderHelper MemberTypeEncoder = new MemberTypeEncoderHelper(
			new object[,]
			{
				{typeof(DataSetDef), "DataSetDef"}
				, {typeof(DataSetDef), "C1.Data.DataSetDef"}
				, {typeof(CompositeTableDef), "CompositeTableDef"}
				, {typeof(CompositeTableDef), "C1.Data.CompositeTableDef"}
			});	
		
		#region IMemberTypeEncoder
		/// <summary>
		/// Encodes member type to string.
		/// </summary>
		/// <param name="o">The object which need to encode.</param>
		/// <returns>The encoded string.</returns>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string TypeToString(object o)
		{
			return MemberTypeEncoder.TypeToString(o);
		}

		/// <summary>
		/// Decodes string to type.
		/// </summary>
		/// <param name="str">The string which need to decode.</param>
		/// <returns>The decoded type.</returns>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public Type StringToType(string str)
		{
			return MemberTypeEncoder.StringToType(str);
		}
		#endregion

		internal DataSetDefCollection(Schema schema)
		{
			_schema = schema;
		}

		/// <summary>
		/// Gets <see cref="DataSetDef"/> by given index number.
		/// </summary>
		public DataSetDef this[int index]
		{
			get
			{
				return (DataSetDef)List[index];
			}
		}

		/// <summary>
		/// Gets the index number of a specified <see cref="DataSetDef"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="DataSetDef"/> whose index number is to be searched.</param>
		/// <returns>The index.</returns>
		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				// Name lookup ignores case using the invariant culture, which matches the
				// uniqueness rule in Schema.GetUniqueName.
				if (string.Compare(this[i].Name, name, true, CultureInfo.InvariantCulture) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets the index number of a specified <see cref="DataSetDef"/>.
		/// </summary>
		/// <param name="dataSetDef">The <see cref="DataSetDef"/> whose index number is to be searched.</param>
		/// <returns>The index.</returns>
		public int IndexOf(DataSetDef dataSetDef)
		{
			for (int i = 0; i < Count; i++)
			{
				// This compares by reference. A distinct object with the same name does not match.
				if (object.ReferenceEquals(this[i], dataSetDef))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets <see cref="DataSetDef"/> by given name.
		/// </summary>
		/// <param name="name">The specified name.</param>
		public DataSetDef this[string name]
		{
			get
			{
				// An unknown name returns null rather than throwing.
				int n = IndexOf(name);
				if (n == -1)
				{
					return null;
				}
				return this[n];
			}
		}

		/// <summary>
		/// Adds the DataSetDef specified.
		/// </summary>
		/// <param name="obj">The specified DataSetDef.</param>
		public void Add(DataSetDef obj)
		{
			List.Add(obj);
		}

		/// <summary>
		/// Inserts the specified DataSetDef to the collection at the specified index.
		/// </summary>
		/// <param name="index">The index in the collection where the specified DataSetDef will be inserted.</param>
		/// <param name="obj">The specified DataSetDef.</param>
		public void Insert(int index, DataSetDef obj)
		{
			List.Insert(index, obj);
		}

		/// <summary>
		/// Removes the specified DataSetDef from the collection.
		/// </summary>
		/// <param name="obj">The specified DataSetDef.</param>
		public void Remove(DataSetDef obj)
		{
			List.Remove(obj);
		}

		/// <summary>
		/// Copies a collection of DataSetDef to a specified array.
		/// </summary>
		/// <param name="array">The array DataSetDefs will be copied in.</param>
		/// <param name="index">The specified index.</param>
		public void CopyTo(DataSetDef[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Returns whether contains some DataSetDef with the specified name.
		/// </summary>
		/// <param name="name">The specified name.</param>
		/// <returns>Whether contained.</returns>
		public bool Contains(string name)
		{
			return this.IndexOf(name) >= 0;
		}

		/// <summary>
		/// Do something after a DataSetDef are inserted into the collection.
		/// </summary>
		/// <param name="index">The index where the DataSetDef have been inserted to in the collection.</param>
		/// <param name="value">The inserted DataSetDef.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			DataSetDef dsd = (DataSetDef)value;
			// Every insert tells the diagrams and marks the owning schema dirty, including inserts
			// made while a schema is merged or loaded.
			SchemaManager.NotifyDiagramsInsertComplete(dsd);
			SchemaManager.NotifyDirty(_schema);
		}

		/// <summary>
		/// Do something after a DataSetDef are removed from the collection.
		/// </summary>
		/// <param name="index">The index where the DataSetDef have been inserted to in the collection.</param>
		/// <param name="value">The removed DataSetDef.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			DataSetDef dsd = (DataSetDef)value;
			SchemaManager.NotifyDiagramsRemoveComplete(dsd);
			SchemaManager.NotifyDirty(_schema);
		}

		internal void SwapItems(int i1, int i2)
		{
			// Setting List[i] fires set hooks, not insert or remove ones. Only the dirty flag is
			// raised, and no diagram notifications are sent.
			Object tmp = List[i1];
			List[i1] = List[i2];
			List[i2] = tmp;
			SchemaManager.NotifyDirty(_schema);
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="Table"/> objects in a <see cref="Schema"/>.
	/// </summary>
	public class TableCollection : CollectionBase, IMemberTypeEncoder
	{
		Schema _schema;
		
		/// <summary>
		/// The encoder maps each type to both a short tag and a full name. "composite" is also used
		/// by RelationCollection, but each collection uses its own encoder, so the tags do not
		/// clash.
		/// </summary>
		static internal readonly MemberTypeEncoderHelper MemberTypeEncoder = new MemberTypeEncoderHelper(
			new object[,]
			{
				{typeof(DbTable), "dbtable"}
				, {typeof(DbTable), "C1.Data.DbTable"}
				, {typeof(CompositeTable), "composite"}
				, {typeof(CompositeTable), "C1.Data.CompositeTable"}
			});	

		#region IMemberTypeEncoder
		/// <summary>
		/// Encodes member type to string.
		/// </summary>
		/// <param name="o">The object which need to encode.</param>
		/// <returns>The encoded string.</returns>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string TypeToString(object o)
		{
			return MemberTypeEncoder.TypeToString(o);
		}

		/// <summary>
		/// Decodes string to type.
		/// </summary>
		/// <param name="str">The string which need to decode.</param>
		/// <returns>The decoded type.</returns>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public Type StringToType(string str)
		{
			return MemberTypeEncoder.StringToType(str);
		}
		#endregion

		internal TableCollection(Schema schema)
		{
			_schema = schema;
		}

		/// <summary>
		/// Gets <see cref="Table"/> by given index number.
		/// </summary>
		public Table this[int index]
		{
			get
			{
				return (Table)List[index];
			}
		}

		/// <summary>
		/// Gets the index number of a specified <see cref="Table"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="Table"/> whose index number is to be searched.</param>
		/// <returns>The index.</returns>
		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				if (string.Compare(this[i].Name, name, true, CultureInfo.InvariantCulture) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets the index number of a specified <see cref="Table"/>.
		/// </summary>
		/// <param name="table">The <see cref="Table"/> whose index number is to be searched.</param>
		/// <returns>The index.</returns>
		public int IndexOf(Table table)
		{
			for (int i = 0; i < Count; i++)
			{
				if (object.ReferenceEquals(this[i], table))
				{
					return i;
				}
			}
			return -1;
		}

        /// <summary>
        /// Gets <see cref="Table"/> by given name.
        /// </summary>
        /// <param name="name">The specified name.</param>
        public Table this[string name]
        {
            get
            {
                int n = IndexOf(name);
                if (n == -1)
                {
                    return null;
                }
                return this[n];
            }
        }

		/// <summary>
		/// Adds the specified table to the collection.
		/// </summary>
		/// <param name="obj">The specified table.</param>
		public void Add(Table obj)
		{
			List.Add(obj);
		}

		/// <summary>
		/// Inserts the specified table to the collection at the specified index.
		/// </summary>
		/// <param name="index">The index in the collection where the specified table will be inserted.</param>
		/// <param name="obj">The specified table.</param>
		public void Insert(int index, Table obj)
		{
			List.Insert(index, obj);
		}

		/// <summary>
		/// Removes the specified table from the collection.
		/// </summary>
		/// <param name="obj">The specified table.</param>
		public void Remove(Table obj)
		{
			List.Remove(obj);
		}

		/// <summary>
		/// Copies a collection of Table to a specified array.
		/// </summary>
		/// <param name="array">The array tables will be copied in.</param>
		/// <param name="index">The specified index.</param>
		public void CopyTo(Table[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Returns whether contains some table with the specified name.
		/// </summary>
		/// <param name="name">The specified name.</param>
		/// <returns>Whether contained.</returns>
		public bool Contains(string name)
		{
			return this.IndexOf(name) >= 0;
		}

		/// <summary>
		/// Do something after a table are inserted into the collection.
		/// </summary>
		/// <param name="index">The index where the table have been inserted to in the collection.</param>
		/// <param name="value">The inserted table.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			Table tbl = (Table)value;
			// Every insert tells the entity views and marks the owning schema dirty, including
			// inserts made while a schema is merged or loaded.
			SchemaManager.NotifyEntitiesInsertComplete(tbl);
			SchemaManager.NotifyDirty(_schema);
		}

		/// <summary>
		/// Do something after a table are removed from the collection.
		/// </summary>
		/// <param name="index">The index where the table have been inserted to in the collection.</param>
		/// <param name="value">The removed table.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			Table tbl = (Table)value;
			SchemaManager.NotifyEntitiesRemoveComplete(tbl);
			SchemaManager.NotifyDirty(_schema);
		}

		internal void SwapItems(int i1, int i2)
		{
			// Swapping through the List indexer sends no insert or remove notifications. Only the
			// dirty flag is raised.
			Object tmp = List[i1];
			List[i1] = List[i2];
			List[i2] = tmp;
			SchemaManager.NotifyDirty(_schema);
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="Relation"/> objects in a <see cref="Schema"/>.
	/// </summary>
	public class RelationCollection : CollectionBase, IMemberTypeEncoder
	{
		Schema _schema;

		/// <summary>
		/// List all possible relation type here.
		/// </summary>
		static internal readonly MemberTypeEncoderHelper MemberTypeEncoder = new MemberTypeEncoderHelper(
			new object[,]
			{
				{typeof(SimpleRelation), "simple"}
				, {typeof(SimpleRelation), "C1.Data.SimpleRelation"}
				, {typeof(CompositeRelation), "composite"}
				, {typeof(CompositeRelation), "C1.Data.CompositeRelation"}
			});	

		#region IMemberTypeEncoder
		/// <summary>
		/// Encodes member type to string.
		/// </summary>
		/// <param name="o">The object which need to encode.</param>
		/// <returns>The encoded string.</returns>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public string TypeToString(object o)
		{
			return MemberTypeEncoder.TypeToString(o);
		}

		/// <summary>
		/// Decodes string to type.
		/// </summary>
		/// <param name="str">The string which need to decode.</param>
		/// <returns>The decoded type.</returns>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public Type StringToType(string str)
		{
			return MemberTypeEncoder.StringToType(str);
		}
		#endregion

		internal RelationCollection(Schema schema)
		{
			_schema = schema;
		}

		/// <summary>
		/// Gets the <see cref="Relation"/> with the specified index number.
		/// </summary>
		public Relation this[int index]
		{
			get
			{
				return (Relation)List[index];
			}
			set
			{
				// Replacing an item through this setter does not call OnInsertComplete or
				// OnRemoveComplete, so no relationship notifications are sent.
				List[index] = value;
			}
		}

		/// <summary>
		/// Gets the index number of a specified <see cref="Relation"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="Relation"/> whose index number is to be searched.</param>
		/// <returns>The index.</returns>
		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				if (string.Compare(this[i].Name, name, true, CultureInfo.InvariantCulture) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets the index number of a specified <see cref="Relation"/>.
		/// </summary>
		/// <param name="relation">The <see cref="Relation"/> whose index number is to be searched.</param>
		/// <returns>The index.</returns>
		public int IndexOf(Relation relation)
		{
			for (int i = 0; i < Count; i++)
			{
				if (object.ReferenceEquals(this[i], relation))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets relation by given name.
		/// </summary>
		/// <param name="name">The specified name.</param>
		public Relation this[string name]
		{
			get
			{
				int n = IndexOf(name);
				if (n == -1)
				{
					return null;
				}
				return this[n];
			}
		}

		/// <summary>
		/// Adds the specified relation to the collection.
		/// </summary>
		/// <param name="obj">The specified relation.</param>
		public void Add(Relation obj)
		{
			List.Add(obj);
		}

		/// <summary>
		/// Inserts the specified relation to the collection at the specified index.
		/// </summary>
		/// <param name="index">The index in the collection where the specified relation will be inserted.</param>
		/// <param name="obj">The specified relation.</param>
		public void Insert(int index, Relation obj)
		{
			List.Insert(index, obj);
		}

		/// <summary>
		/// Removes the specified relation from the collection.
		/// </summary>
		/// <param name="obj">The specified relation.</param>
		public void Remove(Relation obj)
		{
			List.Remove(obj);
		}

		/// <summary>
		/// Copies a collection of Relation to a specified array.
		/// </summary>
		/// <param name="array">The array relations will be copied in.</param>
		/// <param name="index">The specified index.</param>
		public void CopyTo(Relation[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Returns whether contains some relation with the specified name.
		/// </summary>
		/// <param name="name">The specified name.</param>
		/// <returns>Whether contained.</returns>
		public bool Contains(string name)
		{
			return this.IndexOf(name) >= 0;
		}

		/// <summary>
		/// Do something after a relation are inserted into the collection.
		/// </summary>
		/// <param name="index">The index where the relation have been inserted to in the collection.</param>
		/// <param name="value">The inserted relation.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			Relation rela = (Relation)value;
			// Every insert tells the relationship views and marks the owning schema dirty.
			SchemaManager.NotifyRelationshipsInsertComplete(rela);
			SchemaManager.NotifyDirty(_schema);
		}

		/// <summary>
		/// Do something after a relation are removed from the collection.
		/// </summary>
		/// <param name="index">The index where the relation have been inserted to in the collection.</param>
		/// <param name="value">The removed relation.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			Relation rela = (Relation)value;
			SchemaManager.NotifyRelationshipsRemoveComplete(rela);
			SchemaManager.NotifyDirty(_schema);
		}

		internal void SwapItems(int i1, int i2)
		{
			// Swapping through the List indexer sends no insert or remove notifications. Only the
			// dirty flag is raised.
			Object tmp = List[i1];
			List[i1] = List[i2];
			List[i2] = tmp;
			SchemaManager.NotifyDirty(_schema);
		}
	}
}
