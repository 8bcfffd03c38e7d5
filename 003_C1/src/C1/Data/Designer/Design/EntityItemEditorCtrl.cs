/*
 * Shows a drop-down list of schema items in a property-grid editor and records which one the user
 * picks. The caller sets Service and the context properties (SelectedEntity, SimpleEntity,
 * ParentTable/ChildTable or the diagram views, SchemaInfo), then sets ItemType, whose setter
 * clears the list and refills it from that context and from the main form's schema. Setting
 * SelectedObject afterwards highlights the matching items. A click, a double-click or Enter copies
 * the single selected item's Tag into SelectedObject and closes the drop-down through the editor
 * service. The ItemType setter also reads SelectedObject, so a marker item chosen earlier changes
 * which list is built the next time.
 */
namespace C1.Data.Designer.Design
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;
	using System.Drawing.Design;
	using System.Windows.Forms.Design;

	using App.Data;
	using C1.Data.SchemaObjects;
	using C1.Data.Designer;
	using C1.Data.Designer.Gui;
	using C1.Data.Design;

	public class EntityItemEditorCtrl : UserControl
	{
		private System.Windows.Forms.ListView listEntities;
		private IWindowsFormsEditorService m_editorService;
		/// <summary>
		/// Chooses which branch of the ItemType setter fills the list. The same constant is reused
		/// as the image index of the items it adds.
		/// </summary>
		private int m_itemType;
		/// <summary>
		/// Holds the Tag of the chosen item. This is a schema object, a name string, null for a
		/// "none" item, or a DesignMarkerEnum marker from a hint item.
		/// </summary>
		private object m_selectedObject;
		private Schema m_schemaInfo;
		/// <summary>
		/// Read only by the table-view branch, where it limits the listed views to those built on
		/// this table.
		/// </summary>
		private Table m_simpleEntity;
		private System.ComponentModel.Container components = null;

		public EntityItemEditorCtrl()
		{
			InitializeComponent();

			// The image indices assigned in the ItemType setter index into this shared image list.
			listEntities.SmallImageList = MainForm.Current.MainImages;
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listEntities = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// listEntities
			// 
			this.listEntities.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listEntities.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listEntities.HideSelection = false;
			this.listEntities.Name = "listEntities";
			this.listEntities.Size = new System.Drawing.Size(150, 150);
			this.listEntities.TabIndex = 0;
			this.listEntities.View = System.Windows.Forms.View.List;
			this.listEntities.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listEntities_KeyDown);
			this.listEntities.Click += new System.EventHandler(this.listEntities_Click);
			this.listEntities.DoubleClick += new System.EventHandler(this.listEntities_DoubleClick);
			// 
			// EntityItemEditorCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.listEntities});
			this.Name = "EntityItemEditorCtrl";
			this.ResumeLayout(false);

		}
		#endregion

		private void CloseItemSelection()
		{
			// Without a service there is nothing to close, but the selection recorded by the
			// caller is kept.
			if(m_editorService != null)
				m_editorService.CloseDropDown();
		}

		private void listEntities_DoubleClick(object sender, EventArgs e)
		{
			// The selection is taken only when exactly one item is selected. Otherwise the
			// previous SelectedObject stays and the drop-down still closes.
			if(listEntities.SelectedItems.Count == 1)
				m_selectedObject = listEntities.SelectedItems[0].Tag;
			CloseItemSelection();
		}

		public IWindowsFormsEditorService Service
		{
			get
			{
				return m_editorService;
			}
			set
			{
				m_editorService = value;
			}
		}

		public int ItemType
		{
			get
			{
				return m_itemType;
			}
			set
			{
				m_itemType = value;
				// Every assignment rebuilds the list from scratch, even when the same value is
				// assigned again.
				listEntities.Items.Clear();

				if(m_itemType == Consts.ErrorCode26)
				{
					DbTable dbtable = SelectedEntity as DbTable;
					// Because && binds tighter than ||, the table list is shown if the current
					// selection is the AllNames marker, or if the table's non-null connection is
					// the schema controller's active connection. Otherwise a single hint item is
					// offered.
					if(SelectedObject != null &&
						SelectedObject.Equals(DesignMarkerEnum.AllNames) ||
						(MainForm.SchemaController.ActiveConnection == dbtable.Connection && dbtable.Connection != null))
					{
						//add tables names
						for(int i = 0; i < MainForm.SchemaController.DataSetTablesTree.Nodes.Count; i++)
						{
							// Each tree node's Tag is cast to DataTable. The optional extended
							// properties override the shown text and the returned name. For
							// example, a table "T1" with PublishedName "Orders" and DbTableName
							// "dbo.Orders" is shown as "Orders" and yields "dbo.Orders".
							DataTable table = (DataTable)MainForm.SchemaController.DataSetTablesTree.Nodes[i].Tag;
							string name = table.TableName;
							string publishedName = name;
							if (table.ExtendedProperties.Contains("DbTableName"))
								name = (string)table.ExtendedProperties["DbTableName"];
							if (table.ExtendedProperties.Contains("PublishedName"))
								publishedName = (string)table.ExtendedProperties["PublishedName"];

							new SchemaImporter.ImportedTableInfo(publishedName, name);
							ListViewItem item = listEntities.Items.Add(publishedName);
							item.ImageIndex = Consts.ErrorCode26;
							item.Tag = name;
						}
					}
					else
					{
						ListViewItem item = listEntities.Items.Add(Consts.ConnectForTableNamesHint);
						// Picking the hint stores the AllNames marker as SelectedObject, so the
						// next ItemType assignment takes the table-listing path.
						item.Tag = DesignMarkerEnum.AllNames;
						item.ImageIndex = Consts.ErrorCode21;
					}
				}
				else if(m_itemType == Consts.ErrorCode12)
				{
					// Relations are matched either against ParentTable/ChildTable or against the
					// two diagram views. The views are checked second, so they win when both pairs
					// are set.
					Table parent = null, child = null;
					bool isParentChild = false;
					
					if(m_parentTable != null && m_childTable != null)
					{
						//relation by tables
						parent = m_parentTable;
						child = m_childTable;
					}
					if(ParentDiagramEntity != null && ChildDiagramEntity != null)
					{
						//relation by composite table views
						parent = ParentDiagramEntity.Table;
						child = ChildDiagramEntity.Table;
						isParentChild = true;
					}

					// If neither pair is complete, the list stays empty.
					if(parent == null || child == null)
						return;
					
					for(int i=0; i < MainForm.ActiveSchema.Relations.Count; i++)
					{
						Relation rel = MainForm.ActiveSchema.Relations[i];
						bool valid = false, reverse = false;
						if (rel.Parent != null && rel.Child != null)
						{
							// For the diagram-view pair, a relation matches exactly in either
							// direction, and a reversed match is listed with a suffix.
							if (isParentChild)
							{
								if (rel.Parent == parent && rel.Child == child)
									valid = true;
								else if (rel.Child == parent && rel.Parent == child)
								{
									valid = true;
									reverse = true;
								}
							}
							else
							{
								bool ok1 = false, ok2 = false;
								// For plain tables, a composite end matches when any of its table
								// views is built on the relation's end. Only the forward direction
								// is tried here.
								if (parent is CompositeTable)
								{
									CompositeTable tbl = parent as CompositeTable;
									for (int j = 0; j < tbl.CompositeTableDef.TableViews.Count; j++)
									{
										if (tbl.CompositeTableDef.TableViews[j].Table == rel.Parent)
										{
											ok1 = true;
											break;
										}
									}
								}
								else if (parent == rel.Parent)
									ok1 = true;

								if (child is CompositeTable)
								{
									CompositeTable tbl = child as CompositeTable;
									for (int j = 0; j < tbl.CompositeTableDef.TableViews.Count; j++)
									{
										if (tbl.CompositeTableDef.TableViews[j].Table == rel.Child)
										{
											ok2 = true;
											break;
										}
									}
								}
								else if (child == rel.Child)
									ok2 = true;

								// A relation is listed only when both ends match.
								if (ok1)
								{
									if (ok2)
										valid = true;
								}
							}
						}
						if (valid)
						{
							string title = rel.Name;
							if (reverse)
								title += Consts.InvertedSuffix;
							ListViewItem item = listEntities.Items.Add(title);
							item.ImageIndex = Consts.ErrorCode12;
							// The Tag is the relation object itself, so a picked reversed relation
							// returns the same object as a forward one.
							item.Tag = MainForm.ActiveSchema.Relations[i];
						}
					}
				}
				else if(m_itemType == Consts.ErrorCode5)
				{
					//add only db table names
					for(int i = 0; i < MainForm.ActiveSchema.Tables.Count; i++)
					{
						// Only database tables are listed; composite tables are filtered out.
						if(MainForm.ActiveSchema.Tables[i] is DbTable)
						{
							ListViewItem item = listEntities.Items.Add(MainForm.ActiveSchema.Tables[i].Name);
							item.ImageIndex = Consts.ErrorCode5;
							item.Tag = MainForm.ActiveSchema.Tables[i];
						}
					}
				}
				else if (m_itemType == Consts.ErrorCode2)
				{
					//add only composite table names
					for(int i = 0; i < MainForm.ActiveSchema.Tables.Count; i++)
					{
						if(MainForm.ActiveSchema.Tables[i] is CompositeTable)
						{
							ListViewItem item = listEntities.Items.Add(MainForm.ActiveSchema.Tables[i].Name);
							item.ImageIndex = Consts.ErrorCode2;
							item.Tag = MainForm.ActiveSchema.Tables[i];
						}
					}
				}
				else if (m_itemType == Consts.ErrorCode9)
				{
					//add all tables names
					for(int i = 0; i < MainForm.ActiveSchema.Tables.Count; i++)
					{
						ListViewItem item = listEntities.Items.Add(MainForm.ActiveSchema.Tables[i].Name);
						// Mixed list, so each item gets the image of its own table kind, reusing
						// the constants of the two branches above.
						item.ImageIndex = MainForm.ActiveSchema.Tables[i] is CompositeTable ? 
							Consts.ErrorCode2: Consts.ErrorCode5;
						item.Tag = MainForm.ActiveSchema.Tables[i];
					}
				}
				else if (m_itemType == Consts.ErrorCode4)
				{
					// Without a selected table the list is left empty.
					if (m_selectedEntity == null)
						return;
					for(int i = 0; i < m_selectedEntity.Fields.Count; i++)
					{
						ListViewItem item = listEntities.Items.Add(m_selectedEntity.Fields[i].Name);
						item.ImageIndex = Consts.ErrorCode4;
						item.Tag = m_selectedEntity.Fields[i];
					}
				}
				else if (m_itemType == Consts.ErrorCode24)
				{
					// Lists the composite table's views whose underlying table is SimpleEntity.
					// When SimpleEntity is null, only views with a null Table match.
					if (m_selectedEntity == null || !(m_selectedEntity is CompositeTable))
						return;
					// add composite table field names
					CompositeTable ct = (CompositeTable)m_selectedEntity;
					for(int i = 0; i < ct.CompositeTableDef.TableViews.Count; i++)
					{
						if (m_simpleEntity == ct.CompositeTableDef.TableViews[i].Table)
						{
							ListViewItem item = listEntities.Items.Add(ct.CompositeTableDef.TableViews[i].Name);
							item.ImageIndex = Consts.ErrorCode24;
							item.Tag = ct.CompositeTableDef.TableViews[i];
						}
					}
				}
				else if (m_itemType == Consts.ErrorCode21)
				{
					// The first item has a null Tag, so picking it sets SelectedObject to null.
					// This branch reads SchemaInfo, which must already be set.
					listEntities.Items.Add(Consts.NoneCaption);

					for (int i = 0; i < m_schemaInfo.Connections.Count; i++)
					{
						ListViewItem connItem = listEntities.Items.Add(m_schemaInfo.Connections[i].Name); 
						connItem.ImageIndex = Consts.ErrorCode21;
						connItem.Tag = m_schemaInfo.Connections[i];
					}
				}
				else if (m_itemType == Consts.ErrorCode27)
				{
					// SelectedEntity is cast to DbTable here. Its DbTableName picks the tree node
					// whose child node texts are listed.
					string tableName =  ((DbTable)m_selectedEntity).DbTableName;
					DbTable dbtable = SelectedEntity as DbTable;
					if(SelectedObject != null &&
						SelectedObject.Equals(DesignMarkerEnum.TableSP) ||
						(MainForm.SchemaController.ActiveConnection == dbtable.Connection && dbtable.Connection != null))
					{
						for(int i = 0; i < MainForm.SchemaController.DataSetTablesTree.Nodes.Count; i++)
						{
							TreeNode node = MainForm.SchemaController.DataSetTablesTree.Nodes[i];
							if (node.Text == tableName)
							{
								for (int j = 0;j < node.Nodes.Count; j++)
								{
									ListViewItem item = listEntities.Items.Add(node.Nodes[j].Text);
									item.ImageIndex = Consts.ErrorCode27;
									item.Tag = node.Nodes[j].Text;
								}
								// Only the first node whose text equals the table name is used.
								break;
							}
						}
					}
					else if (dbtable.Connection != null && dbtable.DbTableName != null && dbtable.DbTableName.Length > 0)
					{
						ListViewItem item = listEntities.Items.Add(Consts.ConnectForFieldsHint);
						item.Tag = DesignMarkerEnum.TableSP;
						item.ImageIndex = Consts.ErrorCode21;
					}
				}
				else if (m_itemType == Consts.ErrorCode32)
				{
					// The "none" entry has no image (-1) and a null Tag. ParentTable is cast to
					// CompositeTable, and the entries come from the fields of all its views.
					ListViewItem item = listEntities.Items.Add(Consts.NoneCaption);
					item.ImageIndex = -1;
					item.Tag = null;
					CompositeTable ct = (CompositeTable)m_parentTable;
					for(int i = 0; i < ct.CompositeTableDef.TableViews.Count; i++)
					{
						TableView tv = ct.CompositeTableDef.TableViews[i];
						for(int j = 0; j < tv.Fields.Count; j++)
						{
							if (C1DataSchemaManager.IsHiddenRelatedField(tv.Fields[j]))
								continue;
							
							// Entries read "view.field". For example, field "ID" of view "Orders"
							// is shown as "Orders.ID". Hidden related fields are skipped, and
							// primary-key fields get their own image.
							ListViewItem newItem = listEntities.Items.Add(tv.Name + "."+ tv.Fields[j].Name);
							if (tv.Fields[j].PrimaryKey)
								newItem.ImageIndex = Consts.ErrorCode33;
							else 
								newItem.ImageIndex = Consts.ErrorCode32;
							newItem.Tag = tv.Fields[j];
						}
					}
				}
			}		
		}

		/// <summary>
		/// These fields are context that the ItemType setter reads, so they must be set before
		/// ItemType.
		/// </summary>
		private Table m_selectedEntity = null;
		private Table m_parentTable = null;
		private Table m_childTable = null;
		private TableView m_childDiagEntity = null;
		private TableView m_parentDiagEntity = null;

		public Table SelectedEntity 
		{
			get { return m_selectedEntity;}
			set { m_selectedEntity = value;	}
		}
		
		public Table SimpleEntity
		{
			get	{ return m_simpleEntity;}
			set	{ m_simpleEntity = value;}
		}

		public TableView ChildDiagramEntity
		{
			get { return m_childDiagEntity;}
			set { m_childDiagEntity = value;}
		}

		private void listEntities_Click(object sender, EventArgs e)
		{
			if(listEntities.SelectedItems.Count == 1)
				m_selectedObject = listEntities.SelectedItems[0].Tag;
			CloseItemSelection();
		}

		private void listEntities_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Enter)
			{
				if(listEntities.SelectedItems.Count == 1)
					m_selectedObject = listEntities.SelectedItems[0].Tag;
				CloseItemSelection();
			}
		}

		public TableView ParentDiagramEntity
		{
			get { return m_parentDiagEntity;}
			set { m_parentDiagEntity = value;}
		}
			
		public object SelectedObject
		{
			get
			{
				return m_selectedObject;
			}
			set
			{
				m_selectedObject = value;
				// Marks every item whose Tag equals the value and leaves earlier selections
				// unchanged. Items with a null Tag are never matched, so assigning null selects
				// nothing.
				for(int i = 0; i < listEntities.Items.Count; i++)
				{
					if (listEntities.Items[i].Tag != null && listEntities.Items[i].Tag.Equals(value))
						listEntities.Items[i].Selected = true;
				}
			}
		}
		public Schema SchemaInfo 
		{
			get { return m_schemaInfo;}
			set { m_schemaInfo = value;}
		}
			
		public Table ParentTable
		{
			get { return m_parentTable;}
			set { m_parentTable = value;}
		}
		
		public Table ChildTable
		{
			get { return m_childTable;}
			set { m_childTable = value;}
		}
	}
}
