/*
 * A dialog that shows, for the object assigned to SelectedObject, which schema objects of
 * MainForm.ActiveSchema it refers to (first tab) and which refer to it (second tab). The setter
 * creates group root nodes in both trees. PopulateToSelItem then fills the first tree by following
 * the item's own references, recursing into each referenced table and relation.
 * PopulateFromSelItem fills the second tree by scanning the schema's tables, relations and dataset
 * definitions for references to the item. Each added node stores in its Tag the object that the
 * shared context menu's Open command passes to MainForm.SchemaController.OpenDesigner. Group roots
 * left without children are removed at the end.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Shows the dependencies and dependents of a schema object.
	/// </summary>
	public class DependenciesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Shared by both trees, so its handlers read SourceControl to learn which tree opened it.
		/// </summary>
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemOpen;
		private System.Windows.Forms.Label labelObj;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		/// <summary>
		/// Tree of the first tab, filled by PopulateToSelItem under Tables, Relations and
		/// Connections groups.
		/// </summary>
		private System.Windows.Forms.TreeView treeView1;
		/// <summary>
		/// Tree of the second tab, filled by PopulateFromSelItem under Tables, Relations and
		/// DataSets groups.
		/// </summary>
		private System.Windows.Forms.TreeView treeView2;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Backing store of SelectedObject; only its setter assigns it, and each assignment
		/// rebuilds both trees.
		/// </summary>
		private object selectedItem = null;
		public DependenciesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent, so all controls already exist when it is called.
			C1.Util.Localization.Localizer.Localize(this, this.components);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not from the finalizer;
			// base.Dispose runs in both cases.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ( )
		{
			this.label1 = new System.Windows.Forms.Label ( );
			this.contextMenu1 = new System.Windows.Forms.ContextMenu ( );
			this.menuItemOpen = new System.Windows.Forms.MenuItem ( );
			this.button1 = new System.Windows.Forms.Button ( );
			this.labelObj = new System.Windows.Forms.Label ( );
			this.tabControl1 = new System.Windows.Forms.TabControl ( );
			this.tabPage1 = new System.Windows.Forms.TabPage ( );
			this.treeView1 = new System.Windows.Forms.TreeView ( );
			this.tabPage2 = new System.Windows.Forms.TabPage ( );
			this.treeView2 = new System.Windows.Forms.TreeView ( );
			// Layout is suspended while children and bounds are set and resumed at the end, so the
			// form lays out once.
			this.tabControl1.SuspendLayout ( );
			this.tabPage1.SuspendLayout ( );
			this.tabPage2.SuspendLayout ( );
			this.SuspendLayout ( );

			this.label1.Location = new System.Drawing.Point ( 8, 8 );
			this.label1.Name = "label1";
			this.label1.TabIndex = 0;
			this.label1.Text = "Object:";

			System.Windows.Forms.MenuItem [ ] ctl0Temp = new System.Windows.Forms.MenuItem [ 1 ] ;
			ctl0Temp [ 0 ] = this.menuItemOpen;
			this.contextMenu1.MenuItems.AddRange ( ctl0Temp );
			// Popup fires before the menu is shown, which lets OnMenuClick enable or disable Open
			// for the current selection.
			this.contextMenu1.Popup += new EventHandler ( this.OnMenuClick );
			this.menuItemOpen.Index = 0;
			this.menuItemOpen.Text = "Open";
			this.menuItemOpen.Click += new EventHandler ( this.OnOpenClick );
			// This button has DialogResult Cancel and is both AcceptButton and CancelButton below,
			// so a click, Enter and Esc all close the dialog.
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point ( 272, 304 );
			this.button1.Name = "button1";
			this.button1.TabIndex = 4;
			this.button1.Text = "Close";
			this.labelObj.Location = new System.Drawing.Point ( 8, 32 );
			this.labelObj.Name = "labelObj";
			this.labelObj.Size = new System.Drawing.Size ( 344, 23 );
			this.labelObj.TabIndex = 1;
			this.labelObj.Text = "labelObj";
			System.Windows.Forms.Control [ ] ctl1Temp = new System.Windows.Forms.Control [ 2 ] ;
			ctl1Temp [ 0 ] = this.tabPage1;
			ctl1Temp [ 1 ] = this.tabPage2;
			this.tabControl1.Controls.AddRange ( ctl1Temp );
			this.tabControl1.Location = new System.Drawing.Point ( 8, 64 );
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size ( 344, 232 );
			this.tabControl1.TabIndex = 5;
			System.Windows.Forms.Control [ ] ctl2Temp = new System.Windows.Forms.Control [ 1 ] ;
			ctl2Temp [ 0 ] = this.treeView1;

			this.tabPage1.Controls.AddRange ( ctl2Temp );
			this.tabPage1.Location = new System.Drawing.Point ( 4, 22 );
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size ( 336, 206 );
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Depends On";
			// Both trees use the same menu; see OnMenuClick and OnOpenClick for how the source
			// tree is picked.
			this.treeView1.ContextMenu = this.contextMenu1;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.ImageIndex = - 1;
			this.treeView1.Name = "treeView1";
			this.treeView1.SelectedImageIndex = - 1;
			this.treeView1.Size = new System.Drawing.Size ( 336, 206 );
			this.treeView1.TabIndex = 4;
			System.Windows.Forms.Control [ ] ctl3Temp = new System.Windows.Forms.Control [ 1 ] ;
			ctl3Temp [ 0 ] = this.treeView2;

			this.tabPage2.Controls.AddRange ( ctl3Temp );
			this.tabPage2.Location = new System.Drawing.Point ( 4, 22 );
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size ( 336, 206 );
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Dependents";
			this.treeView2.ContextMenu = this.contextMenu1;
			this.treeView2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView2.ImageIndex = - 1;
			this.treeView2.Name = "treeView2";
			this.treeView2.SelectedImageIndex = - 1;
			this.treeView2.Size = new System.Drawing.Size ( 336, 206 );
			this.treeView2.TabIndex = 0;
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size ( 5, 13 );
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size ( 360, 333 );

			System.Windows.Forms.Control [ ] ctl4Temp = new System.Windows.Forms.Control [ 4 ] ;
			ctl4Temp [ 0 ] = this.tabControl1;
			ctl4Temp [ 1 ] = this.labelObj;
			ctl4Temp [ 2 ] = this.button1;
			ctl4Temp [ 3 ] = this.label1;
			this.Controls.AddRange ( ctl4Temp );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DependenciesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Schema Object Dependencies";
			this.Load += new EventHandler ( this.OnLoad );
			this.tabControl1.ResumeLayout ( false );
			this.tabPage1.ResumeLayout ( false );
			this.tabPage2.ResumeLayout ( false );
			this.ResumeLayout ( false );

		}
		#endregion

		#region Event handlers
		private void OnLoad ( object sender, System.EventArgs e )
		{
		}
		private void OnMenuClick ( object sender, System.EventArgs e )
		{
			if ( this.contextMenu1.SourceControl == this.treeView1 )
			{
				// Open is enabled only when the selected node has a parent, which excludes the
				// group roots created by SelectedObject since they carry no Tag. The check uses
				// the tree's current selection, not the node under the pointer. Any source other
				// than treeView1 is treated as treeView2.
				this.menuItemOpen.Enabled = ( this.treeView1.SelectedNode != null && this.treeView1.SelectedNode.Parent != null );
			}
			else
			{
				this.menuItemOpen.Enabled = ( this.treeView2.SelectedNode != null && this.treeView2.SelectedNode.Parent != null );
			}
		}
		private void OnOpenClick ( object sender, System.EventArgs e )
		{
			// Any source other than treeView2 falls back to treeView1. Group roots are not
			// filtered out here; they are excluded only because OnMenuClick disables the item for
			// them.
			TreeView sourceTree = ( this.contextMenu1.SourceControl == this.treeView2 ) ? this.treeView2 : this.treeView1;
			TreeNode selectedNode = sourceTree.SelectedNode;
			if ( selectedNode == null )
				return;
			// Passes whatever object the Add methods stored in Tag. For example, a table field's
			// node carries its owning table, and a view's node carries its containing diagram.
			MainForm.SchemaController.OpenDesigner( selectedNode.Tag );
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Adds node with Connection to the tree
		/// </summary>
		private TreeNode AddConnection ( Connection connection, TreeNode parent )
		{
			// A null connection, as when a DbTable has none, adds nothing and returns null; the
			// only caller ignores the result.
			if ( connection == null )
				return null;
			TreeNode tn = parent.Nodes.Add ( connection.Name + " (" + connection.GetType ( ).Name + ")" );
			tn.Tag = connection;
			tn.ImageIndex = Consts.ErrorCode21;
			tn.SelectedImageIndex = Consts.ErrorCode21;
			return tn;
		}
		/// <summary>
		/// Adds field to the tree.
		/// </summary>
		private TreeNode AddField ( Field field, TreeNode parent )
		{
			TreeNode tn = parent.Nodes.Add ( field.Name + " (" + field.GetType ( ).Name + ")" );
			// The image depends on the field's runtime type; a field of neither type keeps the
			// tree's default image.
			if ( field is TableField )
			{
				tn.ImageIndex = Consts.ErrorCode4;
				tn.SelectedImageIndex = Consts.ErrorCode4;
			}
			else if ( field is TableViewField )
			{
				tn.ImageIndex = Consts.ErrorCode32;
				tn.SelectedImageIndex = Consts.ErrorCode32;
			}
			// A table field's node is tagged with its owning table, so Open acts on that table
			// rather than on the field. Every other field is tagged with itself.
			if ( field is TableField )
			{
				TableField tf = ( TableField ) field;
				tn.Tag = tf.Table;
			}
			else
			{
				tn.Tag = field;
			}
			return tn;
		}
		/// <summary>
		/// Adds table to the tree.
		/// </summary>
		private TreeNode AddTable ( Table table, TreeNode parent )
		{
			// The text is the name plus the runtime type name, e.g. "Orders (DbTable)". Composite
			// tables get a different image from all other tables.
			TreeNode tn = parent.Nodes.Add ( table.Name + " (" + table.GetType ( ).Name + ")" );
			if ( table is CompositeTable )
			{
				tn.ImageIndex = Consts.ErrorCode2;
				tn.SelectedImageIndex = Consts.ErrorCode2;
			}
			else
			{
				tn.ImageIndex = Consts.ErrorCode5;
				tn.SelectedImageIndex = Consts.ErrorCode5;
			}
			tn.Tag = table;
			return tn;
		}
		/// <summary>
		/// Adds table view to the tree.
		/// </summary>
		private TreeNode AddView ( TableView view, TreeNode parent )
		{
			TreeNode tn = parent.Nodes.Add ( view.Name + " (" + view.GetType ( ).Name + ")" );
			tn.ImageIndex = Consts.ErrorCode24;
			tn.SelectedImageIndex = Consts.ErrorCode24;
			// The tag points at the view's container, so Open acts on that container. For a
			// dataset diagram this is the DataSetDef itself. For a composite-table definition it
			// is the CompositeTable it defines. In any other case it is the view.
			if ( view.Diagram is DataSetDef )
			{
				tn.Tag = view.Diagram;
			}
			else if ( view.Diagram is CompositeTableDef )
			{
				CompositeTableDef compTable = ( CompositeTableDef ) view.Diagram;
				tn.Tag = compTable.CompositeTable;
			}
			else
			{
				tn.Tag = view;
			}
			return tn;
		}
		/// <summary>
		/// Adds DataSetDef to the tree.
		/// </summary>
		private TreeNode AddDataSetDef ( DataSetDef dataSetDef, TreeNode parent )
		{
			TreeNode tn = parent.Nodes.Add ( dataSetDef.Name + " (" + dataSetDef.GetType ( ).Name + ")" );
			tn.ImageIndex = Consts.ErrorCode10;
			tn.SelectedImageIndex = Consts.ErrorCode10;
			tn.Tag = dataSetDef;
			return tn;
		}
		/// <summary>
		/// Adds relation to the tree.
		/// </summary>
		private TreeNode AddRelation ( object relation, TreeNode parent )
		{
			TreeNode tn = null;

			// Accepts either a Relation or a ViewRelation, both of which expose Name. The tag is
			// the object exactly as passed, and both kinds share one image.
			if ( relation is Relation )
			{
				Relation rel = relation as Relation;
				tn = parent.Nodes.Add ( rel.Name + " (" + relation.GetType ( ).Name + ")" );
			}
			else
			{
				tn = parent.Nodes.Add ( ( relation as ViewRelation ).Name + " (" + relation.GetType ( ).Name + ")" );
			}
			tn.Tag = relation;
			tn.ImageIndex = Consts.ErrorCode12;
			tn.SelectedImageIndex = Consts.ErrorCode12;
			return tn;
		}
		/// <summary>
		/// Populates from tree. Nodes with owner items are added to addTo node.
		/// </summary>
		private void PopulateFromSelItem ( TreeNode addTo, TreeNode addTo1, TreeNode addTo2, object selItem )
		{
			// selItem is table
			if ( selItem is DbTable )
			{
				// The branches are chosen by selItem's runtime type, and only one of them runs;
				// any other type adds nothing. addTo, addTo1 and addTo2 are the tables, relations
				// and dataset-definition groups of the second tree. Every match uses reference
				// identity, since selItem is typed object. For a DbTable, this loop lists each
				// composite table that has a view over it, with those views beneath.
				for ( int i = 0; i < MainForm.ActiveSchema.Tables.Count; i++ )
				{
					Table tbl = MainForm.ActiveSchema.Tables [ i ];
					if ( tbl is CompositeTable )
					{
						CompositeTable compTable = ( CompositeTable ) tbl;
						TreeNode tnCompTable = null;
						for ( int j = 0; j < compTable.CompositeTableDef.TableViews.Count; j++ )
						{
							TableView tv = compTable.CompositeTableDef.TableViews [ j ];
							if ( tv.Table == selItem )
							{
								// Parent nodes are created lazily on the first match, so a
								// container appears once and only if it has matching children. For
								// example, a composite table with two views over selItem yields
								// one table node with two view nodes under it.
								if ( tnCompTable == null )
								{
									tnCompTable = AddTable ( compTable, addTo );
								}
								AddView ( tv, tnCompTable );
							}
						}
					}
				}
				// Simple relations match on their parent or child table. Composite relations match
				// on the table behind their parent or child view, and either view may be null.
				for ( int i = 0; i < MainForm.ActiveSchema.Relations.Count; i++ )
				{
					Relation rel = MainForm.ActiveSchema.Relations [ i ];
					if ( rel is SimpleRelation )
					{
						SimpleRelation simpleRel = ( SimpleRelation ) rel;
						if ( simpleRel.Parent == selItem || simpleRel.Child == selItem )
						{
							AddRelation ( simpleRel, addTo1 );
						}
					}
					else if ( rel is CompositeRelation )
					{
						CompositeRelation compRel = ( CompositeRelation ) rel;
						if ( ( compRel.ParentTableView != null && compRel.ParentTableView.Table == selItem ) ||
							( compRel.ChildTableView != null && compRel.ChildTableView.Table == selItem ) )
						{
							AddRelation ( compRel, addTo1 );
						}
					}
				}
				// Each dataset definition with views over the table appears once, with those views
				// listed beneath it.
				for ( int i = 0; i < MainForm.ActiveSchema.DataSetDefs.Count; i++ )
				{
					DataSetDef dataSetDef = MainForm.ActiveSchema.DataSetDefs [ i ];
					TreeNode tnDataSetDef = null;
					for ( int j = 0; j < dataSetDef.TableViews.Count; j++ )
					{
						TableView tv = dataSetDef.TableViews [ j ];
						if ( tv.Table == selItem )
						{
							if ( tnDataSetDef == null )
							{
								tnDataSetDef = AddDataSetDef ( dataSetDef, addTo2 );
							}
							AddView ( tv, tnDataSetDef );
						}
					}
				}
			}
				// selItem is composite table
			else if ( selItem is CompositeTable )
			{
				// A composite table is found only through composite relations that have it as
				// parent or child, and through dataset views over it.
				for ( int i = 0; i < MainForm.ActiveSchema.Relations.Count; i++ )
				{
					Relation rel = MainForm.ActiveSchema.Relations [ i ];
					if ( rel is CompositeRelation )
					{
						CompositeRelation compRel = ( CompositeRelation ) rel;
						if ( compRel.Parent == selItem || compRel.Child == selItem )
						{
							AddRelation ( compRel, addTo1 );
						}
					}
				}
				for ( int i = 0; i < MainForm.ActiveSchema.DataSetDefs.Count; i++ )
				{
					DataSetDef dataSetDef = MainForm.ActiveSchema.DataSetDefs [ i ];
					TreeNode tnDataSetDef = null;
					for ( int j = 0; j < dataSetDef.TableViews.Count; j++ )
					{
						TableView tv = dataSetDef.TableViews [ j ];
						if ( tv.Table == selItem )
						{
							if ( tnDataSetDef == null )
							{
								tnDataSetDef = AddDataSetDef ( dataSetDef, addTo2 );
							}
							AddView ( tv, tnDataSetDef );
						}
					}
				}
			}
				// selItem is relation
			else if ( selItem is SimpleRelation )
			{
				// A simple relation is listed under each composite relation that wraps it. It is
				// also listed beneath each composite table or dataset definition whose view
				// relations use it.
				for ( int i = 0; i < MainForm.ActiveSchema.Relations.Count; i++ )
				{
					CompositeRelation compRel = MainForm.ActiveSchema.Relations [ i ] as CompositeRelation;
					if ( compRel != null )
					{
						if ( compRel.SimpleRelation == selItem )
						{
							AddRelation ( compRel, addTo1 );
						}
					}
				}
				for ( int i = 0; i < MainForm.ActiveSchema.Tables.Count; i++ )
				{
					CompositeTable compTable = MainForm.ActiveSchema.Tables [ i ] as CompositeTable;
					if ( compTable != null )
					{
						TreeNode tnCompTable = null;
						for ( int j = 0; j < compTable.CompositeTableDef.ViewRelations.Count; j++ )
						{
							if ( compTable.CompositeTableDef.ViewRelations [ j ].Relation == selItem )
							{
								if ( tnCompTable == null )
								{
									tnCompTable = AddTable ( compTable, addTo );
								}
								AddRelation ( compTable.CompositeTableDef.ViewRelations [ j ], tnCompTable );
							}
						}
					}
				}
				for ( int i = 0; i < MainForm.ActiveSchema.DataSetDefs.Count; i++ )
				{
					DataSetDef dataSetDef = MainForm.ActiveSchema.DataSetDefs [ i ];
					if ( dataSetDef != null )
					{
						TreeNode tnDataSetDef = null;
						for ( int j = 0; j < dataSetDef.ViewRelations.Count; j++ )
						{
							if ( dataSetDef.ViewRelations [ j ].Relation == selItem )
							{
								if ( tnDataSetDef == null )
								{
									tnDataSetDef = AddDataSetDef ( dataSetDef, addTo2 );
								}
								AddRelation ( dataSetDef.ViewRelations [ j ], tnDataSetDef );
							}
						}
					}
				}
			}
				// selItem is relation
			else if ( selItem is CompositeRelation )
			{
				// A composite relation is found only through the view relations of dataset
				// definitions.
				for ( int i = 0; i < MainForm.ActiveSchema.DataSetDefs.Count; i++ )
				{
					DataSetDef dataSetDef = MainForm.ActiveSchema.DataSetDefs [ i ];
					if ( dataSetDef != null )
					{
						TreeNode tnDataSetDef = null;
						for ( int j = 0; j < dataSetDef.ViewRelations.Count; j++ )
						{
							if ( dataSetDef.ViewRelations [ j ].Relation == selItem )
							{
								if ( tnDataSetDef == null )
								{
									tnDataSetDef = AddDataSetDef ( dataSetDef, addTo2 );
								}
								AddRelation ( dataSetDef.ViewRelations [ j ], tnDataSetDef );
							}
						}

					}
				}
			}
				// selItem is field
			else if ( selItem is TableField )
			{
				// A table field is found in three ways. First, dataset views over its table whose
				// view fields map to it, nested as dataset, then view, then field. Second,
				// composite-table fields that map to it through a view field. Third,
				// simple-relation joins that use it.
				Table tbl = ( ( TableField ) selItem ).Table;
				// dataSetDefs
				for ( int i = 0; i < MainForm.ActiveSchema.DataSetDefs.Count; i++ )
				{
					DataSetDef dataSetDef = MainForm.ActiveSchema.DataSetDefs [ i ];
					TreeNode tnDataSetDef = null;
					// views
					for ( int j = 0; j < dataSetDef.TableViews.Count; j++ )
					{
						TableView tableView = dataSetDef.TableViews [ j ];
						TreeNode tnTableView = null;
						if ( tableView.Table == tbl )
						{
							for ( int k = 0; k < tableView.Fields.Count; k++ )
							{
								if ( tableView.Fields [ k ].TableField == selItem )
								{
									// creating nodes only if they are really needed
									if ( tnDataSetDef == null )
									{
										tnDataSetDef = AddDataSetDef ( dataSetDef, addTo2 );
									}
									// view node
									if ( tnTableView == null )
									{
										tnTableView = AddView ( tableView, tnDataSetDef );
									}
									// field node
									AddField ( tableView.Fields [ k ], tnTableView );
								}
							}
						}
					}
				}
				// compositeTables
				for ( int i = 0; i < MainForm.ActiveSchema.Tables.Count; i++ )
				{
					CompositeTable tbl1 = MainForm.ActiveSchema.Tables [ i ] as CompositeTable;
					if ( tbl1 != null )
					{
						TreeNode tnCompTable = null;
						for ( int j = 0; j < tbl1.Fields.Count; j++ )
						{
							// Every field of a composite table is cast to CompositeTableField; a
							// field of any other type would throw InvalidCastException here.
							CompositeTableField tf = ( CompositeTableField ) tbl1.Fields [ j ];
							if ( ( tf.TableViewField != null ) && ( tf.TableViewField.TableField == selItem ) )
							{
								if ( tnCompTable == null )
								{
									tnCompTable = AddTable ( tbl1, addTo );
								}
								AddField ( tf, tnCompTable );
							}
						}
					}
				}
				// relations
				for ( int i = 0; i < MainForm.ActiveSchema.Relations.Count; i++ )
				{
					SimpleRelation rel = MainForm.ActiveSchema.Relations [ i ] as SimpleRelation;
					if ( rel != null )
					{
						for ( int j = 0; j < rel.Joins.Count; j++ )
						{
							if ( ( rel.Joins [ j ].ParentField == selItem ) || ( rel.Joins [ j ].ChildField == selItem ) )
							{
								AddRelation ( rel, addTo1 );
								// The break keeps a relation from being added twice when several
								// of its joins use the field.
								break;
							}
						}
					}
				}
			}
				// selItem is connection
			else if ( selItem is Connection )
			{
				// A connection's dependents are the DbTables that use it; each is added directly
				// under the tables group, with no children.
				for ( int i = 0; i < MainForm.ActiveSchema.Tables.Count; i++ )
				{
					DbTable dbTable = MainForm.ActiveSchema.Tables [ i ] as DbTable;
					if ( dbTable != null && dbTable.Connection == selItem )
					{
						AddTable ( dbTable, addTo );
					}
				}
			}
		}
		/// <summary>
		/// Populates dependencies or dependents node with selected item.
		/// </summary>
		private void PopulateToSelItem ( TreeNode pDep, TreeNode pDep1, TreeNode pDep2, object selItem )
		{
			// selItem is table
			if ( selItem is DbTable )
			{
				// pDep, pDep1 and pDep2 are the tables, relations and connections groups of the
				// first tree. A DbTable's only dependency is its connection, which is added under
				// pDep2.
				AddConnection ( ( selItem as DbTable ).Connection, pDep2 );
			}
				// selItem is compositetable
			else if ( selItem is CompositeTable )
			{
				CompositeTable compTable = ( CompositeTable ) selItem;
				for ( int i = 0; i < compTable.CompositeTableDef.TableViews.Count; i++ )
				{
					TableView tv = compTable.CompositeTableDef.TableViews [ i ];
					if ( tv.Table != null )
					{
						TreeNode tn = AddTable ( tv.Table, pDep );
						// The recursive call passes the new node as all three parents, so a
						// table's own dependencies nest under it. For example, a composite table
						// over DbTable Orders shows Orders with Orders' connection beneath.
						PopulateToSelItem ( tn, tn, tn, tv.Table );
					}
				}
				for ( int i = 0; i < compTable.CompositeTableDef.ViewRelations.Count; i++ )
				{
					ViewRelation viewRel = compTable.CompositeTableDef.ViewRelations [ i ];
					if ( viewRel.Relation != null )
					{
						TreeNode tn = AddRelation ( viewRel.Relation, pDep1 );
						PopulateToSelItem ( tn, tn, tn, viewRel.Relation );
					}
				}
			}
				// selItem is relationship
			else if ( selItem is Relation )
			{
				// Covers simple and composite relations alike: the parent and child tables are
				// each expanded recursively. A composite relation also shows the simple relation
				// it wraps.
				Relation rel = selItem as Relation;
				if ( rel.Parent != null )
				{
					TreeNode tn = AddTable ( rel.Parent, pDep );
					PopulateToSelItem ( tn, tn, tn, rel.Parent );
				}
				if ( rel.Child != null )
				{
					TreeNode tn = AddTable ( rel.Child, pDep );
					PopulateToSelItem ( tn, tn, tn, rel.Child );
				}
				if ( rel is CompositeRelation )
				{
					CompositeRelation compRel = rel as CompositeRelation;
					if ( compRel.SimpleRelation != null )
					{
						TreeNode tn = AddRelation ( compRel.SimpleRelation, pDep1 );
						PopulateToSelItem ( tn, tn, tn, compRel.SimpleRelation );
					}
				}
			}
				// selItem is dataSet
			else if ( selItem is DataSetDef )
			{
				DataSetDef dataSetDef = selItem as DataSetDef;
				for ( int i = 0; i < dataSetDef.TableViews.Count; i++ )
				{
					TableView tableView = dataSetDef.TableViews [ i ];
					if ( tableView.Table != null )
					{
						TreeNode tn = AddTable ( tableView.Table, pDep );
						PopulateToSelItem ( tn, tn, tn, tableView.Table );
					}
				}
				for ( int i = 0; i < dataSetDef.ViewRelations.Count; i++ )
				{
					ViewRelation viewRel = dataSetDef.ViewRelations [ i ];
					if ( viewRel.Relation != null )
					{
						TreeNode tn = AddRelation ( viewRel.Relation, pDep1 );
						PopulateToSelItem ( tn, tn, tn, viewRel.Relation );
					}
				}
			}
				// selItem is field
			else if ( selItem is TableViewField )
			{
				// A view field is shown as a chain of nodes: first the underlying field's table,
				// then that field. For a composite-table field, the field it maps to is added
				// beneath. A table field of any other type adds its table node but no field node.
				TableViewField viewField = selItem as TableViewField;
				if ( viewField.TableField != null )
				{
					TableField tableField = viewField.TableField;
					TreeNode tnTable = AddTable ( tableField.Table, pDep );
					if ( tableField is CompositeTableField )
					{
						CompositeTableField compTF = ( CompositeTableField ) tableField;
						TreeNode tnField = AddField ( compTF, tnTable );
						if ( compTF.TableViewField != null && compTF.TableViewField.TableField != null )
						{
							AddField ( compTF.TableViewField.TableField, tnField );
						}
					}
					else if ( tableField is DbTableField )
					{
						AddField ( tableField, tnTable );
					}
				}
			}
			else if ( selItem is CompositeTableField )
			{
				CompositeTableField compTable = selItem as CompositeTableField;
				// Adds the table and field that its view field maps to, or nothing if either link
				// is null.
				if ( compTable.TableViewField != null && compTable.TableViewField.TableField != null )
				{
					TreeNode tnTable = AddTable ( compTable.TableViewField.TableField.Table, pDep );
					AddField ( compTable.TableViewField.TableField, tnTable );
				}
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets item about which the form is displaying dependencies and dependents info.
		/// </summary>
		internal object SelectedObject
		{
			get
			{
				return selectedItem;
			}
			set
			{
				// The value must not be null, since ToString and GetType are called on it below.
				selectedItem = value;
				labelObj.Text = "";
				treeView1.Nodes.Clear ( );
				treeView2.Nodes.Clear ( );
				// The image list is assigned on every set, before any node images are used.
				treeView1.ImageList = MainForm.Current.MainImages;
				treeView2.ImageList = MainForm.Current.MainImages;
				// Group roots are created first so the Populate methods have parents to add under.
				TreeNode tnDeps1Tables = treeView1.Nodes.Add ( Consts.TablesCaption );
				tnDeps1Tables.ImageIndex = Consts.ErrorCode6;
				tnDeps1Tables.SelectedImageIndex = Consts.ErrorCode6;
				TreeNode tnDeps1Relations = treeView1.Nodes.Add ( Consts.RelationsCaption );
				tnDeps1Relations.ImageIndex = Consts.ErrorCode12;
				tnDeps1Relations.SelectedImageIndex = Consts.ErrorCode12;
				TreeNode tnDeps1Conections = treeView1.Nodes.Add ( Consts.ConnectionsCaption );
				tnDeps1Conections.ImageIndex = Consts.ErrorCode21;
				tnDeps1Conections.SelectedImageIndex = Consts.ErrorCode21;
				TreeNode tnDeps2Tables = treeView2.Nodes.Add ( Consts.TablesCaption );
				tnDeps2Tables.ImageIndex = Consts.ErrorCode6;
				tnDeps2Tables.SelectedImageIndex = Consts.ErrorCode6;
				TreeNode tnDeps2Relations = treeView2.Nodes.Add ( Consts.RelationsCaption );
				tnDeps2Relations.ImageIndex = Consts.ErrorCode12;
				tnDeps2Relations.SelectedImageIndex = Consts.ErrorCode12;
				TreeNode tnDeps2DataSetDefs = treeView2.Nodes.Add ( Consts.DataSetsCaption );
				tnDeps2DataSetDefs.ImageIndex = Consts.ErrorCode10;
				tnDeps2DataSetDefs.SelectedImageIndex = Consts.ErrorCode10;

				labelObj.Text = selectedItem.ToString ( ) + " (" + selectedItem.GetType().Name + ")";
				// Nodes that refer to the item go to treeView2, and the item's own references go
				// to treeView1.
				PopulateFromSelItem ( tnDeps2Tables, tnDeps2Relations, tnDeps2DataSetDefs, selectedItem );
				PopulateToSelItem ( tnDeps1Tables, tnDeps1Relations, tnDeps1Conections, selectedItem );
				// removing empty nodes
				int index = 0;
				// Empty groups are removed, and index advances only when a node is kept, because
				// Remove shifts later nodes down. For example, with roots Tables(0), Relations(2),
				// Connections(0): Tables is removed, Relations moves to 0 and is expanded, index
				// becomes 1, Connections is removed, and the loop ends with one root. Only
				// top-level nodes are expanded.
				while ( index < treeView1.Nodes.Count )
				{
					if ( treeView1.Nodes [ index ].Nodes.Count == 0 )
					{
						treeView1.Nodes [ index ].Remove ( );
					}
					else
					{
						// expand all
						treeView1.Nodes [ index ].Expand ( );
						index++;
					}
				}
				index = 0;
				while ( index < treeView2.Nodes.Count )
				{
					if ( treeView2.Nodes [ index ].Nodes.Count == 0 )
					{
						treeView2.Nodes [ index ].Remove ( );
					}
					else
					{
						// expand all
						treeView2.Nodes [ index ].Expand ( );
						index++;
					}
				}
				// When the item refers to nothing, the second tab is selected instead.
				if ( treeView1.Nodes.Count == 0 )
				{
					this.tabControl1.SelectedIndex = 1;
				}
			}
		}
		#endregion
	}
}
