namespace App.Data
{
	// Represents a data row. Conforms to ICustomTypeDescriptor interface.
	/// <summary>
	/// Represents an object that is a current item for an object implementing the
	/// App.Data.DataItem interface. Corresponds to data entity.
	/// </summary>
	public class C1DataRow : System.ComponentModel.ICustomTypeDescriptor, System.ComponentModel.IEditableObject, System.ComponentModel.IDataErrorInfo
	{
		#region ICustomTypeDescriptor interface members
		System.ComponentModel.AttributeCollection System.ComponentModel.ICustomTypeDescriptor.GetAttributes ()
		{
			return new System.ComponentModel.AttributeCollection (new System.Attribute[0]);
		}

		string System.ComponentModel.ICustomTypeDescriptor.GetClassName ()
		{
			return null;
		}
		
		string System.ComponentModel.ICustomTypeDescriptor.GetComponentName ()
		{
			return null;
		}
		
		System.ComponentModel.TypeConverter System.ComponentModel.ICustomTypeDescriptor.GetConverter ()
		{
			return null;
		}
		
		System.ComponentModel.EventDescriptor System.ComponentModel.ICustomTypeDescriptor.GetDefaultEvent ()
		{
			return null;
		}
		
		System.ComponentModel.PropertyDescriptor System.ComponentModel.ICustomTypeDescriptor.GetDefaultProperty ()
		{
			return null;
		}
		
		object System.ComponentModel.ICustomTypeDescriptor.GetEditor (System.Type c)
		{
			return null;
		}
		
		System.ComponentModel.EventDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetEvents ()
		{
			return null;
		}
		
		System.ComponentModel.EventDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetEvents (System.Attribute[] c)
		{
			return null;
		}
		
		System.ComponentModel.PropertyDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetProperties ()
		{
			return rowItem.Rowset.Rows.GetItemProperties (null);
		}
		
		System.ComponentModel.PropertyDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetProperties (System.Attribute[] c)
		{
			return rowItem.Rowset.Rows.GetItemProperties (null);
		}
		
		object System.ComponentModel.ICustomTypeDescriptor.GetPropertyOwner (System.ComponentModel.PropertyDescriptor c)
		{
			return this;
		}
		#endregion

		#region IEditableObject interface members
		void System.ComponentModel.IEditableObject.BeginEdit()
		{
			this.BeginEdit();
		}

		void System.ComponentModel.IEditableObject.EndEdit()
		{
			this.EndEdit();
		}

		void System.ComponentModel.IEditableObject.CancelEdit()
		{
			this.CancelEdit();
		}
		#endregion

		#region IDataErrorInfo interface members
		string System.ComponentModel.IDataErrorInfo.Error
		{
			get
			{
				return ((System.ComponentModel.IDataErrorInfo)rowItem).Error;
			}
		}

		string System.ComponentModel.IDataErrorInfo.this[string columnName]
		{
			get
			{
				return ((System.ComponentModel.IDataErrorInfo)rowItem)[columnName];
			}
		}
		#endregion

		internal BaseLogic Logic
		{
			get
			{
				C1DataTable dataTable = this.DataTable;
				if (dataTable == null)
					return null;
				return dataTable.Logic;
			}
		}

		#region Public methods

		/// <summary>
		/// Gets a value indicating whether a specified row version exists. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.HasVersion", "Gets a value indicating whether a specified row version exists.")]
		public bool HasVersion (DataRowVersionEnum version)
		{
			return rowItem.HasVersionRecursive (version);
		}
		
		/// <summary>
		/// Begins an edit operation on the row. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.BeginEdit", "Begins an edit operation on the row.")]
		public void BeginEdit ()
		{
			rowItem.ApplyBeginEdit (false);
		}

		/// <summary>
		/// Ends the edit on the row
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.EndEdit", "Ends the edit on the row")]
		public void EndEdit ()
		{
			((System.ComponentModel.IEditableObject)rowItem).EndEdit ();
		}
		
		/// <summary>
		/// Cancels the current edit on the row. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.CancelEdit", "Cancels the current edit on the row.")]
		public void CancelEdit ()
		{
			((System.ComponentModel.IEditableObject)rowItem).CancelEdit ();
		}

		/// <summary>
		/// Deletes the row. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Delete", "Deletes the row.")]
		public void Delete ()
		{
			rowItem.Delete ();
		}

