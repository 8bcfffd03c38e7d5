using System;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Data;
using System.Web;
using System.Web.UI;

using C1.Data.Design;
using C1.Data.InternalImpl;
using C1.Data.SchemaObjects;
using C1.Util.Localization;
using Controls.Util.Design;
using System.ComponentModel.Design.Serialization;

namespace App.Data
{
	/// <summary>
	/// A component that describes schema for DataLibrary.
	/// You do not normally need to worry about it if you develop for Windows Forms environment.
	/// However if you develop for Web Forms environment, you need to use it directly.
	/// </summary>
	[LicenseProvider(typeof(C1.Win.ProviderInfo)), ToolboxBitmap(typeof(C1SchemaDef))]
	[Designer("C1.Data.Design.SchemaDefDesigner, C1.Data.Design")]
	[DesignerSerializer("C1.Data.Design.SchemaDefCodeDomSerializer, C1.Data.Design", typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	public class C1SchemaDef : SchemaBase, ISupportInitialize, C1.Win.IAssemblyProvider, C1.Win.INameProvider, IComparerProvider
	{
		/// <summary>
		/// Result of license validation in Init; disposed and cleared in Dispose.
		/// </summary>
		private License _license = null;

		#region fields

		private string _info = "none";
		private bool _dirtySchemaXml = false;
		private string _schemaXml = "";
		private Schema _schema = null;
		private Bitmap _dummyImage = new Bitmap(1, 1);
		private Page _page = null;
		private string _schemaDefName = "";
		private bool _pageContainerSchemaExisted = false;
		private bool _cachedSchema = false;
		/// <summary>
		/// _objectPool serves instances without application state. _objectPool2 holds the pool
		/// shared through application state and, once set, takes precedence in ObjectPool.
		/// </summary>
		private DiagramSessionPools _objectPool = null, _objectPool2 = null;
		private IC1DataCache _cache = null;
		private IC1DataChangesCache _changesCache = null;
		private object _sessionCache = null;
		private SessionCacheProperties _sessionCacheProperties = new SessionCacheProperties();

		/// <summary>
		/// While true, OnCreateSchema raises nothing.
		/// </summary>
		private bool _suppressEvents = false;		

		private DataObjectsAssemblyFlags _daaFlags = DataObjectsAssemblyFlags.None;
		private Controls.Util.Design.IValueComparer _validator;

		private RunsAtEnum _runsAt = RunsAtEnum.DirectClient;

		private DataLibraryOptions _designTimeState = new DataLibraryOptions();

		// assembly that created the component
		private System.Reflection.Assembly _callingAssembly = System.Reflection.Assembly.GetCallingAssembly();

		#endregion fields

		#region constructor

		/// <summary>
		/// C1SchemaDef constructor.
		/// </summary>
		public C1SchemaDef()
		{
			Init();
		}

		/// <summary>
		/// C1SchemaDef constructor.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		public C1SchemaDef(System.ComponentModel.IComponent owner) : base(owner)
		{
			Init();
		}

		/// <summary>
		/// Shared by every constructor. LicenseManager.Validate throws a LicenseException when no
		/// valid license is granted, so construction fails before the validator is created.
		/// </summary>
		private void Init()
		{
			_license = LicenseManager.Validate(typeof(C1SchemaDef), this);

			// The validator decides in the DataObjectsAssemblyFlags setter whether a new value is
			// taken; it is also handed out through IComparerProvider.
			_validator = FlagsConverter.NewUpdateValidator(this, "DataObjectsAssemblyFlags");
		}


		/// <summary>
		/// License keyworded constructor.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		protected C1SchemaDef(string info)
		{
			_info = info;
			Init();
		}

		/// <summary>
		/// License keyworded constructor.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		protected C1SchemaDef(string info, System.ComponentModel.IComponent owner) : base(owner)
		{
			_info = info;
			Init();
		}

		//---------------------------- Licensing --------------------------------

		string C1.Win.INameProvider.GetName()
		{
			return _info;
		}

		#endregion constructor

		#region destructor

		/// <summary>
		/// The component disposes the caches assigned to it. The session cache is typed as object
		/// and is disposed only if it implements IDisposable.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (_cache != null)
				{
					_cache.Dispose();
					_cache = null;
				}

				if (_changesCache != null)
				{
					_changesCache.Dispose();
					_changesCache = null;
				}

				if (_sessionCache != null)
				{
					if (_sessionCache is IDisposable)
						((IDisposable)_sessionCache).Dispose();

					_sessionCache = null;
				}

				if (_license != null)
				{
					((IDisposable)_license).Dispose();
				}
				_license = null;

				_validator = null;
			}

			base.Dispose(disposing);
		}

		#endregion destructor

		#region ISupportInitialize Members

		/// <summary>
        /// This method implements the ISupportInitialize pattern, but in our case it does nothing.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Advanced )]
        public void BeginInit()
		{
		}

		/// <summary>
        /// This method implements the ISupportInitialize pattern: it adds the C1SchemaRef
        /// components declared by the data classes of the calling assembly.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Advanced )]
        public void EndInit()
		{
			// Resolved on each call, so this is the assembly of the method calling EndInit, not
			// the _callingAssembly captured at construction.
			Assembly callingAssembly = System.Reflection.Assembly.GetCallingAssembly();

			// Find the data classes and add the C1SchemaRef instances they hold

			object[] dataClassAttributes =
				callingAssembly.GetCustomAttributes(
				typeof(DataClassAttribute), false);

			// Each data class needs a public parameterless constructor; otherwise GetConstructor
			// returns null and the Invoke below fails.
			foreach(DataClassAttribute dataClassAttribute in dataClassAttributes)
			{
				ConstructorInfo ctorInfo =
					dataClassAttribute.DataClass.GetConstructor(Type.EmptyTypes);
				object dataObjectsClassInstance = ctorInfo.Invoke(null);

				// GetFields returns public fields only, so non-public C1SchemaRef fields are not
				// added. An Add that meets a duplicate logic component throws and ends the loop.
				FieldInfo[] classFields = dataClassAttribute.DataClass.GetFields();
				foreach (FieldInfo fi in classFields)
				{
					if (fi.FieldType == typeof(C1SchemaRef))
						Add((C1SchemaRef)fi.GetValue(dataObjectsClassInstance));
				}
			}
		}

		#endregion ISupportInitialize Members

		#region methods

		System.Reflection.Assembly C1.Win.IAssemblyProvider.GetAssembly()
		{
			return _callingAssembly;
		}

		#region support for Web Forms mode

		/// <summary>
		/// Gets the schema from Web Forms cache (if it is found provides no XML string).
		/// In particular is used when the schema of the old version is stored in the cache and
		/// can be easily reused by C1Schema intealizer.
		/// Is not used in Win Forms at all.
		/// </summary>
		/// <param name="resources">Form's ResourceManager.</param>
		/// <param name="schemaDefName">C1SchemaDef component name.</param>
		/// <param name="container">This object can be 'Page' (if this is Web Form) or not (if this is Win Form).</param>
		/// <returns></returns>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		public string GetSchemaFromResources(System.Resources.ResourceManager resources,
			string schemaDefName, object container)
		{
			// The three GetSchemaFromResources methods record the page and name that the
			// application state keys are built from. They must run before LoadSchema or ObjectPool
			// can share anything through application state.
			_page = container as Page;
			_schemaDefName = schemaDefName;

			// At run time on a page, a schema already published for this page type and definition
			// name is reused. The flag tells LoadSchema to take it from application state, and the
			// empty result means no resource XML needs parsing.
			if (_page != null && _page.Application != null && !IsInDesignMode)
			{
				Schema tmpSchema = _page.Application[PageContainerSchemaKey] as Schema;
				if (tmpSchema != null)
				{
					_pageContainerSchemaExisted = true;
					return "";
				}
			}

			// ResourceManager.GetObject returns null when no entry has this name.
			return (string)resources.GetObject(schemaDefName + ".SerializedSchemaXML");
		}

