/*
 * Binds the ListChangedFlags enum to FlagsConverter, with the option table from
 * DataObjectsResources.
 */
namespace C1.Data.Design
{
	using App.Data;
	using Controls.Util.Design;

	class ListChangedFlagsTypeConverter : FlagsConverter
	{
		#region Constructors

		public ListChangedFlagsTypeConverter()
			: base( typeof( ListChangedFlags ), DataObjectsResources.ListChangedFlagOptions )
		{
		}

		#endregion
	}
}
