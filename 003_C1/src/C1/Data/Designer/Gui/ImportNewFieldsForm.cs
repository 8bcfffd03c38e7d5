/*
 * Runs a wizard that adds database tables, fields and relations missing from the active schema.
 * The welcome page picks a connection, table types and whether to import fields, relations or
 * both. Pressing Next opens the connection through a schema importer, fills a two-tree page of
 * candidate fields and, when asked, a page of candidate relations. The relations page is built
 * from what the user moved into the selected fields tree, so the fields step has to come first.
 * Finish writes the selected tables, fields and relations into the schema. ImportNewObjectsCtrl
 * supplies each candidate page as an available tree, a selected tree, a hint label and an option
 * checkbox.
 */
namespace C1.Data.Designer.Gui
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Collections.Specialized;
    using System.Data;
    using System.Windows.Forms;
    using App.Data;
    using C1.Data.SchemaObjects;
    using C1.Data.Design;
    using C1.Data.Designer.Gui;

    /// <summary>
    /// Import form to add absent database objects (tables, fields, relations).
    /// </summary>
    public class ImportNewFieldsForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// The three pages share panel1 and only one is meant to be visible at a time; the button
        /// handlers decide the current step by checking which page is visible.
        /// </summary>
        private ImportWelcomeScreenCtrl importWelcomeScreenCtrl1;
        private ImportNewObjectsCtrl importFieldsControl;
        private ImportNewObjectsCtrl importRelationsControl;
        private System.Windows.Forms.Button buttonBack;

        /// <summary>
        /// Container handed to the localizer in the constructor and disposed in Dispose.
        /// </summary>
        private Container components = null;
        /// <summary>
        /// Connection taken from the welcome page at the last Next. It keeps its previous value
        /// when the combo item is not a Connection, and both tree fillers return early while it is
        /// null.
        /// </summary>
        private Connection _connection = null;
        /// <summary>
        /// Importer opened for _connection. Its InternalDataSet supplies candidate tables and
        /// columns, and its Relations supply candidate relations. A new one is created on every
        /// Next from the welcome page.
        /// </summary>
        private C1.Data.Design.SchemaImporter _importer;
        /// <summary>
        /// Names of tables selected on the fields page that are not yet in the schema.
        /// FillRelationsTree rebuilds it to decide whether a relation's end tables will exist after
        /// the import.
        /// </summary>
        private StringCollection _availableTableNames = new StringCollection();

        /// <summary>
        /// Constructor.
        /// </summary>
        public ImportNewFieldsForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Localization runs after InitializeComponent so that every control it processes
            // already exists.
            C1.Util.Localization.Localizer.Localize(this, components);

            if (!DesignMode)
            {
                // The welcome page fills the panel first; the other two pages stay hidden until a
                // step docks and shows them.
                importWelcomeScreenCtrl1.Dock = DockStyle.Fill;
                importFieldsControl.Visible = false;
                importRelationsControl.Visible = false;

                // Both pages use the main form's image list, so the image index constants set on
                // tree nodes refer to images in that list.
                importFieldsControl.AvailableTree.ImageList = importFieldsControl.SelectedTree.ImageList = MainForm.Current.MainImages;
                importRelationsControl.AvailableTree.ImageList = importRelationsControl.SelectedTree.ImageList = MainForm.Current.MainImages;
                // Relation nodes are added flat, without children, so the relations trees hide
                // lines and select full rows.
                importRelationsControl.AvailableTree.ShowLines = importRelationsControl.SelectedTree.ShowLines = false;
                importRelationsControl.AvailableTree.FullRowSelect = importRelationsControl.SelectedTree.FullRowSelect = true;

                // The first table type is checked by default; DoConnectClicked later copies these
                // checks into the importer.
                importWelcomeScreenCtrl1.checkedListTableTypes.SetItemCheckState(0, CheckState.Checked);

                // Every connection of the active schema is offered. The first one is preselected
                // when any exist; otherwise SelectedIndex stays -1 and Next shows a warning.
                for (int i = 0; i < MainForm.ActiveSchema.Connections.Count; i++)
                {
                    importWelcomeScreenCtrl1.comboBoxConnection.Items.Add(MainForm.ActiveSchema.Connections[i]);
                }
                if (MainForm.ActiveSchema.Connections.Count > 0)
                    importWelcomeScreenCtrl1.comboBoxConnection.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel2 = new System.Windows.Forms.Panel();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.importRelationsControl = new ImportNewObjectsCtrl();
            this.importFieldsControl = new ImportNewObjectsCtrl();
            this.importWelcomeScreenCtrl1 = new ImportWelcomeScreenCtrl();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                  this.buttonBack,
                                                                                  this.buttonCancel,
                                                                                  this.buttonOK});
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 333);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(554, 40);
            this.panel2.TabIndex = 1;
            // 
            // buttonBack
            // 
            this.buttonBack.Enabled = false;
            this.buttonBack.Location = new System.Drawing.Point(304, 8);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.TabIndex = 0;
            this.buttonBack.Text = "< Back";
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(464, 8);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(384, 8);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "Next >";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                  this.importRelationsControl,
                                                                                  this.importFieldsControl,
                                                                                  this.importWelcomeScreenCtrl1});
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(554, 330);
            this.panel1.TabIndex = 0;
            // 
            // importRelationsControl
            // 
            this.importRelationsControl.AvailableObjectsText = "&Available relations:";
            this.importRelationsControl.BottomText = "Press Finish to insert selected objects to the schema. Press Cancel to exit.";
            this.importRelationsControl.Location = new System.Drawing.Point(336, 24);
            this.importRelationsControl.Name = "importRelationsControl";
            this.importRelationsControl.SelectedObjectsText = "&Selected relations:";
            this.importRelationsControl.Size = new System.Drawing.Size(160, 264);
            this.importRelationsControl.TabIndex = 2;
            // 
            // importFieldsControl
            // 
            this.importFieldsControl.AvailableObjectsText = "&Available tables and fields:";
            this.importFieldsControl.BottomText = "Press Next when you have selected all necessary tables and fields. Press Cancel " +
                "to exit.";
            this.importFieldsControl.Location = new System.Drawing.Point(160, 24);
            this.importFieldsControl.Name = "importFieldsControl";
            this.importFieldsControl.SelectedObjectsText = "&Selected tables and fields:";
            this.importFieldsControl.Size = new System.Drawing.Size(136, 264);
            this.importFieldsControl.TabIndex = 1;
            this.importFieldsControl.CustomOptionCheckedChanged += new System.EventHandler(this.importFieldsControl_CustomOptionCheckedChanged);
            // 
            // importWelcomeScreenCtrl1
            // 
            this.importWelcomeScreenCtrl1.Location = new System.Drawing.Point(16, 8);
            this.importWelcomeScreenCtrl1.Name = "importWelcomeScreenCtrl1";
            this.importWelcomeScreenCtrl1.Size = new System.Drawing.Size(104, 280);
            this.importWelcomeScreenCtrl1.TabIndex = 0;
            // 
            // ImportNewFieldsForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(554, 373);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.panel1,
                                                                          this.panel2});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportNewFieldsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add absent database objects";
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code

        #region Private methods

        /// <summary>
        /// Resolves the connection, resets both candidate pages and opens a fresh importer. A
        /// custom connection throws, and buttonOK_Click catches that and shows its message. Because
        /// this runs on every Next from the welcome page, going back and changing the connection or
        /// table types starts the import over.
        /// </summary>
        private void DoConnectClicked()
        {
            // A selection that is not a Connection leaves _connection as it was, possibly null.
            if (importWelcomeScreenCtrl1.comboBoxConnection.SelectedItem is Connection)
            {
                _connection = (Connection)importWelcomeScreenCtrl1.comboBoxConnection.SelectedItem;
            }

            if (null == _connection)
            {
                return;
            }

            if (_connection.ConnectionType == ConnectionTypeEnum.Custom)
            {
                throw new Exception(Consts.ImportCustomNotSupportedMessage);
            }

            // Clearing all four trees and the name list drops any selection made in a previous
            // pass.
            importFieldsControl.AvailableTree.Nodes.Clear();
            importFieldsControl.SelectedTree.Nodes.Clear();
            importRelationsControl.AvailableTree.Nodes.Clear();
            importRelationsControl.SelectedTree.Nodes.Clear();

            _availableTableNames.Clear();

            _importer = new C1.Data.Design.SchemaImporter(MainForm.ActiveSchema, _connection.ConnectionType);
            // The table type settings are applied before Open, so they are already in place when
            // the importer reads the connection.
            _importer.TableTypes.UpdateFromCheckedList(importWelcomeScreenCtrl1.checkedListTableTypes);
            _importer.Open(_connection.ConnectionString);

            // Only the fields page shows its option checkbox; the relations page has no option.
            importRelationsControl.checkCustomOption.Visible = false;
            importFieldsControl.checkCustomOption.Visible = true;
        }

        /// <summary>
        /// Rebuilds the fields page from two sources: the tables the importer found, and the
        /// schema's SQL-based tables on this connection. A table node is kept only if it has at
        /// least one column that is missing from the schema. Node tags carry what
        /// AssignSchemaRelation needs later: a DataTable for a table not yet in the schema, a
        /// DbTable for an existing one, and a DataColumn or DataRow for each field. It runs again
        /// whenever the option checkbox changes, which clears any selection made so far.
        /// </summary>
        private void FillFieldsTree()
        {
            if (null == _connection || _importer == null)
                return;

            // With "Show only tables present in the schema" checked, filterList is false and
            // importer tables that have no schema counterpart are skipped. With it unchecked,
            // every importer table is considered.
            bool filterList = !importFieldsControl.checkCustomOption.Checked;

            Schema schema = MainForm.ActiveSchema;

            importFieldsControl.AvailableTree.Nodes.Clear();
            importFieldsControl.SelectedTree.Nodes.Clear();
            
            //	1. Get all tables from schema;
            System.Collections.ArrayList schemaTables = new System.Collections.ArrayList();
            // Collects the schema's DbTables bound to this connection that have select command
            // text; the IndexOf check keeps each table only once.
            for (int i = 0; i < schema.Tables.Count; i++)
            {
                if (schema.Tables[i] is DbTable)
                {
                    DbTable dbTable = (DbTable)schema.Tables[i];
                    if (dbTable.Connection == _connection && dbTable.SelectCommandText.Length > 0 && schemaTables.IndexOf(dbTable) == -1)
                        schemaTables.Add(dbTable);
                }
            }

            //  1.1. Iterate through all available tables
            for (int i = 0; i < _importer.InternalDataSet.Tables.Count; i++)
            {
                DataTable availableTable = _importer.InternalDataSet.Tables[i];

                string tableDbName = availableTable.TableName;
                string publishedName = availableTable.TableName;

                // Extended properties override the DataTable name: DbTableName is the name looked
                // up against the schema, and PublishedName is the text shown on the node. Both
                // fall back to TableName.
                if (availableTable.ExtendedProperties.Contains("DbTableName"))
                    tableDbName = (string)availableTable.ExtendedProperties["DbTableName"];

                if (availableTable.ExtendedProperties.Contains("PublishedName"))
                    publishedName = (string)availableTable.ExtendedProperties["PublishedName"];

                // table is null when no schema table on this connection has that database name.
                // Such a node is tagged with its DataTable so that Finish creates the table.
                DbTable table = C1DataSchemaManager.GetDBTable(_connection, tableDbName);
                if (null == table && !filterList)
                    continue;

                // create new node for each table that does not exist in schema
                TreeNode tableNode = new TreeNode(publishedName);
                tableNode.Tag = (null == table) ? (object)availableTable : (object)table;
                tableNode.ImageIndex = tableNode.SelectedImageIndex = Consts.ErrorCode5;

                //  1.1.1. Iterate through all available fields
                for (int j = 0; j < availableTable.Columns.Count; j++)
                {
                    DataColumn availableColumn = availableTable.Columns[j];
                    //  1.1.1.1. Check if field exist in schema
                    DbTableField f = C1DataSchemaManager.GetDBTableField(table, availableColumn.ColumnName);
                    if (null == f)
                    {
                        //  1.1.1.2. If not, then add that field to list
                        TreeNode fieldNode = tableNode.Nodes.Add(availableColumn.ColumnName);
                        fieldNode.Tag = availableColumn;
                        fieldNode.ImageIndex = fieldNode.SelectedImageIndex = Consts.ErrorCode4;
                    }
                } // 1.1.1. cycle
                // add available table node to a tree control
                if (tableNode.Nodes.Count > 0)
                {
                    importFieldsControl.AvailableTree.Nodes.Add(tableNode);
                }
            } // 1.1 cycle

            //	1.2. Iterate through schema tables
            for (int i = 0; i < schemaTables.Count; i++)
            {
                // Second pass: SQL-based schema tables get their result columns from
                // GetSqlSchemaTable and are shown with Consts.SqlSuffix appended to their schema
                // name.
                DbTable schemaTable = (DbTable)schemaTables[i];
                
                // 1.2.1. Add available table to nodes
                TreeNode tableNode = new TreeNode(schemaTable.Name + Consts.SqlSuffix);
                tableNode.Tag = schemaTable;
                tableNode.ImageIndex = tableNode.SelectedImageIndex = Consts.ErrorCode9;

                DataTable dataTable = SchemaImporter.GetSqlSchemaTable(schemaTable, null, CommandTypeEnum.Text);
                // A null schema result leaves the node without children, so the table is not
                // listed.
                if (null != dataTable)
                {
                    //  1.2.1.1. Iterate through all table's fields
                    for (int j = 0; j < dataTable.Rows.Count; j++)
                    {
                        string fName = (string)dataTable.Rows[j]["ColumnName"];
                        bool found = false;
                        // Columns are matched to existing fields by DbFieldName with case ignored.
                        // For example, a result column CustomerID counts as present when a field
                        // maps to customerid.
                        for (int k = 0; k < schemaTable.Fields.Count; k++)
                        {
                            DbTableField field = (DbTableField)schemaTable.Fields[k];
                            if (string.Compare(field.DbFieldName, fName, true, CultureInfo.InvariantCulture) == 0)
                            {
                                found = true;
                                break;
                            }
                        }

                        //  1.2.1.1.1. If a filed does not exist in schema then add available field to node
                        if (!found)
                        {
                            TreeNode fieldNode = tableNode.Nodes.Add(fName);
                            // The field node is tagged with its schema row, which
                            // AssignSchemaRelation passes to the DataRow overload of
                            // AssignFieldProperties.
                            fieldNode.Tag = dataTable.Rows[j];
                            fieldNode.ImageIndex = fieldNode.SelectedImageIndex = Consts.ErrorCode4;
                        }
                    } // 1.2.1.1. cycle
                }

                if (tableNode.Nodes.Count > 0)
                    importFieldsControl.AvailableTree.Nodes.Add(tableNode);
            } // 1.2. cycle
        }

        /// <summary>
        /// Rebuilds the relations page from the importer's relations. It offers only those whose
        /// parent and child will both exist after the import and that the schema does not already
        /// hold. It reads the selected tree of the fields page, so it must run after fields are
        /// chosen, and each run clears any relations selected earlier.
        /// </summary>
        private void FillRelationsTree()
        {
            if (null == _connection || _importer == null)
                return;

            Schema schema = MainForm.ActiveSchema;

            _availableTableNames.Clear();
            importRelationsControl.AvailableTree.Nodes.Clear();
            importRelationsControl.SelectedTree.Nodes.Clear();

            // 1. Prepare list of available table names
            for (int i = 0; i < importFieldsControl.SelectedTree.Nodes.Count; i++)
            {
                TreeNode treeNode = importFieldsControl.SelectedTree.Nodes[i];
                if (treeNode.Tag is DataTable)
                    _availableTableNames.Add(((DataTable)treeNode.Tag).TableName);
            }

            // cycle through relations
            foreach (C1.Data.Design.SchemaImporter.RelationInfo info in _importer.Relations.Values)
            {
                DbTable parentTable = C1DataSchemaManager.GetDBTable(_connection, info.ParentTableName);
                DbTable childTable = C1DataSchemaManager.GetDBTable(_connection, info.ChildTableName);
                    
                // An end exists if it is already a schema table on this connection or is selected
                // for creation. A relation that fails this test for either end is not offered.
                bool parentExist = null != parentTable || _availableTableNames.IndexOf(info.ParentTableName) != -1;
                bool childExist = null != childTable || _availableTableNames.IndexOf(info.ChildTableName) != -1;
                // 1. Check that both tables exist in schema or are selected for import
                if (parentExist && childExist)
                {
                    // 2. If both (parent and child) exist - then check that this relation has not been added to schema
                    if (parentTable != null && childTable != null)
                    {
                        bool exist = false;
                        for (int i = 0; i < schema.Relations.Count; i++)
                        {
                            bool relExist = false;
                            
                            // A schema relation with the same parent and child is a match. For a
                            // SimpleRelation, every child column j, paired with parent column j,
                            // must also appear in one of its joins, with names compared ignoring
                            // case. A relation of another kind matches on its two ends alone.
                            if (schema.Relations[i].Parent == parentTable && schema.Relations[i].Child == childTable)
                            {
                                relExist = true;
                                if (schema.Relations[i] is SimpleRelation)
                                {
                                    SimpleRelation relation = (SimpleRelation)schema.Relations[i];
                                    
                                    // When info has no child columns this loop does not run, so
                                    // relExist stays true and the relation is treated as already
                                    // present.
                                    for (int j = 0; j < info.ChildColumns.Count; j++)
                                    {
                                        bool fieldOk = false;                                    
                                        
                                        for (int k = 0; k < relation.Joins.Count; k++)
                                        {
                                            JoinCondition join = relation.Joins[k];
                                            
                                            if (join.ParentField is DbTableField && join.ChildField is DbTableField)
                                            {
                                                DbTableField parentField = (DbTableField)join.ParentField;
                                                DbTableField childField = (DbTableField)join.ChildField;

                                                if (string.Compare(parentField.DbFieldName, info.ParentColumns[j], true, CultureInfo.InvariantCulture) == 0 &&
                                                    string.Compare(childField.DbFieldName, info.ChildColumns[j], true, CultureInfo.InvariantCulture) == 0)
                                                         fieldOk = true;
                                            }
                                        }

                                        if (!fieldOk)
                                        {
                                            relExist = false;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (relExist)
                            {
                                exist = true;
                                break;
                            }
                        }
                        
                        //  2.1. If relation dont not exist in schema, then add available relation to tree
                        if (!exist)
                        {
                            // The node text "Parent - Child" also becomes the base of the relation
                            // name on Finish, and the tag keeps the RelationInfo.
                            TreeNode relNode = importRelationsControl.AvailableTree.Nodes.Add(info.ParentTableName + " - " + info.ChildTableName);
                            relNode.ImageIndex = relNode.SelectedImageIndex = Consts.ErrorCode12;
                            relNode.Tag = info;
                        }
                    }
                    else
                    {
                        //  3. If one of the tables exist in schema, then:
                        bool allRelFieldsPresent = true;

                        if (parentTable == null)
                        {
                            //  3.1. Locate parent table node
                            DataTable tbl;
                            TreeNode parentNode = null;
                            for (int i = 0; i < importFieldsControl.SelectedTree.Nodes.Count; i++)
                            {
                                if (importFieldsControl.SelectedTree.Nodes[i].Tag is DataTable)
                                {
                                    tbl = (DataTable)importFieldsControl.SelectedTree.Nodes[i].Tag;
                                    if (string.Compare(tbl.TableName, info.ParentTableName, true, CultureInfo.InvariantCulture) == 0)
                                    {
                                        parentNode = importFieldsControl.SelectedTree.Nodes[i];
                                        break;
                                    }
                                }
                            }
                            // This continue skips to the next relation, because the search loop
                            // has already ended; a new end that was not selected rules the
                            // relation out.
                            if (null == parentNode)
                                continue;
                            // 3.2. Check that node contains all necessary fields
                            for (int i = 0; i < info.ParentColumns.Count; i++)
                            {
                                bool exist = false;
                                for (int j = 0; j < parentNode.Nodes.Count; j++)
                                {
                                    if (parentNode.Nodes[j].Tag is DataColumn)
                                    {
                                        DataColumn column = (DataColumn)parentNode.Nodes[j].Tag;
                                        if (string.Compare(column.ColumnName, info.ParentColumns[i], true, CultureInfo.InvariantCulture) == 0)
                                        {
                                            exist = true;
                                            break;
                                        }
                                    }
                                }

                                if (!exist)
                                {
                                    allRelFieldsPresent = false;
                                    break;
                                }
                            }
                        }

                        // The child check runs only if the parent check passed or was not needed.
                        if (allRelFieldsPresent)
                        {
                            if (childTable == null)
                            {
                                //  3.1. Locate child table node
                                DataTable tbl;
                                TreeNode childNode = null;
                                for (int i = 0; i < importFieldsControl.SelectedTree.Nodes.Count; i++)
                                {
                                    if (importFieldsControl.SelectedTree.Nodes[i].Tag is DataTable)
                                    {
                                        tbl = (DataTable)importFieldsControl.SelectedTree.Nodes[i].Tag;
                                        if (string.Compare(tbl.TableName, info.ChildTableName, true, CultureInfo.InvariantCulture) == 0)
                                        {
                                            childNode = importFieldsControl.SelectedTree.Nodes[i];
                                            break;
                                        }
                                    }
                                }
                                if (null == childNode)
                                    continue;
                                // 3.2. Check that node contains all necessary fields
                                for (int i = 0; i < info.ChildColumns.Count; i++)
                                {
                                    bool exist = false;
                                    for (int j = 0; j < childNode.Nodes.Count; j++)
                                    {
                                        if (childNode.Nodes[j].Tag is DataColumn)
                                        {
                                            DataColumn column = (DataColumn)childNode.Nodes[j].Tag;
                                            if (String.Compare(column.ColumnName, info.ChildColumns[i], true, CultureInfo.InvariantCulture) == 0)
                                            {
                                                exist = true;
                                                break;
                                            }
                                        }
                                    }

                                    if (!exist)
                                    {
                                        allRelFieldsPresent = false;
                                        break;
                                    }
                                }
                            }

                            if (allRelFieldsPresent)
                            {
                                TreeNode relNode = importRelationsControl.AvailableTree.Nodes.Add(info.ParentTableName + " - " + info.ChildTableName);
                                relNode.ImageIndex = relNode.SelectedImageIndex = Consts.ErrorCode12;
                                relNode.Tag = info;
                            }
                        }

                    } // part 3
                } // 1. cycle
            } // info
        }

        /// <summary>
        /// Writes the user's selections into the active schema: first new tables and the selected
        /// fields, then the selected relations. Designer updates are suppressed while it runs and
        /// turned back on at the end. Relations are built after the table loop, so looking up their
        /// ends and fields by database name can find the tables and fields added here.
        /// </summary>
        private void AssignSchemaRelation()
        {
            Schema schema = MainForm.ActiveSchema;
            MainForm.SchemaController.DesignersSuppressed = true;
            //	1. Iterate through selected tables
            for (int i = 0; i < importFieldsControl.SelectedTree.Nodes.Count; i++)
            {
                TreeNode tableNode = importFieldsControl.SelectedTree.Nodes[i];
                
                DbTable dbTable = null;
                // if selected node is schema table, then IT IS SCHEMA TABLE
                // we have only to add new fields and relations
                if (tableNode.Tag is DbTable)
                {
                    dbTable = (DbTable)tableNode.Tag;
                }
                else // defenetly a datatable
                {
                    DataTable csTable = (DataTable)tableNode.Tag;
                    // The new table is bound to this connection, gets a unique name based on
                    // TableName with TableName plus "_" as the prefix for variants, and takes its
                    // database name from the DbTableName property as FillFieldsTree did.
                    dbTable = new DbTable(schema);
                    dbTable.Connection = _connection;
                    dbTable.Name = Schema.GetUniqueName(schema.Tables, csTable.TableName + "_", csTable.TableName, dbTable);

                    string tblDbName = csTable.TableName;
                    if (csTable.ExtendedProperties.Contains("DbTableName"))
                        tblDbName = (string)csTable.ExtendedProperties["DbTableName"];
                    dbTable.DbTableName = tblDbName;
                } // if
                
                // 2. Assigning all selected fields to schema
                for (int j = 0; j < tableNode.Nodes.Count; j++)
                {
                    // One field is created for each child node. The tag picks the
                    // AssignFieldProperties overload: DataColumn for importer columns and DataRow
                    // for SQL-table result rows. ReassignRefFieldNames then runs on each new
                    // field.
                    DbTableField fld = new DbTableField(dbTable);
                    if (tableNode.Nodes[j].Tag is DataColumn)
                    {
                        SchemaImporter.AssignFieldProperties(fld, (DataColumn)tableNode.Nodes[j].Tag);
                    }
                    else if (tableNode.Nodes[j].Tag is DataRow)
                    {
                        SchemaImporter.AssignFieldProperties(fld, (DataRow)tableNode.Nodes[j].Tag);
                    }
                    C1DataSchemaManager.ReassignRefFieldNames(fld);
                } //2 cycle
            } // 1 cycle
            
            for (int i = 0; i < importRelationsControl.SelectedTree.Nodes.Count; i++)
            {
                TreeNode relationNode = importRelationsControl.SelectedTree.Nodes[i];
                // The tag is the RelationInfo that FillRelationsTree stored on the node.
                C1.Data.Design.SchemaImporter.RelationInfo info = (C1.Data.Design.SchemaImporter.RelationInfo)relationNode.Tag;
                SimpleRelation relation = new SimpleRelation(schema);
                // The relation name is made unique, based on the "Parent - Child" node text.
                relation.Name = Schema.GetUniqueName(schema.Relations, relationNode.Text + "_", relationNode.Text);
                relation.Parent = C1DataSchemaManager.GetDBTable(_connection, info.ParentTableName);
                relation.Child = C1DataSchemaManager.GetDBTable(_connection, info.ChildTableName);
                // ParentColumns and ChildColumns are paired by index: join r links parent column r
                // to child column r.
                for (int r = 0; r < info.ChildColumns.Count; r++)
                {
                    JoinCondition join = new JoinCondition(relation.Joins);
                    join.ParentField = C1DataSchemaManager.GetDBTableField(relation.Parent, info.ParentColumns[r]);
                    join.ChildField = C1DataSchemaManager.GetDBTableField(relation.Child, info.ChildColumns[r]);
                }
                MainForm.SchemaController.UpdateRelationNode(relation);
            }
            MainForm.SchemaController.DesignersSuppressed = false;
        }
        #endregion Private methods

        #region Public event handlers
        /// <summary>
        /// Moves the wizard forward according to the visible page: from welcome to the fields or
        /// relations page, from fields to the relations page or to finish, and from relations to
        /// finish. On the last page the button's DialogResult is OK, so the same click that applies
        /// the import also closes the dialog.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            if (this.importWelcomeScreenCtrl1.Visible)
            {
                // Without a selected connection the wizard stays on the welcome page.
                if (importWelcomeScreenCtrl1.comboBoxConnection.SelectedIndex == -1)
                {
                    MessageBox.Show(Consts.SelectConnectionMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Connection errors, including the custom-connection exception, are shown as an
                // error box, and the finally block always restores the wait cursor.
                try
                {
                    MainForm.Current.Cursor = Cursors.WaitCursor;

                    DoConnectClicked();
                    
                    if (importWelcomeScreenCtrl1.checkBoxFields.Checked)
                    {
                        FillFieldsTree();
                        this.importFieldsControl.Visible = true;
                        this.importFieldsControl.Dock = DockStyle.Fill;
                        // Fields only: this page is the last one, so Next becomes Finish and
                        // closes the dialog on the next click.
                        if (!importWelcomeScreenCtrl1.checkBoxRelations.Checked)
                        {
                            this.buttonOK.DialogResult = DialogResult.OK;
                            this.buttonOK.Text = Consts.FinishButtonCaption;
                            this.importFieldsControl.BottomText = Consts.ImportFinishHint;
                        }
                        else
                            this.importFieldsControl.BottomText = Consts.ImportNextHint;
                        this.importWelcomeScreenCtrl1.Visible = false;
                        this.buttonBack.Enabled = true;
                    }
                    else
                    {
                        if (importWelcomeScreenCtrl1.checkBoxRelations.Checked)
                        {
                            // Relations only: the selected fields tree is empty, so only relations
                            // between tables already in the schema can qualify.
                            FillRelationsTree();
                            this.importRelationsControl.Dock = DockStyle.Fill;
                            this.importRelationsControl.Visible = true;
                            this.buttonOK.DialogResult = DialogResult.OK;
                            this.buttonOK.Text = Consts.FinishButtonCaption;
                            this.importWelcomeScreenCtrl1.Visible = false;
                            this.buttonBack.Enabled = true;
                        }
                        else
                            MessageBox.Show(Consts.NoCategoryCheckedMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show(ex.Message, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    MainForm.Current.Cursor = Cursors.Default;
                }
                return;
            }
            // On the fields page, Next either finishes or builds the relations page from the
            // current field selection.
            if (this.importFieldsControl.Visible)
            {
                if (!importWelcomeScreenCtrl1.checkBoxRelations.Checked)
                {
                    AssignSchemaRelation();
                    return;
                }
                else
                {
                    // The relations tree is rebuilt on every pass from the fields page, so
                    // relations selected before going back are lost.
                    FillRelationsTree();

                    this.buttonOK.Text = Consts.FinishButtonCaption;
                    this.buttonOK.DialogResult = DialogResult.OK;
                    this.importRelationsControl.Dock = DockStyle.Fill;
                    this.importRelationsControl.Visible = true;
                    this.importFieldsControl.Visible = false;
                    return;
                }
            }
            
            // Reached only from the relations page, where the button already carries DialogResult
            // OK.
            AssignSchemaRelation();
        }

        /// <summary>
        /// Toggling the option rebuilds the fields page and discards its selection.
        /// </summary>
        private void importFieldsControl_CustomOptionCheckedChanged(object sender, System.EventArgs e)
        {
            FillFieldsTree();
        }

        /// <summary>
        /// Back goes from fields to welcome, and from relations to fields or welcome depending on
        /// whether fields were chosen. It resets DialogResult to None so that Next no longer closes
        /// the dialog, and it restores the Next caption.
        /// </summary>
        private void buttonBack_Click(object sender, System.EventArgs e)
        {
            if (this.importFieldsControl.Visible)
            {
                this.importWelcomeScreenCtrl1.Dock = DockStyle.Fill;
                this.importWelcomeScreenCtrl1.Visible = true;
                this.importFieldsControl.Visible = false;
                this.buttonBack.Enabled = false;
                this.buttonOK.DialogResult = DialogResult.None;
                this.buttonOK.Focus();
                this.buttonOK.Text = Consts.NextButtonCaption;
                return;
            }
            if (this.importRelationsControl.Visible)
            {
                // The fields page is shown again as it was, keeping its selection.
                if (this.importWelcomeScreenCtrl1.checkBoxFields.Checked)
                {
                    this.importFieldsControl.Dock = DockStyle.Fill;
                    this.importFieldsControl.Visible = true;
                }
                else
                {
                    this.importWelcomeScreenCtrl1.Dock = DockStyle.Fill;
                    this.importWelcomeScreenCtrl1.Visible = true;
                    this.buttonBack.Enabled = false;
                }
                this.importRelationsControl.Visible = false;
                this.buttonOK.DialogResult = DialogResult.None;
                this.buttonOK.Focus();
                this.buttonOK.Text = Consts.NextButtonCaption;
            }
        }

        #endregion Public event handlers
    }
	#region Help classes
    /// <summary>
    /// Control to import schema, that combines two TreeView controls
    /// </summary>
    public class ImportNewObjectsCtrl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Supplies the two trees: the left one holds available objects and the right one holds
        /// selected objects.
        /// </summary>
        private C1.Data.Designer.Common.DoubleTreeViewCtrl doubleTreeViewCtrl;
        private System.Windows.Forms.Label labelBottom;
        /// <summary>
        /// Public so the form can set Visible and read Checked directly.
        /// </summary>
        public CheckBox checkCustomOption;

        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Delegate behind CustomOptionCheckedChanged, filled through the event's explicit add and
        /// remove accessors.
        /// </summary>
        private EventHandler customOptionEvent;

        /// <summary>
        /// Constructor
        /// </summary>
        public ImportNewObjectsCtrl()
        {
            InitializeComponent();
            C1.Util.Localization.Localizer.Localize(this, components);
        }

        protected override void Dispose( bool disposing )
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

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.doubleTreeViewCtrl = new C1.Data.Designer.Common.DoubleTreeViewCtrl();
            this.labelBottom = new System.Windows.Forms.Label();
            this.checkCustomOption = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // doubleTreeViewCtrl
            // 
            this.doubleTreeViewCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.doubleTreeViewCtrl.Location = new System.Drawing.Point(8, 8);
            this.doubleTreeViewCtrl.Name = "doubleTreeViewCtrl1";
            this.doubleTreeViewCtrl.Size = new System.Drawing.Size(488, 236);
            this.doubleTreeViewCtrl.TabIndex = 1;
            // 
            // labelBottom
            // 
            this.labelBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.labelBottom.Location = new System.Drawing.Point(16, 276);
            this.labelBottom.Name = "labelBottom";
            this.labelBottom.Size = new System.Drawing.Size(472, 26);
            this.labelBottom.TabIndex = 3;
            this.labelBottom.Text = "Press Finish to insert selected objects into schema. Press Cancel to exit.";
            // 
            // checkCustomOption
            // 
            this.checkCustomOption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkCustomOption.Location = new System.Drawing.Point(16, 244);
            this.checkCustomOption.Name = "checkCustomOption";
            this.checkCustomOption.Size = new System.Drawing.Size(440, 24);
            this.checkCustomOption.TabIndex = 4;
            this.checkCustomOption.Text = "Show only tables present in the schema";
            this.checkCustomOption.Visible = false;
            this.checkCustomOption.CheckedChanged += new System.EventHandler(this.CheckBoxCheckedChanged);
            // 
            // ImportNewObjectsCtrl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.checkCustomOption,
                                                                          this.labelBottom,
                                                                          this.doubleTreeViewCtrl});
            this.Name = "ImportNewObjectsCtrl";
            this.Size = new System.Drawing.Size(504, 304);
            this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code

        /// <summary>
        /// Forwards the checkbox's CheckedChanged with the checkbox as sender; nothing happens when
        /// there are no subscribers.
        /// </summary>
        private void CheckBoxCheckedChanged(object sender, System.EventArgs e)
        {
            if (customOptionEvent != null)
                customOptionEvent(sender, e);
        }

        #region Internal properties

        /// <summary>
        /// The left tree, which the form fills with candidates.
        /// </summary>
        internal System.Windows.Forms.TreeView AvailableTree
        {
            get { return doubleTreeViewCtrl.LeftTreeView; }
        }

        /// <summary>
        /// The right tree, which holds what the user picked and which the form reads on Next and
        /// Finish.
        /// </summary>
        internal System.Windows.Forms.TreeView SelectedTree
        {
            get { return doubleTreeViewCtrl.RightTreeView; }
        }
        #endregion Internal properties

        #region Public properties
        /// <summary>
        /// These text properties pass straight through to the inner control's labels, so the form
        /// can set them during initialization.
        /// </summary>
        public string AvailableObjectsText
        {
            set { doubleTreeViewCtrl.LeftLabelText = value; }
            get { return doubleTreeViewCtrl.LeftLabelText; }
        }

        public string SelectedObjectsText
        {
            set { doubleTreeViewCtrl.RightLabelText = value; }
            get { return doubleTreeViewCtrl.RightLabelText; }
        }

        public string BottomText
        {
            set { this.labelBottom.Text = value; }
            get { return this.labelBottom.Text; }
        }

        public event System.EventHandler CustomOptionCheckedChanged
        {
            add { customOptionEvent += value; }
            remove { customOptionEvent -= value; }
        }
        #endregion Public properties
    }
    #endregion Help classes
}
