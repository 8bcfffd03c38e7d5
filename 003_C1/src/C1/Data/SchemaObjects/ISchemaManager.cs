/*
 * Declares ISchemaManager, an interface of void callbacks. Dirty takes a whole Schema, and each
 * other method takes the single schema object named in it: a table, field, diagram, view,
 * relation, join or connection. The methods are named for an insert, removal, rename, clear or
 * reassignment that has completed. Two of them also receive the value held before the change.
 * Implementers must supply every method.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Util.Xml.Serialization;

#pragma warning disable 1591

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// EditorBrowsableState.Never keeps the interface out of IntelliSense listings in code that
	/// references this assembly.
	/// </summary>
	[ EditorBrowsable( EditorBrowsableState.Never ) ]
	public interface ISchemaManager
	{
		/// <summary>
		/// Unlike the other methods, Dirty is not a completion callback and takes the whole Schema
		/// rather than a single object.
		/// </summary>
		void Dirty(
			Schema schema );

		void EntitiesInsertComplete(
			Table e );

		void EntitiesRemoveComplete(
			Table e );

		void EntityNameChangeComplete(
			Table e );

		void EntityFieldsInsertComplete(
			TableField f );

		void EntityFieldsRemoveComplete(
			TableField f );

		/// <summary>
		/// Unlike the field insert and remove callbacks, this one takes the owning Table instead of
		/// a TableField.
		/// </summary>
		void EntityFieldsClearComplete(
			Table t );

		/// <summary>
		/// It takes the base Field type rather than TableField, and it also receives the earlier
		/// name as a string.
		/// </summary>
		void FieldNameChangeComplete(
			Field f,
			string oldName );

		void TableFieldPrimaryKeyChangeComplete(
			TableField f );

		void ComplexEntityFieldDiagramEntityFieldChangeComplete(
			TableField f );

		void DiagramsInsertComplete(
			Diagram d );

		void DiagramsRemoveComplete(
			Diagram d );

		void DiagramNameChangeComplete(
			Diagram d );

		void DiagramEntitiesInsertComplete(
			TableView de );

		void DiagramEntitiesRemoveComplete(
			TableView de );

		void DiagramRelationshipsInsertComplete(
			ViewRelation dr );

		void DiagramRelationshipsRemoveComplete(
			ViewRelation dr );

		void ViewRelationRelationChangeComplete(
			ViewRelation rel );

		void ViewRelationParentChangeComplete(
			ViewRelation vr );

		void ViewRelationChildChangeComplete(
			ViewRelation vr );

		void DiagramEntityNameChangeComplete(
			TableView de );
		
		/// <summary>
		/// Besides the TableView, this method receives the Table the view held before; it is the
		/// second method given a prior value.
		/// </summary>
		void DiagramEntityEntityDefChangeComplete(
			TableView de,
			Table oldValue );

		void DiagramEntityFieldsInsertComplete(
			TableViewField f );

		void DiagramEntityFieldsRemoveComplete(
			TableViewField f );

		void RelationshipsRemoveComplete(
			Relation r );

		void RelationshipsInsertComplete(
			Relation r);

		void RelationshipNameChangeComplete(
			Relation r );

		void RelationshipParentChangeComplete(
			Relation r );

		void RelationshipChildChangeComplete( 
			Relation r );

		void RelationshipJoinsRemoveComplete(
			JoinCondition join );

		void RelationshipJoinParentFieldChangeComplete( 
			JoinCondition join );

		void RelationshipJoinChildFieldChangeComplete( 
			JoinCondition join );

		void ConnectionsRemoveComplete(
			Connection c );

		void ConnectionsInsertComplete(
			Connection c );

		void ConnectionNameChangeComplete(
			Connection c );

		/// <summary>
		/// Takes a plain Object, so a schema object of any type can be passed.
		/// </summary>
		void DesignTimeInfoChangeComplete( 
			Object schemaObj );
	}
}
