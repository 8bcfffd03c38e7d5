/*
 * Declares a dispatch-based COM interface whose coclass is DataLinksClass, exposing one
 * ConnectionString property read and written through dispatch id 0.
 */
using System.Runtime.InteropServices;

namespace Interop.Msdasc
{
	[ComImport]
	[Guid("00000550-0000-0010-8000-00AA006D2EA4")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	[CoClass(typeof(DataLinksClass))]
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
}
