/*
 * A modal Windows Forms editor for the relations held by a C1ExpressConnection. Setting Connection
 * opens a SchemaImporter, fills the table pickers and lists each relation in relationsListView,
 * with the relation object stored in the item's Tag. Selecting a list item makes it
 * currentRelation, and DisplayRelation then copies that relation into the controls. Change
 * handlers write edits straight back to currentRelation and usually redraw through
 * DisplayRelation. The initializing flag stops those handlers from firing while the form sets
 * control values itself. The OK button runs CheckParameters over every relation before it lets the
 * dialog close.
 */
using System;
using System.Windows.Forms;
using System.Data;

using C1.Data.SchemaObjects;
using C1.Data.Express;
using C1.Data.Design;
using C1.Util.Localization;

namespace C1.Data.Express.Designers
{
	public partial class RelationDesignerForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox parentTableComboBox;
		private System.Windows.Forms.ComboBox childTableComboBox;
		private System.Windows.Forms.ComboBox parentTableNameComboBox;
		private System.Windows.Forms.ComboBox childTableNameComboBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.ListView relationsListView;
		private System.Windows.Forms.ListBox joinsListBox;
		private System.Windows.Forms.CheckBox enforceConstraintsCheckBox;
		private System.Windows.Forms.CheckBox masterDetailCheckBox;
		private System.Windows.Forms.Button deleteRelationButton;
		private System.Windows.Forms.Button addRelationButton;
		private System.Windows.Forms.Button addJoinButton;
		private System.Windows.Forms.Button editJoinButton;
		private System.Windows.Forms.Button removeJoinButton;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ComboBox insertRuleComboBox;
		private System.Windows.Forms.ComboBox deleteRuleComboBox;
		private System.Windows.Forms.TextBox relationNameTextBox;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.ContextMenu relationContextMenu;
		private System.Windows.Forms.MenuItem RenameMenuItem;
		private System.Windows.Forms.MenuItem ReverseMenuItem;
		private System.Windows.Forms.CheckBox passBackCheckBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The connection whose Relations list is edited in place; set only through the Connection
		/// property.
		/// </summary>
		private C1ExpressConnection currentConnection;
		/// <summary>
		/// The relation shown in the controls, or null when nothing is selected; it is the same
		/// object as the selected list item's Tag.
		/// </summary>
		private C1ExpressRelation currentRelation;
		/// <summary>
		/// Despite its name, this is true when user edits should be applied and false while the
		/// form is filling its own controls; each value-changed handler except the list view's
		/// returns early when it is false.
		/// </summary>
		private bool initializing;
		private SchemaImporter schemaImporter; // subclassed Importer that can expose the importer's dataset 
		/// <summary>
		/// Empty means the schema opened; otherwise it holds the exception message from
		/// SchemaImporter.Open, which addJoinButton_Click reports.
		/// </summary>
		private string schemaLoadingError="";

		public RelationDesignerForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Runs after InitializeComponent because it needs the controls and the components
			// container to exist.
			Localizer.Localize(this, components);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released on an explicit dispose; the finalizer path
			// skips them.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		//fill up the two table related combo boxes from the dbtable list
		private void FillUpTableCombos()
		{
			// Both combos receive the same names in the same order, and entries that are not
			// C1ExpressTable are skipped, so combo positions need not match ExpressTables
			// positions; the handlers look tables up by name.
			for (int displayIndex = 0; displayIndex < currentConnection.ExpressTables.Count; displayIndex ++)
			{
				C1ExpressTable expressTable = currentConnection.ExpressTables[displayIndex] as C1ExpressTable;
				if (expressTable != null)
				{
					parentTableComboBox.Items.Add(expressTable.TableName);
					childTableComboBox.Items.Add(expressTable.TableName);
				}
			}
		}

