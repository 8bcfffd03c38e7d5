using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using C1.Data.Design;
using C1.Data.SchemaObjects;
using App.Data;
using C1.Util.Localization;

namespace C1.Data.Express.Designers
{
	/// <summary>
	/// Editor of the fields of an express table: the fields in their order, the database field
	/// each one maps (a field that maps none is a calculated field), and their other properties in
	/// a grid. The form changes the fields of the table as the user goes; the caller puts the saved
	/// schema back when the form is cancelled.
	/// </summary>
	public class FieldsEditorForm : System.Windows.Forms.Form
	{
		#region Constructor and Dispose

		public FieldsEditorForm()
		{
			InitializeComponent();

			// Localization runs after InitializeComponent so the controls it translates already
			// exist.
			Localizer.Localize(this, components);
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

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.fieldsListBox = new System.Windows.Forms.ListBox();
			this.addFieldGroupBox = new System.Windows.Forms.GroupBox();
			this.addDbFieldButton = new System.Windows.Forms.Button();
			this.addCalculatedFieldButton = new System.Windows.Forms.Button();
			this.removeButton = new System.Windows.Forms.Button();
			this.retrieveButton = new System.Windows.Forms.Button();
			this.moveUpButton = new System.Windows.Forms.Button();
			this.moveDownButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.dbTableNameComboBox = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.dbFieldNameComboBox = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.addFieldGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Fields:";
			// 
			// fieldsListBox
			// 
			this.fieldsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.fieldsListBox.IntegralHeight = false;
			this.fieldsListBox.Location = new System.Drawing.Point(8, 26);
			this.fieldsListBox.Name = "fieldsListBox";
			this.fieldsListBox.Size = new System.Drawing.Size(200, 268);
			this.fieldsListBox.TabIndex = 1;
			this.fieldsListBox.SelectedIndexChanged += new System.EventHandler(this.fieldsListBox_SelectedIndexChanged);
			// 
			// addFieldGroupBox
			// 
			this.addFieldGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.addFieldGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.addCalculatedFieldButton,
																						   this.addDbFieldButton});
			this.addFieldGroupBox.Location = new System.Drawing.Point(8, 298);
			this.addFieldGroupBox.Name = "addFieldGroupBox";
			this.addFieldGroupBox.Size = new System.Drawing.Size(200, 52);
			this.addFieldGroupBox.TabIndex = 2;
			this.addFieldGroupBox.TabStop = false;
			this.addFieldGroupBox.Text = "Add field";
			// 
			// addDbFieldButton
			// 
			this.addDbFieldButton.Location = new System.Drawing.Point(8, 20);
			this.addDbFieldButton.Name = "addDbFieldButton";
			this.addDbFieldButton.Size = new System.Drawing.Size(88, 23);
			this.addDbFieldButton.TabIndex = 0;
			this.addDbFieldButton.Text = "&DB field";
			this.toolTip1.SetToolTip(this.addDbFieldButton, "Add DB field");
			this.addDbFieldButton.Click += new System.EventHandler(this.addDbFieldButton_Click);
			// 
			// addCalculatedFieldButton
			// 
			this.addCalculatedFieldButton.Location = new System.Drawing.Point(100, 20);
			this.addCalculatedFieldButton.Name = "addCalculatedFieldButton";
			this.addCalculatedFieldButton.Size = new System.Drawing.Size(92, 23);
			this.addCalculatedFieldButton.TabIndex = 1;
			this.addCalculatedFieldButton.Text = "&Calculated field";
			this.toolTip1.SetToolTip(this.addCalculatedFieldButton, "Add calculated field");
			this.addCalculatedFieldButton.Click += new System.EventHandler(this.addCalculatedFieldButton_Click);
			// 
			// removeButton
			// 
			this.removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.removeButton.Location = new System.Drawing.Point(8, 356);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new System.Drawing.Size(96, 23);
			this.removeButton.TabIndex = 3;
			this.removeButton.Text = "Remove";
			this.toolTip1.SetToolTip(this.removeButton, "Remove selected field");
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// retrieveButton
			// 
			this.retrieveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.retrieveButton.Location = new System.Drawing.Point(112, 356);
			this.retrieveButton.Name = "retrieveButton";
			this.retrieveButton.Size = new System.Drawing.Size(96, 23);
			this.retrieveButton.TabIndex = 4;
			this.retrieveButton.Text = "Retrieve fields";
			this.retrieveButton.Click += new System.EventHandler(this.retrieveButton_Click);
			// 
			// moveUpButton
			// 
			this.moveUpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.moveUpButton.Location = new System.Drawing.Point(8, 384);
			this.moveUpButton.Name = "moveUpButton";
			this.moveUpButton.Size = new System.Drawing.Size(96, 23);
			this.moveUpButton.TabIndex = 5;
			this.moveUpButton.Text = "Move up";
			this.moveUpButton.Click += new System.EventHandler(this.moveUpButton_Click);
			// 
			// moveDownButton
			// 
			this.moveDownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.moveDownButton.Location = new System.Drawing.Point(112, 384);
			this.moveDownButton.Name = "moveDownButton";
			this.moveDownButton.Size = new System.Drawing.Size(96, 23);
			this.moveDownButton.TabIndex = 6;
			this.moveDownButton.Text = "Move down";
			this.moveDownButton.Click += new System.EventHandler(this.moveDownButton_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(220, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 7;
			this.label2.Text = "DB table name:";
			// 
			// dbTableNameComboBox
			// 
			this.dbTableNameComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dbTableNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.dbTableNameComboBox.Location = new System.Drawing.Point(320, 8);
			this.dbTableNameComboBox.Name = "dbTableNameComboBox";
			this.dbTableNameComboBox.Size = new System.Drawing.Size(232, 21);
			this.dbTableNameComboBox.TabIndex = 8;
			this.dbTableNameComboBox.SelectedIndexChanged += new System.EventHandler(this.dbTableNameComboBox_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(220, 36);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 9;
			this.label3.Text = "DB field name:";
			// 
			// dbFieldNameComboBox
			// 
			this.dbFieldNameComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dbFieldNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.dbFieldNameComboBox.Location = new System.Drawing.Point(320, 34);
			this.dbFieldNameComboBox.Name = "dbFieldNameComboBox";
			this.dbFieldNameComboBox.Size = new System.Drawing.Size(232, 21);
			this.dbFieldNameComboBox.TabIndex = 10;
			this.dbFieldNameComboBox.SelectedIndexChanged += new System.EventHandler(this.dbFieldNameComboBox_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(220, 64);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(96, 16);
			this.label4.TabIndex = 11;
			this.label4.Text = "Properties:";
			// 
			// propertyGrid
			// 
			this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.propertyGrid.Location = new System.Drawing.Point(220, 82);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.Size = new System.Drawing.Size(332, 294);
			this.propertyGrid.TabIndex = 12;
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(396, 384);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 13;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(477, 384);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 14;
			this.cancelButton.Text = "Cancel";
			// 
			// FieldsEditorForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(560, 415);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.cancelButton,
																		  this.okButton,
																		  this.propertyGrid,
																		  this.label4,
																		  this.dbFieldNameComboBox,
																		  this.label3,
																		  this.dbTableNameComboBox,
																		  this.label2,
																		  this.moveDownButton,
																		  this.moveUpButton,
																		  this.retrieveButton,
																		  this.removeButton,
																		  this.addFieldGroupBox,
																		  this.fieldsListBox,
																		  this.label1});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FieldsEditorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Fields";
			this.addFieldGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Private methods

		/// <summary>
		/// The composite table the express table maps, or null.
		/// </summary>
		private CompositeTable Composite
		{
			get
			{
				TableView view = _table.TableView;
				return view == null ? null : view.Table as CompositeTable;
			}
		}

		private C1ExpressField SelectedField
		{
			get { return fieldsListBox.SelectedItem as C1ExpressField; }
		}

		/// <summary>
		/// The database fields a field of the table can map, each as its name and type. In a
		/// composite table they are the fields of the named table view; otherwise the columns the
		/// database gives for the table or, where it gives none (no connection string, or the
		/// database cannot be read), the fields the schema table holds.
		/// </summary>
		private ArrayList DbFields(string viewName)
		{
			ArrayList fields = new ArrayList();
			CompositeTable composite = Composite;
			if (composite != null)
			{
				TableView view = composite.CompositeTableDef.TableViews[viewName];
				if (view != null)
					for (int i = 0; i < view.Fields.Count; i++)
					{
						// The fields joining the view to its parent are hidden in the composite
						// table and cannot be mapped.
						if (!C1DataSchemaManager.IsHiddenRelatedField(view.Fields[i]))
							fields.Add(new string[] { view.Fields[i].Name, view.Fields[i].DataType });
					}
				return fields;
			}
			if (_dbColumns != null)
			{
				for (int i = 0; i < _dbColumns.Rows.Count; i++)
					fields.Add(new string[] { (string)_dbColumns.Rows[i]["ColumnName"], FieldTypes.DotNetFieldTypes.GetTypeName(_dbColumns.Rows[i]["DataType"]) });
				return fields;
			}
			DbTable table = SchemaDbTable;
			if (table != null)
				for (int i = 0; i < table.Fields.Count; i++)
					fields.Add(new string[] { table.Fields[i].Name, table.Fields[i].DataType });
			return fields;
		}

		/// <summary>
		/// The schema table of an express table that is not composite, or null.
		/// </summary>
		private DbTable SchemaDbTable
		{
			get { return _table.TableView == null ? null : _table.TableView.Table as DbTable; }
		}

		/// <summary>
		/// Reads the columns of the table's database table, or of its SQL statement, from the
		/// database, as the schema importer reads the columns of a SQL statement; null when the
		/// table has none or the database cannot be read.
		/// </summary>
		private DataTable ReadDbColumns()
		{
			DbTable table = SchemaDbTable;
			if (table == null)
				return null;
			string sql = null;
			if (table.DataMode != DataModeEnum.SqlBased)
			{
				string name = table.DbTableName;
				NameHelper.QuoteIfNeeded(ref name, table.Connection.SqlInfo.LeftNameQuotationMark,
					table.Connection.SqlInfo.RightNameQuotationMark, table.Connection.SqlInfo.AlwaysEscapeNames);
				sql = "SELECT * FROM " + name;
			}
			try
			{
				return SchemaImporter.GetSqlSchemaTable(table, sql, CommandTypeEnum.Text);
			}
			catch (Exception)
			{
				// The fields the schema table holds are offered instead (DbFields).
				return null;
			}
		}

		/// <summary>
		/// Whether a field of the table already maps the database field.
		/// </summary>
		private bool IsMapped(string viewName, string dbFieldName)
		{
			for (int i = 0; i < _table.Fields.Count; i++)
			{
				C1ExpressField field = _table.Fields[i];
				if (field.DbFieldName == dbFieldName && (Composite == null || field.DbTableName == viewName))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Maps the field to a database field. A column the schema table no longer holds (its
		/// field went with the last express field using it) is made again there from the columns
		/// the database gave.
		/// </summary>
		private void MapDbField(C1ExpressField field, string dbFieldName)
		{
			DbTable table = SchemaDbTable;
			if (table != null && table.Fields[dbFieldName] == null && _dbColumns != null)
			{
				for (int i = 0; i < _dbColumns.Rows.Count; i++)
					if ((string)_dbColumns.Rows[i]["ColumnName"] == dbFieldName)
						SchemaImporter.AssignFieldProperties(new DbTableField(table), _dbColumns.Rows[i]);
			}
			field.DbFieldName = dbFieldName;
		}

		/// <summary>
		/// Lists the fields of the table again and selects the one at index.
		/// </summary>
		private void FillFields(int index)
		{
			_filling = true;
			fieldsListBox.Items.Clear();
			for (int i = 0; i < _table.Fields.Count; i++)
				fieldsListBox.Items.Add(_table.Fields[i]);
			_filling = false;
			if (fieldsListBox.Items.Count == 0)
				ShowField();
			else
				fieldsListBox.SelectedIndex = Math.Max(0, Math.Min(index, fieldsListBox.Items.Count - 1));
		}

		/// <summary>
		/// Shows the selected field: its database table and field, and its properties.
		/// </summary>
		private void ShowField()
		{
			C1ExpressField field = SelectedField;
			int index = fieldsListBox.SelectedIndex;
			CompositeTable composite = Composite;
			_filling = true;
			propertyGrid.SelectedObject = field;
			removeButton.Enabled = field != null;
			moveUpButton.Enabled = field != null && index > 0;
			moveDownButton.Enabled = field != null && index < fieldsListBox.Items.Count - 1;
			// Only a field of a composite table chooses its table: the table view it maps.
			dbTableNameComboBox.Enabled = field != null && composite != null;
			dbFieldNameComboBox.Enabled = field != null;
			dbTableNameComboBox.Items.Clear();
			dbFieldNameComboBox.Items.Clear();
			if (field != null)
			{
				if (composite != null)
				{
					for (int i = 0; i < composite.CompositeTableDef.TableViews.Count; i++)
						dbTableNameComboBox.Items.Add(composite.CompositeTableDef.TableViews[i].Name);
				}
				else
					dbTableNameComboBox.Items.Add(_table.DbTableName);
				dbTableNameComboBox.SelectedIndex = dbTableNameComboBox.Items.IndexOf(field.DbTableName);
				foreach (string[] dbField in DbFields(field.DbTableName))
					dbFieldNameComboBox.Items.Add(dbField[0]);
				dbFieldNameComboBox.SelectedIndex = dbFieldNameComboBox.Items.IndexOf(field.DbFieldName);
			}
			_filling = false;
		}

		private void ReportError(string message)
		{
			MessageBox.Show(message, DesignStrings.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void fieldsListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_filling)
				ShowField();
		}

		private void addDbFieldButton_Click(object sender, System.EventArgs e)
		{
			AddFieldsForm form = new AddFieldsForm();
			// A composite table offers the fields of each of its table views, named after the view.
			ArrayList viewNames = new ArrayList();
			CompositeTable composite = Composite;
			if (composite != null)
			{
				for (int i = 0; i < composite.CompositeTableDef.TableViews.Count; i++)
					viewNames.Add(composite.CompositeTableDef.TableViews[i].Name);
			}
			else
				viewNames.Add("");
			foreach (string viewName in viewNames)
			{
				foreach (string[] dbField in DbFields(viewName))
				{
					if (IsMapped(viewName, dbField[0]))
						continue;
					ListViewItem item = form.fieldsListView.Items.Add(viewName.Length == 0 ? dbField[0] : viewName + "." + dbField[0]);
					item.SubItems.Add(dbField[1]);
					item.Tag = new string[] { viewName, dbField[0] };
				}
			}
			if (form.ShowDialog() != DialogResult.OK)
				return;
			foreach (ListViewItem item in form.fieldsListView.SelectedItems)
			{
				string[] dbField = (string[])item.Tag;
				C1ExpressField field = new C1ExpressField(_table);
				try
				{
					if (dbField[0].Length != 0)
						field.DbTableName = dbField[0];
					MapDbField(field, dbField[1]);
					// The field takes the name of the database field unless another field has it.
					field.Name = C1.Data.SchemaObjects.Schema.GetUniqueName(_table.Fields, dbField[1] + "_", dbField[1], field);
				}
				catch (Exception ex)
				{
					_table.Fields.Remove(field);
					ReportError(ex.Message);
				}
			}
			FillFields(_table.Fields.Count - 1);
		}

		private void addCalculatedFieldButton_Click(object sender, System.EventArgs e)
		{
			// A field that maps no database field: its value comes from its calculation.
			C1ExpressField field = new C1ExpressField(_table);
			FillFields(_table.Fields.IndexOf(field));
		}

		private void removeButton_Click(object sender, System.EventArgs e)
		{
			C1ExpressField field = SelectedField;
			if (field == null)
				return;
			int index = fieldsListBox.SelectedIndex;
			try
			{
				_table.Fields.Remove(field);
			}
			catch (Exception ex)
			{
				// The only primary key field of the table stays.
				ReportError(ex.Message);
				return;
			}
			FillFields(index);
		}

		private void moveUpButton_Click(object sender, System.EventArgs e)
		{
			int index = fieldsListBox.SelectedIndex;
			if (index < 1)
				return;
			_table.Fields.Swap(index, index - 1);
			FillFields(index - 1);
		}

		private void moveDownButton_Click(object sender, System.EventArgs e)
		{
			int index = fieldsListBox.SelectedIndex;
			if (index < 0 || index >= _table.Fields.Count - 1)
				return;
			_table.Fields.Swap(index, index + 1);
			FillFields(index + 1);
		}

		private void retrieveButton_Click(object sender, System.EventArgs e)
		{
			// Asks first, then makes the fields again from the database.
			ExpressDesignActions.RefreshTable(_table, false);
			FillFields(0);
		}

		private void dbTableNameComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_filling || SelectedField == null)
				return;
			SelectedField.DbTableName = (string)dbTableNameComboBox.SelectedItem;
			ShowField();
		}

		private void dbFieldNameComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_filling || SelectedField == null)
				return;
			try
			{
				MapDbField(SelectedField, (string)dbFieldNameComboBox.SelectedItem);
			}
			catch (Exception ex)
			{
				ReportError(ex.Message);
			}
			ShowField();
		}

		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// A new name shows in the list.
			FillFields(fieldsListBox.SelectedIndex);
		}

		#endregion

		#region Private fields

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox fieldsListBox;
		private System.Windows.Forms.GroupBox addFieldGroupBox;
		private System.Windows.Forms.Button addDbFieldButton;
		private System.Windows.Forms.Button addCalculatedFieldButton;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.Button retrieveButton;
		private System.Windows.Forms.Button moveUpButton;
		private System.Windows.Forms.Button moveDownButton;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox dbTableNameComboBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox dbFieldNameComboBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private C1ExpressTable _table;

		/// <summary>
		/// The columns the database gave for the table when the form opened (ReadDbColumns).
		/// </summary>
		private DataTable _dbColumns;

		/// <summary>
		/// Set while the controls are filled from the table, so their change handlers do not write
		/// the shown values back.
		/// </summary>
		private bool _filling;

		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the express table whose fields the form edits.
		/// </summary>
		public C1ExpressTable Table
		{
			get { return _table; }
			set
			{
				_table = value;
				_dbColumns = ReadDbColumns();
				FillFields(0);
			}
		}

		#endregion
	}
}
