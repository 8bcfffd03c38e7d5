/*
 * Edits a schema Connection through a connection-string text box, a "..." button that opens a
 * connection-string dialog, and a property grid bound to the object. Setting SchemaObject to a
 * Connection caches it in m_Conn and fills the controls; any other value sets m_Conn to null.
 * connectionStr holds the last string taken from the connection or the dialog, and when the box is
 * not empty it is this string, not the box text, that seeds the dialog. Typed edits reach m_Conn
 * only while InitDone is true, and the refresh clears that flag so its own text assignment is not
 * written back.
 */
namespace C1.Data.Designer.Gui
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using C1.Data.SchemaObjects;
	using App.Data;
	using ADODB;

	/// <summary>
	/// Editor for Connection item - allows editing of various
	/// elements of the Connection object
	/// </summary>
	public class ConnectionDesignerCtrl : SchemaItemDesignerBaseCtrl
	{
		#region Fields
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textConnString;
		private System.Windows.Forms.Button btnEditConnString;
		private System.Windows.Forms.PropertyGrid pgdProps;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label labelConnectionType;
		private C1.Data.SchemaObjects.Connection m_Conn;

		private string connectionStr = "";
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public ConnectionDesignerCtrl()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize( this, this.components );

			// No preview tab, so the base hides its Design/Preview bar.
			AllowPreview = false;
		}
		

		#endregion


		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Property for SchemaObject
		/// </summary>
		public override object SchemaObject
		{
			get { 
				return base.SchemaObject; 
			}
			set {
				base.SchemaObject = value;
				// Test for connection
				if (value is C1.Data.SchemaObjects.Connection)
				{
					m_Conn = (C1.Data.SchemaObjects.Connection)value;
					RefreshObjectInfo();
				}
				else
				{
					// Connection NOT set up!
					m_Conn = null;
				}
			}
		}

		#endregion

		private void InitializeComponent()
		{
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pgdProps = new System.Windows.Forms.PropertyGrid();
			this.panel3 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.textConnString = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelConnectionType = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.btnEditConnString = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.panelDesign.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelDesign
			// 
			this.panelDesign.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.panel2,
																					  this.splitter1,
																					  this.panel1});
			this.panelPreview.Location = new System.Drawing.Point(344, 8);
			this.panelPreview.Size = new System.Drawing.Size(248, 328);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 64);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(600, 3);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.pgdProps,
																				 this.panel3});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 67);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(600, 301);
			this.panel2.TabIndex = 2;
			// 
			// pgdProps
			// 
			this.pgdProps.CommandsVisibleIfAvailable = true;
			this.pgdProps.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pgdProps.LargeButtons = false;
			this.pgdProps.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.pgdProps.Location = new System.Drawing.Point(0, 24);
			this.pgdProps.Name = "pgdProps";
			this.pgdProps.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
			this.pgdProps.Size = new System.Drawing.Size(600, 277);
			this.pgdProps.TabIndex = 1;
			this.pgdProps.Text = "propertyGrid1";
			this.pgdProps.ViewBackColor = System.Drawing.SystemColors.Window;
			this.pgdProps.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.pgdProps.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgdProps_PropertyValueChanged);
			// 
			// panel3
			// 
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.label2});
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(600, 24);
			this.panel3.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.TabIndex = 0;
			this.label2.Text = "Properties:";
			// 
			// textConnString
			// 
			this.textConnString.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.textConnString.Location = new System.Drawing.Point(8, 30);
			this.textConnString.Name = "textConnString";
			this.textConnString.Size = new System.Drawing.Size(556, 20);
			this.textConnString.TabIndex = 1;
			this.textConnString.Text = "";
			this.textConnString.TextChanged += new System.EventHandler(this.textConnString_TextChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.labelConnectionType,
																				 this.label6,
																				 this.btnEditConnString,
																				 this.textConnString,
																				 this.label1});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(600, 64);
			this.panel1.TabIndex = 0;
			// 
			// labelConnectionType
			// 
			this.labelConnectionType.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.labelConnectionType.Location = new System.Drawing.Point(464, 8);
			this.labelConnectionType.Name = "labelConnectionType";
			this.labelConnectionType.Size = new System.Drawing.Size(128, 16);
			this.labelConnectionType.TabIndex = 15;
			this.labelConnectionType.Text = "OLE DB";
			// 
			// label6
			// 
			this.label6.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.label6.Location = new System.Drawing.Point(360, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(96, 16);
			this.label6.TabIndex = 14;
			this.label6.Text = "Connection type:";
			// 
			// btnEditConnString
			// 
			this.btnEditConnString.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnEditConnString.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold,
				System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnEditConnString.Location = new System.Drawing.Point(564, 30);
			this.btnEditConnString.Name = "btnEditConnString";
			this.btnEditConnString.Size = new System.Drawing.Size(22, 22);
			this.btnEditConnString.TabIndex = 2;
			this.btnEditConnString.Text = "...";
			this.btnEditConnString.Click += new System.EventHandler(this.btnEditConnString_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Connection string:";
			// 
			// ConnectionDesignerCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelPreview,
																		  this.panelDesign});
			this.Name = "ConnectionDesignerCtrl";
			this.Size = new System.Drawing.Size(376, 288);
			this.panelDesign.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region Methods
		/// <summary>
		/// Refreshes objects from backing store.
		/// </summary>
		/// <param name="captionOnly">Is only caption to be refreshed?</param>
		public override void RefreshObjectInfo(bool captionOnly)
		{
			base.RefreshObjectInfo(captionOnly);
			if (!captionOnly)
			{
				bool bDone = this.InitDone;
				// With InitDone cleared, the Text assignment below does not trigger
				// textConnString_TextChanged's write-back into m_Conn.
				this.InitDone = false;
				// m_Conn must not be null here; the setter calls the refresh only after assigning
				// a Connection.
				connectionStr = m_Conn.ConnectionString;
				this.textConnString.Text = m_Conn.ConnectionString;
				pgdProps.SelectedObject = m_Conn;
				this.labelConnectionType.Text = m_Conn.ConnectionTypeName;
				this.InitDone = bDone;
			}
		}

		private void textConnString_TextChanged(object sender, System.EventArgs e)
		{
			if (InitDone)
			{
				// connectionStr is read back from the property rather than the box, so it holds
				// whatever the Connection stored.
				m_Conn.ConnectionString = this.textConnString.Text;
				connectionStr = m_Conn.ConnectionString;
			}
		}

		private void btnEditConnString_Click(object sender, System.EventArgs e)
		{
			if (m_Conn == null)
				return;
			C1.Data.SchemaObjects.ConnectionTypeEnum connectionType =  m_Conn.ConnectionType;
			// Borland provider connections use their own editor form, initialised first through
			// BdpServices.Init, and skip the OLE DB data-link path below.
			if (connectionType == C1.Data.SchemaObjects.ConnectionTypeEnum.BorlandDataProvider)
			{
				BdpServices.Init();

				C1.Data.Design.BdpConnectionEditorForm frm = new C1.Data.Design.BdpConnectionEditorForm();
				frm.ConnectionString = this.textConnString.Text;
				if (frm.ShowDialog() == DialogResult.OK)
				{
					// Setting the text fires TextChanged, which also writes the string into m_Conn
					// when InitDone is true.
					this.textConnString.Text = frm.ConnectionString;
					connectionStr = this.textConnString.Text;
				}
			
				return;
			}
			///////////
			// ADO.Net - native and OleDb
			object objConnection = new ADODB.Connection();
			ADODB.Connection conn = (ADODB.Connection)objConnection;
			Interop.Msdasc.IDataSourceLocator dlgBuilder = (Interop.Msdasc.IDataSourceLocator)new Interop.Msdasc.DataLinksClass();

			// An empty box starts the dialog from the connection's default OLE DB string;
			// otherwise connectionStr is adjusted for the connection type before editing.
			string init = (this.textConnString.Text.Length ==0) 
				? m_Conn.GetInitialOleDbConnectionString
				: C1.Data.SchemaObjects.Connection.InitConnectionStringBeforeEditing(connectionStr, connectionType);

			conn.ConnectionString = init;
			try
			{
				// If the dialog throws on the given string, it is reopened once with the default
				// string; a second failure propagates.
				dlgBuilder.PromptEdit(ref objConnection);
			}
			catch
			{
				conn.ConnectionString = m_Conn.GetInitialOleDbConnectionString;
				dlgBuilder.PromptEdit(ref objConnection);
			}
			// Read back after the dialog closes; a null result leaves the box and connectionStr
			// unchanged.
			string c = conn.ConnectionString;
			if (c!=null)
			{
				if (connectionType == C1.Data.SchemaObjects.ConnectionTypeEnum.OleDb)
				{
					// For OLE DB, when the prefix is found, only the text after it is kept and the
					// last character is dropped. For example, c = prefix + "X=1" + one closing
					// character gives "X=1".
					int pos = c.IndexOf(App.Data.DataObjectsResources.ExtendedPropertiesPrefix);
					if (pos > -1)
					{
						pos += App.Data.DataObjectsResources.ExtendedPropertiesPrefix.Length;
						c = c.Substring (pos, c.Length - pos - 1);
					}
				} 
				// connectionStr keeps the unfiltered string for the next edit. The box shows the
				// output of FilterConnectionString, which TextChanged then stores in m_Conn.
				connectionStr = c;
				this.textConnString.Text = C1.Data.SchemaObjects.Connection.FilterConnectionString(c, connectionType);
			}
		}

		#endregion

		private void pgdProps_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// When Description changes and the description panel is inspecting this same
			// connection, the object is assigned to the panel again so that it refreshes what it
			// shows.
			if (e.ChangedItem.PropertyDescriptor.Name == "Description" 
				&& MainForm.Current.ObjectDescriptionPanel.InspectedObject == this.pgdProps.SelectedObject)
				MainForm.Current.ObjectDescriptionPanel.InspectedObject = this.pgdProps.SelectedObject;

		}
	}
}