		//fill all the other fields and enable/disable the controls
		private void DisplayRelation()
		{
			// Turned off first so that setting SelectedIndex and Checked below does not re-enter
			// the change handlers and write values back into the relation.
			initializing = false;
			bool enabled = (currentRelation != null);
			this.parentTableComboBox.Enabled = enabled;
			this.childTableComboBox.Enabled = enabled;
			this.parentTableNameComboBox.Enabled = enabled;
			this.childTableNameComboBox.Enabled = enabled;
			this.passBackCheckBox.Enabled = enabled;
			this.enforceConstraintsCheckBox.Enabled = enabled;
			this.masterDetailCheckBox.Enabled = enabled;
			this.insertRuleComboBox.Enabled = enabled;
			this.deleteRuleComboBox.Enabled = enabled;
			this.relationNameTextBox.Enabled = enabled;
			this.deleteRelationButton.Enabled = enabled;
			// The early return leaves initializing false, so the edit handlers stay inactive until
			// a later pass shows a relation or the Connection setter finishes.
			if (currentRelation == null)
			{
				this.removeJoinButton.Enabled = false;
				this.addJoinButton.Enabled = false;
				this.editJoinButton.Enabled = false;
				this.relationNameTextBox.Text = "";
				this.parentTableComboBox.SelectedIndex = -1;
				this.childTableComboBox.SelectedIndex = -1;
				this.parentTableNameComboBox.Items.Clear();
				this.childTableNameComboBox.Items.Clear();
				this.joinsListBox.Items.Clear();
				this.passBackCheckBox.Checked = false;
				this.enforceConstraintsCheckBox.Checked = false;
				this.masterDetailCheckBox.Checked = false;
				this.button1.Enabled = false;
				this.button2.Enabled = false;
				return;
			}
			// button2 swaps the selected relation with the one before it, and button1 with the one
			// after. For three items with index 1 selected both are enabled; with index 0 selected
			// only button1 is.
			this.button2.Enabled = (this.relationsListView.SelectedItems.Count > 0)?this.relationsListView.SelectedItems[0].Index>0:false;
			this.button1.Enabled = this.relationsListView.SelectedItems.Count > 0? this.relationsListView.SelectedItems [0].Index < this.relationsListView.Items.Count - 1:false;
			//ensure the schemarelationname property is set
			C1ExpressDesignTimeHelper.RefreshSchemaRelationName(currentRelation);

			// IndexOf returns -1 when the name is not in the combo, which clears the selection.
			this.parentTableComboBox.SelectedIndex = this.parentTableComboBox.Items.IndexOf(currentRelation.ParentTable  != null?currentRelation.ParentTable.TableName:"");
			this.childTableComboBox.SelectedIndex = this.childTableComboBox.Items.IndexOf(currentRelation.ChildTable != null? currentRelation.ChildTable.TableName:"");

			// The view-name picker applies only to composite tables; for a plain table it stays
			// disabled with no selection.
			this.parentTableNameComboBox.Enabled = currentRelation.ParentTable != null? C1ExpressDesignTimeHelper.IsComposite(currentRelation.ParentTable):false;
			this.label5.Enabled = this.parentTableNameComboBox.Enabled;
			if (this.parentTableNameComboBox.Enabled)
			{
                // Refilled on each pass so that it reflects the parent table just chosen before
                // the stored MainParentTableName is selected in it.
                FillMdb();
				this.parentTableNameComboBox.SelectedIndex = this.parentTableNameComboBox.Items.IndexOf(currentRelation.MainParentTableName);				
			}
			else
			{
				this.parentTableNameComboBox.SelectedIndex = -1;
			}

			this.childTableNameComboBox.Enabled = currentRelation.ChildTable != null? C1ExpressDesignTimeHelper.IsComposite(currentRelation.ChildTable):false;
			this.label6.Enabled = this.childTableNameComboBox.Enabled;
			if (this.childTableNameComboBox.Enabled)
			{
				FillMdt();
				this.childTableNameComboBox.SelectedIndex = this.childTableNameComboBox.Items.IndexOf(currentRelation.MainChildTableName);
			}
			else
			{
				this.childTableNameComboBox.SelectedIndex = -1;
			}
			this.joinsListBox.Items.Clear();
			for (int i = 0; i < currentRelation.Joins.Count; i ++)
			{
				// Each entry reads as "Parent.Field = Child.Field", one per join and in join
				// order, so the list box index matches the Joins index used by edit and remove.
				this.joinsListBox.Items.Add(C1ExpressDesignTimeHelper.ParentTableName(currentRelation)+ "." + currentRelation.Joins[i].ParentFieldName + " = " +
					C1ExpressDesignTimeHelper.ChildTableName(currentRelation)+  "." + currentRelation.Joins[i].ChildFieldName);
			}

			// A join can be added only when both tables are chosen and, on each composite side, a
			// view is also chosen, because DisplayJoin and addJoinButton_Click resolve fields
			// through that view.
			this.addJoinButton.Enabled = this.parentTableComboBox.SelectedIndex != -1 && (this.parentTableNameComboBox.Enabled? this.parentTableNameComboBox.SelectedIndex > -1: true) && this.childTableComboBox.SelectedIndex!= -1 && (this.childTableNameComboBox.Enabled?this.childTableNameComboBox.SelectedIndex >-1:true);

			// Selecting the first join means any join edit, add or remove leaves the selection on
			// entry 0; editJoin_Click restores its own index afterwards.
			if (this.joinsListBox.Items.Count > 0)
			{
				this.joinsListBox.SelectedIndex = 0;
			}
			this.removeJoinButton.Enabled = this.joinsListBox.SelectedIndex > -1;
			this.editJoinButton.Enabled = this.joinsListBox.SelectedIndex > -1;
			this.masterDetailCheckBox.Checked = currentRelation.MasterDetail;
			this.passBackCheckBox.Checked = currentRelation.GetRowsEvent;
			this.enforceConstraintsCheckBox.Checked = currentRelation.EnforceConstraints;
			// The combo index is cast straight from the enum value, so the combo items must be in
			// the enum's numeric order.
			this.insertRuleComboBox.SelectedIndex = (int)currentRelation.UpdateRule;
			this.deleteRuleComboBox.SelectedIndex = (int)currentRelation.DeleteRule;
			this.relationNameTextBox.Text = currentRelation.SchemaRelationName;
			if (this.relationsListView.SelectedItems.Count == 1)
			{
				this.relationsListView.SelectedItems[0].Text = currentRelation.SchemaRelationName;
			}
			// From here on, user changes to the controls are written back to currentRelation.
			initializing = true;
		}

