using System;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Design;
using C1.Data.Designer.Common;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Starts the comparison of the schema with the structure of a database: the schema
	/// connection to compare, the kinds of database objects to read, and whether tables and
	/// fields, relations or both are compared. The warnings reported are set in the Options
	/// dialog (DiffOptionsForm).
	/// </summary>
	public class DiffToolForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel welcomePanel;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelConnection;
		private System.Windows.Forms.ComboBox comboConnection;
		private System.Windows.Forms.Label labelTableTypes;
		private System.Windows.Forms.CheckedListBox checkedListTableTypes;
		private System.Windows.Forms.CheckBox checkTables;
		private System.Windows.Forms.Label labelTables;
		private System.Windows.Forms.CheckBox checkRelations;
		private System.Windows.Forms.Label labelRelations;
		private System.Windows.Forms.Label labelBottom;
		private System.Windows.Forms.Button buttonOptions;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		public DiffToolForm()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize(this, components);
			C1.Util.Localization.Localizer.Localize(welcomePanel, null);

			// Every schema connection is offered. Selecting the first one raises
			// SelectedIndexChanged, which fills the object types. With no connections the list
			// stays empty, and OK shows a warning.
			for (int i = 0; i < MainForm.ActiveSchema.Connections.Count; i++)
				comboConnection.Items.Add(MainForm.ActiveSchema.Connections[i]);
			if (comboConnection.Items.Count > 0)
				comboConnection.SelectedIndex = 0;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.welcomePanel = new System.Windows.Forms.Panel();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelConnection = new System.Windows.Forms.Label();
			this.comboConnection = new System.Windows.Forms.ComboBox();
			this.labelTableTypes = new System.Windows.Forms.Label();
			this.checkedListTableTypes = new System.Windows.Forms.CheckedListBox();
			this.checkTables = new System.Windows.Forms.CheckBox();
			this.labelTables = new System.Windows.Forms.Label();
			this.checkRelations = new System.Windows.Forms.CheckBox();
			this.labelRelations = new System.Windows.Forms.Label();
			this.labelBottom = new System.Windows.Forms.Label();
			this.buttonOptions = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.welcomePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// welcomePanel
			// 
			this.welcomePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.labelTitle,
																					   this.labelConnection,
																					   this.comboConnection,
																					   this.labelTableTypes,
																					   this.checkedListTableTypes,
																					   this.checkTables,
																					   this.labelTables,
																					   this.checkRelations,
																					   this.labelRelations,
																					   this.labelBottom});
			this.welcomePanel.Location = new System.Drawing.Point(0, 0);
			this.welcomePanel.Name = "DiffWelcomeScreenCtrl";
			this.welcomePanel.Size = new System.Drawing.Size(464, 280);
			this.welcomePanel.TabIndex = 0;
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(16, 8);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(432, 24);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Compare schema with database structure";
			// 
			// labelConnection
			// 
			this.labelConnection.Location = new System.Drawing.Point(16, 44);
			this.labelConnection.Name = "labelConnection";
			this.labelConnection.Size = new System.Drawing.Size(96, 16);
			this.labelConnection.TabIndex = 1;
			this.labelConnection.Text = "Connection:";
			// 
			// comboConnection
			// 
			this.comboConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboConnection.Location = new System.Drawing.Point(120, 40);
			this.comboConnection.Name = "comboConnection";
			this.comboConnection.Size = new System.Drawing.Size(328, 21);
			this.comboConnection.TabIndex = 2;
			this.comboConnection.SelectedIndexChanged += new System.EventHandler(this.comboConnection_SelectedIndexChanged);
			// 
			// labelTableTypes
			// 
			this.labelTableTypes.Location = new System.Drawing.Point(16, 70);
			this.labelTableTypes.Name = "labelTableTypes";
			this.labelTableTypes.Size = new System.Drawing.Size(432, 16);
			this.labelTableTypes.TabIndex = 3;
			this.labelTableTypes.Text = "&Import objects:";
			// 
			// checkedListTableTypes
			// 
			this.checkedListTableTypes.CheckOnClick = true;
			this.checkedListTableTypes.Location = new System.Drawing.Point(16, 88);
			this.checkedListTableTypes.Name = "checkedListTableTypes";
			this.checkedListTableTypes.Size = new System.Drawing.Size(432, 56);
			this.checkedListTableTypes.TabIndex = 4;
			// 
			// checkTables
			// 
			this.checkTables.Checked = true;
			this.checkTables.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkTables.Location = new System.Drawing.Point(16, 152);
			this.checkTables.Name = "checkTables";
			this.checkTables.Size = new System.Drawing.Size(432, 20);
			this.checkTables.TabIndex = 5;
			this.checkTables.Text = "Compare tables and fields";
			// 
			// labelTables
			// 
			this.labelTables.Location = new System.Drawing.Point(34, 174);
			this.labelTables.Name = "labelTables";
			this.labelTables.Size = new System.Drawing.Size(414, 16);
			this.labelTables.TabIndex = 6;
			this.labelTables.Text = "Compares tables and fields in the schema with those in the database.";
			// 
			// checkRelations
			// 
			this.checkRelations.Checked = true;
			this.checkRelations.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkRelations.Location = new System.Drawing.Point(16, 196);
			this.checkRelations.Name = "checkRelations";
			this.checkRelations.Size = new System.Drawing.Size(432, 20);
			this.checkRelations.TabIndex = 7;
			this.checkRelations.Text = "Compare relations";
			// 
			// labelRelations
			// 
			this.labelRelations.Location = new System.Drawing.Point(34, 218);
			this.labelRelations.Name = "labelRelations";
			this.labelRelations.Size = new System.Drawing.Size(414, 16);
			this.labelRelations.TabIndex = 8;
			this.labelRelations.Text = "Compares schema relations with relationships existing in the database.";
			// 
			// labelBottom
			// 
			this.labelBottom.Location = new System.Drawing.Point(16, 252);
			this.labelBottom.Name = "labelBottom";
			this.labelBottom.Size = new System.Drawing.Size(432, 16);
			this.labelBottom.TabIndex = 9;
			this.labelBottom.Text = "Press OK to continue or Cancel to exit.";
			// 
			// buttonOptions
			// 
			this.buttonOptions.Location = new System.Drawing.Point(16, 288);
			this.buttonOptions.Name = "buttonOptions";
			this.buttonOptions.Size = new System.Drawing.Size(88, 23);
			this.buttonOptions.TabIndex = 1;
			this.buttonOptions.Text = "Options...";
			this.buttonOptions.Click += new System.EventHandler(this.buttonOptions_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(292, 288);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(373, 288);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// DiffToolForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(464, 320);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.welcomePanel,
																		  this.buttonOptions,
																		  this.buttonOK,
																		  this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DiffToolForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Compare schema with database structure";
			this.welcomePanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The object types offered depend on the connection type; the defaults come checked.
		/// </summary>
		private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			Connection connection = comboConnection.SelectedItem as Connection;
			if (connection != null)
				SchemaImporter.TableTypeList.FillCheckedList(checkedListTableTypes, connection.ConnectionType);
		}

		private void buttonOptions_Click(object sender, EventArgs e)
		{
			// The warning settings are read again on each OK, so changes made in this dialog apply
			// to the next run.
			using (DiffOptionsForm form = new DiffOptionsForm())
				form.ShowDialog(this);
		}

		/// <summary>
		/// Runs the comparison with the warnings chosen in the options dialog; the results are
		/// shown in the Output window.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			Connection connection = comboConnection.SelectedItem as Connection;
			if (connection == null)
			{
				MessageBox.Show(Consts.SelectConnectionMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// At least one of tables and relations must be checked for the comparison to run.
			if (!checkTables.Checked && !checkRelations.Checked)
			{
				MessageBox.Show(Consts.NoCategoryCheckedMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DiffChecker checker = new DiffChecker(MainForm.ActiveSchema, connection, checkTables.Checked, checkRelations.Checked);
			checker.ImportObjects = SchemaImporter.TableTypeList.GetCheckedIndices(checkedListTableTypes);
			// Each option defaults to true when not stored. Its text goes through bool.Parse, so a
			// stored value other than "true" or "false" in any case throws.
			checker.ShowMissingTables = bool.Parse(ApplicationServices.GetRegValue(Consts.ShowMissingTablesKey, true).ToString());
			checker.ShowMissingFields = bool.Parse(ApplicationServices.GetRegValue(Consts.ShowMissingFieldsKey, true).ToString());
			checker.ShowMissingRelations = bool.Parse(ApplicationServices.GetRegValue(Consts.ShowMissingRelationsKey, true).ToString());
			checker.CheckColumnProperties = bool.Parse(ApplicationServices.GetRegValue(Consts.CheckColumnPropertiesKey, true).ToString());
			checker.ShowWarningForEmptyCommandText = bool.Parse(ApplicationServices.GetRegValue(Consts.ShowWarningForEmptyCommandTextKey, true).ToString());

			MainForm.Current.CompareSchema(checker);
			// The form closes only after CompareSchema returns. When a check above fails, it stays
			// open.
			DialogResult = DialogResult.OK;
		}
	}
}
