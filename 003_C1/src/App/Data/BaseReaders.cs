/*
 * Fills in-memory rowsets from query row readers and supports segmented fetching around a key
 * position. DataReaderBase runs the fetch loop: FetchRows opens a cursor, prepares it, advances
 * and reads rows up to a requested count, closes it and stamps the rowset. FetchSegments and
 * ProcessVirtualBufferInfo read upward and then downward around key values, pointing the shared
 * collectedRows list at a pass's list so that ReadRow overrides append to it. SimpleTableReader
 * finds or inserts table rows by primary key, and ErrorColumnReader and the relation readers store
 * the row numbers it returns. ComplexDataReader steps several SegmentReaders like a counter to
 * build combined rows, and ReaderNode and ReaderField describe the tables and fields a row reader
 * exposes.
 */
using System;
using System.Collections;
using System.Data;
using C1.Data.SchemaObjects;

namespace App.Data
{
	/// <summary>
	/// Represents the basic class that fill data.
	/// </summary>
	internal abstract class DataReaderBase
	{
		// session object that used to create Rowsets
		protected C1.Data.InternalImpl.DiagramSession diagramSession;
		// A table view that is fetched
		protected TableView tableView;
		// A Rowset that contains data
		protected InternalRowset rowset;
		// A object offers interface to access current row. 
		protected QueryBuilderBase rowReader;
		// A RDB connection that can provides a relational database source connection
		protected Connection connection;
		// rows collected during a segmented fetch
		protected ArrayList collectedRows;
		// rows buffered from the row reader
		protected ArrayList bufferedRows;

		/// <summary>
		/// Must leave rowReader set, because MoveNextRow calls it unguarded;
		/// ProcessVirtualBufferInfo passes a negative segmentSize for the upward pass and a key
		/// position in key.
		/// </summary>
		internal abstract void OpenCursor(FilterConditions filterConditions, VirtualFetchInfo refKey, int segmentSize, int key);
		/// <summary>
		/// Reads the current row of awareReader; with callback false the added or found row records
		/// an edit. Returns the row number, or -1 when no row went into a rowset.
		/// </summary>
		internal abstract int ReadRow(QueryBuilderBase awareReader, bool callback);

		// a start time mark for each filling
		private DateTime _dtFillStamp = DateTime.Now;

		internal DataReaderBase(C1.Data.InternalImpl.DiagramSession diagramSession, TableView diagEntity,
			InternalRowset rowset, Connection connection)
		{
			this.diagramSession = diagramSession;
			this.tableView = diagEntity;
			this.rowset = rowset;
			this.connection = connection;
		}

		/// <summary>
		/// With segmentSize 0 it reads until the cursor stops; otherwise it reads at most
		/// |segmentSize| rows, so -4 reads up to 4. The count includes rows that ReadRow only
		/// appended to collectedRows, and ProcessVirtualBufferInfo relies on that to know how many
		/// rows are still missing.
		/// </summary>
		internal virtual int FetchRows(FilterConditions filterConditions, VirtualFetchInfo refKey, int segmentSize,
			int key, DateTime fillStamp)
		{
			OpenCursor(filterConditions, refKey, segmentSize, key);
			// Stored after OpenCursor and before any row is read, so ReadRow compares against this
			// fill's stamp.
			_dtFillStamp = fillStamp;

			PrepareCursor();
			int requestCount = segmentSize < 0 ? -segmentSize : segmentSize;
			int readCount = 0;
			try
			{
				// MoveNextRow receives true only before the first row; the segmentSize == 0 test
				// means the count limit applies only to segmented reads.
				while((segmentSize == 0 || readCount < requestCount) && MoveNextRow(readCount == 0))
				{
					// FetchSegments clears bufferedRows, so segmented reads always go through
					// ReadRow. Unlimited reads pass callback false, so those rows record an edit.
					if (bufferedRows != null)
						CopyRowValues(rowReader);
					else
						ReadRow(rowReader, (segmentSize != 0));
					readCount ++;
				}
			}
			finally
			{
				// The cursor is closed even when reading throws; in that case the rowset FillStamp
				// below is left unchanged.
				CloseCursor();
			}
			rowset.FillStamp = fillStamp;
			return readCount;
		}

		internal virtual void PrepareCursor()
		{
			// A reader whose OpenCursor set no rowReader is skipped.
			if(rowReader != null)
				rowReader.BuildQuery();
		}

		internal virtual void CloseCursor()
		{
			if(rowReader != null)
				rowReader.Close();
			// Cleared so that a later PrepareCursor or CloseCursor does nothing until OpenCursor
			// runs again.
			rowReader = null;
		}

		internal virtual bool MoveNextRow(bool fetchFirstRow)
		{
			return rowReader.TryAdvance(fetchFirstRow);
		}

