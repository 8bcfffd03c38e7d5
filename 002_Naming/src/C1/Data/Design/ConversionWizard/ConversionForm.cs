using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

using App.Data;
using C1.Data.Express;
using C1.Data.SchemaObjects;

namespace C1.Data.Design.ConversionWizard
{
	/// <summary>
	/// The conversion wizard of a C1SchemaDef: imports schema tables, their relations and a data
	/// set definition of them from an ADO.NET schema file (.XSD) or DataSet component (or from the
	/// database's own catalog of the data set's tables, where the connection's type can read one),
	/// or the schema of a C1DataExpress component. The pages work on a copy of the component's
	/// schema; Finish gives it to the component, Cancel drops it.
	/// </summary>
	public class ConversionForm : System.Windows.Forms.Form
	{
		#region Fields
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Panel panelPages;
		private System.Windows.Forms.Panel panelButtons;
		internal System.Windows.Forms.Button buttonBack;
		internal System.Windows.Forms.Button buttonNext;
		internal System.Windows.Forms.Button buttonCancel;
		internal ConversionWelcomeCtrl welcomePage;
		internal XsdSchemaImportCtrl xsdPage;
		internal AdoNetImportCtrl adoNetPage;
		internal ExpressImportCtrl expressPage;
		internal DBImportTablesCtrl tablesPage;
		internal FinishDbImportCtrl finishPage;
		private System.ComponentModel.Container components = null;

		private IComponent _schemaComponent;
		/// <summary>
		/// The copy of the component's schema the import goes into.
		/// </summary>
		private Schema _schema;
		/// <summary>
		/// The pages shown before the current one, for Back.
		/// </summary>
		private Stack _shown = new Stack();
		private Control _page;
		/// <summary>
		/// The ADO.NET data set imported: the component chosen, or the one the XSD file gave.
		/// </summary>
		private DataSet _dataSet;
		private SchemaImporter _importer;
		#endregion

