using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using C1.Data.SchemaObjects;

namespace C1.Data.Design.ConversionWizard
{
	/// <summary>
	/// The page of the conversion wizard that chooses the ADO.NET DataSet component to import
	/// and the schema connection of the bound tables: made from an ADO.NET connection component,
	/// new from a type and a connection string, or one the schema has. An XSD file gives the data
	/// set itself, and the page then shows only the connection.
	/// </summary>
	internal class AdoNetImportCtrl : System.Windows.Forms.UserControl
	{
		#region Fields
		internal System.Windows.Forms.Label labelDataSets;
		internal System.Windows.Forms.ListView listDataSets;
		private System.Windows.Forms.ColumnHeader columnComponent;
		private System.Windows.Forms.ColumnHeader columnContainer;
		private System.Windows.Forms.ColumnHeader columnType;
		private System.Windows.Forms.GroupBox groupConnection;
		private System.Windows.Forms.Label labelInfo;
		private System.Windows.Forms.Label labelBasedOn;
		internal System.Windows.Forms.RadioButton radioAdoNet;
		internal System.Windows.Forms.RadioButton radioNew;
		internal System.Windows.Forms.RadioButton radioSchema;
		private System.Windows.Forms.Label labelConnection;
		internal System.Windows.Forms.ComboBox comboConnection;
		private System.Windows.Forms.Label labelConnectionString;
		internal System.Windows.Forms.TextBox textConnectionString;

		/// <summary>
		/// What the items of comboConnection stand for, by index: ADO.NET connection components,
		/// connection types or schema connections, as the chosen option lists them.
		/// </summary>
		private ArrayList _choices = new ArrayList();
		/// <summary>
		/// Fill replaces this list. Its items must be sited IComponents, because their Site.Name is
		/// listed.
		/// </summary>
		private ArrayList _adoNetConnections = new ArrayList();
		/// <summary>
		/// Stays null until Fill, and the radio handler does nothing while it is null.
		/// </summary>
		private Schema _schema;
		#endregion