		/// <summary>
		/// Adds the rows in list order; with callback false each added row records an edit.
		/// </summary>
		internal virtual void AddRowsToRowset(IList rows, bool callback)
		{
			foreach(object[] Row in rows)
			{
				DataItem dataRow = rowset.AddRow(Row);
				if(callback == false)
					dataRow.RecordEdit();
			}
		}

		internal virtual void CopyRowValues(QueryBuilderBase sourceRowReader)
		{
			object[] Row = new object[rowReader.FieldCount];
			for(int i = 0; i < rowReader.FieldCount; i ++)
				Row[i] = rowReader[i];
		}
		
		/// <summary>
		/// Fetches one segment around refKey's key values: half above and half below, or the whole
		/// segment in one direction when the key is at the start or end. When refKey is null it is
		/// built from the view's VirtualFetchLimit and fill sort, and it goes back to the caller
		/// through ref with Bof and Eof set.
		/// </summary>
		internal void FetchSegments(FilterConditions filterConditions, ref VirtualFetchInfo refKey, DateTime fillStamp)
		{
			int segmentSize = refKey == null ? tableView.VirtualFetchLimit : refKey.SegmentSize;

			// An odd size is rounded up so it splits into equal halves; 7 becomes 8, and each half
			// asks for 4.
			if(segmentSize % 2 != 0)
				segmentSize ++;
			// A size of zero means no segmenting, so all rows are read straight into the rowset.
			if(segmentSize == 0)
			{
				FetchRows(filterConditions, null, 0, 0, fillStamp);
				return;
			}
			collectedRows = null;
			bufferedRows = null;
			string filter;
			if(refKey == null)
			{
				filter = FilterConditions.GetFillSort(filterConditions, tableView);
				refKey = new VirtualFetchInfo(tableView.Name, tableView.VirtualFetchLimit,
					new KeyValue(true, false, rowset), filter);
			}
			// With a size of 8 and a key in the middle, 4 rows are asked for upward first; at Bof
			// or Eof the single direction gets all 8.
			int requestRows = refKey.KeyValue.Bof || refKey.KeyValue.Eof ? segmentSize : segmentSize/2;
			// These start from the key's flags, and the passes below only ever set them to true.
			refKey.Bof = refKey.KeyValue.Bof;
			refKey.Eof = refKey.KeyValue.Eof;
			// we first try upward scrolling
			ArrayList upRows = new ArrayList();
			ArrayList downRows = new ArrayList();
			int upKeyCount = 0;
			int downKeyCount = 0;
			if(!refKey.KeyValue.Bof)
			{
				// The negative count makes this an upward pass; fewer rows than asked means the
				// top was reached.
				upKeyCount = ProcessVirtualBufferInfo(upRows, filterConditions, refKey, -requestRows, fillStamp);
				if (upKeyCount < requestRows) // reach the top
					refKey.Bof = true;
			}

			// if not reach the bottom, then we do downward scrolling
			if (!refKey.KeyValue.Eof)
			{
				// The downward pass asks for whatever the upward pass left over, for example 8-3=5
				// when only 3 rows were found above. The running total then includes the downward
				// rows.
				int upKeyRequest = segmentSize-upKeyCount;
				downKeyCount = ProcessVirtualBufferInfo(downRows, filterConditions, refKey, upKeyRequest, fillStamp);
				upKeyCount += downKeyCount;
				if(downKeyCount < upKeyRequest) // reach the bottom
					refKey.Eof = true;
			}
			// When the bottom came too soon, the upward rows are read again with a larger count.
			// For example, 4 above and only 2 below give a total of 6, so 8-2=6 rows are requested
			// upward and replace the first upward rows. The test reads refKey.Bof, so it also sees
			// a top that the first pass found.
			if (upKeyCount < segmentSize && !refKey.Bof) // we scroll upward again to fill the segment
			{
				upRows.Clear();
				int downKeyRequest = segmentSize-downKeyCount;
				int upKeyCount2 = ProcessVirtualBufferInfo(upRows, filterConditions, refKey, -downKeyRequest, fillStamp);
				if (upKeyCount2 < downKeyRequest) 
					refKey.Bof = true;
			}
			// Upward rows are added in the reverse of the order they were read, ahead of the
			// downward rows, with callback true so that no edits are recorded.
			upRows.Reverse();
			AddRowsToRowset(upRows, true);
			AddRowsToRowset(downRows, true);
		}

