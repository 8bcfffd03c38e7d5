using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.ComponentModel;
using C1.Util.Localization;
using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// A generic .NET data provider connection object.
	/// </summary>
	public class C1CustomConnection : Connection
	{
		/// <summary>
		/// Created in both constructors, so it is null only if the property is explicitly set to
		/// null.
		/// </summary>
		private CustomProviderInfo m_customInfo;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="schema">Schema the object belongs to.</param>
		public C1CustomConnection(Schema schema) : base (schema)
		{
			m_customInfo = new CustomProviderInfo(this);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public C1CustomConnection()
		{
			m_customInfo = new CustomProviderInfo(this);
		}

		/// <summary>
		/// Loads the assembly and the types named in CustomProviderInfo, once. m_connectionCtor is
		/// assigned only after all checks pass, so a failure leaves it null and the next call
		/// retries. With no CustomProviderInfo this returns without loading anything, and the
		/// constructors stay null.
		/// </summary>
		private void CheckLoad()
		{
			if (m_connectionCtor != null)
				return;
			
			CustomProviderInfo info = this.CustomProviderInfo;
			if (info == null)
				return;

			if (info.AssemblyName.Length == 0)
				throw new DbAccessException (DataObjectsResources.ProviderAssemblyNameMissingMessage);
			Assembly asm = Assembly.LoadWithPartialName(info.AssemblyName);
			if (asm == null)
				throw new DbAccessException(DataObjectsResources.ProviderDllNotFoundMessage + info.AssemblyName);

			m_crntConnType = asm.GetType(info.ConnectionTypeName, false);
			Type parType = asm.GetType(info.ParameterTypeName, false);
			// When no enum name is given, DbType serves as the native type enum.
			if (info.NativeTypeTypeName == null || info.NativeTypeTypeName.Length == 0)
				m_nativeType = typeof(DbType);
			else
			{
				m_nativeType = asm.GetType(info.NativeTypeTypeName, false);
				// The fallback lets the enum come from outside the provider assembly when an
				// assembly-qualified name is given.
				if (m_nativeType == null)
					m_nativeType = Type.GetType(info.NativeTypeTypeName, false);
			}
			if (info.DataAdapterTypeName != null && info.DataAdapterTypeName.Length > 0)
				m_dataAdapterType = asm.GetType(info.DataAdapterTypeName, false);
			m_commandType = asm.GetType(info.CommandTypeName, false);
			
			// The connection, command and parameter types are required. The adapter type may stay
			// null.
			if (m_crntConnType == null)
				throw new DbAccessException(DataObjectsResources.ConnectionTypeNotFoundMessage + info.ConnectionTypeName);
			if (m_commandType == null)
				throw new DbAccessException(DataObjectsResources.CommandTypeNotFoundMessage + info.CommandTypeName);
			if (parType == null)
				throw new DbAccessException(DataObjectsResources.ParameterTypeNotFoundMessage + info.ParameterTypeName);

			m_connectionCtor = m_crntConnType.GetConstructor(Type.EmptyTypes);
			m_paramCtor = parType.GetConstructor(Type.EmptyTypes);
			// This is null when the parameter class has no property of that name, and
			// SetNativeDBType then falls back to DbType.
			m_nativeTypeProperty = parType.GetProperty(info.ParameterNativeTypeProperty);
		}

		#region C1CustomConnection members
		/// <summary>
		/// Gets the CustomProviderInfo object containing information necessary
		/// to access a generic .NET data provider.
		/// </summary>
		[LocalizedDescription("C1CustomConnection.CustomProviderInfo", "Gets the CustomProviderInfo object containing information necessary to access a generic .NET data provider.")]
		[LocalizedCategory("Data")]		
		public CustomProviderInfo CustomProviderInfo
		{
			get { return m_customInfo; }
			// Re-links the assigned info to this connection so its setters mark this connection's
			// schema dirty.
			set { m_customInfo = value; if (m_customInfo != null) m_customInfo.OwningConnection = this; }
		}
		#endregion

		#region Connection overrides

		/// <summary>
		/// Get the type of the connection object.
		/// </summary>
		public override ConnectionTypeEnum ConnectionType
		{
			get { return ConnectionTypeEnum.Custom; }
		}

		/// <summary>
		/// Creates a new IDbConnection object.
		/// </summary>
		/// <returns>The new IDbConnection.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IDbConnection CreateDBConnection()
		{
			CheckLoad();
			object o = m_connectionCtor.Invoke(null);
			IDbConnection conn = o as IDbConnection; 
			if (conn == null)
				throw new InvalidCastException(DataObjectsResources.ConnectionCreateErrorMessage);
			return conn;
		}

		/// <summary>
		/// Gets the internal new connection object opened.
		/// Used only at schema loading - to get the data source description.
		/// </summary>
		/// <returns>The new opened connection object.</returns>
		protected internal override IDbConnection InternalOpen()
		{
			CheckLoad();
			object o = m_connectionCtor.Invoke(null);
			IDbConnection conn = o as IDbConnection; 
			if (conn == null)
				throw new InvalidCastException(DataObjectsResources.ConnectionCreateErrorMessage);
			return conn;
		}

		/// <summary>
		/// Gets the type name of this connection.
		/// </summary>
 		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string ConnectionTypeName
		{
			get { return DataObjectsResources.CustomProviderName; }
		}

		/// <summary>
		/// Gets the type of the data adapter component for this connection.
		/// </summary>
 		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type DataAdapterType
		{
			get 
			{ 
				CheckLoad();
				return m_dataAdapterType; 
			}
		}

		/// <summary>
		/// Gets the type of the command component for this connection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type CommandCompType
		{
			get 
			{ 
				CheckLoad();
				return m_commandType; 
			}
		}
		
		/// <summary>
		/// Gets the type of this connection object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type ConnectionCompType
		{
			get 
			{ 
				CheckLoad();
				return m_crntConnType; 
			}
		}
		/// <summary>
		/// Gets the type of the native database enumeration for this connection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override Type NativeDBTypeEnum
		{
			get 
			{
				CheckLoad();
				return m_nativeType; 
			}
		}
	
		/// <summary>
		/// Sets the native type of the data parameter.
		/// </summary>
		/// <param name="param">Data parameter.</param>
		/// <param name="nativeDBType">Native database type.</param>
		/// <param name="type">Standard data type.</param>
  		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void SetNativeDBType(IDbDataParameter param, int nativeDBType, Type type)
		{
			CheckLoad();
			object dt = null;
			if (Enum.IsDefined(m_nativeType, nativeDBType))
				dt = Enum.ToObject(m_nativeType, nativeDBType);
			// Falls back to DbType when the value is not an enum member or no native-type property
			// was found.
			if (dt == null || m_nativeTypeProperty == null)
			{
				DbType dbType = FieldTypes.StdTypeToDBType(type);
				if (dbType != DbType.Object)
					param.DbType = dbType;
			}
			else
				m_nativeTypeProperty.SetValue(param, dt, null);
		}

		/// <summary>
		/// Gets the integer value of native database type specified by its internal type name.
		/// </summary>
		/// <param name="internalTypeName">Internal name of the native database type.</param>
		/// <returns>Integer value of native database type.</returns>
		/// <remarks>Always returns -1 since there is no such functionality.</remarks>
 		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int GetNativeDBTypeFromInternalType(string internalTypeName)
		{
			return -1;
		}

		/// <summary>
		/// Creates a new IDbDataParameter object.
		/// </summary>
		/// <returns>The new IDbDataParameter.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IDbDataParameter CreateParameter()
		{
			CheckLoad();
			
			object o = m_paramCtor.Invoke(null);
			return o as IDbDataParameter; 
		}
		#region SqlInfo, param names

		protected override void InitSqlInfo() 
		{
		}

		/// <summary>
		/// Gets the name of a data parameter to use in SQL statement.
		/// </summary>
		/// <param name="paramNum">Zero-based number.</param>
		/// <param name="paramName">Raw name.</param>
		/// <returns>Parameter name.</returns>
		protected internal override string GetSqlParamName(int paramNum, string paramName)
		{
			// {0} is the parameter number as an invariant string and {1} is the raw name. For
			// example, ":{1}" with "ID" gives ":ID", and the default "?" gives "?" for every
			// parameter. An empty format defers to the base class.
			string format = CustomProviderInfo.SqlParameterNameFormat;
			if (format.Length > 0)
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, format, paramNum.ToString(System.Globalization.CultureInfo.InvariantCulture), paramName);
			return base.GetSqlParamName (paramNum, paramName);
		}
		/// <summary>
		/// Gets the full name of a data parameter.
		/// Full name of a parameter is a parameter name
		/// object used to identify the parameter in the collection.
		/// </summary>
		/// <param name="paramNum">Zero-based number.</param>
		/// <param name="paramName">Raw name.</param>
		/// <returns>Parameter name.</returns>
		protected internal override string GetFullParamName(int paramNum, string paramName)
		{
			// Uses the same arguments, {0} for the number and {1} for the name. The default
			// "Param{0}" with number 2 gives "Param2". An empty format defers to the base class.
			string format = CustomProviderInfo.ParameterNameFormat;
			if (format.Length > 0)
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, format, paramNum.ToString(System.Globalization.CultureInfo.InvariantCulture), paramName);
			return base.GetFullParamName (paramNum, paramName);
		}
		#endregion

		private ConstructorInfo		m_connectionCtor;
		private ConstructorInfo		m_paramCtor;

		private PropertyInfo		m_nativeTypeProperty;
		private Type				m_nativeType;
		private Type				m_dataAdapterType;
		private Type				m_commandType;
		private Type				m_crntConnType;
		#endregion
	}
}
