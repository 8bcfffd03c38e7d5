using System;
using System.Collections;
using System.ComponentModel;
using C1.Data.Design;
using C1.Data.Designer;
using C1.Util.Localization;
using C1.Util.Xml.Serialization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// A collection of TableField objects.
	/// </summary>
	public class TableFieldCollection : CollectionBase, IMemberTypeEncoder
	{
		private Table _Table;

		internal TableFieldCollection(Table table)
		{
			_Table = table;
		}

		/// <summary>
		/// Returns the index of the specified TableField.
		/// </summary>
		public int IndexOf(string name)
		{
			for (int i = 0; i < Count; i++)
			{
				// Matching is case-insensitive and culture-invariant, so "ID" and "id" count as
				// the same field and only the first is found.
				if (String.Compare(this[i].Name, name, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns the index of the specified TableField.
		/// </summary>
		public int IndexOf(TableField field)
		{
			return List.IndexOf(field);
		}

		/// <summary>
		/// True if a field with the given name is in the collection.
		/// </summary>
		public bool Contains(string name)
		{
			return IndexOf(name) >= 0;
		}

		/// <summary>
		/// Retrieves the TableField at the specified index.
		/// </summary>
		public TableField this[int index]
		{
			get
			{
				return ((TableField)(List[index]));
			}
		}

		/// <summary>
		/// Retrieves the Field with the given name.
		/// </summary>
		public TableField this[string name]
		{
			get
			{
				int i = IndexOf(name);
				if (i == -1)
					return null;
				else
					return this[i];
			}
		}

		/// <summary>
		/// Adds the given TableField to the end of the collection.
		/// </summary>
		public void Add(TableField obj)
		{
			// The field is attached to this table before it enters the list, so insert listeners
			// already see the new owner.
			obj.ReattachToTable(_Table);
			List.Add(obj);
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public string TypeToString(object o)
		{
			return _MemberTypeEncoderHelper.TypeToString(o);
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public Type StringToType(string str)
		{
			return _MemberTypeEncoderHelper.StringToType(str);
		}

		/// <summary>
		/// Each field type has a short tag and a full type name. Two entries per type let either
		/// string be read back, while TypeToString produces whichever form the helper chooses.
		/// </summary>
		static TableFieldCollection()
		{
			object[,] types = new object[2+2,2];
			types[0,0] = typeof(DbTableField);
			types[0,1] = "dbtable";
			types[1,0] = typeof(DbTableField);
			types[1,1] = "C1.Data.DbTableField";
			types[2,0] = typeof(CompositeTableField);
			types[2,1] = "complex";
			types[3,0] = typeof(CompositeTableField);
			types[3,1] = "C1.Data.CompositeTableField";
			_MemberTypeEncoderHelper = new MemberTypeEncoderHelper(types);
		}
		private static MemberTypeEncoderHelper _MemberTypeEncoderHelper;
		/// <summary>
		/// Boilerplate Copy To method
		/// </summary>
		public void CopyTo(TableField[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Inserts the given TableField at the given index.
		/// </summary>
		public void Insert(int index, TableField field)
		{
			field.ReattachToTable(_Table);
			List.Insert(index, field);
		}

		/// <summary>
		/// Removes the given Field.
		/// </summary>
		public void Remove(TableField obj)
		{
			List.Remove(obj);
		}

		/// <summary>
		/// Gets Table this TableField collection belongs to.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Table Table
		{
			get{return _Table;}
		}

		protected override void OnInsertComplete( int index, Object value )
		{
			TableField tableField = (TableField) value;
			SchemaManager.NotifyEntityFieldsInsertComplete(tableField);
		}

		protected override void OnRemoveComplete( int index, Object value )
		{
			TableField tableField = (TableField) value;
			SchemaManager.NotifyEntityFieldsRemoveComplete(tableField);
		}

		/// <summary>
		/// Clear() reports once for the whole table instead of once per removed field.
		/// </summary>
		protected override void OnClearComplete()
		{
			SchemaManager.NotifyEntityFieldsClearComplete(_Table);
		}

		/// <summary>
		/// Reordering goes through the set hooks, which this class does not override, so only the
		/// dirty flag is raised and no field notifications are sent.
		/// </summary>
		internal void SwapFields(int index1, int index2)
		{
			object objTemp = List[index1];
			List[index1] = List[index2];
			List[index2] = objTemp;
			if (_Table != null)
				SchemaManager.NotifyDirty(_Table.Schema);
		}
	}
}
