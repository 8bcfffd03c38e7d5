/*
 * Writes a diagram session's pending row changes back to the database, table by table.
 * UpdateCoordinator first builds two dependency orders of the tables that hold rows, using the
 * schema relations. It then creates one TableUpdateWriter per ordered table and attaches the
 * cascade matchers whose child is that table. Update opens each distinct connection once, runs the
 * writers over the reverse order and then over the forward order, and commits or rolls back the
 * transactions it began. The schema's before- and after-update events bracket the whole run.
 * FieldWriter decides, per field and row, whether the field is set, located on, inserted or
 * refreshed.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections;
using System.ComponentModel.Design;
using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;


namespace App.Data
{
	#region UpdateCoordinator

	/// <summary>
	/// Holds the writers and table orders for an update run over one session; Update appends to
	/// these lists without clearing them first.
	/// </summary>
	internal class UpdateCoordinator
	{
        protected DiagramSession session;

        /// <summary>
        /// One TableWriterBase per entry of orderedTables, in the same order; Update finds a
        /// table's writer by a linear search of this list.
        /// </summary>
        protected ArrayList writers = new ArrayList();

        /// <summary>
        /// Tables with rows, in the forward order (pass 0 of OrderTables) and the reverse order
        /// (pass 1).
        /// </summary>
        protected ArrayList orderedTables = new ArrayList();
        protected ArrayList reverseTables = new ArrayList();

        /// <summary>
        /// Cascade matchers for the schema relations where CascadeUpdateRows.Create returned
        /// non-null; CreateWriters gives each one to the writer of its ChildTable.
        /// </summary>
        protected ArrayList relations = new ArrayList();

		internal UpdateCoordinator(DiagramSession diagramSession)
		{
			session = diagramSession;
            
            CascadeUpdateRows relationMatcher;
            foreach (Relation rel in session.Schema.Relations)
            {
                // A relation for which Create returns null gets no matcher, so no writer handles a
                // cascade for it.
                relationMatcher = CascadeUpdateRows.Create(session, rel);
                if (relationMatcher != null)
                    relations.Add(relationMatcher);
            }
		}
        
        /// <summary>
        /// Disposes every writer that CreateWriters built; Update itself never calls this, so the
        /// caller does it once the run is over.
        /// </summary>
        internal void DisposeAdapters()
        {
            foreach (TableWriterBase entityWriter in writers)
                entityWriter.Dispose();
        }

        /// <summary>
        /// Reports failures in two ways. An exception escapes only when OnAfterUpdate returns
        /// ErrorsOccured. The first row error message from the writers comes back in
        /// errorMessageIfReturned, which is reset to empty when a second writer also fails. With
        /// bUsePerTableTransactions, each connection that has no open transaction runs inside one
        /// begun here.
        /// </summary>
        internal void Update(C1.Data.SchemaObjects.ConnectionCollection connections, ref string errorMessageIfReturned, bool bUsePerTableTransactions)
        {
            // Ordering must come first, because CreateWriters builds writers only for tables in
            // orderedTables; tables without rows get no writer.
            OrderTables();
            CreateWriters(connections);

            ArrayList connectionsArray = new ArrayList();
            // One flag per entry of connectionsArray, set when this method began that connection's
            // transaction; it is sized by writers because there can't be more distinct connections
            // than writers.
            BitArray connectionUsingTransactions = new BitArray(writers.Count, false);

            Exception exceptionToFireEventWith = null;
            DataSetEventStatusEnum fireAfterUpdateStatus = DataSetEventStatusEnum.Continue;
            try
            {
                // The before-update handler steers the run. ErrorsOccured throws its exception, or
                // a canceled message, into the outer catch; Skip bypasses all writing. In every
                // case OnAfterUpdate still fires in the outer finally.
                fireAfterUpdateStatus = session.SchemaDef.OnBeforeUpdate(session.OwnerDiagram.Name, session, ref exceptionToFireEventWith);
                if (fireAfterUpdateStatus == DataSetEventStatusEnum.ErrorsOccured)
                {
                    if (exceptionToFireEventWith == null)
                        exceptionToFireEventWith = new DbAccessException(DataObjectsResources.ActionCanceledMessage);
                    throw exceptionToFireEventWith;
                }
                if (fireAfterUpdateStatus != DataSetEventStatusEnum.Skip)
                {
                    Exception underlyingException = null;
                    try
                    {
                        try
                        {
                            foreach (TableWriterBase entityWriter in writers)
                            {
                                // Each distinct connection is opened once, in the order its first
                                // writer appears; writers with no connection are passed over here.
                                if (entityWriter.Connection != null && !connectionsArray.Contains(entityWriter.Connection))
                                {
                                    entityWriter.Connection.Open();
                                    // A connection that already has an open transaction gets no
                                    // flag: Update neither commits nor rolls it back, and the
                                    // finally block closes it.
                                    if (bUsePerTableTransactions && !entityWriter.Connection.HasOpenTransaction)
                                    {
                                        entityWriter.Connection.BeginTransaction();
                                        // The flag index is the position this connection is about
                                        // to take in connectionsArray.
                                        connectionUsingTransactions[connectionsArray.Count] = true;
                                    }
                                    connectionsArray.Add(entityWriter.Connection);
                                }
                            }

                            RowEventStatusEnum fireBeforeUpdateRowEventStatus = RowEventStatusEnum.Continue;
                            bool multipleErrorsHappened = false;
                            string errorMessage = "";
                            Exception errorException = null;

                            // The first pass runs each table's writer with true in reverseTables
                            // order, and the second pass runs it with false in orderedTables
                            // order. In the parent P / child C example under OrderTables, C is
                            // written before P here and after P in the second pass.
                            foreach (DbTable entityTable in reverseTables)
                            {
                                foreach (TableWriterBase entityWriter in writers)
                                {
                                    // Only the first writer found for the table runs, because
                                    // every outcome below ends the search with break.
                                    if (entityWriter.Table == entityTable)
                                    {
                                        fireBeforeUpdateRowEventStatus = entityWriter.ProcessChanges(ref errorMessage, ref errorException, true);
                                        
                                        // A call that leaves errorMessage empty counts as success.
                                        // Any error that arrives while errorMessageIfReturned is
                                        // already non-empty only marks that multiple errors
                                        // happened; the first message is kept.
                                        if (errorMessage.Length == 0)
                                            break;
                                        
                                        if (!ValueConverter.IsNullOrEmpty(errorMessageIfReturned))
                                        {
                                            multipleErrorsHappened = true;
                                            break;
                                        }
                                        else
                                        {
                                            errorMessageIfReturned = errorMessage;
                                            break;
                                        }
                                    }
                                }
                                // SkipAllRemainingRows from any writer stops this pass, skips the
                                // forward pass and leads to the DbAccessException below.
                                if (fireBeforeUpdateRowEventStatus == RowEventStatusEnum.SkipAllRemainingRows)
                                    break;
                            }

                            if (fireBeforeUpdateRowEventStatus != RowEventStatusEnum.SkipAllRemainingRows)
                            {
                                foreach (DbTable entityTable in orderedTables)
                                {
                                    foreach (TableWriterBase entityWriter in writers)
                                    {
                                        if (entityWriter.Table == entityTable)
                                        {
                                            fireBeforeUpdateRowEventStatus = entityWriter.ProcessChanges(ref errorMessage, ref errorException, false);

                                            if (errorMessage.Length == 0)
                                                break;

                                            if (!ValueConverter.IsNullOrEmpty(errorMessageIfReturned))
                                            {
                                                multipleErrorsHappened = true;
                                                break;
                                            }
                                            else
                                            {
                                                errorMessageIfReturned = errorMessage;
                                                break;
                                            }
                                        }
                                    }
                                    if (fireBeforeUpdateRowEventStatus == RowEventStatusEnum.SkipAllRemainingRows)
                                        break;
                                }
                            }

                            // With two or more failing writers no single message is returned, so
                            // the caller sees an empty message and any exception thrown below
                            // carries UpdateFailedMessage with no inner exception.
                            if (multipleErrorsHappened)
                            {
                                errorMessageIfReturned = "";
                                errorException = null;
                            }

                            // Only SkipAllRemainingRows turns row errors into an exception;
                            // otherwise errors travel only through errorMessageIfReturned and the
                            // transactions still commit.
                            if (fireBeforeUpdateRowEventStatus == RowEventStatusEnum.SkipAllRemainingRows)
                                throw new DbAccessException(!ValueConverter.IsNullOrEmpty(errorMessageIfReturned) ? errorMessageIfReturned : DataObjectsResources.UpdateFailedMessage, errorException);
                        }
                        catch (Exception ex)
                        {
                            // Rolls back only the transactions flagged as begun here, then records
                            // ex so that the finally block can't replace it with a close error.
                            for (int connectionIndex = 0; connectionIndex < connectionsArray.Count; connectionIndex++)
                            {
                                if (connectionUsingTransactions[connectionIndex])
                                {
                                    try
                                    {
                                        ((Connection)connectionsArray[connectionIndex]).RollbackTransaction();
                                    }
                                    catch
                                    {
                                        // in case the transaction failed for some reason, we need to ignore
                                        //  an error here or we'll disguise what really happened
                                    }
                                }
                            }

                            underlyingException = ex;
                            throw ex;
                        }

                        try
                        {
                            // Commits run in connection order; if one fails, earlier connections
                            // stay committed and later ones are neither committed nor rolled back
                            // here.
                            for (int connectionIndex = 0; connectionIndex < connectionsArray.Count; connectionIndex++)
                            {
                                if (connectionUsingTransactions[connectionIndex])
                                {
                                    ((Connection)connectionsArray[connectionIndex]).CommitTransaction();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            underlyingException = ex;
                            throw ex;
                        }
                    }
                    finally
                    {
                        // Closes only connections without a transaction begun here. A close
                        // failure is thrown only when nothing else failed, and only the first such
                        // failure is thrown.
                        Exception firstException = null;
                        for (int connectionIndex = 0; connectionIndex < connectionsArray.Count; connectionIndex++)
                        {
                            if (!connectionUsingTransactions[connectionIndex])
                            {
                                try
                                {
                                    ((Connection)connectionsArray[connectionIndex]).Close();
                                }
                                catch (Exception ex)
                                {
                                    if (firstException == null)
                                        firstException = ex;
                                }
                            }
                        }

                        if (underlyingException == null && firstException != null)
                            throw firstException;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including one raised by OnBeforeUpdate, is held here and handed
                // to OnAfterUpdate instead of propagating at once.
                exceptionToFireEventWith = ex;
            }
            finally
            {
                // A held exception forces ErrorsOccured into the after-update event. The handler's
                // returned status then decides the outcome: ErrorsOccured rethrows the held
                // exception, and any other status swallows it.
                if (exceptionToFireEventWith != null)
                    fireAfterUpdateStatus = DataSetEventStatusEnum.ErrorsOccured;
                try
                {
                    fireAfterUpdateStatus = session.SchemaDef.OnAfterUpdate(session.OwnerDiagram.Name, session, fireAfterUpdateStatus, exceptionToFireEventWith);
                }
                catch (Exception ex)
                {
                    fireAfterUpdateStatus = DataSetEventStatusEnum.ErrorsOccured;
                    // An exception from the after-update handler propagates in place of any held
                    // one.
                    throw ex;
                }
                if (fireAfterUpdateStatus == DataSetEventStatusEnum.ErrorsOccured && exceptionToFireEventWith != null)
                { 
                    throw exceptionToFireEventWith;
                }
            }
        }
        
        /// <summary>
        /// Writers are created in orderedTables order, so the writers list and orderedTables share
        /// positions. Each writer receives every matcher whose ChildTable is its table, so one
        /// table can get several.
        /// </summary>
        private void CreateWriters(ConnectionCollection connections)
        {
            TableWriterBase entityWriter;
            foreach (DbTable table in orderedTables)
            {
                session.GetRowset(table);
                entityWriter = new TableUpdateWriter(this, table, connections);
                writers.Add(entityWriter);
                foreach (CascadeUpdateRows relationMatcher in relations)
                    if (relationMatcher.ChildTable == table)
                        entityWriter.AddRowsetWriter(relationMatcher);
            }
        }

        /// <summary>
        /// Builds both orders with the same scan. A table is eligible when it is a SimpleTable and
        /// a DbTable whose rowset has rows. It is placed once no related primary table that has
        /// rows is still unplaced. For each SimpleRelation, OneToMany makes the child the primary
        /// table and ManyToOne makes the parent the primary table. The pair is then swapped as
        /// described below, so each relation points opposite ways in the two orders. Other
        /// cardinalities leave primaryTable null and impose no wait.
        /// </summary>
        private void OrderTables()
        {
            for (int cur_pass = 0; cur_pass <= 1; cur_pass++)
            {
                ArrayList curOrder = (cur_pass == 1) ? reverseTables : orderedTables;

                // totalTables counts every schema table, including skipped ones, so whenever a
                // table is skipped the loop ends through the stall check rather than by reaching
                // the count.
                int totalTables = session.Schema.Tables.Count;
                int processedTables = 0;
                // Cleared after a scan that adds nothing; the next scan then ignores relations,
                // appends every remaining eligible table in schema order (which breaks cycles) and
                // ends the loop.
                bool bTablesFound = true;
                while (processedTables < totalTables)
                {
                    int processedTablesBeforeWhile = processedTables; // to check for deadlock
                    foreach (Table t in session.Schema.Tables)
                    {
                        if (!(t is SimpleTable))
                            continue;

                        InternalRowset r = session.GetRowset(t);
                        if (r == null || r.Rows.Count == 0 || !(t is DbTable) || curOrder.IndexOf(t) != -1)
                            continue;

                        DbTable tbl = (DbTable)t;
                        bool bHasEarlierRow = false;
                        if (bTablesFound)
                        {
                            foreach (Relation relationUntyped in session.Schema.Relations)
                            {
                                SimpleRelation relation = relationUntyped as SimpleRelation;
                                if (relation != null)
                                {
                                    Table primaryTable = null;
                                    Table foreignTable = null;
                                    if (relation.Cardinality == RelationCardinalityEnum.OneToMany)
                                    {
                                        primaryTable = relation.Child;
                                        foreignTable = relation.Parent;
                                    }
                                    else if (relation.Cardinality == RelationCardinalityEnum.ManyToOne)
                                    {
                                        primaryTable = relation.Parent;
                                        foreignTable = relation.Child;
                                    }
                                    // The swap happens exactly when UpdateCascadeServer is false
                                    // on pass 0, or true on pass 1.
                                    if (!relation.UpdateCascadeServer != (cur_pass == 1))
                                    {
                                        Table dummy = primaryTable;
                                        primaryTable = foreignTable;
                                        foreignTable = dummy;
                                    }
                                    // A table placed earlier in the same scan already counts as
                                    // placed. Example: a OneToMany from parent P to child C with
                                    // UpdateCascadeServer false. Pass 0 swaps the pair, so C waits
                                    // for P, giving P, C. Pass 1 does not swap, so P waits for C,
                                    // giving C, P.
                                    if (foreignTable == (object)t && primaryTable != null && curOrder.IndexOf(primaryTable) == -1)
                                    {
                                        InternalRowset primaryRowset = session.GetRowset(primaryTable);
                                        // A primary table whose rowset is missing or empty never
                                        // blocks, because it never enters the order.
                                        if (primaryRowset != null && primaryRowset.Rows.Count > 0)
                                        {
                                            bHasEarlierRow = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (!bHasEarlierRow)
                        {
                            curOrder.Add(tbl);
                            ++processedTables;
                        }
                    }
                    if (!bTablesFound)
                        break;

                    if (processedTables == processedTablesBeforeWhile)
                        bTablesFound = false;
                }
            }
        }
		
		internal DiagramSession Session
		{
			get
			{
				return session;
			}
		}
	}

	#endregion

	#region RowResult

	/// <summary>
	/// Outcome of writing one row; the constructor leaves exception null and stores errorMessage as
	/// given, which may be null.
	/// </summary>
	internal class RowResult
	{
		internal DataItem row;
		internal bool succeeded;
        internal Exception exception;
        internal String errorMessage = "";

		internal RowResult (DataItem row, bool succeeded, String errorMessage)
		{
			this.row = row;
			this.succeeded = succeeded;
			this.errorMessage = errorMessage;
		}
	}

	#endregion

	#region FieldWriter

	/// <summary>
	/// Rules for one field of a TableWriterBase, evaluated per row; storageOrdinal indexes the
	/// field in StorageRow when original and current values are read.
	/// </summary>
	internal class FieldWriter
	{
        protected TableWriterBase entityWriter;
        protected DbTableField entityField;
        protected int storageOrdinal;
        /// <summary>
        /// When the writer already holds a write value for a cascade key field, that field is left
        /// out of inserts and cascade refreshes.
        /// </summary>
        protected bool isCascadeKey;
        
		internal FieldWriter(TableWriterBase entityWriter, DbTableField entityField, int storageOrdinal, 
                                              bool isCascadeKey)
        {
            this.entityWriter = entityWriter;
            this.entityField = entityField;
            this.storageOrdinal = storageOrdinal;
            this.isCascadeKey = isCascadeKey;
        }

        /// <summary>
        /// Decides whether the field joins the row-locating condition. A field with no database
        /// name, without UpdateLocate, or of type byte[] never joins; otherwise the table's mode
        /// decides. Under PrimaryKeyAndChangedFields, a row with both versions uses its keys plus
        /// any field whose values differ: a non-key field whose original 5 became 7 is included,
        /// while one still at 5 is not.
        /// </summary>
        private bool CanLocate(StorageRow row)
        {
            if (entityField.DbFieldName.Length == 0)
                return false;
            if (!entityField.UpdateLocate)
                return false;
            if (entityField.Type == typeof(byte[]))
                return false;

            switch (entityField.Table.UpdateLocateMode)
            {
                case TableUpdateLocateModeEnum.PrimaryKey:
                    return entityField.PrimaryKey;
                case TableUpdateLocateModeEnum.PrimaryKeyAndChangedFields:
                    // With no original version only keys qualify; with no current version every
                    // field qualifies.
                    if (!row.HasVersion(DataRowVersion.Original))
                        return entityField.PrimaryKey;
                    if (!row.HasVersion(DataRowVersion.Current))
                        return true;
                    return entityField.PrimaryKey ||
                        !row[storageOrdinal, DataRowVersion.Original].Equals(
                        row[storageOrdinal, DataRowVersion.Current]);
                case TableUpdateLocateModeEnum.AllFields:
                    return true;
                default:
                    return true;
            }
        }
        
        /// <summary>
        /// Decides whether the field is written. It reads the writer's connection, so the writer
        /// needs one. Server-generated identity fields are left out unless the connection retrieves
        /// identities before the insert command. Under IfChanged a missing version counts as a
        /// change; otherwise the two versions are compared with Equals.
        /// </summary>
        private bool CanSet(StorageRow row)
        {
            if (entityField.DbFieldName.Length == 0)
                return false;

            if (entityField.DataSourceReadOnly)
                return false;

            AutoIncrementEnum autoIncr = entityField.AutoIncrement;
            bool bRefreshAfterIns = entityWriter.Connection.SqlInfo.IdentityColumnRetrieveMode !=
                IdentityColumnRetrieveModeEnum.BeforeInsertCommand;
            if (bRefreshAfterIns && (autoIncr == AutoIncrementEnum.Server ||
                autoIncr == AutoIncrementEnum.ClientAndServer))
                return false;
            switch (entityField.UpdateSet)
            {
                case FieldUpdateSetModeEnum.Always:
                    return true;
                case FieldUpdateSetModeEnum.Never:
                    return false;
                case FieldUpdateSetModeEnum.IfChanged:
                    if (!row.HasVersion(DataRowVersion.Current))
                        return true;
                    if (!row.HasVersion(DataRowVersion.Original))
                        return true;
                    return (!row[storageOrdinal, DataRowVersion.Original].Equals(
                        row[storageOrdinal, DataRowVersion.Current]));
                default:
                    return true;
            }
        }
        
        /// <summary>
        /// CanSet already excludes read-only fields; this test also drops UpdateIgnore fields.
        /// </summary>
        internal bool ShouldUpdate(StorageRow row)
        {
            return CanSet(row) && !entityField.DataSourceReadOnly && !entityField.UpdateIgnore;
        }

        /// <summary>
        /// Only a database name and UpdateRefresh matter; UpdateIgnore and the row play no part.
        /// </summary>
        internal bool ShouldRefresh(StorageRow row)
        {
            return (entityField.DbFieldName.Length != 0 && entityField.UpdateRefresh);
        }

        internal bool ShouldLocate(StorageRow row)
        {
            return entityField.DbFieldName.Length != 0 && this.CanLocate(row) && !entityField.UpdateIgnore;
        }

        /// <summary>
        /// Same exclusions as ShouldUpdate, plus the cascade-key rule.
        /// </summary>
        internal bool ShouldInsert(StorageRow row)
        {
            if (!CanSet(row) || entityField.DataSourceReadOnly || entityField.UpdateIgnore)
                return false;
            if (isCascadeKey && entityWriter.HasWriteValue(row, this))
                return false;
            return true;
        }

        /// <summary>
        /// Identical test to ShouldLocate.
        /// </summary>
        internal bool IsLocateKey(StorageRow row)
        {
            return entityField.DbFieldName.Length != 0 && this.CanLocate(row) && !entityField.UpdateIgnore;
        }

        /// <summary>
        /// Like ShouldRefresh, but also skips a cascade key the writer already holds a value for.
        /// </summary>
        internal bool ShouldRefreshCascade(StorageRow row)
        {
            if (entityField.DbFieldName.Length == 0 || !entityField.UpdateRefresh)
                return false;
            if (isCascadeKey && entityWriter.HasWriteValue(row, this))
                return false;
            return true;
        }
        
        internal DbTableField EntityField { get { return entityField; } }
        internal int StorageOrdinal { get { return storageOrdinal; } }
    }

	#endregion

	#region FieldWriterCollection

	/// <summary>
	/// IndexOfField does a linear scan and returns the first field whose Name equals fieldName by
	/// ordinal, case-sensitive comparison, or -1.
	/// </summary>
	internal class FieldWriterCollection : System.Collections.CollectionBase
	{
        internal FieldWriter this[int index] { get { return (FieldWriter)List[index]; } }

        internal void AddField(FieldWriter fieldSlot)
        {
            this.List.Add(fieldSlot);
        }

        public int IndexOfField(string fieldName)
        {
            for (int i = 0; i < base.Count; i++)
                if (this[i].EntityField.Name == fieldName)
                    return i;
            return -1;
        }
	}

	#endregion
}
