/*
 * Lets a user edit a composite table as a tree of table views linked by view relations, alongside
 * a list of the join conditions for the selected view's relation. Setting Table rebuilds the tree
 * from CompositeTableDef: the first view that is never a child becomes the root, and each view
 * relation adds its child under its parent's node. Each node's Tag holds its TableView, and its
 * image index records which way the underlying relation runs, which GetSelectedRelation,
 * GetJoinText and the join handlers read to orient parent and child fields. Menu and button
 * handlers add views from the Importer's data set tables, delete views, and add, edit or remove
 * joins, changing the schema objects directly. On closing, PrepareData checks every view and
 * relation and either refreshes the express fields or resets the dialog result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using C1.Util;

using ti = C1.Data.Design;
using si = C1.Data.SchemaObjects;
using de = C1.Data.Express;
using cs = C1.Data.Express.InternalImpl.C1ExpressServices;
using ct = C1.Data.Designer.Common.ComCtrlServices;

namespace C1.Data.Express.Designers
{
	/// <summary>
	/// Designer form for editing the table views and relations of a composite table.
	/// </summary>
	public partial class TableDesignerForm : System.Windows.Forms.Form
	{
		#region Constructor and Dispose

		//= public Constructor =====================================================

		/// <summary>
		/// Initializes a new instance of the <see cref="TableDesignerForm"/> class.
		/// </summary>
		public TableDesignerForm()
		{
			// Localization runs after InitializeComponent so that the controls and components it
			// receives already exist.
			InitializeComponent();
			C1.Util.Localization.Localizer.Localize(this, components);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True, if Dispose() was 
		/// explicitly called by the user (to release both managed and
		/// unmanaged objects. False, if as the result of finalize()
		/// being called by garbage collection (managed objects are
		/// then already been force to be released, so should not
		/// be accessed.</param>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		//--------------------------------------------------------------------------

		#region Private methods

		/// <summary>
		/// Updates the lstJoins list box with joins contained in the relation
		/// of the selected node in <see cref="tvTables"/> tree.
		/// </summary>
		private void UpdateJoinsList()
		{
			// The list is rebuilt from scratch, and each item's index equals its join's index in
			// rel.Joins, which btnDeleteJoin_Click and btnEditJoin_Click rely on through
			// lstJoins.SelectedIndex. With no relation selected, for example on the root node, the
			// list stays empty.
			lstJoins.Items.Clear();
			bool isChild;
			si.SimpleRelation rel = GetSelectedRelation(out isChild);
			if (rel == null)
				return;
			for (int j = 0; j < rel.Joins.Count; ++j)
				lstJoins.Items.Add(GetJoinText(rel.Joins[j], isChild));
		}

		/// <summary>
		/// Gets the relation of the selected node in <see cref="tvTables"/> tree.
		/// </summary>
		/// <returns>Selected relation</returns>
		private si.SimpleRelation GetSelectedRelation()
		{
			bool isChild;
			return GetSelectedRelation(out isChild);
		}

		/// <summary>
		/// Gets the relation of the selected node in <see cref="tvTables"/> tree.
		/// </summary>
		/// <returns>Selected relation</returns>
		private si.SimpleRelation GetSelectedRelation(out bool isChild)
		{
			// A root node or an empty selection has no relation, so null is returned and isChild
			// is false.
			if (tvTables.SelectedNode == null || tvTables.SelectedNode.Parent == null)
			{
				isChild = false;
				return null;
			}
			si.TableView child = (si.TableView)tvTables.SelectedNode.Tag;
			si.TableView parent = (si.TableView)tvTables.SelectedNode.Parent.Tag;
			// The ValueOne image is set by UpdateBrunch and AddSourceView when the tree parent's
			// table is not the Parent of the underlying relation, so isChild tells callers the
			// relation runs opposite to the tree.
			isChild = ( tvTables.SelectedNode.ImageIndex == ti.DesignStrings.ValueOne );
			// Linear search for the view relation linking the selected node's view to its parent
			// node's view; the first match wins.
			for (int r = 0; r < Table.CompositeTableDef.ViewRelations.Count; ++r)
			{
				si.ViewRelation rel = Table.CompositeTableDef.ViewRelations[r];
				if (rel.Parent == parent && rel.Child == child)
					return (si.SimpleRelation)rel.Relation;
			}
			return null;
		}

		/// <summary>
		/// Formats one join for lstJoins. A child-oriented relation shows the child field first and
		/// "&lt;?&gt;" for a missing field, so a join with only a child field reads as that field,
		/// then " = &lt;?&gt;". Otherwise the join's own ToString is used, and a null join gives an
		/// empty string.
		/// </summary>
		private string GetJoinText(si.JoinCondition jc, bool isChild)
		{
			if (jc == null)
				return "";
            if (!isChild)
                return jc.ToString();
            else
            {
                string text = "";
                if (jc.ChildField != null)
                    text += jc.ChildField.ToString();
                else
                    text += "<?>";
                text += " = ";
                if (jc.ParentField != null)
                    text += jc.ParentField.ToString();
                else
                    text += "<?>";
                return text;
            }
		}

		/// <summary>
		/// Updates the tree based on the currently loaded table.
		/// </summary>
		private void UpdateTree()
		{
			// Only one root is built, from the first view that is the child of no view relation.
			// Views that cannot be reached from it through view relations do not appear in the
			// tree.
			tvTables.Nodes.Clear();
			si.TableView rtv = null;
			TreeNode newNode = null;
			for (int t = 0; t < Table.CompositeTableDef.TableViews.Count; ++t)
			{
				si.TableView tv = Table.CompositeTableDef.TableViews[t];
				bool asChild = false;
				for (int r = 0; r < Table.CompositeTableDef.ViewRelations.Count; ++r)
					if (Table.CompositeTableDef.ViewRelations[r].Child == tv)
					{ asChild = true; break; }
				if (!asChild)
				{
					rtv = tv;
					newNode = tvTables.Nodes.Add(rtv.Name);
					newNode.Tag = rtv;
					newNode.ImageIndex = newNode.SelectedImageIndex = ti.DesignStrings.ValueZero; // root
					break;
				}
			}
			// With no views, or with every view being a child somewhere, no root is found and the
			// tree stays empty.
			if (newNode != null)
				UpdateBrunch(newNode);
			// The whole tree is expanded so every view is visible.
			tvTables.ExpandAll();
		}

		/// <summary>
		/// Depth-first: adds a node for each view relation whose parent is this node's view, then
		/// recurses into that node. The recursion has no visited check, so the view relations must
		/// not form a cycle.
		/// </summary>
		private void UpdateBrunch(TreeNode newNode)
		{
			si.TableView parentTV = (si.TableView)newNode.Tag;
			for (int r = 0; r < Table.CompositeTableDef.ViewRelations.Count; ++r)
			{
				si.ViewRelation rel = Table.CompositeTableDef.ViewRelations[r];
				if (rel.Parent == parentTV)
				{
					TreeNode tn = newNode.Nodes.Add(rel.Child.Name);
					tn.Tag = rel.Child;
					// ValueZero when the tree parent's table is the relation's Parent, ValueOne
					// otherwise; GetSelectedRelation later reads this to know which way the
					// relation runs.
					if (rel.Parent.Table == rel.Relation.Parent)
						tn.ImageIndex = ti.DesignStrings.ValueZero;
					else
						tn.ImageIndex = ti.DesignStrings.ValueOne;
					tn.SelectedImageIndex = tn.ImageIndex;
					UpdateBrunch(tn);
				}
			}
		}

		/// <summary>
		/// Every validation message is shown through this warning box, titled with the product
		/// name.
		/// </summary>
		private void ReportError(string message)
		{
            System.Windows.Forms.MessageBox.Show(message, ti.DesignStrings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <returns><b>true</b> - if successful, all errors must be reported 
		/// via message box</returns>
		private bool PrepareData()
		{
			// Checks run in a fixed order and stop at the first failure: every view needs a table,
			// then every view relation needs a relation with at least one join, and each join
			// needs both fields. For example, a relation with zero joins reports
			// TableJoinMissingMessage for its child even if a later join is also incomplete.
			string errstr;
			for (int tv = 0; tv < Table.CompositeTableDef.TableViews.Count; ++tv)
			{
				si.TableView tableView = Table.CompositeTableDef.TableViews[tv];
				if (tableView.Table == null)
				{
					errstr = string.Format(System.Globalization.CultureInfo.CurrentUICulture, ti.DesignStrings.TableNameMissingMessage, tableView.Name);
					ReportError(errstr);
					return false;
				}
			}

			for (int vr = 0; vr < Table.CompositeTableDef.ViewRelations.Count; ++vr)
			{
				si.ViewRelation col = Table.CompositeTableDef.ViewRelations[vr];
				if (col.Relation == null)
				{
					errstr = ti.DesignStrings.UnderlyingRelationMissingMessage;
					ReportError (errstr);
					return false;
				}
				// The cast expects every view relation to wrap a SimpleRelation, the kind
				// AddSourceView creates.
				si.SimpleRelation joinedRel = (si.SimpleRelation)col.Relation;
				if (joinedRel.Joins.Count == 0)
				{
					errstr = string.Format(System.Globalization.CultureInfo.CurrentUICulture, ti.DesignStrings.TableJoinMissingMessage, col.Child.Name ) ;
					ReportError(errstr);
					return false;
				}
				for (int j = 0; j < joinedRel.Joins.Count; ++j)
				{
					si.JoinCondition join = joinedRel.Joins[j];
					if (join.ChildField == null || join.ParentField == null)
					{
						errstr = string.Format(System.Globalization.CultureInfo.CurrentUICulture, ti.DesignStrings.InvalidJoinConditionMessage, col.Child.Name);
						ReportError(errstr);
						return false;
					}
				}
			}
			return true;
		}

		private void AddSourceView(TreeNode tn, string tableName, bool newTableAsMainTable)
		{
			// Builds the schema table from the named importer table, then a new composite view.
			// The view's name is made unique within TableViews using tableName plus "_" as the
			// prefix.
			si.DbTable newTable = cs.RefreshSimpleTable(C1ExpressDesignTimeHelper.Schema(ExpressTable), Importer, tableName, true);
			si.TableView newDefView = new si.CompositeDefView((si.Diagram)Table.CompositeTableDef, null);
			// A view added as the main side stays editable, while one added as the parent side is
			// marked read-only.
			newDefView.ReadOnly = !newTableAsMainTable;
			newDefView.Name = si.Schema.GetUniqueName(Table.CompositeTableDef.TableViews, tableName + "_", tableName );
			newDefView.Table = newTable;

			TreeNode newNode = new TreeNode(newDefView.Name);
			newNode.Tag = newDefView;
			// With a target node, a relation and a view relation are created. The new view always
			// becomes a tree child of tn, but the relation runs from tn's table to the new table
			// when newTableAsMainTable is true, and the other way round otherwise.
			if (tn != null)
			{
				si.SimpleRelation newRelation = new si.SimpleRelation( Table.Schema);
				newRelation.Name = C1.Data.SchemaObjects.Schema.GetUniqueName( Table.Schema.Relations, ti.DesignStrings.NewRelationName + "_", ti.DesignStrings.NewRelationName, null );
				if (newTableAsMainTable)
				{
					newRelation.Parent = ((si.TableView)tn.Tag).Table;
					newRelation.Child = newDefView.Table; // Table == child
				}
				else
				{
					newRelation.Child = ((si.TableView)tn.Tag).Table;
					newRelation.Parent = newDefView.Table;
				}
				newRelation.Overridable = true;
				si.ViewRelation newViewRelation = new C1.Data.SchemaObjects.CompositeDefRelation(Table.CompositeTableDef, newRelation);
				newViewRelation.Parent = (si.TableView)tn.Tag;
				newViewRelation.Child = newDefView;
				newViewRelation.Name = C1.Data.SchemaObjects.Schema.GetUniqueName(Table.CompositeTableDef.ViewRelations, ti.DesignStrings.NewViewRelationName + "_", ti.DesignStrings.NewViewRelationName, null);
			}

			// The image follows the same rule as UpdateBrunch, so GetSelectedRelation reads the
			// same direction before and after the tree is rebuilt.
			newNode.ImageIndex = newTableAsMainTable? ti.DesignStrings.ValueZero : ti.DesignStrings.ValueOne;
			newNode.SelectedImageIndex = newNode.ImageIndex;

			if (tn != null)
				tn.Nodes.Add(newNode);
			else
				tvTables.Nodes.Add(newNode);
			// Selecting the new node raises AfterSelect, which reloads the joins list and check
			// boxes for it.
			tvTables.SelectedNode = newNode;
		}

		/// <summary>
		/// Adds one entry per table in the importer's internal data set, in data set order, to the
		/// menu item, the list box or both; a null argument is skipped. All menu entries share
		/// sourceItem_Click, which uses the entry text as the table name.
		/// </summary>
		private void AddSource(System.Windows.Forms.MenuItem item, System.Windows.Forms.ListBox box)
		{
			for (int t = 0; t < Importer.InternalDataSet.Tables.Count; ++t)
			{
				DataTable newTable = Importer.InternalDataSet.Tables[t];

				if (item != null)
				{
					MenuItem mi = item.MenuItems.Add(newTable.TableName);
					mi.Click +=new EventHandler(sourceItem_Click);
				}

				if (box != null)
					box.Items.Add(newTable.TableName);
			}
		}

		private void sourceItem_Click(object sender, System.EventArgs e)
		{
			// The value passed as newTableAsMainTable is false only when the clicked item belongs
			// to mnuAddAsChild; items from the other submenus pass true.
			bool asChild = true;
			for (int mi = 0; mi < mnuAddAsChild.MenuItems.Count; ++mi)
				if (mnuAddAsChild.MenuItems[mi] == sender)
				{
					asChild = false;
					break;
				}
			AddSourceView(tvTables.SelectedNode, ((MenuItem)sender).Text, asChild);
		}

		private void DeleteNode(TreeNode parent)
		{
			// Walks the children from last to first so that removing a node does not shift the
			// ones still to visit, and recurses first so each descendant goes before its parent.
			// Only the descendants' views leave TableViews; the node passed in and its own view
			// are left for the caller.
			for (int k = parent.Nodes.Count - 1; k >= 0; --k)
			{
				TreeNode node = parent.Nodes[k];
				DeleteNode(node);
				si.TableView tableView = (si.TableView)node.Tag;
				int indx = Table.CompositeTableDef.TableViews.IndexOf(tableView);
				if (indx > -1)
					Table.CompositeTableDef.TableViews.RemoveAt(indx);
				node.Remove();
			}
		}

		private void contextMenu_Popup(object sender, System.EventArgs e)
		{
			// The source submenus are rebuilt on each popup so they list the importer's current
			// tables. When a connection error is recorded, they stay empty.
			mnuAddDataViews.MenuItems.Clear();
			mnuAddAsChild.MenuItems.Clear();
			mnuAddAsParent.MenuItems.Clear();

			if (_connectionError.Length == 0)
			{
				AddSource(mnuAddDataViews, (System.Windows.Forms.ListBox)null);
				AddSource(mnuAddAsParent, (System.Windows.Forms.ListBox)null);
				AddSource(mnuAddAsChild, (System.Windows.Forms.ListBox)null);
			}

			bool hasNodes = tvTables.Nodes.Count > 0;
			deleteTableToolStripMenuItem1.Enabled = hasNodes;
			mnuMeAddJoin.Enabled = 
				tvTables.SelectedNode!=null;
			// A first view can only be added to an empty tree. Adding as parent or child needs a
			// selected node, and adding as parent is disabled when ct.BrunchingExists returns true
			// for the selection.
			mnuAddDataViews.Enabled = !hasNodes;
			if (hasNodes && tvTables.SelectedNode != null)
			{
				mnuAddAsParent.Enabled = !ct.BrunchingExists(tvTables, 0, tvTables.SelectedNode);
				mnuAddAsChild.Enabled = true;
			}
			else
			{
				mnuAddAsChild.Enabled = false;
				mnuAddAsParent.Enabled = false;
			}
		}

		private void mnuMeAddJoin_Click(object sender, System.EventArgs e)
		{
			// Joins belong to the relation between the selected view and its parent node, so root
			// nodes and an empty selection are ignored.
			if (tvTables.SelectedNode == null)
				return;
			TreeNode parentNode = tvTables.SelectedNode.Parent;
			if (parentNode == null)
				return;
			AddJoinForm fj = new AddJoinForm();
			si.TableView child = (si.TableView)tvTables.SelectedNode.Tag;
			si.TableView parent = null;
			si.DbTable childTable = (si.DbTable)child.Table;
			if (childTable == null || parentNode == null || ((si.TableView)parentNode.Tag).Table == null)
			{
				MessageBox.Show(ti.DesignStrings.JoinAddFailedMessage);
				return;
			}
			if (_connectionError.Length > 0)
			{
                System.Windows.Forms.MessageBox.Show(string.Format(ti.DesignStrings.ConnectFailedMessage, _connectionError), ti.DesignStrings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The child view's columns fill the right combo box and the parent view's columns fill
			// the left one. Both tables are looked up by DbTableName in the importer's data set.
			DataTable rs = Importer.InternalDataSet.Tables[childTable.DbTableName];
			for (int l = 0; l < rs.Columns.Count; ++l)
				fj.cboSourceRight.Items.Add(rs.Columns[l].ColumnName);
			parent = (si.TableView)parentNode.Tag;
			si.DbTable parentTable = (si.DbTable)parent.Table;
			DataTable prs = Importer.InternalDataSet.Tables[parentTable.DbTableName];
			for (int k = 0; k < prs.Columns.Count; ++k)
				fj.cboSourceLeft.Items.Add(prs.Columns[k].ColumnName);
			if (fj.ShowDialog() == DialogResult.OK)
			{
				string childName = fj.cboSourceLeft.SelectedItem.ToString();
				string parentName = fj.cboSourceRight.SelectedItem.ToString();
				bool ischild;
				si.SimpleRelation relation = GetSelectedRelation(out ischild);
				si.JoinCondition jc = new C1.Data.SchemaObjects.JoinCondition(relation.Joins);
				si.DbTableField childfield = cs.RefreshSimpleTable(C1ExpressDesignTimeHelper.Schema(ExpressTable), Importer, prs.TableName, childName);
				si.DbTableField parentfield = cs.RefreshSimpleTable(C1ExpressDesignTimeHelper.Schema(ExpressTable), Importer, rs.TableName, parentName);
                // The isChild orientation from GetSelectedRelation decides which chosen field
                // becomes the parent and which becomes the child before the list is refreshed.
                if (ischild)
                {
                    jc.ParentField = parentfield;
                    jc.ChildField = childfield;
                }
                else
                {
                    jc.ParentField = childfield;
                    jc.ChildField = parentfield;
                }
				UpdateJoinsList();
			}
		}

		private void tvTables_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// _formLoaded is cleared while the controls are loaded from the selection, so the
			// CheckedChanged handlers do not write these programmatic values back into the schema.
			_formLoaded = false;
			chkUpdateable.Enabled = true;
			UpdateJoinsList();
			// The check box mirrors the view's ReadOnly flag, and chkUpdateable_CheckedChanged
			// writes it back the same way.
			chkUpdateable.Checked = ((si.TableView)e.Node.Tag).ReadOnly;
			grbJoins.Enabled = e.Node.Parent != null;
			btnAddJoin.Enabled = grbJoins.Enabled;
			btnDeleteJoin.Enabled = grbJoins.Enabled;
			btnEditJoin.Enabled = grbJoins.Enabled;
			chkUpdateable.Enabled = e.Node != null;
			btnDeleteTable.Enabled = e.Node != null;

			// Enforce constraints applies only to a relation, so it is unchecked and disabled on
			// the root; otherwise it shows the selected relation's value.
			chkEnforceConstraints.Checked = false;
			chkEnforceConstraints.Enabled = e.Node.Parent != null;
			si.SimpleRelation rel = GetSelectedRelation();
			if (rel != null)
				chkEnforceConstraints.Checked = rel.EnforceConstraints;
			_formLoaded = true;
		}

		private void TableDesignerForm_Closed(object sender, System.EventArgs e)
		{
			// Closing clears the tree and empties the composite table's views and view relations.
			tvTables.Nodes.Clear();
			Table.CompositeTableDef.TableViews.Clear();
			Table.CompositeTableDef.ViewRelations.Clear();

			if (tvTables.SelectedNode == null)
			{
				chkUpdateable.Enabled = false;
				chkEnforceConstraints.Enabled = false;
				btnDeleteTable.Enabled = false;
				grbJoins.Enabled = false;
				btnAddJoin.Enabled = btnDeleteJoin.Enabled = btnEditJoin.Enabled = false;
			}
		}

		private void TableDesignerForm_Closing(object sender, System.EventArgs e)
		{
			// Only data that passes PrepareData refreshes the express fields. On failure the
			// message has already been shown and DialogResult is set to None.
			if (PrepareData())
			{
			    de.C1ExpressDesignTimeHelper.RefreshExpressFields(ExpressTable);
			}
			else
			{
				this.DialogResult = DialogResult.None;
			}
		}

		private void chkUpdateable_CheckedChanged(object sender, System.EventArgs e)
		{
			// Ignores changes made while tvTables_AfterSelect loads the controls.
			if (!_formLoaded)
				return;
			if (tvTables.SelectedNode == null)
				return;
			si.TableView viewTable = (si.TableView)tvTables.SelectedNode.Tag;
			viewTable.ReadOnly = chkUpdateable.Checked;
		}

		private void btnDeleteTable_Click(object sender, System.EventArgs e)
		{
			if (tvTables.SelectedNode == null)
				return;
			si.TableView tv = (si.TableView)tvTables.SelectedNode.Tag;
			// Descendant views are removed first, then the selected node and its own view.
			DeleteNode(tvTables.SelectedNode);
			tvTables.SelectedNode.Remove();
			Table.CompositeTableDef.TableViews.RemoveAt(Table.CompositeTableDef.TableViews.IndexOf(tv));
			// After removal the selection may be empty, in which case the editing controls are
			// disabled.
			if (tvTables.SelectedNode == null)
			{
				chkUpdateable.Enabled = false;
				chkEnforceConstraints.Enabled = false;
				btnDeleteTable.Enabled = false;
				grbJoins.Enabled = false;
				btnAddJoin.Enabled = btnDeleteJoin.Enabled = btnEditJoin.Enabled = false;
			}
		}

		private void btnDeleteJoin_Click(object sender, System.EventArgs e)
		{
			if (lstJoins.SelectedItem == null)
				return;
			si.SimpleRelation relation = GetSelectedRelation();
			if (relation == null)
				return;
			// The list index equals the join index because UpdateJoinsList adds the joins in
			// order.
			relation.Joins.RemoveAt(lstJoins.SelectedIndex);
			UpdateJoinsList();
		}

        private void btnEditJoin_Click(object sender, System.EventArgs e)
		{
			if (lstJoins.SelectedItem == null)
				return;
			bool isChildRel;
			si.SimpleRelation relation = GetSelectedRelation(out isChildRel);
			if (relation == null)
				return;
			// The combo boxes follow GetJoinText's orientation: for a child relation the left box
			// holds child fields and the right box parent fields, otherwise the two are swapped.
			// The current fields are preselected by name, and on OK the chosen names are looked up
			// in the relation's tables and written back into the same join.
			si.JoinCondition jc = relation.Joins[lstJoins.SelectedIndex];
			AddJoinForm fj = new AddJoinForm();
			fj.Text = C1.Data.Design.DesignStrings.EditJoinTitle;
			if (isChildRel)
			{
				for (int c = 0; c < relation.Child.Fields.Count; ++c)
					fj.cboSourceLeft.Items.Add(relation.Child.Fields[c].Name);
				for (int p = 0; p < relation.Parent.Fields.Count; ++p)
					fj.cboSourceRight.Items.Add(relation.Parent.Fields[p].Name);
                fj.cboSourceLeft.SelectedIndex = fj.cboSourceLeft.Items.IndexOf(jc.ChildField.Name);
                fj.cboSourceRight.SelectedIndex = fj.cboSourceRight.Items.IndexOf(jc.ParentField.Name);
            }
			else
				{
					for (int p = 0; p < relation.Parent.Fields.Count; ++p)
						fj.cboSourceLeft.Items.Add(relation.Parent.Fields[p].Name);
					for (int c = 0; c < relation.Child.Fields.Count; ++c)
						fj.cboSourceRight.Items.Add(relation.Child.Fields[c].Name);
                    fj.cboSourceLeft.SelectedIndex = fj.cboSourceLeft.Items.IndexOf(jc.ParentField.Name);
                    fj.cboSourceRight.SelectedIndex = fj.cboSourceRight.Items.IndexOf(jc.ChildField.Name);
				}
			if (fj.ShowDialog() == DialogResult.OK)
			{
				if (isChildRel)
				{
					jc.ParentField = relation.Parent.Fields[fj.cboSourceRight.SelectedItem.ToString()];
					jc.ChildField = relation.Child.Fields[fj.cboSourceLeft.SelectedItem.ToString()];
				}
				else
				{
					jc.ParentField = relation.Parent.Fields[fj.cboSourceLeft.SelectedItem.ToString()];
					jc.ChildField = relation.Child.Fields[fj.cboSourceRight.SelectedItem.ToString()];
				}
				UpdateJoinsList();
			}
		}

		private void btnAddTable_Click(object sender, System.EventArgs e)
		{
			if (_connectionError.Length > 0)
			{
				System.Windows.Forms.MessageBox.Show(string.Format(ti.DesignStrings.ConnectFailedMessage, _connectionError), ti.DesignStrings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// With no selection, the dialog is shown only for an empty tree, whose first view
			// becomes the root. A non-empty tree needs a selected node to attach to.
			if (tvTables.SelectedNode == null)
			if (tvTables.Nodes.Count > 0)
				return;
            AddTableForm doalg = new AddTableForm();
			AddSource(null, doalg.cboDataSources);
			// As parent is preselected when it is allowed; otherwise the child option is
			// preselected.
			if (tvTables.SelectedNode != null)
			{
				doalg.rbAsParent.Enabled =
					!ct.BrunchingExists(tvTables, 0, tvTables.SelectedNode);
				if (doalg.rbAsParent.Enabled)
					doalg.rbAsParent.Checked = true;
				else
					doalg.rbAsChild.Checked = true;
			}
			// In an empty tree neither option applies, so both are disabled.
			if (tvTables.Nodes.Count == 0)
			{
                doalg.rbAsParent.Enabled = false;
                doalg.rbAsChild.Enabled = false;
			}
			// rbAsParent.Checked is passed on as newTableAsMainTable.
			if (doalg.ShowDialog() == DialogResult.OK)
				AddSourceView(tvTables.SelectedNode, doalg.cboDataSources.SelectedItem.ToString(), doalg.rbAsParent.Checked);
		}

		private void tvTables_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Expanding is never blocked so the whole tree can stay visible.
			e.Cancel = false;
		}

		private void TableDesignerForm_Activated(object sender, System.EventArgs e)
		{
			// Selecting the root on activation raises AfterSelect, which loads the controls; with
			// an empty tree they are disabled instead.
			if (tvTables.Nodes.Count > 0)
				tvTables.SelectedNode = tvTables.Nodes[0];
			if (tvTables.SelectedNode == null)
			{
				chkUpdateable.Enabled = false;
				chkEnforceConstraints.Enabled = false;
				btnDeleteTable.Enabled = false;
				grbJoins.Enabled = false;
			}
			BringToFront();
		}

		private void chkEnforceConstraints_CheckedChanged(object sender, System.EventArgs e)
		{
			// Same guard as chkUpdateable_CheckedChanged, and root nodes have no relation to
			// update.
			if (!_formLoaded)
				return;
			if (tvTables.SelectedNode == null)
				return;
			if (tvTables.SelectedNode.Parent == null)
				return;
			si.SimpleRelation rel = GetSelectedRelation();
			if (rel != null)
				rel.EnforceConstraints = chkEnforceConstraints.Checked;
		}

		private void lstJoins_DoubleClick(object sender, System.EventArgs e)
		{
			// The edit handler does not read its arguments, so null is passed.
			if (lstJoins.SelectedIndex > -1)
				btnEditJoin_Click(null, null);
		}

		#endregion

		#region Private fields

		private System.Windows.Forms.Button btnAddTable;
		private System.Windows.Forms.Button btnAddJoin;
		private System.Windows.Forms.Label grbJoins;
		private System.Windows.Forms.ContextMenu newTableContextMenu;
		private System.Windows.Forms.MenuItem mnuAddDataViews;
		private System.Windows.Forms.MenuItem mnuAddAsChild;
		private System.Windows.Forms.MenuItem mnuAddAsParent;
		private System.Windows.Forms.TreeView tvTables;
		private System.Windows.Forms.ListBox lstJoins;
		private System.Windows.Forms.ImageList ImageListMain;
		private System.Windows.Forms.Button btnDeleteJoin;
		private System.Windows.Forms.Button btnEditJoin;
		private System.Windows.Forms.Label splitArea;
		private System.Windows.Forms.MenuItem mnuMeAddJoin;
		private System.Windows.Forms.CheckBox chkUpdateable;
		private System.Windows.Forms.MenuItem deleteTableToolStripMenuItem1;
		private System.Windows.Forms.ImageList ilSplitArea;
		private System.Windows.Forms.ToolTip ToolTip1;
		private System.Windows.Forms.Button MeBtOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnDeleteTable;
		private System.Windows.Forms.CheckBox chkEnforceConstraints;

		/// <summary>
		/// Designer variable used to keep track of non-visual components
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// False while tvTables_AfterSelect loads the controls, so the check box handlers skip
		/// writing to the schema.
		/// </summary>
		private bool _formLoaded;

		private si.CompositeTable _table = null;
		private de.C1ExpressTable _express = null;

		private C1.Data.Design.SchemaImporter _importer = null;
		/// <summary>
		/// An empty string means the importer tables can be used. A non-empty value is shown
		/// through ConnectFailedMessage and blocks adding tables, joins and source menu entries.
		/// </summary>
		private string _connectionError = "";
		#endregion

		#region Public properties


		/// <summary>
		/// Property Importer.
		/// </summary>
		public C1.Data.Design.SchemaImporter Importer
		{
			get { return _importer; }
			set { _importer = value; }
		}

		/// <summary>
		/// Property ExpressTable.
		/// </summary>
		public de.C1ExpressTable ExpressTable
		{
			get { return _express; }
			set { _express = value; }
		}

		/// <summary>
		/// Property Table.
		/// </summary>
		public si.CompositeTable Table
		{
			get { return _table; }
			// Setting Table rebuilds the tree at once, so the form must be initialized and
			// Table.CompositeTableDef available. Adding views and joins also needs Importer and
			// ExpressTable.
			set
			{
				_table = value;
				UpdateTree();
			}
		}
        /// <summary>
        /// Property ConnectionError.
        /// </summary>
        public string ConnectionError
        {
            get { return _connectionError; }
            set { _connectionError = value; }
        }

		#endregion
	}
}
