using System;
using System.Windows.Forms;
using C1.Data.SchemaObjects;
using C1.Data.Design;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// First page of the "Add absent database objects" wizard: the connection to read, the kinds
	/// of database objects to read, and whether tables and fields, relations or both are added.
	/// </summary>
	public class ImportWelcomeScreenCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelConnection;
		/// <summary>
		/// Holds the schema's Connection objects; the wizard adds them.
		/// </summary>
		internal System.Windows.Forms.ComboBox comboBoxConnection;
		private System.Windows.Forms.Label labelTableTypes;
		internal System.Windows.Forms.CheckedListBox checkedListTableTypes;
		internal System.Windows.Forms.CheckBox checkBoxFields;
		private System.Windows.Forms.Label labelFields;
		internal System.Windows.Forms.CheckBox checkBoxRelations;
		private System.Windows.Forms.Label labelRelations;
		private System.Windows.Forms.Label labelBottom;
		private System.ComponentModel.Container components = null;

		public ImportWelcomeScreenCtrl()
		{
			InitializeComponent();

			// Runs after InitializeComponent, so the controls exist when it is called.
			C1.Util.Localization.Localizer.Localize(this, components);

			// The list is filled at once, since the wizard checks its first item before any
			// connection is chosen; choosing a connection fills it for that connection's type.
			SchemaImporter.TableTypeList.FillCheckedList(checkedListTableTypes, ConnectionTypeEnum.OleDb);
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelConnection = new System.Windows.Forms.Label();
			this.comboBoxConnection = new System.Windows.Forms.ComboBox();
			this.labelTableTypes = new System.Windows.Forms.Label();
			this.checkedListTableTypes = new System.Windows.Forms.CheckedListBox();
			this.checkBoxFields = new System.Windows.Forms.CheckBox();
			this.labelFields = new System.Windows.Forms.Label();
			this.checkBoxRelations = new System.Windows.Forms.CheckBox();
			this.labelRelations = new System.Windows.Forms.Label();
			this.labelBottom = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(16, 8);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(480, 24);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Add absent database objects";
			// 
			// labelConnection
			// 
			this.labelConnection.Location = new System.Drawing.Point(16, 44);
			this.labelConnection.Name = "labelConnection";
			this.labelConnection.Size = new System.Drawing.Size(96, 16);
			this.labelConnection.TabIndex = 1;
			this.labelConnection.Text = "&Connection:";
			// 
			// comboBoxConnection
			// 
			this.comboBoxConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxConnection.Location = new System.Drawing.Point(120, 40);
			this.comboBoxConnection.Name = "comboBoxConnection";
			this.comboBoxConnection.Size = new System.Drawing.Size(376, 21);
			this.comboBoxConnection.TabIndex = 2;
			this.comboBoxConnection.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnection_SelectedIndexChanged);
			// 
			// labelTableTypes
			// 
			this.labelTableTypes.Location = new System.Drawing.Point(16, 72);
			this.labelTableTypes.Name = "labelTableTypes";
			this.labelTableTypes.Size = new System.Drawing.Size(480, 16);
			this.labelTableTypes.TabIndex = 3;
			this.labelTableTypes.Text = "Import objects of the following type:";
			// 
			// checkedListTableTypes
			// 
			this.checkedListTableTypes.CheckOnClick = true;
			this.checkedListTableTypes.Location = new System.Drawing.Point(16, 90);
			this.checkedListTableTypes.Name = "checkedListTableTypes";
			this.checkedListTableTypes.Size = new System.Drawing.Size(480, 56);
			this.checkedListTableTypes.TabIndex = 4;
			// 
			// checkBoxFields
			// 
			this.checkBoxFields.Checked = true;
			this.checkBoxFields.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxFields.Location = new System.Drawing.Point(16, 156);
			this.checkBoxFields.Name = "checkBoxFields";
			this.checkBoxFields.Size = new System.Drawing.Size(480, 20);
			this.checkBoxFields.TabIndex = 5;
			this.checkBoxFields.Text = "Import tables and fields";
			// 
			// labelFields
			// 
			this.labelFields.Location = new System.Drawing.Point(34, 178);
			this.labelFields.Name = "labelFields";
			this.labelFields.Size = new System.Drawing.Size(462, 30);
			this.labelFields.TabIndex = 6;
			this.labelFields.Text = "Imports database fields and whole tables that are not yet included in the schema. Existing schema objects remain unchanged.";
			// 
			// checkBoxRelations
			// 
			this.checkBoxRelations.Checked = true;
			this.checkBoxRelations.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxRelations.Location = new System.Drawing.Point(16, 212);
			this.checkBoxRelations.Name = "checkBoxRelations";
			this.checkBoxRelations.Size = new System.Drawing.Size(480, 20);
			this.checkBoxRelations.TabIndex = 7;
			this.checkBoxRelations.Text = "Import relations";
			// 
			// labelRelations
			// 
			this.labelRelations.Location = new System.Drawing.Point(34, 234);
			this.labelRelations.Name = "labelRelations";
			this.labelRelations.Size = new System.Drawing.Size(462, 30);
			this.labelRelations.TabIndex = 8;
			this.labelRelations.Text = "Imports database relationships that are not yet included in the schema. Existing schema objects remain unchanged.";
			// 
			// labelBottom
			// 
			this.labelBottom.Location = new System.Drawing.Point(16, 280);
			this.labelBottom.Name = "labelBottom";
			this.labelBottom.Size = new System.Drawing.Size(480, 16);
			this.labelBottom.TabIndex = 9;
			this.labelBottom.Text = "Press Next to continue or Cancel to exit.";
			// 
			// ImportWelcomeScreenCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelTitle,
																		  this.labelConnection,
																		  this.comboBoxConnection,
																		  this.labelTableTypes,
																		  this.checkedListTableTypes,
																		  this.checkBoxFields,
																		  this.labelFields,
																		  this.checkBoxRelations,
																		  this.labelRelations,
																		  this.labelBottom});
			this.Name = "ImportWelcomeScreenCtrl";
			this.Size = new System.Drawing.Size(512, 304);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The object types offered depend on the connection type; the defaults come checked.
		/// </summary>
		private void comboBoxConnection_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A missing selection, or an item that is not a Connection, gives null. The list then
			// keeps its current types and check marks.
			Connection connection = comboBoxConnection.SelectedItem as Connection;
			if (connection != null)
				SchemaImporter.TableTypeList.FillCheckedList(checkedListTableTypes, connection.ConnectionType);
		}
	}
}