		/// <summary>
		/// Reads up to |requestedRows| rows into newRows in the direction given by the sign, trying
		/// key positions from the last down to 1 until enough rows are found. With no key values,
		/// it reads from the start with no key. For example, -4 with two key values reads at
		/// position 2 and gets 1, then asks for -3 at position 1, and 3 more rows end the loop with
		/// 4.
		/// </summary>
		private int ProcessVirtualBufferInfo(ArrayList newRows, FilterConditions filterConditions, 
			VirtualFetchInfo refKey, int requestedRows, DateTime fillStamp)
		{
			int resultRowsCount = 0;
			int keyCount = refKey.KeyValue.Count;
			// ReadRow overrides append here while this is set; it is cleared before returning so
			// that later fetches add rows to the rowset directly.
			collectedRows = newRows;
			if(keyCount == 0)
				resultRowsCount = FetchRows(filterConditions, null, requestedRows, 0, fillStamp);
			else
			{
				int movedRows = requestedRows < 0 ? -requestedRows : requestedRows;
				int segmentSize = requestedRows;
				for(int pos = keyCount; pos > 0 && movedRows > 0; pos --)
				{
					int retCount = FetchRows(filterConditions, refKey, segmentSize, pos, fillStamp);
					resultRowsCount += retCount;
					movedRows -= retCount;
					// Keeps the sign of the original request so every retry scrolls in the same
					// direction.
					segmentSize = requestedRows < 0 ? -movedRows : movedRows; 
				}				
			}
			collectedRows = null;
			return resultRowsCount;
		}

		internal C1.Data.InternalImpl.DiagramSession DiagramSession
		{
			get {return diagramSession;}
		}

		internal TableView TableView
		{
			get {return tableView;}
		}

		internal InternalRowset Rowset
		{
			get {return rowset;}
		}

		internal Connection Connection
		{
			get {return connection;}
		}

		internal QueryBuilderBase RowReader
		{
			get {return rowReader;}
		}

		internal DateTime FillStamp
		{
			get {return _dtFillStamp;}
			set {_dtFillStamp = value;}
		}
	}

	/// <summary>
	/// Reads rows of one table into its rowset, matching existing rows by primary key. It opens no
	/// cursor and its FetchRows returns 0, so other readers that own the cursor drive it through
	/// ReadRow.
	/// </summary>
	internal class SimpleTableReader : DataReaderBase
	{
		private SimpleTable table;
		private int[] keyIds;
		/// <summary>
		/// Starts true and is set false by ReadRow when the current row matches an existing row by
		/// key.
		/// </summary>
		private bool rowInserted = true;

		internal SimpleTableReader(C1.Data.InternalImpl.DiagramSession diagramSession, TableView diagEntity,
			InternalRowset rowset, Connection connection) : 
			base(diagramSession, diagEntity, rowset, connection)
		{
			table = diagEntity.Table as SimpleTable;
			// InitKeys reads the primary key from the rowset, not from this table.
			InitKeys();
		}

		internal SimpleTableReader(C1.Data.InternalImpl.DiagramSession diagramSession, TableView diagEntity,
			SimpleTable entity, InternalRowset rowset, Connection connection) : 
			base(diagramSession, diagEntity, rowset, connection)
		{
			this.table = entity;
			InitKeys();
		}

		internal override int FetchRows(FilterConditions filterConditions, VirtualFetchInfo refKey, 
			int segmentSize, int key, DateTime fillStamp)
		{
			// Returns 0 without reading, so the base fetch loop never runs for this reader.
			return 0;
		}

		internal override void OpenCursor(FilterConditions filterConditions, VirtualFetchInfo refKey, int segmentSize, int key)
		{
		}

		internal override bool MoveNextRow(bool fetchFirstRow)
		{
			return false;
		}

		/// <summary>
		/// reads the current row and puts its data into the rowset
		/// </summary>
		internal override int ReadRow(QueryBuilderBase awareReader, bool callback)
		{
			int rowIndex = -1;
			// The node for this reader's view supplies the field values of the current row.
			ReaderNode tableNode = awareReader.FindViewNode(tableView);
			// Without a primary key no lookup happens, and every row is added as new.
			if(keyIds != null)
			{
				object[] keyFieldValues = new object[keyIds.Length];
				bool isNullInKeyField = false;
				for(int i = 0; i < keyIds.Length; i ++)
				{
					ReaderField rnf = tableNode.Fields[keyIds[i]];
					keyFieldValues[i] = rnf.Value;
					// if any value of key is null, we should not even looked for one
					if(ValueConverter.IsNullOrEmpty(keyFieldValues[i]))
					{
						// A null or empty key value in a field the reader returns means there is
						// no row, so -1 is returned. If the field is not returned, the lookup is
						// skipped and the row is added as new.
						if(rnf.IsIncluded)
							return -1;
						isNullInKeyField = true;
					}
				}
				if(isNullInKeyField == false)
					rowIndex = rowset.FindByPrimaryKey(keyFieldValues);
			}
			DataItem currentRowData;
			if(rowIndex != -1)
			{
				currentRowData = (DataItem)rowset.Rows[rowIndex];

				// An existing row is refreshed only when it is unchanged and the rowset's stamp is
				// older than this reader's FillStamp, so local edits are kept.
				if(currentRowData.RowStatus == DataRowStateEnum.Unchanged && rowset.FillStamp < FillStamp)
				{
					//Loads for specified field.
					for (int i = 0; i < tableNode.Fields.Count; i++)
					{
						ReaderField fieldNode = tableNode.Fields[i];
						// Key fields are skipped because they already matched, and fields the
						// query does not return keep their values.
						if (fieldNode.IsIncluded && fieldNode.Field.PrimaryKey == false)
						{
							object valueInRow = fieldNode.Value;
							if (valueInRow == null)
								valueInRow = System.DBNull.Value;

							// Uses the node's field position i as the rowset field position, so
							// the two must list fields in the same order.
							rowset.Fields[i].SetRawValue(currentRowData, valueInRow);
						}
					}

					//Accepts changes of row
					currentRowData.StorageRow.AcceptChanges();
				}

				if(callback == false)
					currentRowData.RecordEdit();

				// Tells RelationReaderBase that the row already existed.
				rowInserted = false;
				return rowIndex;
			}

			// A new row gets values only for returned fields; the other slots stay null.
			object[] rawData = new object[tableNode.Fields.Count];
			for (int i = 0; i < tableNode.Fields.Count; i++)
			{
				ReaderField fieldNode = tableNode.Fields[i];
				if(fieldNode.IsIncluded)
					rawData[i] = fieldNode.Value;
			}
			currentRowData = rowset.AddRow(rawData);
			if(callback == false)
				currentRowData.RecordEdit();
			return currentRowData.RowNo;
		}

