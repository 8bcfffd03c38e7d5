using System;
using System.ComponentModel;
using System.Xml.Serialization;
using C1.Util.Localization;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Contains informaion about specific .NET provider.
	/// </summary>
	/// <remarks>
	/// Use this class if you want to access a .NET data provider that
	/// is not directly supported.
	/// </remarks>
    [TypeConverter (typeof(ExpandableObjectConverter))]
	public class CustomProviderInfo
	{
		/// <summary>
		/// Null when built with the parameterless constructor. OwnerSchema is then null until
		/// OwningConnection is set.
		/// </summary>
		private Connection m_connection;
		/// <summary>
		/// The strings start empty rather than null, so the Length checks made when the provider
		/// loads work on an unset instance. The two formats start at the same values as their
		/// DefaultValue attributes.
		/// </summary>
		private string m_libName = "";
		private string m_connTypeName = "";
		private string m_cmdTypeName = "";
		private string m_paramTypeName = "";
		private string m_nativeTypeTypeName = "";
		private string m_daTypeName = "";
		private string m_nativeTypeProp = "";
		private string m_parNameFormat = "?";
		private string m_nameFormat = "Param{0}";

/// <summary>
/// Constructor.
/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CustomProviderInfo()
		{
		}
/// <summary>
/// Constructor.
/// </summary>
/// <param name="connection">
/// <see cref="Connection"/> object the created <see cref="CustomProviderInfo"/> object is associated with.
/// </param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CustomProviderInfo(Connection connection)
		{
			m_connection = connection;
		}
		#region internal members
		/// <summary>
		/// The schema passed to SchemaManager.NotifyDirty by every property setter. It is null
		/// while no connection is attached.
		/// </summary>
		internal Schema OwnerSchema
		{
			get
			{
				if (m_connection == null)
					return null;
				else return m_connection.Schema;
			}
		}
		/// <summary>
		/// Set by C1CustomConnection when an info object is assigned to it, so dirty notifications
		/// reach the right schema.
		/// </summary>
		internal Connection OwningConnection
		{
			get { return m_connection; }
			set { m_connection = value; }
		}
		#endregion
		#region public properties
		/// <summary>
		/// Name of the assembly implementing the .NET data provider.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CustomProviderInfo.AssemblyName", "Gets or sets the name of the assembly implementing the .NET data provider.")]
		public string AssemblyName
		{
			get { return m_libName; }
			set
			{
				// Each setter stores the value first and then reports the owning schema as dirty.
				// Values are not validated here. An empty or wrong name surfaces only when the
				// provider is loaded.
				m_libName = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
		/// <summary>
		/// Type name of the IDbConnection implementing class.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CustomProviderInfo.ConnectionTypeName", "Gets or sets the full name of the type implementing the IDbConnection interface.")]
		public string ConnectionTypeName
		{
			get { return m_connTypeName; }
			set
			{
				m_connTypeName = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
		/// <summary>
		/// Type name of the IDbCommand implementing class.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CustomProviderInfo.CommandTypeName", "Gets or sets the full name of the type implementing the IDbCommand interface.")]
		public string CommandTypeName
		{
			get { return m_cmdTypeName; }
			set
			{
				m_cmdTypeName = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
		/// <summary>
		/// Type name of the IDbDataParameter implementing class.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CustomProviderInfo.ParameterTypeName", "Gets or sets the full name of the type implementing the IDbDataParameter interface.")]
		public string ParameterTypeName
		{
			get { return m_paramTypeName; }
			set
			{
				m_paramTypeName = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
		/// <summary>
		/// Full type name of the native database type enumeration.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CustomProviderInfo.NativeTypeTypeName", "Gets or sets the full type name of the native database type enumeration.")]
		public string NativeTypeTypeName
		{
			get { return m_nativeTypeTypeName; }
			set
			{
				m_nativeTypeTypeName = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
		/// <summary>
		/// Type name of the IDbDataAdapter implementing class.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CustomProviderInfo.DataAdapterTypeName", "Gets or sets the full name of the type implementing the IDbDataAdapter interface.")]
		public string DataAdapterTypeName
		{
			get { return m_daTypeName; }
			set
			{
				m_daTypeName = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
		/// <summary>
		/// Name of the property of the parameter class specifying parameter native data type.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CustomProviderInfo.ParameterNativeTypeProperty", "Gets or sets the name of the property of the parameter class specifying parameter native data type.")]
		public string ParameterNativeTypeProperty
		{
			get { return m_nativeTypeProp; }
			set
			{
				m_nativeTypeProp = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
		/// <summary>
		/// Format string used to generate parameter names in SQL statements from parameter number {0}
		/// and name {1}. C# format syntax
		/// is used; for example, for unnamed parameters the format might be "?" and for Oracle 
		/// named parameters it might be ":Param{1}".
		/// </summary>
		[XmlAttribute]
		[DefaultValue("?")]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CustomProviderInfo.SqlParameterNameFormat", "Gets or sets a format string used to generate parameter names in SQL statements from parameter number {0} and name {1}.")]
		public string SqlParameterNameFormat
		{
			get { return m_parNameFormat; }
			set
			{
				m_parNameFormat = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
		/// <summary>
		/// Format string used to generate the value of parameter.ParameterName from parameter number {1} and
		/// name {2}. C# format syntax
		/// is used; for example, for unnamed parameters the format might be "?" and for Oracle 
		/// named parameters it might be ":Param{1}".
		/// </summary>
		[XmlAttribute]
		[DefaultValue("Param{0}")]
		[LocalizedCategory("Data")]
		[LocalizedDescription("CustomProviderInfo.ParameterNameFormat", "Gets or sets a format string used to generate the value of parameter.ParameterName from parameter number {1} and name {2}.")]
		public string ParameterNameFormat
		{
			get { return m_nameFormat; }
			set
			{
				m_nameFormat = value;
				SchemaManager.NotifyDirty(OwnerSchema);
			}
		}
		#endregion
	}
}
