/*
 * Declares IInternalRowset, which exposes another IInternalRowset as StorageRowset and a
 * System.Data.DataTable as Storage.
 */
namespace C1.Data.InternalImpl
{
	public interface IInternalRowset
	{
		IInternalRowset StorageRowset
		{
			get;
		}

		System.Data.DataTable Storage
		{
			get;
		}
	}
}
