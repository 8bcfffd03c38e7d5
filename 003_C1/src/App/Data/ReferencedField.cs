/*
 * Lets a rowset show a field whose data lives in another rowset. RowsetReference maps a row
 * position here to a row position there, and each read, write and text lookup is forwarded to the
 * target field at the mapped position. When no referenced row exists, reads return DBNull (or ""
 * after conversion), text returns "", and writes throw. The target may itself be a
 * ReferencedField, so TargetField and TargetRowset follow the chain to its end.
 */
namespace App.Data
{
	using System;

	internal class ReferencedField : FieldBase
	{
		internal ReferencedField(C1.Data.SchemaObjects.Field entityField, RowsetReference rowsetReference, int referencedFieldNo)
		 : base(entityField)
		{
			this.intRowsetReference = rowsetReference;
			// The target is chosen once, at construction, by its position in the referenced
			// rowset's field list.
			intTargetField = this.intRowsetReference.ReferencedRowset.Fields[referencedFieldNo];
		}
		
		private RowsetReference intRowsetReference;
		private FieldBase intTargetField;
		
		internal int MapRowIndex(int rowPos)
		{
			return intRowsetReference.GetReferencedRowIndex(rowPos);
		}
		
		internal override bool HasRowVersion(int pos, DataRowVersionEnum version)
		{
			int referencedPos = intRowsetReference.GetReferencedRowIndex(pos);
			if (referencedPos == -1)
			{
				return false;
			}
			return intTargetField.HasRowVersion(referencedPos, version);
		}
		
		internal override object GetValue(DataItem item, 
			bool readRow, DataRowVersionEnum version, bool prepare, bool convertNullToDefaultValue)
		{
			return GetValueAt(item.RowNo, readRow, version, prepare, convertNullToDefaultValue);
		}

		internal override object GetValueAt(int rowPos, 
			bool readRow, DataRowVersionEnum version, bool prepare, bool convertNullToDefaultValue)
		{
			object result = DBNull.Value;
			
			ownerRowset.Session.BeginChangeNotificationSuppression();
			try
			{
				if (prepare)
				{
					// Validation runs against this rowset's position before the mapping; an
					// unmapped row leaves result as DBNull.
					ValidateRow(rowPos);
				}
				int referencedPos = intRowsetReference.GetReferencedRowIndex(rowPos);
				if (referencedPos != -1)
				{
					result = intTargetField.GetValueAt(referencedPos, readRow, version, prepare, convertNullToDefaultValue);
				}
			}
			finally
			{
				ownerRowset.Session.EndChangeNotificationSuppression();
			}
			
			// Conversion uses this field's own ConvertNullToEmpty setting, and only when this
			// field is typed as string.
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
		
		internal override void SetValueAt(int pos, object value, InternalRowset rowset, DataItem item, FieldBase field, bool strict)
		{
			DataItem itemTemp = (DataItem)ownerRowset.Rows[pos];
			if (strict)
			{
				// Checks this field's writability and the reference's read-only state. Because
				// strict is passed on, the target field also runs its own checks.
				CheckWritable(itemTemp, value);
				if (intRowsetReference.IsReadOnly)
				{
					throw new DisabledOperationException(UserTable, DataFieldObject, OperationEnum.Modify);
				}
			}
			
			// The timestamp is bumped before the target row is looked up, so it advances even when
			// the write then throws for a missing target row.
			ownerRowset.IncrementTimestamp();
			
			int referencedPos = intRowsetReference.GetReferencedRowIndex(pos);
			if (referencedPos == -1)
			{
				throw new InvalidDataOperationException(DataObjectsResources.NoTargetRowMessage, OwnerRowset.UserRowsetObj, DataFieldObject, null);
			}
			
			string strValue = value as string;
			if (value == null || (strValue != null && strValue.Length == 0))
			{
				// Empty-to-null follows this field's setting before the value reaches the target,
				// which may apply its own conversion.
				if (this.ShouldConvertEmptyToNull)
				{
					value = DBNull.Value;
				}
			}
			intTargetField.SetValueAt(referencedPos, value, rowset, item, field, strict);
		}

		internal override void SetRawValue(DataItem item, object value)
		{
			DataItem referencedDataItem = intRowsetReference.GetReferencedRowFor(item);
			if (referencedDataItem != null)
			{
				intTargetField.SetRawValue(referencedDataItem, value);
			}
		}
		
		internal override string GetRowText(DataItem item)
		{
			ownerRowset.Session.BeginChangeNotificationSuppression();
			try
			{
				// First looks for text at the target field's ordinal in this item's FieldErrors.
				// Only when that is empty does it fall back to the text of the referenced row.
				string temp = intTargetField.ReadText(item);
				if (!ValueConverter.IsNullOrEmpty(temp))
				{
					return temp;
				}
				
				DataItem referencedDataItem = this.intRowsetReference.GetReferencedRowFor(item);
				if (referencedDataItem == null)
				{
					return "";
				}
				
				return intTargetField.GetRowText(referencedDataItem);
			}
			finally
			{
				ownerRowset.Session.EndChangeNotificationSuppression();
			}
		}
		
		internal override void NotifyRowRemoved(int pos)
		{
			// Observers are notified before the removal is passed down the reference chain.
			base.NotifyRowRemoved(pos);
			intRowsetReference.NotifyRowRemoved(pos);
		}
		
		internal RowsetReference Reference
		{
			get { return intRowsetReference; }
		}
		
		internal InternalRowset ReferencedRowset
		{
			get { return intRowsetReference.ReferencedRowset; }
		}
		
		internal FieldBase LinkedField
		{
			get { return intTargetField; }
		}
		
		internal override InternalRowset TargetRowset
		{
			get { return intTargetField.TargetRowset; }
		}
		
		internal override FieldBase TargetField
		{
			get { return intTargetField.TargetField; }
		}
	}
}
