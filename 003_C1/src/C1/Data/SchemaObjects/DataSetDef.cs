using System.Xml.Serialization;
using System.ComponentModel;
using App.Data;
using C1.Util.Localization;

namespace C1.Data.SchemaObjects
{
	#region DataSetDef

	/// <summary>
	/// DataSetDef contains all objects necessary to define the fields and relations 
	/// of a data set as well as cache settings and default field settings.
	/// </summary>
	public class DataSetDef : Diagram
	{
		/// <summary>
		/// Created eagerly so a freshly built or deserialized definition always has cache settings,
		/// even when the XML carries none.
		/// </summary>
		CacheProperties _cacheProperties = new CacheProperties();
		/// <summary>
		/// Created eagerly for the same reason as the cache settings; both flags start false.
		/// </summary>
		FieldDefaults _fieldDefaults = new FieldDefaults();
		string _description = "";

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSetDef"/> class.
		/// </summary>
		/// <param name="schema">schema object the DataSetDef will belong to.</param>
		public DataSetDef(Schema schema) : base(schema)
		{
			// The schema-less constructor used for serialization skips registration, so only this
			// path adds the definition to Schema.DataSetDefs; a null schema leaves it
			// unregistered.
			if (this.Schema != null)
				this.Schema.DataSetDefs.Add(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSetDef"/> class.
		/// </summary>
		public DataSetDef()
		{
		}
		#endregion Constructors
		
		#region Attributes

		/// <summary>
		/// Gets the CacheProperties object containing cache settings.
		/// </summary>
		[LocalizedDescription("DataSetDef.CacheProperties", "Gets the CacheProperties object containing cache settings.")]
		public CacheProperties CacheProperties
		{
			get { return _cacheProperties; }
			// Replacing the whole object does not mark the schema dirty, unlike Description; only
			// edits that go through Description are flagged here.
			set { _cacheProperties = value; }
		}

		/// <summary>
		/// Gets the FieldDefaults object containing default settings used for fields accessed through this data set.
		/// </summary>
		[LocalizedDescription("DataSetDef.FieldDefaults", "Gets the FieldDefaults object containing default settings used for fields accessed through this data set.")]
		public FieldDefaults FieldDefaults
		{
			get { return _fieldDefaults; }
			// Like CacheProperties, assigning a new FieldDefaults object does not notify the
			// schema manager.
			set { _fieldDefaults = value; }
		}

		/// <summary>
		/// Gets or sets a description for the dataset.
		/// </summary>
		[LocalizedDescription("DataSetDef.Description", "Gets or sets a description for the dataset."), LocalizedCategory("Misc")]
		[DefaultValue("")]
		[XmlAttribute]
		public string Description
		{
			get { return _description; }
			set 
			{ 
                // Stored before notifying so that anything reacting to the dirty notice reads the
                // new text.
                _description = value;
                // Schema may be null for a definition built without one; what NotifyDirty does
                // then is decided by SchemaManager.
                SchemaManager.NotifyDirty(Schema);
            }		
		}

		#endregion Attributes
	}
	#endregion DataSetDef

	#region CacheProperties

	/// <summary>
	/// CacheProperties contains settings controling how the fetched data will be cached.
	/// </summary>
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class CacheProperties
	{
		#region Constants

		/// <summary>
		/// Each default constant is also named in its DefaultValue attribute, so changing a
		/// constant changes both the initial value and what the serializer treats as unchanged and
		/// omits.
		/// </summary>
		private const int POOL_SIZE_DEFAULT = 10;
		/// <summary>
		/// Zero is documented as wait indefinitely, so the default pool never times out.
		/// </summary>
		private const int POOL_TIMEOUT_DEFAULT = 0;
		private const CacheModeEnum CACHE_MODE_DEFAULT = CacheModeEnum.InWebForms;
		private const CacheStorageEnum CACHE_STORAGE_DEFAULT = CacheStorageEnum.File;
		private const bool CACHE_COMPRESSED_DEFAULT = false;
		private const string CACHE_STORAGE_PATH_DEFAULT = "";
		/// <summary>
		/// Upper bound on data sets kept in the cache for one definition.
		/// </summary>
		private const int MAX_CACHE_COUNT_DEFAULT = 50;

		/// <summary>
		/// The changes cache has its own storage, compression and path settings, independent of the
		/// data cache, but with matching defaults.
		/// </summary>
		private const CacheStorageEnum CHANGES_CACHE_STORAGE_DEFAULT = CacheStorageEnum.File;
		private const bool CHANGES_CACHE_COMPRESSED_DEFAULT = false;
		private const string CHANGES_CACHE_STORAGE_PATH_DEFAULT = "";

		#endregion Constants

		#region Data Members

		int _poolSize = POOL_SIZE_DEFAULT;
		int _poolTimeout = POOL_TIMEOUT_DEFAULT;

		CacheModeEnum _cacheMode = CACHE_MODE_DEFAULT;
		CacheStorageEnum _cacheStorage = CACHE_STORAGE_DEFAULT;
		bool _cacheCompressed = CACHE_COMPRESSED_DEFAULT;
		string _cacheStoragePath = CACHE_STORAGE_PATH_DEFAULT;
		int _maxCacheCount = MAX_CACHE_COUNT_DEFAULT;

		CacheStorageEnum _changesCacheStorage = CHANGES_CACHE_STORAGE_DEFAULT;
		bool _changesCacheCompressed = CHANGES_CACHE_COMPRESSED_DEFAULT;
		string _changesCacheStoragePath = CHANGES_CACHE_STORAGE_PATH_DEFAULT;

		#endregion Data Members

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CacheProperties"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CacheProperties()
		{
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the maximum number of data set objects that can be
		/// used simultaneously for fetching data by different threads on a server.
		/// </summary>
		[DefaultValue(POOL_SIZE_DEFAULT)]
		[LocalizedDescription("CacheProperties.PoolSize", "Gets or sets the maximum number of data set objects that can be used simultaneously for fetching data by different threads on a server.")]
		[XmlAttribute]
		public int PoolSize 
		{
			get { return _poolSize; }
			// Setters here store the value without range checks and without marking the schema
			// dirty; negative sizes or timeouts are accepted as given.
			set { _poolSize = value; }
		}

		/// <summary>
		/// Gets or sets the number of seconds to wait while all existing data set objects are busy serving
		/// other threads on the server and a new object cannot be created because there the PoolSize limit 
		/// is already reached. PoolTimeout = 0 means wait indefinitely.
		/// </summary>
		[DefaultValue(POOL_TIMEOUT_DEFAULT)]
		[XmlAttribute]
		[LocalizedDescription("CacheProperties.PoolTimeout", "Gets or sets the number of seconds to wait while all existing data set objects are busy serving other threads on the server and a new object cannot be created because there the PoolSize limit is already reached. PoolTimeout = 0 means wait indefinitely.")]
		public int PoolTimeout 
		{
			get { return _poolTimeout; }
			set { _poolTimeout = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating under what conditions caching is enabled.
		/// </summary>
		[DefaultValue(CACHE_MODE_DEFAULT)]
		[XmlAttribute]
		[LocalizedDescription("CacheProperties.CacheMode", "Gets or sets a value indicating under what conditions caching is enabled.")]
		public CacheModeEnum CacheMode
		{
			get { return _cacheMode; }
			set { _cacheMode = value; }
		}

		/// <summary>
		/// Gets or sets the storage medium used to cache data.
		/// </summary>
		[DefaultValue(CACHE_STORAGE_DEFAULT)]
		[XmlAttribute]
		[LocalizedDescription("CacheProperties.CacheStorage", "Gets or sets the storage medium used to cache data.")]
		public CacheStorageEnum CacheStorage
		{
			get { return _cacheStorage; }
			set { _cacheStorage = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the data in cache should be compressed.
		/// </summary>
		[DefaultValue(CACHE_COMPRESSED_DEFAULT)]
		[XmlAttribute]
		[LocalizedDescription("SessionCacheProperties.CacheCompressed", "Gets or sets a value indicating whether the data in cache should be compressed.")]
		public bool CacheCompressed
		{
			get { return _cacheCompressed; }
			set { _cacheCompressed = value; }
		}

		/// <summary>
		/// Gets or sets the path for storing cache data files, if CacheStorage = File.
		/// </summary>
		[DefaultValue(CACHE_STORAGE_PATH_DEFAULT)]
		[XmlAttribute]
		[LocalizedDescription("CacheProperties.CacheStoragePath", "Gets or sets the path for storing cache data files, if CacheStorage = File.")]
		public string CacheStoragePath
		{
			get { return _cacheStoragePath; }
			// Only meaningful when CacheStorage is File; an empty string is kept as is.
			set { _cacheStoragePath = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of data sets that can be stored in the cache for this DataSetDef.
		/// </summary>
		[DefaultValue(MAX_CACHE_COUNT_DEFAULT)]
		[XmlAttribute]
		[LocalizedDescription("CacheProperties.MaxCount", "Gets or sets the maximum number of data sets that can be stored in the cache for this DataSetDef.")]
		public int MaxCount
		{
			get { return _maxCacheCount; }
			set { _maxCacheCount = value; }
		}

		///<summary>
		/// Gets or sets the storage medium used to cache changes made by the user.
		///</summary>
		[DefaultValue(CHANGES_CACHE_STORAGE_DEFAULT)]
		[XmlAttribute]
		[LocalizedDescription("CacheProperties.ChangesCacheStorage", "Gets or sets the storage medium used to cache changes made by the user.")]
		public CacheStorageEnum ChangesCacheStorage
		{
			get { return _changesCacheStorage; }
			set { _changesCacheStorage = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the cached changes should be compressed.
		/// </summary>
		[DefaultValue(CHANGES_CACHE_COMPRESSED_DEFAULT)]
		[XmlAttribute]
		[LocalizedDescription("SessionCacheProperties.ChangesCacheCompressed", "Gets or sets a value indicating whether the cached changes should be compressed.")]
		public bool ChangesCacheCompressed
		{
			get { return _changesCacheCompressed; }
			set { _changesCacheCompressed = value; }
		}

		/// <summary>
		/// Gets or sets the path for storing cached changes, if ChangesCacheMode = File.
		/// </summary>
		[DefaultValue(CHANGES_CACHE_STORAGE_PATH_DEFAULT)]
		[XmlAttribute]
		[LocalizedDescription("CacheProperties.ChangesCacheStoragePath", "Gets or sets the path for storing cached changes, if ChangesCacheMode = File.")]
		public string ChangesCacheStoragePath
		{
			get { return _changesCacheStoragePath; }
			set { _changesCacheStoragePath = value; }
		}
		#endregion Properties
	}
	#endregion CacheProperties

	#region FieldDefaults

	/// <summary>
	/// FieldDefaults contains properties to control which changes should be 
	/// accepted back by the server upon each record field change.
	/// </summary>
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class FieldDefaults
	{
		#region Data Members
		
		/// <summary>
		/// Both flags default to false, matching their DefaultValue attributes, so neither
		/// conversion happens unless enabled.
		/// </summary>
		bool _convertNullToEmpty;
		bool _convertEmptyToNull;

		#endregion Data Members

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="FieldDefaults"/> class.
		/// </summary>
		public FieldDefaults()
		{
		}
		#endregion Constructors

		#region Attributes

		/// <summary>
		/// Gets or sets a value indicating whether DbNull values of string fields are returned as empty strings.
		/// </summary>
		[DefaultValue(false)]
		[LocalizedDescription("FieldDefaults.ConvertNullToEmpty", "Gets or sets a value indicating whether DbNull values of string fields are returned as empty strings.")]
		[XmlAttribute]
		public bool ConvertNullToEmpty 
		{
			get { return _convertNullToEmpty; }
			set { _convertNullToEmpty = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether empty strings are stored 
		/// as DbNull values for string fields.
		/// </summary>
		[DefaultValue(false)]
		[LocalizedDescription("FieldDefaults.ConvertEmptyToNull", "Gets or sets a value indicating whether empty strings are stored as DbNull values for string fields.")]
		[XmlAttribute]
		public bool ConvertEmptyToNull 
		{
			get { return _convertEmptyToNull; }
			set { _convertEmptyToNull = value; }
		}
		#endregion Attributes
	}
	#endregion FieldDefaults
}
