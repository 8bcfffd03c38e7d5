/*
 * Defines the data layer's exceptions: a common base and subclasses for canceled actions,
 * expression errors, database access, disabled operations, failed operations, schema problems and
 * invalid operations. The base records where an error arose (table or view name, field name, row
 * number) and whether its message should be shown. Internal constructors take live table, field
 * and row objects but keep only their names and the row number, while the public ones take plain
 * messages. Subclasses add their own context, such as a connection name, an operation kind or a
 * schema object name, and DisabledOperationException can build its message from resource strings.
 */
using System;
using System.ComponentModel;

namespace App.Data
{
    // ***************************************************************************
    // ***************************************************************************
    // ***************************************************************************
    // C1DataException

    [Serializable]
    public class C1DataException : ApplicationException
    {
        /// <summary>
        /// Set when the recorded table's schema object is a TableView.
        /// </summary>
        private bool isTableView;
        private string errorTable = "";
        private string errorField = "";
        /// <summary>
        /// -1 means no row was supplied; otherwise this holds the row's RowNo.
        /// </summary>
        private int errorRow = -1;
        /// <summary>
        /// Defaults to true and changes only through the (message, showMessage) constructor or the
        /// ShowMessage setter, which CreateFromException uses.
        /// </summary>
        private bool showMessage = true;

        protected C1DataException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext context)
            : base(si, context)
        {
        }

        // ***************************************************************************
        internal C1DataException(string message, C1DataTable table, DataField field, Exception innerException, C1DataRow row)
            : base(message, innerException)
        {
            // Every context argument is optional: a null table, field or row leaves the matching
            // field at its default, either "" or -1.
            if (table != null)
            {
                errorTable = table.SchemaTable.Name;
                isTableView = table.SchemaTable is C1.Data.SchemaObjects.TableView;
            }
            if (field != null)
                errorField = field.Name;
            if (row != null)
                errorRow = row.RowItem.RowNo;
        }

        /// <summary>
        /// Same as the row overload above, except that ErrorRow stays -1.
        /// </summary>
        internal C1DataException(string message, C1DataTable table, DataField field, Exception innerException)
            : base(message, innerException)
        {
            if (table != null)
            {
                errorTable = table.SchemaTable.Name;
                isTableView = table.SchemaTable is C1.Data.SchemaObjects.TableView;
            }
            if (field != null)
                errorField = field.Name;
        }

        internal C1DataException(string message, C1DataTable table, DataField field, C1DataRow row)
            : base(message)
        {
            if (table != null)
            {
                errorTable = table.SchemaTable.Name;
                isTableView = table.SchemaTable is C1.Data.SchemaObjects.TableView;
            }
            if (field != null)
                errorField = field.Name;
            if (row != null)
                errorRow = row.RowItem.RowNo;
        }

        /// <summary>
        /// Field-level context with no row and no inner exception.
        /// </summary>
        internal C1DataException(string message, C1DataTable table, DataField field)
            : base(message)
        {
            if (table != null)
            {
                errorTable = table.SchemaTable.Name;
                isTableView = table.SchemaTable is C1.Data.SchemaObjects.TableView;
            }
            if (field != null)
                errorField = field.Name;
        }

        /// <summary>
        /// Table-only context; ExpressionException and InvalidDataOperationException build on this
        /// overload.
        /// </summary>
        internal C1DataException(string message, C1DataTable table)
            : base(message)
        {
            if (table != null)
            {
                errorTable = table.SchemaTable.Name;
                isTableView = table.SchemaTable is C1.Data.SchemaObjects.TableView;
            }
        }
        // ***************************************************************************
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1DataException(string message, C1.Data.SchemaObjects.BaseTable baseTable)
            : base(message)
        {
            // Takes a schema table directly, so the name comes from the BaseTable itself rather
            // than from a C1DataTable's SchemaTable.
            if (baseTable != null)
            {
                errorTable = baseTable.Name;
                isTableView = baseTable is C1.Data.SchemaObjects.TableView;
            }
        }

