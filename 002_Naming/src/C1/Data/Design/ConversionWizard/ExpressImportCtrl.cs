using System;
using System.Collections;
using System.Windows.Forms;

using C1.Data.SchemaObjects;

namespace C1.Data.Design.ConversionWizard
{
	/// <summary>
	/// The page of the conversion wizard that chooses the C1DataExpress component to import, and
	/// whether its connection comes along or the tables take a connection the schema has.
	/// </summary>
	internal class ExpressImportCtrl : System.Windows.Forms.UserControl
	{
		#region Fields
		private System.Windows.Forms.Label labelComponents;
		internal System.Windows.Forms.ListView listComponents;
		private System.Windows.Forms.ColumnHeader columnComponent;
		private System.Windows.Forms.ColumnHeader columnContainer;
		private System.Windows.Forms.ColumnHeader columnType;
		private System.Windows.Forms.Label labelStandalone;
		private System.Windows.Forms.Label labelInfo;
		internal System.Windows.Forms.CheckBox checkImportConnection;
		private System.Windows.Forms.Label labelConnection;
		internal System.Windows.Forms.ComboBox comboConnection;

		private Schema _schema;
		#endregion

		public ExpressImportCtrl()
		{
			InitializeComponent();

			// Column headers are not controls, so their texts are translated as items and written
			// back by position. The array order must match the three assignments below.
			string[] headers = new string[] {columnComponent.Text, columnContainer.Text, columnType.Text};
			C1.Util.Localization.Localizer.Localize(this, null, headers);
			columnComponent.Text = headers[0];
			columnContainer.Text = headers[1];
			columnType.Text = headers[2];
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelComponents = new System.Windows.Forms.Label();
			this.listComponents = new System.Windows.Forms.ListView();
			this.columnComponent = new System.Windows.Forms.ColumnHeader();
			this.columnContainer = new System.Windows.Forms.ColumnHeader();
			this.columnType = new System.Windows.Forms.ColumnHeader();
			this.labelStandalone = new System.Windows.Forms.Label();
			this.labelInfo = new System.Windows.Forms.Label();
			this.checkImportConnection = new System.Windows.Forms.CheckBox();
			this.labelConnection = new System.Windows.Forms.Label();
			this.comboConnection = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// labelComponents
			// 
			this.labelComponents.Location = new System.Drawing.Point(8, 4);
			this.labelComponents.Name = "labelComponents";
			this.labelComponents.Size = new System.Drawing.Size(464, 16);
			this.labelComponents.TabIndex = 0;
			this.labelComponents.Text = "Choose a C1ExpressTable or C1ExpressConnection component:";
			// 
			// listComponents
			// 
			this.listComponents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.columnComponent,
																							 this.columnContainer,
																							 this.columnType});
			this.listComponents.FullRowSelect = true;
			this.listComponents.HideSelection = false;
			this.listComponents.Location = new System.Drawing.Point(8, 22);
			this.listComponents.MultiSelect = false;
			this.listComponents.Name = "listComponents";
			this.listComponents.Size = new System.Drawing.Size(464, 100);
			this.listComponents.TabIndex = 1;
			this.listComponents.View = System.Windows.Forms.View.Details;
			// 
			// columnComponent
			// 
			this.columnComponent.Text = "Component name";
			this.columnComponent.Width = 160;
			// 
			// columnContainer
			// 
			this.columnContainer.Text = "Container";
			this.columnContainer.Width = 140;
			// 
			// columnType
			// 
			this.columnType.Text = "Type";
			this.columnType.Width = 140;
			// 
			// labelStandalone
			// 
			this.labelStandalone.Location = new System.Drawing.Point(8, 126);
			this.labelStandalone.Name = "labelStandalone";
			this.labelStandalone.Size = new System.Drawing.Size(464, 32);
			this.labelStandalone.TabIndex = 2;
			this.labelStandalone.Text = "You can import schema from a C1ExpressConnection or from a standalone C1ExpressTable component not connected to a C1ExpressConnection.";
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new System.Drawing.Point(8, 164);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(464, 32);
			this.labelInfo.TabIndex = 3;
			this.labelInfo.Text = "You need a Connection object in the schema, for bound tables. You can either import connection from the C1DataExpress component or use a connection already existing in the schema.";
			// 
			// checkImportConnection
			// 
			this.checkImportConnection.Checked = true;
			this.checkImportConnection.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkImportConnection.Location = new System.Drawing.Point(8, 200);
			this.checkImportConnection.Name = "checkImportConnection";
			this.checkImportConnection.Size = new System.Drawing.Size(464, 20);
			this.checkImportConnection.TabIndex = 4;
			this.checkImportConnection.Text = "Import connection from the selected C1DataExpress component";
			this.checkImportConnection.CheckedChanged += new System.EventHandler(this.checkImportConnection_CheckedChanged);
			// 
			// labelConnection
			// 
			this.labelConnection.Location = new System.Drawing.Point(8, 228);
			this.labelConnection.Name = "labelConnection";
			this.labelConnection.Size = new System.Drawing.Size(120, 20);
			this.labelConnection.TabIndex = 5;
			this.labelConnection.Text = "Connection:";
			// 
			// comboConnection
			// 
			this.comboConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboConnection.Enabled = false;
			this.comboConnection.Location = new System.Drawing.Point(128, 226);
			this.comboConnection.Name = "comboConnection";
			this.comboConnection.Size = new System.Drawing.Size(344, 21);
			this.comboConnection.TabIndex = 6;
			// 
			// ExpressImportCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelComponents,
																		  this.listComponents,
																		  this.labelStandalone,
																		  this.labelInfo,
																		  this.checkImportConnection,
																		  this.labelConnection,
																		  this.comboConnection});
			this.Name = "ExpressImportCtrl";
			this.Size = new System.Drawing.Size(480, 280);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Lists the express components and the schema's connections.
		/// </summary>
		internal void Fill(ArrayList components, Schema schema)
		{
			// Clearing first keeps a repeated Fill from listing components twice.
			listComponents.Items.Clear();
			ConversionForm.ListComponents(listComponents, components);
			// The schema is kept because SelectedConnection turns the combo index back into a
			// connection. Combo item i is schema.Connections[i], so items must not be added
			// elsewhere or in another order.
			_schema = schema;
			comboConnection.Items.Clear();
			foreach (Connection connection in schema.Connections)
				comboConnection.Items.Add(connection.Name);
		}

		/// <summary>
		/// The schema connection the imported tables take instead of the component's, or null.
		/// </summary>
		internal Connection SelectedConnection
		{
			get
			{
				// An index of -1 means no connection is picked, including when the combo is empty.
				return comboConnection.SelectedIndex == -1 ? null : _schema.Connections[comboConnection.SelectedIndex];
			}
		}

		private void checkImportConnection_CheckedChanged(object sender, EventArgs e)
		{
			// The combo is usable only when the component's connection is not imported. It starts
			// disabled because the check box starts checked.
			comboConnection.Enabled = !checkImportConnection.Checked;
		}
	}
}