		/// <summary>
		/// Commits all the changes made to this row since it was filled with data or the last
		/// time AcceptChanges or RejectChanges was called. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.AcceptChanges", "Commits all the changes made to this row since it was filled with data or the last time AcceptChanges or RejectChanges was called.")]
		public void AcceptChanges ()
		{
			// Accepting changes is refused whenever any rowset that references this one is a
			// parent relation node, so the check runs before anything is committed and a refused
			// call leaves the row untouched.
			foreach (RowsetReference rs in rowItem.Rowset.ReferencingRowsets)
			{
				if (rs is ParentRelationNode)
					throw new InvalidDataOperationException (DataObjectsResources.AcceptChangesOneToManyMessage);
			}
			// A pending edit is ended first so that its proposed values become current and are
			// committed by the accept below, rather than being left behind in edit mode.
			if (rowItem.StorageRow.HasVersion (System.Data.DataRowVersion.Proposed))
				EndEdit ();

			C1DataRow dataRowToSignal = null;
			{
				// The state is read before accepting, because once changes are accepted the
				// Deleted, Added or Modified state no longer shows which kind of change was
				// committed.
				DataRowStateEnum rowState = RowState;

				{
					SimpleDiagramEntityRowset rs = rowItem.Rowset as SimpleDiagramEntityRowset;
					// For a deleted row the related simple entity row has to be captured now,
					// because after the accept the deleted row can no longer reach it.
					if (rowState == DataRowStateEnum.Deleted && rs != null && rowItem.SimpleEntityRow != null)
					{
						dataRowToSignal = rowItem.SimpleEntityRow.UserRow;
					}

					rowItem.AcceptChangesRecursive ();
					switch (rowState)
					{
					// For every state except Detached and Deleted, the related row is looked up
					// after the accept so that it reflects the committed values.
					default:
						if (rs != null) {
							DataItem targetEntity = rowItem.FindRelatedRow (rs.SimpleEntityRef);
							if (targetEntity != null) {
								dataRowToSignal = targetEntity.UserRow;
							}
						}
						break;
					case DataRowStateEnum.Detached:
					case DataRowStateEnum.Deleted:
						break;
					}
				}
			}
			// Notifications.
			{
				// Notification runs last, after the row and any related row are in their final
				// state, so listeners see committed data; dataRowToSignal may still be null here.
				C1DataSet dataSet = DataTable.DataSet;
				dataSet.SchemaDefComp.RouteRowChanged (dataSet.DiagramSession, dataSet.DataSetDef, DataTable, this, dataRowToSignal);
			}
		}
        
        /// <summary>
        /// Rolls back all changes made to this row since it was filled with data or the last
        /// time AcceptChanges or RejectChanges was called. 
        /// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.RejectChanges", "Rolls back all changes made to this row since it was filled with data or the last time AcceptChanges or RejectChanges was called.")]
		public void RejectChanges ()
		{
			// Rejecting changes is allowed only for rows of simple rowsets; complex entity rowsets
			// of either kind throw before any state changes.
			if (rowItem.Rowset is ComplexEntityRowset || rowItem.Rowset is ComplexDiagramEntityRowset)
				throw new InvalidDataOperationException (DataObjectsResources.RejectChangesSimpleOnlyMessage);
			foreach (RowsetReference rs in rowItem.Rowset.ReferencingRowsets)
			{
				if (rs is ParentRelationNode)
					throw new InvalidDataOperationException (DataObjectsResources.RejectChangesOneToManyMessage);
			}
            // A pending edit is cancelled first so that proposed values are dropped before the row
            // is restored.
            if (rowItem.StorageRow.HasVersion(System.Data.DataRowVersion.Proposed))
                CancelEdit();
            
			C1DataRow dataRowToSignal = null;
			{
				// The state is captured before reinsertion, because rejecting changes replaces it.
				DataRowStateEnum rowState = RowState;
						
				{
					SimpleDiagramEntityRowset rs = rowItem.Rowset as SimpleDiagramEntityRowset;
					// For an added row the related row is looked up before reinsertion, because
					// rejecting an added row removes the values used to find it.
					if (rowState == DataRowStateEnum.Added && rs != null)
					{
						DataItem targetEntity = rowItem.FindRelatedRow (rs.SimpleEntityRef);
						if (targetEntity != null) {
							dataRowToSignal = targetEntity.UserRow;
						}
					}

					rowItem.ReinsertRow ();
					switch (rowState)
					{
					// Added and Detached rows get no lookup after reinsertion; any related row for
					// an added row was already captured above.
					case DataRowStateEnum.Added:
					case DataRowStateEnum.Detached:
						break;
					default:
						if (rs != null) {
							DataItem targetEntity = rowItem.FindRelatedRow (rs.SimpleEntityRef);
							if (targetEntity != null) {
								dataRowToSignal = targetEntity.UserRow;
							}
						}
						break;
					}
				}
			}
			// The rowset is refreshed after reinsertion and before notification, so listeners see
			// the restored rows.
			rowItem.Rowset.Refresh ();
			// Notifications.
			{
				C1DataSet dataSet = DataTable.DataSet;
				dataSet.SchemaDefComp.RouteRowDeleted (dataSet.DiagramSession, dataSet.DataSetDef, DataTable, this, dataRowToSignal);
			}
		}

