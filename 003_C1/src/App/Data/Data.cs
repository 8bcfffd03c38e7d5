using System;
using System.Data;
using System.IO;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Resources;
using System.Windows.Forms;

namespace App.Data
{
	#region DataSet

	#region C1DataSet

	/// <summary>
	/// Delegate for the events of the C1DataSet objects.
	/// </summary>
	public delegate void DataSetEventHandler(object sender, DataSetEventArgs e);
	#endregion

	#endregion

	#region DataSet Enums

	#region CacheModeEnum

	/// <summary>
	/// Specifies the behaviour of the caching of the data in the data source.
	/// </summary>
	public enum CacheModeEnum
	{
		/// <summary>Data is cached in web form deployment.</summary>
		InWebForms,
		/// <summary>Data is not cached.</summary>
		NotCached,
		/// <summary>Data is cached always.</summary>
		Always
	}
	#endregion

	#region CacheStorageEnum

	/// <summary>
	/// Specifies where to store the cached data.
	/// </summary>
	public enum CacheStorageEnum
	{
		/// <summary>Data is stored in a file cache.</summary>
		File,
		/// <summary>Data is stored in memory.</summary>
		Memory
	}
	#endregion

	#region CommandTypeEnum

	/// <summary>
	/// Specifies how to interpret the CommandText property of the command object.
	/// </summary>
	public enum CommandTypeEnum
	{
		/// <summary>T-SQL statements.</summary>
		Text,
		/// <summary>A stored procedure name.</summary>
		StoredProcedure
	}
	#endregion

	#region ExecutionModeEnum

	/// <summary>
	/// Specifies the mode in which the command will be executed.
	/// </summary>
	public enum ExecutionModeEnum
	{
		/// <summary>Execute immediately.</summary>
		Immediate,
		/// <summary>Execute deferred.</summary>
		Deferred
	}
	#endregion

	#region OperationEnum

	/// <summary>
	/// Specifies in which operation the error occured.
	/// </summary>
	/// <remarks>Passed to the error event handler to enable the program to indentify the type of the operation which caused the error.</remarks>
	public enum OperationEnum
	{
		/// <summary>None of the specified operations.</summary>
		None, 
		/// <summary>An insert operation.</summary>
		AddNew,
		/// <summary>A delete operation.</summary>
		Delete,
		/// <summary>A modification operation.</summary>
		Modify,
		/// <summary>An update operation.</summary>
		Update,
		/// <summary>An initialization operation.</summary>
		Initialization,
		/// <summary>A fill operation.</summary>
		Fill
	}
	#endregion

	#region DataSetEventStatusEnum

	/// <summary>
	/// Specifies whether to continue the event handling or not.
	/// </summary>
	public enum DataSetEventStatusEnum
	{
		/// <summary>Continue event handling.</summary>
		Continue,
		/// <summary>Skip the event handling.</summary>
		Skip,
		/// <summary>Errors occured while processing. Skip the event handling.</summary>
		ErrorsOccured
	}
	#endregion

	#region ListChangedFlags

	/// <summary>
	/// Specifies flags to select the cases when to notifiy about the ChangeListed events.
	/// </summary>
	/// <remarks> Any possible combinations of the following flags are valid. </remarks>
	[Flags(), TypeConverter(typeof(C1.Data.Design.ListChangedFlagsTypeConverter))]
	public enum ListChangedFlags
	{
		/// <summary>No notifications.</summary>
		None = 0x00,
		/// <summary>Notifications but for the row currently in edit. </summary>
		SuppressInEditMode = 0x01,
		/// <summary>Notification of EndEdit even if it does not change any value of the row.</summary>
		NotifyEndEdit = 0x02,
		/// <summary>Ignore signaling ListChangeType.ItemAdded event twice when the 
		/// row created via AddNew in a master-detail grid.</summary>
		NotifyAddNewTwice = 0x04,
		/// <summary>= ListChangedFlags.SuppressInEditMode | ListChangedFlags.NotifyEndEdit | ListChangedFlags.NotifyAddNewTwice.</summary>
		AdoNet = 0x07
	}
	#endregion

	#region DataObjectsAssemblyFlags

	/// <summary>
	/// Specifies flags to control the generation of the DataObjectsAssembly.
	/// </summary>
	/// <remarks> Any possible combinations of the following flags are valid. </remarks>
	[Flags, TypeConverter(typeof(C1.Data.Design.DataObjectsAssemblyFlagsTypeConverter))]
	public enum DataObjectsAssemblyFlags
	{
		/// <summary>None of the following options shall be enforced.</summary>
		None = 0x00,
		/// <summary>Pass the DataSetNamespace property to the constructor of the typed DataSet.</summary>
		DataSetNamespaces = 0x01,
		/// <summary>Generate .NET fields of type System.String containing the name of container classes and their properties (usefull for SqlCommand property settings, for example).</summary>
		StaticNameFields = 0x02,
		/// <summary>= DataObjectsAssemblyFlags.DataSetNamespaces | DataObjectsAssemblyFlags.StaticNameFields.</summary>
		All = 0x03
	}

	#endregion

	#endregion


}