		private void InitKeys()
		{
			// Ends as the field ordinals of the rowset's primary key, or null when the rowset has
			// none.
			keyIds = null;
			FieldBase[] ems = rowset.PrimaryKey;
			if (ems != null && ems.Length > 0)
			{
				keyIds = new int[ems.Length];
				for(int i =0; i < ems.Length; i ++)
					keyIds[i] = ems[i].FieldOrdinal;
			}
		}

		internal bool RowInserted
		{
			get {return rowInserted;}
		}
	}

	/// <summary>
	/// Reads table rows through an inner SimpleTableReader into the table's own rowset. In this
	/// reader's rowset it stores only the returned row number, in the RowNoOrdinal column.
	/// </summary>
	internal class ErrorColumnReader : DataReaderBase
	{
		protected SimpleTableReader simpleReader;
		protected RowNumberBinding errorColumnMap;

		internal ErrorColumnReader(C1.Data.InternalImpl.DiagramSession diagramSession, TableView diagEntity,
			InternalRowset rowset, Connection connection, RowNumberBinding rowsetRef) :
			base(diagramSession, diagEntity, rowset, connection)
		{
			errorColumnMap = rowsetRef;
			SimpleTable table = (SimpleTable) diagEntity.Table;
			// The inner reader writes to the session rowset of the table, not to the rowset passed
			// in.
			InternalRowset innerRowset = this.diagramSession.GetRowset(table);
			this.simpleReader = new SimpleTableReader(this.diagramSession, diagEntity, table, innerRowset, connection);
		}

		internal override void OpenCursor(FilterConditions filterConditions, VirtualFetchInfo refKey, int segmentSize, int key)
		{
			// A single view node with no master reader and no parent, so the cursor reads this
			// view alone.
			SqlQueryBuilder sourceBase = new TableRowsetReader(this, null, filterConditions, refKey, segmentSize, key);
			rowReader = sourceBase;
			sourceBase.AddViewNode(tableView, null, null);
		}

		internal override void PrepareCursor()
		{
			base.PrepareCursor();
			// The result is not used here; SegmentReader.AdvanceSegment makes the same call and
			// keeps the result.
			rowReader.HasMoreSegments();
		}

		/// <summary>
		/// reads the current row and puts its row number into the rowset
		/// </summary>
		internal override int ReadRow(QueryBuilderBase awareReader, bool callback)
		{
			// A -1 from the inner reader, for a null key, is stored as the row number as it is.
			int rowIndex = simpleReader.ReadRow(awareReader, callback);
			object[] Row = new object[rowset.Storage.Columns.Count];
			Row[errorColumnMap.RowNoOrdinal] = rowIndex;

			// During a segmented pass the row is kept for FetchSegments to add in order, and -1 is
			// returned.
			if(collectedRows != null)
			{
				collectedRows.Add(Row);
				return -1;
			}

			DataItem aRow = rowset.AddRow(Row);
			if(callback == false)
				aRow.RecordEdit();

			return aRow.RowNo;
		}
	}

	/// <summary>
	/// Joins several SegmentReaders into one row per combination: the last segment advances
	/// fastest, and when it runs out the one before it moves and the later ones restart, like a
	/// counter. Segments must be added in level order, since each SegmentReader searches for its
	/// parent among the earlier ones.
	/// </summary>
	internal class ComplexDataReader : DataReaderBase
	{
		// an index to segmentReaders, marking the SegmentReader object that currently being performed
		private int complexTableReaderIndex;
		// a list of SegmentReader objects
		private ArrayList setReaderArray = new ArrayList();
		
