/*
 * Declares a dispatch-based COM interface on DataLinksClass for prompting: PromptNew returns a new
 * object, PromptEdit edits a connection passed by ref as IDispatch, and HWnd holds a window
 * handle.
 */
using System.Runtime.InteropServices;

namespace Interop.Msdasc
{
	[ComImport]
	[CoClass(typeof(DataLinksClass))]
	[Guid("2206CCB2-19C1-11D1-89E0-00C04FD7A829")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	public interface IDataSourceLocator
	{
		[DispId(1610743810)]
		object PromptNew();

		[DispId(1610743811)]
		bool PromptEdit([MarshalAs(UnmanagedType.IDispatch)] ref object ppAdoConnection);

		int HWnd
		{
			[DispId(1610743808)]
			get;
			[DispId(1610743808)]
			set;
		}
	}
}
