/*
 * A DataRelation that also keeps the SimpleRelation it was built from, readable through
 * RelationSource.
 */
using C1.Data.SchemaObjects;
using C1.Util.Localization;
using System.Data;
namespace App.Data
{
	internal class StorageRelation : DataRelation
	{
		private SimpleRelation relation;
		internal StorageRelation(SimpleRelation rel, string relationName, DataColumn[] parentColumns, DataColumn[] childColumn, bool createConstraints) : base(relationName, parentColumns, childColumn, createConstraints)
		{
			this.relation = rel;
		}
		internal SimpleRelation RelationSource
		{
			get
			{
				return this.relation;
			}
		}
	}
}
