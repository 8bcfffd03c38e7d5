using System;
using System.Collections;
using System.ComponentModel;

namespace App.Data
{
	/// <summary>
	/// A schema-only descriptor. Values are never read or written through it; it only reports name,
	/// caption, type and read-only state.
	/// </summary>
	internal class FieldDescriptor : PropertyDescriptor
	{
		public FieldDescriptor(C1.Data.SchemaObjects.TableViewField field) : base(field.Name, null)
		{
			this.field = field;
		}
		public override System.Type ComponentType
		{
			get
			{
				return typeof(C1DataRow);
			}
		}
		
		public override bool IsReadOnly
		{
			get
			{
				return this.field.EffectiveReadOnly;
			}
		}
		
		public override System.Type PropertyType
		{
			get
			{
				// This is just for the collection editors.
				if (this.field.Type == typeof (byte[]))
					return typeof(object);
				else
					return this.field.Type;
			}
		}
		
		public override string DisplayName
		{
			get
			{
				// An empty caption falls back to the field name; Caption is assumed non-null.
				if (field.Caption.Length == 0)
					return field.Name;
				else
					return field.Caption;
			}
		}
		
		public override System.ComponentModel.TypeConverter Converter
		{
			get
			{
				return TypeDescriptor.GetConverter(field.Type);
					
			}
		}
		
		public override object GetValue(object component)
		{
			return null;
		}
		
		public override void SetValue(object component, object value)
		{
		}
		
		public override bool CanResetValue(object component)
		{
			return false;
		}
		
		public override void ResetValue(object component)
		{
		}
		
		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
		
		private C1.Data.SchemaObjects.TableViewField field;
	}

	/// <summary>
	/// This represents an enumerator over a <see cref="C1DataTableCollection"></see>.
	/// </summary>
	internal class DataTableEnumerator : IEnumerator
	{
		public DataTableEnumerator(C1DataTableCollection collection)
		{
			this.collection = collection;
			this.index = -1;
		}

		public bool MoveNext()
		{
			// Count is read on every step, so the enumeration follows the session's current size.
			return ++this.index < this.collection.Count;
		}

		public void Reset()
		{
			this.index = -1;
		}

		public object Current
		{
			get
			{
				return this.collection [this.index];
			}
		}

		private C1DataTableCollection collection;
		private int index;
	}

	/// <summary>
	/// This represents a collection of tables.
	/// </summary>
	public class C1DataTableCollection : ICollection
	{
		internal C1DataTableCollection(C1DataSet ownerDataSet, bool onlyDiagramEntities)
		{
			this.dataSet = ownerDataSet;
			this.onlyDiagramEntities = onlyDiagramEntities;
			// allDiagramEntities is always the inverse of onlyDiagramEntities; only
			// allDiagramEntities is read by the members below.
			this.allDiagramEntities = !onlyDiagramEntities;
			// For all diagram entities, we need to use all diagram entities (this is useful for designable SmartDataSource).
		}

		internal C1DataTableCollection(C1.Data.InternalImpl.DiagramSession diagramSession, bool onlyDiagramEntities)
		{
			this.diagramSession = diagramSession;
			this.onlyDiagramEntities = onlyDiagramEntities;
			this.allDiagramEntities = !onlyDiagramEntities;
			// For all diagram entities, we need to use all diagram entities (this is useful for designable SmartDataSource).
		}

		/// <summary>
		/// Gets the number of tables in the collection.
		/// </summary>
		/// <value>
		/// The number of tables. The default is 0.
		/// </value>
		public int Count
		{
			get
			{
				C1.Data.InternalImpl.DiagramSession ds = CurrentSession;
				if (ds == null)
					return 0;
				else if (this.allDiagramEntities)
					return ds.TableCount;
				else
					return ds.TableViewCount;
			}
		}

		// For ICollection
		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Assumes array is large enough from index onward; overflow surfaces as an exception from
		/// Array.SetValue.
		/// </summary>
		void ICollection.CopyTo(Array array, int index)
		{
			IEnumerator bg = ((IEnumerable) this).GetEnumerator();
			while (bg.MoveNext())
				array.SetValue (bg.Current, index++);
		}

		/// <summary>
		/// Copies collection items to the specified array.
		/// </summary>
		/// <param name="array">The destination array.</param>
		/// <param name="index">The index in the array where copying begins.</param>
		public void CopyTo(C1DataTable[] array, int index)
		{
			IEnumerator bg = ((IEnumerable) this).GetEnumerator();
			while (bg.MoveNext())
				array.SetValue (bg.Current, index++);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return new DataTableEnumerator (this);
		}

