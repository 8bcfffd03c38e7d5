using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;
using Thread = System.Threading.Thread;

namespace App.Data
{
	/// <summary>
	/// The BdpServices class is used to provide common functions for the other classes
	/// in the BDP.Net system.  BdpServices locates and loads the BDP provider DLLs at
	/// runtime.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never),
	Browsable(false)]
	public class BdpServices
	{
		/// <summary>
		/// Both roots use the empty string to mean "not found"; checks compare against "" rather
		/// than null, so neither field should ever be set to null.
		/// </summary>
		private static string clientRoot = "";
		private static string serverRoot = "";
		private static Assembly providerAssembly;
		private static Assembly commonAssembly;
		private static ConstructorInfo connectionConstructor;
		private static ConstructorInfo parameterConstructor;
		private static Type connectionType;
		private static Type commandType;
		private static Type dataAdapterType;
		private static Type bdpTypeType;
		private static PropertyInfo bdpTypeProperty;
		private static Type parameterType;
		private static Type connectionStringType;
		private static Type[] connectionStringTypes;
		private static string[] providerNames;
		/// <summary>
		/// Lazily filled by GetConnections from the connections file and then reused; the Add and
		/// Remove methods assume it is already loaded and holds an IList.
		/// </summary>
		private static object connections;

		public enum BdpParamType
		{
			/// <summary>
			/// unknown
			/// </summary>
			ParamUNKNOWN = 0,
			/// <summary>
			/// in
			/// </summary>
			ParamIN = 1,
			/// <summary>
			/// out
			/// </summary>
			ParamOUT = 2, 
			/// <summary>
			/// in/out
			/// </summary>
			ParamINOUT = 3, 
			/// <summary>
			/// return value
			/// </summary>
			ParamRET = 4
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		public BdpServices()
		{
		}

		/// <summary>
		/// Finds the product's root directory from the registry, trying version 3.0, then 2.0, then
		/// 1.0, and keeps the first key found. Runs only while serverRoot is still empty, so a
		/// failed lookup is retried on the next call.
		/// </summary>
		internal static void ResolveRootDirectory()
		{
			Init();
			if(serverRoot == "")
			{
				string path = "";
				RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(DataObjectsResources.BorlandBdsRegistryPath + "3.0", false);
				if(registryKey == null)
					registryKey = Registry.LocalMachine.OpenSubKey(DataObjectsResources.BorlandBdsRegistryPath + "2.0", false);
				if(registryKey == null)
					registryKey = Registry.LocalMachine.OpenSubKey(DataObjectsResources.BorlandBdsRegistryPath + "1.0", false);
				if(registryKey != null)
				{
					object o1 = registryKey.GetValue("RootDir");
					if((o1 != null) && (o1 is string))
					{
						path = (string)o1;
						if(path.Length != 0)
						{
							// Strips one trailing backslash so callers can append "\\Bin\\"
							// without doubling the separator, e.g. "C:\\BDS\\" becomes "C:\\BDS".
							if(path[path.Length-1] == '\\')
							{
								path = path.Substring(0, path.Length-1);
							}
						}
					}
				}
				serverRoot = path;
			}
		}

		/// <summary>
		/// This function initializes the BDP assemblies to support a single provider.
		/// Applications that want to use specific providers still need to initialize
		/// BdpServices.
		/// </summary>
		public static void Init()
		{
			// Being initialized means only that the provider assembly is loaded. If a later step
			// throws, the next call starts over but keeps any assemblies already found.
			if(Initialized)
				return;
			string providerRoot = "";
			RegistryKey bdsKey = Registry.LocalMachine.OpenSubKey(DataObjectsResources.BorlandRegistryKeyPath, false);
			if(bdsKey != null)
			{
				// Reads the key's default (unnamed) value. A non-string or missing value leaves
				// providerRoot empty, and the later LoadFrom then looks for a path starting with a
				// backslash.
				object o = bdsKey.GetValue(null);
				if(o != null && o is string)
				{
					providerRoot = (string) o;
					if(providerRoot.Length != 0)
					{
						if(providerRoot[providerRoot.Length-1] == '\\')
						{
							providerRoot = providerRoot.Substring(0, providerRoot.Length-1);
						}
					}
				}
			}
			else
			{
				// Used only when the registry key is missing. Probes the shared assemblies folder
				// for versions 3.0, 2.0 and 1.0 in that order, and stops at the first folder that
				// actually contains the provider assembly.
				string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
				String commonPath = Path.Combine(programFilesPath, "Common Files\\Borland Shared\\BDS\\Shared Assemblies");
				string path = Path.Combine(commonPath, "3.0");
				string assemblyPath = Path.Combine(path, DataObjectsResources.BorlandDataProviderAssembly);
				FileInfo finfo = new FileInfo(assemblyPath);
				if(finfo.Exists)
					providerRoot = path;
				else
				{
					path = Path.Combine(commonPath, "2.0");
					assemblyPath = Path.Combine(path, DataObjectsResources.BorlandDataProviderAssembly);
					finfo = new FileInfo(assemblyPath);
					if(finfo.Exists)
						providerRoot = path;
					else
					{
						path = Path.Combine(commonPath, "1.0");
						assemblyPath = Path.Combine(path, DataObjectsResources.BorlandDataProviderAssembly);
						finfo = new FileInfo(assemblyPath);
						if(finfo.Exists)
							providerRoot = path;
					}
				}
			}
			clientRoot = providerRoot;
			// Assemblies already loaded in the domain are preferred over loading from disk. This
			// avoids loading a second copy whose types would not match the ones already in use.
			Assembly[] assemblies = Thread.GetDomain().GetAssemblies();
			for(int i = 0; i < assemblies.Length; i++)
			{
				if(string.Compare(assemblies[i].GetName().Name , DataObjectsResources.BorlandDataProviderNamespace, true, System.Globalization.CultureInfo.InvariantCulture)==0)
					providerAssembly = assemblies[i];
				if(string.Compare(assemblies[i].GetName().Name, DataObjectsResources.BorlandDataCommonNamespace, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					commonAssembly = assemblies[i];
			}
			//if assemblies are not loaded, load assemblies and add them to domain
			if(providerAssembly == null)
			{
				// Load failures are swallowed here so that the single null check below reports
				// them as a missing provider.
				try
				{
					providerAssembly = Assembly.LoadFrom(clientRoot + "\\" + DataObjectsResources.BorlandDataProviderAssembly);
				}
				catch
				{
				}
			}
			if(providerAssembly == null)
				throw new DbAccessException(DataObjectsResources.BorlandProviderMissingMessage);
			AssemblyName[] rasmNames = providerAssembly.GetReferencedAssemblies();
			// Loads the common assembly by the exact name the provider references, so both
			// assemblies agree on versions. The path-based load below is only the fallback.
			if(commonAssembly == null)
			{
				for(int i = 0; i < rasmNames.Length; i++)
				{
					if(string.Compare(rasmNames[i].Name, DataObjectsResources.BorlandDataCommonNamespace, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					{	
						commonAssembly = Assembly.Load(rasmNames[i]);
						break;
					}
				}
			}
			if(commonAssembly == null)
			{
				try
				{
					commonAssembly = Assembly.LoadFrom(clientRoot + "\\" + DataObjectsResources.BorlandDataCommonAssembly);
				}
				catch
				{
				}
			}
			if(commonAssembly == null)
				throw new DbAccessException(DataObjectsResources.BorlandProviderMissingMessage);
				
			connectionType = providerAssembly.GetType("Borland.Data.Provider.BdpConnection", false);
			commandType = providerAssembly.GetType("Borland.Data.Provider.BdpCommand", false);
			bdpTypeType = commonAssembly.GetType("Borland.Data.Common.BdpType", false);
			dataAdapterType = providerAssembly.GetType("Borland.Data.Provider.BdpDataAdapter", false);
			parameterType = commonAssembly.GetType("Borland.Data.Common.BdpParameter", false);
			// Only these three types are required. The data adapter and parameter types may still
			// be null, and a null parameterType makes the next lines throw NullReferenceException.
			if(connectionType == null || commandType == null || bdpTypeType == null)
				throw new DbAccessException(DataObjectsResources.BorlandProviderMissingMessage);
			connectionConstructor = connectionType.GetConstructor(Type.EmptyTypes);
			parameterConstructor = parameterType.GetConstructor(Type.EmptyTypes);
			//get some property which is used in runtime
			Type paramType = commonAssembly.GetType("Borland.Data.Common.BdpParameter", false);
			bdpTypeProperty = paramType.GetProperty("BdpType");

			connectionStringType = commonAssembly.GetType("Borland.Data.Common.BdpConnectionString");
		}

		/// <summary>
		/// Returns a new connection string object for the specified connection string.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object CreateConnectionString(string connString)
		{
			// Returns null before Init has run or when the type was not found. The name argument
			// is a fixed placeholder and does not identify the string.
			if(connectionStringType != null)
				return Activator.CreateInstance(connectionStringType, new object[] { "dummyName", connString} );
			else
				return null;
		}

		/// <summary>
		/// Create a Connection String
		/// </summary>
		/// <param name="name">Name of connection string in list</param>
		/// <param name="providerName">Type of connnection string to create</param>
		/// <param name="addToCollection">Add connnection string to global list</param>
		/// <returns>The new connection string</returns>
		public static object NewConnectionString(string name, string providerName, bool addToCollection)
		{
			Type csType = null;
			// Assumes providerNames and connectionStringTypes were filled by LoadProviders and are
			// parallel arrays; before that providerNames is null and this loop throws. An unknown
			// provider name falls back to the base connection string type.
			for(int i = 0; i < providerNames.Length; i++)
			{
				if(providerNames[i] == providerName)
				{
					csType = connectionStringTypes[i];
					break;
				}
			}
			if(csType == null)
				csType = connectionStringType;
			object co = Activator.CreateInstance(csType);
			SetConnStrProperty(co, "Name", name);
			// Adding to the collection requires GetConnections to have loaded it first, otherwise
			// the IList is null.
			if(addToCollection)
			{
				IList l = connections as IList;
				l.Add(co);
			}
			return co;
		}

		/// <summary>
		/// Creates a new ConnectString for use with DesignSupport.  addToCollection indicates whether to add it to the current list of connection strings.
		/// </summary>
		public static object NewConnectionString(string cs, bool addToCollection)
		{
			object co = Activator.CreateInstance(connectionStringType);
			SetConnStrProperty(co, "Name", "Custom");
			SetConnStrProperty(co, "ConnectionString", cs);
			if(addToCollection)
			{
				IList l = connections as IList;
				l.Add(co);
			}
			return co;
		}

		/// <summary>
		/// Removes a connection string
		/// </summary>
		/// <param name="csObj"></param>
		public static void RemoveConnectionString(object csObj)
		{
			IList l = connections as IList;
			l.Remove(csObj);
		}

		/// <summary>
		/// Gets a string value from a property of a connectionstring.
		/// </summary>
		public static string GetConnStrProperty(object connStringObj, string propName)
		{
			// Reflects on the base connection string type, so propName must be declared there, or
			// on a base class, even when the object is a provider-specific subclass.
			PropertyInfo p = connectionStringType.GetProperty(propName);
			return (string)p.GetValue(connStringObj, null);
		}

		/// <summary>
		/// Sets a value on a property of a connection string.
		/// </summary>
		public static void SetConnStrProperty(object connStringObj, string propName, object value)
		{
			PropertyInfo p = connectionStringType.GetProperty(propName);
			p.SetValue(connStringObj, value, null);
		}

		/// <summary>
		/// Reads the data sources XML, one child element per provider with "name" and
		/// "connectionStringType" attributes, and resolves each type by name, ignoring case. The
		/// first bad entry stops the loop but the arrays keep their full length, so the remaining
		/// slots stay null.
		/// </summary>
		private static string[] LoadProviders(out Type[] types)
		{
			BdpServices.ResolveRootDirectory();
			string path = "";
			if(serverRoot != "")
				path = serverRoot + "\\Bin\\";
			path = path + DataObjectsResources.BdpDataSourcesFileName;
			XmlDocument regDocument = new XmlDocument();
			// A null resolver keeps the document from fetching external DTDs or entities.
			regDocument.XmlResolver = null;
			string[] names = new string[0];
			Type[] types2 = new Type[0];
			if(File.Exists(path)) 
			{
				regDocument.Load(path);
				names = new string[regDocument.DocumentElement.ChildNodes.Count];
				types2 = new Type[names.Length];
				IEnumerator e = regDocument.DocumentElement.ChildNodes.GetEnumerator();
				int count = 0;
				try
				{
					while(e.MoveNext())
					{
						XmlNode node = (XmlNode) e.Current;
						names[count] = node.Attributes["name"].Value;
						types2[count] = Type.GetType(node.Attributes["connectionStringType"].Value, true, true);
						count = count + 1;
					}
				}
				catch
				{
				}
			}
			types = types2;
			return names;
		}

		/// <summary>
		/// Fetches the connections for the specific provider.
		/// </summary>
		/// <param name="providerName">Name of provider whose connections are sought.</param>
		/// <returns></returns>
		public static Hashtable GetConnections(string providerName)
		{
			BdpServices.ResolveRootDirectory();
			Hashtable result = new Hashtable();
			// The file is deserialized only once per process. Later calls filter the cached
			// collection, so changes made to the file on disk afterwards are not seen until
			// restart.
			if(connections == null)
			{
				string path = serverRoot;
				if(path != "")
					path += "\\Bin\\";
				path += DataObjectsResources.BdpConnectionsFileName;
				Type ictype = ProviderAssembly.GetType("Borland.Data.Design.BdpConnectionStringCollection", false);
				providerNames = LoadProviders(out connectionStringTypes);
				// The provider-specific connection string types are passed as extra types so the
				// serializer can read subclasses of the collection's items.
				XmlSerializer serializer = new XmlSerializer(ictype, connectionStringTypes);
				using(TextReader reader = new StreamReader(path))
				{
					connections = serializer.Deserialize(reader);
				}
			}
			IList l = connections as IList;
			for(int i = 0; i < l.Count; i++)
			{
				object co = l[i];
				Type cotype = co.GetType();
				PropertyInfo pProv = cotype.GetProperty("Provider");
				PropertyInfo pName = cotype.GetProperty("Name");
				string s1 = (string)pProv.GetValue(co, null);
				string s2 = (string)pName.GetValue(co, null);
				// A null or empty providerName returns every connection. Hashtable.Add throws if
				// two entries share the same Name.
				if(providerName == "" || providerName == null || s1 == providerName)
					result.Add(s2, co);
			}
			return result;
		}

		/// <summary>
		/// Saves the connections to the specified file.  The connection strings are
		/// saved to a file with the form of connstrs.xsd.
		/// </summary>
		/// <param name="fileName">File Name to save to.</param>
		public static void SaveConnections(string fileName)
		{
			Type ictype = ProviderAssembly.GetType("Borland.Data.Design.BdpConnectionStringCollection", false);
			// Reloads the provider list so that any connection string types added since loading
			// can also be serialized.
			providerNames = LoadProviders(out connectionStringTypes);
			XmlSerializer serializer = new XmlSerializer(ictype, connectionStringTypes);
			TextWriter writer = new StreamWriter(fileName);
			serializer.Serialize(writer, connections);
			writer.Close();
		}

		/// <summary>
		/// Saves the connections to the default file.
		/// </summary>
		public static void SaveConnections()
		{
			BdpServices.ResolveRootDirectory();
			string path = serverRoot;
			if(path != "")
				path += "\\Bin\\";
			path += DataObjectsResources.BdpConnectionsFileName;
			BdpServices.SaveConnections(path);
		}

		/// <summary>
		/// Converts an Int16 to a BdpParamType.  
		/// </summary>
		/// <param name="value">The integer value to convert.</param>
		/// <returns>The converted BdpParamType.</returns>
		public static BdpServices.BdpParamType ParamTypeFromInt16(short value)
		{
			// Only values 1 to 3 are mapped; 4 (return value) and every other value come back as
			// ParamUNKNOWN.
			switch(value)
			{
				case 1:
					return BdpServices.BdpParamType.ParamIN;
				case 2:
					return BdpServices.BdpParamType.ParamOUT;
				case 3:
					return BdpServices.BdpParamType.ParamINOUT;
				default: 
					return BdpServices.BdpParamType.ParamUNKNOWN;
			}
		}

		/// <summary>
		/// Returns the Type of BdpConnection.
		/// </summary>
		public static Type BdpConnectionType
		{
			get
			{
				return connectionType;
			}
		}

		/// <summary>
		/// Returns the Type of BdpCommand.
		/// </summary>
		public static Type BdpCommandType
		{
			get
			{
				return commandType;
			}
		}

		/// <summary>
		/// Returns the Type of BdpDataAdapter.
		/// </summary>
		public static Type BdpDataAdapterType
		{
			get
			{
				return dataAdapterType;
			}
		}

		/// <summary>
		/// Returns the Assembly containing the constant types.
		/// </summary>
		public static Assembly CommonAssembly
		{
			get
			{
				return commonAssembly;
			}
		}

		/// <summary>
		/// Returns the Assembly containing the provider types.
		/// </summary>
		public static Assembly ProviderAssembly
		{
			get
			{
				return providerAssembly;
			}
		}

		/// <summary>
		/// Returns the ConstructorInfo for the provider connection.
		/// </summary>
		public static ConstructorInfo ConnectionConstructor
		{
			get
			{
				return connectionConstructor;
			}
		}

		/// <summary>
		/// Returns the ConstructorInfo for the provider parameter.
		/// </summary>
		public static ConstructorInfo DataParameterConstructor
		{
			get
			{
				return parameterConstructor;
			}
		}

		/// <summary>
		/// Returns whether the service is initialized.
		/// </summary>
		public static bool Initialized
		{
			get
			{
				return (providerAssembly != null);
			}
		}

		/// <summary>
		/// Returns the type of the BdpType class.
		/// </summary>
		public static Type BdpTypeType
		{
			get
			{
				return bdpTypeType;
			}
		}

		/// <summary>
		/// Returns the type of the BdpConnectionString. 
		/// </summary>
		public static Type BdpConnectionStringType
		{
			get
			{
				return connectionStringType;
			}
		}

		/// <summary>
		/// Returns the PropertyInfo for the BDP Type Property
		/// </summary>
		public static PropertyInfo Param_BdpType
		{
			get
			{
				return bdpTypeProperty;
			}
		}

		/// <summary>
		/// Returns list of installed provider names.
		/// </summary>
		public static string[] Providers
		{
			get
			{
				// Rereads the data sources file on every get and replaces the arrays
				// NewConnectionString relies on.
				providerNames = LoadProviders(out connectionStringTypes);
				return providerNames; 
			}
		}
	}
}
