/*
 * Edits the field collection of a schema table in the designer through overrides of
 * BaseCollectionEditor hooks. Each override casts editedValue to TableFieldCollection and often
 * branches on whether the owning table is a database table or a composite table. The schema
 * controller's RenameAllRequested flag is shared state: AddItem and field retrieval set it,
 * RenameItem clears it, and retrieval clears it again in a finally block. Database tables get an
 * extra toolbar drop-down for retrieving fields from the database. AfterEdit refreshes the owning
 * table in the schema controller.
 */
namespace C1.Data.Designer
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using C1.Data.Designer;
	using C1.Data.Designer.Gui;
	using App.Data;
	using C1.Data.SchemaObjects;
	using C1.Data.Design;
	using System.Collections;
	using System.Globalization;

	public class FieldCollectionEditor : BaseCollectionEditor
	{

		public FieldCollectionEditor(Type type) : base(type)
		{
			enableRename = true;
			editorTitle = Consts.FieldsCaption;
		}

		private bool isFieldsToolBarsAdded = false;
		public override void BeforeEdit()
		{
			// The flag stops repeated BeforeEdit calls from adding duplicate buttons. It is set
			// even for composite tables, which get no buttons.
			if(!isFieldsToolBarsAdded)
			{
				TableFieldCollection tfc = (TableFieldCollection)editedValue;
				if(tfc.Table is DbTable)
				{
					ToolBarButton btnS = new ToolBarButton("");
					ContextMenu cmS = new ContextMenu();
					// Retrieving all fields via SQL is the default item of the drop-down menu, and
					// adding absent fields is the second command.
					MenuItem miBySQL = cmS.MenuItems.Add(Consts.RetrieveAllFieldsCommand, new System.EventHandler(GetDBTableFieldsViaSQL));
					miBySQL.DefaultItem = true;
					cmS.MenuItems.Add(Consts.AddAbsentFieldsCommand, new System.EventHandler(GetDBTableFields));
					btnS.Style = ToolBarButtonStyle.Separator;
					editorCtrl.toolBar.Buttons.Add(btnS);

					btnS = new ToolBarButton("");
					btnS.Style = ToolBarButtonStyle.DropDownButton;
					btnS.ImageIndex = Consts.ErrorCode39;
					btnS.ToolTipText = Consts.RetrieveFieldsCommand;
					btnS.DropDownMenu = cmS;
					editorCtrl.toolBar.Buttons.Add(btnS);
				}
				isFieldsToolBarsAdded = true;
			}
		}

		public override object AddItem()
		{
			TableFieldCollection tfc = (TableFieldCollection)editedValue;
			TableField tf = null;
			// New fields are string-typed with a unique generated name. If the table is neither
			// kind, nothing is added and null is returned.
			if (tfc.Table is DbTable)
			{
				tf = new DbTableField(null);
				tf.Type = typeof(string);
				tf.Name = Schema.GetUniqueName(tfc, Consts.TableFieldTypeName + "_", 
					Consts.TableFieldTypeName);
				tfc.Add(tf);
			}			
			if (tfc.Table is CompositeTable)
			{
				tf = new CompositeTableField(null);
				tf.Type = typeof(string);
				tf.Name = Schema.GetUniqueName(tfc, Consts.CompositeTableFieldTypeName + "_", 
					Consts.CompositeTableFieldTypeName);
				tfc.Add(tf);
			}
			// Until the new field is renamed, the schema controller renames the fields that
			// depend on a renamed field without asking.
			MainForm.SchemaController.RenameAllRequested = true;
			return tf;
		}

		public override bool RemoveItem(object obj)
		{		
			// A field still in use is removed only after the user confirms; No cancels. Removal
			// then goes by index and returns false if the field is not in the collection.
			if (C1DataSchemaManager.IsFieldInUseCore((TableField)obj, true))
			{
				DialogResult res;
				res = MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentUICulture, Consts.DeleteFieldPrompt, obj), Consts.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				if (res == DialogResult.No)
					return false;
			}

			TableFieldCollection tfc = (TableFieldCollection)editedValue;
			TableField tf = (TableField)obj;
			int index = tfc.IndexOf(tf);
			if (index > -1)
			{
				tfc.RemoveAt(index);
				return true;
			}
			else
			{
				return false;
			}

		}
		
		public override bool OnCustomAction(System.Windows.Forms.ToolBarButton btn)
		{
			// Any custom toolbar action retrieves fields via SQL.
			return GetFieldsFromDb(true);
		}
		
		public override string GetItemText(object obj)
		{
			return ((TableField)obj).Name;
		}

		public override void CopyItemsToClipboard(ArrayList items)
		{
			MainForm.SchemaController.FieldClipboard.CopyEntityFields(items);
		}
		
		public override void PasteFromClipboard()
		{
			MainForm.SchemaController.FieldClipboard.Paste(MainForm.ActiveSchema, editedValue);
		}
		
		/// <summary>
		/// After editing, the designer of a database table is refreshed and the field list of a
		/// composite table's designer is refreshed.
		/// </summary>
		public override void AfterEdit()
		{			
			TableFieldCollection tfc = (TableFieldCollection)editedValue;
			Table tbl = tfc.Table;

			if (tbl is DbTable)
				MainForm.SchemaController.RefreshDbTable((DbTable)tbl);
			else if (tbl is CompositeTable)
				MainForm.SchemaController.RefreshCompositeTableField((CompositeTable)tbl, 
					true, null);
		}

		public override bool RenameItem(object obj, string newName)
		{
			Table tb = ((TableField)obj).Table;
			bool conflict = false;
			// Names are compared case-insensitively under the invariant culture, and the renamed
			// field itself is skipped. Renaming to "NAME" fails if another field is "Name", but
			// changing a field's own name only in case succeeds.
			for (int i = 0; i < tb.Fields.Count; i++)
			{
				if ((string.Compare(tb.Fields[i].Name, 
					newName, true, CultureInfo.InvariantCulture) == 0) 
					&& tb.Fields[i] != obj)
				{
					conflict = true;
					break;
				}
			}
			if (!conflict)
				((TableField)obj).Name = newName;
			
			// Cleared whether or not the rename succeeded, which ends the window opened by
			// AddItem.
			MainForm.SchemaController.RenameAllRequested = false;
			return !conflict;
		}

		public override int GetObjectId(object obj)
		{
			TableField tfield = (TableField)obj;
			// The checks run in order, so a free primary-key field gets its own id even if it is
			// also marked PrimaryKey or Bound.
			if (C1DataSchemaManager.IsFreePrimaryKeyField(tfield))
				return Consts.ErrorCode31;
			if (tfield.PrimaryKey)
				return Consts.ErrorCode30;
			if (tfield.Bound)
				return Consts.ErrorCode4;
			return Consts.ErrorCode14;
		}

		public override int NewObjectId
		{
			get { return Consts.ErrorCode19;}
		}

		public override bool CanPaste()
		{
			return MainForm.SchemaController.FieldClipboard.Paste(MainForm.ActiveSchema, editedValue, true);
		}

		public override bool CanCopy(object obj)
		{
			return true;
		}

		public override bool CanRemove(object obj)
		{
			TableField tf = (TableField)obj;
			if (tf is CompositeTableField)
			{
				CompositeTableField ctf = (CompositeTableField)tf;

				// hasRemain becomes false when another field of the same composite table maps to
				// the same TableViewField. A free primary-key field may be removed only when such
				// a duplicate exists; all other fields may always be removed.
				bool hasRemain = true;
				for (int i = 0; i < ctf.Table.Fields.Count; i++)
				{
					CompositeTableField other = (CompositeTableField)ctf.Table.Fields[i];
					if (other != ctf && other.TableViewField == ctf.TableViewField)
					{
						hasRemain = false;
						break;
					}
				}
				if (C1DataSchemaManager.IsFreePrimaryKeyField((TableField)obj))
				{
					return !hasRemain;
				}
			}
			return true;
		}

		public override void DoSwap(int index1, int index2)
		{
			TableFieldCollection tc = (TableFieldCollection)editedValue;
			
			TableField objOne = tc[index1];
			TableField objTwo = tc[index2];
			
			// The collection performs the swap itself.
			tc.SwapFields(index1, index2);
		}

		public override void Sort()
		{
			TableFieldCollection tc = (TableFieldCollection)editedValue;
			
			// Selection sort by name. Each pass finds the smallest name from i onward and swaps it
			// into position i, and the strict < keeps the first of equal names. For example, C, A,
			// B becomes A, C, B, then A, B, C.
			for (int i = 0; i < tc.Count; i++)
			{
				TableField min = tc[i];
				int minIndex = i;
				for (int j = i; j < tc.Count; j++)
				{
					if (tc[j].Name.CompareTo(min.Name) < 0)
					{
						min = tc[j];
						minIndex = j;
					}
				}
				if (i != minIndex)
				{
					tc.SwapFields(i, minIndex);
				}
			}		
		}
		
		public override bool CanShowDependencies()
		{
			return true;
		}
		private void GetDBTableFieldsViaSQL(object sender, System.EventArgs e)
		{
			GetFieldsFromDb(true);
		}
		
		private void GetDBTableFields(object sender, System.EventArgs e)
		{
			GetFieldsFromDb(false);
		}

		private bool GetFieldsFromDb(bool viaSQL)
		{
			DbTable tbl = ((TableFieldCollection)editedValue).Table as DbTable;
			// Retrieval needs a connection with a non-empty connection string. It then needs
			// select text in SQL-based mode, or a database table name in any other mode. If a
			// requirement is missing, a warning is shown and false is returned.
			if (tbl.Connection == null || tbl.Connection.ConnectionString.Length == 0)
			{
				System.Windows.Forms.MessageBox.Show(Consts.RetrieveFieldsNoConnectionMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			if (tbl.DataMode == DataModeEnum.SqlBased)
			{
				if (tbl.SelectCommandText.Length == 0)
				{
					System.Windows.Forms.MessageBox.Show(Consts.RetrieveFieldsNoCommandTextMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}
			else
			{
				if (tbl.DbTableName.Length == 0)
				{
					System.Windows.Forms.MessageBox.Show(Consts.RetrieveFieldsNoTableNameMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}
			try
			{
				MainForm.Current.Cursor = Cursors.WaitCursor;
				MainForm.SchemaController.RenameAllRequested = true;
				MainForm.SchemaController.RetrieveTableFields(tbl, viaSQL);
			}
			finally
			{
				MainForm.Current.Cursor = Cursors.Default;	
				MainForm.SchemaController.RenameAllRequested = false;	
			}
			return true;
		}

		public override bool CanSort
		{
			get { return true;}
		}
	}
}
