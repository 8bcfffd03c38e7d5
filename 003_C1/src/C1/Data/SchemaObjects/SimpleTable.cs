using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// SimpleTable means having DataAdapter in design time. 
	/// It can be a DbTable or CompositeTable (having DataAdapterTable).
	/// </summary>
	public abstract class SimpleTable : Table
	{
		/// <summary>
		/// Passes the row prototype to the base constructor for deserialization; SimpleTable adds
		/// no state of its own.
		/// </summary>
		protected SimpleTable(Schema schema, C1DataRow userObjPrototype) : base(schema, userObjPrototype)
		{}
		/// <summary>
		/// Constructor 
		/// </summary>
		protected SimpleTable(Schema schema) : base (schema)
		{}

		/// <summary>
		/// For deserialization only
		/// </summary>
		protected SimpleTable() : base()
		{}
	}
}