		/// <summary>
		/// Builds the join picker with the parent fields in cboSourceLeft and the child fields in
		/// cboSourceRight; returns null when either side has no table or its table cannot be found,
		/// and preselects the join at index unless index is -1.
		/// </summary>
		private AddJoinForm DisplayJoin(int index)
		{
			// The form is filled but not shown; callers call ShowDialog and read cboSourceLeft and
			// cboSourceRight.
			AddJoinForm form = new AddJoinForm();
			// get the table's columns of the selected table
            if (currentRelation.ParentTable != null)
			{
				Table  table = null;
				// A composite table's fields come from the schema table of the view named by
				// MainParentTableName; if that view is missing, table stays null and no form is
				// returned.
				if (C1ExpressDesignTimeHelper.IsComposite(currentRelation.ParentTable) )
				{
					CompositeTable cmpTbl = C1ExpressDesignTimeHelper.Schema(currentRelation.ParentTable).Tables[currentRelation.ParentTable.SchemaTableName]
						as CompositeTable;
					TableView tblView = (TableView)cmpTbl.CompositeTableDef.TableViews[currentRelation.MainParentTableName];
					if (tblView != null)
					{
						table = tblView.Table;
					}
				}
				else
				{
					table = C1ExpressDesignTimeHelper.Schema(currentRelation.ParentTable).Tables[currentRelation.ParentTable.SchemaTableName];
				}
				if (table == null)
				{
					return null;
				}
                // Column names are taken from the importer's live DataTable when the schema opened
                // and has that table, and otherwise from the stored schema fields.
                string tableName = ((DbTable)table).DbTableName;
                System.Data.DataTable dbTbl =this.schemaImporter.InternalDataSet.Tables[tableName] as System.Data.DataTable; 
                if (dbTbl != null)
				{
					foreach(DataColumn f in dbTbl.Columns)
					{
						form.cboSourceLeft.Items.Add(f.ColumnName);
					}
				}
				else
				{
					foreach(Field f in table.Fields)
					{
						form.cboSourceLeft.Items.Add(f.Name);
					}
				}
			}
			else
			{
				return null;
			}

			// get the table's columns of the child table
            if (currentRelation.ChildTable != null)
			{
				// Mirrors the parent side, using MainChildTableName and filling cboSourceRight.
				Table  table = null; 
				if (C1ExpressDesignTimeHelper.IsComposite(currentRelation.ChildTable) )
				{
					CompositeTable cmpTbl = C1ExpressDesignTimeHelper.Schema(currentRelation.ChildTable).Tables[currentRelation.ChildTable.SchemaTableName]
						as CompositeTable;
					TableView tblView = (TableView)cmpTbl.CompositeTableDef.TableViews[currentRelation.MainChildTableName];
					if (tblView != null)
					{
                            table = tblView.Table;
					}
				}
				else
				{
					table = C1ExpressDesignTimeHelper.Schema(currentRelation.ChildTable).Tables[currentRelation.ChildTable.SchemaTableName];
				}
				if (table == null)
				{
					return null;
				}
                string tableName = ((DbTable)table).DbTableName;
                System.Data.DataTable dbTbl = this.schemaImporter.InternalDataSet.Tables[tableName];
				if (dbTbl != null)
				{
					foreach(DataColumn f in dbTbl.Columns)
					{
						form.cboSourceRight.Items.Add(f.ColumnName);
					}
				}
				else
				{
					foreach(Field f in table.Fields)
					{
						form.cboSourceRight.Items.Add(f.Name);
					}
				}
			}
			else
			{
				return null;
			}
			// When editing, the existing join's field names are preselected; a name no longer in
			// the list gives -1 and leaves that side unselected.
			if (index > -1)
			{
				form.cboSourceLeft.SelectedIndex = form.cboSourceLeft.Items.IndexOf(currentRelation.Joins[index].ParentFieldName);
				form.cboSourceRight.SelectedIndex = form.cboSourceRight.Items.IndexOf(currentRelation.Joins[index].ChildFieldName);
			}
			return form;
		}