		/// <summary>
		/// It has no connection of its own; each SegmentReader carries one.
		/// </summary>
		internal ComplexDataReader(C1.Data.InternalImpl.DiagramSession diagramSession, TableView diagEntity,
			InternalRowset rowset) : base(diagramSession, diagEntity, rowset, null)
		{
		}
		
		/// <summary>
		/// add a SegmentReader object created from a table view
		/// </summary>
		/// <param name="setReader">to add</param>
		internal void AddSegment(SegmentReader setReader)
		{
			setReaderArray.Add(setReader);
		}

		internal override void OpenCursor(FilterConditions filterConditions, VirtualFetchInfo refKey, 
			int segmentSize, int key)
		{
			// A virtual fetch with a key is allowed only when the view has exactly one segment.
			if (refKey != null && setReaderArray.Count != 1)
				throw new SchemaException(DataObjectsResources.VirtualCompositeSingleConnectionMessage, tableView.Table.Name, tableView.Table.GetType());
			// Opened in order so each segment can find its master reader among those already
			// opened.
			foreach(SegmentReader dataFetcher in setReaderArray)
				dataFetcher.OpenCursor(filterConditions, refKey, segmentSize, key);
		}

		internal override void PrepareCursor()
		{
			// Stops after the first segment that has no rows, so later segments are neither
			// prepared nor advanced.
			foreach(SegmentReader dataFetcher in setReaderArray)
			{
				dataFetcher.PrepareCursor();
				dataFetcher.AdvanceSegment();
				if(dataFetcher.IsSegmentDone)
					break;
			}
		}

		internal override void CloseCursor()
		{
			foreach(SegmentReader dataFetcher in setReaderArray)
				dataFetcher.CloseCursor();
		}

		internal override int FetchRows(FilterConditions filterConditions, VirtualFetchInfo refKey, 
			int segmentSize, int key, DateTime fillStamp)
		{
			// Resets the segment index before the base loop runs.
			complexTableReaderIndex = 0;
			return base.FetchRows(filterConditions, refKey, segmentSize, key, fillStamp);
		}
		
		internal override bool MoveNextRow(bool fetchFirstRow)
		{
			// Starts at the last segment. With segments 0 and 1, each call moves segment 1 while
			// it can; when it cannot, segment 0 moves and segment 1 restarts through
			// AdvanceSegment. False means even segment 0 could not move.
			complexTableReaderIndex = setReaderArray.Count - 1;
			if(!FetchFromSegment(fetchFirstRow))
				return false;

			// restart the readers after the one that moved
			for(int i = complexTableReaderIndex+1; i < setReaderArray.Count; i ++)
			{
				// Stops at the first restarted segment that has no rows, leaving the later ones
				// unchanged.
				SegmentReader segment = GetSegment(i);
				segment.AdvanceSegment();
				if(segment.IsSegmentDone)
					break;
			}
			return true;
		}

		internal override int ReadRow(QueryBuilderBase awareReader, bool callback)
		{
			// One shared row receives the row-number columns written by every segment's relation
			// readers.
			object[] Row = new object[ComplexRowset.Storage.Columns.Count];
			foreach(SegmentReader dataFetcher in setReaderArray)
				dataFetcher.FillSegmentValues(Row, callback);

			// During a segmented pass the row is kept for FetchSegments and -1 is returned.
			if(collectedRows != null)
			{
				collectedRows.Add(Row);
				return -1;
			}

			DataItem dataRow = ComplexRowset.AddRow(Row);
			if(callback == false)
				dataRow.RecordEdit();
			return dataRow.RowNo;
		}

		internal override void AddRowsToRowset(System.Collections.IList rows, bool callback)
		{
			// Rows go to the view's complex rowset from the session, not to the rowset field.
			ComplexDiagramEntityRowset complexRowset = ComplexRowset;
			foreach(object[] Row in rows)
			{
				DataItem dataRow = complexRowset.AddRow(Row);
				if(callback == false)
					dataRow.RecordEdit();
			}
		}

		internal override void CopyRowValues(QueryBuilderBase sourceRowReader)
		{
			((SegmentReader)setReaderArray[0]).CaptureRowValues(bufferedRows);
		}

		/// <summary>
		/// moves the current segment reader; when it is done, moves the previous one.
		/// </summary>
		private bool FetchFromSegment(bool fetchFirstRow)
		{
			// A segment that is already done is not asked to move. Recursion steps back one
			// segment at a time and ends at segment 0, so its depth is at most the segment count.
			SegmentReader dataFetcher = GetSegment(complexTableReaderIndex);
			if(!dataFetcher.IsSegmentDone && dataFetcher.MoveNextRow(fetchFirstRow))
				return true;
			if(complexTableReaderIndex == 0)
				return false;
			complexTableReaderIndex --;
			return FetchFromSegment(fetchFirstRow);
		}