		public AdoNetImportCtrl()
		{
			InitializeComponent();

			// ColumnHeader is not a Control, so its texts go through this array and are read back
			// from it.
			string[] headers = new string[] {columnComponent.Text, columnContainer.Text, columnType.Text};
			C1.Util.Localization.Localizer.Localize(this, null, headers);
			columnComponent.Text = headers[0];
			columnContainer.Text = headers[1];
			columnType.Text = headers[2];
			// radioSchema has no designer text. It gets its text only from DesignStrings.
			radioSchema.Text = DesignStrings.ExistingSchemaConnectionOption;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelDataSets = new System.Windows.Forms.Label();
			this.listDataSets = new System.Windows.Forms.ListView();
			this.columnComponent = new System.Windows.Forms.ColumnHeader();
			this.columnContainer = new System.Windows.Forms.ColumnHeader();
			this.columnType = new System.Windows.Forms.ColumnHeader();
			this.groupConnection = new System.Windows.Forms.GroupBox();
			this.labelInfo = new System.Windows.Forms.Label();
			this.labelBasedOn = new System.Windows.Forms.Label();
			this.radioAdoNet = new System.Windows.Forms.RadioButton();
			this.radioNew = new System.Windows.Forms.RadioButton();
			this.radioSchema = new System.Windows.Forms.RadioButton();
			this.labelConnection = new System.Windows.Forms.Label();
			this.comboConnection = new System.Windows.Forms.ComboBox();
			this.labelConnectionString = new System.Windows.Forms.Label();
			this.textConnectionString = new System.Windows.Forms.TextBox();
			this.groupConnection.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelDataSets
			// 
			this.labelDataSets.Location = new System.Drawing.Point(8, 4);
			this.labelDataSets.Name = "labelDataSets";
			this.labelDataSets.Size = new System.Drawing.Size(464, 16);
			this.labelDataSets.TabIndex = 0;
			this.labelDataSets.Text = "Choose an ADO.NET DataSet:";
			// 
			// listDataSets
			// 
			this.listDataSets.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnComponent,
																						   this.columnContainer,
																						   this.columnType});
			this.listDataSets.FullRowSelect = true;
			this.listDataSets.HideSelection = false;
			this.listDataSets.Location = new System.Drawing.Point(8, 22);
			this.listDataSets.MultiSelect = false;
			this.listDataSets.Name = "listDataSets";
			this.listDataSets.Size = new System.Drawing.Size(464, 84);
			this.listDataSets.TabIndex = 1;
			this.listDataSets.View = System.Windows.Forms.View.Details;
			// 
			// columnComponent
			// 
			this.columnComponent.Text = "Component";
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
			// groupConnection
			// 
			this.groupConnection.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.labelInfo,
																						  this.labelBasedOn,
																						  this.radioAdoNet,
																						  this.radioNew,
																						  this.radioSchema,
																						  this.labelConnection,
																						  this.comboConnection,
																						  this.labelConnectionString,
																						  this.textConnectionString});
			this.groupConnection.Location = new System.Drawing.Point(8, 112);
			this.groupConnection.Name = "groupConnection";
			this.groupConnection.Size = new System.Drawing.Size(464, 164);
			this.groupConnection.TabIndex = 2;
			this.groupConnection.TabStop = false;
			this.groupConnection.Text = "Connection";
			// 
			// labelInfo
			// 
			this.labelInfo.Location = new System.Drawing.Point(8, 16);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(448, 42);
			this.labelInfo.TabIndex = 0;
			this.labelInfo.Text = "You need a Connection object in the schema, for bound tables. You can import database connection from an ADO.NET connection component, create a new connection or use a connection already existing in the schema.";
			// 
			// labelBasedOn
			// 
			this.labelBasedOn.Location = new System.Drawing.Point(8, 62);
			this.labelBasedOn.Name = "labelBasedOn";
			this.labelBasedOn.Size = new System.Drawing.Size(148, 20);
			this.labelBasedOn.TabIndex = 1;
			this.labelBasedOn.Text = "Connection is based on:";
			// 
			// radioAdoNet
			// 
			this.radioAdoNet.Location = new System.Drawing.Point(160, 60);
			this.radioAdoNet.Name = "radioAdoNet";
			this.radioAdoNet.Size = new System.Drawing.Size(296, 18);
			this.radioAdoNet.TabIndex = 2;
			this.radioAdoNet.Text = "Existing ADO.NET connection";
			this.radioAdoNet.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// radioNew
			// 
			this.radioNew.Location = new System.Drawing.Point(160, 78);
			this.radioNew.Name = "radioNew";
			this.radioNew.Size = new System.Drawing.Size(296, 18);
			this.radioNew.TabIndex = 3;
			this.radioNew.Text = "New connection string";
			this.radioNew.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// radioSchema
			// 
			this.radioSchema.Location = new System.Drawing.Point(160, 96);
			this.radioSchema.Name = "radioSchema";
			this.radioSchema.Size = new System.Drawing.Size(296, 18);
			this.radioSchema.TabIndex = 4;
			this.radioSchema.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// labelConnection
			// 
			this.labelConnection.Location = new System.Drawing.Point(8, 112);
			this.labelConnection.Name = "labelConnection";
			this.labelConnection.Size = new System.Drawing.Size(148, 20);
			this.labelConnection.TabIndex = 5;
			// 
			// comboConnection
			// 
			this.comboConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboConnection.Location = new System.Drawing.Point(160, 114);
			this.comboConnection.Name = "comboConnection";
			this.comboConnection.Size = new System.Drawing.Size(296, 21);
			this.comboConnection.TabIndex = 6;
			this.comboConnection.SelectedIndexChanged += new System.EventHandler(this.comboConnection_SelectedIndexChanged);
			// 
			// labelConnectionString
			// 
			this.labelConnectionString.Location = new System.Drawing.Point(8, 138);
			this.labelConnectionString.Name = "labelConnectionString";
			this.labelConnectionString.Size = new System.Drawing.Size(148, 20);
			this.labelConnectionString.TabIndex = 7;
			this.labelConnectionString.Text = "Connection string:";
			// 
			// textConnectionString
			// 
			this.textConnectionString.Location = new System.Drawing.Point(160, 138);
			this.textConnectionString.Name = "textConnectionString";
			this.textConnectionString.Size = new System.Drawing.Size(296, 20);
			this.textConnectionString.TabIndex = 8;
			this.textConnectionString.Text = "";
			// 
			// AdoNetImportCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelDataSets,
																		  this.listDataSets,
																		  this.groupConnection});
			this.Name = "AdoNetImportCtrl";
			this.Size = new System.Drawing.Size(480, 280);
			this.groupConnection.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Lists the data set components (none when the data set comes from a file), the
		/// ADO.NET connection components and the schema's connections; a new connection string
		/// is offered first.
		/// </summary>
		internal void Fill(ArrayList dataSets, ArrayList adoNetConnections, Schema schema)
		{
			labelDataSets.Visible = listDataSets.Visible = dataSets != null;
			listDataSets.Items.Clear();
			if (dataSets != null)
				ConversionForm.ListComponents(listDataSets, dataSets);
			_adoNetConnections = adoNetConnections;
			_schema = schema;
			// Checked raises CheckedChanged only on a change. The explicit call refills the list
			// for the new schema even when radioNew was already checked.
			radioNew.Checked = true;
			radio_CheckedChanged(radioNew, EventArgs.Empty);
		}

		/// <summary>
		/// What the chosen connection item stands for, or null when none is chosen.
		/// </summary>
		internal object SelectedChoice
		{
			get
			{
				// _choices and the combo items are filled in step, so the index is valid in both.
				return comboConnection.SelectedIndex == -1 ? null : _choices[comboConnection.SelectedIndex];
			}
		}

		/// <summary>
		/// This is the only place that adds choices. It keeps _choices[i] matching
		/// comboConnection.Items[i].
		/// </summary>
		private void AddChoice(object choice, string text)
		{
			_choices.Add(choice);
			comboConnection.Items.Add(text);
		}

		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			// The handler also fires for the button being unchecked. Only the newly checked one
			// refills the list.
			if (!((RadioButton)sender).Checked || _schema == null)
				return;
			_choices.Clear();
			comboConnection.Items.Clear();
			// This clears the previous choice's string. For components and schema connections, the
			// selection below fills it again.
			textConnectionString.Text = "";
			// Only a new connection takes the string typed here; the others show their own.
			textConnectionString.ReadOnly = !radioNew.Checked;
			if (radioAdoNet.Checked)
			{
				labelConnection.Text = DesignStrings.AdoConnectionLabel;
				foreach (IComponent connection in _adoNetConnections)
					AddChoice(connection, connection.Site.Name);
			}
			else if (radioNew.Checked)
			{
				labelConnection.Text = DesignStrings.ConnectionTypeLabel;
				foreach (ConnectionTypeEnum type in Enum.GetValues(typeof(ConnectionTypeEnum)))
					AddChoice(type, type.ToString());
				// IndexOf compares boxed enum values by Equals. The return skips the index-0
				// default, so OleDb stays preselected.
				comboConnection.SelectedIndex = _choices.IndexOf(ConnectionTypeEnum.OleDb);
				return;
			}
			else
			{
				labelConnection.Text = DesignStrings.SchemaConnectionLabel;
				foreach (Connection connection in _schema.Connections)
					AddChoice(connection, connection.Name);
			}
			// An empty list leaves no selection, and SelectedChoice then gives null.
			if (comboConnection.Items.Count > 0)
				comboConnection.SelectedIndex = 0;
		}

		private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Connection types match neither cast, so the typed string is left as it is.
			IDbConnection adoNetConnection = SelectedChoice as IDbConnection;
			Connection schemaConnection = SelectedChoice as Connection;
			if (adoNetConnection != null)
				textConnectionString.Text = adoNetConnection.ConnectionString;
			else if (schemaConnection != null)
				textConnectionString.Text = schemaConnection.ConnectionString;
		}
	}
}