		// get all multiparent tables names for selection.
		private void FillMdb()
		{
			if (currentRelation == null)
				return;

			// Cleared before the composite check, so a non-composite or missing parent table
			// leaves the combo empty.
			parentTableNameComboBox.Items.Clear();
			C1ExpressTable table=null;
			CompositeTable compositeTable=null;

			if (currentRelation.ParentTable != null)
			{
                table = currentRelation.ParentTable;
				
				if (C1ExpressDesignTimeHelper.IsComposite(table))
					compositeTable=C1ExpressDesignTimeHelper.Schema(table).Tables[table.SchemaTableName] as CompositeTable;
			}

			if (compositeTable == null)
				return;

			// Adds every view of the composite definition in its stored order; DisplayRelation
			// then selects MainParentTableName among them.
			for(int i=0;i<compositeTable.CompositeTableDef.TableViews.Count;i++) 
				parentTableNameComboBox.Items.Add(compositeTable.CompositeTableDef.TableViews[i].Name);
		}

		// get all multichild table names for selection.
		private void FillMdt()
		{
			if (currentRelation == null)
				return;

			// Same steps as FillMdb, but for the child table and childTableNameComboBox.
			childTableNameComboBox.Items.Clear();
			C1ExpressTable table=null;
			CompositeTable compositeTable=null;

			if (currentRelation.ChildTable != null)
			{
				table = currentRelation.ChildTable;
				if (C1ExpressDesignTimeHelper.IsComposite(table))
					compositeTable=C1ExpressDesignTimeHelper.Schema(table).Tables[table.SchemaTableName] as CompositeTable;
			}

			if (compositeTable == null) return;

			for(int i=0;i<compositeTable.CompositeTableDef.TableViews.Count;i++) 
				childTableNameComboBox.Items.Add(compositeTable.CompositeTableDef.TableViews[i].Name);
		}

