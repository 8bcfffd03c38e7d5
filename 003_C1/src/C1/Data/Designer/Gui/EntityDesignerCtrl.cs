/*
 * Edits one Table: a property grid shows the table's own properties and a fields collection editor
 * below it lists its TableField items, with a preview panel for data. Setting SchemaObject stores
 * the table, passes it to the preview control and rebinds both editors through RefreshObjectInfo.
 * Edits in either grid trigger follow-up work: a rename made unique through the schema controller,
 * a description refresh, or fetching the fields again for a database table. The split between the
 * two grids is kept as a fraction of the control's height across resizes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Data.SchemaObjects;
using C1.Util.Localization;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Summary description for EntityDesignerCtrl.
	/// </summary>
	public class EntityDesignerCtrl : SchemaItemDesignerBaseCtrl
	{

		#region Component Designer generated code
		private System.Windows.Forms.PropertyGrid pgdProps;
		private System.Windows.Forms.Splitter splitter1;
		internal BaseCollectionEditorCtrl fieldsEditor;
		private TablePreviewCtrl tablePreviewCtrl1;
		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.fieldsEditor = new C1.Data.Designer.BaseCollectionEditorCtrl();
			this.pgdProps = new System.Windows.Forms.PropertyGrid();
			this.tablePreviewCtrl1 = new C1.Data.Designer.Gui.TablePreviewCtrl();
			this.panelDesign.SuspendLayout();
			this.panelPreview.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelDesign
			// 
			this.panelDesign.Controls.Add(this.fieldsEditor);
			this.panelDesign.Controls.Add(this.splitter1);
			this.panelDesign.Controls.Add(this.pgdProps);
			// 
			// panelPreview
			// 
			this.panelPreview.Controls.Add(this.tablePreviewCtrl1);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 184);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(600, 3);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
			// 
			// fieldsEditor
			// 
			this.fieldsEditor.Collection = null;
			this.fieldsEditor.CollectionEditor = null;
			this.fieldsEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fieldsEditor.Location = new System.Drawing.Point(0, 187);
			this.fieldsEditor.ModelessEditing = true;
			this.fieldsEditor.Name = "fieldsEditor";
			this.fieldsEditor.Size = new System.Drawing.Size(600, 181);
			this.fieldsEditor.SplitterPosition = 0.35F;
			this.fieldsEditor.TabIndex = 0;
			// 
			// pgdProps
			// 
			this.pgdProps.CommandsVisibleIfAvailable = true;
			this.pgdProps.Dock = System.Windows.Forms.DockStyle.Top;
			this.pgdProps.LargeButtons = false;
			this.pgdProps.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.pgdProps.Name = "pgdProps";
			this.pgdProps.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
			this.pgdProps.Size = new System.Drawing.Size(600, 184);
			this.pgdProps.TabIndex = 0;
			this.pgdProps.Text = "propertyGrid1";
			this.pgdProps.ViewBackColor = System.Drawing.SystemColors.Window;
			this.pgdProps.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.pgdProps.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgdProps_PropertyValueChanged);
			// 
			// tablePreviewCtrl1
			// 
			this.tablePreviewCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tablePreviewCtrl1.Name = "tablePreviewCtrl1";
			this.tablePreviewCtrl1.Size = new System.Drawing.Size(288, 328);
			this.tablePreviewCtrl1.TabIndex = 0;
			// 
			// EntityDesignerCtrl
			// 
			this.Controls.Add(this.panelPreview);
			this.Controls.Add(this.panelDesign);
			this.Name = "EntityDesignerCtrl";
			this.Resize += new System.EventHandler(this.EntityDesignerCtrl_Resize);
			this.panelDesign.ResumeLayout(false);
			this.panelPreview.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private FieldCollectionEditor fieldsCollectionEditor;
		private Table table;
		/// <summary>
		/// Fraction of the control's height given to the property grid; it starts at half and is
		/// updated whenever the user moves the splitter.
		/// </summary>
		private double dSplitter = 0.5;

		public EntityDesignerCtrl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Localizer.Localize(this, components);

			fieldsCollectionEditor = new FieldCollectionEditor(typeof(TableField));

			this.AllowPreview = true;

			// Listens to the fields editor's inner grid so changes to a field can refresh the
			// table's grid.
			fieldsEditor.propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(edit_ChildPropertyValueChanged);
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		// SchemaItem Properties
		public override object SchemaObject
		{
			get {return base.SchemaObject;}
			set
			{
				base.SchemaObject	= value;
				if(value is Table)
				{
					table	= (Table)value;
				}
				else if(value != null)
				{
					// Only Table objects or null are accepted; any other object type throws.
					throw new Exception("Entity designer can be used to edit entities only");
				}

				tablePreviewCtrl1.SchemaObject	= value;

				RefreshObjectInfo();
			}
		}


		public override void RefreshObjectInfo(bool captionOnly)
		{
			base.RefreshObjectInfo (captionOnly);

			if(!captionOnly)
			{
				// InitDone is cleared while both editors are rebound and then set back to whatever
				// it was before.
				bool			inInit	= InitDone;
				
				InitDone	= false;

				pgdProps.SelectedObject	= this.SchemaObject;

				if(table != null)
				{
					fieldsCollectionEditor.ModelessEdit(fieldsEditor, table, "Fields", table.Fields);
				}

				InitDone	= inInit;
			}
		}

		public void RefreshEntityField(TableField f)
		{
			if(f.Table == this.table)
			{
				int	pos = this.table.Fields.IndexOf(f);
				
				// A field still in the table has its node refreshed; one no longer found (IndexOf
				// gives -1) has its node removed.
				if(pos > -1)
					fieldsCollectionEditor.RefreshTreeNode(f);
				else
					fieldsCollectionEditor.RemoveTreeNode(f);
			}
		}

		#region Event Handlers
		private void EntityDesignerCtrl_Resize(object sender, System.EventArgs e)
		{
			// Very small heights are skipped so the grid is not squeezed toward zero.
			if(this.Height < 30) return;
			// For a height of 400 with the default 0.5 the grid gets 200; after the splitter
			// leaves it at 120, dSplitter becomes 0.3, and a resize to 600 gives 180.
			this.pgdProps.Height	= (int)(dSplitter * this.Height);
		}

		private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			this.dSplitter = (double)this.pgdProps.Height / this.Height;
		}
		#endregion

		private void edit_ChildPropertyValueChanged (object sender, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// A change to a field's PrimaryKey redraws the table's property grid so it shows the
			// current values.
			if(e.ChangedItem.PropertyDescriptor.Name == "PrimaryKey")
				pgdProps.Refresh();
		}

		private void pgdProps_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs evnt)
		{
			if(evnt.ChangedItem.PropertyDescriptor.Name == "Description")
			{
				if(MainForm.Current.ObjectDescriptionPanel.InspectedObject == table)
				{
					// The same table is assigned again so the description panel redraws with the
					// new text, but only when it already shows this table.
					MainForm.Current.ObjectDescriptionPanel.InspectedObject = table;
				}
			}
			else if(evnt.ChangedItem.PropertyDescriptor.Name == "Name")
			{
				// The schema controller gets the old name so it can handle a name that clashes
				// with another table.
				MainForm.SchemaController.RenameUnique(
					table,
					table.Schema.Tables,
					evnt.OldValue);
			}
			else if(table is C1.Data.SchemaObjects.DbTable && evnt.ChangedItem.Value != null && evnt.ChangedItem.Value.ToString().Length > 0)
			{
				DbTable		dbTable = (DbTable)table;
				// The fields are retrieved again only when a connection string is present and
				// the edited property is the one that drives the current data mode.
				if(dbTable.Connection == null || dbTable.Connection.ConnectionString.Length == 0) return;

				if(evnt.ChangedItem.PropertyDescriptor.Name == "SelectCommandText" && dbTable.DataMode == DataModeEnum.SqlBased
					|| evnt.ChangedItem.PropertyDescriptor.Name == "DbTableName" && dbTable.DataMode == DataModeEnum.Bound)
					MainForm.SchemaController.RetrieveTableFields(dbTable, true);
			}
		}
	}
}