		/// <summary>
		/// Refreshes field values in the row. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Refresh", "Refreshes field values in the row.")]
		public void Refresh ()
		{
			rowItem.ApplyRowOperation ();
		}

		/// <summary>
		/// Gets the parent row of this C1DataRow using the specified C1Relation. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.GetParentRow", "Gets the parent row of this C1DataRow using the specified relation.")]
		public C1DataRow GetParentRow (string relationName)
		{
			// An unknown relation name is an error, while a known relation that has no parent row
			// for this row returns null.
			InternalRowset rs = rowItem.Rowset.GetParentRowset (relationName);
			if (rs == null) {
				throw new System.ArgumentException ();
			}
			// Any index outside the parent rowset's range means there is no parent row, so null is
			// returned instead of throwing.
			int row = rowItem.Rowset.GetParentRow (relationName, rowItem.RowNo);
			if (row < 0 || row >= rs.Rows.Count)
				return null;
			DataItem item = (DataItem) rs.Rows[row];
			return item.UserRow;
		}

		/// <summary>
		/// Gets the parent row of this C1DataRow using the specified C1Relation. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.GetParentRow", "Gets the parent row of this C1DataRow using the specified relation.")]
		public C1DataRow GetParentRow ()
		{
			// The empty name is passed through as the relation name; its meaning depends on how
			// the rowset resolves relation names.
			return GetParentRow ("");
		}

		/// <summary>
		/// Gets the child rows of this C1DataRow using the specified C1Relation. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.GetChildRows", "Gets the child rows of this C1DataRow using the specified relation.")]
		public C1DataRow[] GetChildRows (string relationName)
		{
			InternalRowset rs = rowItem.Rowset.GetChildRowset (relationName);
			if (rs == null) {
				throw new System.ArgumentException ();
			}
			// A null index array means there are no children, and an empty array is returned so
			// callers never get null.
			int[] rows = rowItem.Rowset.GetChildRows (relationName, rowItem.RowNo);
			if (rows == null)
				return new C1DataRow[0];
			C1DataRow[] result = new C1DataRow[(uint) rows.Length];
			for (int i = 0; i < rows.Length; i++)
			{
				result[i] = ((DataItem) rs.Rows[rows[i]]).UserRow;
			}
			return result;
		}

		/// <summary>
		/// Gets the child rows of this C1DataRow using the specified C1Relation. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.GetChildRows", "Gets the child rows of this C1DataRow using the specified relation.")]
		public C1DataRow[] GetChildRows ()
		{
			return GetChildRows ("");
		}

		/// <summary>
		/// Gets a value indicating whether the specified field contains a null value 
		/// in this row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.IsNull", "Gets a value indicating whether the specified field contains a null value in this row.")]
		public bool IsNull (int fieldIndex)
		{
			// Null here means DBNull, compared by reference to the single DBNull instance; a C#
			// null value does not count.
			return this[fieldIndex] == System.Convert.DBNull;
		}

		/// <summary>
		/// Gets a value indicating whether the specified field contains a null value 
		/// in this row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.IsNull", "Gets a value indicating whether the specified field contains a null value in this row.")]
		public bool IsNull (string fieldName)
		{
			return this[fieldName] == System.Convert.DBNull;
		}
	
		/// <summary>
		/// Sets the value of the specified field to null. 
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.SetNull", "Sets the value of the specified field to null.")]
		public void SetNull (DataField field)
		{
			// The value is written by ordinal without checking that the field belongs to this
			// row's table.
			rowItem.SetFieldValue (field.Ordinal, System.Convert.DBNull);
		}

		/// <summary>
		/// Clears the errors for the row, including the RowError and errors set with SetFieldError.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.ClearErrors", "Clears the errors for the row, including the RowError and errors set with SetFieldError.")]
		public void ClearErrors ()
		{
			rowItem.ClearFieldErrors ();
			// The row error is reset to an empty string, not null; HasErrors treats both as no
			// error.
			rowItem.RowErrorMessage = "";
		}

		/// <summary>
		/// Gets an array of columns that have errors.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.GetFieldsInError", "Gets an array of fields that have errors in this row.")]
		public DataField[] GetFieldsInError ()
		{
			System.Collections.ArrayList errors = new System.Collections.ArrayList ();
			foreach (FieldBase field in rowItem.Rowset.Fields)
			{
				// A field counts as in error when its error text for this row is neither null nor
				// empty.
				if (!ValueConverter.IsNullOrEmpty (field.GetRowText (this.RowItem)))
					errors.Add (field.DataFieldObject);
			}
			return (DataField[]) errors.ToArray (typeof (DataField));
		}

