using System;
using System.ComponentModel;
using System.Reflection;
using C1.Util.Localization;
using C1.Data.Design;

namespace App.Data
{
	#region SessionCacheProperties

	/// <summary>
	/// Represented by a Properties folder node in the Properties window to encapsulate session 
	/// and data adapter cache settings of the C1SchemaDef component at the design time. 
	/// Exists only for an internal propose.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableConverter))]
	public class SessionCacheProperties
	{
		#region fields

		private const CacheStorageEnum defaultStorage = CacheStorageEnum.Memory;
		private const bool defaultCompression = false;
		private const string defaultPath = "";

		/// <summary>
		/// Receives change notifications. It is held as object and reached by reflection, so any
		/// type with a public parameterless OnPropertyChange method works.
		/// </summary>
		private object listener = null;
		private CacheStorageEnum _defaultStorage = CacheStorageEnum.Memory; 
		private bool _compressed = false;
		private string _storagePath = "";
		
		#endregion

		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SessionCacheProperties"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public SessionCacheProperties()
		{
		}
		
		#endregion

		#region internal

		/// <summary>
		/// Called by every setter, even when the value is unchanged. With no listener, or a
		/// listener without the method, no notification is sent.
		/// </summary>
		private void OnPropertyChange()
		{
			if (Listener != null)
			{
				// GetMethod by name alone finds public methods only, and throws
				// AmbiguousMatchException when the listener has overloads of that name. Invoking
				// with no arguments needs a parameterless method.
				MethodInfo meInfo = Listener.GetType().GetMethod("OnPropertyChange");
				if (meInfo != null)
				{
					meInfo.Invoke(Listener, new object[0]);
				}
			}
		}

		#endregion

		#region public properties

		/// <summary>
		/// Represents the cache storage type used by default in session cache methods.
		/// </summary>
		[DefaultValue(CacheStorageEnum.Memory)]
		[LocalizedDescription("SessionCacheProperties.DefaultStorage", "Gets or sets the cache storage used by default in session cache methods.")]
		public CacheStorageEnum DefaultStorage
		{
			get
			{
				return _defaultStorage;
			}
			set
			{
				_defaultStorage = value;
				OnPropertyChange();
			}
		}

		/// <summary>
		/// Indicates whether the data in cache is held in compressed (true) or decompressed (false) form.
		/// </summary>
		[LocalizedDescription("SessionCacheProperties.Compressed", "Gets or sets a value indicating whether the data in cache should be compressed.")]
		[DefaultValue(false)]
		public bool Compressed
		{
			get
			{
				return _compressed;
			}
			set
			{
				_compressed = value;
				OnPropertyChange();
			}
		}

		/// <summary>
		/// Represents a property that sets or retrieves the path to cache temporary files.
		/// </summary>
		[DefaultValue("")]
		[LocalizedDescription("SessionCacheProperties.StoragePath", "Gets or sets the path to cache temporary files.")]
		public string StoragePath
		{
			get
			{
				return _storagePath;
			}
			set
			{
				_storagePath = value;
				OnPropertyChange();
			}
		}

		/// <summary>
		/// Gets or sets the listener.
		/// </summary>
		/// <value>The listener.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable( EditorBrowsableState.Advanced )]
		[Browsable(false)]
		public object Listener
		{
			get
			{
				return listener;
			}
			set
			{
				listener = value;
			}
		}


		#endregion
	}

	#endregion SessionCacheProperties
}
