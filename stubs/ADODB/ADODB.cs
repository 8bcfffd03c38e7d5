// Declares the Windows ADO COM library (ADODB, msado15.dll) with only the members that the schema designer
// calls: the Connection interface with its ConnectionString, and the Connection coclass. These are COM
// declarations with no behaviour of their own; an instance exists only where the COM class is registered
// (Windows). Mono has no COM, so creating the coclass fails there.
using System.Runtime.InteropServices;

namespace ADODB
{
	/// <summary>
	/// The dispatch interface of an ADO connection; DispId 0 makes ConnectionString its default property.
	/// </summary>
	[ComImport]
	[Guid("00000550-0000-0010-8000-00AA006D2EA4")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[CoClass(typeof(ConnectionClass))]
	public interface Connection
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
	/// The ADO Connection coclass (ADODB.Connection); an instance is cast to Connection.
	/// </summary>
	[ComImport]
	[Guid("00000514-0000-0010-8000-00AA006D2EA4")]
	[ClassInterface(ClassInterfaceType.None)]
	public class ConnectionClass
	{
	}
}
