using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Data.Common;
using System.ComponentModel.Design;

using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;
using C1.Util.Localization;

namespace App.Data
{
	/// <summary>
	/// Base component of C1TableLogic. Provides events that can be handled to set addional business rules or modify schema.
	/// </summary>
	[Designer("C1.Data.Design.C1DataComponentDesigner, C1.Data.Design")]
	public abstract class BaseLogic : BaseComponent
	{
		/// <summary>
		/// The owning schema definition, set through SetSchemaDef or SchemaPersist. It takes
		/// precedence over _c1schema in Schema.
		/// </summary>
		private C1SchemaDef _owner = null;
		private SchemaBase _c1schema = null;
		private bool _modified = false;

		/// <summary>
		/// For internal use. Gets the standard name that should be assigned to this instance.
		/// </summary>
		protected internal abstract string StandardName();

		/// <summary>
		/// Disposes the resources used by this component.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources</param>
		protected override void Dispose(bool disposing)
		{
			// Unregister before the base disposal so the owning schema definition keeps no
			// reference to a disposed component.
			if(_owner != null)
			{
				_owner.RemoveComponent(this);
			}
			_owner = null;
			base.Dispose(disposing);
		}

		internal void SetSchemaDef(C1SchemaDef value)
		{
			// Detach from the previous owner first so the component is never registered with two
			// schema definitions at once.
			if(_owner != null)
			{
				_owner.RemoveComponent(this);
			}

			_owner = value;
			// Passing null only detaches, leaving the component unowned.
			if(_owner != null)
			{
				_owner.AddComponent(this);
			}
		}

		/// <summary>
		/// For internal use. Ensures the component has a unique name.
		/// </summary>
		internal void AssignSiteName()
		{
			// Outside a designer there is no site, so there is no name to assign.
			if(Site == null)
				return;

			NameHelper temp = new NameHelper();
			// The handler is attached only for the duration of this one call. It is removed right
			// after so the temporary helper holds no reference back to this component.
			temp.NameResolve += new DataEventHandler(temp_NameResolve);
			// The component itself is passed as user data. The resolve handler uses it to reach
			// the site's container and to recognise a name the component already holds.
			string newName = temp.GenerateUniqueName(StandardName(), true, null, this);
			temp.NameResolve -= new DataEventHandler(temp_NameResolve);
			this.Site.Name = newName;
		}

		private void temp_NameResolve(object sender, NameResolveEventArgs e)
		{
			IComponent component = (IComponent)e.UserData;

			ISite site = component.Site;

			// A suggested name is free when no component in the container uses it, or when it
			// already belongs to this component. This way renaming to its own current name
			// succeeds.
			IComponent comp = site.Container.Components[e.SuggestedName];
			e.Accepted = comp == null || comp == component;
		}

		/// <summary>
		/// Occurs before a field value is set
		/// </summary>
		[LocalizedDescription("BaseLogic.BeforeFieldChange", "Fired before a field value is set."), LocalizedCategory("Modification")]
		public event FieldChangeEventHandler BeforeFieldChange;

		/// <summary>
		/// Occurs after a field value is set
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterFieldChange", "Fired after a field value is set."), LocalizedCategory("Modification")]
		public event FieldChangeEventHandler AfterFieldChange;

		/// <summary>
		/// Occurs before a new (empty) row is added
		/// </summary>
		[LocalizedDescription("BaseLogic.BeforeAddNew", "Fired before a new (empty) row is added."), LocalizedCategory("AddNew")]
		public event RowChangeEventHandler BeforeAddNew;

		/// <summary>
		/// Occurs after a new (empty) row is added
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterAddNew", "Fired after a new (empty) row is added."), LocalizedCategory("AddNew")]
		public event RowChangeEventHandler AfterAddNew;