        /// <summary>
        /// The public constructors leave every context field at its default, so ErrorTable and
        /// ErrorField are empty and ErrorRow is -1.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1DataException() { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1DataException(string message) : base(message) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1DataException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Lets a caller raise an error whose text should not be shown; CreateFromException carries
        /// this flag over when such an exception is wrapped as a cancel.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1DataException(string message, bool showMessage)
            : base(message)
        {
            this.showMessage = showMessage;
        }

        // ***************************************************************************
        public string ErrorTable
        {
            get { return errorTable; }
        }
        /// <summary>
        /// Derived only from isTableView, so it is true whenever no view was recorded, including
        /// when no table was given at all.
        /// </summary>
        public bool IsTable
        {
            get { return !isTableView; }
        }
        public bool IsTableView
        {
            get { return isTableView; }
        }
        public string ErrorField
        {
            get { return errorField; }
        }
        public int ErrorRow
        {
            get { return errorRow; }
        }
        public bool ShowMessage
        {
            get { return showMessage; }
            set { showMessage = value; }
        }
    }

    // ***************************************************************************
    // DataActionCanceledException

    [Serializable]
    public class DataActionCanceledException : C1DataException
    {
        /// <summary>
        /// Instances normally come from CreateFromException. The parameterless constructor below
        /// uses the resource cancel message instead of the system default.
        /// </summary>
        protected DataActionCanceledException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext context)
            : base(si, context)
        {
        }

        // ***************************************************************************
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataActionCanceledException() : base(DataObjectsResources.ActionCanceledMessage) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataActionCanceledException(string message) : base(message) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public DataActionCanceledException(string message, Exception innerException) : base(message, innerException) { }

        // ***************************************************************************
        internal DataActionCanceledException(string message, C1DataTable table, DataField field, Exception innerException)
            : base(message, table, field, innerException) { }

        /// <summary>
        /// Wraps any exception as a cancel. The message is e's own when it is non-empty, otherwise
        /// the resource cancel message, and e becomes the inner exception. A null e gives the
        /// default message and no inner exception.
        /// </summary>
        internal static DataActionCanceledException CreateFromException(C1DataTable table, DataField field, Exception e)
        {
            string errorMessage = DataObjectsResources.ActionCanceledMessage;
            if (e != null && !ValueConverter.IsNullOrEmpty(e.Message))
                errorMessage = e.Message;
            DataActionCanceledException ex = new DataActionCanceledException(errorMessage, table, field, e);
            if (e != null)
            {
                // A wrapped C1DataException keeps its ShowMessage choice, so a message that was
                // suppressed stays suppressed after wrapping.
                C1DataException ce = e as C1DataException;
                if (ce != null)
                    ex.ShowMessage = ce.ShowMessage;
            }
            return ex;
        }
    }

    // ***************************************************************************
    // ExpressionException

    [Serializable]
    public class ExpressionException : C1DataException
    {
        /// <summary>
        /// RowDependencyTracker raises this type when a row's calculation leads back to the same
        /// row.
        /// </summary>
        protected ExpressionException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext context)
            : base(si, context)
        {
        }

        // ***************************************************************************
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpressionException() { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpressionException(string message) : base(message) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ExpressionException(string message, Exception innerException) : base(message, innerException) { }

        // ***************************************************************************
        internal ExpressionException(string message, C1DataTable table)
            : base(message, table)
        {
        }
    }

    // ***************************************************************************
    // DbAccessException

    [Serializable]
    public class DbAccessException : C1DataException
    {
        /// <summary>
        /// Empty unless a non-null connection is passed to an internal constructor.
        /// </summary>
        private string connectionName = "";

        protected DbAccessException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext context)
            : base(si, context)
        {
        }

        // ***************************************************************************
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DbAccessException() { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public DbAccessException(string message) : base(message) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public DbAccessException(string message, Exception innerException) : base(message, innerException) { }

        // ***************************************************************************
        internal DbAccessException(string message, C1.Data.SchemaObjects.Connection connection, C1.Data.SchemaObjects.TableView tableView)
            : base(message, tableView)
        {
            // The table or view goes through the BaseTable base constructor, which sets ErrorTable
            // and IsTableView; the connection adds only its name.
            if (connection != null)
                connectionName = connection.Name;
        }

        internal DbAccessException(string message, C1.Data.SchemaObjects.Connection connection, C1.Data.SchemaObjects.Table table)
            : base(message, table)
        {
            if (connection != null)
                connectionName = connection.Name;
        }

        internal DbAccessException(string message, C1.Data.SchemaObjects.Connection connection)
            : base(message)
        {
            // Without a table, the error carries only the connection name.
            if (connection != null)
                connectionName = connection.Name;
        }

        // ***************************************************************************
        public string Connection
        {
            get { return connectionName; }
        }
    }

    // ***************************************************************************
    // DisabledOperationException

    [Serializable]
    public class DisabledOperationException : C1DataException
    {
        /// <summary>
        /// operation is the action that was refused; insideOperation is the one in progress at that
        /// moment, or None when there is none.
        /// </summary>
        private OperationEnum operation = OperationEnum.None;
        private OperationEnum insideOperation = OperationEnum.None;

        protected DisabledOperationException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext context)
            : base(si, context)
        {
        }

        // ***************************************************************************
        [EditorBrowsable(EditorBrowsableState.Never)]
        public DisabledOperationException() { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public DisabledOperationException(string message) : base(message) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public DisabledOperationException(string message, Exception innerException) : base(message, innerException) { }

        // ***************************************************************************
        internal DisabledOperationException(string message, C1DataTable table, DataField field, C1DataRow row, OperationEnum operation, OperationEnum insideOperation)
            : base(message, table, field, row)
        {
            this.operation = operation;
            this.insideOperation = insideOperation;
        }

        /// <summary>
        /// Records the refused operation with a message supplied by the caller rather than one
        /// built by BuildMessage.
        /// </summary>
        internal DisabledOperationException(string message, C1DataTable table, DataField field, C1DataRow row, OperationEnum operation)
            : base(message, table, field, row)
        {
            this.operation = operation;
        }

        /// <summary>
        /// The message text comes from BuildMessage, so callers pass only the operations.
        /// </summary>
        internal DisabledOperationException(C1DataTable table, DataField field, C1DataRow row, OperationEnum operation, OperationEnum insideOperation)
            : base(BuildMessage(operation, insideOperation), table, field, row)
        {
            this.operation = operation;
        }

        internal DisabledOperationException(C1DataTable table, DataField field, OperationEnum operation)
            : base(BuildMessage(operation, OperationEnum.None), table, field)
        {
            this.operation = operation;
        }

        /// <summary>
        /// Table-only variant whose message names just the refused operation.
        /// </summary>
        internal DisabledOperationException(C1DataTable table, OperationEnum operation)
            : base(BuildMessage(operation, OperationEnum.None), table)
        {
            this.operation = operation;
        }

        // ***************************************************************************
        private static string BuildMessage(OperationEnum operation, OperationEnum insideOperation)
        {
            // Starts from the action name for AddNew, Delete, Modify, Update or Fill; any other
            // operation leaves the name empty, so only the suffixes follow.
            string message = "";

            switch (operation)
            {
                case OperationEnum.AddNew:
                    message = DataObjectsResources.AddingRowActionName;
                    break;

                case OperationEnum.Delete:
                    message = DataObjectsResources.DeletingRowsActionName;
                    break;

                case OperationEnum.Modify:
                    message = DataObjectsResources.ModifyingDataActionName;
                    break;

                case OperationEnum.Update:
                    message = DataObjectsResources.UpdateActionName;
                    break;

                case OperationEnum.Fill:
                    message = DataObjectsResources.FetchingDataActionName;
                    break;
            }

            // With no enclosing operation, the text reads as a refusal of property settings;
            // otherwise the generic not-allowed suffix is added, and Initialization is the only
            // enclosing operation that adds a further suffix. For example, Delete with None gives
            // DeletingRowsActionName followed by PropertySettingsNotAllowedSuffix.
            if (insideOperation == OperationEnum.None)
                message += DataObjectsResources.PropertySettingsNotAllowedSuffix;
            else
            {
                message += DataObjectsResources.NotAllowedSuffix;
                switch (insideOperation)
                {
                    case OperationEnum.Initialization:
                        message += DataObjectsResources.InInitializationSuffix;
                        break;
                }
            }

            return message;
        }

        public OperationEnum Operation
        {
            get
            {
                return operation;
            }
        }
    }

    // ***************************************************************************
    // OperationFailureException

    [Serializable]
    public class OperationFailureException : C1DataException
    {
        /// <summary>
        /// Stays None unless an internal constructor supplies an operation.
        /// </summary>
        private OperationEnum operation = OperationEnum.None;

        protected OperationFailureException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext context)
            : base(si, context)
        {
        }

        // ***************************************************************************
        [EditorBrowsable(EditorBrowsableState.Never)]
        public OperationFailureException() { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OperationFailureException(string message) : base(message) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public OperationFailureException(string message, Exception innerException) : base(message, innerException) { }

        // ***************************************************************************
        internal OperationFailureException(string message, C1DataTable table, DataField field, C1DataRow row, OperationEnum operation)
            : base(message, table, field, row)
        {
            this.operation = operation;
        }

        internal OperationFailureException(string message, OperationEnum operation)
            : base(message)
        {
            this.operation = operation;
        }

        /// <summary>
        /// Carries the fullest context: table, field, row, inner exception and the failed
        /// operation.
        /// </summary>
        internal OperationFailureException(string message, C1DataTable table, DataField field, Exception innerException, C1DataRow row, OperationEnum operation)
            : base(message, table, field, innerException, row)
        {
            this.operation = operation;
        }

        /// <summary>
        /// Used where only an inner exception and the operation are known, so ErrorTable stays
        /// empty and ErrorRow stays -1.
        /// </summary>
        internal OperationFailureException(string message, Exception innerException, OperationEnum operation)
            : base(message, innerException)
        {
            this.operation = operation;
        }

        public OperationEnum Operation
        {
            get
            {
                return operation;
            }
        }
    }

    // ***************************************************************************
    // SchemaException

    [Serializable]
    public class SchemaException : C1DataException
    {
        private string objectName = "";
        private string objectTypeName = "";

        protected SchemaException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext context)
            : base(si, context)
        {
        }

        // ***************************************************************************
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SchemaException() { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public SchemaException(string message) : base(message) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public SchemaException(string message, Exception innerException) : base(message, innerException) { }

        // ***************************************************************************
        internal SchemaException(string message, string objectName, Type objectType)
            : base(message)
        {
            // The name is stored exactly as passed, null included; the type name is the type's
            // FullName, or empty when no type is given.
            this.objectName = objectName;
            if (objectType != null)
                objectTypeName = objectType.FullName;
        }

        // ***************************************************************************
        public string ObjectName
        {
            get { return objectName; }
        }

        public string ObjectTypeName
        {
            get { return objectTypeName; }
        }
    }

    // ***************************************************************************
    // InvalidDataOperationException

    [Serializable]
    public class InvalidDataOperationException : C1DataException
    {
        protected InvalidDataOperationException(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext context)
            : base(si, context)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public InvalidDataOperationException() {}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public InvalidDataOperationException(string message) : base(message) { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public InvalidDataOperationException(string message, Exception innerException) : base(message, innerException) { }

        // ***************************************************************************
        internal InvalidDataOperationException(string message, C1DataTable table, DataField field, C1DataRow row)
            : base(message, table, field, row)
        {
        }

        internal InvalidDataOperationException(string message, C1DataTable table)
            : base(message, table)
        {
        }
    }

    /// <summary>
    /// An untyped CollectionBase list whose only added member appends an ExpressionTerm to the
    /// inner list; every other operation is inherited from CollectionBase.
    /// </summary>
    internal class ObjectCollection2 : System.Collections.CollectionBase
    {
        internal void AddItem(ExpressionTerm term)
        {
            base.List.Add(term);
        }
    }
}
