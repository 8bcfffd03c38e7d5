/*
 * Wraps one storage row of a rowset (a DataTable row) together with the user-facing C1DataRow, and
 * exposes it to data binding through the editing, error-info and type-descriptor interfaces. Each
 * edit operation (begin, end, cancel, first change, field set, delete, add-new commit) is wrapped
 * in a ChangeAction and executed. The internal recursive methods walk the rowset's
 * RowsetReferences and use this row's number to reach the referenced row in each, applying the
 * same step there. Shared edit state lives in changedFieldIndexes, modificationRequested and the
 * rowset's RowsEditing list. Failures at the interface entry points are reported through the data
 * set instead of being thrown to the binding caller.
 */
using C1.Util.Localization;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
namespace App.Data
{
	public class DataItem : IEditableObject, IC1EditableObject, ICustomTypeDescriptor, IDataErrorInfo
	{
		private InternalRowset rowset;
		/// <summary>
		/// Position of this row in its rowset, copied from the storage row at construction. It is
		/// passed to every reference lookup, so it has to be kept in step when rows are reinserted
		/// or renumbered.
		/// </summary>
		private int rowNo;
		private C1DataRow userRow;
		private StorageRow storageRow;
		/// <summary>
		/// True while the row is an uncommitted add-new row; setting it through IsDetached also
		/// sets wasAddNew.
		/// </summary>
		private bool isDetached;
		/// <summary>
		/// Stays set after the add-new ends until CommitEditChanges clears it, and there it decides
		/// between an ItemAdded and an ItemChanged notification.
		/// </summary>
		private bool wasAddNew;
		private bool addNewPending;
		/// <summary>
		/// Set by SuspendErrors and cleared by ResumeErrors; combined with a Detached storage row
		/// it makes CheckSuppressed throw.
		/// </summary>
		private bool suppressed;
		/// <summary>
		/// Error text per field number, padded with null slots, or null when no slot holds
		/// anything.
		/// </summary>
		private ArrayList fieldErrors;
		/// <summary>
		/// Field numbers changed during the open edit, each stored once; null when nothing is
		/// tracked.
		/// </summary>
		private ArrayList changedFieldIndexes;
		private bool modificationRequested;
		private ProxyChangeList childLinks;
		private ListDictionary views;
		private bool locked;
		/// <summary>
		/// Entity row captured in DeleteRowInternal for diagram rowsets and used later by
		/// AcceptChangesRecursive and ReinsertRow.
		/// </summary>
		private DataItem simpleEntityRow;
		private object[] originalValues = null;
		private object[] proposedValues = null;
		/// <summary>
		/// Primary key captured when an edit opens on a virtual participant, compared with the key
		/// after commit and then cleared.
		/// </summary>
		private object[] storedPkValue = null;
		internal DataItem(InternalRowset rowset, StorageRow storageRow, C1DataRow userRowObj)
		{
			this.rowset = rowset;
			this.rowNo = storageRow.RowNumber;
			this.userRow = userRowObj;
			this.storageRow = storageRow;
		}
		/// <summary>
		/// Only the two GetProperties overloads and GetPropertyOwner return real data; the other
		/// descriptor members return an empty collection or null.
		/// </summary>
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return new AttributeCollection(new Attribute[0]);
		}
		string ICustomTypeDescriptor.GetClassName()
		{
			return null;
		}
		string ICustomTypeDescriptor.GetComponentName()
		{
			return null;
		}
		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return null;
		}
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return null;
		}
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return null;
		}
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return null;
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return null;
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return null;
		}
		/// <summary>
		/// The attribute filter is ignored and the rowset's item properties are returned, so every
		/// row of a rowset describes the same columns.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return this.rowset.Rows.GetItemProperties(null);
		}
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			return this.rowset.Rows.GetItemProperties(null);
		}
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
		void IEditableObject.BeginEdit()
		{
			this.ApplyBeginEdit(true);
		}
		/// <summary>
		/// During a reset notification with setCurrent, the row is only recorded as the rowset's
		/// next current row and no edit starts. Otherwise suppressed, detached and deleted rows,
		/// and rows that already have a Proposed version (an open edit), return at once, so
		/// repeated BeginEdit calls do nothing.
		/// </summary>
		internal void ApplyBeginEdit(bool setCurrent)
		{
			if (setCurrent && this.rowset.InResetNotification)
			{
				this.rowset.NewCurrentRow = this;
				return;
			}
			DataRowStateEnum state = this.RowStatus;
			if (this.IsSuppressed || state == DataRowStateEnum.Detached)
			{
				return;
			}
			if (state == DataRowStateEnum.Deleted)
			{
				return;
			}
			if (this.storageRow.HasVersion(DataRowVersion.Proposed))
			{
				return;
			}
			// A failed begin-edit step is reported, and the row still becomes current afterwards.
			try
			{
				ChangeAction action = new BeginEditStep(this, ParameterDirection.AllPhases);
				action.Execute();
			}
			catch (Exception ex)
			{
				this.ReportError(ex);
			}
			if (setCurrent)
			{
				this.rowset.CurrentRow = this;
			}
		}
		/// <summary>
		/// Opens the edit on this row and, depth first, on every row it references. The change list
		/// is reset only when no edit is open, so fields tracked earlier in the same edit are kept.
		/// </summary>
		internal void PropagateBeginEdit()
		{
			this.CheckSuppressed();
			if (!this.storageRow.HasVersion(DataRowVersion.Proposed))
			{
				this.changedFieldIndexes = null;
			}
			this.StorePkValueDefault();
			DataItem child;
			foreach (RowsetReference reference in this.rowset.RowsetReferences)
			{
				child = reference.GetReferencedRow(this.rowNo);
				if (child != null)
				{
					child.PropagateBeginEdit();
				}
			}
			// RowsEditing holds each row at most once.
			if (this.rowset.RowsEditing.IndexOf(this) == -1)
			{
				this.rowset.RowsEditing.Add(this);
			}
			// The storage row's own edit is opened last, after the referenced rows have opened
			// theirs.
			if (!this.storageRow.HasVersion(DataRowVersion.Proposed))
			{
				this.storageRow.BeginEdit();
			}
		}
		/// <summary>
		/// A row with no open edit, or a deleted row, ends quietly. A detached add-new row is
		/// committed as a new row through an AddNewAction; any other row runs the end-edit step.
		/// </summary>
		void IEditableObject.EndEdit()
		{
			try
			{
				this.CheckSuppressed();
				if (!this.storageRow.HasVersion(DataRowVersion.Proposed))
				{
					return;
				}
				if (this.RowStatus == DataRowStateEnum.Deleted)
				{
					return;
				}
				if (this.isDetached)
				{
					this.CommitEdit();
				}
				else
				{
					ChangeAction action = new EndEditStep(this, ParameterDirection.AllPhases);
					action.Execute();
				}
			}
			catch (Exception ex)
			{
				this.ReportError(ex);
			}
		}
		internal void CommitEdit()
		{
			ChangeAction action = new AddNewAction(this, ParameterDirection.AllPhases, false);
			action.Execute();
		}
		/// <summary>
		/// Referenced rows are committed first, then this row. The change is recorded against the
		/// source rowset and row that started it.
		/// </summary>
		internal void CommitEditChanges(InternalRowset source, DataItem sourceRow, RowsetReference reference)
		{
			this.CheckSuppressed();
			DataItem child;
			foreach (RowsetReference childReference in this.rowset.RowsetReferences)
			{
				child = childReference.GetReferencedRow(this.rowNo);
				if (child != null)
				{
					child.CommitEditChanges(source, sourceRow, childReference);
				}
			}
			StorageField field;
			// An add-new row under NotifyAddNewTwice gets ItemAdded instead of ItemChanged.
			bool notifyAdded = this.wasAddNew && (this.rowset.Session.NotificationMode & ListChangedFlags.NotifyAddNewTwice) != 0;
			// Read before the edit ends, because RemoveFromEditing later clears the tracked fields
			// this depends on.
			bool changed = this.RequiresAcceptChanges;
			if (this.storageRow.HasVersion(DataRowVersion.Proposed))
			{
				// For each tracked field, the hosts of the child rows bound to it are refreshed
				// when the field's proposed value differs from its current one, or always for an
				// add-new row. Without a Current version there is nothing to compare, so this step
				// is skipped.
				if (this.changedFieldIndexes != null && this.storageRow.HasVersion(DataRowVersion.Current))
				{
					foreach (int fieldIndex in this.changedFieldIndexes)
					{
						field = this.rowset.Fields[fieldIndex] as StorageField;
						if (field != null && field.ChildRows != null)
						{
							foreach (IDataRowHost host in field.ChildRows)
							{
								if (this.wasAddNew || !this.storageRow[field.StorageOrdinal, DataRowVersion.Proposed].Equals(this.storageRow[field.StorageOrdinal, DataRowVersion.Current]))
								{
									host.Refresh(true);
								}
							}
						}
					}
				}
				// BeginRow and EndRow bracket the storage EndEdit, and the finally keeps them
				// paired even when EndEdit throws.
				this.rowset.Session.BeginRow(this.storageRow);
				try
				{
					this.storageRow.EndEdit();
				}
				finally
				{
					this.rowset.Session.EndRow();
				}
				if (!notifyAdded && (this.rowset.Session.NotificationMode & ListChangedFlags.NotifyEndEdit) != 0 && this.HasPendingChanges)
				{
					this.rowset.FireChangeNotification(ListChangedType.ItemChanged, this.rowNo, LoadState.Loaded, source, sourceRow, (FieldBase)null, reference);
				}
				// When the row had no state change and no tracked fields before the edit ended,
				// the ended edit is accepted straight away.
				if (!changed)
				{
					this.storageRow.AcceptChanges();
				}
			}
			// On the ItemAdded path, the child-row hosts of every tracked field are refreshed
			// without any value comparison.
			if (notifyAdded)
			{
				this.rowset.FireChangeNotification(ListChangedType.ItemAdded, this.rowNo, LoadState.Loaded, source, sourceRow, (FieldBase)null, reference);
				if (this.changedFieldIndexes != null)
				{
					foreach (int fieldIndex in this.changedFieldIndexes)
					{
						field = this.rowset.Fields[fieldIndex] as StorageField;
						if (field != null && field.ChildRows != null)
						{
							foreach (IDataRowHost host in field.ChildRows)
							{
								host.Refresh(true);
							}
						}
					}
				}
			}
			// Add-new status, edit tracking and the stored key are all cleared here. RowEdited
			// runs only for rows that had changes.
			this.wasAddNew = false;
			this.RemoveFromEditing();
			this.ProcessStoredPkChanged();
			if (changed)
			{
				this.rowset.RowEdited(this);
			}
		}
		/// <summary>
		/// Drops the row from RowsEditing, if it is there, and clears both pieces of edit tracking.
		/// </summary>
		internal void RemoveFromEditing()
		{
			int index = this.rowset.RowsEditing.IndexOf(this);
			if (index != -1)
			{
				this.rowset.RowsEditing.RemoveAt(index);
			}
			this.changedFieldIndexes = null;
			this.modificationRequested = false;
		}
		/// <summary>
		/// Deleted rows are left alone; any other row runs the cancel-edit step, with failures
		/// reported.
		/// </summary>
		void IEditableObject.CancelEdit()
		{
			try
			{
				if (this.RowStatus == DataRowStateEnum.Deleted)
				{
					return;
				}
				ChangeAction action = new CancelEditStep(this, ParameterDirection.AllPhases);
				action.Execute();
			}
			catch (Exception ex)
			{
				this.ReportError(ex);
			}
		}
		/// <summary>
		/// Referenced rows are cancelled first, walking the references from last to first. In a
		/// rowset that is not its own storage rowset, only the row that started the cancel goes
		/// further. An add-new row is removed from its rowset. An editing row has its storage edit
		/// cancelled and then reopened at once through PropagateBeginEdit, so it stays in edit
		/// mode.
		/// </summary>
		internal void CancelEditRecursive(InternalRowset source, DataItem sourceRow, RowsetReference reference)
		{
			for (int i = this.rowset.RowsetReferences.Count - 1; i >= 0; i--)
			{
				RowsetReference childReference = (RowsetReference)this.rowset.RowsetReferences[i];
				DataItem child = childReference.GetReferencedRow(this.rowNo);
				if (child != null)
				{
					child.CancelEditRecursive(source, sourceRow, childReference);
				}
			}
			// Field errors are cleared for existing rows; an add-new row is about to be removed.
			if (!this.isDetached)
			{
				this.ClearFieldErrors();
			}
			if (this.rowset.StorageRowset != this.rowset && sourceRow != this)
			{
				return;
			}
			if (this.isDetached)
			{
				this.ResetAddNew();
				this.rowset.RemoveRow(this.rowNo);
				return;
			}
			this.CheckSuppressed();
			// Rows missing from RowsEditing have no open edit to cancel.
			if (this.rowset.RowsEditing.IndexOf(this) == -1)
			{
				return;
			}
			// Read before RemoveFromEditing clears the flags it depends on; ItemChanged fires only
			// if the cancel actually discarded something.
			bool hadChanges = this.HasPendingChanges;
			this.RemoveFromEditing();
			this.storageRow.CancelEdit();
			if (hadChanges)
			{
				this.rowset.FireChangeNotification(ListChangedType.ItemChanged, this.rowNo, LoadState.Loaded, source, sourceRow, (FieldBase)null, reference);
			}
			this.PropagateBeginEdit();
		}
		internal void RecordEdit()
		{
			this.storageRow.IncrementEditCount();
		}
		/// <summary>
		/// Runs once per edit, because modificationRequested blocks repeats until RemoveFromEditing
		/// clears it. A read-only rowset raises DisabledOperationException, which, like any failure
		/// here, is reported rather than propagated. An edit is opened first if none is open.
		/// </summary>
		void IC1EditableObject.RequestModification()
		{
			try
			{
				if (this.modificationRequested)
				{
					return;
				}
				if (this.rowset.ReadOnly)
				{
					throw new DisabledOperationException(this.rowset.UserRowsetObj, OperationEnum.Modify);
				}
				if (!this.storageRow.HasVersion(DataRowVersion.Proposed))
				{
					((IEditableObject)this).BeginEdit();
				}
				ChangeAction action = new FirstChangeStep(this, ParameterDirection.AllPhases);
				action.Execute();
			}
			catch (Exception ex)
			{
				this.ReportError(ex);
			}
		}
		/// <summary>
		/// Marks this row and, recursively, the rows reached through references that are not
		/// read-only. A read-only rowset returns without marking anything.
		/// </summary>
		internal void MarkEditRequested()
		{
			if (this.rowset.ReadOnly)
			{
				return;
			}
			this.CheckSuppressed();
			this.modificationRequested = true;
			DataItem child;
			foreach (RowsetReference reference in this.rowset.RowsetReferences)
			{
				if (!reference.IsReadOnly)
				{
					child = reference.GetReferencedRow(this.rowNo);
					if (child != null)
					{
						child.MarkEditRequested();
					}
				}
			}
		}
		string IDataErrorInfo.Error
		{
			get
			{
				return this.RowErrorMessage;
			}
		}
		string IDataErrorInfo.this[string columnName]
		{
			get
			{
				return this.UserRow.GetFieldError(columnName);
			}
		}
		/// <summary>
		/// A deleted row whose values were captured in OnPreDelete answers from that snapshot,
		/// indexed by field number. Otherwise the field itself produces the value.
		/// </summary>
		internal object GetFieldValue(int fieldNo, bool useVersion, DataRowVersionEnum version, bool convert)
		{
			this.CheckSuppressed();
			FieldBase field = this.rowset.Fields[fieldNo];
			if (this.RowStatus == DataRowStateEnum.Deleted && this.storageRow.DeletedValues != null)
			{
				return this.storageRow.DeletedValues[fieldNo];
			}
			return field.GetValue(this, useVersion, version, true, convert);
		}
		/// <summary>
		/// The result is typed as the field's FieldType: DBNull becomes ValueConverter's default
		/// for that type, and any other mismatch is converted with the rowset's locale.
		/// </summary>
		internal object GetFieldValueConverted(int fieldNo, bool useVersion, DataRowVersionEnum version, bool convert)
		{
			this.CheckSuppressed();
			FieldBase field = this.rowset.Fields[fieldNo];
			object value = field.GetValue(this, useVersion, version, true, convert);
			if (value.GetType() == field.FieldType)
			{
				return value;
			}
			if (value == Convert.DBNull)
			{
				return ValueConverter.GetDefaultValue(field.FieldType);
			}
			ValueConverter.ConvertValue(ref value, field.FieldType, this.rowset.Locale);
			return value;
		}
		/// <summary>
		/// Trailing NUL characters are stripped from strings, so "ab" followed by two NULs becomes
		/// "ab", and the value is then converted to the field type. A value equal to the current
		/// one returns before the read-only-unless-new check, so assigning the same value to such a
		/// field does not throw.
		/// </summary>
		internal void SetFieldValue(int fieldNo, object value)
		{
			this.CheckSuppressed();
			if (this.rowset.ReadOnly)
			{
				throw new DisabledOperationException(this.rowset.UserRowsetObj, OperationEnum.Modify);
			}
			FieldBase field = this.rowset.Fields[fieldNo];
			if (field.FieldType == typeof(string) && value is string)
			{
				string text = (string)value;
				if (text.Length != 0 && text[text.Length - 1] == '\0')
				{
					value = text.TrimEnd(new char[] { '\0' });
				}
			}
			ValueConverter.ConvertValue(ref value, field.FieldType, this.rowset.Locale);
			if (this.GetCurrentFieldValue(fieldNo).Equals(value))
			{
				return;
			}
			// Fields marked IsReadOnlyUnlessNew accept a new value only on add-new (detached)
			// rows.
			if (!this.isDetached && field.IsReadOnlyUnlessNew)
			{
				throw new DisabledOperationException(this.rowset.UserRowsetObj, OperationEnum.Modify);
			}
			ChangeAction action = new FieldValueAction(this, fieldNo, value, ParameterDirection.AllPhases);
			action.Execute();
		}
		internal object GetCurrentFieldValue(int fieldNo)
		{
			return this.GetFieldValue(fieldNo, false, DataRowVersionEnum.Current, true);
		}
		/// <summary>
		/// Referenced rows first. An unchanged, unsuppressed storage row is run through a BeginEdit
		/// and EndEdit pair. When an edit is already open, the order is EndEdit then BeginEdit, so
		/// the row comes out still editing. A read-only rowset throws instead.
		/// </summary>
		internal void RefreshRowState()
		{
			DataItem child;
			foreach (RowsetReference reference in this.rowset.RowsetReferences)
			{
				child = reference.GetReferencedRow(this.rowNo);
				if (child != null)
				{
					child.RefreshRowState();
				}
			}
			if (!this.IsSuppressed && this.storageRow.RowState == DataRowState.Unchanged)
			{
				if (this.rowset.ReadOnly)
				{
					throw new DisabledOperationException(this.rowset.UserRowsetObj, (DataField)null, this.userRow, OperationEnum.Modify, OperationEnum.None);
				}
				if (this.storageRow.HasVersion(DataRowVersion.Proposed))
				{
					this.storageRow.EndEdit();
					this.storageRow.BeginEdit();
					return;
				}
				this.storageRow.BeginEdit();
				this.storageRow.EndEdit();
			}
		}
		/// <summary>
		/// The field's error is cleared before the user hook runs, so a new value starts without
		/// the old error; the hook may replace val through the reference.
		/// </summary>
		protected internal virtual void OnPreFieldChanged(int fieldNo, ref object val)
		{
			this.CheckSuppressed();
			this.SetFieldError(fieldNo, "");
			this.userRow.OnPreFieldChanged(fieldNo, ref val);
		}
		/// <summary>
		/// This and the following hooks forward to the user row after the suppression check.
		/// OnPostDelete, OnGetChildRows and OnGetParentRow skip that check.
		/// </summary>
		protected internal virtual void OnPostFieldChanged(int fieldNo, object val, object oldVal)
		{
			this.CheckSuppressed();
			this.userRow.OnPostFieldChanged(fieldNo, val, oldVal);
		}
		protected internal virtual void OnAfterChanges()
		{
			this.CheckSuppressed();
			this.userRow.OnAfterChanges();
		}
		protected internal virtual void OnPreBeginEdit()
		{
			this.CheckSuppressed();
			this.userRow.OnPreBeginEdit();
		}
		protected internal virtual void OnPostBeginEdit()
		{
			this.CheckSuppressed();
			this.userRow.OnPostBeginEdit();
		}
		protected internal virtual void OnPreEndEdit(bool modified)
		{
			this.CheckSuppressed();
			this.userRow.OnPreEndEdit(modified);
		}
		protected internal virtual void OnPostEndEdit(bool modified)
		{
			this.CheckSuppressed();
			this.userRow.OnPostEndEdit(modified);
		}
		protected internal virtual void OnPreCancelEdit()
		{
			this.CheckSuppressed();
			this.userRow.OnPreCancelEdit();
		}
		protected internal virtual void OnPostCancelEdit()
		{
			this.CheckSuppressed();
			this.userRow.OnPostCancelEdit();
		}
		protected internal virtual void OnPreEndAddNew()
		{
			this.CheckSuppressed();
			this.userRow.OnPreEndAddNew();
		}
		protected internal virtual void OnPostEndAddNew()
		{
			this.CheckSuppressed();
			this.userRow.OnPostEndAddNew();
		}
		protected internal virtual void OnPreFirstChange()
		{
			this.CheckSuppressed();
			this.userRow.OnPreFirstChange();
		}
		protected internal virtual void OnPostFirstChange()
		{
			this.CheckSuppressed();
			this.userRow.OnPostFirstChange();
		}
		protected internal virtual void OnPostAddNew(DataItem parentRow)
		{
			this.CheckSuppressed();
			this.userRow.OnPostAddNew(parentRow);
		}
		/// <summary>
		/// Values are captured before the suppression check and the user hook, so GetFieldValue can
		/// still answer for the row once it is deleted.
		/// </summary>
		protected internal virtual void OnPreDelete()
		{
			this.storageRow.DeletedValues = this.userRow.ItemArray;
			this.CheckSuppressed();
			this.userRow.OnPreDelete();
		}
		protected internal virtual void OnPostDelete(object[] values)
		{
			this.userRow.OnPostDelete(values);
		}
		protected internal virtual void OnGetChildRows(ref ArrayList list, string relationName)
		{
			this.userRow.OnGetChildRows(ref list, relationName);
		}
		protected internal virtual C1DataRow OnGetParentRow(string relationName)
		{
			return this.userRow.OnGetParentRow(relationName);
		}
		internal void ApplyRowOperation()
		{
			this.CheckSuppressed();
			ChangeAction action = new ListChangedAction(this, ParameterDirection.AllPhases);
			action.Execute();
		}
		/// <summary>
		/// With no references, the answer comes from this storage row. Otherwise it is true only
		/// when every reference yields a row that has the version, and this row's own storage row
		/// is not consulted; a missing referenced row gives false.
		/// </summary>
		internal bool HasVersionRecursive(DataRowVersionEnum version)
		{
			this.CheckSuppressed();
			if (this.rowset.RowsetReferences.Count == 0)
			{
				return this.storageRow.HasVersion(DataRowEnumConverter.ToDataRowVersion(version));
			}
			DataItem child;
			foreach (RowsetReference reference in this.rowset.RowsetReferences)
			{
				child = reference.GetReferencedRow(this.rowNo);
				if (child == null || !child.HasVersionRecursive(version))
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Storage-change brackets keep nested accepts from each sending their own notifications.
		/// </summary>
		internal void AcceptChangesRecursive()
		{
			this.rowset.Session.BeginStorageChange();
			try
			{
				this.CheckSuppressed();
				// Read before AcceptChanges, which takes a deleted row out of its table.
				bool deleted = this.storageRow.RowState == DataRowState.Deleted;
				this.storageRow.AcceptChanges();
				// A deleted row is out of its rowset, so its row number no longer leads to the rows it
				// references; the entity row remembered at the delete is accepted instead.
				if (deleted)
				{
					if (this.simpleEntityRow != null)
					{
						this.simpleEntityRow.AcceptChangesRecursive();
					}
					return;
				}
				DataItem child;
				foreach (RowsetReference reference in this.rowset.RowsetReferences)
				{
					child = reference.GetReferencedRow(this.rowNo);
					if (child != null)
					{
						child.AcceptChangesRecursive();
					}
				}
			}
			finally
			{
				this.rowset.Session.EndStorageChange();
			}
		}
		/// <summary>
		/// Undoes a removal or a pending add. For a new (Added or Detached storage) row that was
		/// not suppressed, the row is deleted. Otherwise a diagram row first reinserts its
		/// remembered entity row. A suppressed row with changes is put back into Rows and its
		/// changes are rejected; the row numbers after it are then shifted up.
		/// </summary>
		internal void ReinsertRow()
		{
			this.rowset.Session.BeginStorageChange();
			try
			{
				bool wasSuppressed = this.suppressed;
				this.ResumeErrors();
				if ((this.storageRow.RowState == DataRowState.Detached || this.storageRow.RowState == DataRowState.Added) && !wasSuppressed)
				{
					this.rowset.DeleteRow(this.rowset, this.rowNo, true, true);
				}
				else
				{
					if (this.rowset is SimpleDiagramEntityRowset)
					{
						SimpleDiagramEntityRowset diagramRowset = (SimpleDiagramEntityRowset)this.rowset;
						SimpleEntityRowset entityRowset = (SimpleEntityRowset)diagramRowset.SimpleEntityRef.ReferencedRowset;
						if (entityRowset != null && this.simpleEntityRow != null)
						{
							this.simpleEntityRow.ReinsertRow();
						}
					}
					if (wasSuppressed && this.RowStatus != DataRowStateEnum.Unchanged)
					{
						// Clamped to the end, for example a rowNo of 7 with only 5 rows left
						// inserts at 5.
						if (this.rowNo > this.rowset.Rows.Count)
						{
							this.rowNo = this.rowset.Rows.Count;
						}
						this.rowset.Rows.Insert(this.rowNo, this);
						this.RejectChangesRecursive(this.rowset, this, null);
						if (this.rowset is SimpleEntityRowset)
						{
							// In an entity rowset, each row of a row-number binding that stores
							// this position or a later one is raised by one. With this row back at
							// 3, stored values of 3 and 4 become 4 and 5, so they keep pointing at
							// the same entities.
							for (int i = 0; i < this.rowset.ReferencingRowsets.Count; i++)
							{
								RowNumberBinding binding = this.rowset.ReferencingRowsets[i] as RowNumberBinding;
								if (binding != null)
								{
									InternalRowset owner = binding.OwnerRowset;
									for (int j = 0; j < owner.Rows.Count; j++)
									{
										DataItem row = owner.Rows[j] as DataItem;
										int referencedNo = (int)row.StorageRow[binding.RowNoOrdinal];
										if (referencedNo >= this.RowNo)
										{
											row.StorageRow[binding.RowNoOrdinal] = referencedNo + 1;
										}
									}
								}
							}
							// Rows after the reinserted one get their number raised by one.
							for (int i = this.RowNo + 1; i < this.rowset.Rows.Count; i++)
							{
								DataItem row = (DataItem)this.rowset.Rows[i];
								this.rowset.SetRowNo(i, row.RowNo + 1);
							}
						}
						else
						{
							// A diagram row points its binding column back at the number of its
							// remembered entity row. Only the first binding owned by this diagram
							// rowset is set.
							SimpleDiagramEntityRowset diagramRowset = (SimpleDiagramEntityRowset)this.rowset;
							SimpleEntityRowset entityRowset = (SimpleEntityRowset)diagramRowset.SimpleEntityRef.ReferencedRowset;
							for (int i = 0; i < entityRowset.ReferencingRowsets.Count; i++)
							{
								RowNumberBinding binding = entityRowset.ReferencingRowsets[i] as RowNumberBinding;
								if (binding != null && binding.OwnerRowset == diagramRowset)
								{
									this.StorageRow[binding.RowNoOrdinal] = this.simpleEntityRow.RowNo;
									break;
								}
							}
							for (int i = this.RowNo + 1; i < this.rowset.Rows.Count; i++)
							{
								DataItem row = (DataItem)this.rowset.Rows[i];
								this.rowset.SetRowNo(i, row.RowNo + 1);
							}
						}
					}
					else
					{
						// A row that was not suppressed, or that has no changes, has its changes
						// rolled back in place.
						this.RejectChangesRecursive(this.rowset, this, null);
					}
				}
			}
			finally
			{
				this.rowset.Session.EndStorageChange();
			}
		}
		/// <summary>
		/// The own storage row is rolled back first, then the referenced rows. Each child's
		/// ItemChanged therefore fires before this row's own notification.
		/// </summary>
		internal void RejectChangesRecursive(InternalRowset source, DataItem sourceRow, RowsetReference reference)
		{
			this.storageRow.RejectChanges();
			DataItem child;
			foreach (RowsetReference childReference in this.rowset.RowsetReferences)
			{
				child = childReference.GetReferencedRow(this.rowNo);
				if (child != null)
				{
					child.RejectChangesRecursive(source, sourceRow, childReference);
				}
			}
			this.rowset.FireChangeNotification(ListChangedType.ItemChanged, this.rowNo, LoadState.Loaded, source, sourceRow, (FieldBase)null, reference);
		}
		internal void Delete()
		{
			ChangeAction action = new DeleteAction(this, ParameterDirection.AllPhases);
			action.Execute();
		}
		internal object[] OriginalValues
		{
			get
			{
				return this.originalValues;
			}
			set
			{
				this.originalValues = value;
			}
		}
		internal object[] ProposedValues
		{
			get
			{
				return this.proposedValues;
			}
			set
			{
				this.proposedValues = value;
			}
		}
		internal void StorePkValueDefault()
		{
			this.StorePKValue(DataRowVersionEnum.Default);
		}
		/// <summary>
		/// Acts only for virtual participants, and not for detached or deleted rows. The first
		/// captured key is kept until ProcessStoredPkChanged clears it, so nested begin-edits do
		/// not replace it.
		/// </summary>
		protected internal virtual void StorePKValue(DataRowVersionEnum version)
		{
			if (!this.Rowset.IsVirtualParticipant())
			{
				return;
			}
			switch (this.RowStatus)
			{
				case DataRowStateEnum.Detached:
					break;
				case DataRowStateEnum.Deleted:
					break;
				default:
					if (this.storedPkValue == null)
					{
						this.storedPkValue = this.Rowset.GetPrimaryKeyValue(this.RowNo, version);
					}
					break;
			}
		}
		/// <summary>
		/// Passes the old and new key to RowStatesHistory when the row is live and the new key has
		/// at least one part. The finally clears the stored key even when tracking throws, so the
		/// next edit captures a fresh one.
		/// </summary>
		protected internal virtual void ProcessStoredPkChanged()
		{
			if (!this.Rowset.IsVirtualParticipant() || this.storedPkValue == null)
			{
				return;
			}
			try
			{
				switch (this.RowStatus)
				{
					case DataRowStateEnum.Detached:
						break;
					case DataRowStateEnum.Deleted:
						break;
					default:
						object[] newKey = this.Rowset.GetPrimaryKeyValue(this.RowNo);
						if (newKey != null && newKey.Length > 0)
						{
							this.Rowset.RowStatesHistory.TrackKeyChange(this.storedPkValue, newKey);
						}
						break;
				}
			}
			finally
			{
				this.storedPkValue = null;
			}
		}
		/// <summary>
		/// AllowDelete is checked before anything else. A diagram row remembers its entity row
		/// before deleting, because afterwards its row number no longer reaches that row.
		/// Referencing sources are told through BeginLeavingRow after the delete.
		/// </summary>
		internal void DeleteRowInternal()
		{
			if (!this.rowset.AllowDelete)
			{
				throw new DisabledOperationException(this.rowset.UserRowsetObj, OperationEnum.Delete);
			}
			this.CheckSuppressed();
			if (this.rowset is SimpleDiagramEntityRowset)
			{
				SimpleDiagramEntityRowset diagramRowset = (SimpleDiagramEntityRowset)this.rowset;
				int referencedNo = this.rowset.GetReferencedRow(diagramRowset.SimpleEntityRef.ReferencedRowset, this.rowNo);
				this.simpleEntityRow = (DataItem)diagramRowset.SimpleEntityRef.ReferencedRowset.Rows[referencedNo];
			}
			this.rowset.DeleteRow(this.rowset, this.rowNo, false, false);
			foreach (BaseDataTableSource source in this.rowset.UserRowsetObj.ReferencingSources)
			{
				source.BeginLeavingRow();
			}
		}
		/// <summary>
		/// Null counts as empty, and an empty error with no list does nothing. The list is padded
		/// with nulls up to fieldNo, so field 3 on an empty list adds four slots. An error equal to
		/// the user row's current one changes nothing. Otherwise it is stored, the list is dropped
		/// only when every slot is null, and row errors and an ItemChanged notification follow.
		/// </summary>
		internal void SetFieldError(int fieldNo, string error)
		{
			if (error == null)
			{
				error = "";
			}
			if (this.fieldErrors == null)
			{
				if (error.Length == 0)
				{
					return;
				}
				this.fieldErrors = new ArrayList();
			}
			while (fieldNo >= this.fieldErrors.Count)
			{
				this.fieldErrors.Add(null);
			}
			if (error == this.userRow.GetFieldError(fieldNo))
			{
				return;
			}
			this.fieldErrors[fieldNo] = error;
			bool hasErrors = false;
			for (int i = 0; !hasErrors && i < this.fieldErrors.Count; i++)
			{
				if (this.fieldErrors[i] != null)
				{
					hasErrors = true;
				}
			}
			if (!hasErrors)
			{
				this.fieldErrors = null;
			}
			this.rowset.UpdateRowErrors(this, false);
			this.rowset.FireChangeNotification(ListChangedType.ItemChanged, this.rowNo, LoadState.Loaded, this.rowset, this, (FieldBase)null, (RowsetReference)null);
		}
		/// <summary>
		/// Drops all field errors at once and notifies, whatever the list held.
		/// </summary>
		internal void ClearFieldErrors()
		{
			this.fieldErrors = null;
			this.rowset.UpdateRowErrors(this, true);
			this.rowset.FireChangeNotification(ListChangedType.ItemChanged, this.rowNo, LoadState.Loaded, this.rowset, this, (FieldBase)null, (RowsetReference)null);
		}
		/// <summary>
		/// With keepErrors false, the rowset's error record for this row is also updated with the
		/// same flag ClearFieldErrors passes.
		/// </summary>
		internal void SuspendErrors(bool keepErrors)
		{
			this.suppressed = true;
			if (!keepErrors)
			{
				this.rowset.UpdateRowErrors(this, true);
			}
		}
		internal void ResumeErrors()
		{
			this.suppressed = false;
		}
		/// <summary>
		/// For an add-new row, each linked proxy rowset resets the add-new for its child entry and
		/// the link is removed. The loop relies on UnlinkChildRow shrinking the list until it is
		/// empty.
		/// </summary>
		internal void ResetAddNew()
		{
			if (this.isDetached && this.childLinks != null)
			{
				while (this.childLinks.Count != 0)
				{
					ProxyChangeEntry entry = (ProxyChangeEntry)this.childLinks[0];
					entry.ProxyRowset.ResetAddNew(this, entry.RowNo);
					this.UnlinkChildRow(entry.ProxyRowset);
				}
			}
			this.isDetached = false;
			this.addNewPending = false;
		}
		/// <summary>
		/// A row taken out of its rowset whose storage row is gone for good, after a Clear or once
		/// its removal is final, can no longer be used. A deleted row still answers until then.
		/// </summary>
		internal void CheckSuppressed()
		{
			if (this.suppressed && this.storageRow.RowState == DataRowState.Detached)
			{
				throw new RowNotInTableException();
			}
		}
		/// <summary>
		/// Records a field only while an edit is open; a field number already in the list is not
		/// added again.
		/// </summary>
		internal void TrackChangedField(int fieldNo)
		{
			if (this.storageRow.HasVersion(DataRowVersion.Proposed))
			{
				if (this.changedFieldIndexes == null)
				{
					this.changedFieldIndexes = new ArrayList();
				}
				if (this.changedFieldIndexes.IndexOf(fieldNo) == -1)
				{
					this.changedFieldIndexes.Add(fieldNo);
				}
			}
		}
		internal void LinkChildRow(IDataRowHost host, int childRowNo)
		{
			if (this.childLinks == null)
			{
				this.childLinks = new ProxyChangeList();
			}
			this.childLinks.AddEntry(host, this, childRowNo);
		}
		/// <summary>
		/// Expects LinkChildRow to have created the list first.
		/// </summary>
		internal void UnlinkChildRow(IDataRowHost host)
		{
			this.childLinks.RemoveProxy(host);
		}
		/// <summary>
		/// Null when no view has been registered under that name.
		/// </summary>
		internal InternalView GetView(string name)
		{
			if (this.views == null)
			{
				return null;
			}
			return this.views[name] as InternalView;
		}
		/// <summary>
		/// ListDictionary.Add throws when the name is already registered.
		/// </summary>
		internal void AddView(string name, InternalView view)
		{
			if (this.views == null)
			{
				this.views = new ListDictionary();
			}
			this.views.Add(name, view);
		}
		internal void ResetViews()
		{
			if (this.views != null)
			{
				foreach (InternalView view in this.views.Values)
				{
					view.NotifyParentAddNew();
				}
			}
		}
		/// <summary>
		/// Returns the first non-null row that the references yield, in reference order.
		/// </summary>
		internal DataItem FindRelatedRow(RowsetReference target)
		{
			DataItem related;
			foreach (RowsetReference reference in this.rowset.RowsetReferences)
			{
				related = reference.GetRelatedRow(this, target);
				if (related != null)
				{
					return related;
				}
			}
			return null;
		}
		internal bool HasRelatedRow(RowsetReference target, int targetRowNo)
		{
			foreach (RowsetReference reference in this.rowset.RowsetReferences)
			{
				if (reference.HasRelatedRow(this, target, targetRowNo))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Applies to an unsuppressed add-new row that is not waiting on an add-new, in a rowset
		/// that allows automatic ending. The row is committed only when the key has at least one
		/// part, no key part is null or empty, every non-nullable field has a value, and no linked
		/// proxy's parent row is still detached. For example, a two-part key with one empty part
		/// stops the commit.
		/// </summary>
		internal void AutoEndAddNewIfEmpty()
		{
			if (!this.suppressed && this.isDetached && !this.addNewPending && this.rowset.AutoEndAddNew)
			{
				object[] key = this.rowset.GetPrimaryKeyValue(this.rowNo);
				bool complete = key != null && key.Length != 0;
				for (int i = 0; complete && i < key.Length; i++)
				{
					if (ValueConverter.IsNullOrEmpty(key[i]))
					{
						complete = false;
					}
				}
				for (int i = 0; complete && i < this.rowset.Fields.Count; i++)
				{
					FieldBase field = this.rowset.Fields[i];
					if (!field.AllowsDbNull && ValueConverter.IsNullOrEmpty(this[i]))
					{
						complete = false;
					}
				}
				if (this.childLinks != null)
				{
					DataItem parentRow;
					foreach (ProxyChangeEntry entry in this.childLinks)
					{
						parentRow = entry.ProxyRowset.ParentRow;
						if (parentRow != null && parentRow.IsDetached)
						{
							complete = false;
						}
					}
				}
				if (complete)
				{
					ChangeAction action = new AddNewAction(this, ParameterDirection.AllPhases, true);
					action.ExecuteStage(false, ConnectionMode.Deferred);
				}
			}
		}
		/// <summary>
		/// Every reference is checked with no early exit; true when any of them references this
		/// row.
		/// </summary>
		internal bool IsReferencedByRowset()
		{
			bool referenced = false;
			foreach (RowsetReference reference in this.rowset.RowsetReferences)
			{
				if (reference.ReferencesRow(this))
				{
					referenced = true;
				}
			}
			return referenced;
		}
		/// <summary>
		/// Without a data set, the exception is dropped.
		/// </summary>
		private void ReportError(Exception ex)
		{
			C1DataSet dataSet = this.rowset.UserRowsetObj.DataSet;
			if (dataSet != null)
			{
				dataSet.RaiseError(DataSetEventStatusEnum.ErrorsOccured, ex);
			}
		}
		[LocalizedDescription("DataItem.DataRow", "Gets the C1DataRow object represented by this data item.")]
		public C1DataRow DataRow
		{
			get
			{
				return this.userRow;
			}
		}
		/// <summary>
		/// Reads the current value without version selection; the version indexers below pass
		/// useVersion as true.
		/// </summary>
		internal object this[int fieldNo]
		{
			get
			{
				return this.GetCurrentFieldValue(fieldNo);
			}
			set
			{
				this.SetFieldValue(fieldNo, value);
			}
		}
		internal object this[string fieldName]
		{
			get
			{
				FieldBase field = this.rowset.Fields[fieldName];
				return this.GetCurrentFieldValue(field.FieldOrdinal);
			}
			set
			{
				FieldBase field = this.rowset.Fields[fieldName];
				this.SetFieldValue(field.FieldOrdinal, value);
			}
		}
		internal object this[int fieldNo, DataRowVersionEnum version]
		{
			get
			{
				return this.GetFieldValue(fieldNo, true, version, true);
			}
		}
		internal object this[string fieldName, DataRowVersionEnum version]
		{
			get
			{
				FieldBase field = this.rowset.Fields[fieldName];
				return this.GetFieldValue(field.FieldOrdinal, true, version, true);
			}
		}
		internal bool IsLocked
		{
			get
			{
				return this.locked;
			}
			set
			{
				this.locked = value;
			}
		}
		/// <summary>
		/// The add-new flag wins over the storage state, and Added, Deleted and Detached storage
		/// states map directly. With no references, the storage state is converted. Otherwise the
		/// result is Modified only when a referenced row is Modified or Added, else Unchanged, and
		/// the row's own Modified state is not consulted.
		/// </summary>
		internal DataRowStateEnum RowStatus
		{
			get
			{
				if (this.isDetached)
				{
					return DataRowStateEnum.Detached;
				}
				DataRowState state = this.storageRow.RowState;
				if (state == DataRowState.Added)
				{
					return DataRowStateEnum.Added;
				}
				if (state == DataRowState.Deleted)
				{
					return DataRowStateEnum.Deleted;
				}
				if (state == DataRowState.Detached)
				{
					return DataRowStateEnum.Detached;
				}
				if (this.rowset.RowsetReferences.Count == 0)
				{
					return DataRowEnumConverter.ToRowStateEnum(state);
				}
				DataItem child;
				DataRowStateEnum childState;
				foreach (RowsetReference reference in this.rowset.RowsetReferences)
				{
					child = reference.GetReferencedRow(this.rowNo);
					if (child != null)
					{
						childState = child.RowStatus;
						if (childState == DataRowStateEnum.Modified || childState == DataRowStateEnum.Added)
						{
							return DataRowStateEnum.Modified;
						}
					}
				}
				return DataRowStateEnum.Unchanged;
			}
		}
		internal InternalRowset Rowset
		{
			get
			{
				return this.rowset;
			}
		}
		internal int RowNo
		{
			get
			{
				return this.rowNo;
			}
			set
			{
				this.rowNo = value;
			}
		}
		internal bool IsSuppressed
		{
			get
			{
				return this.suppressed;
			}
		}
		internal StorageRow StorageRow
		{
			get
			{
				return this.storageRow;
			}
		}
		internal C1DataRow UserRow
		{
			get
			{
				return this.userRow;
			}
		}
		internal bool IsDetached
		{
			get
			{
				return this.isDetached;
			}
			// Setting true also sets wasAddNew; setting false leaves it alone.
			set
			{
				this.isDetached = value;
				if (this.isDetached)
				{
					this.wasAddNew = true;
				}
			}
		}
		internal bool IsAddNewPending
		{
			get
			{
				return this.addNewPending;
			}
			set
			{
				this.addNewPending = value;
			}
		}
		/// <summary>
		/// The row's own error comes first, then the first non-empty error from a referenced row,
		/// else an empty string. The setter turns null into empty, always updates the rowset's
		/// errors, and notifies only when the text changed.
		/// </summary>
		internal string RowErrorMessage
		{
			get
			{
				string error = this.storageRow.RowError;
				if (!ValueConverter.IsNullOrEmpty(error))
				{
					return error;
				}
				DataItem child;
				foreach (RowsetReference reference in this.rowset.RowsetReferences)
				{
					child = reference.GetReferencedRow(this.rowNo);
					if (child != null)
					{
						error = child.RowErrorMessage;
						if (!ValueConverter.IsNullOrEmpty(error))
						{
							return error;
						}
					}
				}
				return "";
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				bool changed = value != this.storageRow.RowError;
				this.storageRow.RowError = value;
				this.rowset.UpdateRowErrors(this, false);
				if (changed)
				{
					this.rowset.FireChangeNotification(ListChangedType.ItemChanged, this.rowNo, LoadState.Loaded, this.rowset, this, (FieldBase)null, (RowsetReference)null);
				}
			}
		}
		internal ArrayList FieldErrors
		{
			get
			{
				return this.fieldErrors;
			}
		}
		internal ArrayList ChangedFieldIndexes
		{
			get
			{
				return this.changedFieldIndexes;
			}
		}
		/// <summary>
		/// True after a modification request or once any field is tracked; RequiresAcceptChanges
		/// below also counts a changed storage state.
		/// </summary>
		internal bool HasPendingChanges
		{
			get
			{
				return this.modificationRequested || this.changedFieldIndexes != null && this.changedFieldIndexes.Count != 0;
			}
		}
		internal bool RequiresAcceptChanges
		{
			get
			{
				return this.storageRow.RowState != DataRowState.Unchanged || this.changedFieldIndexes != null && this.changedFieldIndexes.Count != 0;
			}
		}
		internal ProxyChangeList ChildLinks
		{
			get
			{
				return this.childLinks;
			}
		}
		internal DataItem SimpleEntityRow
		{
			get
			{
				return this.simpleEntityRow;
			}
		}
		/// <summary>
		/// Counter raised by RecordEdit.
		/// </summary>
		internal int EditCount
		{
			get
			{
				return this.storageRow.EditCount;
			}
		}
	}
}