		private void ShowErrorInDesigner(string msg) 
		{
			MessageBox.Show(msg, DesignStrings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning); 
		}
		//make sure all required fields are specified
		private bool CheckParameters()
		{
			// Every relation on the connection is checked, not only the one shown. The first
			// failing relation produces one warning naming it and stops the loop.
			for (int i = 0; i < currentConnection.Relations.Count; i ++)
			{
				C1ExpressRelation relation = currentConnection.Relations[i];
				if (relation.ParentTable == null || C1ExpressDesignTimeHelper.ChildTableName(relation) == null)
				{
					ShowErrorInDesigner(String.Format(System.Globalization.CultureInfo.CurrentUICulture, DesignStrings.RelationParentChildPrompt, relation.SchemaRelationName));
					return false;
				}
				if (relation.ParentTable != null && C1ExpressDesignTimeHelper.IsComposite(relation.ParentTable) &&
						relation.MainParentTableName.Length == 0)
				{
					ShowErrorInDesigner(String.Format(System.Globalization.CultureInfo.CurrentUICulture, DesignStrings.RelationCompositeFieldsPrompt, relation.SchemaRelationName));
					return false;
				}
				if (relation.ChildTable != null && C1ExpressDesignTimeHelper.IsComposite(relation.ChildTable) &&
						relation.MainChildTableName.Length == 0)
				{
					ShowErrorInDesigner(String.Format(System.Globalization.CultureInfo.CurrentUICulture, DesignStrings.RelationCompositeFieldsPrompt, relation.SchemaRelationName));
					return false;
				}
				// A relation with no joins is accepted only when GetRowsEvent (the pass-back
				// checkbox) is set.
				if (relation.Joins.Count == 0 && !relation.GetRowsEvent)
				{
					ShowErrorInDesigner(String.Format(System.Globalization.CultureInfo.CurrentUICulture, DesignStrings.RelationJoinsPrompt, relation.SchemaRelationName));
					return false;
				}
			}
			return true;
		}

		private void addRelation_Click(object sender, System.EventArgs e)
		{
			// The new relation is created against the connection; selecting its list item raises
			// relationsListView_SelectedIndexChanged, which shows it.
			currentRelation = new C1ExpressRelation(currentConnection);
			ListViewItem item =this.relationsListView.Items.Add(currentRelation.ToString());
			item.Tag = currentRelation;
			item.Selected = true;
		}

