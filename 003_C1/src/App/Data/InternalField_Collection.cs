/*
 * Exposes internal fields to callers through public wrappers. Each FieldBase creates exactly one
 * DataField in its constructor, and that wrapper forwards name, type, table and schema lookups
 * back to it. DataFieldCollection presents a rowset's field list as DataField objects, reading the
 * list on each call rather than keeping a copy. DataFieldEnumerator walks that collection by
 * index.
 */
namespace App.Data
{
	using System;
	using System.Collections;
	using System.Data;
	
	using C1.Util.Localization;

	public class DataField
	{
		internal DataField(FieldBase intField)
		{
			this.intField = intField;
		}
		
		private FieldBase intField;
		
		private PropertyCollection extendedProperties = new PropertyCollection();
		
		internal FieldBase FieldImpl
		{
			get { return intField; }
		}
		
		[LocalizedDescription("DataField.SchemaField", "Gets the schema Field object on which the field is based.")]
		public C1.Data.SchemaObjects.Field SchemaField
		{
			get { return intField.EntityField; }
		}
		
		[LocalizedDescription("DataField.Name", "Gets the name of the field in the DataFieldCollection.")]
		public string Name
		{
			get { return intField.FieldName; }
		}
		
		[LocalizedDescription("DataField.DataType", "Gets the type of field data.")]
		public Type DataType
		{
			get { return intField.FieldType; }
		}

		[LocalizedDescription("DataField.DataTable", "Gets the C1DataTable to which the field belongs.")]
		public C1DataTable DataTable
		{
			get { return intField.OwnerRowset.UserRowsetObj; }
		}
		
		[LocalizedDescription("DataField.Ordinal", "Gets the position of the field in the DataFieldCollection.")]
		public int Ordinal
		{
			// Looks the name up in the rowset's field list on every call, so it reports the
			// current position rather than the ordinal stored in the field.
			get { return intField.OwnerRowset.Fields.IndexOfField(intField.FieldName); }
		}
		
		[LocalizedDescription("DataField.ExtendedProperties", "Gets a collection of custom user information associated with the field.")]
		public PropertyCollection ExtendedProperties
		{
			get { return extendedProperties; }
		}

		public DataColumn StorageDataColumn
		{
			get 
			{
				// Returns a column only for SimpleTable-based rowsets whose field resolves,
				// through any reference chain via TargetField, to a StorageField. The column comes
				// from that StorageField's own rowset storage, at its storage ordinal.
				if (!(intField.OwnerRowset.SchemaEntity is C1.Data.SchemaObjects.SimpleTable))
				{
					return null;
				}
				
				StorageField tableField = intField.TargetField as StorageField;
				if (tableField == null)
				{
					return null;
				}
				return tableField.OwnerRowset.Storage.Columns[tableField.StorageOrdinal];
			}
		}
	}
	
	
	internal class DataFieldEnumerator : IEnumerator
	{
		internal DataFieldEnumerator(DataFieldCollection collection)
		{
			this.myCollection = collection;
			this.myIndex = -1;
		}
		
		private DataFieldCollection myCollection;
		private int myIndex;
		
		#region IEnumerator Members
		
		public void Reset()
		{
			this.myIndex = -1;
		}

		public bool MoveNext()
		{
			// Pre-increment: the first MoveNext moves from -1 to 0, and it returns false from the
			// point the index reaches Count.
			return ++myIndex < this.myCollection.Count;
		}

		public object Current
		{
			get 
			{
				return this.myCollection[myIndex];
			}
		}
		
		#endregion
	}
	
	public class DataFieldCollection : ICollection
	{
		#region Public and internal members
		
		internal DataFieldCollection(InternalRowset rowset)
		{
			this.rowset = rowset;
		}
		
		public int Count
		{
			// Count and both indexers read the rowset's field list on each call instead of holding
			// a snapshot.
			get { return rowset.Fields.Count; }
		}
		
		#region ICollection
		
		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return this; }
		}

		void ICollection.CopyTo(Array array, int index)
		{
			IEnumerator ie = ((IEnumerable)this).GetEnumerator();
			while (ie.MoveNext())
			{
				// Writes the fields one after another, starting at index.
				array.SetValue(ie.Current, index++);
			}
		}
		
		public void CopyTo(DataField[] array, int index)
		{
			IEnumerator ie = ((IEnumerable)this).GetEnumerator();
			while (ie.MoveNext())
			{
				array.SetValue(ie.Current, index++);
			}
		}

		#endregion

		public int IndexOf(string name)
		{
			return rowset.Fields.IndexOfField(name);
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return new DataFieldEnumerator(this);
		}
		
		public DataField this[int index]
		{
			get 
			{
				return rowset.Fields[index].DataFieldObject;
			}
		}
		
		public DataField this[string name]
		{
			get { return rowset.Fields[name].DataFieldObject; }
		}
		
		#endregion
		
		#region Internal features
		
		private InternalRowset rowset;
		
		#endregion
	}
}