		internal SegmentReader GetSegment(int segment)
		{
			return (SegmentReader)setReaderArray[segment];
		}

		private ComplexDiagramEntityRowset ComplexRowset
		{
			get
			{
				// Resolved from the session on every access; it is null if the view's rowset is
				// not a ComplexDiagramEntityRowset.
				ComplexDiagramEntityRowset complexRowset = diagramSession.GetViewRowset(tableView) as ComplexDiagramEntityRowset;
				return complexRowset;
			}
		}
	}
	
	/// <summary>
	/// Reads one segment of a complex table view.
	/// </summary>
	internal class SegmentReader : DataReaderBase
	{
		// reference to the managing ComplexDataReader object
		private ComplexDataReader bufferReader;
		// the position of this reader in the managing reader
		private int bufferReaderLevel;
		// a list of relation readers
		private ArrayList resultRows = new ArrayList();
		// status flag: if the segment has no more rows
		private bool currentReaderFetchOver = true;

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="complexReader">reference to the managing ComplexDataReader</param>
		/// <param name="segmentLevel">the position of this reader in the managing reader</param>
		/// <param name="connection">connection object of out Schema object</param>
		internal SegmentReader(ComplexDataReader complexReader, int segmentLevel, Connection connection) : 
			base(complexReader.DiagramSession, complexReader.TableView, complexReader.Rowset, connection)
		{
			// Shares the managing reader's session, view and rowset but keeps its own connection;
			// segmentLevel is its index and limits the master search to segments before it.
			bufferReader = complexReader;
			bufferReaderLevel = segmentLevel;
		}

		internal void AddRelation(TableView diagEntity, ViewRelation relation, TableView parentDiagramEntity, ParentRelationNode assistBufferFetcher)
		{
			// Each relation becomes a reader that writes one row-number column of the combined
			// row.
			ChildRelationReader sharedRowReader = new ChildRelationReader(diagramSession, diagEntity, 
				connection, relation, parentDiagramEntity, assistBufferFetcher);
			resultRows.Add(sharedRowReader);
		}

		internal void AddMarkedRelation(TableView diagEntity, ViewRelation relation, TableView parentDiagramEntity, TimestampedRelationNode rowsetReader)
		{
			MarkedRelationReader sharedRowReader = new MarkedRelationReader(diagramSession, diagEntity, 
				connection, relation, parentDiagramEntity, rowsetReader);
			resultRows.Add(sharedRowReader);
		}

		internal override void OpenCursor(FilterConditions filterConditions, VirtualFetchInfo refKey, 
			int segmentSize, int key)
		{
			QueryBuilderBase masterRowNode = null;

			// A segment needs at least one relation to read.
			if(resultRows.Count == 0)
				throw new DbAccessException(DataObjectsResources.ObjectHasNoFieldsMessage);

			RelationReaderBase firstRel = (RelationReaderBase) resultRows[0];
			// first try if we can find the owner
			if(firstRel.ParentEntity != null)
			{
				// The first relation's parent is searched for in the earlier segments' open
				// readers, and the first reader that holds it becomes the master of this segment's
				// query.
				for(int i = 0; masterRowNode == null && i < bufferReaderLevel; i ++)
				{
					SegmentReader parentDataFetcher = bufferReader.GetSegment(i);
					foreach(ReaderNode node in parentDataFetcher.RowReader.Nodes)
					{
						if(node.DiagramEntity == firstRel.ParentEntity)
						{
							masterRowNode = parentDataFetcher.RowReader;
							break;
						}
					}
				}
			}
			SqlQueryBuilder soloReader = new TableRowsetReader(this, masterRowNode, filterConditions, refKey, segmentSize, key);
			rowReader = soloReader;
			// Relations are added in list order and each parent is looked up among nodes already
			// added, so a parent relation must come before its children.
			foreach(RelationReaderBase relation in resultRows)
			{
				ReaderNode parentDiagramEntity = null;
				if(relation.ParentEntity != null)
				{
					foreach(ReaderNode boxSearch in soloReader.Nodes)
					{
						if(boxSearch.DiagramEntity == relation.ParentEntity)
						{
							parentDiagramEntity = boxSearch;
							break;
						}
					}
					if(parentDiagramEntity == null)
					{
						// Only the first relation may take its parent from the master reader; any
						// other missing parent throws. If the master lacks it too, the first
						// relation is added with no parent node.
						if(relation != firstRel)
							throw new DbAccessException(DataObjectsResources.IncorrectCompositeJoinsMessage);
						if(masterRowNode != null)
						{
							foreach(ReaderNode boxSearch in masterRowNode.Nodes)
							{
								if(boxSearch.DiagramEntity == relation.ParentEntity)
								{
									parentDiagramEntity = boxSearch;
									break;
								}
							}
						}
					}
				}
				soloReader.AddViewNode(relation.TableView, parentDiagramEntity, relation.Relation);
			}
		}