		/// <summary>
		/// Gets the error description for a column.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.GetFieldError", "Gets the error description for a field.")]
		public string GetFieldError (int fieldIndex)
		{
			// The index is checked against the field count here so that a bad index throws
			// ArgumentException before any field is accessed.
			if (fieldIndex < 0 || fieldIndex >= rowItem.Rowset.Fields.Count)
			{
				throw new System.ArgumentException();
			}
			DataField field = rowItem.Rowset.Fields[fieldIndex].DataFieldObject;
			return this.GetFieldError (field);
		}

		/// <summary>
		/// Gets the error description for a column.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.GetFieldError", "Gets the error description for a field.")]
		public string GetFieldError (string fieldName)
		{
			// IndexOf returns -1 for an unknown name, which is turned into ArgumentException.
			int fieldIndex = rowItem.Rowset.Fields.IndexOfField (fieldName);
			if (fieldIndex == -1)
			{
				throw new System.ArgumentException();
			}
			return this.GetFieldError (fieldIndex);
		}

		/// <summary>
		/// Gets the error description for a column.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.GetFieldError", "Gets the error description for a field.")]
		public string GetFieldError (DataField field)
		{
			// A field from another table is refused, because its ordinal would point at a
			// different column in this row.
			if (field.DataTable != this.DataTable)
			{
				throw new System.ArgumentException (DataObjectsResources.DataFieldOtherTableMessage);
			}
			return field.FieldImpl.GetRowText (this.RowItem);
		}

		/// <summary>
		/// Sets the error description for a column.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.SetFieldError", "Sets the error description for a field in the row.")]
		public void SetFieldError (int fieldIndex, string errorMsg)
		{
			// This overload passes the index through without any range check of its own.
			rowItem.SetFieldError (fieldIndex, errorMsg);
		}
		
		/// <summary>
		/// Sets the error description for a column.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.SetFieldError", "Sets the error description for a field in the row.")]
		public void SetFieldError (string fieldName, string errorMsg)
		{
			int fieldIndex = rowItem.Rowset.Fields.IndexOfField (fieldName);
			if (fieldIndex == -1)
			{
				throw new System.ArgumentException();
			}
			rowItem.SetFieldError (fieldIndex, errorMsg);
		}

		/// <summary>
		/// Sets the error description for a column.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.SetFieldError", "Sets the error description for a field in the row.")]
		public void SetFieldError (DataField field, string errorMsg)
		{
			if (field.DataTable != this.DataTable)
			{
				throw new System.ArgumentException (DataObjectsResources.DataFieldOtherTableMessage);
			}
			rowItem.SetFieldError (field.Ordinal, errorMsg);
		}

