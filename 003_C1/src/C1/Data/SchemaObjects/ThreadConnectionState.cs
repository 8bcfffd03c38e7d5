/*
 * Holds one thread's provider connection and transaction stack for a Connection, which keeps one
 * instance per thread in its dbConnections map. Open and Close are counted, so only the first Open
 * creates and opens the provider connection through InternalOpen, and only the matching last Close
 * disposes it. BeginTransaction pushes onto a stack and bumps connectionRef, and Commit or
 * Rollback pops and decrements it. When connectionRef reaches zero the state disposes itself, and
 * Connection.ReleaseThreadState then drops it from the map. A connection or transaction assigned
 * from outside sets a flag, after which this class neither opens nor closes it.
 */
using System;
using System.Threading;
using System.Data;
using System.Collections;
using App.Data;

namespace C1.Data.SchemaObjects
{
	internal class ThreadConnectionState : IDisposable
	{
		Connection conn;
		Thread owningThread;
		IDbConnection dbConnection;
		long refCount;
		Stack transactions = new Stack();
		bool useGivenConnection;
		bool useGivenTransaction;
		long connectionRef = 0;

		internal ThreadConnectionState(Connection connection)
		{
			conn = connection;
			owningThread = Thread.CurrentThread;
		}

		void IDisposable.Dispose()
		{
			if(dbConnection != null && !useGivenConnection)
			{
				try
				{
					dbConnection.Close();
					dbConnection.Dispose();
				}
				catch
				{
				}
			}
			dbConnection = null;
			transactions.Clear();
			refCount = 0;
			connectionRef = 0;
		}

		internal void Open()
		{
			// Nested Open calls only count; for example Open, Open, Close leaves refCount at 1 and
			// the connection still open.
			refCount++;
			if(useGivenConnection) return;

			if(refCount == 1)
			{
				try
				{
					dbConnection = conn.InternalOpen();
					dbConnection.ConnectionString = conn.ConnectionString;
					dbConnection.Open();
				}
				catch
				{
					// Undo the count and discard the half-built connection, so a later Open starts
					// again from refCount 1.
					refCount--;
					IDbConnection tmp = dbConnection;
					dbConnection = null;
					if(tmp != null)
						tmp.Dispose();
					throw;
				}
			}
		}

		internal void Close()
		{
			if(--refCount == 0 && !useGivenConnection)
			{
				IDbConnection tmp = dbConnection;
				dbConnection = null;
				if(tmp != null)
				{
					tmp.Close();
					tmp.Dispose();
				}
			}
		}

		internal void IncRef()
		{
			connectionRef++;
		}

		internal void DecRef()
		{
			if(--connectionRef == 0)
				((IDisposable)this).Dispose();
		}

		internal bool IsReferenced
		{
			get
			{
				return connectionRef > 0;
			}
		}

		public virtual void BeginTransaction()
		{
			if(useGivenTransaction)
				return;

			if(dbConnection == null)
				throw new DbAccessException(DataObjectsResources.ObjectClosedOperationMessage, conn);

			IDbTransaction tr = null;
			try
			{
				tr = dbConnection.BeginTransaction();
			}
			catch(Exception ex)
			{
				// If the provider refuses a nested transaction while one is already open, the
				// current top transaction is pushed again, so each Begin still pairs with one
				// Commit or Rollback.
				if(IsInTransaction)
					tr = this.DbTransaction;
				else throw ex;
			}

			if(tr != null)
			{
				IncRef();
				transactions.Push(tr);
			}
		}
		
		public virtual void CommitTransaction()
		{
			if(useGivenTransaction)
				return;

			if(!IsInTransaction)
				return;

			IDbTransaction tr = (IDbTransaction)transactions.Pop();
			// Only the pop that removes the last stacked copy ends the transaction; with stack [T,
			// T], the first Commit sees T still on top and skips it, and the second Commit commits
			// T.
			if(!IsInTransaction || this.DbTransaction != tr)
				tr.Commit();
			// Balances the IncRef from BeginTransaction; reaching zero disposes the whole state,
			// connection included.
			DecRef();
			
		}

		public virtual void RollbackTransaction()
		{
			if(useGivenTransaction)
				return;

			if(!IsInTransaction)
				return;

			IDbTransaction tr = (IDbTransaction)transactions.Pop();
			if(!IsInTransaction || this.DbTransaction != tr)
				tr.Rollback();
			this.DecRef();
		}

		protected internal IDbCommand CreateCommand(CommandTypeEnum type, string sql, bool withTimeout)
		{
			if(dbConnection == null)
				throw new DbAccessException(DataObjectsResources.ObjectClosedOperationMessage, conn);

			IDbCommand command = dbConnection.CreateCommand();
			if(command.Connection != dbConnection)
				command.Connection = dbConnection;
			command.CommandType = (type == CommandTypeEnum.StoredProcedure) ? CommandType.StoredProcedure : CommandType.Text;
			command.CommandText = sql;

			IDbTransaction tr = this.DbTransaction;
			if(tr != null)
				command.Transaction = tr;

			// A timeout of 0 means the provider waits with no limit.
			if(withTimeout && conn.SupportsTimeout)
				command.CommandTimeout = conn.CommandTimeout;
			else command.CommandTimeout = 0;

			return command;
		}

		internal IDbConnection DbConnection
		{
			get
			{
				return dbConnection;
			}
			set
			{
				// A given connection may be replaced, but one opened by Open may not.
				if(dbConnection != null && !useGivenConnection)
					throw new InvalidOperationException(DataObjectsResources.SetDbConnectionAfterOpenMessage);
				dbConnection = value;
				useGivenConnection = true;
			}
		}

		internal IDbTransaction DbTransaction
		{
			get
			{
				if(!IsInTransaction)
					return null;
				return transactions.Peek() as IDbTransaction;
			}
			set
			{
				if(IsInTransaction)
				{
					// Only an externally given transaction may be replaced; the stack is cleared
					// so that it holds just the new one.
					if(!useGivenTransaction)
						throw new InvalidOperationException(DataObjectsResources.SetDbTransactionAfterOpenMessage);
					transactions.Clear();
				}
				if(value == null)
				{
					useGivenTransaction = false;
					return;
				}
				if(dbConnection == null)
					throw new InvalidOperationException(DataObjectsResources.SetDbConnectionBeforeTransactionMessage);
				// A given transaction must belong to the given connection, never to one this class
				// opened itself.
				if(!useGivenConnection)
					throw new InvalidOperationException(DataObjectsResources.SetDbTransactionAutoConnectionMessage);
				if(dbConnection != value.Connection)
					throw new InvalidOperationException(DataObjectsResources.TransactionConnectionMismatchMessage);
				transactions.Push(value);
				useGivenTransaction = true;
			}
		}

		internal bool IsInTransaction
		{
			get
			{
				return transactions.Count != 0;
			}
		}
	}
}
