/*
 * Edits a select command property in one of two ways, chosen by the command type of the edited
 * object. For a stored procedure, it shows a sorted drop-down of procedure names read from the
 * database through SchemaImporter. For any other command type, it opens a modal SQL text form. The
 * three Get helpers each read from an IExpressTable first, then from a DbTable, and otherwise fall
 * back to defaults, so both kinds of object share one editor.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using ADODB;

using App.Data;

using C1.Data.SchemaObjects;

namespace C1.Data.Design
{
	/// <summary>
	/// Summary description for SelectSqlEditor.
	/// </summary>
	public class SelectSqlEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _service;

		public SelectSqlEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// With no context the modal text editor is assumed.
			if (context == null)
				return UITypeEditorEditStyle.Modal;

			CommandTypeEnum ct = GetCommandType(context.Instance);
			if (ct == CommandTypeEnum.StoredProcedure)
				return UITypeEditorEditStyle.DropDown;
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null)
				return value;

			CommandTypeEnum ct = GetCommandType(context.Instance);
			if (ct == CommandTypeEnum.StoredProcedure)
			{
				// Kept in a field so listbox_Click can close the drop-down; it is cleared once the
				// drop-down returns.
				_service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (_service == null)
					return value;

				ListBox box = new ListBox();

				// Fill listbox
				StringCollection sps = SchemaImporter.GetStoredProcedures(
					GetConnectionType(context.Instance),
					GetInternalConnectionString(context.Instance));

				foreach (string sp in sps)
				{
					box.Items.Add(sp);
				}
				// Setting Sorted after filling sorts the existing items, so the IndexOf lookup
				// below works against the sorted order.
				box.Sorted = true;

				box.Click += new EventHandler(listbox_Click);
				box.BorderStyle = BorderStyle.None;

				// select value if exist
				int index = -1;
				if (value != null)
					index = box.Items.IndexOf((string)value);
				if (index > -1)
					box.SelectedIndex = index;

				// run design mode
				_service.DropDownControl(box);

				_service = null;

				object o = box.SelectedItem;
				if (o == null)
					return value;
				return box.Items[box.SelectedIndex];
			}
			else
			{
				SelectSqlEditorForm editorForm = new SelectSqlEditorForm();
				// Instances of SqlDialectInfo get a different form caption.
				if (context.Instance is SqlDialectInfo)
					editorForm.Text = CommonConst.strLastIdentitySelectCmdCaption;
				editorForm.SqlTextBox.Text = value != null ? value.ToString() : "";

				// Equals compares the new text with the old value; a null old value never matches.
				// For example, if value is null and the user presses OK with an empty box, "" is
				// returned.
				if (editorForm.ShowDialog() == DialogResult.OK &&
					!editorForm.SqlTextBox.Text.Equals(value))
				{
					return editorForm.SqlTextBox.Text;
				}
				else
					return value;
			}
		}

		private CommandTypeEnum GetCommandType(object instance)
		{
			// Without an instance, or for a type that is neither IExpressTable nor DbTable, plain
			// Text is assumed, which selects the modal editor.
			if (instance == null)
				return CommandTypeEnum.Text;

			IExpressTable express = instance as IExpressTable;
			if (express != null)
			{
				return express.CommandType;
			}
			else
			{
				DbTable entity = instance as DbTable;
				if (entity != null)
				{
					return entity.SelectCommandType;
				}
			}
			return CommandTypeEnum.Text;
		}

		private C1.Data.SchemaObjects.ConnectionTypeEnum GetConnectionType(object instance)
		{
			// With no instance, or no connection, OleDb is the connection type assumed and the
			// connection string is empty.
			if (instance == null)
				return ConnectionTypeEnum.OleDb;

			IExpressTable express = instance as IExpressTable;
			if (express != null)
				return express.ConnectionType;
			else
			{
				DbTable entity = instance as DbTable;
				if (entity != null && entity.Connection != null)
					return entity.Connection.ConnectionType;
			}
			return ConnectionTypeEnum.OleDb;
		}

		private string GetInternalConnectionString(object instance)
		{
			if (instance == null)
				return "";

			// An express table supplies its internal connection string; a DbTable supplies the
			// string of its Connection, if it has one.
			IExpressTable express = instance as IExpressTable;
			if (express != null)
				return express.InternalConnectionString;
			else
			{
				DbTable entity = instance as DbTable;
				if (entity != null && entity.Connection != null)
					return entity.Connection.ConnectionString;
			}
			return "";
		}

		private void listbox_Click(object sender, EventArgs e)
		{
			_service.CloseDropDown();
		}
	}
}
