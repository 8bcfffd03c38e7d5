using System;
using System.Windows.Forms;
using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Design;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Connects to a database: reads its tables and columns into the "Database tables" window,
	/// which feeds the DbTableName and DbFieldName drop-downs, makes the connection the active
	/// one and adds it to the recent connections.
	/// </summary>
	public class DBConnectForm : System.Windows.Forms.Form
	{
		private DBConnectionCtrl dbConnectionCtrl;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		private Connection _chosenConnection;

		public DBConnectForm()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize(this, components);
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
			this.dbConnectionCtrl = new DBConnectionCtrl();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// dbConnectionCtrl
			// 
			this.dbConnectionCtrl.Location = new System.Drawing.Point(8, 8);
			this.dbConnectionCtrl.Name = "dbConnectionCtrl";
			this.dbConnectionCtrl.Size = new System.Drawing.Size(384, 264);
			this.dbConnectionCtrl.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(232, 280);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(316, 280);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// DbConnectForm
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(400, 312);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.dbConnectionCtrl,
																		  this.buttonOK,
																		  this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DbConnectForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Connect to database";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Set before showing, it preselects a schema connection; after OK it is the connection
		/// the database tables were read from.
		/// </summary>
		public Connection ChosenConnection
		{
			get { return _chosenConnection; }
			set
			{
				_chosenConnection = value;
				if (value == null)
					return;
				int index = dbConnectionCtrl.ConnectionsComboBox.Items.IndexOf(value.Name);
				if (index > -1)
				{
					dbConnectionCtrl.ConnectionsComboBox.SelectedIndex = index;
					dbConnectionCtrl.SkipAutoSelect = true;
				}
			}
		}

		/// <summary>
		/// Reads the catalog of the chosen connection with the checked object types. A failure is
		/// shown and the dialog stays open.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			SchemaImporter importer = dbConnectionCtrl.OpenImporter(Consts.ConnectCustomNotSupportedMessage);
			if (importer == null)
				return;
			MainForm.SchemaController.RefreshDataSetTree(importer.InternalDataSet);
			MainForm.SchemaController.ActiveConnection = importer.Connection;
			_chosenConnection = importer.Connection;
			DialogResult = DialogResult.OK;
		}
	}
}