		internal override int ReadRow(QueryBuilderBase awareReader, bool callback)
		{
			// Rows come from ComplexDataReader through FillSegmentValues, not from here.
			return -1;
		}

		internal void AdvanceSegment()
		{
			// Done when the reader reports no more segments; it is true before the first call.
			currentReaderFetchOver = !rowReader.HasMoreSegments();
		}

		internal void FillSegmentValues(object[] rowsTable, bool callback)
		{
			// When the segment is done, each relation writes -1 instead of reading the current
			// row.
			for(int i = 0; i < resultRows.Count; i ++)
				GetRelationReader(i).WriteRelatedValues(rowReader, rowsTable, IsSegmentDone, callback);
		}

		internal void CaptureRowValues(ArrayList rows)
		{
			object[] Row = new object[rowReader.FieldCount];
			for(int i = 0; i < rowReader.FieldCount; i ++)
				Row[i] = rowReader[i];
			rows.Add(Row);
		}

		private RelationReaderBase GetRelationReader(int index)
		{
			return (RelationReaderBase)resultRows[index];
		}

		internal bool IsSegmentDone
		{
			get {return currentReaderFetchOver;}
		}
	}

	/// <summary>
	/// reads the rows of a table view related to a parent table view
	/// </summary>
	internal abstract class RelationReaderBase : ErrorColumnReader
	{
		// the relation to the parent table view
		private ViewRelation parentRelation;
		// the parent table view
		private TableView parentDiagramEntity;

		/// <summary>
		/// Passes a null rowset to the base, since results go into the combined row given to
		/// WriteRelatedValues and table rows into the inner reader's rowset.
		/// </summary>
		internal RelationReaderBase(C1.Data.InternalImpl.DiagramSession diagramSession, TableView diagEntity,
			Connection connection, ViewRelation relation, TableView parentDiagramEntity, RelationNode rowsetRef) :
			base(diagramSession, diagEntity, null, connection, rowsetRef)
		{
			parentRelation = relation;
			this.parentDiagramEntity = parentDiagramEntity;
		}

		internal virtual void WriteRelatedValues(QueryBuilderBase reader, object[] rowsTable, bool endOfCycle, bool callback)
		{
			// At the end of a segment's cycle the column gets -1 and nothing is read.
			if(endOfCycle)
			{
				rowsTable[errorColumnMap.RowNoOrdinal] = -1;
				return;
			}
			int rowNo = simpleReader.ReadRow(reader, callback);
			rowsTable[errorColumnMap.RowNoOrdinal] = rowNo;
			// When the row was found by key rather than added, the binding's Enabled flag is
			// turned off.
			if(simpleReader.RowInserted == false)
				errorColumnMap.Enabled = false;
		}

		internal ViewRelation Relation
		{
			get {return parentRelation;}
		}

		internal TableView ParentEntity
		{
			get {return parentDiagramEntity;}
		}
	}

	internal class ChildRelationReader : RelationReaderBase
	{
		internal ChildRelationReader(C1.Data.InternalImpl.DiagramSession diagramSession, TableView diagEntity,
			Connection connection, ViewRelation relation, TableView parentDiagramEntity, ParentRelationNode rowsetRef) :
			base(diagramSession, diagEntity, connection, relation, parentDiagramEntity, rowsetRef)
		{
		}
	}

	internal class MarkedRelationReader : RelationReaderBase
	{
		private TimestampedRelationNode timestampNode;

		internal MarkedRelationReader(C1.Data.InternalImpl.DiagramSession diagramSession, TableView diagEntity,
			Connection connection, ViewRelation relation, TableView parentDiagramEntity, TimestampedRelationNode rowsetRef) :
			base(diagramSession, diagEntity, connection, relation, parentDiagramEntity, rowsetRef)
		{
			// Used to clear the timestamp column of each combined row.
			timestampNode = rowsetRef;
		}

		internal override void WriteRelatedValues(QueryBuilderBase reader, object[] rowsTable, bool endOfCycle, bool callback)
		{
			base.WriteRelatedValues(reader, rowsTable, endOfCycle, callback);
			// Written after the base call, so the column is 0 even for rows where the segment is
			// done.
			rowsTable[timestampNode.TimestampOrdinal] = 0;
		}
	}

	/// <summary>
	/// represents a field of a reader node
	/// </summary>
	internal class ReaderField
	{
		// the node that owns this field
		protected ReaderNode ownerRowReaderNode;
		// position of the field in the node
		protected int fieldNo;
		// the schema field
		protected TableField entityField;
		// alias of the field
		protected string sqlPhrase = "";
		// ordinal of the field in the result
		protected int tableViewRefFlag = -1;
		
