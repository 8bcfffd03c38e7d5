/*
 * Declares the abstract set of schema-change callbacks that a listener must implement: a full
 * reset, a generic object change, and one method per kind of change. These cover tables and their
 * fields, diagrams with their table views and view relations, relations and joins, and
 * connections. Each callback receives the affected object. The class is internal and every member
 * is abstract, so any concrete listener in the assembly must override all of them, even the ones
 * it ignores.
 */
namespace C1.Data.SchemaObjects
{
	internal abstract class SchemaChangeListener
	{
		// Entities
		internal abstract void OnSchemaReset();
		/// <summary>
		/// The sender is typed as plain object, so implementations must test its type themselves.
		/// </summary>
		internal abstract void OnSchemaObjectChanged(object sender);
		internal abstract void EntitiesInsertComplete(Table e);
		internal abstract void EntitiesRemoveComplete(Table e);
		internal abstract void EntityNameChangeComplete(Table e);
		internal abstract void TableChanged(Table e);
		internal abstract void EntityFieldsInsertComplete(TableField f);
		internal abstract void EntityFieldsRemoveComplete(TableField f);
		internal abstract void EntityFieldsClearComplete(Table t);
		/// <summary>
		/// This is the only callback that also gets the previous name. It takes the base Field type
		/// rather than TableField.
		/// </summary>
		internal abstract void FieldNameChangeComplete(Field f, string oldName);
        internal abstract void ComplexEntityFieldDiagramEntityFieldChangeComplete(TableField f);
		internal abstract void TableFieldPrimaryKeyChangeComplete(TableField f);

		// Diagrams
		internal abstract void DiagramsInsertComplete(Diagram d);
		internal abstract void DiagramsRemoveComplete(Diagram d);
		internal abstract void DiagramNameChangeComplete(Diagram d);
		internal abstract void DiagramRelationshipsInsertComplete(ViewRelation dr);
		internal abstract void DiagramRelationshipsRemoveComplete(ViewRelation dr);
		internal abstract void DiagramEntitiesInsertComplete(TableView de);
		internal abstract void DiagramEntitiesRemoveComplete(TableView de);
		internal abstract void DiagramEntityNameChangeComplete(TableView de);
		internal abstract void DiagramEntityMoved(TableView de);
		internal abstract void DiagramEntityResized(TableView de);
		internal abstract void DiagramEntityStyleChanged(TableView de);
		internal abstract void DiagramEntityVisibilityChanged(TableView de);
		internal abstract void DiagramEntityFieldsInsertComplete(TableViewField f);
		internal abstract void DiagramEntityFieldsRemoveComplete(TableViewField f);

        /// <summary>
        /// Receives the ViewRelation whose relation changed, not the Relation itself.
        /// </summary>
        internal abstract void ViewRelationRelationChangeComplete(ViewRelation rel);		
        // Relations
		internal abstract void RelationshipsRemoveComplete(Relation r);
		internal abstract void RelationshipsInsertComplete(Relation r);
		internal abstract void RelationshipNameChangeComplete(Relation r);
		internal abstract void RelationshipParentChangeComplete(Relation r);
		internal abstract void RelationshipChildChangeComplete(Relation r);
		internal abstract void RelationshipJoinsRemoveComplete(JoinCondition join);

        // Connections
		internal abstract void ConnectionsRemoveComplete(Connection c);
		internal abstract void ConnectionsInsertComplete(Connection c);
		internal abstract void ConnectionNameChangeComplete(Connection c);


	}
}
