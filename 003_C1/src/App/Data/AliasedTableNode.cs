namespace App.Data
{
	using C1.Data.SchemaObjects;

	// Quick class for a rowreader that exists within nested or joined context

	internal class AliasedTableNode : ReaderNode
	{
		// alias name from database, NOT that assigned in the framework
		private string alias = "";
		
		internal AliasedTableNode(QueryBuilderBase rowReader, TableView diagEntity, AliasedTableNode parent, ViewRelation rel)
			: base(rowReader, diagEntity, parent, rel)
		{
			// find database alias name, that we can't handle in the framework.
			// Use the table in the view because it contains the results of
			// an interactive wizard

			alias = diagramEntity.Alias;
			// A view with no alias falls back to its name turned into an identifier, so the alias
			// is never empty unless that conversion returns an empty string.
			if (alias.Length == 0)
			{
				alias = NameHelper.ToIdentifier(diagramEntity.Name);
			}

		}

		// Provides name from a view
		
		internal string Alias
		{
			get
			{
				return alias;
			}
			
			set
			{
				alias = value;
			}
		}

		// actual database name of the entity in a connected data source

		internal string TableDbName
		{
			get
			{
				// The cast fails at run time if the view's table is not a DbTable.
				return ((DbTable)this.diagramEntity.Table).DbTableName;
			}
		}
	}
}
