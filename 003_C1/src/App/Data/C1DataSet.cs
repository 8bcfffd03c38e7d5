using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Data;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using C1.Util.Localization;
using Controls.Util.Design;
using C1.Win;
using C1.Data.InternalImpl;
using C1.Data.SchemaObjects;

namespace App.Data
{
	/// <c1summary>
	/// The C1DataSet component is a container for TableView tables purposed for display in
	/// data-bound controls.
	/// 
	/// The C1DataSet organizes tables and their fields, constraints, and relationships.
	/// The primary structural definition of a C1DataSet is the C1SchemaDef
	/// component, which is used to specify the database connection and the information about the
	/// tables, views, stored procedures, and their fields.
	/// </c1summary>
	/// <seealso cref="C1DataTable"/>
	[Serializable]
	[ToolboxBitmap(typeof(C1DataSet))]
	[Designer("C1.Data.Design.C1DataSetDesigner, C1.Data.Design")]
	[LicenseProvider(typeof(ProviderInfo))]
	public class C1DataSet : BaseFormAwareMarshalByValueComponent, ISupportInitialize, IListSource, ISerializable, IAssemblyProvider, INameProvider, IComparerProvider
	{
		private const int TrialStartDelay = 10000;
		private const int TrialDuration = 1800000;

		internal static long globalChangeStamp;

		private IComponent		_owner;
		private License			license;

		private DiagramSession	_storageSession;

		private C1SchemaDef		_schema;
		private C1SchemaDef		asignedschema;

		private IValueComparer	flagschecker;

		private bool			isloading;
		private bool			_oninitialize;
		private int				dontfill;
		private bool			_createdbygetchanges;

		private ArrayList		_bindings;
		private DescriptorList	_list;

		private C1DataTableCollection _tables;
		private C1DataTableCollection _tableviews;

		private CultureInfo		_locale;

		private FilterConditions _filters;

		private DiagramSession	_prevStorageSession;
		private DiagramRowsetLoader _rowsetLoader;

		private bool			isdisposing;
		private bool			_hadfillerror;
		private long			_schemaStamp;

		// credentials passed to data service
		private NetworkCredential _credentials;
		// cached RemoteDataService on the client
		private RemoteDataService _remoteDataService;
		private bool _wappinfo;

		private SessionFiller	_switch;

		private static int		_expireTime;
		private static int		_timeBirth;

		private System.Web.UI.Page _webPage;

		private FillEventHandler eventBeforeFill;
		private FillEventHandler eventAfterFill;
		private PositionChangeEventHandler eventPositionChanged;
		private CurrentRowChangedEventHandler eventCurrentRowChanged;
		private DataSetEventHandler eventUpdateError;
		private DataSetEventHandler eventError;

		private string			_info = "none";
		private string			_dbSuffix = "";
		private string			_dll = "";
		private string			_strDataServiceName = "";
		private string			_defaultpath = "";
		private string			_diagramname = "";
		private bool			_initialfill = true;
		private bool			_enforceconstraints = true;
		private ListChangedFlags	_notificationmode = ListChangedFlags.None;
		
		private ArrayList		_sources = new ArrayList();
		private ArrayList       _views = new ArrayList();

		private PropertyCollection _dprops = new PropertyCollection();
		private PropertyCollection _sprops = new PropertyCollection();

		private bool			_casesensitive = true;
		private string			_name = "";

		// dynamic connections collection
		private ConnectionCollection _dynamicConnections = new ConnectionCollection(null);

		private HybridDictionary _suspendedNames = null;
		private BindingContext	_prevBindingContext = null;
		private System.Web.UI.Control _containerControl = null;
		private Assembly		_entryAssembly = Assembly.GetCallingAssembly();

		private static ListDictionary _diagramsets = new ListDictionary();

		/// <c1summary>
		/// </c1summary>
		public C1DataSet() 
		{
			license = LicenseManager.Validate(typeof(C1DataSet), this);
			InitPhase0();
		}

		/// <c1summary>
		/// </c1summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1DataSet(IComponent owner) : this()
		{
			_owner = owner;
		}

		private void InitPhase0()
		{
			_list = new DescriptorList(this);

			_tables = new C1DataTableCollection(this, false);
			_tableviews = new C1DataTableCollection(this, true);

			_locale = Thread.CurrentThread.CurrentCulture;

			if (license != null)
			{
				LicenseInfo info = ProviderInfo.Validate(typeof(C1DataSet), this);
				if (info.IsEvaluation && !info.IsLicensed)
				{
					_wappinfo = true;
					if (_expireTime == 0)
						_expireTime = Environment.TickCount;
					if (_timeBirth == 0)
						_timeBirth = Environment.TickCount;
				}
			}

			flagschecker = FlagsConverter.NewUpdateValidator(this, "NotificationModeFlags");
			_dynamicConnections.Locked = true;
		}

		/* Serialization, deserialization */
		/// <c1summary>
		/// Implements ISerializable.GetObjectData. Serializes a C1DataSet instance.
		/// </c1summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the exact type is serializable, because the deserialization constructor
			// rebuilds a plain C1DataSet from library and schema names and cannot recreate derived
			// state.
			if (GetType() != typeof(C1DataSet))
				throw new InvalidOperationException(DataObjectsResources.DerivedSerializeMessage);

			// Serialization stores only the library, schema class and data set definition names,
			// so a schema given directly through SchemaDef cannot be written and restored.
			if (_dll.Length == 0 || asignedschema != null)
				throw new InvalidOperationException(DataObjectsResources.SerializeRequiresLibraryMessage);
			if (_dbSuffix.Length == 0)
				throw new InvalidOperationException(DataObjectsResources.LibraryPropertiesInvalidMessage);
			
			if (_diagramname.Length == 0)
				throw new InvalidOperationException(DataObjectsResources.SerializeRequiresDefMessage);

			// The schema and the storage session are loaded on demand, so a data set that was
			// never filled can still be serialized, as long as its structure can be built.
			if (_schema == null)
				LoadSchemaDef();

			// structure has to be there
			if (_schema == null)
				throw new InvalidOperationException(DataObjectsResources.LibraryPropertiesInvalidMessage);

			if (_storageSession == null)
				RefreshStructure();

			if (_storageSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			info.AddValue("DataLibrary", _dll);
			info.AddValue("SchemaClassName", _dbSuffix);
			info.AddValue("DataSetDef", _diagramname);

			// Estimated size of both storage data sets, used only to size the StringBuilder up
			// front; the XML may still grow past it.
			int count = BytesConsumed(_storageSession.ExposedDataSet) + BytesConsumed(_storageSession.InternalDataSet);

			// Doubled because the XML diffgram holds both current and original row values plus
			// markup, so it is larger than the raw estimate.
			System.Text.StringBuilder sb = new System.Text.StringBuilder(count * 2);
			StringWriter writer = new StringWriter(sb, CultureInfo.InvariantCulture);
			XmlTextWriter xmlwriter = new XmlTextWriter(writer);

			this.WriteXml(xmlwriter);

			string serialization = writer.ToString();
			info.AddValue("XmlDiffGram", serialization);
		}

		// returns approximate number of bytes consumed by strings in the incoming data set
		private static int BytesConsumed(DataSet ds)
		{
			// Each name or table gets a fixed overhead of four ints, 16 bytes.
			const int LENGTH_SECTION_SIZE = sizeof(int) * 4; 

			// Baseline overhead, so an empty data set still gives a non-zero capacity.
			int count = 100;

			for (int i = 0; i < ds.Tables.Count; i++)
			{
				DataTable dt = ds.Tables[i];

				// for table's length section
				int rowsize = dt.TableName.Length * sizeof(int) + LENGTH_SECTION_SIZE;

				for (int j = 0; j < dt.Columns.Count; j++)
				{
					// for columnname length section
					rowsize += dt.Columns[j].ColumnName.Length * sizeof(int) + LENGTH_SECTION_SIZE;

					// column data always consumes some bytes, depending on its type
					rowsize += 20;
				}

				// multiply estimate number of bytes per row for the number of rows in this table
				count += dt.Rows.Count * rowsize;
			}
			
			return count;
		}

		/// <c1summary>
		/// Deserialization constructor.
		/// </c1summary>
		protected C1DataSet(SerializationInfo info, StreamingContext context) : this()
		{
			// Cleared before the structure is built so that RefreshStructure does not fetch from
			// the database; the rows come from the serialized diffgram instead.
			_initialfill = false;
			
			string dll = (string)info.GetValue("DataLibrary", typeof(string));
			string suffix = (string)info.GetValue("SchemaClassName", typeof(string));

			string databaseName = (string)info.GetValue("DataSetDef", typeof(string));
			string xmldiffgram = (string)info.GetValue("XmlDiffGram", typeof(string));

			if (dll != null && suffix != null && databaseName != null && xmldiffgram != null)
			{
				_dll = dll;
				_dbSuffix = suffix;
				_diagramname = databaseName;

				if (_storageSession == null)
					RefreshStructure();
			}

			// Also thrown when a value is missing from the serialized data, since no session can
			// be built without all four names.
			if (_storageSession == null || Diagram == null)
				throw new InvalidOperationException(DataObjectsResources.SerializedLibraryMismatchMessage);
	
			StringReader reader = new StringReader(xmldiffgram);
			XmlTextReader xmlreader = new XmlTextReader(reader);
			// Resolver set to null so that the diffgram cannot pull in external entities or
			// documents while it is read.
			xmlreader.XmlResolver = null;

			this.ReadXml(xmlreader);
		}

		/// <c1summary>
		/// </c1summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected C1DataSet(string info)
		{
			_info = info;
			license = LicenseManager.Validate(typeof(C1DataSet), this);
			InitPhase0();
		}

		/// <c1summary>
		/// </c1summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected C1DataSet(string info, IComponent owner) : this(info)
		{
			_owner = owner;
		}

		string INameProvider.GetName()
		{
			return _info;
		}

		/// <c1summary>
		/// Releases the resources used by the C1DataSet.
		/// </c1summary>
		protected override void Dispose(bool disposing)
		{
			// Set before anything else so that RemoveDataTableSource and RemoveView, called while
			// bound objects detach, know the data set is going away.
			isdisposing = true;

			if (disposing)
			{
				if (_storageSession != null)
					_storageSession.RowsetSession.RequestAbort();

				if (_bindings != null)
				{
					foreach (RowsetBindingLink link in _bindings)
						link.Detach();
					_bindings.Clear();
				}
	    
				// The diagram set is released here only when no data table sources or views
				// remain; otherwise the last RemoveDataTableSource or RemoveView call releases it
				// once isdisposing is set.
				if (this._sources.Count == 0 && this._views.Count == 0)
					this.DetachDiagramSession();

				if (license != null)
					license.Dispose();
				license = null;
				flagschecker = null;
			}
			base.Dispose(disposing);
		}