		public ConversionForm()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize(this, components);
			ShowPage(welcomePage);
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
			this.labelTitle = new System.Windows.Forms.Label();
			this.panelPages = new System.Windows.Forms.Panel();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.buttonBack = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.welcomePage = new ConversionWelcomeCtrl();
			this.xsdPage = new XsdSchemaImportCtrl();
			this.adoNetPage = new AdoNetImportCtrl();
			this.expressPage = new ExpressImportCtrl();
			this.tablesPage = new DBImportTablesCtrl();
			this.finishPage = new FinishDbImportCtrl();
			this.panelPages.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(480, 32);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "Conversion Wizard";
			this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panelPages
			// 
			this.panelPages.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.welcomePage,
																					 this.xsdPage,
																					 this.adoNetPage,
																					 this.expressPage,
																					 this.tablesPage,
																					 this.finishPage});
			this.panelPages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPages.Name = "panelPages";
			this.panelPages.TabIndex = 1;
			// 
			// pages: one shown at a time
			// 
			this.welcomePage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.welcomePage.Visible = false;
			this.xsdPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.xsdPage.Visible = false;
			this.adoNetPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.adoNetPage.Visible = false;
			this.expressPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.expressPage.Visible = false;
			this.tablesPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tablesPage.Visible = false;
			this.finishPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.finishPage.Visible = false;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.buttonBack,
																					   this.buttonNext,
																					   this.buttonCancel});
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(480, 40);
			this.panelButtons.TabIndex = 2;
			// 
			// buttonBack
			// 
			this.buttonBack.Location = new System.Drawing.Point(232, 8);
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.TabIndex = 0;
			this.buttonBack.Text = "< Back";
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// buttonNext
			// 
			this.buttonNext.Location = new System.Drawing.Point(312, 8);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.TabIndex = 1;
			this.buttonNext.Text = "Next >";
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(400, 8);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// ConversionForm
			// 
			this.AcceptButton = this.buttonNext;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(480, 352);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelPages,
																		  this.labelTitle,
																		  this.panelButtons});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConversionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "C1DataObjects Conversion Wizard";
			this.panelPages.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Gets or sets the C1SchemaDef the wizard imports into; the pages work on a copy of its
		/// schema.
		/// </summary>
		public IComponent SchemaComponent
		{
			get { return _schemaComponent; }
			set
			{
				_schemaComponent = value;
				_schema = new Schema();
				Schema schema = ((SchemaBase)value).Schema;
				if (schema != null)
				{
					MemoryStream stream = new MemoryStream();
					schema.Save(stream);
					_schema = Schema.Load(new MemoryStream(stream.ToArray()));
				}
			}
		}

		#region Pages
		private void ShowPage(Control page)
		{
			if (_page != null)
				_page.Visible = false;
			_page = page;
			page.Visible = true;
			// The import is done once the last page shows: there is no way back from it.
			buttonBack.Enabled = _shown.Count > 0 && page != finishPage;
			if (page == finishPage)
				buttonNext.Text = Consts.FinishButtonCaption;
		}

		private void buttonBack_Click(object sender, EventArgs e)
		{
			ShowPage((Control)_shown.Pop());
		}

		/// <summary>
		/// Checks the page and moves on to the page its choices lead to; a page that is not
		/// complete says why and stays.
		/// </summary>
		private void buttonNext_Click(object sender, EventArgs e)
		{
			Control next;
			if (_page == welcomePage)
				next = WelcomeNext();
			else if (_page == xsdPage)
				next = XsdNext();
			else if (_page == adoNetPage)
				next = AdoNetNext();
			else if (_page == tablesPage)
				next = TablesNext();
			else if (_page == expressPage)
				next = ExpressNext();
			else
			{
				ApplySchema();
				DialogResult = DialogResult.OK;
				return;
			}
			if (next == null)
				return;
			_shown.Push(_page);
			ShowPage(next);
		}

		private Control WelcomeNext()
		{
			if (welcomePage.checkClear.Checked &&
				MessageBox.Show(DesignStrings.ClearExistingSchemaPrompt, DesignStrings.DataObjectsTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
				return null;
			if (welcomePage.radioXsd.Checked)
				return xsdPage;
			if (welcomePage.radioExpress.Checked)
			{
				// A table joined to a connection is imported with its connection; one with a
				// connection of its own stores its schema itself.
				ArrayList express = FindComponents(typeof(C1ExpressConnection));
				foreach (C1ExpressTable table in FindComponents(typeof(C1ExpressTable)))
				{
					if (table.SerializedSchemaXML.Length > 0)
						express.Add(table);
				}
				expressPage.Fill(express, _schema);
				return expressPage;
			}
			adoNetPage.Fill(FindComponents(typeof(DataSet)), FindComponents(typeof(IDbConnection)), _schema);
			return adoNetPage;
		}

		private Control XsdNext()
		{
			string file = xsdPage.textFile.Text;
			if (file.Length == 0)
				return Refuse(DesignStrings.SelectXsdPrompt);
			DataSet dataSet = new DataSet();
			try
			{
				dataSet.ReadXmlSchema(file);
			}
			catch (Exception e)
			{
				return Refuse(String.Format(Consts.LoadSchemaErrorMessage, e.Message));
			}
			_dataSet = dataSet;
			adoNetPage.Fill(null, FindComponents(typeof(IDbConnection)), _schema);
			return adoNetPage;
		}

		/// <summary>
		/// Reads the tables to offer: the database's catalog of the data set's tables when the
		/// connection's type has a catalog reader and a connection string is given, or else the
		/// data set's own tables and relations.
		/// </summary>
		private Control AdoNetNext()
		{
			if (adoNetPage.listDataSets.Visible)
			{
				if (adoNetPage.listDataSets.SelectedItems.Count == 0)
					return Refuse(DesignStrings.SelectDataSetPrompt);
				_dataSet = (DataSet)adoNetPage.listDataSets.SelectedItems[0].Tag;
			}
			object choice = adoNetPage.SelectedChoice;
			if (choice == null)
				return Refuse(adoNetPage.radioSchema.Checked ? DesignStrings.SelectSchemaConnectionPrompt : DesignStrings.SpecifyConnectionPrompt);
			string connectionString = adoNetPage.textConnectionString.Text;
			if (adoNetPage.radioNew.Checked && connectionString.Length == 0 &&
				MessageBox.Show(DesignStrings.EmptyConnectionStringWarning, DesignStrings.DataObjectsTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
				return null;

			ConnectionTypeEnum type = ConnectionTypeOf(choice);
			_importer = new SchemaImporter(_schema, type);
			if (type != ConnectionTypeEnum.Custom && connectionString.Length > 0)
			{
				try
				{
					// The whole catalog is read, as the importer reads foreign keys only then; the
					// tables the data set does not name are dropped.
					_importer.Open(connectionString);
				}
				catch (Exception e)
				{
					return Refuse(Consts.DatabaseConnectionErrorMessage + "\n" + e.Message);
				}
				foreach (string table in _importer.Tables)
					if (!_dataSet.Tables.Contains(table))
						_importer.InternalDataSet.Tables.Remove(table);
			}
			else
				_importer.InternalDataSet = _dataSet.Clone();
			tablesPage.Fill(_importer.Tables);
			return tablesPage;
		}

		/// <summary>
		/// Imports the chosen tables with the connection of the previous page, and makes a data
		/// set definition of them named after the data set, with their relations as view
		/// relations.
		/// </summary>
		private Control TablesNext()
		{
			if (tablesPage.listSelected.Items.Count == 0)
				return Refuse(DesignStrings.SelectNewDatasetTablePrompt);
			ClearSchema();
			int connections = _schema.Connections.Count, tables = _schema.Tables.Count, relations = _schema.Relations.Count, dataSets = _schema.DataSetDefs.Count;

			_importer.Connection = SchemaConnection(adoNetPage.SelectedChoice, adoNetPage.textConnectionString.Text);
			_importer.SelectedTables.Clear();
			foreach (ListViewItem item in tablesPage.listSelected.Items)
				_importer.SelectedTables.Add(item.Text);
			_importer.Import(tablesPage.checkRelations.Checked);

			DataSetDef dataSet = new DataSetDef(_schema);
			dataSet.Name = Schema.GetUniqueName(_schema.DataSetDefs, _dataSet.DataSetName + "_", _dataSet.DataSetName);
			for (int i = tables; i < _schema.Tables.Count; i++)
			{
				TableView view = new TableView(dataSet, _schema.Tables[i]);
				view.Name = _schema.Tables[i].Name;
				view.RetrieveFields();
			}
			for (int i = relations; i < _schema.Relations.Count; i++)
			{
				Relation relation = _schema.Relations[i];
				TableView parent = ViewOf(dataSet, relation.Parent);
				TableView child = ViewOf(dataSet, relation.Child);
				if (parent == null || child == null)
					continue;
				ViewRelation viewRelation = new ViewRelation(dataSet, relation);
				viewRelation.Name = relation.Name;
				viewRelation.Parent = parent;
				viewRelation.Child = child;
			}
			ShowCreated(connections, tables, relations, dataSets);
			return finishPage;
		}

		/// <summary>
		/// Merges the express schema: its tables, relations and data set definition, with its
		/// connection or pointed at the schema connection chosen.
		/// </summary>
		private Control ExpressNext()
		{
			if (expressPage.listComponents.SelectedItems.Count == 0)
				return Refuse(DesignStrings.SelectExpressComponentPrompt);
			object component = expressPage.listComponents.SelectedItems[0].Tag;
			Schema express = component is C1ExpressConnection ? ((C1ExpressConnection)component).Schema : ((C1ExpressTable)component).OwnerSchema;
			if (express.Tables.Count == 0)
				return Refuse(DesignStrings.ExpressNoTablesMessage);
			Connection connection = null;
			if (!expressPage.checkImportConnection.Checked)
			{
				connection = expressPage.SelectedConnection;
				if (connection == null)
					return Refuse(DesignStrings.SelectSchemaConnectionPrompt);
			}
			ClearSchema();
			int connections = _schema.Connections.Count, tables = _schema.Tables.Count, relations = _schema.Relations.Count, dataSets = _schema.DataSetDefs.Count;
			_schema.MergeSchema(express, connection);
			ShowCreated(connections, tables, relations, dataSets);
			return finishPage;
		}

		private Control Refuse(string message)
		{
			MessageBox.Show(message, DesignStrings.DataObjectsTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return null;
		}

		/// <summary>
		/// The counts of the objects made since the counts given.
		/// </summary>
		private void ShowCreated(int connections, int tables, int relations, int dataSets)
		{
			finishPage.ShowCounts(_schema.Connections.Count - connections, _schema.Tables.Count - tables,
				_schema.Relations.Count - relations, _schema.DataSetDefs.Count - dataSets);
		}
		#endregion

		#region Schema
		/// <summary>
		/// With "Clear existing schema" checked, removes the data set definitions, relations and
		/// tables; the connections stay, for the imported tables to use.
		/// </summary>
		private void ClearSchema()
		{
			if (!welcomePage.checkClear.Checked)
				return;
			while (_schema.DataSetDefs.Count > 0)
				_schema.DataSetDefs.Remove(_schema.DataSetDefs[0]);
			while (_schema.Relations.Count > 0)
				_schema.Relations.Remove(_schema.Relations[0]);
			while (_schema.Tables.Count > 0)
				_schema.Tables.Remove(_schema.Tables[0]);
		}

		/// <summary>
		/// The schema connection for a choice of the ADO.NET page: the schema's own connection, or
		/// a new one of the type chosen, or made from an ADO.NET connection component (of its
		/// provider's type, or else a Custom connection naming the component's provider types).
		/// </summary>
		private Connection SchemaConnection(object choice, string connectionString)
		{
			Connection connection = choice as Connection;
			if (connection != null)
				return connection;
			IDbConnection component = choice as IDbConnection;
			connection = Connection.CreateConnection(_schema, ConnectionTypeOf(choice));
			connection.Name = Schema.GetUniqueName(_schema.Connections, Consts.ConnectionCaption + "_", Consts.ConnectionCaption);
			connection.ConnectionString = connectionString;
			if (component != null && connection is C1CustomConnection)
			{
				CustomProviderInfo provider = ((C1CustomConnection)connection).CustomProviderInfo;
				IDbCommand command = component.CreateCommand();
				provider.AssemblyName = component.GetType().Assembly.GetName().Name;
				provider.ConnectionTypeName = component.GetType().FullName;
				provider.CommandTypeName = command.GetType().FullName;
				provider.ParameterTypeName = command.CreateParameter().GetType().FullName;
				command.Dispose();
			}
			return connection;
		}

		private static ConnectionTypeEnum ConnectionTypeOf(object choice)
		{
			if (choice is Connection)
				return ((Connection)choice).ConnectionType;
			if (choice is SqlConnection)
				return ConnectionTypeEnum.SqlServer;
			if (choice is OleDbConnection)
				return ConnectionTypeEnum.OleDb;
			if (choice is IDbConnection)
				return ConnectionTypeEnum.Custom;
			return (ConnectionTypeEnum)choice;
		}

		private static TableView ViewOf(DataSetDef dataSet, Table table)
		{
			foreach (TableView view in dataSet.TableViews)
			{
				if (view.Table == table)
					return view;
			}
			return null;
		}

		/// <summary>
		/// Gives the component the imported schema, inside change notifications so that the
		/// designer host records and serializes it.
		/// </summary>
		private void ApplySchema()
		{
			C1SchemaDef schemaDef = (C1SchemaDef)_schemaComponent;
			IComponentChangeService changeSvc = (IComponentChangeService)schemaDef.Site.GetService(typeof(IComponentChangeService));
			DesignTimeHelper.IncLastSchemaChangeTimestamp();
			changeSvc.OnComponentChanging(schemaDef, null);
			schemaDef.Schema = _schema;
			DesignTimeHelper.RefreshSchema(schemaDef);
			changeSvc.OnComponentChanged(schemaDef, null, null, null);
		}
		#endregion

		#region Components
		/// <summary>
		/// The components of a type on every form open in the designer, or on the schema
		/// component's own form when the host lists no designers.
		/// </summary>
		private ArrayList FindComponents(Type type)
		{
			ArrayList hosts = new ArrayList();
			IDesignerEventService designers = (IDesignerEventService)_schemaComponent.Site.GetService(typeof(IDesignerEventService));
			if (designers != null)
				hosts.AddRange(designers.Designers);
			if (hosts.Count == 0)
				hosts.Add(_schemaComponent.Site.GetService(typeof(IDesignerHost)));
			ArrayList found = new ArrayList();
			foreach (IDesignerHost host in hosts)
			{
				foreach (IComponent component in host.Container.Components)
				{
					if (type.IsInstanceOfType(component))
						found.Add(component);
				}
			}
			return found;
		}

		/// <summary>
		/// One row per component: its name, the name of its form and its type.
		/// </summary>
		internal static void ListComponents(ListView list, ArrayList components)
		{
			foreach (IComponent component in components)
			{
				IDesignerHost host = (IDesignerHost)component.Site.GetService(typeof(IDesignerHost));
				ListViewItem item = new ListViewItem(new string[] {component.Site.Name, host.RootComponent.Site.Name, component.GetType().Name});
				item.Tag = component;
				list.Items.Add(item);
			}
		}
		#endregion
	}
}
