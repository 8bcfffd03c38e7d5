using System;
using System.Collections;
using System.ComponentModel;
using C1.Data.Design;
using C1.Util.Localization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Specifies the collection of table view fields.
	/// </summary>
	public class TableViewFieldCollection : CollectionBase
	{
		private TableView _tableView;

		internal TableViewFieldCollection(TableView tableView)
		{
			_tableView = tableView;
		}

		/// <summary>
		/// Retrieves the table view field from the collection.
		/// </summary>
		public TableViewField this[int index]
		{
			get
			{
				// The cast throws if something other than a TableViewField was stored through the
				// untyped IList.
				return ((TableViewField)(List[index]));
			}
		}

		/// <summary>
		/// Returns the index of the specified table view field.
		/// </summary>
		public int IndexOf(string name)
		{
			// Names are compared exactly and case-sensitively, unlike TableFieldCollection, and
			// the first match wins when names repeat.
			for (int i = 0; i < Count; i++)
			{
				if (this[i].Name == name)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns the index of the specified table view field.
		/// </summary>
		public int IndexOf(TableViewField tableViewField)
		{
			for (int i = 0; i < Count; i++)
			{
				// Matches by reference identity, not by name.
				if (this[i] == tableViewField)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// True if a table view field with the given name is in the collection
		/// </summary>
		public bool Contains(string name)
		{
			return IndexOf(name) >= 0;
		}

		/// <summary>
		/// Retrieves the table view field from the collection with the given name.
		/// </summary>
		public TableViewField this[string name]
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
		/// Adds the specified table view field to the end of the collection.
		/// </summary>
		public void Add(TableViewField obj)
		{
			List.Add(obj);
		}

		/// <summary>
		/// Boilerplate Copy To method
		/// </summary>
		public void CopyTo(TableViewField[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Inserts the specified table view field at the given index.
		/// </summary>
		public void Insert(int index, TableViewField obj)
		{
			List.Insert(index, obj);
		}

		/// <summary>
		/// Removes the given table view field.
		/// </summary>
		public void Remove(TableViewField obj)
		{
			List.Remove(obj);
		}

		/// <summary>
		/// Gets the table view this table view fields collection belongs to.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TableView TableView
		{
			get{return _tableView;}
		}

		/// <summary>
		/// Runs after every insertion, including Insert and IList additions, so the designer hears
		/// about each new field in the same way.
		/// </summary>
		protected override void OnInsertComplete( int index, Object value )
		{
			TableViewField tableViewField = (TableViewField) value;
			SchemaManager.NotifyDiagramEntityFieldsInsertComplete(tableViewField);
			// Table view owns this collection, so that it is enough to invalidate schema only.
			if (_tableView != null) 
				SchemaManager.NotifyDirty(_tableView.OwnerSchema) ;
		}

		protected override void OnRemoveComplete( int index, Object value )
		{
			TableViewField tableViewField = (TableViewField) value;
			SchemaManager.NotifyDiagramEntityFieldsRemoveComplete(tableViewField);
			// Table view owns this collection, so that it is enough to invalidate schema only.
			if (_tableView != null) 
				SchemaManager.NotifyDirty(_tableView.OwnerSchema) ;
		}

		/// <summary>
		/// Swap two items of the collection
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public void Swap(int index1, int index2)
		{
			// Assigning through List raises the set hooks, not the insert and remove hooks, so a
			// swap only marks the schema dirty and sends no field notifications.
			object objTemp = List[index1];
			List[index1] = List[index2];
			List[index2] = objTemp;
			if (_tableView != null) 
				SchemaManager.NotifyDirty(_tableView.OwnerSchema) ;
		}
	}
}