		/// <c1summary>
		/// Fills the data set with data fetching it from the database.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Fill", "Fills the data set with data fetching it from the database.")]
		public void Fill()
		{
			FilterConditions filters = new FilterConditions();
			Fill(filters, false);
		}

		/// <c1summary>
		/// Fills the data set with data fetching it from the database.
		/// </c1summary>
		/// <param name="recreate">
		/// Indicates whether the diagram session used by this C1DataSet is to be
		/// recreated prior to the fill operation.
		/// </param>
		[LocalizedDescription("C1DataSet.Fill", "Fills the data set with data fetching it from the database.")]
		public void Fill(bool recreate)
		{
			FilterConditions filters = new FilterConditions();
			Fill(filters, recreate);
		}

		/// <c1summary>
		/// Fills the data set with data fetching it from the database.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Fill", "Fills the data set with data fetching it from the database.")]
		public void Fill(FilterCondition filter, bool recreate)
		{
			FilterConditions filters = new FilterConditions();
			filters.Add(filter);
			Fill(filters, recreate);
		}

		/// <c1summary>
		/// Fills the data set with data fetching it from the database.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Fill", "Fills the data set with data fetching it from the database.")]
		public void Fill(FilterConditions filters, bool recreate)
		{
		  FillInternal(filters, recreate, true, null);
		}

		/// <c1summary>
		/// Fills the data set with data fetching it from the database.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Fill", "Fills the data set with data fetching it from the database.")]
		public void Fill(string[] tableViewNames)
		{
			FilterConditions filters = new FilterConditions();
			FillInternal(filters, false, true, tableViewNames);
		}

		/// <c1summary>
		/// Fills the data set with data fetching it from the database.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Fill", "Fills the data set with data fetching it from the database.")]
		public void Fill(FilterConditions filters, string[] tableViewNames)
		{
		    FillInternal(filters, false, true, tableViewNames);
		}