		/// <summary>
		/// Reads schema from binary serialized format.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		public Schema GetSchemaFromResources2(System.Resources.ResourceManager resources,
			string schemaDefName, object container)
		{
			_page = container as Page;
			_schemaDefName = schemaDefName;

			if (_page != null && _page.Application != null && !IsInDesignMode)
			{
				Schema tmpSchema = _page.Application[PageContainerSchemaKey] as Schema;
				if (tmpSchema != null)
				{
					_pageContainerSchemaExisted = true;
					// Null here means the shared schema is used instead of the resource copy.
					return null;
				}
			}

			Schema res = (Schema)resources.GetObject(schemaDefName + ".SerializedSchema");
			return res;
		}

		/// <summary>
		/// Reads design time options from serialized format in Resource file.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		public String GetDesignTimeOptionsFromResources(System.Resources.ResourceManager resources,
			string schemaDefName, object container)
		{
			// Design-time options are read only in the designer; at run time an empty string is
			// returned.
			if (this.DesignMode)
				return (string)resources.GetObject(schemaDefName + ".SerializedDesignTimeOptionsXML");

			return "";
		}

		/// <summary>
		/// Gets the schema from Web Forms cache (if it is found provides null).
		/// In Wind Forms provides schemaXml.
		/// </summary>
		/// <param name="container">This object can be 'Page' (if this is Web Form) or not (if this is Win Form).</param>
		/// <param name="schemaDefName">C1SchemaDef control's name.</param>
		/// <param name="schemaXml">Contains the schema in XML format.</param>
		/// <returns></returns>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		public string GetSchemaFromResources3(object container, string schemaDefName, string schemaXml)
		{
			_page = container as Page;
			_schemaDefName = schemaDefName;

			if (_page != null && _page.Application != null && !IsInDesignMode)
			{
				Schema tmpSchema = _page.Application[PageContainerSchemaKey] as Schema;
				if (tmpSchema != null)
				{
					_pageContainerSchemaExisted = true;
					return null;
				}
			}

			// No shared schema yet, so the caller's XML is passed back unchanged.
			return schemaXml;
		}

		/// <summary>
		/// Combines the page type's full name and the definition name under the invariant culture,
		/// so every instance of the same page class maps to the same entry whatever the thread
		/// culture. Requires _page to be set.
		/// </summary>
		private string PageContainerSchemaKey
		{
			get
			{
				CultureInfo customCulture = CultureInfo.InvariantCulture;
				string str = DataObjectsResources.SchemaKeySessionKeyFormat;
				return string.Format(customCulture, str, _page.GetType().FullName, _schemaDefName);
			}
		}

		/// <summary>
		/// Same key parts as PageContainerSchemaKey with a different format, so the pool and the
		/// schema of one page and definition pair sit under separate entries.
		/// </summary>
		private string PageContainerSessionCacheKey
		{
			get
			{
				CultureInfo customCulture = CultureInfo.InvariantCulture;
				string str = DataObjectsResources.PoolKeySessionKeyFormat;
				return string.Format(customCulture, str, _page.GetType().FullName, _schemaDefName);
			}
		}

		#endregion support for Web Forms mode

		/// <summary>
		/// The Add method adds an element to the list of C1SchemaRef components associated
		/// with the C1SchemaDef component.
		/// </summary>
		/// <param name="schemaRef">An element of C1SchemaRef.</param>
		[LocalizedDescription("C1SchemaDef.Add", "Adds an element to the list of C1SchemaRef components associated with the C1SchemaDef component.")]
		public void Add(C1SchemaRef schemaRef)
		{
			// Components are checked and added one at a time, so those before a duplicate stay
			// added when the exception is thrown.
			foreach (Component component in schemaRef.Components)
			{
				C1TableLogic tableLogic = component as C1TableLogic;
				if (tableLogic != null)
				{
					// Across all added C1SchemaRef components, a table may have only one
					// C1TableLogic and a data set definition only one C1DataSetLogic.
					if (FindTableLogic(tableLogic.Table) != null)
					{
						throw new InvalidDataOperationException(
							DataObjectsResources.DuplicateTableLogicMessage + tableLogic.Table);
					}
				}

				C1DataSetLogic dataSetLogic = component as C1DataSetLogic;
				if (dataSetLogic != null)
				{
					if (FindDataSetLogic(dataSetLogic.DataSetDef) != null)
					{
						throw new InvalidDataOperationException(
							DataObjectsResources.DuplicateDataSetLogicMessage + dataSetLogic.DataSetDef);
					}
				}

				AddComponent(component);
			}
		}

		/// <summary>
		/// Sets the schema.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		public void SetSchema(Schema schema)
		{
			// Only replaces the live object. _schemaXml, _cachedSchema and the dirty flag keep
			// their values, unlike with the Schema and SerializedSchema setters.
			_schema = schema;
		}


		internal void ResetSchema()
		{
			// With _schema cleared, the read below rebuilds from _schemaXml, or takes the shared
			// schema from application state, instead of returning the old object.
			_schema = null; // swith to XML from now on
			
			// synchronize Schema
			Schema schemaTemp = this.Schema;

			// The live schema now comes from the XML, so nothing is pending to be written back.
			_dirtySchemaXml = false;
		}

		////////////////////////////////////////////////////////////////////////////////
		
		internal void RefreshSchema()
		{
			SyncTableAdapters();
		}

		internal void SyncTableAdapters()
		{
			Schema schema = this.Schema;

			// listed classes are pointed in the schema; update schema data for them
			foreach (Component component in this.Components)
			{
				C1TableLogic tableLogic = component as C1TableLogic;
				if (tableLogic != null)
				{
					// Logic components for tables not in this schema are skipped.
					if (schema.Tables.IndexOf(tableLogic.Table) != -1)
					{
						Table tableDef = schema.Tables[tableLogic.Table];

						if (tableLogic.DataAdapter != null)
						{
							DbTable dbTable = tableDef as DbTable;
							// A data adapter can only drive a DbTable in SqlBased mode. At run
							// time anything else throws SchemaException; in the designer it is
							// ignored.
							if (dbTable == null || dbTable.DataMode != DataModeEnum.SqlBased)
							{
								if (!IsInDesignMode)
									throw new SchemaException(DataObjectsResources.DataAdapterRequiresSqlMessage, tableDef.Name, tableDef.GetType());
							}
							else
							{
								Object da = tableLogic.DataAdapter;

								// Adapters not derived from DbDataAdapter are neither mapped nor
								// assigned.
								if (da is System.Data.Common.DbDataAdapter)
								{
									// Table mappings are updated in both modes, but the adapter is
									// handed to the table only at run time.
									DesignTimeHelper.UpdateAdapterTableMappings(tableLogic.DataAdapter, dbTable);
									if (!IsInDesignMode)
										dbTable.DataAdapter = tableLogic.DataAdapter;
								}
							}
						}
					}
					// else -- Table definition not found, probably it is declared by someone else: skip
					continue;
				}
			}
		}

		/// <summary>
		/// Attaches the table and dataset logic components to the rowsets of the session.
		/// </summary>
		internal void AssignRowsets(DiagramSession diagramSession)
		{
			// Cleanup old references
			foreach (InternalRowset internalRowset in diagramSession.RowsetSession.Rowsets)
			{
				// Logic is cleared on every rowset first, so a rowset whose logic component is
				// gone does not keep the old one.
				internalRowset.UserRowsetObj.Logic = null;
			}

			foreach (Component component in this.Components)
			{
				C1TableLogic tableLogic = component as C1TableLogic;
				// Uses _schema directly, not Schema, so the schema must already be loaded when
				// this runs.
				if (tableLogic != null && _schema.Tables.IndexOf(tableLogic.Table) != -1)
				{
					// A table logic reaches only the rowset of its table; a data set logic is set
					// on the rowset of every table view in its definition.
					SimpleTable tableDef = _schema.Tables[tableLogic.Table] as SimpleTable;
					InternalRowset rowset = diagramSession.GetRowset(tableDef);
					if(rowset != null)
					{
						rowset.UserRowsetObj.Logic = tableLogic;
					}
				}
				else
				{
					C1DataSetLogic dataSetLogic = component as C1DataSetLogic;
					if (dataSetLogic != null && _schema.DataSetDefs.IndexOf(dataSetLogic.DataSetDef) != -1)
					{
						Diagram dataSetDef = _schema.DataSetDefs[dataSetLogic.DataSetDef];
						foreach(TableView view in dataSetDef.TableViews)
						{
							InternalRowset rowset = diagramSession.GetViewRowset(view);
							if(rowset != null)
							{
								rowset.UserRowsetObj.Logic = dataSetLogic;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the schema once and returns the same object afterwards. Sources in order: the
		/// schema shared in application state, then _schemaXml, then a schema already set, else an
		/// empty Schema.
		/// </summary>
		internal Schema LoadSchema()
		{
			if (_schema != null && _cachedSchema)
				return _schema;

			// Reach ASP.NET application
			HttpApplicationState appState = _page == null ? null : _page.Application;
			// Application state stays locked through lookup, parsing, CreateSchema handlers and
			// publishing. The finally block releases it even when Schema.Load or a handler throws.
			if (appState != null)
				appState.Lock();
			try
			{
				if (_pageContainerSchemaExisted && appState != null)
				{
					_schema = appState[PageContainerSchemaKey] as Schema;
					if (_schema != null)
					{
						// Optimization. Assume schema has been prepared by ASP.NET initializer 
						// and not required any updates from here.
						return _schema;
					}
				}

				// Nonempty XML takes precedence over a schema set through SetSchema or
				// SerializedSchema.
				if (!ValueConverter.IsNullOrEmpty(_schemaXml))
				{
					MemoryStream stream = new MemoryStream();
					// Closing the writer flushes its bytes into the stream before the buffer is
					// wrapped below; GetBuffer still returns the buffer of a closed MemoryStream.
					StreamWriter writer = new StreamWriter(stream);
					writer.Write(_schemaXml);
					writer.Close();
					MemoryStream stream2 = new MemoryStream(stream.GetBuffer());
					stream.Close();

					_schema = Schema.Load(stream2);

					stream2.Close();
				}
				else if (_schema == null)
				{
					_schema = new Schema();
				}

				// Set before CreateSchema is raised, so a handler that reads Schema gets this
				// object back instead of reloading.
				_cachedSchema = true;
				OnCreateSchema();

				// Published only at run time and only when the schema did not come from
				// application state.
				if (!_pageContainerSchemaExisted
					&& appState != null
					&& !IsInDesignMode)
				{
					appState[PageContainerSchemaKey] = _schema;
					// Prevent overwriting from resources
					_pageContainerSchemaExisted = true;
				}
			}
			finally
			{
				if (appState != null)
					appState.UnLock();
			}

			return _schema;
		}

		#region user-generated code

		/// <summary>
		/// Event is fired after the Schema object has been created at startup.
		/// </summary>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("C1SchemaDef.CreateSchema", "Fired after the Schema object has been created at startup.")]
		public event EventHandler CreateSchema;

		private void OnCreateSchema()
		{
			if (CreateSchema != null && !_suppressEvents)
				CreateSchema(this, new EventArgs());
		}

		#endregion user-generated code

		/// <summary>
		/// Passes the BeforeUpdate notification to the C1DataSetLogic component of the given diagram.
		/// Can be overridden in a derived class.
		/// </summary>		
		protected internal virtual DataSetEventStatusEnum OnBeforeUpdate(
			string diagramName,
			DiagramSession diagramSession,
			ref Exception error)
		{
			// Data set logic is looked up by diagram name; without one, the update continues.
			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagramName);
			if (dataSetLogic != null)
			{
				return dataSetLogic.RaiseBeforeUpdate(diagramSession, ref error);
			}

			return DataSetEventStatusEnum.Continue;
		}

		/// <summary>
		/// Passes the AfterUpdate notification to the C1DataSetLogic component of the given diagram.
		/// Can be overridden in a derived class.
		/// </summary>		
		protected internal virtual DataSetEventStatusEnum OnAfterUpdate(
			string diagramName,
			DiagramSession diagramSession,
			DataSetEventStatusEnum status,
			Exception errors)
		{
			// Without a logic component, the incoming status is returned unchanged.
			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagramName);
			if (dataSetLogic != null)
			{
				return dataSetLogic.RaiseAfterUpdate(diagramSession, status, errors);
			}

			return status;
		}

		/// <summary>
		/// Passes the BeforeGenerateSql notification to the C1DataSetLogic component of the
		/// table view's diagram. Can be overridden in a derived class.
		/// </summary>		
		protected internal virtual DataSetEventStatusEnum OnBeforeGenerateSql(
			TableView diagEntity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			ref object command,
			ref string sql)
		{
			// The data set logic is found through the name of the table view's diagram.
			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagEntity.Diagram.Name);
			if (dataSetLogic != null)
				return dataSetLogic.RaiseBeforeGenerateSql(diagEntity, filter, status, ref command, ref sql);

			return status;
		}

		/// <summary>
		/// Passes the AfterGenerateSql notification to the C1DataSetLogic component of the
		/// table view's diagram. Can be overridden in a derived class.
		/// </summary>		
		protected internal virtual DataSetEventStatusEnum OnAfterGenerateSql(
			TableView diagEntity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			ref object command,
			ref string sql,
			string clauseFields, string clauseFrom, string clauseWhere, string clauseOrderBy)
		{
			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagEntity.Diagram.Name);
			if (dataSetLogic != null)
				return dataSetLogic.RaiseAfterGenerateSql(
					diagEntity, filter, status, ref command, ref sql,
					clauseFields, clauseFrom, clauseWhere, clauseOrderBy);

			// With no logic component this returns Continue whatever status came in.
			return DataSetEventStatusEnum.Continue;
		}


		/// <summary>
		/// Passes the BeforeUpdateRow notification to the C1DataSetLogic component of the given
		/// diagram and then to the C1TableLogic component of the row's table.
		/// Can be overridden in a derived class.
		/// </summary>
		protected internal virtual RowEventStatusEnum OnBeforeUpdateRow(
			DiagramSession diagramSession,
			string diagramName,
			C1DataRow row,
			RowEventStatusEnum status,
			ref Exception errors,
			ref SqlResultStatusEnum sqlStatus,
			ref object insertCommand,
			ref object deleteCommand,
			ref object updateCommand,
			ref object selectCommand)
		{
			// Data set logic sees the row first and table logic second. The status and every ref
			// argument pass from one to the other, so the table logic's result is the one
			// returned.
			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagramName);
			if (dataSetLogic != null)
			{
				status = dataSetLogic.RaiseBeforeUpdateRow(
					diagramSession,
					row,
					status,
					ref errors,
					ref sqlStatus,
					ref insertCommand,
					ref deleteCommand,
					ref updateCommand,
					ref selectCommand);
			}
			// Table logic is found by the name of the row's schema table.
			C1TableLogic tableLogic = this.FindTableLogic(row.DataTable.SchemaTable.Name);
			if (tableLogic != null)
			{
				status = tableLogic.RaiseBeforeUpdateRow(
					diagramSession,
					row,
					status,
					ref errors,
					ref sqlStatus,
					ref insertCommand,
					ref deleteCommand,
					ref updateCommand,
					ref selectCommand);
			}

			return status;
		}

		/// <summary>
		/// Passes the AfterUpdateRow notification to the C1DataSetLogic component of the given
		/// diagram and then to the C1TableLogic component of the row's table.
		/// Can be overridden in a derived class.
		/// </summary>
		protected internal virtual RowEventStatusEnum OnAfterUpdateRow(
			DiagramSession diagramSession,
			string diagramName,
			C1DataRow row,
			RowEventStatusEnum status,
			ref Exception errors,
			ref SqlResultStatusEnum sqlStatus,
			object insertCommand,
			object deleteCommand,
			object updateCommand,
			object selectCommand)
		{
			// Same order as OnBeforeUpdateRow: data set logic first, then table logic, which gets
			// the data set logic's status.
			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagramName);
			if (dataSetLogic != null)
			{
				status = dataSetLogic.RaiseAfterUpdateRow(
					diagramSession,
					row,
					status,
					ref errors,
					ref sqlStatus,
					insertCommand,
					deleteCommand,
					updateCommand,
					selectCommand);
			}
			C1TableLogic tableLogic = this.FindTableLogic(row.DataTable.SchemaTable.Name);
			if (tableLogic != null)
			{
				status = tableLogic.RaiseAfterUpdateRow(
					diagramSession,
					row,
					status,
					ref errors,
					ref sqlStatus,
					insertCommand,
					deleteCommand,
					updateCommand,
					selectCommand);
			}

			return status;
		}

		internal DataSetEventStatusEnum RouteBeforeRead(
			DiagramSession diagramSession,
			string diagramName,
			TableView entity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			object command,
			string sql,
			ref IDataReader reader)
		{
			// Only data set logic gets fetch events. Without one, the fetch continues.
			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagramName);
			if (dataSetLogic != null)
			{
				return dataSetLogic.RaiseBeforeFetch(
					diagramSession, entity, filter, status, command, sql, ref reader);
			}

			return DataSetEventStatusEnum.Continue;
		}

		internal DataSetEventStatusEnum RouteAfterRead(
			DiagramSession diagramSession,
			string diagramName,
			TableView entity,
			FilterConditions filter,
			DataSetEventStatusEnum status,
			object command,
			string sql,
			IDataReader reader)
		{
			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagramName);
			if (dataSetLogic != null)
			{
				return dataSetLogic.RaiseAfterFetch(
					diagramSession, entity, filter, status, command, sql, reader);
			}

			return DataSetEventStatusEnum.Continue;
		}
		
		internal void RouteRowChanged(
			DiagramSession diagramSession,
			String diagramName,
			C1DataTable dataTable,
			C1DataRow dataRow,
			C1DataRow parentRow)
		{
			// For a simple entity rowset, table logic gets this table and row. For a diagram
			// entity rowset, it gets the entity's table with the parent row. Other rowset kinds,
			// or a null table, reach only the data set logic.
			if (dataTable != null)
			{
				C1DataTable logicTable = null;
				C1DataRow logicRow = null;
				
				if (dataTable.Rowset is SimpleEntityRowset)
				{
					logicTable = dataTable;
					logicRow = dataRow;
				}
				else
				{
					logicRow = parentRow;
					SimpleDiagramEntityRowset simpleDiagRowset = dataTable.Rowset as SimpleDiagramEntityRowset;
					if (simpleDiagRowset != null)
						logicTable = simpleDiagRowset.SimpleEntityRef.ReferencedRowset.UserRowsetObj;
				}

				if (logicTable != null)
				{
					C1TableLogic tableLogic = this.FindTableLogic(logicTable.SchemaTable.Name);
					if (tableLogic != null)
						tableLogic.RaiseChangesAccepted(
							diagramSession, logicTable, logicRow);
				}
			}

			// Data set logic always gets the original table and row, after any table logic.
			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagramName);
			if (dataSetLogic != null)
			{
				dataSetLogic.RaiseChangesAccepted(diagramSession, dataTable, dataRow);
			}
		}

		/// <summary>
		/// Routed like RouteRowChanged, but raises ChangesRejected on both logic components.
		/// </summary>
		internal void RouteRowDeleted(
			DiagramSession diagramSession,
			String diagramName,
			C1DataTable dataTable,
			C1DataRow dataRow,
			C1DataRow parentRow)
		{
			if (dataTable != null)
			{
				C1DataTable logicTable = null;
				C1DataRow logicRow = null;
				
				if (dataTable.Rowset is SimpleEntityRowset)
				{
					logicTable = dataTable;
					logicRow = dataRow;
				}
				else
				{
					logicRow = parentRow;
					SimpleDiagramEntityRowset simpleDiagRowset = dataTable.Rowset as SimpleDiagramEntityRowset;
					if (simpleDiagRowset != null)
						logicTable = simpleDiagRowset.SimpleEntityRef.ReferencedRowset.UserRowsetObj;
				}

				if (logicTable != null)
				{
					C1TableLogic tableLogic = this.FindTableLogic(logicTable.SchemaTable.Name);
					if (tableLogic != null)
						tableLogic.RaiseChangesRejected(
							diagramSession, logicTable, logicRow);
				}
			}

			C1DataSetLogic dataSetLogic = this.FindDataSetLogic(diagramName);
			if (dataSetLogic != null)
			{
				dataSetLogic.RaiseChangesRejected(diagramSession, dataTable, dataRow);
			}
		}

		#endregion methods

		#region public properties

		/// <summary>
		/// Do not use <see cref="SchemaXml"/> for application migration tasks!
		/// This property has been designed for internal usage.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string SchemaXml
		{
			get
			{
				return SerializedSchemaXML;
			}
			set
			{
				_schemaXml = value;
				_dummyImage = new Bitmap(1, 1);
			}
		}

		/// <summary>
		/// Property exists only for the internal purposes.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SerializedSchemaXML
		{
			get
			{
				// A pending change from SerializedSchema is written back to XML through the Schema
				// setter before the XML is returned.
				if (_dirtySchemaXml && _schema != null)
					Schema = _schema; // Refresh the XML from the live schema

				_dirtySchemaXml = false;
				return _schemaXml;
			}
			set
			{
				// Do not read-in live instance of Schema
				_schemaXml = value;
			}
		}

		/// <summary>
		/// Property exists only for the internal purposes.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Schema SerializedSchema
		{
			get
			{
				return _schema;
			}
			set
			{
				// Clearing _cachedSchema makes the next Schema read go through LoadSchema again.
				// The dirty flag makes SerializedSchemaXML regenerate the XML from this object.
				_schema = value;
				_cachedSchema = false;
				_dirtySchemaXml = true;
			}
		}

		/// <summary>
		/// Property exists only for the internal purposes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		public Bitmap DummyImage
		{
			get
			{
				return _dummyImage;
			}
			set
			{
			}
		}

		/// <summary>
		/// Returns or sets the Schema object.
		/// </summary>
		[LocalizedDescription("C1SchemaDef.Schema", "Returns or sets the Schema object.")]
		[LocalizedCategory("Schema")]
		public override Schema Schema
		{
			get
			{
				return LoadSchema();
			}
			set
			{
				// The value must not be null, because Save is called on it. The XML text is kept
				// in step with the object.
				_schema = value;

				// update
				MemoryStream stream = new MemoryStream();
				_schema.Save(stream);
				// GetBuffer returns the whole internal buffer, which can be longer than the saved
				// data. Its unused tail is zero bytes that decode as '\0' characters, hence the
				// TrimEnd.
				MemoryStream stream2 = new MemoryStream(stream.GetBuffer());
				stream.Close();
				StreamReader reader = new StreamReader(stream2);
				_schemaXml = reader.ReadToEnd().TrimEnd("\0".ToCharArray());
				reader.Close();
				stream2.Close();
			}
		}

		/// <summary>
		/// Do not use <see cref="DataLibraryOptions"/> for application migration tasks.
		/// This property has been designed for internal usage.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public DataLibraryOptions DataLibraryOptions
		{
			get
			{
				return _designTimeState;
			}
			set
			{
				_designTimeState = value;
			}
		}

		/// <summary>
		/// Property exists only for the internal purposes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[Browsable(false)]
		public virtual DiagramSessionPools ObjectPool
		{
			get
			{
				// Once a pool has been obtained from application state, it is kept for the life of
				// this instance, whatever is assigned later.
				if (_objectPool2 != null)
					return _objectPool2;

				HttpApplicationState appState = _page == null ? null : _page.Application;
				// Without application state, each instance gets its own pool, created on first
				// read.
				if (appState == null)
				{
					if (_objectPool == null)
						_objectPool = new DiagramSessionPools();
					return _objectPool;
				}

				// The lock makes lookup and store one step, so instances of the same page type
				// share one pool.
				appState.Lock();
				try
				{
					_objectPool2 = appState[PageContainerSessionCacheKey] as DiagramSessionPools;
					if (_objectPool2 != null)
						return _objectPool2;

					_objectPool2 = new DiagramSessionPools();
					appState[PageContainerSessionCacheKey] = _objectPool2;
				}
				finally
				{
					appState.UnLock();
				}
				return _objectPool2;
			}

			set
			{
				// Only the per-instance pool is replaced; a pool already taken from application
				// state keeps being returned.
				_objectPool = value;
			}
		}


		/// <summary>
		/// Property exists only for the internal purposes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[Browsable(false)]
		public IC1DataCache Cache
		{
			get
			{
				return _cache;
			}
			set
			{
				_cache = value;
			}
		}

		/// <summary>
		/// Property exists only for the internal purposes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[Browsable(false)]
		public IC1DataChangesCache ChangesCache
		{
			get
			{
				return _changesCache;
			}
			set
			{
				_changesCache = value;
			}
		}

		/// <summary>
		/// Property exists only for the internal purposes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[Browsable(false)]
		public object SessionCache
		{
			get
			{
				return _sessionCache;
			}
			set
			{
				_sessionCache = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="SessionCacheProperties"/> object containing default session cache settings.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[LocalizedCategory("Misc")]
		[LocalizedDescription("C1SchemaDef.SessionCacheProperties", "Gets the SessionCacheProperties object containing default session cache settings.")]
		public SessionCacheProperties SessionCacheProperties
		{
			get
			{
				return _sessionCacheProperties;
			}
			set
			{
				_sessionCacheProperties = value;
			}
		}

		internal bool SuppressEvents
		{
			get
			{
				return _suppressEvents;
			}
			set
			{
				_suppressEvents = value;
			}
		}

		/// <summary>
		/// Property exists only for the internal purposes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[Browsable(false)]
		public bool DirtySchemaXml
		{
			get
			{
				return _dirtySchemaXml;
			}
			set
			{
				_dirtySchemaXml = value;
			}
		}

		/// <summary>
		/// Flags affecting generated classes in the data objects assembly (*.DataObjects.dll).
		/// <seealso cref="DataObjectsAssemblyFlags"/>
		/// </summary>
		[LocalizedCategory("Misc")]
		[LocalizedDescription("C1SchemaDef.DataObjectsAssemblyFlags", "Flags affecting generated classes in the data objects assembly (*.DataObjects.dll).")]
		[DefaultValue(DataObjectsAssemblyFlags.None)]
		public DataObjectsAssemblyFlags DataObjectsAssemblyFlags
		{
			get
			{
				return _daaFlags;
			}
			set
			{
				// The new value is kept only when the validator's Compare approves; otherwise the
				// old value stays.
				if (_validator.Compare(_daaFlags, value))
					_daaFlags = value;
			}
		}

		internal RunsAtEnum RunsAtSetting
		{
			get
			{
				return _runsAt;
			}
			set
			{
				_runsAt = value;
			}
		}

		/// <summary>
		/// Returns a value indicating where the instance of the data library is running.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedDescription("C1SchemaDef.RunsAt", "Returns a value indicating where the instance of the data library is running.")]
		[LocalizedCategory("Misc")]
		public RunsAtEnum RunsAt
		{
			// A page recorded by a GetSchemaFromResources call means WebForms regardless of
			// RunsAtSetting.
			get
			{
				// Test for web
				if (_page != null)
					return RunsAtEnum.WebForms;

				return _runsAt;
			}
		}


		/// <summary>
		/// Property exists only for the internal purposes.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[Browsable(false)]
		public string SerializedDesignTimeOptionsXML
		{
			get
			{
				return _designTimeState.SaveToString(false);
			}
			set
			{
				_designTimeState.LoadFromString(value, false);
			}
		}

		Controls.Util.Design.IValueComparer Controls.Util.Design.IComparerProvider.GetComparer(string parameterContainer)
		{
			return _validator;
		}

		#endregion public properties
	}
}
