using System;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace Interop.Msdasc
{
	/// <summary>
	/// COM dispatch interface of an ADO connection; DispId 0 makes ConnectionString its default
	/// property.
	/// </summary>
	[ComImport]
	[Guid("00000550-0000-0010-8000-00AA006D2EA4")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[CoClass(typeof(DataLinksClass))]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IConnection
	{
		string ConnectionString
		{
			[DispId(0)]
			get;
			[DispId(0)]
			set;
		}
	}

	/// <summary>
	/// OLE DB Data Links interface that shows the system dialog for building connection strings.
	/// </summary>
	[ComImport]
	[Guid("2206CCB2-19C1-11D1-89E0-00C04FD7A829")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[CoClass(typeof(DataLinksClass))]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IDataSourceLocator
	{
		/// <summary>
		/// Opens the dialog for a new connection and returns the connection object the dialog
		/// produced.
		/// </summary>
		[DispId(1610743810)]
		object PromptNew();

		/// <summary>
		/// Edits an existing ADO connection in place and returns true when the user confirms.
		/// </summary>
		[DispId(1610743811)]
		bool PromptEdit([MarshalAs(UnmanagedType.IDispatch)] ref object ppAdoConnection);

		/// <summary>
		/// Window handle used as the dialog's owner so the dialog stays modal to the designer.
		/// </summary>
		int HWnd
		{
			[DispId(1610743808)]
			get;
			[DispId(1610743808)]
			set;
		}
	}

	/// <summary>
	/// The OLE DB Data Links coclass (MSDASC.DataLinks); an instance is cast to
	/// IDataSourceLocator to show the dialog. Windows only: there is no COM under Mono.
	/// </summary>
	[ComImport]
	[Guid("2206CDB2-19C1-11D1-89E0-00C04FD7A829")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DataLinksClass
	{
	}
}
