/*
 * Exposes one rowset field as a bindable property of C1DataRow, so binding code can read and write
 * row values by field. The field's ordinal is captured when the descriptor is built and used for
 * every get and set. When the table belongs to a data set, read and write failures are not thrown
 * to the binding caller but raised through the set's error event, and a failed read yields DBNull.
 */
using System;
using System.ComponentModel;

namespace App.Data
{
    // ***************************************************************************
    // FieldPropertyDescriptor

    internal class FieldPropertyDescriptor : PropertyDescriptor
    {
        private FieldBase fieldBase;
        private int ordinal;

        internal FieldPropertyDescriptor(FieldBase field) : base(field.FieldName, null)
        {
            fieldBase = field;
            // Cached once, so this descriptor keeps using the ordinal the field had at
            // construction.
            ordinal = field.FieldOrdinal;
        }

    // ***************************************************************************
        public override Type ComponentType
        {
            get { return typeof(C1DataRow); }
        }

        public override bool IsReadOnly
        {
            get { return fieldBase.IsUserReadOnly; }
        }

        public override Type PropertyType
        {
            get { return fieldBase.FieldType; }
        }

    // ***************************************************************************
        public override string DisplayName
        {
            get
            {
                // An empty caption falls back to the field name.
                if (fieldBase.EntityField.Caption.Length == 0)
                    return fieldBase.FieldName;
                else
                    return fieldBase.EntityField.Caption;
            }
        }

    // ***************************************************************************
        public override object GetValue(object component)
        {
            try
            {
                DataItem row = component as DataItem;
                // Components that are not rows, and suppressed rows, read as DBNull without
                // raising an error.
                if (row == null || row.IsSuppressed)
                    return Convert.DBNull;

                return row.GetCurrentFieldValue(ordinal);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
            return Convert.DBNull;
        }

        public override void SetValue(object component, object value)
        {
            try
            {
                // A component that is not a DataItem fails this cast, and the failure is reported
                // through HandleError like any other.
                DataItem row = (DataItem)component;
                row.SetFieldValue(ordinal, value);
            }
            catch (Exception e)
            {
                HandleError(e);
            }
        }

    // ***************************************************************************
        public override bool CanResetValue(object component)
        {
            return false;
        }
        
        public override void ResetValue(object component)
        {
        }
    
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

    // ***************************************************************************
        private void HandleError(Exception e)
        {
            // With no owning data set the exception is rethrown; otherwise it is raised as
            // ErrorsOccured and the call returns normally.
            C1DataSet set = fieldBase.UserTable.DataSet;
            if (set == null)
                throw e;
            set.RaiseError(DataSetEventStatusEnum.ErrorsOccured, e);
        }
    }
}