		/// <c1summary>
		/// Fills the data set with data from the specified table view.
		/// </c1summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FillInternal(FilterConditions filter, bool recreate, bool fetchData, string[] tableViewNames)
		{
			// Filling is refused between BeginInit and EndInit.
			if (_oninitialize)
				throw new DisabledOperationException(null, null, null, OperationEnum.Fill, OperationEnum.Initialization);
			
			if (recreate)
				DetachDiagramSession();
			
			// Captured before the session is refreshed: when the session was not open, the fill
			// must also attach the data table sources once the data is transferred.
			bool addcols = !IsSessionOpen;
			
			// is data set is not initialzed, initialize it
			if (addcols)
				RefreshDiagramSession();

			if (_storageSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
      
			// Evaluation check: a fetch within TrialStartDelay (10 s) of the first tick count, or
			// after TrialDuration (30 min) of activity, throws. _expireTime is set to -1 after the
			// first check so the start delay is tested only once per process.
			if (_wappinfo)
			{
				if (fetchData)
				{
					int tickCount = _expireTime;
					_expireTime = -1;
					if (tickCount != -1)
					{
						// Compared as a TickCount difference, which stays correct when
						// Environment.TickCount wraps past int.MaxValue.
						if (tickCount == 0 || Environment.TickCount - tickCount < TrialStartDelay)
							throw new LicenseException(this.GetType(), this, DataObjectsResources.EvaluationWarningMessage);
					}

					// check total time of activity
					if (_timeBirth == -1 || _timeBirth == 0 || Environment.TickCount - _timeBirth > TrialDuration)
					{
						// Marked -1 so that every later fill in this process fails at once without
						// comparing times again.
						_timeBirth = -1;
						throw new LicenseException(this.GetType(), this, DataObjectsResources.EvaluationExpiryMessage);
					}
				}
			}

			string[] dataSetCaches = null;

			if (fetchData)
			{
				// Cache names are taken before BeforeFill so its handler sees which table view
				// caches the fill will touch.
				dataSetCaches = _storageSession.GetTableViewNames(tableViewNames);
				RaiseBeforeFill(ref filter, dataSetCaches);
				// Translated again after the handler runs, because a BeforeFill handler may change
				// the set of table views, and AfterFill must report the caches actually filled.
				dataSetCaches = _storageSession.GetTableViewNames(tableViewNames);
			}

			_filters = filter;

			// IsSessionOpen is read again here, after any refresh, so the storage session learns
			// whether it still has to open itself.
			_storageSession.FillData(filter, !IsSessionOpen, fetchData, null, tableViewNames, _dynamicConnections, null);

			if (addcols)
				AttachDataTableSources();

			if (fetchData)
				RaiseAfterFill(filter, dataSetCaches);

			RefreshAllViews(recreate);

			if (recreate)
			{
				// dontfill guards against re-entry: reading BindingContext can raise
				// OnBindingContextChanged, which returns early while dontfill is above zero, so
				// the bindings are rebuilt only once here.
				if (dontfill == 0)
				{
					dontfill++;
					try
					{
						BindingContext bc = this.BindingContext;
						// Recorded first, so that a later OnBindingContextChanged with the same
						// context sees no change and does not rebuild the bindings again.
						this._prevBindingContext = bc;
						if (bc != null)
						{
							if (_bindings != null)
							{
								foreach (RowsetBindingLink link in _bindings)
									link.Detach();
								_bindings.Clear();
							}

							BindToComplexLists(bc, null, "", null);
						}
					}
					finally
					{
						dontfill--;
					}
				}
			
				// Runs even when rebinding was skipped, so every existing binding manager reloads
				// its view and raises a Reset for the recreated session.
				RefreshCurrencyManagers();
			}
		}

		/// <c1summary>
		/// Refreshes the currency managers bound to the data set so that bound controls rebuild.
		/// </c1summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RefreshCurrencyManagers()
		{
			if (_bindings != null)
			{
				for (int i = 0; i < _bindings.Count; i++)
				{
					RowsetBindingLink lst = _bindings[i] as RowsetBindingLink;
					if (lst != null)
					{
						InternalView cur = lst.BindingManager.List as InternalView;
						if (cur != null)
							cur.Reload();

						lst.BindingManager.Refresh();
						// otherwise ctrls do not rebuild

						if (cur != null)
							cur.FireChangeNotification(ListChangedType.Reset, -1);
					}
				}
			}
		}

		internal void RefreshViews()
		{
			RefreshAllViews(false);
		}

		internal void RefreshAllViews(bool clearviews)
		{
			foreach (C1DataView view in _views)
			{
				if (view.CurrentInternalView == null || clearviews)
					view.RefreshView(true, true);
			}
			_storageSession.RowsetSession.RefreshRowsets();
		}
      
		/// <c1summary>
		/// Clears all the rows in the C1DataSet.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Clear", "Removes all rows from all data set tables.")]
		public void Clear()
		{
			if (!IsSessionOpen)
				return;

			_storageSession.Clear(null);
			RefreshViews();
		}

		/// <c1summary>
		/// Stops background fetch intiated by opening data set in VirtualAutomatic access mode.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.StopAsyncFetch", "For DataAccessMode = VirtualAutomatic, stops background fetch, if it is in progress.")]
		public void StopAsyncFetch(string tableViewName)
		{
			Diagram diag = this.Diagram;
			if (diag == null)
				return;

			bool matched = false;
			foreach (TableView tv in diag.TableViews)
			{
				if (tableViewName != null && tableViewName.Length != 0)
				{
					if (tv.Name != tableViewName)
						continue;
					matched = true;
				}

				InternalRowset rowset = _storageSession.GetViewRowset(tv);
				if (rowset.VirtualCache != null)
					rowset.VirtualCache.CancelBackgroundLoad();
			}

			// raise exception only when name specified and there was not match
			if (tableViewName != null && tableViewName.Length != 0 && !matched)
				throw new ArgumentException();
		}

		/// <c1summary>
		/// Updates (commits) modified rows to the database.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Update", "Updates (commits) changed rows to the database.")]
		public void Update()
		{
			Update(null);
		}

		/// <c1summary>
		/// Updates (commits) modified rows to the database.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Update", "Updates (commits) changed rows to the database.")]
		public virtual void Update(string[] tableNames)
		{
			if (_oninitialize)
				throw new DisabledOperationException(null, null, null, OperationEnum.Update, OperationEnum.Initialization);
			if (!IsSessionOpen)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			// build error message
			string err = "";

			// A data set made by GetChanges holds only change rows, so it is committed as a whole
			// in one pass, locally or through the remote service, and cannot be restricted to
			// single tables.
			if (_createdbygetchanges)
			{
				if (tableNames != null)
					throw new InvalidOperationException(DataObjectsResources.UpdateAfterGetChangesMessage);

				// Storage change brackets the update so that row change notifications are held
				// back until EndStorageChange, even when the update throws.
				_storageSession.RowsetSession.BeginStorageChange();

				try
				{
					// Connections are opened once for the whole update and closed in the finally
					// below, even if the update throws.
					_schema.Schema.OpenConnections();

					try
					{
						// Kept so that code reached during the update can find the session being
						// committed.
						_prevStorageSession = _storageSession;
						RemoteDataService svc = null;
						if (_dll.Length != 0)
							svc = this.RemoteDataService;

						if (svc != null)
						{
							svc.Update(this, _dynamicConnections, true);
						}
						else
						{
							UpdateCoordinator engine = new UpdateCoordinator(_storageSession);

							try 
							{
								engine.Update(_dynamicConnections, ref err, true);
							}
							finally
							{
								// Adapters are released even when the update throws.
								engine.DisposeAdapters();
							}
						}
					}
					finally
					{
						_schema.Schema.CloseConnections();
					}
				}
				finally
				{
					_storageSession.RowsetSession.EndStorageChange();
				}

				return;
			}

			/* main branch */
			DataSetEventStatusEnum result = DataSetEventStatusEnum.Continue;
			Exception exn = null;

			// retry loop
			while (result == DataSetEventStatusEnum.Continue)
			{
				// Reset on each pass so the exception thrown at the end belongs to the last
				// attempt only.
				err = "";
				exn = null;
				try
				{
					if (_storageSession.UpdateData(ref err, tableNames, _dynamicConnections))
						break;
				}
				catch (Exception ex)
				{
					err = ex.Message;
					exn = ex;
				}
				result = RaiseUpdateError(exn);
			}

			// if update is permitted to commit, and errors cannot be handled
			if (result == DataSetEventStatusEnum.ErrorsOccured)
				throw new OperationFailureException(err.Length != 0 ? err : DataObjectsResources.UpdateFailedMessage, exn, OperationEnum.Update);
		}

		/// <c1summary>
		/// Gets a copy of the data set containing all changes to simple tables 
		/// </c1summary>
		/// <remarks>
		///	Returns a copy of the C1DataSet containing all changes, including new, deleted, or modified 
		///	rows since it was last accepted.
		/// </remarks>
		[LocalizedDescription("C1DataSet.GetChanges", "Gets a copy of the data set containing all changes to simple tables made to it since it was last filled, or since AcceptChanges was called. Composite tables and table views are empty in the resulting data set.")]
		public C1DataSet GetChanges()
		{
			return GetChanges(null, DataRowStateEnum.Added | DataRowStateEnum.Deleted | DataRowStateEnum.Modified);
		}

		/// <c1summary>
		/// Gets a copy of the data set containing all changes to simple tables 
		/// </c1summary>
		/// <remarks>
		///	Returns a copy of the C1DataSet containing all changes, including new, deleted, or modified 
		///	rows since it was last accepted.
		/// </remarks>
		[LocalizedDescription("C1DataSet.GetChanges", "Gets a copy of the data set containing all changes to simple tables made to it since it was last filled, or since AcceptChanges was called. Composite tables and table views are empty in the resulting data set.")]
		public C1DataSet GetChanges(string[] tableNames, DataRowStateEnum rowStates)
		{
			if (_storageSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			DataSet ds = _storageSession.GetChangeSet(tableNames, rowStates, null);
			if (ds == null)
				return null;

			_storageSession.MarkChangedRows(ds);

			// The copy shares this data set's schema component and definition names but gets its
			// own session, filled only with the change rows.
			C1DataSet copy = new C1DataSet();
			// Marks the copy so that Update commits it in one pass and WriteXml carries the flag
			// through serialization.
			copy._createdbygetchanges = true;
			copy._dll = _dll;
			copy._dbSuffix = _dbSuffix;
			copy._diagramname = _diagramname;
			copy._schema = _schema;
			copy.asignedschema = asignedschema;

			DiagramSession session = new DiagramSession(copy, _schema, Diagram);
			copy.DiagramSession = session;
			session.MergeChangeSet(ds);

			return copy;
		}

		/// <c1summary>
		/// Merges the parameter data set containing only simple table data into this (caller) data set.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Merge", "Merges the parameter data set containing only simple table data into this (caller) data set.")]
		public void Merge(C1DataSet dataSet)
		{
			if (_storageSession == null)
				RefreshStructure();

			if (_storageSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			if (dataSet.DiagramSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			// Merging is limited to simple tables: any row in the internal data set, which holds
			// composite data, rejects the whole merge before anything is changed.
			foreach (DataTable table in dataSet.DiagramSession.InternalDataSet.Tables)
			{
				if (table.Rows.Count != 0)
					throw new InvalidOperationException(DataObjectsResources.MergeSimpleRowsOnlyMessage);
			}
			
			// The merge works on a copy so that the source data set's storage is not changed; the
			// copy is disposed even when the merge throws.
			DataSet temp = dataSet.DiagramSession.ExposedDataSet.Copy();

			_storageSession.RowsetSession.BeginStorageChange();
			try
			{
				try
				{
					_storageSession.ApplyUpdateResults(temp);
				}
				finally
				{
					temp.Dispose();
				}

				// Rows are restored from storage and views refreshed inside the storage change,
				// before notifications resume.
				_storageSession.RowsetSession.RestoreObjectsFromStorage(false);
				RefreshViews();
			}
			finally
			{
				_storageSession.RowsetSession.EndStorageChange();
			}
		}
    
		/// <c1summary>
		/// Commits all the changes made to the data set since it was last accepted.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.AcceptChanges", "Commits all the changes made to the data set since it was filled with data or the last time AcceptChanges or RejectChanges was called.")]
		public void AcceptChanges()
		{
			if (_storageSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			// Both the rowset session and the schema component are updated, so schema-level state
			// matches the rows.
			_storageSession.RowsetSession.AcceptAllChanges();
			_schema.RouteRowChanged(_storageSession, _diagramname, null, null, null);
		}
    
		/// <c1summary>
		/// Rolls back all the changes made to the data set since it was last accepted.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.RejectChanges", "Rolls back all changes made to the data set since it was filled with data or the last time AcceptChanges or RejectChanges was called.")]
		public void RejectChanges()
		{
			if (_storageSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			_storageSession.RowsetSession.RejectAllChanges();
			_schema.RouteRowDeleted(_storageSession, _diagramname, null, null, null);
		}

		/// <c1summary>
		/// Gets a value indicating whether the data set has changes.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.HasChanges", "Gets a value indicating whether the data set has changes, including new, deleted, or modified rows, optionally filtered by DataRowStateEnum.")]
		public bool HasChanges()
		{
			if (_storageSession == null)
				return false;

			return _storageSession.ExposedDataSet.HasChanges();
		}

		/// <c1summary>
		/// Gets a value indicating whether the data set has changes, including new, deleted, or modified rows, optionally filtered by DataRowStateEnum.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.HasChanges", "Gets a value indicating whether the data set has changes, including new, deleted, or modified rows, optionally filtered by DataRowStateEnum.")]
		public bool HasChanges(DataRowStateEnum rowState)
		{
			if (_storageSession == null)
				return false;

			return _storageSession.ExposedDataSet.HasChanges(DataRowEnumConverter.ToDataRowState(rowState));
		}

		/// <c1summary>
		/// Sets a new execution mode for actions invoked while handling another action.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.PushExecutionMode", "Sets the execution mode affecting actions invoked while handling another action.")]
		public void PushExecutionMode(ExecutionModeEnum mode)
		{
			if (_storageSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			ConnectionMode emode;
			if (mode == ExecutionModeEnum.Immediate)
				emode = ConnectionMode.Immediate;
			else
				emode = ConnectionMode.Deferred;
					
			_storageSession.RowsetSession.PushContext(emode);
		}

		/// <c1summary>
		/// Restores the previous execution mode.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.PopExecutionMode", "Restore the execution mode affecting actions invoked while handling another action.")]
		public void PopExecutionMode()
		{
			_storageSession.RowsetSession.PopContext();
		}

		/// <c1summary>
		/// Writes XML representation of the data set to a file.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.WriteXml", "Writes XML data from the data set.")]
		public void WriteXml(string fileName)
		{
			XmlTextWriter writer = new XmlTextWriter(fileName, null);
			try 
			{
				writer.Formatting = Formatting.Indented;
				WriteXml(writer);
			}
			finally 
			{
				writer.Close();
			}
		}

		/// <c1summary>
		/// Writes XML representation of the data set to a stream.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.WriteXml", "Writes XML data from the data set.")]
		public void WriteXml(Stream stream)
		{
			XmlTextWriter writer = new XmlTextWriter(stream, null);
			writer.Formatting = Formatting.Indented;
			WriteXml(writer);
			writer.Flush();
		}

		/// <c1summary>
		/// Writes XML representation of the data set to a writer.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.WriteXml", "Writes XML data from the data set.")]
		public void WriteXml(XmlTextWriter writer)
		{
			if (_storageSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			// Layout written here, which ReadXml expects in the same order: root element, a
			// settings schema, a schema holding ExtendedProperties, then the exposed and the
			// internal data set as diffgrams.
			writer.WriteStartDocument();
			writer.WriteStartElement(DataObjectsResources.DataSetTypeName);

			DataSet smalldataset = new DataSet();
			// The invariant culture keeps the written settings independent of the current thread's
			// culture.
			smalldataset.Locale = System.Globalization.CultureInfo.InvariantCulture;

			// Flags are written as "true" or an empty string; ReadXml treats any non-empty value
			// as true.
			smalldataset.ExtendedProperties.Add("EnforceConstraints", _storageSession.ExposedDataSet.EnforceConstraints ? "true" : "");
			smalldataset.ExtendedProperties.Add("CreatedByGetChanges", _createdbygetchanges ? "true" : "");
			smalldataset.ExtendedProperties.Add("DynamicConnections",
				new SerializableConnections(_dynamicConnections).ToXmlString());

			for (int i = 0; i < _storageSession.ExposedDataSet.Tables.Count; ++i)
			{
				DataTable table = _storageSession.ExposedDataSet.Tables[i];

				// Tables carrying the mark column are recorded by name under keys made unique by
				// table index, so ReadXml can add that column back before the rows are loaded.
				if (table.Columns.Contains("_C1Data_MarkColumn"))
					smalldataset.ExtendedProperties.Add("TableWithMarkColumn_" + i.ToString(CultureInfo.InvariantCulture), table.TableName);
			}

			// write the schema information
			smalldataset.WriteXmlSchema(writer);

			// A second small data set carries only the user's ExtendedProperties, so user keys
			// cannot clash with the setting keys above.
			smalldataset = new DataSet();
			smalldataset.Locale = System.Globalization.CultureInfo.InvariantCulture;

			foreach (DictionaryEntry entry in _dprops)
				smalldataset.ExtendedProperties.Add(entry.Key, entry.Value);

			smalldataset.WriteXmlSchema(writer);

			// write the rows
			_storageSession.ExposedDataSet.WriteXml(writer, XmlWriteMode.DiffGram);
			_storageSession.InternalDataSet.WriteXml(writer, XmlWriteMode.DiffGram);

			// close the DataSet element
			writer.WriteEndElement();

			// end the document
			writer.WriteEndDocument();
		}

		/// <c1summary>
		/// Reads XML data from a file.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.ReadXml", "Reads XML data into the data set.")]
		public void ReadXml(string fileName)
		{
			FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, FileAccess.Read);
			try
			{
				ReadXml(fs);
			}
			finally
			{
				fs.Close();
			}
		}

		/// <c1summary>
		/// Reads XML data from a stream.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.ReadXml", "Reads XML data into the data set.")]
		public void ReadXml(Stream stream)
		{
			XmlTextReader xmlreader = new XmlTextReader(stream);
			xmlreader.XmlResolver = null;
			ReadXml(xmlreader);
		}

		/// <c1summary>
		/// Reads XML data from a reader.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.ReadXml", "Reads XML data into the data set.")]
		public void ReadXml(XmlReader reader)
		{
			if (_storageSession == null)
				RefreshStructure();
			if (_storageSession == null || _schema == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			// Existing rows are cleared first, so the read replaces the content instead of merging
			// into it.
			this._storageSession.Clear(null);
			
			// turn on the flag to suppress constraints while loading
			bool lastsetting = _storageSession.ExposedDataSet.EnforceConstraints;
			bool lastsetting1 = _storageSession.InternalDataSet.EnforceConstraints;
			_storageSession.ExposedDataSet.EnforceConstraints = false;
			_storageSession.InternalDataSet.EnforceConstraints = false;
			
			try
			{
				reader.MoveToContent();

				reader.ReadStartElement();

				DataSet tds = new DataSet();
				tds.Locale = System.Globalization.CultureInfo.InvariantCulture;
				// Each schema is read through a reader of its own element: on the whole reader
				// ReadXmlSchema goes on into the next sibling schema and fails on its second
				// NewDataSet element.
				reader.MoveToContent();
				tds.ReadXmlSchema(reader.ReadSubtree());
				// Moves past the end of the first schema so the next ReadXmlSchema starts at the
				// second one.
				reader.Read();

				System.Data.PropertyCollection props = tds.ExtendedProperties;

				if (props.ContainsKey("CreatedByGetChanges"))
					_createdbygetchanges = ((string)props["CreatedByGetChanges"]).Length != 0;

				if (props.ContainsKey("EnforceConstraints"))
					lastsetting = ((string)props["EnforceConstraints"]).Length != 0;

				if (props.ContainsKey("DynamicConnections"))
				{
					_dynamicConnections = SerializableConnections.FromXmlString(
						(string)props["DynamicConnections"], _schema.Schema);
				}

				foreach (object key in props.Keys)
				{
					if (key is string && ((string)key).StartsWith("TableWithMarkColumn"))
					{
						// The mark column must exist before the diffgram is read, or its values
						// would have no column to load into.
						DataTable table = _storageSession.ExposedDataSet.Tables[(string)props[key]];
						if (table != null)
							table.Columns.Add("_C1Data_MarkColumn", typeof(int));
					}
				}

				tds = new DataSet();
				tds.Locale = System.Globalization.CultureInfo.InvariantCulture;
				reader.MoveToContent();
				tds.ReadXmlSchema(reader.ReadSubtree());
				reader.Read();

				foreach (DictionaryEntry dx in tds.ExtendedProperties)
					_dprops[dx.Key] = dx.Value;

				// Read in the same order WriteXml wrote them: exposed data set first, then
				// internal.
				_storageSession.ExposedDataSet.ReadXml(reader, XmlReadMode.DiffGram);
				_storageSession.InternalDataSet.ReadXml(reader, XmlReadMode.DiffGram);

				reader.Close();
        
				// Rebuilds the rowset objects from the freshly loaded storage while constraints
				// are still off.
				_storageSession.RowsetSession.RestoreObjectsFromStorage(true);

				RefreshViews();
			}
			finally
			{
				_storageSession.ExposedDataSet.EnforceConstraints = lastsetting;
				_storageSession.InternalDataSet.EnforceConstraints = lastsetting1;
			}
		}

		/// <c1summary> 
		/// Creates and fills an ADO.NET data set consisting of this data set's table views.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.GetExportDataSet", "Creates and fills with data an ADO.NET data set consisting of this data set's table views.")]
		public DataSet GetExportDataSet()
		{
			return GetExportDataSet(false);
		}

		/// <c1summary> 
		/// Creates and optionally fills an ADO.NET data set consisting of this data set's table views.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.GetExportDataSet", "Creates and fills with data an ADO.NET data set consisting of this data set's table views.")]
		public DataSet GetExportDataSet(bool schemaOnly)
		{
			// Outside design mode the data set fills itself first so the export has rows; in
			// design mode only the schema is exported.
			if (!InDesignMode)
			{
				if (this._storageSession == null || !this._storageSession.IsDataFilled)
					this.Fill();
			}

			Schema schema = this.Schema;
			if (schema == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			if (_diagramname.Length == 0)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
			DataSetDef dataSetDef = schema.DataSetDefs[_diagramname];
			if (dataSetDef == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			DataSet exportDataSet = new DataSet(_diagramname);

			// The export uses this data set's locale, not the invariant culture used for XML.
			exportDataSet.Locale = _locale;
		
			// create tables
			foreach (TableView tableView in dataSetDef.TableViews)
			{
				DataTable dataTable = exportDataSet.Tables.Add(tableView.Name);

				foreach (TableViewField tableViewField in tableView.Fields)
				{
					dataTable.Columns.Add(tableViewField.Name, tableViewField.Type);
				}
			}

			// create data relations of simple types
			foreach (ViewRelation viewRelation in dataSetDef.ViewRelations)
			{
				SimpleRelation simpleRelation = viewRelation.Relation as SimpleRelation;

				if (viewRelation.Relation is CompositeRelation)
					simpleRelation = ((CompositeRelation)viewRelation.Relation).SimpleRelation;

				if (simpleRelation != null)
				{
					TableView parent = viewRelation.Parent;
					TableView child = viewRelation.Child;

					if (parent != null && child != null)
					{
						// True when the schema relation runs opposite to the view relation, so the
						// join's parent and child fields swap.
						bool direct = viewRelation.Relation != null && viewRelation.Relation.Parent == viewRelation.Child.Table;
						
						ArrayList parentColumns = new ArrayList();
						ArrayList childColumns = new ArrayList();

						foreach (JoinCondition join in simpleRelation.Joins)
						{
							TableField dbParentField = direct ? join.ChildField : join.ParentField;
							TableField dbChildField = direct ? join.ParentField : join.ChildField;

							if (dbParentField != null && dbChildField != null)
							{
								TableViewField parentField = null;
								TableViewField childField = null;

								foreach (TableViewField parentTableViewField in parent.Fields)
								{
									TableField overlayingTableField = parentTableViewField.TableField;

									// A composite field is traced back to the table field of the
									// view field it overlays, so joins match on real table fields.
									if (overlayingTableField is CompositeTableField)
										overlayingTableField = ((CompositeTableField)overlayingTableField).TableViewField.TableField;

									if (overlayingTableField == dbParentField)
									{
										parentField = parentTableViewField;
										break;
									}
								}

								foreach (TableViewField childTableViewField in child.Fields)
								{
									TableField overlayingTableField = childTableViewField.TableField;

									if (overlayingTableField is CompositeTableField)
										overlayingTableField = ((CompositeTableField)overlayingTableField).TableViewField.TableField;

									if (overlayingTableField == dbChildField)
									{
										childField = childTableViewField;
										break;
									}
								}

								// if the table fields match..
								if (parentField != null && childField != null)
								{
									parentColumns.Add(exportDataSet.Tables[parent.Name].Columns[parentField.Name]);
									childColumns.Add(exportDataSet.Tables[child.Name].Columns[childField.Name]);
								}
								else
								{
									// If any join field has no column in the view, the whole
									// relation is dropped rather than exported with only part of
									// its columns.
									parentColumns.Clear();
									break;
								}
							}
						}

						// add relations
						if (parentColumns.Count > 0)
							exportDataSet.Relations.Add(viewRelation.Name, (DataColumn[])parentColumns.ToArray(typeof(DataColumn)),
							(DataColumn[])childColumns.ToArray(typeof(DataColumn)), false);
					}
				}
			}
		
			// copy table view rows
			if (!schemaOnly)
			{
				foreach (TableView tableView in dataSetDef.TableViews)
				{
					C1DataTable table = this.TableViews[tableView.Name];
					DataTable exportTable = exportDataSet.Tables[tableView.Name];

					foreach (C1DataRow row in table.Rows)
					{
						DataRow exportRow = exportTable.Rows.Add(row.ItemArray);
						// Accepted so exported rows have the Unchanged state instead of Added.
						exportRow.AcceptChanges();
					}
				}
			}
			
			return exportDataSet;
		}
    
		/// <c1summary>
		/// Called to indicate that there's another set of data coming from storage
		/// </c1summary>
		public void StorageChangeBegin()
		{
			// StorageChangeBegin, StorageChanged, the table view row methods and StorageChangeEnd
			// must be called in that order; each later step throws without an open change.
			if (this._storageSession == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
    
			// Only one storage change may be open at a time; StorageChangeEnd clears it.
			if (_switch != null)
				throw new InvalidOperationException(DataObjectsResources.StorageChangeBeginTwiceMessage);

			_switch = new SessionFiller(_storageSession);
		}
  
		/// <c1summary>
		/// Called to indicate the new set of data is in place
		/// </c1summary>
		public void StorageChanged()
		{
			StorageChanged(true);
		}
  
		/// <summary>
		/// Called to indicate the new set of data is in place
		/// </summary>
		/// <param name="clearTableViews">Should Unbound TableView be cleared?</param>
		public void StorageChanged(bool clearTableViews)
		{
			if (_switch == null)
				throw new InvalidOperationException(DataObjectsResources.StorageChangeBeginMissingMessage);
    
			_switch.BeginSession(clearTableViews);
		}

		/// <summary>
		/// Returns the rows of the default view of the specified table view.
		/// </summary>
		/// <param name="tableViewName"></param>
		/// <returns></returns>
		public ArrayList GetDefaultTableViewRows(string tableViewName)
		{
			if (_switch == null)
				throw new InvalidOperationException(DataObjectsResources.StorageChangeBeginMissingMessage);

			return _switch.GetViewRows(tableViewName);
		}

		/// <summary>
		/// Sets the rows of the specified table view.
		/// </summary>
		/// <param name="tableViewName"></param>
		/// <param name="tableRows"></param>
		/// <param name="fillSort"></param>
		public void SetTableViewRows(string tableViewName, System.Collections.ICollection tableRows, string fillSort)
		{
			if (_switch == null)
				throw new InvalidOperationException(DataObjectsResources.StorageChangeBeginMissingMessage);

			_switch.FillView(tableViewName, tableRows, fillSort);
		}

		/// <c1summary>
		/// Called to finish the change of storage data.
		/// </c1summary>
		public void StorageChangeEnd()
		{
			if (_switch == null)
				throw new InvalidOperationException(DataObjectsResources.StorageChangeBeginMissingMessage);
    
			_switch.EndSession();
			_switch = null;
		}

		/// <c1summary>
		/// Detaches C1DataSet from working with the C1SchemaDef data schema definition component.
		/// </c1summary>
		/// <remarks>
		/// Storage session is detached and becomes initialized again only
		/// if you call Fill, Update or another action requiring the schema.
		/// </remarks>
		protected internal void DetachDiagramSession()
		{
			if (_storageSession == null)
				return;

			// The session goes back to the schema's pool for reuse rather than being dropped; its
			// DataSet link is cleared so it no longer refers to this data set.
			if (_schema != null)
				_schema.ObjectPool.ReturnDiagramSessionToPool(_storageSession);

			_storageSession.DataSet = null;
      
			_storageSession = null;
		}

		/// <c1summary>
		/// Loads the schema definition and fills the data set if requested.
		/// </c1summary>
		protected internal virtual void RefreshStructure()
		{
			LoadSchemaDef();

			// dontfill is raised during the structural fill so that binding context changes raised
			// meanwhile do not rebind controls.
			dontfill++;
			try
			{
				FillFromSchema(false);
			}
			finally
			{
				dontfill--;
			}
		}

		/// <c1summary>
		/// Creates a storage session object.
		/// </c1summary>
		protected virtual DiagramSession GetOrCreateDiagramSession()
		{
			DataSetDef dataSetDef = _schema.Schema.DataSetDefs[_diagramname];
			return new DiagramSession(this, _schema, dataSetDef);
		}

		/// <c1summary>
		/// Provides ability to load schema from a location other than assembly and schema class specified.
		/// </c1summary>
		/// <param name="schemaClass">
		/// The class containing schema that was loaded by default mechanism.
		/// </param>
		/// <returns>
		/// null if the default loading mechanism is to be used, else object containing schema component.
		/// </returns>
		protected virtual object GetSchemaContainer(Type schemaClass)
		{
			return null;
		}
  
		/// <c1summary>
		/// Lets a derived class store a newly created schema container.
		/// </c1summary>
		/// <param name="schemaContainer">The object containing the schema instance.</param>
		/// <returns>True if the instance has been used, false to force adding it to cache.</returns>
		protected virtual bool SaveSchemaContainer(object schemaContainer)
		{
			return false;
		}

		/// <c1summary>
		/// Called to discover if C1DataSet should query memory component for the TableView cache.
		/// </c1summary>
		protected internal virtual bool IsMemoryResident(TableView tableView)
		{
			return false;
		}

		/// <summary>
		/// Provides a schema object to be used instead of the internally discovered schema object.
		/// </summary>
		/// <param name="schema"></param>
		protected void SetSchema(Schema schema)
		{
			if (_schema == null)
				return;

			if (_schema.Schema == schema)
				return;

			_schema.SetSchema(schema);
			DetachDiagramSession();
		}

		internal void FillFromSchema(bool noexceptions)
		{
			// Does nothing when a session is already open, in design mode, or during
			// initialization.
			if (this.IsSessionOpen || this.InDesignMode || this._oninitialize)
				return;

			if (_schema == null)
				LoadSchemaDef();

			if (_schema == null)
				return;
		
			FilterConditions schemaLessFilter = new FilterConditions();

			try
			{
				// The fetch is skipped when FillOnRequest is false, but the session and structure
				// are still built.
				FillInternal(schemaLessFilter, true, _initialfill, null);
				_hadfillerror = false;
			}
			catch (Exception ioe)
			{
				// Error status: with noexceptions the error is thrown by RaiseError; after a
				// previous fill error it is skipped silently, so the message box appears only for
				// the first failure in a row.
				DataSetEventStatusEnum result = DataSetEventStatusEnum.Continue;
				if (noexceptions)
					result = DataSetEventStatusEnum.ErrorsOccured;
				else if (_hadfillerror)
					result = DataSetEventStatusEnum.Skip;

				result = RaiseError(result, ioe);
				// Recorded only when the error was shown, so later failures are skipped until a
				// fill succeeds.
				if (!noexceptions && result == DataSetEventStatusEnum.Continue)
					_hadfillerror = true;
			}
		}

		/// <c1summary>
		/// Recreates the storage session.
		/// </c1summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RefreshDiagramSession()
		{
			DetachDiagramSession();
			LoadSchemaDef();

			if (_schema == null)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);
		
			// The named data set definition must exist in the loaded schema; otherwise no session
			// is created.
			if (_schema.Schema.DataSetDefs.IndexOf(_diagramname) == -1)
				throw new InvalidOperationException(DataObjectsResources.ObjectClosedOperationMessage);

			_storageSession = this.GetOrCreateDiagramSession();
		}

		internal void AddDataTableSource(BaseDataTableSource src)
		{
			if (_sources.IndexOf(src) == -1)
				_sources.Add(src);
		}

		internal void RemoveDataTableSource(BaseDataTableSource src)
		{
			if (this._sources.IndexOf(src) != -1)
				_sources.Remove(src);

			if (isdisposing && this._sources.Count == 0 && this._views.Count == 0)
				this.DetachDiagramSession();
		}

		internal void AddView(C1DataView src)
		{
			if (_views.IndexOf(src) == -1)
				_views.Add(src);
		}

		internal void RemoveView(C1DataView src)
		{
			if (this._views.IndexOf(src) != -1)
				_views.Remove(src);

			if (isdisposing && this._sources.Count == 0 && this._views.Count == 0)
				this.DetachDiagramSession();
		}

		internal C1DataView FindDefaultView(TableView tableView)
		{
			if (tableView == null)
				return null;

			foreach (C1DataView view in this._views)
			{
				if (view.IsDefault && view.TableView == tableView)
					return view;
			}

			return null;
		}

		internal C1DataView FindDefaultViewByName(string name)
		{
			if (name == null || name.Trim().Length == 0)
				return null;

			foreach (C1DataView view in this._views)
			{
				if (view.IsDefault && String.Compare(view.TableViewName, name, true, CultureInfo.InvariantCulture) == 0)
					return view;
			}

			return null;
		}

		internal C1DataTable GetTable(string name)
		{
			if (!IsSessionOpen)
				RefreshDiagramSession();

			TableView tableView = FindTableView(name);
			if (tableView == null)
				return null;

			InternalRowset rowset = _storageSession.GetViewRowset(tableView);
			C1DataTable table = null;
			if (rowset != null)
				table = rowset.UserRowsetObj;
			return table;
		}

		internal TableView FindTableView(string name)
		{
			Diagram diag = Diagram;
			if (diag != null && diag.TableViews.IndexOf(name) != -1)
				return diag.TableViews[name];
			return null;
		}

		internal static C1SchemaDef GetOrCreateSchemaDef(Type schemaClass, bool ignoreErrors, C1DataSet dataSet)
		{
			object container = null;

			// Schema containers are created and cached per schema class under a process-wide lock,
			// so concurrent data sets share one container per class.
			lock (typeof(C1DataSet))
			{
				// Design mode never uses or fills the cache, so each design-time load sees the
				// current schema class.
				if (dataSet == null || !dataSet.InDesignMode)
				{
					if (dataSet != null)
						container = dataSet.GetSchemaContainer(schemaClass);
					if (container == null)
						container = _diagramsets[schemaClass.FullName];
				}

				if (container == null)
				{
					try
					{
						container = Activator.CreateInstance(schemaClass);
						if (dataSet == null || !dataSet.InDesignMode)
						{
							// A derived class may keep the container itself; it goes into the
							// shared cache only when SaveSchemaContainer returns false.
							if (dataSet == null || !dataSet.SaveSchemaContainer(container))
								_diagramsets.Add(schemaClass.FullName, container);
						}
					}
					catch (Exception ex)
					{
						if (ignoreErrors)
							return null;
						// Activator wraps constructor exceptions; the inner exception is thrown
						// instead so the caller sees the real cause.
						if (ex is TargetInvocationException)
							throw ex.InnerException;
						throw;
					}
				}
			}

			C1SchemaDef schemaDef = null;
			// The first public field of type C1SchemaDef wins; properties are searched only when
			// no such field exists.
			foreach (FieldInfo field in schemaClass.GetFields())
			{
				if (field.FieldType == typeof(C1SchemaDef))
				{
					schemaDef = (C1SchemaDef)field.GetValue(container);
					break;
				}
			}

			if (schemaDef == null)
			{
				foreach (PropertyInfo property in schemaClass.GetProperties())
				{
					if (property.PropertyType == typeof(C1SchemaDef))
					{
						schemaDef = (C1SchemaDef)property.GetValue(container, null);
						break;
					}
				}
			}

			if (schemaDef != null && dataSet != null)
			{
				// The run mode is chosen from the data set: web, then two-tier when no server URL
				// is set, else three-tier client.
				if (dataSet.IsWebComponent)
					schemaDef.RunsAtSetting = RunsAtEnum.WebForms;
				else if (dataSet.HasNoServerAddress)
					schemaDef.RunsAtSetting = RunsAtEnum.TwoTierClient;
				else
					schemaDef.RunsAtSetting = RunsAtEnum.ThreeTierClient;

				if (dataSet.InDesignMode)
					schemaDef.IsDesignTime = true;
			}

			return schemaDef;
		}

		internal void ResetSchemaDef()
		{
			_schema = null;
			LoadSchemaDef();
		}

		internal void ReloadSchemaDef(bool ignoreErrors)
		{
			_schema = null;
			TryLoadSchemaDef(ignoreErrors);
		}

		internal void LoadSchemaDef()
		{
			TryLoadSchemaDef(InDesignMode);
		}

		internal void TryLoadSchemaDef(bool ignoreErrors)
		{
			if (_schema != null)
				return;
			if (_oninitialize)
				return;

			// A schema assigned through SchemaDef always takes precedence over loading from the
			// library.
			if (asignedschema != null)
			{
				SchemaDefComp = asignedschema;
				return;
			}

			if (_dll.Length == 0)
				return;

			Type schemaClass = null;
			if (InDesignMode)
			{
				ISite site = Site;
				if (site == null)
					return;

				ITypeResolutionService resolver = site.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
				if (resolver == null)
					return;

				AssemblyName assemblyName = new AssemblyName();
				assemblyName.Name = _dll;
				Assembly assembly = resolver.GetAssembly(assemblyName, false);
				if (assembly == null)
					return;

				// In design mode the schema class comes from the assembly's SchemaClassAttribute,
				// and SchemaClassName is updated to match it.
				object[] attrs = assembly.GetCustomAttributes(typeof(SchemaClassAttribute), false);
				if (attrs.Length > 0)
				{
					schemaClass = ((SchemaClassAttribute)attrs[0]).SchemaClass;
					_dbSuffix = schemaClass.FullName;
				}
			}
			else
			{
				schemaClass = Type.GetType(SchemaTypeName);
			}

			if (schemaClass != null)
				SchemaDefComp = GetOrCreateSchemaDef(schemaClass, ignoreErrors, this);
		}

		internal bool CheckSchemaChanged()
		{
			// The schema is reloaded only in design mode and only when the global change stamp
			// moved since the last check.
			if (_schemaStamp == globalChangeStamp || !InDesignMode)
				return false;

			_schemaStamp = globalChangeStamp;
			ResetSchemaDef();
			return true;
		}

		/// <summary>
		/// Calls must be paired: every suspend needs a matching resume, since dontfill is a
		/// counter.
		/// </summary>
		internal void SetSuspendRefresh(bool suspend)
		{
			if (suspend)
			{
				dontfill++;
				return;
			}
			dontfill--;
		}

		internal RowsetBindingLink FindBindingForView(InternalView view)
		{
			if (_bindings != null)
			{
				foreach (RowsetBindingLink link in _bindings)
				{
					if (link.BindingManager.List == view)
						return link;
				}
			}
			return null;
		}

		internal bool IsNameSuspended(string name)
		{
			return _suspendedNames != null && _suspendedNames.Contains(name);
		}

		private void SuspendName(string name)
		{
			if (_suspendedNames == null)
				_suspendedNames = new HybridDictionary(_bindings != null ? _bindings.Count : 0, true);

			if (!_suspendedNames.Contains(name))
				_suspendedNames.Add(name, null);
		}

		internal void RemoveSuspendedName(string name)
		{
			if (_suspendedNames != null)
				_suspendedNames.Remove(name);
		}

		internal CurrentRowChangedEventArgs CreateCurrentRowArgs(bool positionChanged, ListChangedType changeType, int index, RowsetBindingLink link)
		{
			if (link == null)
				return null;

			InternalView view = link.BindingManager.List as InternalView;
			if (view == null)
				return null;

			TableView tableView = view.TableViewSource;
			Table table = view.TableSource;
			string viewName = "";
			string tableName = "";
			if (tableView != null)
			{
				viewName = tableView.Name;
				tableName = tableView.TableName;
			}
			else if (table != null)
			{
				tableName = table.Name;
			}

			return BaseDataSourceComponent.GetCurrentRowChangedEventArgs(positionChanged, changeType, index, link.BindingManager, tableName, viewName, link.DataMemberName);
		}

		internal void OnViewListChanged(InternalView view, RowsetBindingLink link, ListChangedType changeType, int index)
		{
			if (view == null || link == null)
				return;

			if (view != link.BindingManager.List)
				return;

			CurrentRowChangedEventArgs args = CreateCurrentRowArgs(false, changeType, index, link);
			if (args != null)
				RaiseCurrentRowChanged(args, link);
		}

		Assembly IAssemblyProvider.GetAssembly()
		{
			return _entryAssembly;
		}

		/// <c1summary>
		/// Always returns true: the data set contains a collection of lists.
		/// </c1summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public bool ContainsListCollection
		{
			get { return true; }
		}

		/// <c1summary>
		/// Returns the list of data members used by data binding.
		/// </c1summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IList GetList()
		{
			CheckSchemaChanged();
			RefreshStructure();
			return _list;
		}

		/// <summary>
		/// Signals the start of initialization.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void BeginInit()
		{
			isloading = true;
			_oninitialize = true;
		}

		/// <summary>
		/// Signals the end of initialization.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EndInit()
		{
			isloading = false;
			_oninitialize = false;

			foreach (BaseDataTableSource ds in _sources)
				if (ds != null)
					ds.ResetAndRefresh();
		}

		/// <c1summary>
		/// Fired before the data set fills with data.
		/// </c1summary>
		[LocalizedCategory("Fill")]
		[LocalizedDescription("C1DataSet.BeforeFill", "Fired before the data set fills with data.")]
		public event FillEventHandler BeforeFill
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eventBeforeFill += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eventBeforeFill -= value; }
		}

		/// <c1summary>
		/// Fired after the data set is filled with data.
		/// </c1summary>
		[LocalizedCategory("Fill")]
		[LocalizedDescription("C1DataSet.AfterFill", "Fired after the data set is filled with data.")]
		public event FillEventHandler AfterFill
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eventAfterFill += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eventAfterFill -= value; }
		}

		/// <c1summary>
		/// Fired when one of the tables is moved to another row by code or user action.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.PositionChanged", "Fired when one of the data set data members changes current row position.")]
		[LocalizedCategory("Misc")]
		public event PositionChangeEventHandler PositionChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eventPositionChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eventPositionChanged -= value; }
		}

		/// <c1summary>
		/// Fired when one of the tables position changes or values in the current position in the
		/// data set changes.
		/// </c1summary>
		[LocalizedCategory("Misc")]
		[LocalizedDescription("C1DataSet.CurrentRowChanged", "Fired when current row or field values in the current row have changed in one of the data members.")]
		public event CurrentRowChangedEventHandler CurrentRowChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eventCurrentRowChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eventCurrentRowChanged -= value; }
		}

		/// <c1summary>
		/// Fired when an error occurs committing changes to the database.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.UpdateError", "Fired when an error occurs committing changes to the database.")]
		[LocalizedCategory("ErrorHandling")]
		public event DataSetEventHandler UpdateError
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eventUpdateError += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eventUpdateError -= value; }
		}

