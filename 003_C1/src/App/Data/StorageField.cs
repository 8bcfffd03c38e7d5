/*
 * Backs a field with one column of the owner rowset's storage rows, at storageOrdinal. Reads can
 * request a specific row version, and they apply null-to-empty conversion. Writes skip unchanged
 * values, check writability when strict and bump the rowset timestamp. They wrap the write in a
 * session row edit unless the row is already being edited, and they raise a change notification.
 * Linked IDataRowHost objects registered through AddChildRow are refreshed after writes made
 * outside edit mode.
 */
namespace App.Data
{
	using System;
	using System.Data;
	using System.Collections;
	using System.ComponentModel;
	using C1.Data.SchemaObjects;

	internal class StorageField : FieldBase
	{
		internal StorageField(C1.Data.SchemaObjects.Field entityField, int storageOrdinal) : base (entityField)
		{
			this.storageOrdinal = storageOrdinal;
		}
		
		private int storageOrdinal;
		/// <summary>
		/// Created lazily by AddChildRow; null until then, and ChildRows returns it as is.
		/// </summary>
		private ArrayList fieldLinks;
		
		internal override bool HasRowVersion(int pos, DataRowVersionEnum version)
		{
			DataItem item = (DataItem)ownerRowset.Rows[pos];
			return item.StorageRow.HasVersion(DataRowEnumConverter.ToDataRowVersion(version));
		}
		
		internal override object GetValue(DataItem item, bool readRow, DataRowVersionEnum version, bool prepare, bool convertNullToDefaultValue)
		{
			ownerRowset.Session.BeginChangeNotificationSuppression();
			object result;
			try
			{
				// Reading the Original version skips validation even when prepare was requested.
				if (readRow && version == DataRowVersionEnum.Original)
				{
					prepare = false;
				}
				if (prepare)
				{
					ValidateRow(item.RowNo);
				}
				if (readRow)
				{
					result = item.StorageRow[storageOrdinal, DataRowEnumConverter.ToDataRowVersion(version)];
				}
				else
				{
					// Without readRow, the storage row's default version is read.
					result = item.StorageRow[storageOrdinal];
				}
			}
			finally
			{
				ownerRowset.Session.EndChangeNotificationSuppression();
			}
			
			if (result == null || result == DBNull.Value)
			{
				if (this.valueType == typeof(string))
				{
					if (convertNullToDefaultValue && this.ShouldConvertNullToEmpty)
					{
						return "";
					}
				}
			}
			return result;
		}
		
		internal override object GetValueAt(int rowPos, bool readRow, DataRowVersionEnum version, bool prepare, bool convertNullToDefaultValue)
		{
			return GetValue((DataItem)ownerRowset.Rows[rowPos], readRow, version, prepare, convertNullToDefaultValue);
		}
		
		internal override void SetValueAt(int rowPos, object value, InternalRowset rowset, DataItem item, FieldBase field, bool strict)
		{
			DataItem itemTemp = (DataItem)ownerRowset.Rows[rowPos];
			// Writing the value already stored does nothing. It does not bump the timestamp or
			// raise a notification.
			if (object.Equals(value, itemTemp.StorageRow[storageOrdinal]))
			{
				return;
			}
			if (strict)
			{
				CheckWritable(itemTemp, value);
			}
			
			ownerRowset.IncrementTimestamp();
			// Conversion happens after the equality check above, so "" written over a stored
			// DBNull is not treated as unchanged, even when it then becomes DBNull.
			string strValue = value as string;
			if (value == null || (strValue != null && strValue.Length == 0))
			{
				if (this.ShouldConvertEmptyToNull)
				{
					value = DBNull.Value;
				}
			}
			
			// A Proposed version means the row is already being edited. Outside edit mode, the
			// write is wrapped in Session.BeginRow/EndRow and linked hosts are refreshed; inside
			// it, the value is only stored.
			bool isInEditMode = itemTemp.StorageRow.HasVersion(DataRowVersion.Proposed);
			if (!isInEditMode)
			{
				ownerRowset.Session.BeginRow(itemTemp.StorageRow);
				try
				{
					itemTemp.StorageRow[storageOrdinal] = value;
				}
				finally
				{
					ownerRowset.Session.EndRow();
				}
				if (fieldLinks != null)
				{
					foreach (IDataRowHost link in fieldLinks)
					{
						link.Refresh(true);
					}
				}
			}
			else
			{
				itemTemp.StorageRow[storageOrdinal] = value;
			}
			
			if (strict)
			{
				// Notifications fire only for strict writes. During an edit, they are skipped when
				// the session's notification mode includes SuppressInEditMode.
				if (!isInEditMode || (ownerRowset.Session.NotificationMode & ListChangedFlags.SuppressInEditMode) == 0) 
				{
					ownerRowset.FireChangeNotification(ListChangedType.ItemChanged, rowPos, LoadState.Body, rowset, item, field, null);
				}
			}
		}
		
		internal override void SetRawValue(DataItem item, object value)
		{
			// Writes straight to storage, with no checks, timestamp bump or notification.
			item.StorageRow[storageOrdinal] = value;
		}
		
		internal override string GetRowText(DataItem item)
		{
			return ReadText(item);
		}
		
		internal void AddChildRow(IDataRowHost link)
		{
			if (fieldLinks == null)
			{
				fieldLinks = new ArrayList();
			}
			if (fieldLinks.IndexOf(link) == -1)
			{
				fieldLinks.Add(link);
			}
			// remove links to detached rows
			bool again = true;
			// Removing inside foreach invalidates the enumerator, so each removal breaks out and
			// the scan restarts until a full pass removes nothing.
			while (again)
			{
				again = false;
				foreach (IDataRowHost lso in fieldLinks)
				{
					if (lso.ParentRow != null && lso.ParentRow.IsSuppressed)
					{
						fieldLinks.Remove(lso);
						again = true;
						break;
					}
				}
			}
		}
		
		internal void RemoveChildRow(IDataRowHost link)
		{
			if (fieldLinks == null)
			{
				// There is nothing to remove before the first AddChildRow.
				return;
			}
			int index = fieldLinks.IndexOf(link);
			if (index != -1)
			{
				fieldLinks.RemoveAt(index);
			}
		}
		
		internal int StorageOrdinal
		{
			get { return storageOrdinal; }
		}
		
		internal ICollection ChildRows
		{
			get { return fieldLinks; }
		}
	}
}