		internal ReaderField(ReaderNode rowReaderNode, int fieldNo, TableField entityField)
		{
			this.ownerRowReaderNode = rowReaderNode;
			this.fieldNo = fieldNo;
			// fieldNo is the field's position in the node's table.
			this.entityField = entityField;
		}

		internal TableField Field
		{
			get{return entityField;}
		}

		internal string Alias
		{
			get { return sqlPhrase;}
			set{sqlPhrase = value;}
		}

		internal int Ordinal
		{
			// Holds -1 until a row reader sets it.
			get {return tableViewRefFlag;}
			set{tableViewRefFlag = value;}
		}

		internal string DbName
		{
			get
			{
				// Empty for a missing field or for one that is not a DbTableField.
				if (entityField == null)
					return "";
				DbTableField dbField = entityField as DbTableField;
				if (dbField != null)
					return dbField.DbFieldName;
				return "";
			}
		}

		internal object Value
		{
			// Read from the owning node's row reader on each access, so it reflects that reader's
			// current row.
			get {return ownerRowReaderNode.RowReader.GetFieldValue(this);}
		}

		internal bool IsIncluded
		{
			// Also decided by the owning row reader, which is what tells ReadRow whether a value
			// was returned.
			get { return ownerRowReaderNode.RowReader.IsFieldUsed(this); }
		}

		internal ReaderNode Node 
		{
			get {return ownerRowReaderNode;}
		}
	}

	/// <summary>
	/// A collection of ReaderField objects.
	/// </summary>
	internal class ReaderFieldCollection : System.Collections.CollectionBase
	{
		internal ReaderFieldCollection()
		{
		}

		/// <summary>
		/// Gives the indexer the metadata name Item.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Item")]
		internal ReaderField this[int iLoc]
		{
			get {return (ReaderField)List[iLoc];}
		}

		internal void AddField(ReaderField field)
		{
			List.Add(field);
		}
	}

	/// <summary>
	/// represents a table view or a table read by a row reader
	/// </summary>
	internal class ReaderNode
	{
		// row reader who owns ourself
		protected QueryBuilderBase owner;
		// the table view
		protected TableView diagramEntity;
		// the table
		protected Table entity;
		// the parent node
		protected ReaderNode ownerRowReaderNode;
		// the fields of the table
		protected ReaderFieldCollection viewFields;
		private JoinConditionCollection joinConditions;
		private ViewRelation parentRelation;
		private SimpleRelation simpleRelation;

		/// <summary>
		/// For a table view joined under parent by rel; when rel is given, its join conditions and,
		/// if it is a SimpleRelation, that relation are kept.
		/// </summary>
		internal ReaderNode(QueryBuilderBase rowReader, TableView diagEntity, ReaderNode parent, ViewRelation rel)
		{
			this.owner = rowReader;
			this.diagramEntity = diagEntity;
			this.entity = diagramEntity.Table;
			this.ownerRowReaderNode = parent;
			this.parentRelation = rel;
			if(parentRelation != null)
			{
				simpleRelation = parentRelation.Relation as SimpleRelation;
				joinConditions = parentRelation.GetJoinConditionsForView();
			}
			InitFields();
		}

		/// <summary>
		/// For a bare table with no view, parent or relation, so DiagramEntity and the relation
		/// members stay null.
		/// </summary>
		internal ReaderNode(QueryBuilderBase rowReader, Table entity)
		{
			this.owner = rowReader;
			this.diagramEntity = null;
			this.entity = entity;
			InitFields();
		}

		private void InitFields()
		{
			viewFields = new ReaderFieldCollection();
			// One ReaderField per table field in table order, so Fields[i] is table field i;
			// SimpleTableReader relies on that order.
			for(int i = 0; i < entity.Fields.Count; i ++)
			{
				TableField enField = entity.Fields[i];
				ReaderField field = new ReaderField(this, i, enField);
				viewFields.AddField(field);
			}
		}

		internal QueryBuilderBase RowReader
		{
			get {return owner;}
		}

		internal TableView DiagramEntity
		{
			get {return diagramEntity;}
		}

		internal Table Table
		{
			get {return entity;}
		}

		internal ReaderNode ParentNode
		{
			get {return ownerRowReaderNode;}
		}

		internal ReaderFieldCollection Fields
		{
			get {return viewFields;}
		}

		internal JoinConditionCollection JoinConditions
		{
			get {return joinConditions;}
		}

		internal SimpleRelation SimpleRelation
		{
			get {return simpleRelation;}
		}

		internal ViewRelation ViewRelation
		{
			get {return parentRelation;}
		}

		internal string EntityName
		{
			get
			{
				// Nodes built from a bare table have no view, so they use the table name.
				if(diagramEntity == null)
					return entity.Name;
				return diagramEntity.Name;
			}
		}
	}
}
