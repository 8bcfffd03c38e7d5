/*
 * Binds the DataObjectsAssemblyFlags enum to FlagsConverter, with the option table from
 * DataObjectsResources.
 */
namespace C1.Data.Design
{
	using App.Data;
	using Controls.Util.Design;

	class DataObjectsAssemblyFlagsTypeConverter : FlagsConverter
	{
		#region Constructors

		public DataObjectsAssemblyFlagsTypeConverter()
			: base( typeof( DataObjectsAssemblyFlags ), DataObjectsResources.AssemblyFlagOptions )
		{
		}

		#endregion
	}
}
