/*
 * Forwards schema-object change notifications to a single registered ISchemaManager listener. Each
 * internal Notify method reads the one static field and, if a listener is set, calls the matching
 * interface method with the changed object. When no listener is set, the notification is dropped
 * and nothing else happens. The public static Manager property is the only code here that writes
 * the field, so one listener, installed or removed there, receives the notifications of every
 * schema object that calls in.
 */
namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// Provides internal schemaObjects notification capabilities.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	sealed public class SchemaManager
	{
		/// <summary>
		/// Holds the one listener shared by every Notify method below. A null value means
		/// notifications are discarded. Only the Manager setter assigns it.
		/// </summary>
		private static ISchemaManager _manager;

		/// <summary>
		/// The constructor is private and the class is sealed, so the type is never instantiated or
		/// derived from and is used only through its static members.
		/// </summary>
		private SchemaManager()
		{
		}

		/// <summary>
		/// Notify dirty.
		/// </summary>
		internal static void NotifyDirty(C1.Data.SchemaObjects.Schema item)
		{
			// The null check lets schema objects raise notifications whether or not a listener is
			// registered: with none, the call returns without doing anything. Every Notify method
			// in the class repeats this check-then-forward pattern with a different interface
			// method.
			if (_manager != null)
				_manager.Dirty(item);
		}

		/// <summary>
		/// Notify EntitiesInsertComplete.
		/// </summary>
		internal static void NotifyEntitiesInsertComplete(C1.Data.SchemaObjects.Table item)
		{
			// Table-level notifications for insert, removal and rename pass the affected Table
			// itself, unchanged, to the listener.
			if (_manager != null)
				_manager.EntitiesInsertComplete(item);
		}

		/// <summary>
		/// Notify EntitiesRemoveComplete.
		/// </summary>
		internal static void NotifyEntitiesRemoveComplete(C1.Data.SchemaObjects.Table item)
		{
			if (_manager != null)
				_manager.EntitiesRemoveComplete(item);
		}

		/// <summary>
		/// Notify EntityNameChangeComplete.
		/// </summary>
		internal static void NotifyEntityNameChangeComplete(C1.Data.SchemaObjects.Table item)
		{
			if (_manager != null)
				_manager.EntityNameChangeComplete(item);
		}

		/// <summary>
		/// Notify EntityFieldsInsertComplete.
		/// </summary>
		internal static void NotifyEntityFieldsInsertComplete(C1.Data.SchemaObjects.TableField item)
		{
			// Field insert and remove notifications pass the individual TableField rather than its
			// owning Table.
			if (_manager != null)
				_manager.EntityFieldsInsertComplete(item);
		}

		/// <summary>
		/// Notify EntityFieldsRemoveComplete.
		/// </summary>
		internal static void NotifyEntityFieldsRemoveComplete(C1.Data.SchemaObjects.TableField item)
		{
			if (_manager != null)
				_manager.EntityFieldsRemoveComplete(item);
		}

		/// <summary>
		/// Notify EntityFieldsClearComplete.
		/// </summary>
		internal static void NotifyEntityFieldsClearComplete(C1.Data.SchemaObjects.Table item)
		{
			// Unlike the field insert and remove notifications above, the clear notification
			// passes the owning Table, not a field.
			if (_manager != null)
				_manager.EntityFieldsClearComplete(item);
		}

		/// <summary>
		/// Notify FieldNameChangeComplete.
		/// </summary>
		internal static void NotifyFieldNameChangeComplete(C1.Data.SchemaObjects.Field item, string oldItem)
		{
			// This is one of only two notifications that pass a second argument. The changed Field
			// is sent together with the string oldItem, so the listener receives both values in
			// one call.
			if (_manager != null)
				_manager.FieldNameChangeComplete(item, oldItem);
		}

		/// <summary>
		/// Notify TableFieldPrimaryKeyChangeComplete.
		/// </summary>
		internal static void NotifyTableFieldPrimaryKeyChangeComplete(C1.Data.SchemaObjects.TableField item)
		{
			// The primary-key change notification passes the TableField whose setting changed.
			if (_manager != null)
				_manager.TableFieldPrimaryKeyChangeComplete(item);
		}

		/// <summary>
		/// Notify ComplexEntityFieldDiagramEntityFieldChangeComplete.
		/// </summary>
		internal static void NotifyComplexEntityFieldDiagramEntityFieldChangeComplete(C1.Data.SchemaObjects.TableField item)
		{
			if (_manager != null)
				_manager.ComplexEntityFieldDiagramEntityFieldChangeComplete(item);
		}

		/// <summary>
		/// Notify DiagramsInsertComplete.
		/// </summary>
		internal static void NotifyDiagramsInsertComplete(C1.Data.SchemaObjects.Diagram item)
		{
			// Diagram notifications for insert, removal and rename pass the Diagram. The
			// diagram-entity notifications further down pass a TableView instead.
			if (_manager != null)
				_manager.DiagramsInsertComplete(item);
		}

		/// <summary>
		/// Notify DiagramsRemoveComplete.
		/// </summary>
		internal static void NotifyDiagramsRemoveComplete(C1.Data.SchemaObjects.Diagram item)
		{
			if (_manager != null)
				_manager.DiagramsRemoveComplete(item);
		}

		/// <summary>
		/// Notify DiagramNameChangeComplete.
		/// </summary>
		internal static void NotifyDiagramNameChangeComplete(C1.Data.SchemaObjects.Diagram item)
		{
			if (_manager != null)
				_manager.DiagramNameChangeComplete(item);
		}

		/// <summary>
		/// Notify DiagramEntitiesInsertComplete.
		/// </summary>
		internal static void NotifyDiagramEntitiesInsertComplete(C1.Data.SchemaObjects.TableView item)
		{
			// Entity placement within a diagram is reported through TableView items, separate from
			// the Table-based notifications above.
			if (_manager != null)
				_manager.DiagramEntitiesInsertComplete(item);
		}

		/// <summary>
		/// Notify DiagramEntitiesRemoveComplete.
		/// </summary>
		internal static void NotifyDiagramEntitiesRemoveComplete(C1.Data.SchemaObjects.TableView item)
		{
			if (_manager != null)
				_manager.DiagramEntitiesRemoveComplete(item);
		}

		/// <summary>
		/// Notify DiagramRelationshipsInsertComplete.
		/// </summary>
		internal static void NotifyDiagramRelationshipsInsertComplete(C1.Data.SchemaObjects.ViewRelation item)
		{
			// Relationships shown on a diagram are reported as ViewRelation items, distinct from
			// the Relation-based notifications further down.
			if (_manager != null)
				_manager.DiagramRelationshipsInsertComplete(item);
		}

		/// <summary>
		/// Notify DiagramRelationshipsRemoveComplete.
		/// </summary>
		internal static void NotifyDiagramRelationshipsRemoveComplete(C1.Data.SchemaObjects.ViewRelation item)
		{
			if (_manager != null)
				_manager.DiagramRelationshipsRemoveComplete(item);
		}

		/// <summary>
		/// Notify ViewRelationRelationChangeComplete.
		/// </summary>
		internal static void NotifyViewRelationRelationChangeComplete(C1.Data.SchemaObjects.ViewRelation item)
		{
			// The relation, parent and child change notifications all pass the same ViewRelation,
			// and only the interface method called tells them apart.
			if (_manager != null)
				_manager.ViewRelationRelationChangeComplete(item);
		}

		/// <summary>
		/// Notify ViewRelationParentChangeComplete.
		/// </summary>
		internal static void NotifyViewRelationParentChangeComplete(C1.Data.SchemaObjects.ViewRelation item)
		{
			if (_manager != null)
				_manager.ViewRelationParentChangeComplete(item);
		}

		/// <summary>
		/// Notify ViewRelationChildChangeComplete.
		/// </summary>
		internal static void NotifyViewRelationChildChangeComplete(C1.Data.SchemaObjects.ViewRelation item)
		{
			if (_manager != null)
				_manager.ViewRelationChildChangeComplete(item);
		}

		/// <summary>
		/// Notify DiagramEntityNameChangeComplete.
		/// </summary>
		internal static void NotifyDiagramEntityNameChangeComplete(C1.Data.SchemaObjects.TableView item)
		{
			if (_manager != null)
				_manager.DiagramEntityNameChangeComplete(item);
		}

		/// <summary>
		/// Notify DiagramEntityEntityDefChangeComplete.
		/// </summary>
		internal static void NotifyDiagramEntityEntityDefChangeComplete(C1.Data.SchemaObjects.TableView item, C1.Data.SchemaObjects.Table oldItem)
		{
			// Besides the TableView whose entity definition changed, this call also forwards the
			// previous Table as oldItem. It is the second of the two two-argument notifications.
			if (_manager != null)
				_manager.DiagramEntityEntityDefChangeComplete(item, oldItem);
		}

		/// <summary>
		/// Notify DiagramEntityFieldsRemoveComplete.
		/// </summary>
		internal static void NotifyDiagramEntityFieldsRemoveComplete(C1.Data.SchemaObjects.TableViewField item)
		{
			// Field-level changes inside a diagram entity pass a TableViewField, separate from the
			// TableField notifications above.
			if (_manager != null)
				_manager.DiagramEntityFieldsRemoveComplete(item);
		}

		/// <summary>
		/// Notify DiagramEntityFieldsInsertComplete.
		/// </summary>
		internal static void NotifyDiagramEntityFieldsInsertComplete(C1.Data.SchemaObjects.TableViewField item)
		{
			if (_manager != null)
				_manager.DiagramEntityFieldsInsertComplete(item);
		}

		/// <summary>
		/// Notify RelationshipsRemoveComplete.
		/// </summary>
		internal static void NotifyRelationshipsRemoveComplete(C1.Data.SchemaObjects.Relation item)
		{
			// Relationship insert, removal, rename and parent or child changes pass the Relation.
			// The join notifications that follow pass a JoinCondition instead.
			if (_manager != null)
				_manager.RelationshipsRemoveComplete(item);
		}

		/// <summary>
		/// Notify RelationshipsInsertComplete.
		/// </summary>
		internal static void NotifyRelationshipsInsertComplete(C1.Data.SchemaObjects.Relation item)
		{
			if (_manager != null)
				_manager.RelationshipsInsertComplete(item);
		}

		/// <summary>
		/// Notify RelationshipNameChangeComplete.
		/// </summary>
		internal static void NotifyRelationshipNameChangeComplete(C1.Data.SchemaObjects.Relation item)
		{
			if (_manager != null)
				_manager.RelationshipNameChangeComplete(item);
		}

		/// <summary>
		/// Notify RelationshipParentChangeComplete.
		/// </summary>
		internal static void NotifyRelationshipParentChangeComplete(C1.Data.SchemaObjects.Relation item)
		{
			if (_manager != null)
				_manager.RelationshipParentChangeComplete(item);
		}

		/// <summary>
		/// Notify RelationshipChildChangeComplete.
		/// </summary>
		internal static void NotifyRelationshipChildChangeComplete(C1.Data.SchemaObjects.Relation item)
		{
			if (_manager != null)
				_manager.RelationshipChildChangeComplete(item);
		}

		/// <summary>
		/// Notify RelationshipJoinsRemoveComplete.
		/// </summary>
		internal static void NotifyRelationshipJoinsRemoveComplete(C1.Data.SchemaObjects.JoinCondition item)
		{
			// Join notifications for removal and for parent-field or child-field changes pass the
			// JoinCondition that was affected.
			if (_manager != null)
				_manager.RelationshipJoinsRemoveComplete(item);
		}

		/// <summary>
		/// Notify RelationshipJoinParentFieldChangeComplete.
		/// </summary>
		internal static void NotifyRelationshipJoinParentFieldChangeComplete(C1.Data.SchemaObjects.JoinCondition item)
		{
			if (_manager != null)
				_manager.RelationshipJoinParentFieldChangeComplete(item);
		}

		/// <summary>
		/// Notify RelationshipJoinChildFieldChangeComplete.
		/// </summary>
		internal static void NotifyRelationshipJoinChildFieldChangeComplete(C1.Data.SchemaObjects.JoinCondition item)
		{
			if (_manager != null)
				_manager.RelationshipJoinChildFieldChangeComplete(item);
		}

		/// <summary>
		/// Notify ConnectionsRemoveComplete.
		/// </summary>
		internal static void NotifyConnectionsRemoveComplete(C1.Data.SchemaObjects.Connection item)
		{
			// Connection insert, removal and rename notifications pass the Connection object.
			if (_manager != null)
				_manager.ConnectionsRemoveComplete(item);
		}

		/// <summary>
		/// Notify ConnectionsInsertComplete.
		/// </summary>
		internal static void NotifyConnectionsInsertComplete(C1.Data.SchemaObjects.Connection item)
		{
			if (_manager != null)
				_manager.ConnectionsInsertComplete(item);
		}

		/// <summary>
		/// Notify ConnectionNameChangeComplete.
		/// </summary>
		internal static void NotifyConnectionNameChangeComplete(C1.Data.SchemaObjects.Connection item)
		{
			if (_manager != null)
				_manager.ConnectionNameChangeComplete(item);
		}

		/// <summary>
		/// Notify DesignTimeInfoChangeComplete.
		/// </summary>
		internal static void NotifyDesignTimeInfoChangeComplete(object item)
		{
			// The parameter is typed as object rather than as a schema type, so a caller may
			// report a change on any kind of item. The value is forwarded to the listener
			// unchanged.
			if (_manager != null)
				_manager.DesignTimeInfoChangeComplete(item);
		}

		/// <summary>
		/// Gets and sets the ISchemaManager manager.
		/// </summary>
		public static ISchemaManager Manager
		{
			// Returns the currently registered listener, or null if none is set.
			get
			{
				return _manager;
			}
			// Assigning a listener replaces any previous one, because only one is held at a time.
			// Assigning null detaches the listener, after which every Notify call becomes a no-op.
			set
			{
				_manager = value;
			}
		}
	}
}