		/// <c1summary>
		/// Fired when an error occurs.
		/// </c1summary>
		[LocalizedCategory("ErrorHandling")]
		[LocalizedDescription("C1DataSet.Error", "Fired when an error occurs.")]
		public event DataSetEventHandler Error
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { eventError += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { eventError -= value; }
		}

		internal void RaiseBeforeFill(ref FilterConditions filters, string[] tableViewNames)
		{
			if (eventBeforeFill != null)
			{
				FillEventArgs fea = new FillEventArgs(this, filters, tableViewNames);
				eventBeforeFill(this, fea);
			}
		}

		internal void RaiseAfterFill(FilterConditions filters, string[] tableViewNames)
		{
			if (eventAfterFill != null)
			{
				FillEventArgs fea = new FillEventArgs(this, filters, tableViewNames);
				eventAfterFill(this, fea);
			}
		}

		internal DataSetEventStatusEnum RaiseUpdateError(Exception exn)
		{
			if (eventUpdateError != null)
			{
				DataSetEventArgs dsea = new DataSetEventArgs(this, DataSetEventStatusEnum.ErrorsOccured, exn);
				eventUpdateError(this, dsea);
				return dsea.Status;
			}
			return DataSetEventStatusEnum.ErrorsOccured;
		}

		internal DataSetEventStatusEnum RaiseError(DataSetEventStatusEnum decision, Exception exn)
		{
			// In design mode errors are always rethrown, never shown or swallowed.
			if (InDesignMode)
				throw exn;
      
			// With no managed entry assembly the error is always thrown, since no message box can
			// be shown.
			if (Assembly.GetEntryAssembly() == null)
				decision = DataSetEventStatusEnum.ErrorsOccured;

			if (eventError != null)
			{
				DataSetEventArgs dsea = new DataSetEventArgs(this, decision, exn);
				try
				{
					eventError(this, dsea);
					exn = dsea.Error;
					decision = dsea.Status;
				}
				catch (Exception thr)
				{
					throw thr;
				}
			}

			switch (decision)
			{
				// Continue shows the error in a message box and lets the caller go on;
				// ErrorsOccured throws; any other status is returned as is.
				case DataSetEventStatusEnum.Continue:
				{
					string msg = (exn != null && !ValueConverter.IsNullOrEmpty(exn.Message)) ?
						exn.Message : DataObjectsResources.ErrorsOccurredCaption;

					MessageBox.Show(null,
						msg,
						DataObjectsResources.C1DataObjectsErrorCaption,
						MessageBoxButtons.OK,
						MessageBoxIcon.Hand,
						MessageBoxDefaultButton.Button1,
						MessageBoxOptions.ServiceNotification);
					break;
				}
				case DataSetEventStatusEnum.ErrorsOccured:
					if (exn == null)
						throw new C1DataException(DataObjectsResources.ErrorsOccurredCaption);
		
					throw exn;
			}
			return decision;
		}

