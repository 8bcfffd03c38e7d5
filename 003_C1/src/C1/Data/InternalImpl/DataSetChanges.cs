namespace C1.Data.InternalImpl
{
	using System.Collections;
	using System.Collections.Specialized;
	using System.Data;
	using System.Runtime.InteropServices;

	/// <summary>
	/// DataSetChanges class represents changes made to DataSet. It contains
	/// 3 data sets:
	///		new or updated rows, rows to be deleted and list of diagram
	///		entities added to diagram.
	/// </summary>
	[ComVisible(false)]
	public class DataSetChanges
	{
		private DataSet addsAndUpdates;
		private DataSet deletes;
		private ListDictionary diagEntityAdds = new ListDictionary();

		/// <summary>
		/// This class is a helper class for DataSetChanges. It contains
		/// information related to entities added to diagram - entity keys and
		/// list of calculated field values
		/// </summary>
		public class DiagramEntityRow
		{
			private object[] mainEntityKeys;
			private ListDictionary calcFieldValues;

			/// <summary>
			/// MainEntityKeys property defines collection of keys binding added
			/// diagram entity to existing ones (keys of entity joined to view
			/// root)
			/// </summary>
			public object[] MainEntityKeys
			{
				get
				{
					return mainEntityKeys;
				}

				set
				{
					mainEntityKeys = value;
				}
			}
			/// <summary>
			/// CalcFieldValues property defines set of calculated fields
			/// </summary>
			public ListDictionary CalcFieldValues
			{
				get
				{
					return calcFieldValues;
				}

				set
				{
					calcFieldValues = value;
				}
			}
		}

		/// <summary>
		/// Constructor of the DataSetChanges, creating a new instance of the this class.
		/// </summary>
		/// <param name="addsAndUpdates">DataSet containing newerly added rows and updatet ones</param>
		/// <param name="deletes">DataSet containing deleted rows</param>
		public DataSetChanges(DataSet addsAndUpdates, DataSet deletes)
		{
			this.addsAndUpdates = addsAndUpdates;
			this.deletes = deletes;
		}

		// add an entry to the collection of diagram entities added to dataset
		internal void AddDiagEntity(string diagEntityName, object[] mainEntityIds, ListDictionary calcFieldsValue)
		{
			DataSetChanges.DiagramEntityRow entityAdd = new DataSetChanges.DiagramEntityRow();
			entityAdd.MainEntityKeys = mainEntityIds;
			entityAdd.CalcFieldValues = calcFieldsValue;

			// Rows are grouped per diagram entity name, so a second add for the same name appends
			// to the list created by the first.
			IList diagEntityAddRows = (IList)diagEntityAdds[diagEntityName];
			if (diagEntityAddRows == null)
			{
				diagEntityAddRows = new ArrayList();
				diagEntityAdds.Add(diagEntityName, diagEntityAddRows);
			}
			diagEntityAddRows.Add(entityAdd);
		}
		
		/// <summary>
		/// This dataset contains all rows in a dataset, that was added or updated.
		/// </summary>
		public DataSet EntityAddsAndUpdates
		{
			get
			{	
				return addsAndUpdates;
			}
		}
		
		/// <summary>
		/// Rows deleted from the exposed data set, holding their original values; null when nothing
		/// was deleted.
		/// </summary>
		public DataSet EntityDeletes
		{
			get
			{	
				return deletes;
			}
		}
		
		/// <summary>
		/// Maps a diagram entity name to an IList of DiagramEntityRow; it is never null but may be
		/// empty.
		/// </summary>
		public ListDictionary DiagEntityAdds
		{
			get
			{
				return diagEntityAdds;
			}
		}
	}
}