		/// <summary>
		/// Gets the index of the specified table.
		/// </summary>
		/// <param name="name">The name of the specified table.</param>
		/// <returns>
		/// The index of the specified table; -1 if the specified table does not exist.
		/// </returns>
		public int IndexOf(string name)
		{
			C1.Data.InternalImpl.DiagramSession ds = CurrentSession;
			if (ds == null)
				return -1;
			else if (this.allDiagramEntities)
				return ds.IndexOfTable(name, true);
			else
				return ds.IndexOfTableView(name, true);
		}

		/// <summary>
		/// Gets the table at the specified index.
		/// </summary>
		public C1DataTable this[int index]
		{
			get
			{
				C1.Data.InternalImpl.DiagramSession ds = CurrentSession;
				if (ds == null)
					return null;
				else if (this.allDiagramEntities)
					return ds.GetTableRowsetAt(index).UserRowsetObj;
				else
					return ds.GetTableViewRowsetAt(index).UserRowsetObj;
			}
		}

		/// <summary>
		/// Gets the table with the specified name.
		/// </summary>
		public C1DataTable this[string name]
		{
			get
			{
				C1.Data.InternalImpl.DiagramSession ds = CurrentSession;
				if (ds == null)
					return null;
				int index;
				if (this.allDiagramEntities)
					index = ds.IndexOfTable(name, true);
				else
					index = ds.IndexOfTableView(name, true);
				// Unlike IndexOf, a missing name throws here, while a missing session still
				// returns null.
				if (index == -1)
						throw new ArgumentOutOfRangeException();
				return this [index];
			}
		}

		/// <summary>
		/// Gets the table with the specified schema table.
		/// </summary>
		/// <remarks>
		/// The schema table can be an instance of <see cref="C1.Data.SchemaObjects.SimpleTable"></see>
		/// when <see cref="Count"></see> is for all diagram entities, otherwise an instance of
		/// <see cref="C1.Data.SchemaObjects.TableView"></see>.
		/// </remarks>
		public C1DataTable this[C1.Data.SchemaObjects.BaseTable schemaTable]
		{
			get
			{
				C1.Data.InternalImpl.DiagramSession ds = CurrentSession;
				if (ds == null)
					return null;
				InternalRowset rowset = null;
				if ((schemaTable is C1.Data.SchemaObjects.TableView) && !this.allDiagramEntities)
					rowset = ds.GetViewRowset((C1.Data.SchemaObjects.TableView) schemaTable);
				else if (schemaTable is C1.Data.SchemaObjects.SimpleTable && this.allDiagramEntities)
					rowset = !this.allDiagramEntities ? null : ds.GetRowset((C1.Data.SchemaObjects.SimpleTable) schemaTable);
				else if (schemaTable is C1.Data.SchemaObjects.CompositeTable && this.allDiagramEntities)
				{
					// Finds the complex entity whose table view wraps the given composite table.
					// This assumes every complex rowset's SchemaEntity is a TableView.
					for (int i = 0; i < ds.TableViewCount; i++) 
					{
						ComplexDiagramEntityRowset r = ds.GetTableViewRowsetAt(i) as ComplexDiagramEntityRowset;
						if (r != null)
						{
							C1.Data.SchemaObjects.TableView tableView = r.SchemaEntity as C1.Data.SchemaObjects.TableView;
							if (tableView.Table == schemaTable)
							{
								rowset = r.ComplexEntity;
								break;
							}
						}
					}
				}
				if (rowset != null)
					return rowset.UserRowsetObj;
				else
					return null;
			}
		}

		internal C1.Data.InternalImpl.DiagramSession CurrentSession
		{
			get
			{
				// An explicit session takes priority. Otherwise a closed session is opened by
				// loading the structure, except while initializing or in design mode, where null
				// means "no tables".
				if (this.diagramSession != null)
					return this.diagramSession;
				else
				{
					if (!this.dataSet.IsSessionOpen)
					{
						if (this.dataSet.IsInitializing || this.dataSet.InDesignMode)
							return null;
						// This is done because "[SmartDataSet].Tables.Count" should trigger structure loading.
						this.dataSet.RefreshStructure();
					}
					return this.dataSet.DiagramSession;
				}
			}
		}

		private C1DataSet dataSet;
		private C1.Data.InternalImpl.DiagramSession diagramSession;
		private bool allDiagramEntities;
		private bool onlyDiagramEntities;
	}