		/// <summary>
		/// Allows to change RowState from Unmodified to Modified without changing field values.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.SetRowStateModified", "Allows to change RowState from Unmodified to Modified without changing field values.")]
		public void SetRowStateModified ()
		{
			// Marks the row as Modified when it is Unmodified, without changing field values.
			rowItem.RefreshRowState ();
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets the DataTable to which the row belongs.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.DataTable", "Gets the C1DataTable to which the row belongs.")]
		public C1DataTable DataTable
		{
			get 
			{ 
 				// The owning table is reached through the rowset, so it follows the rowset this
 				// row item currently belongs to.
 				return rowItem.Rowset.UserRowsetObj; 
 			}
 		}

		/// <summary>
		/// Gets or sets the data stored in the row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Item", "Gets or sets the data stored in the row in one of the fields.")]
		public object this[int fieldIndex]
		{
			get
			{
				return rowItem[fieldIndex];
			}
			set
			{
				rowItem[fieldIndex] = value;
			}
		}
	
		/// <summary>
		/// Gets or sets the data stored in the row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Item", "Gets or sets the data stored in the row in one of the fields.")]
		public object this[string fieldName]
		{
			get
			{
				return rowItem[fieldName];
			}
			set
			{
				rowItem[fieldName] = value;
			}
		}

		/// <summary>
		/// Gets or sets the data stored in the specified field in this row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Item", "Gets or sets the data stored in the row in one of the fields.")]
		public object this[DataField field]
		{
			get
			{
				if (field.DataTable != this.DataTable)
				{
					throw new System.ArgumentException (DataObjectsResources.DataFieldOtherTableMessage);
				}
				return rowItem[field.Ordinal];
			}
			set
			{
				if (field.DataTable != this.DataTable)
				{
					throw new System.ArgumentException (DataObjectsResources.DataFieldOtherTableMessage);
				}
				rowItem[field.Ordinal] = value;
			}
		}	

		/// <summary>
		/// Gets or sets the data stored in the row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Item", "Gets or sets the data stored in the row in one of the fields.")]
		public object this[int fieldIndex, DataRowVersionEnum version]
		{
			get
			{
				return rowItem[fieldIndex, version];
			}
		}
	
		/// <summary>
		/// Gets or sets the data stored in the row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Item", "Gets or sets the data stored in the row in one of the fields.")]
		public object this[string fieldName, DataRowVersionEnum version]
		{
			get
			{
				return rowItem[fieldName, version];
			}
		}

		/// <summary>
		/// Gets or sets the data stored in the specified field in this row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Item", "Gets or sets the data stored in the row in one of the fields.")]
		public object this[DataField field, DataRowVersionEnum version]
		{
			get
			{
				if (field.DataTable != this.DataTable)
				{
					throw new System.ArgumentException (DataObjectsResources.DataFieldOtherTableMessage);
				}
				return rowItem[field.Ordinal, version];
			}
		}	

		/// <summary>
		/// Gets or sets all of the data in this row through an array.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.ItemArray", "Gets or sets all of the field values for this row through an array.")]
		public object[] ItemArray
		{
			get
			{
				// The array is sized from the field count, so it holds one value per field in
				// field order.
				object[] result = new object [rowItem.Rowset.Fields.Count];
				for (int i = 0; i < rowItem.Rowset.Fields.Count; i++)
				{
					result[i] = this[i];
				}
				return result;
			}
			set
			{
				// Copies at most as many values as both the array and the field list hold; extra
				// array items are ignored and fields past the array's end keep their values. Each
				// value goes through the indexer, so the field-change events run once for every
				// field.
				for (int i = 0; i < rowItem.Rowset.Fields.Count && i < value.Length; i++)
				{
					this[i] = value[i];
				}
			}
		}

		/// <summary>
		/// Gets the current state of the row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.RowState", "Gets the current state of the row.")]
		public DataRowStateEnum RowState
		{
			get
			{
				return rowItem.RowStatus;
			}
		}

		/// <summary>
		/// Gets a value indicating whether there are errors in some of the row field values.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.HasErrors", "Gets a value indicating whether there are errors in some of the row field values.")]
		public bool HasErrors
		{
			get
			{
				// The row error is checked first; field errors are looked at only when the row
				// error is null or empty.
				if (!ValueConverter.IsNullOrEmpty(rowItem.RowErrorMessage))
					return true;
				foreach (FieldBase field in rowItem.Rowset.Fields)
				{
					if (!ValueConverter.IsNullOrEmpty (field.GetRowText (this.RowItem)))
						return true;
				}
				return false;
			}
		}
	
		/// <summary>
		/// Gets or sets the custom error description for a row.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.RowError", "Gets or sets the custom error description for a row.")]
		public string RowError
		{
			get
			{
				return rowItem.RowErrorMessage;
			}
			set
			{
				rowItem.RowErrorMessage = value;
			}
		}
	
		/// <summary>
		/// For a row in edit mode, gets a value indicating 
		/// whether at least one of row values has been changed.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Modified", "For a row in edit mode, gets a value indicating whether at least one of row values has been changed.")]
		public bool Modified
		{
			get 
			{
				// A null list of changed field indexes is treated the same as an empty one.
				return rowItem.ChangedFieldIndexes != null && rowItem.ChangedFieldIndexes.Count != 0;
			}
		}
		#endregion

		#region Data table custom logic methods 

		/// <summary>
		/// Gets called before the field data is changed. Can be overriden.
		/// </summary>
		protected internal virtual void OnPreFieldChanged (int fieldNo, ref object val)
		{
			// Table logic runs before the table sources, and both receive the value by reference,
			// so each can replace the value that is finally stored.
			if (this.Logic != null)
				this.Logic.RaiseBeforeFieldChange(this, fieldNo, ref val);
			// Every table source that references the table is notified in turn, and a later source
			// sees any value replaced by an earlier one.
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources)
				dts.RaiseBeforeFieldChange (this, fieldNo, ref val);
		}

		/// <summary>
		/// Gets called after the field data is changed. Can be overriden.
		/// </summary>
		protected internal virtual void OnPostFieldChanged (int fieldNo, object val, object oldVal)
		{
			if (this.Logic != null)
				this.Logic.OnPostFieldChanged (this, fieldNo, val, oldVal);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseAfterFieldChange (this, fieldNo, val, oldVal);
			}
		}

		/// <summary>
		/// Gets called after changes are made to data in C1DataRow.
		/// </summary>
		protected internal virtual void OnAfterChanges ()
		{
			if (this.Logic != null)
				this.Logic.RaiseAfterChanges (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseAfterChanges (this);
			}
		}