		internal void RaisePositionChanged(RowsetBindingLink link, int currentRecord)
		{
			// The member name is recorded on every position change.
			SuspendName(link.DataMemberName);

			if (eventPositionChanged != null)
			{
				PositionChangeEventArgs pcca = new PositionChangeEventArgs(currentRecord, link.BindingManager, link.DataMemberName);
				eventPositionChanged(link.BindingManager, pcca);
			}

			CurrentRowChangedEventArgs ccrc = CreateCurrentRowArgs(true, ListChangedType.Reset, -1, link);
			if (ccrc != null)
				RaiseCurrentRowChanged(ccrc, link);
		}

		internal void RaiseCurrentRowChanged(CurrentRowChangedEventArgs ccrs, RowsetBindingLink link)
		{
			if (eventCurrentRowChanged != null)
				eventCurrentRowChanged(this, ccrs);

			// A current row change cascades down to every binding whose parent is this link,
			// recursively, so detail lists follow the master.
			if (ccrs.ChangeType == RowChangedTypeEnum.CurrentRowChanged)
			{
				// notify dependent managers that position or the members of this manager are changed
				foreach (RowsetBindingLink child in _bindings)
				{
					if (child.ParentMember == link)
					{
						CurrentRowChangedEventArgs ccrcea = CreateCurrentRowArgs(true, ListChangedType.Reset, -1, child);
						if (ccrcea != null)
							RaiseCurrentRowChanged(ccrcea, child);
					}
				}
			}
		}

