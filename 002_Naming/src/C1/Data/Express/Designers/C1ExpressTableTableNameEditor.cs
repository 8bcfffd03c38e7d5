using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Data.Express;
using C1.Data.Design;
using System.Data;
using System.Reflection;

namespace C1.Data.Express.Designers
{
    /// <summary>
    /// Dropdown editor for the table name of a C1ExpressTable, or of any object that exposes one
    /// through an InternalExpressTable property.
    /// </summary>
    public class C1ExpressTableTableNameEditor : C1ExpressDropDownEditor
    {
        private C1ExpressTable _expressTable = null;
        private SchemaImporter _si = null;
        private ITypeDescriptorContext context = null;

		public C1ExpressTableTableNameEditor()
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
		{
			// When the base check fails, the incoming value is returned unchanged and no list is
			// built.
			if (! EditValueCanStart(context, provider))
				return value;

			// Kept so later steps can reach the same context the designer passed in.
			this.context = context;

			// try C1ExpressTable first
			if (context.Instance is C1ExpressTable)
			{
				_expressTable = (C1ExpressTable)context.Instance;
			}
			else
			{
				// try an object exposing InternalExpressTable
				_expressTable = null;
				PropertyInfo pi = context.Instance.GetType().GetProperty("InternalExpressTable");
				if (pi != null)
				{
					// The "as" cast leaves _expressTable null when the property holds something
					// else.
					_expressTable = pi.GetValue(context.Instance) as C1ExpressTable;
				}
			}

			// Without an express table there is nothing to list, and the value stays as it is.
			if (_expressTable == null)
				return value;

			FillListControl();
			return UpdateValue(value);
		}

		// Fill 
		//   <none>
		//   list of tables/tableviews
		//   <composite>
		protected internal override void FillListControl()
		{
			base.FillListControl ();

			// The importer is rebuilt on each fill, so the list always reflects the component's
			// current schema and connection.
			_si = new SchemaImporter(C1ExpressDesignTimeHelper.Schema(_expressTable), _expressTable.ConnectionType);
			// A Custom connection opens with the provider its schema connection names.
			_si.Connection = C1ExpressDesignTimeHelper.Schema(_expressTable).Connections[0];
			_si.Open(C1ExpressDesignTimeHelper.InternalConnectionString(_expressTable), true , null);

			// none
			AddItem(C1.Data.Design.DesignStrings.NoneItemText, C1.Data.Design.DesignStrings.NoneItemText);

			// list of tables/tableviews
			for (int i=0; i<_si.InternalDataSet.Tables.Count; i++)
			{
				DataTable dt = _si.InternalDataSet.Tables[i];
				string name = dt.TableName;
				// A published name, when present, is what the user sees; the value behind it stays
				// the DataTable.
				if (dt.ExtendedProperties.Contains("PublishedName"))
					name = (string)dt.ExtendedProperties["PublishedName"];
				AddItem (dt, name);
			}

			// <Composite>
			AddItem ( C1ExpressDesignTimeHelper.IsComposite(_expressTable) ? _expressTable : null , C1.Data.Design.DesignStrings.CompositeItemText);
		} // FillListControl

		protected internal override void OnSelectItem(object selection, ref object value)
		{

			if (_expressTable == null)
				return;

			// Defaults to Yes so the table designer opens without a prompt when no fields would be
			// lost.
			DialogResult msgboxResult = DialogResult. Yes;

			// NoneItemText is both the display text and the value of the first entry, which is how
			// it is recognised here.
			if (selection != null && selection.Equals(C1.Data.Design.DesignStrings.NoneItemText))
			{
				// An empty string clears the table name.
				value = "";
			}
			else if (selection is DataTable)
			{
				DataTable dt = (DataTable)selection;
				value = dt.TableName;
				// The database name wins over TableName, so the stored value can differ from both
				// the published and the schema name.
				if (dt.ExtendedProperties.Contains("DbTableName"))
					value = (string)dt.ExtendedProperties["DbTableName"];
			}
			else
			{
				// composite was selected

				// warn user about deleting existing fields
				if ( ( ! C1ExpressDesignTimeHelper.IsComposite(_expressTable)) && (_expressTable.Fields.Count > 0))
					msgboxResult = MessageBox.Show(
						C1.Data.Design.DesignStrings.DeleteFieldsWarning,
						C1.Data.Design.DesignStrings.ProductName , 
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question);

				// the user selected nothing or 'No'
				if (msgboxResult != DialogResult.Yes)
					return;

				// Open the table designer
				ExpressDesignActions.EditTableDesigner(_expressTable, ref value);
			}
		} // OnSelectItem

	}
}