		/// <summary>
		/// Occurs when all changes initiated by a field change are done and handled by the business logic code
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterChanges", "Fired when all changes initiated by a field change are done and handled by the business logic code."), LocalizedCategory("Modification")]
		public event RowChangeEventHandler AfterChanges;

		/// <summary>
		/// Occurs when the user starts editing a row, before the row enters edit mode
		/// </summary>
		[LocalizedDescription("BaseLogic.BeforeBeginEdit", "Fired when the user starts editing a row, before the row enters edit mode."), LocalizedCategory("Edit")]
		public event RowChangeEventHandler BeforeBeginEdit;

		/// <summary>
		/// Occurs when the user starts editing a row, after the row enters edit mode
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterBeginEdit", "Fired when the user starts editing a row, after the row enters edit mode."), LocalizedCategory("Edit")]
		public event RowChangeEventHandler AfterBeginEdit;

		/// <summary>
		/// Occurs when the user finishes editing a row, before the row leaves edit mode
		/// </summary>
		[LocalizedDescription("BaseLogic.BeforeEndEdit", "Fired when the user finishes editing a row, before the row leaves edit mode."), LocalizedCategory("Edit")]
		public event RowChangeEventHandler BeforeEndEdit;

		/// <summary>
		/// Occurs when the user finishes editing a row, after the row leaves edit mode
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterEndEdit", "Fired when the user finishes editing a row, after the row leaves edit mode."), LocalizedCategory("Edit")]
		public event RowChangeEventHandler AfterEndEdit;

		/// <summary>
		/// Occurs when the user cancels editing a row, before reverting the changes made to the row
		/// </summary>
		[LocalizedDescription("BaseLogic.BeforeCancelEdit", "Fired when the user cancels editing a row, before reverting the changes made to the row."), LocalizedCategory("Edit")]
		public event RowChangeEventHandler BeforeCancelEdit;

		/// <summary>
		/// Occurs when the user cancels editing a row, after reverting the changes made to the row
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterCancelEdit", "Fired when the user cancels editing a row, after reverting the changes made to the row."), LocalizedCategory("Edit")]
		public event RowChangeEventHandler AfterCancelEdit;

		/// <summary>
		/// Occurs before a newly added row becomes a regular row in the rowset, that is, when its primary key and other required (AllowDbNull=false) fields are specified
		/// </summary>
		[LocalizedDescription("BaseLogic.BeforeEndAddNew", "Fired before a newly added row becomes a regular row in the rowset, that is, when its primary key and other required (AllowDbNull=false) fields are specified."), LocalizedCategory("AddNew")]
		public event RowChangeEventHandler BeforeEndAddNew;

		/// <summary>
		/// Occurs after a newly added row becomes a regular row in the rowset, that is, when its primary key and other required (AllowDbNull=false) fields are specified
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterEndAddNew", "Fired after a newly added row becomes a regular row in the rowset, that is, when its primary key and other required (AllowDbNull=false) fields are specified."), LocalizedCategory("AddNew")]
		public event RowChangeEventHandler AfterEndAddNew;

		/// <summary>
		/// Occurs before first change is made to a row (a field value changes) after the row last entered edit mode
		/// </summary>
		[LocalizedDescription("BaseLogic.BeforeFirstChange", "Fired before first change is made to a row (a field value changes) after the row last entered edit mode."), LocalizedCategory("Edit")]
		public event RowChangeEventHandler BeforeFirstChange;

		/// <summary>
		/// Occurs after first change is made to a row (a field value changes) after the row last entered edit mode
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterFirstChange", "Fired after first change is made to a row (a field value changes) after the row last entered edit mode."), LocalizedCategory("Edit")]
		public event RowChangeEventHandler AfterFirstChange;

		/// <summary>
		/// Occurs before a row is deleted
		/// </summary>
		[LocalizedDescription("BaseLogic.BeforeDelete", "Fired before a row is deleted."), LocalizedCategory("Delete")]
		public event RowChangeEventHandler BeforeDelete;