		/// <c1summary>
		/// Attaches the data table sources to their tables.
		/// </c1summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AttachDataTableSources()
		{
			C1DataTable table;
			foreach (BaseDataTableSource source in _sources)
			{
				table = GetTable(source.TableName);
				if (table != null)
				{
					table.AddTableSource(source);
					source.AttachBinding(table.Rowset.Rows);
				}
			}
		}

		/// <summary>
		/// Used internally to handle external assignment of the BindingContext.
		/// </summary>
		protected override void OnBindingContextChanged(object sender, EventArgs e)
		{
			// Ignored while dontfill is raised and in design mode; bindings are rebuilt only when
			// the context really changed.
			if (this.dontfill > 0 || this.InDesignMode)
				return;

			bool refresh = true;
			BindingContext bc = null;
			this.dontfill++;
			try
			{
				bc = this.BindingContext;
				refresh = this._prevBindingContext != bc;
				this._prevBindingContext = bc;
			}
			finally
			{
				this.dontfill--;
			}

			if (refresh)
			{
				if (_bindings != null)
				{
					foreach (RowsetBindingLink link in _bindings)
						link.Detach();
					_bindings.Clear();
				}

				if (bc != null)
					BindToComplexLists(bc, null, "", null);
			}
		}

		/// <summary>
		/// Walks the list tree depth first: each level binds a currency manager for its member
		/// path, then recurses into every child list with the extended descriptor path, linking
		/// each new binding to its parent.
		/// </summary>
		private void BindToComplexLists(BindingContext bindingctx, PropertyDescriptor[] parents, string parentpath, RowsetBindingLink parentlink)
		{
			RowsetBindingLink dependent = null;
			
			// The root call, with an empty path, binds nothing itself and only descends into the
			// top lists.
			if (parentpath.Length != 0)
			{
				string realmember = this._list.GetListName(parents);
				// With an owner, currency managers are looked up under the owner, matching how
				// controls bind to it.
				object dataSource = _owner == null ? (object)this : _owner;

				CurrencyManager dependentCM = bindingctx[dataSource, realmember] as CurrencyManager;
				dependent = new RowsetBindingLink(this, dependentCM, realmember, parentpath, ref _bindings, parentlink);
			}

			PropertyDescriptorCollection knownlists = _list.GetItemProperties(parents);
			foreach (PropertyDescriptor trypath in knownlists)
			{
				// Only bindable lists, such as table views and relations, are descended into.
				if (!typeof(IBindingList).IsAssignableFrom(trypath.PropertyType))
					continue;

				TableViewDescriptor tvd = trypath as TableViewDescriptor;
				if (tvd != null)
				{
					parentpath = tvd.TableView.Name;
				}
				else
				{
					RelationPropertyDescriptor rpd = trypath as RelationPropertyDescriptor;
					if (rpd != null)
						parentpath = rpd.Relation.Child.Name;
				}

				PropertyDescriptor[] newpath = new PropertyDescriptor[parents == null ? 1 : parents.Length + 1];
				if (parents != null)
					parents.CopyTo(newpath, 0);
				newpath[newpath.Length - 1] = trypath;

				BindToComplexLists(bindingctx, newpath, parentpath, dependent);
			}
		}

