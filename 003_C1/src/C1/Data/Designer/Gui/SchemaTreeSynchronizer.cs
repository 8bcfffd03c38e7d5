/*
 * Keeps the designer's tree views and open designer tabs in step with the schema object model. As
 * a SchemaChangeListener it receives change notifications, patches or rebuilds the tables,
 * relations, data set definitions, connections and data set trees, and forwards refreshes to
 * whatever designer control MainForm.Current reports for the changed object. OnSchemaObjectChanged
 * records the object under edit in _changingObject, and many refresh helpers skip that object. Its
 * refresh is replayed through RefreshForChange when the next change notification arrives, often
 * with null. Insert handlers open a designer, remove handlers close it, and most handlers end by
 * marking the status panel as modified.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Design;
using Schema = C1.Data.SchemaObjects.Schema;
using Connection = C1.Data.SchemaObjects.Connection;
using Table = C1.Data.SchemaObjects.Table;
using Relation = C1.Data.SchemaObjects.Relation;
using Diagram = C1.Data.SchemaObjects.Diagram;
using TableView = C1.Data.SchemaObjects.TableView;
using TableField = C1.Data.SchemaObjects.TableField;
using ViewRelation = C1.Data.SchemaObjects.ViewRelation;
using DataSetDef = C1.Data.SchemaObjects.DataSetDef;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Turns schema change events into tree and designer refreshes. One instance holds the tree
	/// controls, the current schema and the state of an edit in progress.
	/// </summary>
	internal class SchemaTreeSynchronizer: SchemaChangeListener
	{

		/// <summary>
		/// Clipboard for tables, separate from the field clipboard. Both are created in the
		/// constructor and never reassigned by this class.
		/// </summary>
		private SchemaClipboard _tableClipboard;
		internal SchemaClipboard TableClipboard
		{
			get
			{
				return _tableClipboard;
			}
		}

		private SchemaClipboard _fieldClipboard;
		internal SchemaClipboard FieldClipboard
		{
			get
			{
				return _fieldClipboard;
			}
		}


		/// <summary>
		/// Only the two clipboards are created here. The schema and the tree controls are assigned
		/// afterwards through properties, and they must be set before the refresh methods that use
		/// them run.
		/// </summary>
		internal SchemaTreeSynchronizer()
		{
			_tableClipboard = new SchemaClipboard();
			_fieldClipboard = new SchemaClipboard();
		}

		private Connection _activeConnection;
		internal Connection ActiveConnection
		{
			get { return this._activeConnection; }
			set { this._activeConnection = value; }
		}


		/// <summary>
		/// Tree controls are assigned from outside through the properties below. The refresh
		/// methods use them without null checks, so each tree must be set before it is refreshed.
		/// </summary>
		private TreeView _tablesTree;
		private TreeView _relationsTree;

		private TreeView _dataSetDefsTree;
		private TreeView _connectionsTree;

		internal TreeView TablesTree
		{
			get
			{
				return _tablesTree;
			}
			set
			{
				_tablesTree = value;
			}
		}
		internal TreeView RelationsTree
		{
			get
			{
				return _relationsTree;
			}
			set
			{
				_relationsTree = value;
			}
		}
		internal TreeView DataSetDefsTree
		{
			get
			{
				return _dataSetDefsTree;
			}
			set
			{
				_dataSetDefsTree = value;
			}
		}
		internal TreeView ConnectionsTree
		{
			get
			{
				return _connectionsTree;
			}
			set
			{
				_connectionsTree = value;
			}
		}

		private TreeView _dataSetTablesTree;
		private TreeView _spareTree;

		internal TreeView DataSetTablesTree
		{
			get
			{
				return _dataSetTablesTree;
			}
			set
			{
				_dataSetTablesTree = value;
			}
		}
		internal TreeView SpareTree
		{
			get
			{
				return _spareTree;
			}
			set
			{
				_spareTree = value;
			}
		}

        /// <summary>
        /// Shows the dependencies of the given object in a modal dialog and returns once the dialog
        /// is closed.
        /// </summary>
        internal void ShowDependencies(object tag)
        {
            DependenciesForm objGUI = new DependenciesForm();
            objGUI.SelectedObject = tag;
            objGUI.ShowDialog();
        }

        /// <summary>
        /// Passing null makes UpdateTableNode clear and rebuild the whole tables tree rather than
        /// patch a single node.
        /// </summary>
        internal void RefreshAllTables()
		{
			RefreshTableNode(null);
		}

		internal void RefreshTableNode(object tag)
		{
			UpdateTableNode(tag, false);
		}

		/// <summary>
		/// Patches or rebuilds the tables tree. With a tag, the node is found by tag and checked
		/// against the schema's table list. A listed table with a node gets its text updated, a
		/// table no longer listed has its node removed, and a listed table without a node is added
		/// under group 0 (DbTable) or group 1 (CompositeTable). With a null tag both groups are
		/// rebuilt, unless invisibleInsert is set.
		/// </summary>
		internal void UpdateTableNode(object tag, bool invisibleInsert)
		{
			// BeginUpdate suspends repainting while nodes change; EndUpdate at the end repaints
			// once.
			TablesTree.BeginUpdate();

			// Reference comparison: the tag counts as present only if this exact object is in the
			// schema's tables.
			bool boTagInEntityTables = false;
			for (int i=0; i<_schema.Tables.Count; i++)
				if (_schema.Tables[i] == tag)
				{
					boTagInEntityTables = true;
					break;
				}

			if (tag != null)
			{
				TreeNode node = C1.Data.Designer.Common.ComCtrlServices.FindTreeNodeByTag(TablesTree, tag);
				if (node != null)
				{
					if (tag is Table && boTagInEntityTables)
					{
						Table entity = (Table)tag;
						node.Text = entity.Name; //additional for changing name after rename complete
					}
					else if (!boTagInEntityTables && tag is Table)
						node.Remove(); //remove if it is not currently tables

				}
				else if (boTagInEntityTables)
				{
					// The group indexes depend on the rebuild branch below adding the simple
					// tables group first and the composite tables group second.
					TreeNode newNode = null;
					if (tag is CompositeTable)
					{
						newNode = TablesTree.Nodes[1].Nodes.Add(((Table)tag).Name);
						newNode.ImageIndex = Consts.ErrorCode2;
						newNode.SelectedImageIndex = newNode.ImageIndex;
					}
					else if (tag is DbTable)
					{
						newNode = TablesTree.Nodes[0].Nodes.Add(((Table)tag).Name);
						newNode.ImageIndex = Consts.ErrorCode5;
						newNode.SelectedImageIndex = newNode.ImageIndex;
					}
					// newNode stays null for a Table that is neither CompositeTable nor DbTable,
					// so nothing is added for it.
					if (newNode != null)
					{
						newNode.Tag = tag;
					}
				}
			}
			else
			{
				if (invisibleInsert)
					return;

				// Full rebuild: all nodes are dropped and the two group nodes are recreated in
				// fixed order, index 0 for DbTable and index 1 for CompositeTable.
				TablesTree.Nodes.Clear();

				TreeNode tblDB = TablesTree.Nodes.Add(Consts.SimpleTablesCaption);
				tblDB.ImageIndex = Consts.ErrorCode6;
				tblDB.SelectedImageIndex = tblDB.ImageIndex;

				TreeNode tblCT = TablesTree.Nodes.Add(Consts.CompositeTablesCaption);
				tblCT.ImageIndex = Consts.ErrorCode3;
				tblCT.SelectedImageIndex = tblCT.ImageIndex;

				for (int i = 0; i < _schema.Tables.Count; i++)
				{
					// Each table is filed under the group for its type, with the matching image
					// index from Consts.
					TreeNode parentNode = null;
					int imageIndex = -1;
					if (_schema.Tables[i] is DbTable)
					{
						parentNode = tblDB;
						imageIndex = Consts.ErrorCode5;
					}
					if (_schema.Tables[i] is CompositeTable)
					{
						parentNode = tblCT;
						imageIndex = Consts.ErrorCode2;
					}
					Table tbl = _schema.Tables[i];
					TreeNode c = parentNode.Nodes.Add(tbl.Name);
					c.Tag = tbl;
					c.ImageIndex = imageIndex;
					c.SelectedImageIndex = imageIndex;
				}
				// Group nodes are expanded so their tables are visible after a rebuild.
				for (int i = 0; i < TablesTree.Nodes.Count; i++)
					(TablesTree.Nodes[i]).Expand();
			}
			TablesTree.EndUpdate();
		}

		/// <summary>
		/// Schema whose collections drive the trees and handlers. Most code here reads this field,
		/// while RefreshRelationsTree, RefreshDataSetDefsTree, RefreshConnectionsTree and
		/// EntityFieldsInsertComplete read MainForm.ActiveSchema instead.
		/// </summary>
		private Schema _schema;

        internal Schema Schema
        {
            get
            {
                return _schema;
            }
            set
            {
                _schema = value;
            }
        }
	
		/// <summary>
		/// A new table designer is created only when CanOpenDesigner returns false. A true result
		/// from the main form's ShowObjectDesignerTab means no new control is made. The object
		/// initializer assigns InitDone after SchemaObject and ActiveView, and the control is then
		/// shown in the editor host.
		/// </summary>
		internal void OpenDbTableDesigner(DbTable t, GuiStateEnum guiState)
		{
			if (!CanOpenDesigner(t, guiState))
				new EntityDesignerCtrl() 
				{
					SchemaObject = t,
					ActiveView = guiState,
					InitDone = true,
				}.ShowInEditorHost();
		}

		/// <summary>
		/// Same pattern as OpenDbTableDesigner, but with the composite table designer control.
		/// </summary>
		internal void OpenCompositeTableDesigner(CompositeTable t, GuiStateEnum guiState)
		{
			if (!CanOpenDesigner(t, guiState))
				new ComplexEntityDesignerCtrl() 
				{
					SchemaObject = t,
					ActiveView = guiState,
					InitDone = true,
				}.ShowInEditorHost();
		}

		/// <summary>
		/// True when the main form already has a designer control for this object.
		/// </summary>
		internal bool IsDesignerOpen(object tag)
		{
			SchemaItemDesignerBaseCtrl designer = MainForm.Current.FindDesignerForObject(tag);
			return (designer != null);
		}

		/// <summary>
		/// Returns the main form's ShowObjectDesignerTab result for the object and view state. The
		/// Open...Designer methods create a new designer only when this is false.
		/// </summary>
		internal bool CanOpenDesigner(object tag, GuiStateEnum guiState)
		{
			return MainForm.Current.ShowObjectDesignerTab(tag, guiState);
		}

		/// <summary>
		/// Variant for designers without a view state (relations, connections), using
		/// ShowObjectDesigner.
		/// </summary>
		internal bool CanOpenSimpleDesigner(object tag)
		{
			return MainForm.Current.ShowObjectDesigner(tag);
		}

		/// <summary>
		/// Refreshes the object's designer only when one exists and showItemIfDesignerHidden is
		/// false, so the flag is always passed on as false.
		/// </summary>
		internal void RefreshDesignerInfo(object tag, bool showItemIfDesignerHidden)
		{
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(tag);
			if (designer != null && !showItemIfDesignerHidden)
				designer.RefreshObjectInfo(showItemIfDesignerHidden);
		}

		/// <summary>
		/// Refresh for an object whose change has just closed. The schema itself refreshes the
		/// active diagram designer, a schema collection rebuilds its tree, and any designer open
		/// for the tag refreshes its information. OnSchemaObjectChanged calls this after clearing
		/// _changingObject, so the helpers no longer skip the object.
		/// </summary>
		internal void RefreshForChange(object tag)
		{
			//entities
			if (tag == _schema)
				this.RefreshEntityDesigners();
			if (tag == _schema.Tables)
				this.RefreshAllTables();
			if (tag == _schema.DataSetDefs)
				this.RefreshDataSetDefsTree();
			if (tag == _schema.Relations)
				this.RefreshRelationsTree();
			if (tag == _schema.Connections)
				this.RefreshConnectionsTree();

			//specific designer
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(tag);
			if (designer != null)
				designer.RefreshObjectInfo();
		}

		/// <summary>
		/// Looks up an open designer for the object through the main form. The result is null when
		/// none is open, and the callers here check for that before using it.
		/// </summary>
		internal SchemaItemDesignerBaseCtrl GetDesignerControl (object tag)
		{
			return MainForm.Current.FindDesignerForObject(tag);
		}

		internal void OpenRelationDesigner(Relation rel)
		{
			if (!CanOpenSimpleDesigner(rel))
				new RelationshipDesignerCtrl() 
				{
					SchemaObject = rel,
					InitDone = true,
				}.ShowInEditorHost();
		}

		/// <summary>
		/// Brings one relations tree node in line with the schema. A relation in _schema.Relations
		/// gets a node added or its text updated; one no longer listed has its node removed.
		/// Membership is by reference, as in UpdateTableNode.
		/// </summary>
		internal void UpdateRelationNode(Relation rel)
		{
			bool relExists = false;
			int k;
			for (k = 0; k < _schema.Relations.Count; k++)
				if (_schema.Relations[k] == rel)
				{
					relExists = true;
					break;
				}
			TreeNode node = C1.Data.Designer.Common.ComCtrlServices.FindTreeNodeByTag(RelationsTree, rel);

			if (relExists)
			{
				if (node == null) //add new node
				{
					node = RelationsTree.Nodes.Add(rel.Name);
					node.Tag = rel;
					node.ImageIndex = Consts.ErrorCode12;
					node.SelectedImageIndex = node.ImageIndex;
				}
				else
				{
					node.Text = rel.Name;
				}
			}
			else
			{
				if (node != null)
				{
					node.Remove();
				}
			}
		}

		/// <summary>
		/// Rebuilds the relations tree as one flat level, with one node per relation of
		/// MainForm.ActiveSchema, tagged with that relation.
		/// </summary>
		internal void RefreshRelationsTree()
		{
			RelationsTree.Nodes.Clear();
			for (int i = 0; i < MainForm.ActiveSchema.Relations.Count; i++)
			{
				TreeNode newNode = RelationsTree.Nodes.Add(MainForm.ActiveSchema.Relations[i].Name);
				newNode.ImageIndex = Consts.ErrorCode12;
				newNode.SelectedImageIndex = newNode.ImageIndex;
				newNode.Tag = MainForm.ActiveSchema.Relations[i];
			}
		}

		internal void OpenDataSetDefDesigner(Diagram diagram, GuiStateEnum guiState)
		{
			if (!CanOpenDesigner(diagram, guiState))
				new DataSetDefDesignerCtrl() 
				{
					SchemaObject = diagram,
					ActiveView = guiState,
					InitDone = true,
				}.ShowInEditorHost();
		}

		internal void OpenConnectionDesigner(Connection connection)
		{
			if (!CanOpenSimpleDesigner(connection))
				new ConnectionDesignerCtrl() 
				{
					SchemaObject = connection,
					InitDone = true,
				}.ShowInEditorHost();
		}

		/// <summary>
		/// Rebuilds the table view child nodes under one data set definition's node. When that node
		/// is not in the tree yet, the whole tree is rebuilt instead, which also creates it.
		/// </summary>
		internal void RefreshDataSetDefNode(DataSetDef diagram)
		{
			TreeNode node = C1.Data.Designer.Common.ComCtrlServices.FindTreeNodeByTag(DataSetDefsTree, diagram);
			if (node == null)
			{
				RefreshDataSetDefsTree();
				return;
			}

			// Clearing first keeps the children an exact copy of diagram.TableViews, removals
			// included.
			node.Nodes.Clear();

			for (int i = 0; i < diagram.TableViews.Count; i++)
			{
				TreeNode cv = node.Nodes.Add(diagram.TableViews[i].Name);
				cv.ImageIndex = Consts.ErrorCode24;
				cv.SelectedImageIndex = cv.ImageIndex;
				cv.Tag = diagram.TableViews[i];
			}
		}

		/// <summary>
		/// Two-level rebuild: each data set definition becomes a root node and its table views
		/// become children. Every node is tagged with its schema object so FindTreeNodeByTag can
		/// locate it later.
		/// </summary>
		internal void RefreshDataSetDefsTree()
		{
			DataSetDefsTree.Nodes.Clear();
			for (int i = 0; i < MainForm.ActiveSchema.DataSetDefs.Count; i++)
			{
				DataSetDef diagram = MainForm.ActiveSchema.DataSetDefs[i];
				TreeNode Dnode = DataSetDefsTree.Nodes.Add(diagram.Name);
				Dnode.ImageIndex = Consts.ErrorCode10;
				Dnode.SelectedImageIndex = Dnode.ImageIndex;
				Dnode.Tag = MainForm.ActiveSchema.DataSetDefs[i];

				for (int j = 0; j < diagram.TableViews.Count; j++)
				{
					TreeNode Cvnode = Dnode.Nodes.Add(diagram.TableViews[j].Name);
					Cvnode.ImageIndex = Consts.ErrorCode24;
					Cvnode.SelectedImageIndex = Cvnode.ImageIndex;
					Cvnode.Tag = diagram.TableViews[j];
				}
			}
		}

		/// <summary>
		/// One flat node per connection, with the same image constant for the normal and selected
		/// states.
		/// </summary>
		internal void RefreshConnectionsTree()
		{
			ConnectionsTree.Nodes.Clear();
			for (int i = 0; i < MainForm.ActiveSchema.Connections.Count; i++)
			{
				TreeNode connectionNode = ConnectionsTree.Nodes.Add(MainForm.ActiveSchema.Connections[i].Name);
				connectionNode.ImageIndex = Consts.ErrorCode21;
				connectionNode.SelectedImageIndex = Consts.ErrorCode21;
				connectionNode.Tag = MainForm.ActiveSchema.Connections[i];
			}
		}

		/// <summary>
		/// Closes every designer tab except diagram tabs, through the main form.
		/// </summary>
		internal void CloseAllDesigners()
		{
			MainForm.Current.CloseNonDiagramTabs();
		}

		/// <summary>
		/// Clears the verification results in the Output window; they may point at objects that
		/// have just been removed.
		/// </summary>
		internal void ClearAlertList()
		{
			MainForm.Current.OutputWindow.VerificationTree.Nodes.Clear();
		}

		/// <summary>
		/// Decides whether a table view's fields may be replaced. Only views in a DataSetDef that
		/// have a table qualify. An empty field list needs no prompt, and a non-empty one needs the
		/// user to press OK on the warning.
		/// </summary>
		internal bool ShouldRetrieveFields(TableView tableView)
		{
			if (tableView.Diagram is DataSetDef)
			{
				if (tableView.Table == null)
				{
					return false;
				}

				if (tableView.Fields.Count == 0)
					return true;

				DialogResult dr = MessageBox.Show(Consts.ConfirmDeleteTableViewFields, Consts.AppTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				if (dr == DialogResult.OK)
					return true;
				return false;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Fields are retrieved only after ShouldRetrieveFields agrees, so the prompt for a
		/// non-empty field list comes first.
		/// </summary>
		internal void RetrieveViewFields(TableView objT)
		{
			if (ShouldRetrieveFields(objT))
				objT.RetrieveFields();
		}

		/// <summary>
		/// Reloads a database table's fields. With confirm set and existing fields, the user must
		/// answer Yes first; a table with no fields, or confirm false, goes straight to retrieval.
		/// If an existing field is in use, one more warning is shown, once, at the first in-use
		/// field, and No cancels.
		/// </summary>
		internal void RetrieveTableFields(DbTable objParent, bool confirm)
		{
			// Defaults to Yes so retrieval runs when no prompt is shown.
			DialogResult dr = DialogResult.Yes;
			if (objParent.Fields.Count > 0)
			{
				if (confirm)
					dr = MessageBox.Show(Consts.RetrieveFieldsPrompt,
						Consts.AppTitle,
						MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			}

			if (dr == DialogResult.Yes)
			{
				bool inUse = false;

				// The in-use scan runs only in confirm mode; without confirm no usage check is
				// made.
				if (confirm)
				{
					for (int i = 0; i < objParent.Fields.Count; i++)
					{
						inUse = C1DataSchemaManager.IsObjectInUse(objParent.Fields[i]);
						if (inUse)
						{
							DialogResult dr2 = MessageBox.Show(Consts.DeleteTableFieldsPrompt,
								Consts.AppTitle,
								MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
							if (dr2 == DialogResult.No)
								return;
							break;
						}
					}
				}

				// Reports objParent as the changing object to MainForm.SchemaController before the
				// import, and null in finally, so the change is closed even when the import
				// throws.
				MainForm.SchemaController.OnSchemaObjectChanged(objParent);
				try
				{
					SchemaImporter.RetrieveFields(objParent, confirm);
		
					//add ReferencedFieldsNames
					for (int i=0; i<objParent.Fields.Count; i++)
						C1DataSchemaManager.ReassignRefFieldNames(objParent.Fields[i]);

				}
				catch
				{
					// A failure from the import or the name reassignment is shown as a warning
					// instead of propagating.
					MessageBox.Show(Consts.RetrieveFieldsCheckPropertiesMessage, Consts.AppTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);

				}
				finally
				{
					MainForm.SchemaController.OnSchemaObjectChanged(null);
				}
			}
		}

		/// <summary>
		/// When set, OpenDesignerWith does nothing, so insert handlers add objects without opening
		/// designers.
		/// </summary>
		private bool _designersSuppressed;

		internal bool DesignersSuppressed
		{
			get
			{
				return _designersSuppressed;
			}
			set
			{
				_designersSuppressed = value;
			}
		}

		#region SchemaEvents

		/// <summary>
		/// Refreshes the table in the active diagram designer without forcing it into view.
		/// </summary>
		internal void RefreshTableNodeEntity(Table ent)
		{
			RefreshTableEntity(ent, false);
		}

		internal void OpenDesigner (object sender)
		{
			OpenDesignerWith(sender, GuiStateEnum.Undefined);
		}

		/// <summary>
		/// Routes an object to the designer for its type. The checks run in a fixed order and the
		/// first match returns. Null, any other type, or any object while designers are suppressed
		/// is ignored.
		/// </summary>
		internal void OpenDesignerWith (object sender, GuiStateEnum guiState)
		{
			if (_designersSuppressed)
				return;

			if (sender == null)
				return;

			if (sender is DbTable)
			{
				OpenDbTableDesigner((DbTable)sender, guiState);
				return;
			}

			if (sender is CompositeTable)
			{
				OpenCompositeTableDesigner((CompositeTable)sender, guiState);
				return;
			}

			if (sender is Relation)
			{
				OpenRelationDesigner((Relation)sender);
				return;
			}

			if (sender is Diagram)
			{
				OpenDataSetDefDesigner((Diagram)sender, guiState);
				return;
			}

			if (sender is Connection)
			{
				OpenConnectionDesigner((Connection)sender);
				return;
			}
		}

		/// <summary>
		/// Closes the main form's designer for the object, if one is open.
		/// </summary>
		internal void RemoveDesigner(object tag)
		{
			MainForm.Current.CloseObjectDesigner(tag);
		}

		/// <summary>
		/// Returns the schema object selected in the main form.
		/// </summary>
		internal object GetCurrentState()
		{
			return MainForm.Current.SelectedSchemaObject;
		}

		internal void RefreshDbTable(DbTable table)
		{
			RefreshDbTableInfo(table, false);
		}

		/// <summary>
		/// Refreshes one field in an open table designer. It is skipped for the table under change
		/// and when no designer is open. The cast expects the EntityDesignerCtrl that
		/// OpenDbTableDesigner creates for a DbTable.
		/// </summary>
		internal void RefreshDbTableField(DbTable table, TableField field)
		{
			if (table == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(table);
			EntityDesignerCtrl entityDesigner = null;
			if (designer != null)
				entityDesigner = (EntityDesignerCtrl)designer;
			else
				return;
			entityDesigner.RefreshEntityField(field);
		}

		/// <summary>
		/// Same guard as the other refresh helpers: the object in _changingObject is skipped until
		/// its change is closed.
		/// </summary>
		internal void RefreshDbTableInfo(DbTable table, bool showItemIfDesignerHidden)
		{
			if (table == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(table);
			if (designer != null)
				designer.RefreshObjectInfo(showItemIfDesignerHidden);
		}

		internal void RefreshCompositeTable(CompositeTable table)
		{
			RefreshCompositeTableInfo(table, false);
		}

		/// <summary>
		/// Refreshes the composite table's designer, cast to the ComplexEntityDesignerCtrl that
		/// OpenCompositeTableDesigner creates.
		/// </summary>
		internal void RefreshCompositeTableInfo(CompositeTable table, bool showItemIfDesignerHidden)
		{
			if (table == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(table);
			ComplexEntityDesignerCtrl complexDesigner = null;
			if (designer != null)
				complexDesigner = (ComplexEntityDesignerCtrl)designer;
			else
				return;
			complexDesigner.RefreshObjectInfo(showItemIfDesignerHidden);
		}

		/// <summary>
		/// With refreshAll the whole field list is reloaded and field is ignored; otherwise only
		/// that field's row is refreshed.
		/// </summary>
		internal void RefreshCompositeTableField(CompositeTable table, bool refreshAll, CompositeTableField field)
		{
			if (table == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(table);
			ComplexEntityDesignerCtrl complexDesigner = null;
			if (designer != null)
				complexDesigner = (ComplexEntityDesignerCtrl)designer;
			else
				return;
			if (refreshAll)
			{
				complexDesigner.RefreshFieldsList();
				return;
			}
			complexDesigner.RefreshFieldsList(field);
		}

		/// <summary>
		/// A view no longer in the composite definition's TableViews is removed from the diagram,
		/// and one still present is redrawn. This index test lets the insert and remove handlers
		/// share the method.
		/// </summary>
		internal void RefreshCompositeTableView(CompositeTable table, TableView tableView)
		{
			if (table == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(table);
			ComplexEntityDesignerCtrl complexDesigner = null;
			if (designer != null)
				complexDesigner = (ComplexEntityDesignerCtrl)designer;
			else
				return;
			if (table.CompositeTableDef.TableViews.IndexOf(tableView) == -1)
			{
				complexDesigner.diagramDesigner.RemoveEntity(tableView);
				return;
			}
			complexDesigner.diagramDesigner.RefreshDiagramEntity(tableView);
		}

		/// <summary>
		/// Only design info owned by a TableView is applied, redrawn with the extra true argument;
		/// other owners are ignored.
		/// </summary>
		internal void RefreshCompositeTableDesignInfo(CompositeTable table, DesignTimeInfo info)
		{
			if (table == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(table);
			ComplexEntityDesignerCtrl complexDesigner = null;
			if (designer != null)
				complexDesigner = (ComplexEntityDesignerCtrl)designer;
			else
				return;
			if (info.Owner is TableView)
				complexDesigner.diagramDesigner.RefreshDiagramEntity((TableView)info.Owner, true);
		}

		/// <summary>
		/// Removes the relation from the diagram when it is no longer in ViewRelations; otherwise
		/// redraws it.
		/// </summary>
		internal void RefreshCompositeTableRelation(CompositeTable table, ViewRelation relation)
		{
			if (table == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(table);
			ComplexEntityDesignerCtrl complexDesigner = null;
			if (designer != null)
				complexDesigner = (ComplexEntityDesignerCtrl)designer;
			else
				return;
			if (table.CompositeTableDef.ViewRelations.IndexOf(relation) == -1)
			{
				complexDesigner.diagramDesigner.RemoveRelation(relation);
				return;
			}
			complexDesigner.diagramDesigner.RefreshRelation(relation);
		}

		internal void RefreshRelationInfo(Relation rel)
		{
			RefreshRelationDesigner(rel, false);
		}

		/// <summary>
		/// Refreshes the relation's designer, cast to RelationshipDesignerCtrl, unless the relation
		/// is under change or has no designer open.
		/// </summary>
		internal void RefreshRelationDesigner(Relation rel, bool showItemIfDesignerHidden)
		{
			if (rel == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(rel);
			RelationshipDesignerCtrl relDesigner = null;
			if (designer != null)
				relDesigner = (RelationshipDesignerCtrl)designer;
			else
				return;
			relDesigner.RefreshObjectInfo(showItemIfDesignerHidden);
		}

		/// <summary>
		/// The relation is cast to SimpleRelation to reach Joins. A join missing from Joins is
		/// removed from the designer, and one still present is refreshed.
		/// </summary>
		internal void RefreshRelationJoin(Relation rel, JoinCondition join)
		{
			if (rel == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(rel);
			RelationshipDesignerCtrl relDesigner = null;
			if (designer != null)
				relDesigner = (RelationshipDesignerCtrl)designer;
			else
				return;
			SimpleRelation simpleRel = (SimpleRelation)rel;
			if (simpleRel.Joins.IndexOf(join) == -1)
			{
				relDesigner.RemoveJoinComplete(join);
				return;
			}
			relDesigner.RefreshJoins(join);
		}

		/// <summary>
		/// A null result from GetDesignerControl casts to null and is then skipped by the check.
		/// </summary>
		internal void RefreshDataSetDefInfo(Diagram diagram, bool showItemIfDesignerHidden)
		{
			if (diagram == _changingObject)
				return;
			DataSetDefDesignerCtrl designer = (DataSetDefDesignerCtrl)GetDesignerControl(diagram);
			if (designer != null)
				designer.RefreshObjectInfo(showItemIfDesignerHidden);
		}

		/// <summary>
		/// Removal or refresh depends on whether tableView is still in diagram.TableViews, as for
		/// composite tables.
		/// </summary>
		internal void RefreshDataSetDefTableView(Diagram diagram, TableView tableView)
		{
			if (diagram == _changingObject)
				return;
			DataSetDefDesignerCtrl designer = (DataSetDefDesignerCtrl)GetDesignerControl(diagram);
			if (designer != null)
			{
				if (diagram.TableViews.IndexOf(tableView) == -1)
				{
					designer.DiagramDesigner.RemoveEntity(tableView);
					return;
				}
				designer.DiagramDesigner.RefreshDiagramEntity(tableView);
			}
		}

		internal void RefreshDataSetDefRelation(Diagram diagram, ViewRelation relation)
		{
			if (diagram == _changingObject)
				return;
			DataSetDefDesignerCtrl designer = (DataSetDefDesignerCtrl)GetDesignerControl(diagram);
			if (designer != null)
			{
				if (diagram.ViewRelations.IndexOf(relation) == -1)
				{
					designer.DiagramDesigner.RemoveRelation(relation);
					return;
				}
				designer.DiagramDesigner.RefreshRelation(relation);
			}
		}

		/// <summary>
		/// Design info is applied only for TableView owners, through the data set definition's
		/// diagram designer.
		/// </summary>
		internal void RefreshDataSetDefDesignInfo(Diagram diagram, DesignTimeInfo info)
		{
			if (diagram == _changingObject)
				return;
			DataSetDefDesignerCtrl designer = (DataSetDefDesignerCtrl)GetDesignerControl(diagram);
			if (designer != null && info.Owner is TableView)
				designer.DiagramDesigner.RefreshDiagramEntity((TableView)info.Owner, true);
		}

		internal void RefreshConnectionInfo(Connection connection, bool showItemIfDesignerHidden)
		{
			if (connection == _changingObject)
				return;
			SchemaItemDesignerBaseCtrl designer = GetDesignerControl(connection);
			ConnectionDesignerCtrl connDesigner = null;
			if (designer != null)
				connDesigner = (ConnectionDesignerCtrl)designer;
			else
				return;
			connDesigner.RefreshObjectInfo(showItemIfDesignerHidden);
		}

		/// <summary>
		/// Object currently being edited, set by OnSchemaObjectChanged. Helpers that compare
		/// against it return early. RefreshTableEntity, RefreshRelationEntity and
		/// RefreshEntityDesigners skip only while it is the schema itself.
		/// </summary>
		private object _changingObject;

		/// <summary>
		/// Shows the modified caption in the status panel, or clears it. HasStatusText reads the
		/// same panel, so an empty text is what it reports as unmodified.
		/// </summary>
		internal void SetStatusText(bool show)
		{
			if (show)
				MainForm.Current.StatusChangePanel.Text = Consts.ModifiedCaption;
			else
				MainForm.Current.StatusChangePanel.Text = "";
		}

		internal bool HasStatusText
		{
			get {return MainForm.Current.StatusChangePanel.Text.Length != 0; }
		}

		/// <summary>
		/// Mirrors a DataSet: each table becomes a root node with one child per column, and nodes
		/// are tagged with the DataTable or DataColumn. A root is named by its PublishedName
		/// extended property when present, else by TableName. For example, a table named T1 with
		/// PublishedName Orders shows as Orders.
		/// </summary>
		internal void RefreshDataSetTree(DataSet ds)
		{
			DataSetTablesTree.Nodes.Clear();
			for (int i = 0; i < ds.Tables.Count; i++)
			{
				string publishedName = ds.Tables[i].TableName;
				if (ds.Tables[i].ExtendedProperties.Contains("PublishedName"))
				{
					publishedName = (string)(ds.Tables[i].ExtendedProperties["PublishedName"]);
				}
				TreeNode newNode = DataSetTablesTree.Nodes.Add(publishedName);
				newNode.ImageIndex = Consts.ErrorCode9;
				newNode.SelectedImageIndex = newNode.ImageIndex;
				newNode.Tag = ds.Tables[i];

				for (int j = 0; j < ds.Tables[i].Columns.Count; j++)
				{
					TreeNode cv = newNode.Nodes.Add(ds.Tables[i].Columns[j].ColumnName);
					cv.ImageIndex = Consts.ErrorCode4;
					cv.SelectedImageIndex = cv.ImageIndex;
					cv.Tag = ds.Tables[i].Columns[j];
				}
			}
		}

		/// <summary>
		/// Updates the active diagram designer for a table. A DbTable still in _schema.Tables is
		/// refreshed, a DbTable not in the list is removed, and other table types are left alone.
		/// Nothing happens while the whole schema is under change or no diagram designer is active.
		/// </summary>
		internal void RefreshTableEntity(Table ent, bool showItemIfDesignerHidden)
		{
			if (_changingObject == _schema)
				return;
			if(MainForm.Current.ActiveDiagramDesigner == null)
				return;

			for (int i = 0; i < _schema.Tables.Count; i++)
				if (_schema.Tables[i] == ent && ent is DbTable)
				{
					MainForm.Current.ActiveDiagramDesigner.RefreshEntity(ent, showItemIfDesignerHidden);
					return;
				}
			if (ent is DbTable)
				MainForm.Current.ActiveDiagramDesigner.RemoveEntity(ent);
		}

		/// <summary>
		/// Redraws one relation in the active diagram designer, with the same schema and designer
		/// guards as RefreshTableEntity.
		/// </summary>
		internal void RefreshRelationEntity(Relation rel)
		{
			if (_changingObject == _schema)
				return;

			if(MainForm.Current.ActiveDiagramDesigner == null)
				return;

			MainForm.Current.ActiveDiagramDesigner.RefreshRelation(rel);
		}

		/// <summary>
		/// Redraws all entities and repaints the diagram panel of the active diagram designer.
		/// </summary>
		internal void RefreshEntityDesigners()
		{
			if (_changingObject == _schema)
				return;

			if(MainForm.Current.ActiveDiagramDesigner == null)
				return;

			MainForm.Current.ActiveDiagramDesigner.RefreshEntities();
			MainForm.Current.ActiveDiagramDesigner.DiagramPanel.Refresh();
		}

		/// <summary>
		/// Closes the previous change before opening the next, then normalises the new sender to
		/// the object whose designer shows it. A CompositeTableDef becomes its CompositeTable. A
		/// TableView or ViewRelation becomes its DataSetDef, or the CompositeTable of its
		/// CompositeTableDef. Passing null only flushes the pending refresh.
		/// </summary>
		internal override void OnSchemaObjectChanged(object sender)
		{
			if (_changingObject != null)
			{
				object previous = _changingObject;
				// Cleared before the refresh; otherwise each helper would see its own object as
				// still changing and skip it.
				_changingObject = null;
				RefreshForChange(previous);
			}
			_changingObject = sender;
			if (sender is CompositeTableDef)
			{
				_changingObject = ((CompositeTableDef)sender).CompositeTable;
			}
			else if (_changingObject is TableView || _changingObject is ViewRelation)
			{
				Diagram diagram = null;
				if(_changingObject is TableView)
				{
					TableView t = ((TableView)_changingObject);
					diagram = t.Diagram;
				}
				else  // ViewRelation
				{
					ViewRelation t = ((ViewRelation)_changingObject);
					diagram = t.Diagram;
				}
				if (diagram is DataSetDef)
				{
					_changingObject = diagram;
				}
				else if (diagram is CompositeTableDef)
				{
					// this is for designing of complex table def not for
					// designing of complex table type
					_changingObject = ((CompositeTableDef)diagram).CompositeTable;
				}
			}
		}

		/// <summary>
		/// Dispatches a table view refresh by the kind of diagram it sits in. Anything that is not
		/// a DataSetDef is cast to CompositeTableDef.
		/// </summary>
		internal void RefreshTableViewDesigner(TableView de)
		{
			if (de.Diagram is DataSetDef)
				RefreshDataSetDefTableView(de.Diagram, de);
			else
			{
				//de.Diagram is CompositeTableDef
				CompositeTable compositeTable = ((CompositeTableDef)de.Diagram).CompositeTable;
				RefreshCompositeTableView(compositeTable, de);
			}
		}

		/// <summary>
		/// A schema reset only marks the document as modified.
		/// </summary>
		internal override void OnSchemaReset()
		{
			SetStatusText(true);
		}

		/// <summary>
		/// New table: opens its designer unless designers are suppressed, updates the active
		/// diagram and adds its node to the tables tree.
		/// </summary>
		internal override void EntitiesInsertComplete(Table e)
		{
			OpenDesigner(e);
			RefreshTableNodeEntity(e);
			RefreshTableNode(e);
			SetStatusText(true);
		}

		/// <summary>
		/// Same steps as insertion, but the designer is closed. Because the table is gone from
		/// _schema.Tables, RefreshTableNodeEntity removes it from the diagram and RefreshTableNode
		/// removes its tree node.
		/// </summary>
		internal override void EntitiesRemoveComplete(Table e)
		{
			RemoveDesigner(e);
			RefreshTableNodeEntity(e);
			RefreshTableNode(e);
			SetStatusText(true);
		}

		/// <summary>
		/// Table rename: its designer is refreshed with showItemIfDesignerHidden set, and the
		/// diagram and tree node pick up the new name. For a DbTable, every view over it in open
		/// composite and data set definition designers is redrawn. Other table types throw.
		/// </summary>
		internal override void EntityNameChangeComplete(Table e)
		{
			if (e is DbTable)
			{
				RefreshDbTableInfo((DbTable)e, true);
			}
			else if (e is CompositeTable)
			{
			
				RefreshCompositeTableInfo((CompositeTable)e, true);
			}
			else throw new Exception("EntityNameChange not implemented");


			if (e is DbTable)
			{
				RefreshTableNodeEntity(e);
			}

			// The tag is non-null, so invisibleInsert has no effect here. The existing node's text
			// is updated, or a missing node is added.
			UpdateTableNode(e, true);

			SetStatusText(true);

			// Only a DbTable rename continues to the view refresh below.
			if (e is CompositeTable)
				return;

			for (int i=0; i<_schema.Tables.Count; i++)
			{
				if (_schema.Tables[i] is CompositeTable)
				{
					CompositeTable comp = (CompositeTable)(_schema.Tables[i]);
                    ComplexEntityDesignerCtrl designer =
                        (ComplexEntityDesignerCtrl)GetDesignerControl(_schema.Tables[i]);
					for (int j = 0; j < comp.CompositeTableDef.TableViews.Count; j++)
					{
						if (comp.CompositeTableDef.TableViews[j].Table == e)
						{
                            if (designer != null)
                            {
                                designer.RefreshDiagramEntity(comp.CompositeTableDef.TableViews[j]);
                            }
						}
					}
				}
			}

			// Data set definitions with an open designer get each view over the renamed table
			// redrawn.
			for (int i=0; i<_schema.DataSetDefs.Count; i++)
			{
				DataSetDef diagram = _schema.DataSetDefs[i];
				DataSetDefDesignerCtrl designer =
                    GetDesignerControl(diagram) as
					DataSetDefDesignerCtrl;
				if (designer != null)
				{
					DiagramDesignerCtrl view = designer.DiagramDesigner;
					for (int j = 0; j < diagram.TableViews.Count; j++)
					{
						if (diagram.TableViews[j].Table == e)
						{
							if (view != null)
							{
								view.RefreshDiagramEntity(diagram.TableViews[j]);
							}
						}
					}
				}
			}


		}

		/// <summary>
		/// A general table change refreshes its diagram entity and forces it into view.
		/// </summary>
		internal override void TableChanged(Table e)
		{
			RefreshTableEntity(e, true);
			SetStatusText(true);
		}

		/// <summary>
		/// With the AutoCreateFields option, a new field is propagated. Each composite table whose
		/// definition has a view over the field's table gets a composite field for every view field
		/// bound to it. Every data set definition view over that table gets a new view field bound
		/// to it. Names come from Schema.GetUniqueName with the field name and the name plus an
		/// underscore. The owning table's designer is then refreshed.
		/// </summary>
		internal override void EntityFieldsInsertComplete(TableField f)
		{
			if (MainForm.Current.Options.AutoCreateFields)
			{
				if (!(f is CompositeTableField))
				{
					for (int i =0; i< MainForm.ActiveSchema.Tables.Count; i++)
					{
						if (MainForm.ActiveSchema.Tables[i] is CompositeTable)
						{
							CompositeTable compo = (CompositeTable)(MainForm.ActiveSchema.Tables[i]);
							for (int j = 0; j < compo.CompositeTableDef.TableViews.Count; j++)
							{
								TableView tv = compo.CompositeTableDef.TableViews[j];
								if (tv.Table == f.Table)
								{
									for (int k = 0; k < tv.Fields.Count ; k++)
									{
										if (tv.Fields[k].TableField == f)
										{
											CompositeTableField cf = new CompositeTableField(compo, Schema.GetUniqueName(compo.Fields, f.Name + "_", f.Name));
											cf.TableViewField = tv.Fields[k];
										}
									}
								}
							}
						}
					}
				}

				// This loop runs for composite table fields too, not only for database fields.
				for (int i = 0; i<MainForm.ActiveSchema.DataSetDefs.Count; i++)
				{
					DataSetDef diagram = MainForm.ActiveSchema.DataSetDefs[i];
					for (int j = 0; j < diagram.TableViews.Count; j++)
					{
						TableView tv = diagram.TableViews[j];
						if (tv.Table == f.Table)
						{
							TableViewField tvf = new TableViewField(tv);
								

							tvf.Name = Schema.GetUniqueName(tv.Fields, f.Name + "_", f.Name);
							tvf.TableField = f;
						}
					}
				}
			}

			// A DbTable refreshes its designer and diagram entity, a CompositeTable refreshes the
			// changed field row, and any other owner throws.
			if (f.Table is DbTable)
			{
				RefreshDbTable((DbTable)f.Table);
				RefreshTableNodeEntity(f.Table);
			}
			else if (f.Table is CompositeTable)
			{
				RefreshCompositeTableField((CompositeTable)f.Table, false, (CompositeTableField)f);
			}
			else
				throw new Exception("EntityFields_InsertComplete not implemented");

			SetStatusText(true);
		}

		/// <summary>
		/// Mirrors insertion without the propagation step: the affected field is refreshed in its
		/// table's designer.
		/// </summary>
		internal override void EntityFieldsRemoveComplete(TableField f)
		{
			if (f.Table is DbTable)
			{
				RefreshDbTableField((DbTable)f.Table, f);
				RefreshTableNodeEntity(f.Table);
			}
			else if (f.Table is CompositeTable)
			{
				CompositeTableField cf = (CompositeTableField)f;
				RefreshCompositeTableField((CompositeTable)f.Table, false, cf);
			}
			else
				throw new Exception("EntityFields_RemoveComplete not implemented");
			SetStatusText(true);
		}

		/// <summary>
		/// After all fields are cleared, the whole designer is refreshed rather than single fields.
		/// </summary>
		internal override void EntityFieldsClearComplete(Table t)
		{
			if (t is DbTable)
			{
				RefreshDbTable((DbTable)t);
				RefreshTableNodeEntity(t);
			}
			else if (t is CompositeTable)
			{
				RefreshCompositeTable((CompositeTable)t);
			}
			else
				throw new Exception("EntityFields_Clear not implemented");
			SetStatusText(true);
		}

		/// <summary>
		/// _renamingAlreadyInProgress marks that related fields are being renamed. A nested
		/// FieldNameChangeComplete sees it, skips the prompt and reuses
		/// _lastRenameRelatedFieldsOption, the choice made for the outer rename.
		/// </summary>
		private bool _renamingAlreadyInProgress;
		private RenameRelatedFields _lastRenameRelatedFieldsOption = RenameRelatedFields.AskConfirmation;

		/// <summary>
		/// Renames fields that depend on a renamed table field. The option comes from settings, is
		/// forced to All by RenameAllRequested, and is asked for when the setting is
		/// AskConfirmation and the field is in use. With ContainingOriginalName, only dependants
		/// whose name equals the old name, ignoring case, are renamed. After Id is renamed to
		/// OrderId, a composite field named ID is renamed, while one named CustId is kept.
		/// </summary>
		internal override void FieldNameChangeComplete(Field f, string oldName)
		{
			if (f is DbTableField || f is CompositeTableField)
			{
				if (!_renamingAlreadyInProgress)
				{
					_lastRenameRelatedFieldsOption = MainForm.Current.Options.RenameRelatedFields;
				}
				
				if (_renameAllRequested)
				{
					_lastRenameRelatedFieldsOption = RenameRelatedFields.All;
				}

				// Nested calls and a rename-all request always propagate; otherwise any stored
				// option other than AskConfirmation propagates without asking.
				bool doRenameReferencededByField = _renamingAlreadyInProgress || _renameAllRequested;
				if (!doRenameReferencededByField)
				{
					if (_lastRenameRelatedFieldsOption != RenameRelatedFields.AskConfirmation)
						doRenameReferencededByField = true;
				}

				// The dialog appears only at the outer level, without a rename-all request, with
				// the setting on AskConfirmation and the field in use. Cancel leaves
				// doRenameReferencededByField false, so nothing is propagated.
				if (!_renamingAlreadyInProgress && !_renameAllRequested 
                           && MainForm.Current.Options.RenameRelatedFields == RenameRelatedFields.AskConfirmation
						   && C1DataSchemaManager.IsFieldInUseCore(f as TableField, false))
				{
                    C1.Data.Designer.Design.RenameFieldWarningForm warnForm = new C1.Data.Designer.Design.RenameFieldWarningForm();
					warnForm.Text = Consts.AppTitle;
					warnForm.warningLabel.Text = string.Format(warnForm.warningLabel.Text, f.Name);
					if (warnForm.ShowDialog() == DialogResult.OK)
					{
						_lastRenameRelatedFieldsOption = warnForm.renameAllRadio.Checked 
							? RenameRelatedFields.All : RenameRelatedFields.ContainingOriginalName;
						// Without the always check box the setting is reset to AskConfirmation, so
						// the next rename asks again.
						if (warnForm.alwaysRenameCheck.Checked)
							//memorize option for renaming of related fields
							MainForm.Current.Options.RenameRelatedFields = _lastRenameRelatedFieldsOption;
						else
							MainForm.Current.Options.RenameRelatedFields = RenameRelatedFields.AskConfirmation;

						doRenameReferencededByField = true;
					}
				}

				if (doRenameReferencededByField)
				{
					// The previous flag value is restored in finally, so an exception or a nested
					// call does not leave propagation switched on.
					bool _save = _renamingAlreadyInProgress;
					try
					{
						_renamingAlreadyInProgress = true;
						string commonString = f.Name;
						for (int i=0; i<Schema.Tables.Count; i++)
						{
							CompositeTable ctable = Schema.Tables[i] as CompositeTable;
							if (ctable != null)
							{
								for (int l = 0; l < ctable.Fields.Count; l++)
								{
									CompositeTableField cf = ctable.Fields[l] as CompositeTableField;
									if (cf.TableViewField != null && cf.TableViewField.TableField == f)
									{
										bool doRename = _lastRenameRelatedFieldsOption == RenameRelatedFields.All;
										if (_lastRenameRelatedFieldsOption == RenameRelatedFields.ContainingOriginalName)
											doRename = string.Compare(cf.Name, oldName, true) == 0;
										if (doRename)
										{
											cf.Name = Schema.GetUniqueName(ctable.Fields, commonString + "_", commonString, cf);
										}
									}
								}
							}

						}

						// Data set definition views are matched by table first, then by each view
						// field's TableField.
						for (int i=0; i<Schema.DataSetDefs.Count; i++)
						{
							for (int l = 0; l < Schema.DataSetDefs[i].TableViews.Count; l++)
							{
								TableView tv = Schema.DataSetDefs[i].TableViews[l];
								if (tv.Table == ((TableField)f).Table)
									for (int j = 0; j < tv.Fields.Count; j++)
									{
										if (tv.Fields[j].TableField == f)
										{
											bool doRename = _lastRenameRelatedFieldsOption == RenameRelatedFields.All;
											if (_lastRenameRelatedFieldsOption == RenameRelatedFields.ContainingOriginalName)
												doRename = string.Compare(tv.Fields[j].Name, oldName, true) == 0;
											if (doRename)
											{
												tv.Fields[j].Name = Schema.GetUniqueName(tv.Fields, commonString + "_", commonString, tv.Fields[j]);
											}
										}
									}
							}
						}
					}
					finally
					{
						_renamingAlreadyInProgress = _save;
					}
				}
			}

			// After propagation the renamed field's own designer row is refreshed. A TableField in
			// any other kind of table throws, and non-table fields skip this step.
			if (f is TableField)
			{
				TableField cf = (TableField)f;
				if (cf.Table is CompositeTable)
				{
					RefreshCompositeTableField((CompositeTable)cf.Table, false, (CompositeTableField)cf);				
				}
				else if (cf.Table is DbTable)
				{
					RefreshDbTableField((DbTable)cf.Table, cf);
					RefreshTableNodeEntity(cf.Table);
				}
				else
					throw new Exception("Field_NameChangeComplete not implemented");
			}

			SetStatusText(true);
		}

		/// <summary>
		/// A primary key change redraws every composite table view over the field's table. It also
		/// refreshes composite fields bound to this field through a view field. Data set
		/// definitions are not touched and the status text is not set.
		/// </summary>
		internal override void TableFieldPrimaryKeyChangeComplete(TableField f)
		{
			Table t = f.Table;
			Schema sch = f.Table.Schema;
			for (int i=0; i<sch.Tables.Count; i++)
			{
				if (sch.Tables[i] is CompositeTable)
				{
					CompositeTable ct = (CompositeTable)sch.Tables[i];
					for (int j = 0; j < ct.CompositeTableDef.TableViews.Count; j++)
					{
						TableView tv = ct.CompositeTableDef.TableViews[j];
						if (tv.Table == t)
						{
							RefreshCompositeTableView(ct, tv);

							//Refresh composite's fields if they reference changed table view's field
							for (int k = 0; k < ct.Fields.Count; k++)
							{
								CompositeTableField compositeField = (CompositeTableField)ct.Fields[k];
								if (compositeField.TableViewField != null 
										&& compositeField.TableViewField.TableField == f)
								{
									RefreshCompositeTableField(ct, false, compositeField);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The field is cast to CompositeTableField in a CompositeTable and its row is refreshed.
		/// </summary>
		internal override void ComplexEntityFieldDiagramEntityFieldChangeComplete(TableField f)
		{
			RefreshCompositeTableField((CompositeTable)f.Table, false, (CompositeTableField)f);
			SetStatusText(true);
		}

		/// <summary>
		/// A new diagram opens its designer unless designers are suppressed.
		/// </summary>
		internal override void DiagramsInsertComplete(Diagram d)
		{
			OpenDesigner(d);
			SetStatusText(true);
		}

		internal override void DiagramsRemoveComplete(Diagram d)
		{
			RemoveDesigner(d);
			SetStatusText(true);
		}

		/// <summary>
		/// Renamed diagram: its designer is refreshed, and the first root node tagged with it in
		/// the data set definitions tree of MainForm.SchemaController gets the new name. Only root
		/// nodes are searched.
		/// </summary>
		internal override void DiagramNameChangeComplete(Diagram d)
		{
			RefreshDataSetDefInfo(d, true);
			
			if (MainForm.SchemaController.DataSetDefsTree != null)
			{
				TreeNodeCollection nodes = MainForm.SchemaController.DataSetDefsTree.Nodes;

				for (int i = 0; i < nodes.Count; i++)
				{
					if (nodes[i].Tag == d)
					{
						nodes[i].Text = d.Name;
						break;
					}
				}
			}

			SetStatusText(true);
		}

		/// <summary>
		/// For an inserted view, the refresh finds it in the diagram's TableViews and redraws it.
		/// </summary>
		internal override void DiagramEntitiesInsertComplete(TableView de)
		{
			if (de.Diagram is DataSetDef)
				RefreshDataSetDefTableView(de.Diagram, de);
			else
			{
				//de.Diagram is CompositeTableDef
				CompositeTable compositeTable = ((CompositeTableDef)de.Diagram).CompositeTable;
				RefreshCompositeTableView(compositeTable, de);
			}

			SetStatusText(true);
		}

		/// <summary>
		/// For a removed view, the same refresh finds it missing from TableViews and removes it
		/// from the diagram designer.
		/// </summary>
		internal override void DiagramEntitiesRemoveComplete(TableView de)
		{
			if (de.Diagram is DataSetDef)
				RefreshDataSetDefTableView(de.Diagram, de);
			else
			{
				//CompositeTableDef
				CompositeTable compositeTable = ((CompositeTableDef)de.Diagram).CompositeTable;
				RefreshCompositeTableView(compositeTable, de);
			}
			SetStatusText(true);
		}

		internal override void DiagramRelationshipsInsertComplete(ViewRelation dr)
		{
			if (dr.Diagram is DataSetDef)
				RefreshDataSetDefRelation(dr.Diagram, dr);
			else
			{
				//CompositeTableDef
				CompositeTable compositeTable = ((CompositeTableDef)dr.Diagram).CompositeTable;
				RefreshCompositeTableRelation(compositeTable, dr);
			}
			SetStatusText(true);
		}

		/// <summary>
		/// Unlike the insert handler, this one checks for a missing diagram or composite table and
		/// does nothing for other diagram types.
		/// </summary>
		internal override void DiagramRelationshipsRemoveComplete(ViewRelation dr)
		{
			if (dr.Diagram is DataSetDef)
			{
				Diagram diagram = dr.Diagram;
				if (diagram != null)
					RefreshDataSetDefRelation(diagram, dr);
			}
			else if (dr.Diagram is CompositeTableDef)
			{
				CompositeTableDef def = (CompositeTableDef)dr.Diagram;
				if (def.CompositeTable != null)
					RefreshCompositeTableRelation(def.CompositeTable, dr);
			}
			SetStatusText(true);
		}

		/// <summary>
		/// A view relation pointing at a different schema relation is redrawn, or removed if no
		/// longer listed; the status is not marked.
		/// </summary>
		internal override void ViewRelationRelationChangeComplete(ViewRelation rel)
		{
			if (rel.Diagram is DataSetDef)
				RefreshDataSetDefRelation(rel.Diagram, rel);
			else
			{
				Diagram dg = rel.Diagram;
				CompositeTable compositeTable = ((CompositeTableDef)dg).CompositeTable;
				RefreshCompositeTableRelation(compositeTable, rel);
			}
		}

		internal override void DiagramEntityNameChangeComplete(TableView de)
		{
			if (de.Diagram is DataSetDef)
				RefreshDataSetDefTableView(de.Diagram, de);
			else
			{
				//CompositeTableDef
				CompositeTable compositeTable = ((CompositeTableDef)de.Diagram).CompositeTable;
				RefreshCompositeTableView(compositeTable, de);
			}
			SetStatusText(true);
		}

		/// <summary>
		/// With the ApplyRelationships option, a view relation is created for each schema relation
		/// touching the moved view's table, once per other view of the related table in the same
		/// diagram. The moved view keeps its role: as parent the other view becomes child, and the
		/// reverse. In a self-relation both roles match, so the other view becomes parent and the
		/// moved view child.
		/// </summary>
		internal override void DiagramEntityMoved(TableView c)
		{
			if (MainForm.Current.Options.ApplyRelationships)
			{
				Diagram diagram = c.Diagram;
				for (int i = 0; i < _schema.Relations.Count; i++)
				{
					TableView foreignKeyOfParent = null;
					TableView foreignKeyOfChild = null;

					Table t = null;
					if (_schema.Relations[i].Parent == c.Table)
					{
						foreignKeyOfParent = c;
						t = _schema.Relations[i].Child;
					}
					if ( _schema.Relations[i].Child == c.Table)
					{
						foreignKeyOfChild = c;
						t = _schema.Relations[i].Parent;
					}
					if (foreignKeyOfChild != null || foreignKeyOfParent != null)
						for (int j = 0; j < diagram.TableViews.Count; j++)
							if (diagram.TableViews[j].Table == t && diagram.TableViews[j] != c)
							{
								TableView parent = foreignKeyOfParent;
								TableView child = foreignKeyOfChild;
								if (child == null)
								{
									child = diagram.TableViews[j];
								}
								else
									parent = diagram.TableViews[j];

								Relation Crel = _schema.Relations[i];

								// Composite definitions get a CompositeDefRelation and other
								// diagrams a plain ViewRelation, named uniquely within
								// diagram.ViewRelations.
								ViewRelation relation =
									diagram is CompositeTableDef ? new CompositeDefRelation(diagram, Crel) :
																   new ViewRelation(diagram, Crel);
								relation.Name = Schema.GetUniqueName(diagram.ViewRelations, _schema.Relations[i].Name + "_", _schema.Relations[i].Name);

								relation.Parent = parent;
								relation.Child = child;

							}
				
				}

			}
			if (c.Diagram is DataSetDef)
				RefreshDataSetDefTableView(c.Diagram, c);
			else
			{
				CompositeTable compositeTable = ((CompositeTableDef)c.Diagram).CompositeTable;
				RefreshCompositeTableView(compositeTable, c);
			}
			SetStatusText(true);
		}

		/// <summary>
		/// Resizing only applies the view's stored design info in its designer.
		/// </summary>
		internal override void DiagramEntityResized(TableView c)
		{
			if (c.Diagram is DataSetDef)
				RefreshDataSetDefDesignInfo(c.Diagram, c.DesignInfo);
			else
			{
				//CompositeTableDef
				CompositeTable compositeTable = ((CompositeTableDef)c.Diagram).CompositeTable;
				RefreshCompositeTableDesignInfo(compositeTable, c.DesignInfo);
			}
			SetStatusText(true);
		}

		internal override void DiagramEntityStyleChanged(TableView c)
		{
			RefreshTableViewDesigner(c);
			SetStatusText(true);
		}

		/// <summary>
		/// Visibility changes are shown only for composite table definitions; data set definitions
		/// are not refreshed and the status is not marked.
		/// </summary>
		internal override void DiagramEntityVisibilityChanged(TableView c)
		{
			if (c.Diagram is CompositeTableDef)
			{
				RefreshCompositeTableView(((CompositeTableDef)c.Diagram).CompositeTable, c);
			}
		}

		internal override void DiagramEntityFieldsInsertComplete(TableViewField f)
		{
			TableView tv = f.TableView;
			if (tv.Diagram is DataSetDef)
				RefreshDataSetDefTableView(tv.Diagram, tv);
			else
			{
				//CompositeTableDef
				CompositeTable compositeTable = ((CompositeTableDef)tv.Diagram).CompositeTable;
				RefreshCompositeTableView(compositeTable, tv);
			}
			SetStatusText(true);
		}

		/// <summary>
		/// Removal reuses the insert handler, since both refresh the table view that owns the
		/// field.
		/// </summary>
		internal override void DiagramEntityFieldsRemoveComplete(TableViewField f)
		{
			DiagramEntityFieldsInsertComplete(f);
		}

		/// <summary>
		/// The tree node is removed first, then the designer is closed, then the active diagram is
		/// redrawn.
		/// </summary>
		internal override void RelationshipsRemoveComplete(Relation r)
		{
			UpdateRelationNode(r);
			RemoveDesigner(r);
			RefreshRelationEntity(r);

			SetStatusText(true);
		}

		internal override void RelationshipsInsertComplete(Relation r)
		{
			OpenDesigner(r);
			RefreshRelationEntity(r);
			SetStatusText(true);
		}

		/// <summary>
		/// The relation is still in the schema, so UpdateRelationNode only changes its node text
		/// here.
		/// </summary>
		internal override void RelationshipNameChangeComplete(Relation r)
		{
			RefreshRelationDesigner(r, true);

			UpdateRelationNode(r);
		
			SetStatusText(true);
		}

		internal override void RelationshipParentChangeComplete(Relation r)
		{
			RefreshRelationInfo(r);
			SetStatusText(true);
		}

		internal override void RelationshipChildChangeComplete(Relation r)
		{
			RefreshRelationInfo(r);
			SetStatusText(true);
		}
		
		/// <summary>
		/// The join reaches its relation through join.Owner.Relation; RefreshRelationJoin then
		/// removes or refreshes the join row.
		/// </summary>
		internal override void RelationshipJoinsRemoveComplete(JoinCondition join)
		{
			RefreshRelationJoin(join.Owner.Relation, join);
			SetStatusText(true);
		}

		internal override void ConnectionsRemoveComplete(Connection c)
		{
			RemoveDesigner(c);
			SetStatusText(true);
		}

		/// <summary>
		/// A new connection opens its designer unless designers are suppressed.
		/// </summary>
		internal override void ConnectionsInsertComplete(Connection c)
		{
			OpenDesigner(c);
			SetStatusText(true);
		}

		internal override void ConnectionNameChangeComplete(Connection c)
		{
			RefreshConnectionInfo(c, true);
			SetStatusText(true);
		}

		/// <summary>
		/// Checks a renamed object against its collection by ToString, ignoring case with invariant
		/// culture and skipping the object itself and null items. On a clash, the Name property is
		/// set to value by reflection, a warning is shown and false is returned. A null owner or
		/// value returns false before any check. For example, renaming an item to customers in a
		/// list that holds Customers clashes.
		/// </summary>
		internal bool RenameUnique(object owner, System.Collections.CollectionBase list, object value)
		{
			if (owner == null || value == null)
				return false;

			bool notUnique = false;

			IEnumerator it = list.GetEnumerator();
            it.Reset();
            while (it.MoveNext())
            {
				object item = it.Current;
				if (item == null) continue;
				if (item == owner) continue;

				if (String.Compare(item.ToString(), owner.ToString(), true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					notUnique = true;
					break;
				}
            }

			if (notUnique)
			{
				// The owner's Name property is found by reflection, so any schema object type with
				// such a property works here.
				System.Reflection.PropertyInfo prop = owner.GetType().GetProperty("Name");
				prop.SetValue(owner, value, new Object[0]);

				MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentUICulture, 
					Consts.RenameFailedMessage, Consts.GetObjectTypeName(owner), owner), 
					Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// The title is updated whether or not the name was unique.
			MainForm.Current.UpdateTitle();

			return !notUnique;
		}

		/// <summary>
		/// Set by callers to force renaming of all related fields. FieldNameChangeComplete reads
		/// it, and this class does not reset it itself.
		/// </summary>
		private bool _renameAllRequested;

		internal bool RenameAllRequested
		{
			get
			{
				return _renameAllRequested;
			}
			set
			{
				_renameAllRequested = value;
			}
		}

		#endregion
	}
}
