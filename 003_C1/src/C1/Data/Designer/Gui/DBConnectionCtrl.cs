/*
 * A Windows Forms user control that gathers what a schema import needs: an existing schema
 * connection or a new connection string, a provider type, a user name, a password, a timeout and
 * the object types to read. Index 0 of the connection list means "new connection string"; picking
 * any other entry loads that schema connection and locks the editing controls. Changing the
 * provider type refills the object-type list and the recent-connection suggestions. OpenImporter
 * validates the input, reads SelectedConnection once and opens a SchemaImporter.
 * RegisterConnection then adds a copy to the application's recent connections, which are trimmed
 * per type.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Interop.Msdasc;

using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Design;


namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Lets the user select or build a database connection and choose the object types to import.
	/// </summary>
	public class DBConnectionCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		internal System.Windows.Forms.TextBox UserNameTextBox;
		internal System.Windows.Forms.TextBox PasswordTextBox;
		internal System.Windows.Forms.TextBox TimeoutTextBox;
		private System.Windows.Forms.Panel panel2;
		internal System.Windows.Forms.CheckedListBox ObjectsCheckedList;
		private System.Windows.Forms.CheckBox checkCreateConnection;
		private System.Windows.Forms.Button btnBuilder;
		internal System.Windows.Forms.ComboBox ConnectionsComboBox;
		private C1.Data.Designer.Common.C1IntelliComboBox textConnStr;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox comboConnectionType;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Timer timer1;
		private IContainer components;
		/// <summary>
		/// When true, the Load handler does not auto-select the first schema connection; it is set
		/// through SkipAutoSelect.
		/// </summary>
		private bool b_UseFirstConnection = false;
		/// <summary>
		/// True while the Data Links dialog is open, so another click on the builder button shows a
		/// message instead of opening a second dialog.
		/// </summary>
		private bool b_SelectingConnectionString = false;

		public DBConnectionCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Runs after InitializeComponent so the controls it works on already exist.
			C1.Util.Localization.Localizer.Localize(this,components);

			if(!base.DesignMode)
			{
				// Fill combo box.
				ConnectionsComboBox.Items.Add(Consts.UseNewConnectionStringCaption);
				// Other members treat index 0 as the new-connection entry, and this assignment
				// raises comboConnections_SelectedIndexChanged, which unlocks the editing
				// controls.
				ConnectionsComboBox.SelectedIndex = 0;

				comboConnectionType.Items.Add(DataObjectsResources.BorlandProviderName);
				comboConnectionType.Items.Add(DataObjectsResources.CustomProviderName);
				comboConnectionType.Items.Add(DataObjectsResources.OleDbProviderName);
				comboConnectionType.Items.Add(DataObjectsResources.SqlServerProviderName);
				comboConnectionType.Items.Add(DataObjectsResources.OracleProviderName);
				comboConnectionType.Items.Add(DataObjectsResources.MsOracleProviderName);
				// The combo is Sorted, so the Add order above does not set the display order. This
				// assignment raises comboConnectionType_SelectedIndexChanged, which fills the
				// object list and the suggestions for OLE DB.
				comboConnectionType.SelectedItem = DataObjectsResources.OleDbProviderName;

				// Schema connection names are appended after the index 0 entry and are later
				// looked up by name.
				this.LoadConnections();
			}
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnBuilder = new System.Windows.Forms.Button();
			this.checkCreateConnection = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label7 = new System.Windows.Forms.Label();
			this.comboConnectionType = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textConnStr = new C1.Data.Designer.Common.C1IntelliComboBox(this.components);
			this.ConnectionsComboBox = new System.Windows.Forms.ComboBox();
			this.UserNameTextBox = new System.Windows.Forms.TextBox();
			this.PasswordTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.TimeoutTextBox = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.ObjectsCheckedList = new System.Windows.Forms.CheckedListBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnBuilder
			// 
			this.btnBuilder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBuilder.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnBuilder.Location = new System.Drawing.Point(344, 48);
			this.btnBuilder.Name = "btnBuilder";
			this.btnBuilder.Size = new System.Drawing.Size(22, 21);
			this.btnBuilder.TabIndex = 3;
			this.btnBuilder.Text = "...";
			this.btnBuilder.Click += new System.EventHandler(this.btnBuilder_Click);
			// 
			// checkCreateConnection
			// 
			this.checkCreateConnection.Checked = true;
			this.checkCreateConnection.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkCreateConnection.Location = new System.Drawing.Point(16, 72);
			this.checkCreateConnection.Name = "checkCreateConnection";
			this.checkCreateConnection.Size = new System.Drawing.Size(200, 16);
			this.checkCreateConnection.TabIndex = 4;
			this.checkCreateConnection.Text = "Save connection in schema";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 192);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(192, 16);
			this.label4.TabIndex = 12;
			this.label4.Text = "&Import objects:";
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.label7,
																					 this.comboConnectionType,
																					 this.label6,
																					 this.textConnStr,
																					 this.ConnectionsComboBox,
																					 this.checkCreateConnection,
																					 this.UserNameTextBox,
																					 this.PasswordTextBox,
																					 this.label1,
																					 this.label2,
																					 this.label3,
																					 this.TimeoutTextBox,
																					 this.btnBuilder,
																					 this.label4,
																					 this.label5});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(384, 208);
			this.panel1.TabIndex = 0;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(16, 32);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(112, 16);
			this.label7.TabIndex = 13;
			this.label7.Text = "Connection string:";
			// 
			// comboConnectionType
			// 
			this.comboConnectionType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboConnectionType.Location = new System.Drawing.Point(192, 96);
			this.comboConnectionType.Name = "comboConnectionType";
			this.comboConnectionType.Size = new System.Drawing.Size(176, 21);
			this.comboConnectionType.Sorted = true;
			this.comboConnectionType.TabIndex = 5;
			this.comboConnectionType.SelectedIndexChanged += new System.EventHandler(this.comboConnectionType_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(16, 96);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(96, 16);
			this.label6.TabIndex = 12;
			this.label6.Text = "Connection type:";
			// 
			// textConnStr
			// 
			this.textConnStr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textConnStr.Location = new System.Drawing.Point(16, 48);
			this.textConnStr.Name = "textConnStr";
			this.textConnStr.Size = new System.Drawing.Size(328, 21);
			this.textConnStr.TabIndex = 2;
			this.textConnStr.Click += new EventHandler(textConnStr_Click);
			// 
			// ConnectionsComboBox
			// 
			this.ConnectionsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ConnectionsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ConnectionsComboBox.DropDownWidth = 304;
			this.ConnectionsComboBox.Location = new System.Drawing.Point(128, 11);
			this.ConnectionsComboBox.Name = "comboConnections";
			this.ConnectionsComboBox.Size = new System.Drawing.Size(240, 21);
			this.ConnectionsComboBox.TabIndex = 1;
			this.ConnectionsComboBox.SelectedIndexChanged += new System.EventHandler(this.comboConnections_SelectedIndexChanged);
			// 
			// UserNameTextBox
			// 
			this.UserNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UserNameTextBox.Location = new System.Drawing.Point(192, 120);
			this.UserNameTextBox.Name = "textUserName";
			this.UserNameTextBox.Size = new System.Drawing.Size(176, 20);
			this.UserNameTextBox.TabIndex = 7;
			this.UserNameTextBox.Text = "";
			// 
			// PasswordTextBox
			// 
			this.PasswordTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PasswordTextBox.Location = new System.Drawing.Point(192, 144);
			this.PasswordTextBox.Name = "textPassword";
			this.PasswordTextBox.PasswordChar = '*';
			this.PasswordTextBox.Size = new System.Drawing.Size(176, 20);
			this.PasswordTextBox.TabIndex = 9;
			this.PasswordTextBox.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Connection:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 120);
			this.label2.Name = "label2";
			this.label2.TabIndex = 6;
			this.label2.Text = "&User name:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 144);
			this.label3.Name = "label3";
			this.label3.TabIndex = 8;
			this.label3.Text = "&Password:";
			// 
			// TimeoutTextBox
			// 
			this.TimeoutTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.TimeoutTextBox.Location = new System.Drawing.Point(192, 168);
			this.TimeoutTextBox.Name = "textTimeout";
			this.TimeoutTextBox.Size = new System.Drawing.Size(176, 20);
			this.TimeoutTextBox.TabIndex = 11;
			this.TimeoutTextBox.Text = "";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(16, 168);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(128, 23);
			this.label5.TabIndex = 10;
			this.label5.Text = "Connection &timeout:";
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.ObjectsCheckedList});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 208);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(384, 56);
			this.panel2.TabIndex = 2;
			// 
			// ObjectsCheckedList
			// 
			this.ObjectsCheckedList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ObjectsCheckedList.ColumnWidth = 120;
			this.ObjectsCheckedList.IntegralHeight = false;
			this.ObjectsCheckedList.Location = new System.Drawing.Point(8, 0);
			this.ObjectsCheckedList.Name = "checkedListBox1";
			this.ObjectsCheckedList.Size = new System.Drawing.Size(368, 56);
			this.ObjectsCheckedList.TabIndex = 13;
			this.ObjectsCheckedList.ThreeDCheckBoxes = true;
			// 
			// this.timer1
			// 
			this.timer1.Tick += new EventHandler(timer1_Tick);
			// 
			// DBConnectionCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel2,
																		  this.panel1});
			this.Name = "DBConnectionCtrl";
			this.Size = new System.Drawing.Size(384, 264);
			this.Load += new EventHandler(DBConnectionCtrl_Load);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The Borland type uses its own editor. Every other non-Custom type uses the OLE DB Data
		/// Links dialog, which edits an ADO connection seeded with the current text or a default
		/// provider string.
		/// </summary>
		private void btnBuilder_Click(object sender, System.EventArgs e)
		{
			if (b_SelectingConnectionString)
			{
				MessageBox.Show(Consts.ConnectionBuilderOpenMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// Build connection string.
			ConnectionTypeEnum enumConnType = this.ConnectionType;

			if (enumConnType == ConnectionTypeEnum.Custom)
			{
				MessageBox.Show(Consts.DataLinkCustomNotSupportedMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

			
			if (this.ConnectionType == ConnectionTypeEnum.BorlandDataProvider)
			{
				BdpServices.Init();

				BdpConnectionEditorForm dlg = new BdpConnectionEditorForm();
				dlg.ConnectionString = this.textConnStr.Text;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					this.textConnStr.Text = dlg.ConnectionString;
				}
			}
			else
			{
				// The connection is held as object because PromptEdit takes it by ref and edits
				// its ConnectionString in place.
				object adoConn = new ADODB.ConnectionClass();
				ADODB.Connection conn = (ADODB.Connection)adoConn;
				IDataSourceLocator dlg = (IDataSourceLocator)(new DataLinksClass());
				// Existing text wins. Otherwise Oracle and MSOracle get the Oracle provider,
				// SqlServer gets the SQL Server provider, and OleDb gets Jet.
				if (textConnStr.Text.Length != 0)
				{
					conn.ConnectionString = textConnStr.Text;
				}
				else if (enumConnType == ConnectionTypeEnum.Oracle || enumConnType == ConnectionTypeEnum.MSOracle)
				{
					conn.ConnectionString = CommonConst.strOracleProvider;
				}
				else if (enumConnType == ConnectionTypeEnum.SqlServer)
				{
					conn.ConnectionString = CommonConst.strSqlServerProvider;
				}
				else
				{
					conn.ConnectionString = CommonConst.strJetProvider;
				}
				bool bExecute = false;
				try
				{
					b_SelectingConnectionString = true;

					// If this first prompt throws, the catch block clears the string and opens the
					// dialog blank. An exception from that retry leaves the method after the
					// finally block has run.
					bExecute = dlg.PromptEdit(ref adoConn);
				}
				catch
				{
					b_SelectingConnectionString = true;
					
					conn.ConnectionString = "";
					bExecute = dlg.PromptEdit(ref adoConn);
				}
				finally
				{
					b_SelectingConnectionString = false;

					// A cancelled dialog sets the string to null before the check below.
					if (!bExecute)
					{
						conn.ConnectionString = null;
					}
				}

				if (conn.ConnectionString != null)
				{
					// The string is filtered for the chosen type. User ID and Password values are
					// read out separately and copied, trimmed, into their boxes only when
					// non-empty.
					this.textConnStr.Text = Connection.FilterConnectionString(conn.ConnectionString, enumConnType);

					string user = Connection.RemoveConnectionStringKeys(conn.ConnectionString, new string[] { "User ID" }, true);
					if (user.Length > 0) this.UserNameTextBox.Text = user.Trim();
					
					string pass = Connection.RemoveConnectionStringKeys(conn.ConnectionString, new string[] { "Password" }, true);
					if (pass.Length > 0) this.PasswordTextBox.Text = pass.Trim();
				}
			}

		}

		/// <summary>
		/// Index 0 reopens every editing control. Any other index shows the named schema
		/// connection's type and string, and locks the builder, the type, the text box and the save
		/// box. The save box is unchecked, so SelectedConnection returns that existing connection.
		/// </summary>
		private void comboConnections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ConnectionsComboBox.SelectedIndex == 0)
			{
				this.textConnStr.Text = "";
				this.btnBuilder.Enabled = true;
				this.checkCreateConnection.Enabled = true;
				this.textConnStr.Enabled = true;
				this.comboConnectionType.Enabled = true;
			}
			else
			{
				Connection conn = MainForm.ActiveSchema.Connections[ConnectionsComboBox.SelectedItem.ToString()];
				if (conn != null)
				{
					if (this.comboConnectionType.Items.Contains(conn.ConnectionTypeName))
					{
						this.comboConnectionType.SelectedItem = conn.ConnectionTypeName;
					}
					else
					{
						// A type name missing from the list leaves no selection, so ConnectionType
						// falls back to OleDb.
						this.comboConnectionType.SelectedIndex = -1;
					}
					this.textConnStr.Text = conn.ConnectionString;
					this.textConnStr.Invalidate();
				}

				this.btnBuilder.Enabled = false;
				this.comboConnectionType.Enabled = false;
				this.checkCreateConnection.Checked = false;
				this.checkCreateConnection.Enabled = false;
				this.textConnStr.Enabled = false;
			}
		}

		/// <summary>
		/// Maps the displayed provider name to the enum; anything unmatched, including no
		/// selection, yields OleDb.
		/// </summary>
		public ConnectionTypeEnum ConnectionType
		{
			get 
			{
				// Determines import connection type.
				if (this.comboConnectionType.Text == DataObjectsResources.SqlServerProviderName)
				{
					return ConnectionTypeEnum.SqlServer;
				}
				else if (this.comboConnectionType.Text == DataObjectsResources.MsOracleProviderName)
				{
					return ConnectionTypeEnum.MSOracle;
				}
				else if (this.comboConnectionType.Text == DataObjectsResources.OracleProviderName)
				{
					return ConnectionTypeEnum.Oracle;
				}
				else if (this.comboConnectionType.Text == DataObjectsResources.BorlandProviderName)
				{
					return ConnectionTypeEnum.BorlandDataProvider;
				}
				else if (this.comboConnectionType.Text == DataObjectsResources.CustomProviderName)
				{
					return ConnectionTypeEnum.Custom;
				}
				else
				{
					return ConnectionTypeEnum.OleDb;										
				}
			}
		}

		/// <summary>
		/// Index 0 gives the typed text. Any other index looks up the schema connection by its
		/// displayed name, and a name that is not found gives an empty string.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				// Determines the connection string.
				if (this.ConnectionsComboBox.SelectedIndex == 0)
				{
					return this.textConnStr.Text;
				}
				else
				{
					int connidx = MainForm.ActiveSchema.Connections.IndexOf(this.ConnectionsComboBox.Text);

					if (connidx > -1)
					{
						return MainForm.ActiveSchema.Connections[connidx].ConnectionString;
					}
				}
				
				return "";
			}
		}

		/// <summary>
		/// With the save box checked, every read builds a new connection of the current type for
		/// the active schema. It gets the typed string and a unique name with the connection
		/// caption as prefix, and it becomes the controller's active connection. Otherwise the
		/// selected item's text is looked up among the schema connections by name.
		/// </summary>
		public Connection SelectedConnection
		{
			get
			{
				if (this.checkCreateConnection.Checked)
				{
					// Create a new connection.
					Connection conn = null;
					switch (this.ConnectionType)
					{
						case ConnectionTypeEnum.SqlServer:
						conn = new C1SqlServerConnection(MainForm.ActiveSchema);
						break;
						case ConnectionTypeEnum.Oracle:
						conn = new C1OracleConnection(MainForm.ActiveSchema);
						break;
						case ConnectionTypeEnum.MSOracle:
						conn = new C1MSOracleConnection(MainForm.ActiveSchema);
						break;
						case ConnectionTypeEnum.BorlandDataProvider:
						conn = new C1BorlandDPConnection(MainForm.ActiveSchema);
						break;
						case ConnectionTypeEnum.Custom:
						conn = new C1CustomConnection(MainForm.ActiveSchema);
						break;
						default:
						conn = new C1OleDbConnection(MainForm.ActiveSchema);
						break;
					}

					conn.ConnectionString = this.textConnStr.Text;

					// Generate a new connection name
					conn.Name = Schema.GetUniqueName(MainForm.ActiveSchema.Connections, Consts.ConnectionCaption + "_", Consts.ConnectionCaption);

					MainForm.SchemaController.ActiveConnection = conn;

					return conn;
				}
				else
				{
					if (this.ConnectionsComboBox.SelectedIndex > -1)
					{
						// Use a selected connection.
						string connected = this.ConnectionsComboBox.SelectedItem.ToString();
						Connection selConn = MainForm.ActiveSchema.Connections[connected];

						return selConn;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Adds a copy of the given connection, or a new schema-less one built from the typed
		/// string, to the recent list. An entry with the same runtime type and connection string is
		/// never added twice.
		/// </summary>
		internal void RegisterConnection(Connection conn)
		{
			// Reconfigure the configuration settings.

			Connection cconn = null;

			if (conn != null)
			{
				// Use the selected connection.
				cconn = conn.Clone() as Connection;
			}
			else
			{
				// Create a new connection.
				switch (this.ConnectionType)
				{
					case ConnectionTypeEnum.SqlServer:
					cconn = new C1SqlServerConnection();
					break;
					case ConnectionTypeEnum.Oracle:
					cconn = new C1OracleConnection();
					break;
					case ConnectionTypeEnum.MSOracle:
					cconn = new C1MSOracleConnection();
					break;
					case ConnectionTypeEnum.BorlandDataProvider:
					cconn = new C1BorlandDPConnection();
					break;
					case ConnectionTypeEnum.Custom:
					cconn = new C1CustomConnection();
					break;
					default:
					cconn = new C1OleDbConnection();
					break;
				}

				cconn.ConnectionString = this.textConnStr.Text;
			}

			if (cconn != null)
			{
				bool found = false;
				for (int i = 0; i < MainForm.Current.RecentConnections.Count;i++)
				{
					if (MainForm.Current.RecentConnections[i].GetType() == cconn.GetType() &&
						MainForm.Current.RecentConnections[i].ConnectionString == cconn.ConnectionString)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					// The name is made unique within the recent list, based on the connection's
					// description.
					cconn.Name = Schema.GetUniqueName(MainForm.Current.RecentConnections, cconn.ConnectionStringDesc, cconn.ConnectionStringDesc);
				
					int i = 0;
					int index = 0;
					// Counts recent entries with the same ConnectionType. Once the count reaches
					// the option limit, that entry and every later one of the type are removed,
					// and i is not advanced after RemoveAt. Example: limit 5 with 6 entries of the
					// type keeps the first 4, removes 2, and the Add below brings it back to 5.
					while (i < MainForm.Current.RecentConnections.Count)
					{
						if (MainForm.Current.RecentConnections[i].ConnectionType != cconn.ConnectionType)
						{
							i++;
							continue;
						}

						index++;

						if (index >= MainForm.Current.Options.RecentConnectionsCount)
						{
							MainForm.Current.RecentConnections.RemoveAt(i);
							continue;
						}

						i++;
					}
					
					MainForm.Current.RecentConnections.Add(cconn);
				}
			}				
		}

		/// <summary>
		/// Reads the catalog of the chosen connection with the checked object types and adds the
		/// connection to the recent ones. A Custom connection is refused with the given message; a
		/// missing connection string or a failure is shown. Returns the opened importer, whose
		/// Connection is the one read, or null.
		/// </summary>
		internal SchemaImporter OpenImporter(string customNotSupportedMessage)
		{
			if (ConnectionType == ConnectionTypeEnum.Custom)
			{
				MessageBox.Show(customNotSupportedMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return null;
			}
			// Checked before SelectedConnection is read, so an empty string never creates a new
			// connection.
			if (ConnectionString.Length == 0)
			{
				MessageBox.Show(Consts.ConnectionStringMissingMessage, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return null;
			}
			// Read once: each read with "Save connection in schema" checked makes a new connection.
			Connection conn = SelectedConnection;
			if (conn == null)
				return null;
			try
			{
				ParentForm.Cursor = Cursors.WaitCursor;
				SchemaImporter importer = new SchemaImporter(MainForm.ActiveSchema, conn.ConnectionType);
				importer.TableTypes.UpdateFromCheckedList(ObjectsCheckedList);
				importer.UserId = UserNameTextBox.Text;
				importer.Password = PasswordTextBox.Text;
				// An empty box passes -1. Non-numeric text makes int.Parse throw, which the catch
				// below reports as a connection error.
				int timeout = -1;
				if (TimeoutTextBox.Text.Length > 0)
					timeout = int.Parse(TimeoutTextBox.Text, System.Globalization.CultureInfo.CurrentCulture);
				// Open takes the string by ref; passing a local copy means any change it makes
				// does not reach conn.ConnectionString.
				string connStr = conn.ConnectionString;
				importer.Open(ref connStr, timeout);
				importer.Connection = conn;
				// The connection is recorded only after Open succeeds, so failed attempts stay out
				// of the recent list.
				RegisterConnection(conn);
				return importer;
			}
			catch (Exception ex)
			{
				MessageBox.Show(Consts.DatabaseConnectionErrorMessage + "\n" + ex.Message, Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}
			finally
			{
				// Runs on every exit from the try, restoring the cursor after errors too.
				ParentForm.Cursor = Cursors.Default;
			}
		}

		internal void LoadConnections()
		{
			// Without a current main form the list keeps only the new-connection entry.
			if (MainForm.Current == null) return;

			for (int i = 0; i < MainForm.ActiveSchema.Connections.Count; i++)
			{
				this.ConnectionsComboBox.Items.Add(MainForm.ActiveSchema.Connections[i].Name);
			}
		}

		/// <summary>
		/// The same mapping as ConnectionType, except Custom falls to OleDb here, so Custom shows
		/// the OLE DB object types and suggestions.
		/// </summary>
		private void comboConnectionType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Fill connections according to the selected type.

			ConnectionTypeEnum enumConnType = ConnectionTypeEnum.OleDb;

			if(comboConnectionType.Text == DataObjectsResources.SqlServerProviderName)
			{
				enumConnType = ConnectionTypeEnum.SqlServer;
			}
			else if(comboConnectionType.Text == DataObjectsResources.MsOracleProviderName)
			{
				enumConnType = ConnectionTypeEnum.MSOracle;
			}
			else if(comboConnectionType.Text == DataObjectsResources.OracleProviderName)
			{
				enumConnType = ConnectionTypeEnum.Oracle;
			}
			else if(comboConnectionType.Text == DataObjectsResources.BorlandProviderName)
			{
				enumConnType = ConnectionTypeEnum.BorlandDataProvider;
			}

			C1.Data.Design.SchemaImporter.TableTypeList.FillCheckedList(this.ObjectsCheckedList, enumConnType);
			FillConnectionControl(enumConnType);
		}

		private void FillConnectionControl(ConnectionTypeEnum conntype)
		{
			if (MainForm.Current == null)
			{
				return;
			}

			// Cleared first so the suggestions hold only recent connections of the selected type,
			// each shown by name with its string.
			this.textConnStr.ClearItems();
			
			for (int i = 0; i < MainForm.Current.RecentConnections.Count; i++)
			{
				Connection conn = MainForm.Current.RecentConnections[i];
				if (conn.ConnectionType == conntype)
				{
					this.textConnStr.AddItem(conn.Name, conn.ConnectionString);
				}
			}				
		}

		private void DBConnectionCtrl_Load(object sender, System.EventArgs e)
		{
			// Count > 1 means the schema has at least one connection after the index 0 entry;
			// selecting it locks the fields through the selection handler.
			if (this.ConnectionsComboBox.Items.Count > 1 && !b_UseFirstConnection)
			{
				// Select the first connection of the schema.
				this.ConnectionsComboBox.SelectedIndex = 1;
			}

			// The timer window equals the system double-click time and is used by
			// textConnStr_Click.
			this.timer1.Interval = SystemInformation.DoubleClickTime;
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// The tick ends the window in which a second click opens the drop-down.
			timer1.Enabled = false;		
		}

		/// <summary>
		/// The first click starts the timer. Another click before it ticks opens the suggestion
		/// list, and the timer stays enabled until its tick.
		/// </summary>
		private void textConnStr_Click(object sender, EventArgs e)
		{
			if (timer1.Enabled)
			{
				if (!textConnStr.DroppedDown)
				{
					textConnStr.DroppedDown = true;
				}
			}
			else
			{
				timer1.Start();
			}
		}

		/// <summary>
		/// Set to true to keep the Load handler from selecting the first schema connection.
		/// </summary>
		internal bool SkipAutoSelect
		{
			get{ return b_UseFirstConnection; }
			set{ b_UseFirstConnection = value; }
		}

	}
}