		/// <c1summary>
		/// Gets or sets the name of the data set in the schema.
		/// </c1summary>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("C1DataSet.DataSetDef", "Gets or sets the name of the data set in the schema.")]
		[Editor("C1.Data.Design.DiagramNameEditor, C1.Data.Design", typeof(UITypeEditor))]
		public string DataSetDef
		{
			get { return _diagramname; }
			set { _diagramname = value; }
		}

		/// <c1summary>
		/// Gets or sets a value indicating whether the data set will be automatically filled with data
		/// when a data-bound control requests data from it.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.FillOnRequest", "Gets or sets a value indicating whether the data set will be automatically filled with data when a data bound control requests data from it.")]
		[DefaultValue(true)]
		[LocalizedCategory("Fill")]
		public bool FillOnRequest
		{
			get { return _initialfill; }
			set {  _initialfill = value; }
		}

		internal bool IsSessionOpen
		{
			get
			{
				if (_storageSession == null)
					return false;
				return _storageSession.IsCreated;
			}
		}

		/// <c1summary>
		/// Gets a value indicating whether the data set is filled with data.
		/// </c1summary>
		[Browsable(false)]
		[LocalizedCategory("Fill")]
		[LocalizedDescription("C1DataSet.Filled", "Gets a value indicating whether the data set is filled with data.")]
		public bool Filled
		{
			get
			{
				return (_storageSession == null) ?
					false : _storageSession.IsDataFilled;
			}
		}

		/// <c1summary>
		/// Gets the data set definition of the schema this data set is based on.
		/// </c1summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Diagram Diagram
		{
			get
			{
				return (_schema != null && _schema.Schema != null
					&& _schema.Schema.DataSetDefs.IndexOf(_diagramname) != -1)
					? _schema.Schema.DataSetDefs[_diagramname]
					: null
					;
			}
		}

		/// <c1summary>
		/// For late-bound schema class resolution.
		/// </c1summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public String SchemaClassName
		{
			get
			{
				if (this._dbSuffix.Length == 0 && InDesignMode)
					LoadSchemaDef();
				return this._dbSuffix; 
			}
			set { this._dbSuffix = value; }
		}

		/// <c1summary>
		/// Gets or sets the name of the data library containing the schema.
		/// </c1summary>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("C1DataSet.DataLibrary", "Gets or sets the name of the data library containing the schema.")]
		public string DataLibrary
		{
			get { return _dll; }
			set 
			{
				_dll = value; 
				// Changing the library in the designer reloads the schema at once, except during
				// initialization.
				if (InDesignMode && !_oninitialize)
					ResetSchemaDef();
			}
		}

		/// <c1summary>
		/// Specifies the remote service class that manages the data connection; applicable to 3-tier applications.
		/// </c1summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public String ServiceClassName
		{
			get { return _strDataServiceName; }
		}

		/// <c1summary>
		/// In a 3-tier client application, gets or sets the URL of the data library located on the server.
		/// </c1summary>
		[RecommendedAsConfigurable(true)]
		[LocalizedCategory("Schema")]
		[LocalizedDescription("C1DataSet.DataLibraryUrl", "In a 3-tier client application, this property gets or sets the URL of the data library located on the server.")]
		public string DataLibraryUrl
		{
			get { return _defaultpath; }
			set { _defaultpath = value; }
		}

		/// <c1summary>
		/// Returns or sets the C1SchemaDef component hosting the schema on which the data set is based.
		/// </c1summary>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("C1DataSet.SchemaDef", "Returns or sets the C1SchemaDef component hosting the schema on which the data set is based.")]
		public C1SchemaDef SchemaDef
		{
			get { return asignedschema; }
			set { 
				asignedschema = value; 
				if (asignedschema != null)
					SchemaDefComp = asignedschema;
				if (InDesignMode && !_oninitialize)
					ResetSchemaDef();
			}
		}

		/// <c1summary>
		/// Returns the Schema object representing the schema on which the data set is based.
		/// </c1summary>
		[LocalizedCategory("Schema")]
		[Browsable(false)]
		[LocalizedDescription("C1DataSet.Schema", "Returns the Schema object representing the schema on which the data set is based.")]
		public Schema Schema
		{ 
			get 
			{
				if (_schema == null && !InDesignMode)
					RefreshStructure();

				return (_schema != null) ? _schema.Schema : null;
			}
		}

		/// <c1summary>
		/// Returns the collection of tables in the data set.
		/// </c1summary>
		[LocalizedCategory("Data")]
		[LocalizedDescription("C1DataSet.Tables", "Returns the collection of tables in the data set.")]
		[Browsable(false)]
		public C1DataTableCollection Tables
		{
			get 
			{
				// Null between BeginInit and EndInit.
				if (isloading)
					return null;
				return _tables;
			}
		}

		/// <c1summary>
		/// Returns the collection of table views in the data set.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.TableViews", "Returns the collection of table views in the data set.")]
		[Browsable(false)]
		[LocalizedCategory("Data")]
		public C1DataTableCollection TableViews
		{
			get 
			{
				if (isloading)
					return null;
				return _tableviews;
			}
		}
    
		/// <c1summary>
		/// Gets the .NET data set in which the data of this C1DataSet is actually stored.
		/// </c1summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataSet StorageDataSet
		{
			get { return (_storageSession == null) ? null : _storageSession.ExposedDataSet; }
		}

		/// <c1summary>
		/// Gets a value indicating whether actions in handling a business logic event are deferred or performed immediately.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.ExecutionMode", "Gets or sets a value indicating whether actions in handling a business logic event are deferred or performed immediately.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("Misc")]
		public ExecutionModeEnum ExecutionMode
		{
			get
			{
				if (_storageSession == null)
					return ExecutionModeEnum.Immediate;
				return (_storageSession.RowsetSession.CurrentContext == ConnectionMode.Immediate) ? ExecutionModeEnum.Immediate : ExecutionModeEnum.Deferred;
			}
		}

		/// <c1summary>
		/// Gets or sets a value indicating whether constraint rules are followed when modifying the data set.
		/// </c1summary>
		[DefaultValue(true)]
		[LocalizedDescription("C1DataSet.EnforceConstraints", "Gets or sets a value indicating whether relation constraints must be satisfied while modifying the data set.")]
		[LocalizedCategory("Misc")]
		public bool EnforceConstraints
		{
			get { return _storageSession == null ? _enforceconstraints : _storageSession.RowsetSession.EnforceConstraints; }
			set
			{
				_enforceconstraints = value;
				// this will take effect immediately
				if (_storageSession != null)
					_storageSession.RowsetSession.EnforceConstraints = value;
			}
		}

		/// <c1summary>
		/// Gets or sets a value indicating whether firing AfterChanges event is deferred.
		/// </c1summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("Misc")]
		[LocalizedDescription("C1DataSet.ChangeInProgress", "Gets or sets a value indicating whether firing AfterChanges event is deferred.")]
		[Browsable(false)]
		public bool ChangeInProgress
		{
			get { return _storageSession != null && _storageSession.RowsetSession.Batching; }
			set { if (_storageSession != null) _storageSession.RowsetSession.Batching = value; }
		}

		/// <c1summary>
		/// Gets or sets a value indicating whether data bound controls must be notified of changes in the data set.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.SuppressNotifications", "Gets or sets a value indicating whether data bound controls must be notified of changes in the data set.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("Misc")]
		public bool SuppressNotifications
		{
			get { return _storageSession != null && _storageSession.RowsetSession.DelayChangeNotifications; }
			set { if (_storageSession != null) _storageSession.RowsetSession.DelayChangeNotifications = value; }
		}

		/// <summary>
		/// Flags affecting the way change notifications are sent to data bound controls.
		/// </summary>
		[LocalizedCategory("Misc")]
		[DefaultValue(ListChangedFlags.None)]
		[LocalizedDescription("C1DataSet.NotificationModeFlags", "Flags affecting the way change notifications are sent to data bound controls.")]
		public ListChangedFlags NotificationModeFlags
		{
			get 
			{ 
				return _storageSession == null ? 
					_notificationmode
					: this._storageSession.RowsetSession.NotificationMode;
			}
			set 
			{
				// The value is stored only when the validator accepts the new flags compared with
				// the current ones.
				if (flagschecker.Compare(_notificationmode, value))
				{
					_notificationmode = value;
					if (_storageSession != null)
						_storageSession.RowsetSession.NotificationMode = value;
				}
			}
		}

		internal ListChangedFlags NotificationFlags
		{
			get { return _notificationmode; }
		}

		/// <c1summary>
		/// Determines the locale information used in string comparisons within the data set.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.Locale", "Determines the locale information used in string comparisons within the data set.")]
		[LocalizedCategory("Misc")]
		public CultureInfo Locale
		{
			get { return _locale; }
			set { _locale = value; }
		}

		/// <c1summary>
		/// Determines whether string comparisons within the data set are case-sensitive.
		/// </c1summary>
		[LocalizedCategory("Misc")]
		[LocalizedDescription("C1DataSet.CaseSensitive", "Determines whether string comparisons within the data set are case-sensitive.")]
		[DefaultValue(true)]
		public bool CaseSensitive
		{
			get { return _casesensitive; }
			set 
			{ 
				_casesensitive = value; 
				foreach (C1DataTable t in _tables)
					t.CaseSensitive = value;
				foreach (C1DataTable t in _tableviews)
					t.CaseSensitive = value;
			}
		}