	internal class RowsetBindingLink
	{
		internal RowsetBindingLink(C1DataSet dataSet, System.Windows.Forms.CurrencyManager currencyManager, string dataMember, string diagramEntityName, ref ArrayList currencyManagers, RowsetBindingLink parentMember)
		{
			this.dataSet = dataSet;
			this.currencyManager = currencyManager;
			this.listChanged = currencyManager.List as IBindingList;

			this.dataMember = dataMember;
			this.diagramEntityName = diagramEntityName;
			this.parentMember = parentMember;
			// Events are hooked and the link is registered only for entities that exist in the
			// diagram; other links stay inert, and Detach then has nothing to remove.
			if (this.dataSet.Diagram != null && this.dataSet.Diagram.TableViews.IndexOf(this.diagramEntityName) != -1)
			{
				// In case the dataSet's Diagram is not null and we have a valid TableView (from diagram),
				// we hook the CurrencyManager events, because the CurrencyManager may reflect changes in the DataContext.
				this.currencyManager.PositionChanged += new EventHandler(this.positionChanged);
				if (this.listChanged != null)
					this.listChanged.ListChanged += new ListChangedEventHandler (this.listChangedHandler);
				if (currencyManagers == null)
					currencyManagers = new ArrayList();
				currencyManagers.Add (this);

				// If the data set is already filled, we fake a "position changed".
				if (dataSet.Filled)
					this.positionChanged (this.currencyManager, new EventArgs());
			}
		}

		public System.Windows.Forms.CurrencyManager BindingManager
		{
			get
			{
				return this.currencyManager;
			}
		}

		public string DataMemberName
		{
			get
			{
				return this.dataMember;
			}
		}

		public RowsetBindingLink ParentMember
		{
			get
			{
				return this.parentMember;
			}
		}

		// This should be called from Dispose()
		internal void Detach()
		{
			this.currencyManager.PositionChanged -= new EventHandler(this.positionChanged);
			if (this.listChanged != null)
				this.listChanged.ListChanged -= new ListChangedEventHandler(this.listChangedHandler);
		}
		
		private void positionChanged(object sender, EventArgs e)
		{
			// Skipped while the data set is loading, or when the position has not moved since the
			// last handled change, which also stops the handler from re-entering for its own
			// changes.
			if (this.dataSet.LoadDepth > 0 || this.currencyManager.Position == this.positionFromCurrent)
				// Locked!
				return;

			// Is this diagram entity positioned in one of the pending sources?
			bool doReload = true;
			this.dataSet.SetSuspendRefresh (true);
			try
			{
				// A pending source that accepts the notification takes it over; otherwise the data
				// set raises the change itself. The old position is passed in both cases, because
				// positionFromCurrent is updated only in finally.
				foreach (BaseDataTableSource member in this.dataSet.PendingSources)
					if (member.TableName == this.diagramEntityName)
						if (member.NotifyPositionChanged (this.currencyManager, dataMember, this.positionFromCurrent))
						{
							doReload = false;
							break;
						}

				if (doReload)
					this.dataSet.RaisePositionChanged (this, this.positionFromCurrent);
			}
			finally
			{
				this.dataSet.SetSuspendRefresh (false);
				// Recorded even if a handler throws, so the same move is not handled twice.
				this.positionFromCurrent = this.currencyManager.Position;
			}
		}

		private void listChangedHandler(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemDeleted 
							  || e.ListChangedType == ListChangedType.Reset)
			{
				// In case we have now no records, and we had something before, this is equivalent to a "position changed to -1"
				if (this.positionFromCurrent != -1 && this.currencyManager.Count == 0)
				{
					// This is equivalent to position changed to -1
					this.positionChanged (sender, new EventArgs());
					// Set after the call because positionChanged stores the manager's Position in
					// finally, which need not be -1 for an empty list.
					this.positionFromCurrent = -1;
				}
				else if (e.ListChangedType == ListChangedType.Reset && this.positionFromCurrent != this.currencyManager.Position)
					// A reset may have moved the current position
					this.positionChanged (sender, new EventArgs());
			}
		}

		private C1DataSet dataSet;
		private System.Windows.Forms.CurrencyManager currencyManager;
		private System.ComponentModel.IBindingList listChanged;

		private string dataMember = "";
		private string diagramEntityName = "";
		private int positionFromCurrent = -1;

		//Every member should have its parent as well. This will be null in case of the hierarchy root
		private RowsetBindingLink parentMember = null;
	}
}