		private void parentTableComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedItem is used below without a null check; the flag check keeps out the -1
			// selections that DisplayRelation makes itself.
			if (!initializing) return;
			for (int i = 0; i < C1ExpressDesignTimeHelper.ExpressTablesArray(currentConnection).Count; i ++)
			{
				C1ExpressTable expressTable = C1ExpressDesignTimeHelper.ExpressTablesArray(currentConnection)[i] as C1ExpressTable;
				if (expressTable != null && expressTable.TableName == this.parentTableComboBox.SelectedItem.ToString())
				{
					// Tables are matched by TableName to the first match; if none matches,
					// ParentTable stays unchanged.
					currentRelation.ParentTable = expressTable;
					break;
				}
			}
			DisplayRelation();
		}

		private void childTableComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!initializing) return;
			for (int i = 0; i < C1ExpressDesignTimeHelper.ExpressTablesArray(currentConnection).Count; i ++)
			{
				C1ExpressTable expressTable = C1ExpressDesignTimeHelper.ExpressTablesArray(currentConnection)[i] as C1ExpressTable;
				if (expressTable != null && expressTable.TableName == this.childTableComboBox.SelectedItem.ToString())
				{
					// Same lookup as the parent handler, assigned to ChildTable.
					currentRelation.ChildTable = expressTable;
					break;
				}
			}
			DisplayRelation();
		}

		/// <summary>
		/// Has no initializing guard, so selection changes made by the Connection setter, the add
		/// and delete buttons and the move-up button all redraw the form through here.
		/// </summary>
		private void relationsListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.relationsListView.SelectedItems.Count == 0)
			{
				currentRelation = null;
			}
			else
			{
				currentRelation = this.relationsListView.SelectedItems[0].Tag as C1ExpressRelation;
			}
			DisplayRelation();
		}

		private void parentTableName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!initializing) 
				return;
			// Stores the chosen composite view name; DisplayRelation then rebuilds the join list
			// and the add-join state.
			currentRelation.MainParentTableName = parentTableNameComboBox.SelectedItem.ToString();
			DisplayRelation();
		}

		private void childTableName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!initializing) 
				return;
			currentRelation.MainChildTableName = childTableNameComboBox.SelectedItem.ToString();
			DisplayRelation();
		}

		private void addJoinButton_Click(object sender, System.EventArgs e)
		{
			if (currentRelation == null)
			{
				return;
			}
			// After a failed schema load, a join is refused only if a side has no table or no
			// known fields; with fields already present the dialog still opens from the stored
			// schema.
			if (schemaLoadingError.Length>0)
				if (currentRelation.ParentTable == null || currentRelation.ChildTable == null ||
						currentRelation.ParentTable.Fields.Count == 0 ||
						currentRelation.ChildTable.Fields.Count == 0)
				{
					ShowErrorInDesigner(String.Format(DesignStrings.ConnectFailedMessage, schemaLoadingError));
					return;
				}
			// DisplayJoin returns null when either side lacks a table or a resolvable schema
			// table, so the OK branch can use both tables.
			AddJoinForm addJoinForm = this.DisplayJoin(-1);
			if (addJoinForm != null && addJoinForm.ShowDialog() == DialogResult.OK)
			{
				string parentFieldName = addJoinForm.cboSourceLeft.SelectedItem.ToString();
				string childFieldName = addJoinForm.cboSourceRight.SelectedItem.ToString();
				 Table table=null;
				CompositeTable compositeTable = null;
				if (C1ExpressDesignTimeHelper.IsComposite(currentRelation.ParentTable) )
				{
					compositeTable = C1ExpressDesignTimeHelper.Schema(currentRelation.ParentTable).Tables[currentRelation.ParentTable.SchemaTableName] as CompositeTable;
					TableView tblView = compositeTable.CompositeTableDef.TableViews[currentRelation.MainParentTableName];
					if (tblView != null)
					{
						table = tblView.Table;
					}
				}
				else
				{
					table = C1ExpressDesignTimeHelper.Schema(currentRelation.ParentTable).Tables[currentRelation.ParentTable.SchemaTableName];
				}
				// Before the join is stored, the importer refreshes the named field of the
				// underlying database table for each side, parent first and then child.
				string tableName = ((DbTable)table).DbTableName;
				C1.Data.Express.InternalImpl.C1ExpressServices.RefreshSimpleTable(
					C1ExpressDesignTimeHelper.Schema(currentConnection),this.schemaImporter, tableName, parentFieldName); 
				if (C1ExpressDesignTimeHelper.IsComposite(currentRelation.ChildTable) )
				{
					compositeTable = C1ExpressDesignTimeHelper.Schema(currentRelation.ChildTable).Tables[currentRelation.ChildTable.SchemaTableName] as CompositeTable;
					TableView tblView = compositeTable.CompositeTableDef.TableViews[currentRelation.MainChildTableName];
					if (tblView != null)
					{
						table = tblView.Table;
					}
				}
				else
				{
					table = C1ExpressDesignTimeHelper.Schema(currentRelation.ChildTable).Tables[currentRelation.ChildTable.SchemaTableName];
				}
				tableName = ((DbTable)table).DbTableName;
				C1.Data.Express.InternalImpl.C1ExpressServices.RefreshSimpleTable(
					C1ExpressDesignTimeHelper.Schema(currentConnection),this.schemaImporter, tableName, childFieldName); 
				// The join is added only after both refreshes, and DisplayRelation shows it and
				// moves the join selection to the first entry.
				currentRelation.Joins.Add(parentFieldName, childFieldName);
				DisplayRelation();
			}
		}
		
		private void deleteRelation_Click(object sender, System.EventArgs e)
		{
			if (this.relationsListView.SelectedItems.Count == 0)
			{
				return;
			}
			// Removing by the same index from the relations list and from the list view assumes
			// the two stay in the same order, which the move buttons keep.
			int index = currentConnection.Relations.IndexOf(currentRelation);
			if (index > -1)
			{
				currentConnection.Relations.RemoveAt(index);
			    relationsListView.Items.RemoveAt(index);
				if (this.relationsListView.Items.Count > 0)
				{
					// Selecting the first remaining item raises the selection handler, which shows
					// it; with no items left the form is cleared directly.
					this.relationsListView.Items[0].Selected = true;
				}
				else
				{
					currentRelation = null;
					DisplayRelation();
				}
			}
		}

		private void enforceConstraintsCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!initializing || this.currentRelation == null)
			{
				return;
			}
			// Each checkbox handler writes its one flag and redraws, so dependent controls stay
			// consistent.
			currentRelation.EnforceConstraints = this.enforceConstraintsCheckBox.Checked;
			DisplayRelation();
		}

		private void passBackCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!initializing || this.currentRelation == null)
			{
				return;
			}
			// GetRowsEvent is what lets CheckParameters accept a relation with no joins.
			currentRelation.GetRowsEvent = this.passBackCheckBox.Checked;
			DisplayRelation();
 		}

		private void masterDetailCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!initializing || this.currentRelation == null)
			{
				return;
			}
			// Stored on the relation only; nothing else in this form depends on it.
			currentRelation.MasterDetail = this.masterDetailCheckBox.Checked;
			DisplayRelation();
		}

		private void editJoin_Click(object sender, System.EventArgs e)
		{
			// The index is captured because DisplayRelation resets the join selection to 0; it is
			// restored after the redraw.
			int index = joinsListBox.SelectedIndex;
			if (index == -1)
				return;
			AddJoinForm addJoinForm = this.DisplayJoin(joinsListBox.SelectedIndex);
			if (addJoinForm != null && addJoinForm.ShowDialog() == DialogResult.OK)
			{
				// Reads joinsListBox.SelectedIndex again here rather than using index; the dialog
				// does not change the list box, so both name the same join.
				currentRelation.Joins[joinsListBox.SelectedIndex].ParentFieldName = addJoinForm.cboSourceLeft.SelectedItem.ToString();
				currentRelation.Joins[joinsListBox.SelectedIndex].ChildFieldName = addJoinForm.cboSourceRight.SelectedItem.ToString();
				DisplayRelation();
				joinsListBox.SelectedIndex = index;
			}
		}

		private void removeJoin_Click(object sender, System.EventArgs e)
		{
			if (this.joinsListBox.SelectedItem == null)
			{
				return;
			}
			// The list box index matches the Joins index because DisplayRelation lists joins in
			// order.
			this.currentRelation.Joins.RemoveAt(joinsListBox.SelectedIndex);
			DisplayRelation();
		}

		private void deleteRuleComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!initializing || this.currentRelation == null)
			{
				return;
			}
			// The reverse of the cast in DisplayRelation: combo position N becomes rule value N.
			// No redraw is needed because nothing else depends on the rules.
			currentRelation.DeleteRule = (ReferentialIntegrityRuleEnum)deleteRuleComboBox.SelectedIndex;
		}

		private void insertRuleComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!initializing || this.currentRelation == null)
			{
				return;
			}

			// Despite the combo's name, this sets UpdateRule.
			currentRelation.UpdateRule = (ReferentialIntegrityRuleEnum)insertRuleComboBox.SelectedIndex;
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			if (!CheckParameters())
			{
				// Setting DialogResult to None keeps the modal form open, so the user can correct
				// the relation named in the warning.
				DialogResult = DialogResult.None;
				return;
			}
		}

		private void joinsListBox_DoubleClick(object sender, System.EventArgs e)
		{
			if (this.joinsListBox.SelectedIndex > -1)
			{
				// Passes null sender and args; editJoin_Click uses neither.
				this.editJoin_Click(null, null);
			}
		}

		/// <summary>
		/// Runs when focus leaves the text box, so a rename takes effect then, not on each
		/// keystroke.
		/// </summary>
		private void relationNameTextBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!initializing || this.currentRelation == null)
			{
				return;
			}
			currentRelation.SchemaRelationName = this.relationNameTextBox.Text;
			if (relationsListView.SelectedItems.Count == 1)
			{
				// Keeps the list item's text in step with the relation's name.
				relationsListView.SelectedItems[0].Text = relationNameTextBox.Text;
			}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			if (this.relationsListView.SelectedItems.Count == 0 ||this.relationsListView.SelectedIndices[0] == 0) 
			{
				return;
			}

			int currentIndex = this.relationsListView.SelectedIndices[0];

            // Moves the relation in the connection first, then rebuilds the list view to match.
            // For [A, B, C] with B selected, a copy of B is inserted at 0 to give [B', A, B, C],
            // and index 2 is removed to give [B', A, C].
            C1ExpressDesignTimeHelper.Swap(this.currentConnection.Relations, currentIndex, currentIndex -1);

			ListViewItem item = this.relationsListView.Items.Insert(currentIndex - 1,this.relationsListView.Items[currentIndex].Text);
            // After the insert, the original item has shifted to currentIndex + 1, so Tag and
            // ImageIndex are copied from there before it is removed.
            item.Tag = this.relationsListView.Items[currentIndex + 1].Tag;
			item.ImageIndex = this.relationsListView.Items[currentIndex + 1].ImageIndex;

			this.relationsListView.Items.RemoveAt(currentIndex + 1);
			// Selecting the copy raises the selection handler, which redraws the form and updates
			// the move buttons.
			item.Selected = true;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			if (this.relationsListView.SelectedItems.Count == 0 ||this.relationsListView.SelectedIndices[0] == this.relationsListView.Items.Count - 1)
			{
				return;
			}

			int currentIndex = this.relationsListView.SelectedIndices[0];

            // For [A, B, C] with A selected, a copy of B is inserted at 0 to give [B', A, B, C],
            // and the old B at index 2 is removed to give [B', A, C]. A moves down without being
            // touched, so its selection is kept.
            C1ExpressDesignTimeHelper.Swap(this.currentConnection.Relations, currentIndex, currentIndex + 1);

			ListViewItem item = this.relationsListView.Items.Insert(currentIndex,this.relationsListView.Items[currentIndex + 1].Text);
            item.Tag = this.relationsListView.Items[currentIndex + 2].Tag;
			item.ImageIndex = this.relationsListView.Items[currentIndex + 2].ImageIndex;
			this.relationsListView.Items.RemoveAt(currentIndex + 2);

			// Called directly because the selected item does not change here, so no selection
			// event redraws the move buttons.
			DisplayRelation();
		}

		private void ContextMenu_Popup(object sender, System.EventArgs e)
		{
			// Follows the delete button, which DisplayRelation enables only while a relation is
			// shown.
			this.ReverseMenuItem.Enabled = deleteRelationButton.Enabled;
		}

        /// <summary>
        /// The setter must run before the form is shown, since every other member reads
        /// currentConnection and schemaImporter.
        /// </summary>
        internal C1ExpressConnection Connection
		{
			get
			{
				return currentConnection;
			}
			set
			{
				schemaLoadingError = "";
				initializing= false;
				currentConnection = value;

				this.schemaImporter = new SchemaImporter(C1ExpressDesignTimeHelper.Schema(currentConnection),value.ConnectionType);
				try
				{
					// A failed open is recorded rather than thrown, so the designer still opens
					// with the stored schema; addJoinButton_Click reports the message later.
					schemaImporter.Open(value.ConnectionString);
				}
				catch(Exception ex)
				{
					schemaLoadingError = ex.Message;
				}

				FillUpTableCombos();
				this.relationsListView.Items.Clear();
				for (int i = 0; i < value.Relations.Count; i ++)
				{
					C1ExpressRelation relation = value.Relations[i];
					// Each existing relation is marked as not newly added before it is listed.
					C1ExpressDesignTimeHelper.SetNewlyAdded(relation, false);
					ListViewItem item = this.relationsListView.Items.Add(relation.SchemaRelationName);
					item.Tag = value.Relations[i];
				}
				if (this.relationsListView.Items.Count > 0)
				{
					// currentRelation is set before the selection, whose handler redraws the form;
					// with no relations the form is cleared explicitly.
					currentRelation = relationsListView.Items[0].Tag as C1ExpressRelation;
					this.relationsListView.Items[0].Selected = true;
				}
				else 
				{
					currentRelation = null;
					DisplayRelation();
				}
				// Set last so that selections made while loading do not write back into the
				// relations.
				initializing =true;
			}
		}
	}
}