		/// <c1summary>
		/// For internal use only.
		/// </c1summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PropertyCollection PrivateProperties
		{
			get { return _sprops; }
		}

		/// <c1summary>
		/// Gets a collection of customized user information associated with the C1DataSet.
		/// </c1summary>
		[LocalizedCategory("Misc")]
		[Browsable(false)]
		[LocalizedDescription("C1DataSet.ExtendedProperties", "Gets a collection of custom user information associated with the data set.")]
		public PropertyCollection ExtendedProperties
		{
			get { return _dprops; }
		}

		/// <c1summary>
		/// Gets a value indicating whether there are errors in any of the tables in this data set.
		/// </c1summary>
		[LocalizedDescription("C1DataSet.HasErrors", "Gets a value indicating whether there are errors in any of the rows in any of the tables of this data set.")]
		[Browsable(false)]
		[LocalizedCategory("Data")]
		public bool HasErrors
		{
			get 
			{
				foreach (C1DataTable t in _tables)
					if (t.HasErrors)
						return true;
				foreach (C1DataTable t in _tableviews)
					if (t.HasErrors)
						return true;
				return false;
			}
		}

		/// <summary>
		/// Gets a collection of Connection objects used at run time as substitutes for schema connections.
		/// </summary>
		[Browsable(false)]
		[LocalizedDescription("C1DataSet.DynamicConnections", "Gets a collection of Connection objects used at run time as substitutes for schema connections.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("Misc")]
		public ConnectionCollection DynamicConnections
		{
			get { return _dynamicConnections; }
		}

		/// <summary>
		/// Sets the authentication information (user name, password, and domain) used to communicate with the server.
		/// </summary>
		[LocalizedDescription("C1DataSet.Credentials", "Gets or sets username, password and domain used to communicate with the server.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("Misc")]
		public NetworkCredential Credentials
		{
			get { return _credentials; }
			set { _credentials = value; }
		}

		/// <c1summary>
		/// Gets or sets the storage session used by the data set.
		/// </c1summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public DiagramSession DiagramSession
		{
			get { return _storageSession; }
			set 
			{
				if (value != _storageSession)
					DetachDiagramSession();
				_storageSession = value;
			}
		}

		internal DiagramSession PendingDiagramSession 
		{ 
			get { return _prevStorageSession; } 
			set { _prevStorageSession = value; }
		}

		internal DiagramRowsetLoader ExecutionStateStore
		{
			get { return _rowsetLoader; }
			set { _rowsetLoader = value; }
		}

		internal string SchemaTypeName
		{
			get 
			{
				// Builds an assembly-qualified type name "Class,Library" unless the class name
				// already carries an assembly part.
				if (_dbSuffix.IndexOf(',') == -1 && _dll.Length != 0)
					return _dbSuffix + "," + _dll;
				
				return _dbSuffix;
			}
		}
  
		internal bool IsNotRunningAtServer
		{
			get { return _schema == null || !(_schema.RunsAt == RunsAtEnum.ThreeTierServer); }
		}

		internal bool HasNoServerAddress
		{
			get { return this._defaultpath.Length == 0; }
		}

		/// <summary>
		/// Gets or sets the C1SchemaDef schema definition component hosting the database schema that the
		/// data set will be based on.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public C1SchemaDef SchemaDefComp
		{
			get { return _schema; }
			set { _schema = value; }
		}

		internal bool IsInitializing
		{
			get { return isloading; }
		}

		internal bool IsDisabled
		{
			get { return _oninitialize; }
		}

		internal int LoadDepth
		{
			get { return dontfill; }
		}

		internal ArrayList PendingSources
		{
			get { return _sources; }
		}

		/// <c1summary>
		/// Gets the component owning this data set.
		/// </c1summary>
		protected internal IComponent Owner
		{
			get { return _owner; }
		}

		/// <c1summary>
		/// Gets the remote data service used to communicate with the server.
		/// </c1summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RemoteDataService RemoteDataService
		{
			get
			{
				try
				{
					// The service class comes from the schema assembly's
					// RemoteServiceClassAttribute the first time, then is cached in
					// _strDataServiceName.
					if (_strDataServiceName.Length == 0)
					{
						Type schemaType = Type.GetType(SchemaTypeName);
						Assembly assembly = Assembly.GetAssembly(schemaType);
						object[] attrs = assembly.GetCustomAttributes(typeof(RemoteServiceClassAttribute), false);
						if (attrs.Length > 0)
							_strDataServiceName = ((RemoteServiceClassAttribute)attrs[0]).RemoteServiceClass.FullName;
					}

					if (_strDataServiceName.Length != 0 && _strDataServiceName.IndexOf(',') == -1 && _dll.Length != 0)
						_strDataServiceName = _strDataServiceName + ", " + _dll;
				}
				catch (Exception ex)
				{
					throw new RemotingException(DataObjectsResources.ServiceClassNameInvalidMessage, ex);
				}

				Type serviceType = _strDataServiceName.Length == 0 ? null : Type.GetType(_strDataServiceName);
				if (serviceType == null)
					throw new RemotingException(DataObjectsResources.ServiceClassNameInvalidMessage);

				if (!serviceType.IsSubclassOf(typeof(RemoteDataService)))
					throw new RemotingException(DataObjectsResources.ServiceClassNameInvalidMessage);

				// Without a library URL the service runs in process as a plain instance.
				if (_defaultpath.Length == 0)
					return (RemoteDataService)Activator.CreateInstance(serviceType);

				// The HTTP channel is registered once per data set, and only when the type is not
				// already configured as a well-known client type.
				if (_remoteDataService == null && RemotingConfiguration.IsWellKnownClientType(serviceType) == null)
				{
					_remoteDataService = (RemoteDataService)Activator.CreateInstance(serviceType);
					_remoteDataService.RegisterHttpChannel();
				}

				RemoteDataService service = (RemoteDataService)Activator.GetObject(serviceType, _defaultpath);
				if (_credentials != null)
				{
					// Credentials go into the proxy's channel sink properties so every remote call
					// is authenticated with them.
					IDictionary props = ChannelServices.GetChannelSinkProperties(service);
					props["username"] = _credentials.UserName;
					props["password"] = _credentials.Password;
					props["domain"] = _credentials.Domain;
				}

				if (_remoteDataService != null)
					_remoteDataService.ApplyProxyConfiguration(service);
				return service;
			}
		}

		IValueComparer IComparerProvider.GetComparer(string name)
		{
			return flagschecker;
		}

		/// <c1summary>
		/// Gets or sets the name of the component.
		/// </c1summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Name
		{
			get
			{
				ISite site = Site;
				if (site != null)
				{
					string siteName = site.Name;
					if (siteName != null && siteName.Length > 0)
						_name = siteName;
				}
				return _name;
			}
			set { _name = value; }
		}

		/// <c1summary>
		/// Gets a value indicating whether the component or its container is in design mode.
		/// </c1summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool InDesignMode
		{
			get
			{
				if (DesignMode)
					return true;

				// Design mode is also detected through the binding context control and the owner's
				// site.
				if (BindingContextCtrl != null && BindingContextCtrl.Site != null && BindingContextCtrl.Site.DesignMode)
					return true;

				if (_owner == null || _owner.Site == null)
					return false;

				return _owner.Site.DesignMode;
			}
		}

		/// <c1summary>
		/// Gets the data cache of the schema component; null without one.
		/// </c1summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual IC1DataCache Cache
		{
			get
			{
				EnsureCacheStorage();
				return _schema == null ? null : _schema.Cache;
			}
		}

		/// <c1summary>
		/// Gets the changes cache of the schema component; null without one.
		/// </c1summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual IC1DataChangesCache ChangesCache
		{
			get
			{
				EnsureCacheStorage();
				return _schema == null ? null : _schema.ChangesCache;
			}
		}

		#region Cache storage

		/// <summary>
		/// A schema component without caches gets one in-process storage serving as both, shared
		/// by the data sets built on it; the storage tells which data sets are cached.
		/// </summary>
		private void EnsureCacheStorage()
		{
			if (_schema != null && _schema.Cache == null && _schema.ChangesCache == null)
			{
				C1Storage storage = new C1Storage();
				_schema.Cache = storage;
				_schema.ChangesCache = storage;
			}
		}

		#endregion

		/// <c1summary>
		/// Gets a value indicating whether the component is used in a Web application.
		/// </c1summary>
		protected internal virtual bool IsWebComponent
		{
			get { return false; }
		}

		/// <c1summary>
		/// Gets the container object; null by default.
		/// </c1summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object ContainerObject
		{
			get { return null; }
		}

		/// <c1summary>
		/// Gets or sets the Web page hosting the component.
		/// </c1summary>
		[DefaultValue(null)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual System.Web.UI.Page WebPage
		{
			get
			{
				// In design mode the page is looked up among the container's components each time.
				if (InDesignMode)
				{
					ISite site = Site;
					if (site != null && site.Container != null)
					{
						foreach (object component in site.Container.Components)
						{
							if (component is System.Web.UI.Page)
							{
								_webPage = (System.Web.UI.Page)component;
								break;
							}
						}
					}
				}
				return _webPage;
			}
			set { _webPage = value; }
		}

		/// <c1summary>
		/// Gets or sets the Web page hosting the component without design-time lookup.
		/// </c1summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public virtual System.Web.UI.Page InternalWebPage
		{
			get { return _webPage; }
			set { _webPage = value; }
		}

		/// <c1summary>
		/// Gets or sets the Web control containing the component.
		/// </c1summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public System.Web.UI.Control ContainerWebControl
		{
			get
			{
				// A control container is reported only when no page is known.
				if (WebPage != null)
					return null;
				return _containerControl;
			}
			set
			{
				if (_containerControl != value)
				{
					_containerControl = value;
					// At run time the page is taken from the container control when none was set.
					if (!InDesignMode && _containerControl != null && _webPage == null)
						_webPage = _containerControl.Page;
				}
			}
		}

		/// <c1summary>
		/// For internal use only.
		/// </c1summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool WAppInfoEnabled
		{
			get { return _wappinfo; }
			set
			{
				_wappinfo = value;
				if (_wappinfo)
				{
					if (_expireTime == 0)
						_expireTime = Environment.TickCount;
					if (_timeBirth == 0)
						_timeBirth = Environment.TickCount;
				}
			}
		}
	}
}
