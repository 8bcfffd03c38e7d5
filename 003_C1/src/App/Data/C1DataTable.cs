/*
 * Wraps one InternalRowset and exposes it as a public data table: rows, fields, primary key and
 * errors are read from the rowset and turned into their user-facing objects (UserRow,
 * DataFieldObject). It implements IListSource, so data binding receives the rowset's Rows list
 * directly. AcceptChanges and RejectChanges first check that the rowset may be changed, then
 * commit or roll back through the rowset, refresh it, and route a notification through the owning
 * data set's schema component. Registered table sources are told before a row is added, and
 * FetchIndex keeps the table views in fetch order by swapping positions.
 */
namespace App.Data
{
	using System;
	using System.Data;
	using System.ComponentModel;
	using System.Collections;
	using System.Globalization;
	
	using C1.Util.Localization;
	
	/// <summary>
	/// The C1DataTable class represents a data table, which stores data rows of a table or table view
	/// in C1DataSet as well as table schema information.
	/// </summary>
	public class C1DataTable : IListSource
	{
		/// <summary>
		/// The backing rowset, set once in the constructor; nearly every member of this class
		/// delegates to it.
		/// </summary>
		private InternalRowset intRowset;
		
		private C1DataRowCollection rows;
		private DataFieldCollection intFields;
		
		/// <summary>
		/// Holds each registered source at most once, because AddTableSource skips a source already
		/// in the list.
		/// </summary>
		private ArrayList dataTableSources = new ArrayList();
		
		private PropertyCollection extendedProperties = new PropertyCollection();
		
		private BaseLogic baseLogic;
		
		private CultureInfo locale;
		private bool caseSensitive;
		