		/// <summary>
		/// Occurs after a row is deleted
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterDelete", "Fired after a row is deleted."), LocalizedCategory("Delete")]
		public event RowChangeEventHandler AfterDelete;

		/// <summary>
		/// Occurs before modifications made to a row are committed to the database.
		/// </summary>
		[LocalizedDescription("BaseLogic.BeforeUpdateRow", "Fired before modifications made to a row are committed to the database."), LocalizedCategory("Update")]
		public event RowUpdateEventHandler BeforeUpdateRow;

		/// <summary>
		/// Occurs after modifications made to a row are commited to the database.
		/// </summary>
		[LocalizedDescription("BaseLogic.AfterUpdateRow", "Fired after modifications made to a row are commited to the database."), LocalizedCategory("Update")]
		public event RowUpdateEventHandler AfterUpdateRow;

		/// <summary>
		/// Occurs when AcceptChanges has been performed for a table or for the whole data set
		/// </summary>
		[LocalizedDescription("BaseLogic.ChangesAccepted", "Fired when AcceptChanges has been performed for a table or for the whole data set."), LocalizedCategory("Misc")]
		public event RowChangeEventHandler ChangesAccepted;

		/// <summary>
		/// Occurs when RejectChanges has been performed for a table or for the whole data set
		/// </summary>
		[LocalizedDescription("BaseLogic.ChangesRejected", "Fired when RejectChanges has been performed for a table or for the whole data set."), LocalizedCategory("Misc")]
		public event RowChangeEventHandler ChangesRejected;

		/// <summary>
		/// For internal use. Fires the BeforeAddNew event.
		/// </summary>
		/// <param name="rowset">C1DataTable being modified</param>
		protected internal virtual void OnPreAddNew(C1DataTable rowset)
		{
			if(BeforeAddNew!= null)
			{
				// There is no row yet before the add, so the row argument is null and handlers
				// must expect that.
				RowChangeEventArgs args = new RowChangeEventArgs(rowset, null, DataRowActionEnum.AddNew, false);
				BeforeAddNew(rowset, args);
			}
		}
		/// <summary>
		/// For internal use. Fires the BeforeFieldChange event.
		/// </summary>
		internal void RaiseBeforeFieldChange(C1DataRow row, int fieldNo, ref object val)
		{
			if(BeforeFieldChange == null) return;
			// The old value slot is null here because the field has not been set yet.
			// AfterFieldChange passes the real old value instead.
			FieldChangeEventArgs args = new FieldChangeEventArgs(row.DataTable, row, row.DataTable.Fields[fieldNo], val, null);
			BeforeFieldChange(row.DataTable, args);
			// A handler may replace the value about to be stored. The new value reaches the caller
			// through the ref parameter. With no handler, val is left untouched.
			val = args.NewValue;
		}
		/// <summary>
		/// For internal use. Fires the AfterFieldChange event.
		/// </summary>
		protected internal virtual void OnPostFieldChanged(C1DataRow row, int fieldNo, object val, object oldVal)
		{
			if(AfterFieldChange == null) return;
			FieldChangeEventArgs args = new FieldChangeEventArgs(row.DataTable, row, row.DataTable.Fields[fieldNo], val, oldVal);
			AfterFieldChange(row.DataTable, args);
		}
		