		/// <summary>
		/// Gets called before the BeginEdit method is called. Can be overriden.
		/// </summary>
		protected internal virtual void OnPreBeginEdit()
		{
			if (this.Logic != null)
				this.Logic.RaiseBeforeBeginEdit (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseBeforeBeginEdit (this);
			}
		}

		/// <summary>
		/// Gets called after the BeginEdit method is called. Can be overriden.
		/// </summary>
		protected internal virtual void OnPostBeginEdit()
		{
			if (this.Logic != null)
				this.Logic.RaiseAfterBeginEdit (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseAfterBeginEdit (this);
			}
		}

		/// <summary>
		/// Gets called before the EndEdit method is called. Can be overriden.
		/// </summary>
		protected internal virtual void OnPreEndEdit(bool modified)
		{
			if (this.Logic != null)
				this.Logic.RaiseBeforeEndEdit (this, modified);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseBeforeEndEdit (this, modified);
			}
		}

		/// <summary>
		/// Gets called after the EndEdit method is called. Can be overriden.
		/// </summary>
		protected internal virtual void OnPostEndEdit(bool modified)
		{
			if (this.Logic != null)
				this.Logic.RaiseAfterEndEdit (this, modified);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseAfterEndEdit (this, modified);
			}
		}
	
		/// <summary>
		/// Gets called before the CancelEdit method is called. Can be overriden.
		/// </summary>
		protected internal virtual void OnPreCancelEdit()
		{
			if (this.Logic != null)
				this.Logic.RaiseBeforeCancelEdit (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseBeforeCancelEdit (this);
			}
		}

		/// <summary>
		/// Gets called after the CancelEdit method is called. Can be overriden.
		/// </summary>
		protected internal virtual void OnPostCancelEdit()
		{
			if (this.Logic != null)
				this.Logic.RaiseAfterCancelEdit (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseAfterCancelEdit (this);
			}
		}

		/// <summary>
		/// Gets called before the changed data is committed.
		/// </summary>
		protected internal virtual void OnPreEndAddNew()
		{
			if (this.Logic != null)
				this.Logic.RaiseBeforeEndAddNew (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseBeforeEndAddNew (this);
			}
		}
		
		/// <summary>
		/// Gets called when changed data is committed.
		/// </summary>
		protected internal virtual void OnPostEndAddNew()
		{
			if (this.Logic != null)
				this.Logic.RaiseAfterEndAddNew (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseAfterEndAddNew (this);
			}
		}

		/// <summary>
		/// Gets called before first change is made to a row.
		/// </summary>
		protected internal virtual void OnPreFirstChange()
		{
			if (this.Logic != null)
				this.Logic.RaiseBeforeFirstChange (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseBeforeFirstChange (this);
			}
		}
		
		/// <summary>
		/// Gets called when first change is made to a row.
		/// </summary>
		protected internal virtual void OnPostFirstChange()
		{
			if (this.Logic != null)
				this.Logic.RaiseAfterFirstChange (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseAfterFirstChange (this);
			}
		}
			
		/// <summary>
		/// Gets called after a new row was added to a rowset of ComplexRowset class,
		/// if the rowset is a child rowset.
		/// </summary>
		protected internal virtual void OnPostAddNew(DataItem parentRow)
		{
			if (this.Logic != null)
				this.Logic.RaiseAfterAddNew (this, parentRow == null ? null : parentRow.UserRow);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseAfterAddNew (this, parentRow == null ? null : parentRow.UserRow);
			}
		}
			
		/// <summary>
		/// Gets called before the row is marked as deleted.
		/// </summary>
		protected internal virtual void OnPreDelete()
		{
			if (this.Logic != null)
				this.Logic.RaiseBeforeDelete (this);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseBeforeDelete (this);
			}
		}
			
		/// <summary>
		/// Gets called after the row is deleted and permanently removed.
		/// </summary>
		protected internal virtual void OnPostDelete(object[] values)
		{
			if (this.Logic != null)
				this.Logic.RaiseAfterDelete (this, values);
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.RaiseAfterDelete (this, values);
			}
		}
			
		/// <summary>
		/// Gets called before a value in a nested data set field is requested.
		/// </summary>
		protected internal virtual void OnGetChildRows(ref System.Collections.ArrayList list, string relationName)
		{
			// Table sources add their rows before data set logic adds its own, so the list is
			// filled in that order.
			foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
				dts.OnGetChildRows (this, ref list, relationName);
			}
			C1DataSetLogic replaced = this.Logic as C1DataSetLogic;
			if (replaced != null) {
				replaced.RaiseGetChildRows (this, relationName, ref list);
			}
		}
			
		/// <summary>
		/// Gets called before a reference field record is searched.
		/// </summary>
		protected internal virtual C1DataRow OnGetParentRow(string relationName)
		{
			C1DataRow dataRow = null;
			// Data set logic is asked first; table sources are consulted only when it finds
			// nothing, and the first source that returns a row wins.
			C1DataSetLogic replaced = this.Logic as C1DataSetLogic;
			if (replaced != null) {
				dataRow = replaced.RaiseGetParentRow (this, relationName);
			}
			if (dataRow == null) {
				foreach (BaseDataTableSource dts in this.DataTable.ReferencingSources) {
					dataRow = dts.OnGetParentRow (this, relationName);
					if (dataRow != null)
						break;
				}
			}
			return dataRow;
		}
		#endregion

		#region IReferencerTo implementation.
		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Never)]
		public object GetFieldValueNotNull(int fieldIndex)
		{
			// The value is read from the Current version; the flags passed here select the
			// not-null conversion behaviour.
			return rowItem.GetFieldValueConverted(fieldIndex, false, DataRowVersionEnum.Current, true);
		}

		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Never)]
		public void SetFieldValue(int fieldIndex, object value)
		{
			this[fieldIndex] = value;
		}

		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Never)]
		public bool IsFieldValueNull(int fieldIndex)
		{
			return IsNull(fieldIndex);
		}

		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Never)]
		public void SetFieldValueNull(int fieldIndex)
		{
			// The field is looked up by index and routed through SetNull, so the value is set to
			// DBNull, not to a C# null.
			FieldBase fieldDef = rowItem.Rowset.Fields[fieldIndex];
			this.SetNull (fieldDef.DataFieldObject);
		}
	
		[System.ComponentModel.EditorBrowsable (System.ComponentModel.EditorBrowsableState.Never)]
		public bool CheckFullRowsetName(string diagramName, string entityName)
		{
			string ownerName, name;
			rowItem.Rowset.GetFullRowsetName(out ownerName, out name);
			// Both the owner name and the rowset name must match exactly; the comparison is
			// ordinal and case-sensitive.
			return (diagramName == ownerName) && (entityName == name);
		}
		#endregion

		#region Other public properties - DataItem, Ordinal, ExtendedData.
		
		/// <summary>
		/// Gets the row object to be used in DataBinding interfaces, like IBindingList.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.DataItem", "Gets the object representing this row in data binding interface IList.")]
		public DataItem DataItem
		{
			get
			{
				return rowItem;
			}
		}

		/// <summary>
		/// Gets the position of the row in the C1DataRowCollection.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.Ordinal", "Gets the position of the row in the C1DataRowCollection.")]
		public int Ordinal
		{
			get
			{
				return rowItem.RowNo;
			}
		}

		/// <summary>
		/// Gets a collection of custom user information associated with the C1DataRow.
		/// </summary>
		[C1.Util.Localization.LocalizedDescription ("C1DataRow.ExtendedData", "Gets a collection of custom user information associated with the row.")]
		public object ExtendedData
		{
			get
			{
				return extendedData;
			}
			set
			{
				extendedData = value;
			}
		}

		#endregion

		#region Storage table row, cloning and creating from DataItem.
		/// <summary>
		/// Gets the underlying DataRow for schema item.
		/// </summary>
		public System.Data.DataRow StorageDataRow
		{
			get
			{
				// A storage row is exposed only when the schema entity is a simple table;
				// otherwise null is returned.
				if (!(rowItem.Rowset.SchemaEntity is C1.Data.SchemaObjects.SimpleTable))
					return null;
				return rowItem.StorageRow;
			}
		}

		protected internal virtual C1DataRow Clone ()
		{
			// This is a shallow copy: the clone shares the same row item and extended data as the
			// original.
			return (C1DataRow) base.MemberwiseClone ();
		}

		/// <summary>
		/// Creates a new C1DataRow object associated with a data item specified.
		/// </summary>
		public static C1DataRow FromDataItem (object dataItem)
		{
			// Anything that is not a DataItem, including null, gives null instead of throwing.
			DataItem row = dataItem as DataItem;
			if (row == null)
				return null;
			return row.UserRow;
		}
		#endregion

		#region Internal and private fields and methods. 
		// Private fields and methods
		private DataItem rowItem;
		private object extendedData;

		internal DataItem RowItem
		{
			get { return rowItem; }
			set { rowItem = value; }
		}
		#endregion
	}

	/// <summary>
	/// A subclass of C1DataRow that changes the logic provided by DataItem
	/// by executing logic methods in case of simple entity or a complex entity.
	/// </summary>
	internal class LogicRow : C1DataRow
	{
		protected BaseLogic logic;

		/// <summary>
		/// The logic object passed in is used for every event raised by this row, before the
		/// table-level handling in the base class.
		/// </summary>
		internal LogicRow (BaseLogic rowsetDef)
		{
			logic = rowsetDef;
		}

		protected internal override void OnPreFieldChanged (int fieldNo, ref object val)
		{
			// The row's own logic sees and may replace the value first; the base then passes the
			// possibly changed value on to table logic and table sources.
			this.logic.RaiseBeforeFieldChange (this, fieldNo, ref val);
			base.OnPreFieldChanged (fieldNo, ref val);
		}

		protected internal override void OnPostFieldChanged (int fieldNo, object val, object oldVal)
		{
			// The row's own logic is notified first, then the base notifies table logic and table
			// sources.
			this.logic.OnPostFieldChanged (this, fieldNo, val, oldVal);
			base.OnPostFieldChanged (fieldNo, val, oldVal);
		}

		protected internal override void OnAfterChanges ()
		{
			this.logic.RaiseAfterChanges (this);
			base.OnAfterChanges ();
		}

		protected internal override void OnPreBeginEdit ()
		{
			this.logic.RaiseBeforeBeginEdit (this);
			base.OnPreBeginEdit ();
		}

		protected internal override void OnPostBeginEdit ()
		{
			this.logic.RaiseAfterBeginEdit (this);
			base.OnPostBeginEdit ();
		}

		protected internal override void OnPreEndEdit (bool modified)
		{
			this.logic.RaiseBeforeEndEdit (this, modified);
			base.OnPreEndEdit (modified);
		}

		protected internal override void OnPostEndEdit (bool modified)
		{
			this.logic.RaiseAfterEndEdit (this, modified);
			base.OnPostEndEdit (modified);
		}

		protected internal override void OnPreCancelEdit ()
		{
			this.logic.RaiseBeforeCancelEdit (this);
			base.OnPreCancelEdit ();
		}

		protected internal override void OnPostCancelEdit ()
		{
			this.logic.RaiseAfterCancelEdit (this);
			base.OnPostCancelEdit ();
		}

		protected internal override void OnPreEndAddNew ()
		{
			this.logic.RaiseBeforeEndAddNew (this);
			base.OnPreEndAddNew ();
		}

		protected internal override void OnPostEndAddNew ()
		{
			this.logic.RaiseAfterEndAddNew (this);
			base.OnPostEndAddNew ();
		}

		protected internal override void OnPreFirstChange ()
		{
			this.logic.RaiseBeforeFirstChange (this);
			base.OnPreFirstChange ();
		}

		protected internal override void OnPostFirstChange ()
		{
			this.logic.RaiseAfterFirstChange (this);
			base.OnPostFirstChange ();
		}

		protected internal override void OnPostAddNew (DataItem parentRow)
		{
			this.logic.RaiseAfterAddNew (this, parentRow == null ? null : parentRow.UserRow);
			base.OnPostAddNew (parentRow);
		}

		protected internal override void OnPreDelete ()
		{
			this.logic.RaiseBeforeDelete (this);
			base.OnPreDelete ();
		}

		protected internal override void OnPostDelete (object[] values)
		{
			this.logic.RaiseAfterDelete (this, values);
			base.OnPostDelete (values);
		}
	}

	/// <summary>
	/// A subclass of C1DataRow that changes the fields of the object to
	/// the ones that would be appropriate for a simple entity.
	/// </summary>
	internal class TableLogicRow : LogicRow
	{
		internal TableLogicRow (C1TableLogic entityDef) : base (entityDef)
		{
		}
	}
	
	/// <summary>
	/// A subclass of C1DataRow that changes the fields of the object to
	/// the ones that would be appropriate for a complex entity.
	/// </summary>
	internal class DataSetLogicRow : LogicRow
	{
		internal DataSetLogicRow (C1DataSetLogic diagramDef) : base (diagramDef)
		{
		}

		protected internal override void OnGetChildRows (ref System.Collections.ArrayList list, string relationName)
		{
			// The base adds rows from table sources and table logic first; this row's data set
			// logic then appends its own rows to the same list.
			base.OnGetChildRows (ref list, relationName);
			((C1DataSetLogic) this.logic).RaiseGetChildRows (this, relationName, ref list);
		}

		protected internal override C1DataRow OnGetParentRow(string relationName)
		{
			// This row's data set logic is asked first; only when it finds nothing does the base
			// search table logic and table sources.
			C1DataRow dataRowToReturn = ((C1DataSetLogic) this.logic).RaiseGetParentRow (this, relationName);
			if (dataRowToReturn == null) {
				dataRowToReturn = base.OnGetParentRow (relationName);
			}
			return dataRowToReturn;
		}
	}
}