		internal C1DataTable(InternalRowset intRowset)
		{
			this.intRowset = intRowset;
			this.rows = new C1DataRowCollection(intRowset);
			this.intFields = new DataFieldCollection(intRowset);
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ContainsListCollection
		{
			// False tells binding that GetList returns the rows themselves, not a list of further
			// lists.
			get { return false; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public IList GetList()
		{
			return intRowset.Rows;
		}
		
		[LocalizedDescription("C1DataTable.AddNew", "Adds a new row to the data table.")]
		public C1DataRow AddNew()
		{
			// AddNewRow returns the internal row item; UserRow is the C1DataRow wrapper that
			// callers get.
			return intRowset.AddNewRow().UserRow;
		}
		
		[LocalizedDescription("C1DataTable.Refresh", "Refreshes field values in all data table rows and notifies data bound controls that the rows have changed.")]
		public void Refresh()
		{
			intRowset.Refresh();
		}
		
		[LocalizedDescription("C1DataTable.GetErrors", "Gets an array of C1DataRow objects that contain errors.")]
		public C1DataRow[] GetErrors()
		{
			ArrayList errorRows = intRowset.RowErrors;
			// A null RowErrors list means no errors, so an empty array is returned instead of
			// null. Each entry is cast to DataItem, so the list must hold only DataItem objects.
			if (errorRows == null)
			{
				return new C1DataRow[0];
			}
			C1DataRow[] rowArray = new C1DataRow[errorRows.Count];
			for (int i = 0; i < errorRows.Count; i++)
			{
				rowArray[i] = ((DataItem)errorRows[i]).UserRow;
			}
			return rowArray;
		}

		[LocalizedDescription("C1DataTable.Compute", "Computes an aggregation expression on the rows that satisfy a filter condition.")]
		public object Compute(string expression, Type type, string filter)
		{
			// Create expression evaluator
			DataExpression calculation = new DataExpression(expression, type);
			AggregateEvaluator evaluator1 = new AggregateEvaluator(calculation, this.intRowset);
			// Each evaluator is compiled before it is evaluated.
			evaluator1.Compile();
			
			// Create filter evaluator
			AggregateEvaluator evaluator2 = null;
			// With a null or empty filter, evaluator2 stays null and is passed that way to
			// EvaluateRelated. A filter is compiled with a bool result type.
			if (!ValueConverter.IsNullOrEmpty(filter))
			{
				DataExpression calculation2 = new DataExpression(filter, typeof(bool));
				evaluator2 = new AggregateEvaluator(calculation2, this.intRowset);
				evaluator2.Compile();
			}
			
			// Calculate the aggregate, filtered by filter evaluator
			object result = evaluator1.EvaluateRelated(evaluator2);
			return result;
		}
		
		[LocalizedDescription("C1DataTable.AcceptChanges", "Commits all the changes made to the table since it was filled with data or the last time AcceptChanges or RejectChanges was called.")]
		public void AcceptChanges()
		{
			// Only simple rowsets may be committed; complex entity rowsets throw before any row is
			// touched.
			if (intRowset is ComplexDiagramEntityRowset || intRowset is ComplexEntityRowset)
			{
				throw new InvalidDataOperationException(DataObjectsResources.RejectChangesSimpleOnlyMessage);
			}
			// Check (update) rowsets are not updated through complex EntityRowsets
			foreach (RowsetReference reference in intRowset.ReferencingRowsets)
			{
				if (reference is ParentRelationNode)
				{
					throw new InvalidDataOperationException(DataObjectsResources.AcceptChangesOneToManyMessage);
				}
			}

			// For a simple diagram view, the changes are committed on the referenced entity rowset
			// under the view, not on the view itself.
			if (intRowset is SimpleDiagramEntityRowset)
			{
				SimpleDiagramEntityRowset dir = (SimpleDiagramEntityRowset)this.intRowset;
				dir.SimpleEntityRef.ReferencedRowset.AcceptChanges(true);
			}
			else
			{
				this.intRowset.AcceptChanges(true);
			}
			// The refresh runs after the commit, so the rows show their committed values.
			this.intRowset.Refresh();
			
			C1DataSet dataset = DataSet;
			// The table is passed with the two trailing arguments null, so the notification covers
			// the whole table, not one row.
			dataset.SchemaDefComp.RouteRowChanged(dataset.DiagramSession, dataset.DataSetDef, this, null, null);
		}
		
		[LocalizedDescription("C1DataTable.RejectChanges", "Rolls back all changes made to the table since it was filled with data or the last time AcceptChanges or RejectChanges was called.")]
		public void RejectChanges()
		{
			if (intRowset is ComplexDiagramEntityRowset || intRowset is ComplexEntityRowset)
			{
				throw new InvalidDataOperationException(DataObjectsResources.RejectChangesSimpleOnlyMessage);
			}
			// Check (update) rowsets are not updated through complex EntityRowsets
			foreach (RowsetReference reference in intRowset.ReferencingRowsets)
			{
				if (reference is ParentRelationNode)
				{
					throw new InvalidDataOperationException(DataObjectsResources.RejectChangesOneToManyMessage);
				}
			}

			// Same split as in AcceptChanges: a simple diagram view rolls back its referenced
			// entity rowset.
			if (intRowset is SimpleDiagramEntityRowset)
			{
				SimpleDiagramEntityRowset dir = (SimpleDiagramEntityRowset)this.intRowset;
				dir.SimpleEntityRef.ReferencedRowset.RejectChanges(true);
			}
			else
			{
				this.intRowset.RejectChanges(true);
			}
			this.intRowset.Refresh();
			
			C1DataSet dataset = DataSet;
			// Rejecting changes is reported as a row deletion, not as a row change.
			dataset.SchemaDefComp.RouteRowDeleted(dataset.DiagramSession, dataset.DataSetDef, this, null, null);
		}
	
		internal void AddTableSource(BaseDataTableSource source)
		{
			if (dataTableSources.IndexOf(source) == -1)
			{
				dataTableSources.Add(source);
			}
		}

		internal void RemoveTableSource(BaseDataTableSource source)
		{
			if (dataTableSources.IndexOf(source) != -1)
			{
				dataTableSources.Remove(source);
			}
		}
		
		// call event handler for each data table source
		internal void NotifyTableSources()
		{
			// Sources are raised in the order they were registered; the logic object, if one is
			// set, is called after all of them.
			foreach (BaseDataTableSource source in dataTableSources)
			{
				source.RaiseBeforeAddNew(this);
			}
			if (baseLogic != null)
			{
				baseLogic.OnPreAddNew(this);
			}
		}

		[LocalizedDescription("C1DataTable.DataSet", "Gets the data set this data table belongs to.")]
		public C1DataSet DataSet
		{
			get { return intRowset.Session.DataSet; }
		}
		
		[LocalizedDescription("C1DataTable.SchemaTable", "Gets a Table or TableView schema object representing the schema of this data table.")]
		public C1.Data.SchemaObjects.BaseTable SchemaTable
		{
			get { return intRowset.SchemaEntity; }
		}

		[LocalizedDescription("C1DataTable.Name", "Gets the name of the data table.")]
		public string Name
		{
			get { return intRowset.SchemaEntity.Name; }
		}
		
		[LocalizedDescription("C1DataTable.Rows", "Gets the collection of rows belonging to this data table.")]
		public C1DataRowCollection Rows
		{
			get { return rows; }
		}
		
		[LocalizedDescription("C1DataTable.Fields", "Returns the collection of fields in the data table.")]
		public DataFieldCollection Fields
		{
			get { return intFields; }
		}

		[LocalizedDescription("C1DataTable.ExtendedProperties", "Gets a collection of custom user information associated with the data table.")]
		public PropertyCollection ExtendedProperties
		{
			get { return extendedProperties; }
		}
		
		[LocalizedDescription("C1DataTable.Locale", "Determines the locale information used in string comparisons within the data table.")]
		public CultureInfo Locale
		{
			get { return locale; }
			set { this.locale = value; }
		}
		
		[LocalizedDescription("C1DataTable.CaseSensitive", "Determines whether string comparisons within the data table are case-sensitive.")]
		public bool CaseSensitive
		{
			get { return caseSensitive; }
			set { this.caseSensitive = value; }
		}
		
		[LocalizedDescription("C1DataTable.HasErrors", "Gets a value indicating whether there are errors in any of the rows of this data table.")]
		public bool HasErrors
		{
			// A null error list counts as no errors, as in GetErrors.
			get { return intRowset.RowErrors != null && intRowset.RowErrors.Count != 0; }
		}

		[LocalizedDescription("C1DataTable.PrimaryKey", "Gets an array of fields that function as primary key of this data table.")]
		public DataField[] PrimaryKey
		{
			get 
			{
				// This local shadows the intFields field and holds the rowset's key fields; a null
				// key gives an empty array.
				FieldBase[] intFields = intRowset.PrimaryKey;
				if (intFields == null)
				{
					return new DataField[0];
				}
				
				DataField[] dataFields = new DataField[intFields.Length];
				for (int i = 0; i < intFields.Length; i++)
				{
					FieldBase intField = intFields[i];
					dataFields[i] = intField.DataFieldObject;
				}
				
				return dataFields;
			}
		}
		
		[LocalizedDescription("C1DataTable.StorageDataTable", "Gets the ADO.NET DataTable storing data rows for a simple table.")]
		public DataTable StorageDataTable
		{
			// Storage is exposed only for a SimpleTable schema; for other schemas the property
			// returns null.
			get { return (intRowset.SchemaEntity is C1.Data.SchemaObjects.SimpleTable) ? intRowset.Storage : null; }
		}
		
		internal InternalRowset Rowset
		{
			get { return intRowset; }
		}

		internal BaseLogic Logic
		{
			get { return baseLogic; }
			set { this.baseLogic = value; }
		}
		
		internal ArrayList ReferencingSources
		{
			get { return dataTableSources; }
		}
		
		/// <summary>
		/// -1 means no fetch order has been given. FetchOrder sets the value with no checks and no
		/// swap, which lets the FetchIndex setter reassign another view without running that view's
		/// own FetchIndex logic.
		/// </summary>
		int fetchIndex = -1;
		internal int FetchOrder
		{
			get
			{
				return this.fetchIndex;
			}
			set
			{
				this.fetchIndex = value;
			}
		}


		[LocalizedDescription("C1DataTable.FetchIndex", "Gets or sets the fetch order of the table view rowset.")]
		public int FetchIndex
		{
			get { return this.fetchIndex; }
			set 
			{ 
				// Invalid values are ignored without error. The valid range is 0 to
				// TableViews.Count-1; with 4 views, 0 through 3 are accepted and 4 is ignored.
				if (value < 0)
				{
					return;
				}
				if (value > this.Rowset.Session.DataSet.TableViews.Count-1)
				{
					return;
				}
				// Entity rowsets are not table views, so they have no fetch order to change.
				if (this.Rowset is ComplexEntityRowset || this.Rowset is SimpleEntityRowset)
				{
					return;
				}
				// This swaps positions with the view that currently holds the requested order. For
				// example, moving this view from 3 to 1 gives the view at 1 order 3. With a gap no
				// view holds it and nothing is swapped.
				for (int y=0; y < this.Rowset.Session.DataSet.TableViews.Count; y++)
				{
					C1DataTable t = this.Rowset.Session.DataSet.TableViews[y];
					if (t.FetchOrder == value)
					{
						t.FetchOrder = this.fetchIndex;
						break;
					}
				}
				this.fetchIndex = value;
			}
		}

	}
}