		/// <summary>
		/// For internal use. Fires AfterChanges event.
		/// </summary>
		internal void RaiseAfterChanges(C1DataRow row)
		{
			if(AfterChanges != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.AfterChanges, false);
				AfterChanges(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires BeforeBeginEdit event.
		/// </summary>
		internal void RaiseBeforeBeginEdit(C1DataRow row)
		{
			if(BeforeBeginEdit != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.BeginEdit, false);
				BeforeBeginEdit(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires AfterBeginEdit event.
		/// </summary>
		internal void RaiseAfterBeginEdit(C1DataRow row)
		{
			if(AfterBeginEdit != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.BeginEdit, false);
				AfterBeginEdit(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires BeforeEndEdit event.
		/// </summary>
		internal void RaiseBeforeEndEdit(C1DataRow row, bool modified)
		{
			if(BeforeEndEdit != null)
			{
				// The modified flag tells handlers whether the edit changed the row.
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.EndEdit, modified);
				BeforeEndEdit(row.DataTable, args);
			}
		}
	
		/// <summary>
		/// For internal use. Fires AfterEndEdit event.
		/// </summary>
		internal void RaiseAfterEndEdit(C1DataRow row, bool modified)
		{
			if(AfterEndEdit != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.EndEdit, modified);
				AfterEndEdit(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires BeforeCancelEdit event.
		/// </summary>
		internal void RaiseBeforeCancelEdit(C1DataRow row)
		{
			if(BeforeCancelEdit != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.CancelEdit, false);
				BeforeCancelEdit(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires AfterCancelEdit event.
		/// </summary>
		internal void RaiseAfterCancelEdit(C1DataRow row)
		{
			if(AfterCancelEdit != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.CancelEdit, false);
				AfterCancelEdit(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires BeforeEndAddNew event.
		/// </summary>
		internal void RaiseBeforeEndAddNew(C1DataRow row)
		{
			if(BeforeEndAddNew != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.EndAddNew, false);
				BeforeEndAddNew(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires AfterEndAddNew event.
		/// </summary>
		internal void RaiseAfterEndAddNew(C1DataRow row)
		{
			if(AfterEndAddNew != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.EndAddNew, false);
				AfterEndAddNew(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires BeforeFirstChange event.
		/// </summary>
		internal void RaiseBeforeFirstChange(C1DataRow row)
		{
			if(BeforeFirstChange != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.FirstChange, false);
				BeforeFirstChange(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires AfterFirstChange event.
		/// </summary>
		internal void RaiseAfterFirstChange(C1DataRow row)
		{
			if(AfterFirstChange != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.FirstChange, false);
				AfterFirstChange(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires AfterAddNew event.
		/// </summary>
		internal void RaiseAfterAddNew(C1DataRow row, C1DataRow defaultsRow)
		{
			if(AfterAddNew != null)
			{
				// Handlers also receive the row holding default values alongside the new row.
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, defaultsRow, DataRowActionEnum.AddNew, false);
				AfterAddNew(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires BeforeDelete event.
		/// </summary>
		internal void RaiseBeforeDelete(C1DataRow row)
		{
			if(BeforeDelete != null)
			{
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, DataRowActionEnum.Delete, false);
				BeforeDelete(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires AfterDelete event.
		/// </summary>
		internal void RaiseAfterDelete(C1DataRow row, object[] values)
		{
			if(AfterDelete != null)
			{
				// The deleted row's values are passed separately so handlers can still read them
				// after the delete.
				RowChangeEventArgs args = new RowChangeEventArgs(row.DataTable, row, values, DataRowActionEnum.Delete, false);
				AfterDelete(row.DataTable, args);
			}
		}

		/// <summary>
		/// For internal use. Fires ChangesAccepted event.
		/// </summary>
		internal void RaiseChangesAccepted(DiagramSession session, C1DataTable table, C1DataRow row)
		{
			if(ChangesAccepted != null)
			{
				// The table is passed on its own because the row may be null when changes are
				// accepted for a whole table or data set.
				RowChangeEventArgs args = new RowChangeEventArgs(table, row, DataRowActionEnum.AcceptChanges, false);
				ChangesAccepted(table, args);
			}
		}

		/// <summary>
		/// For internal use. Fires ChangesRejected event.
		/// </summary>
		internal void RaiseChangesRejected(DiagramSession session, C1DataTable table, C1DataRow row)
		{
			if(ChangesRejected != null)
			{
				// As with ChangesAccepted, the row may be null when changes are rejected for a
				// whole table or data set.
				RowChangeEventArgs args = new RowChangeEventArgs(table, row, DataRowActionEnum.RejectChanges, false);
				ChangesRejected(table, args);
			}
		}

		/// <summary>
		/// For internal use. Fires BeforeUpdateRow event.
		/// </summary>
		internal RowEventStatusEnum RaiseBeforeUpdateRow(DiagramSession session, C1DataRow row, RowEventStatusEnum status,
			ref Exception err, ref SqlResultStatusEnum sqlStatus,
			ref object InsertCommand, ref object DeleteCommand, ref object UpdateCommand, ref object SelectCommand)
		{
			if(BeforeUpdateRow != null)
			{
				RowUpdateEventArgs args = new RowUpdateEventArgs(session, row, status, err, sqlStatus, InsertCommand, DeleteCommand, UpdateCommand, SelectCommand);
				BeforeUpdateRow(row.DataTable, args);
				// Handlers may swap the adapter commands; copying them back through the ref
				// parameters lets the update use the replacements.
				InsertCommand = args.InsertCommand;
				DeleteCommand = args.DeleteCommand;
				UpdateCommand = args.UpdateCommand;
				SelectCommand = args.SelectCommand;
				// A handler's status wins over the incoming one, so a handler can stop or skip the
				// update of this row.
				return args.Status;
			}

			// With no handler, the incoming status passes through unchanged, as in
			// RaiseAfterUpdateRow.
			return status;
		}

		/// <summary>
		/// For internal use. Fires AfterUpdateRow event.
		/// </summary>
		internal RowEventStatusEnum RaiseAfterUpdateRow(DiagramSession session, C1DataRow row, RowEventStatusEnum status,
			ref Exception err, ref SqlResultStatusEnum sqlStatus,
			object InsertCommand, object DeleteCommand, object UpdateCommand, object SelectCommand)
		{
			if(AfterUpdateRow != null)
			{
				RowUpdateEventArgs args = new RowUpdateEventArgs(session, row, status, err, sqlStatus, InsertCommand, DeleteCommand, UpdateCommand, SelectCommand);
				AfterUpdateRow(row.DataTable, args);
				// After the database call, handlers may clear or replace the error and the SQL
				// result status. These are copied back so the caller sees the handler's verdict
				// rather than the original one.
				err = args.Error;
				sqlStatus = args.SqlStatus;
				return args.Status;
			}

			// With no handler, the incoming status passes through unchanged and err and sqlStatus
			// are left as they were.
			return status;
		}

		/// <summary>
		/// Returns or sets the C1SchemaDef component holding the owner schema.
		/// </summary>
		[LocalizedCategory("Schema"), LocalizedDescription("BaseLogic.SchemaComponent", "Returns or sets the C1SchemaDef component holding the owner schema.")]
		public SchemaBase SchemaComponent
		{
			get
			{
				return _c1schema;
			}
			set
			{
				// Same detach-then-attach rule as SetSchemaDef. This registration is kept
				// separately from _owner, and Dispose does not remove it.
				if(_c1schema != null)
				{
					_c1schema.RemoveComponent(this);
				}
				_c1schema = value;
				if(_c1schema != null)
				{
					_c1schema.AddComponent(this);
				}
			}
		}

		/// <summary>
		/// Returns or sets the C1SchemaDef component holding the owner schema.
		/// </summary>
		[LocalizedDescription("BaseLogic.Schema", "Returns or sets the C1SchemaDef component holding the owner schema."), Browsable(false), LocalizedCategory("Schema")]
		public C1SchemaDef Schema
		{
			get
			{
				// A definition set through SchemaPersist takes precedence over SchemaComponent
				// when both are set.
				if(_owner != null)
					return _owner;

				// A schema reference is followed to the definition it resolves to. The result can
				// still be null if the reference does not resolve.
				if(_c1schema != null && _c1schema is C1SchemaRef)
					return ((C1SchemaRef)_c1schema).ResolvedSchemaDef;

				if (_c1schema != null && _c1schema is C1SchemaDef)
					return (C1SchemaDef)_c1schema;

				// Null when neither owner nor component is set, or when the component is some
				// other SchemaBase type.
				return null;
			}
		}

		/// <summary>
		/// Returns or sets the C1SchemaDef component holding the owner schema.
		/// This property should not be used explicitly.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public C1SchemaDef SchemaPersist
		{
			get
			{
				return _owner;
			}
			set
			{
				SetSchemaDef(value);
			}
		}

		/// <summary>
		/// For internal use.
		/// </summary>
		internal bool Modified
		{
			get { return _modified; }
			set { _modified = value; }
		}
	}

	/// <summary>
	/// This component specifies backend logic for a related table
	/// </summary>
	[Designer("C1.Data.Design.C1TableLogicDesigner, C1.Data.Design")]
	[ToolboxBitmap(typeof(C1TableLogic))]
	public class C1TableLogic : BaseLogic
	{
		private IDbDataAdapter _dataAdapter = null;

		/// <summary>
		/// For internal use. Gets the standard name that should be assigned to this instance.
		/// </summary>
		protected internal override string StandardName()
		{
			// The standard name is the table prefix followed by the table name. With the default
			// empty table, it is the prefix alone.
			return DataObjectsResources.TablePrefix + Table;
		}

		/// <summary>
		/// Returns or sets the name of the table represented by this component.
		/// </summary>
		[LocalizedCategory("Schema")]
		[Editor("C1.Data.Design.EntityNameEditor, C1.Data.Design", typeof(UITypeEditor))]
		[LocalizedDescription("C1TableLogic.Table", "Returns or sets the name of the table represented by this component.")]
		public string Table
		{
			get
			{
				return _table;
			}
			set
			{
				_table = value;
			}
		}
		/// <summary>
		/// Empty by default, in which case SchemaTable looks up the empty name.
		/// </summary>
		private string _table = "";

		/// <summary>
		/// Returns or sets the IDBDataAdapter component used to fill and 
		/// update the table with DataMode = SqlBased.
		/// </summary>
		[LocalizedDescription("C1TableLogic.DataAdapter", "Returns or sets the IDBDataAdapter component used to fill and update the table with DataMode = SqlBased."), LocalizedCategory("Data"), DefaultValue(null)]
		public IDbDataAdapter DataAdapter
		{
			get
			{
				return _dataAdapter;
			}
			set
			{
				if(value != null)
				{
					// Only adapters deriving from DbDataAdapter are accepted, even though the
					// property is typed as the IDbDataAdapter interface.
					if(!typeof(DbDataAdapter).IsAssignableFrom(value.GetType()))
					{
						throw new C1DataException(DataObjectsResources.DataAdapterBaseTypeMessage);
					}
					else
					{
						// The data-mode check runs only at design time. At run time any
						// DbDataAdapter is stored whatever the table's mode.
						if(DesignMode)
						{
							DbTable tbl = SchemaTable;
							// An unknown table, or a missing schema, skips the check, so an
							// adapter can be set before the table is resolved.
							if(tbl != null && tbl.DataMode != DataModeEnum.SqlBased)
								throw new C1DataException(DataObjectsResources.DataAdapterRequiresSqlMessage);
						}
					}
				}
				// Null is always accepted and clears the adapter.
				_dataAdapter = value;
			}
		}

		internal DbTable SchemaTable
		{
			get
			{
				C1SchemaDef d = Schema;
				if(d == null) return null;
				Schema s = d.Schema;
				if(s == null) return null;
				// Looks up the table by the name in Table. Anything that is not a DbTable yields
				// null, just as a missing schema does.
				object r = s.Tables[_table];
				return r as DbTable;
			}
		}
	}
}
