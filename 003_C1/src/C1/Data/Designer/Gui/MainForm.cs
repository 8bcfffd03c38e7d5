using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using App.Data;
using C1.Data.Design;
using C1.Data.Designer.Common;
using C1.Data.SchemaObjects;
using C1.Util.Localization;
using Schema = C1.Data.SchemaObjects.Schema;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Main window of the schema designer: the tool windows (tables, relations, data set
	/// definitions, connections, database tables, information, output) docked around the designer
	/// tabs, and the menus and tool bar that work on the schema being edited.
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form
	{
		#region Statics

		private static MainForm _current;
		private static SchemaTreeSynchronizer _schemaController;
		private static Schema _activeSchema;

		/// <summary>
		/// The designer's main window; the tool windows and designers reach the shell through it.
		/// </summary>
		internal static MainForm Current
		{
			get { return _current; }
		}

		/// <summary>
		/// Keeps the tool windows and designers in step with the schema; it receives the schema's
		/// change notifications (Schema.Provider).
		/// </summary>
		internal static SchemaTreeSynchronizer SchemaController
		{
			get { return _schemaController; }
		}

		/// <summary>
		/// The schema being edited.
		/// </summary>
		internal static Schema ActiveSchema
		{
			get { return _activeSchema; }
		}

		/// <summary>
		/// Asks before a schema object is deleted, unless the Confirm Delete option is off.
		/// </summary>
		internal static bool ConfirmDeletion(string message)
		{
			// Current must already be set, because the option is read through it.
			if (!Current.Options.ConfirmDelete)
				return true;
			return MessageBox.Show(message, Consts.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Registry key (under HKEY_CURRENT_USER) of the designer's settings: options, recent files,
		/// window and tool-window layout.
		/// </summary>
		private const string RegistryRoot = "Software\\VelteNor\\DataObjects\\Schema Designer";
		private const string RecentFilesSection = "RecentFiles";
		private const string LayoutSection = "Layout";
		private const string SchemaFileFilter = "C1DataObjects schema files (*.c1dscm)|*.c1dscm|All files|*.*";

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuFileNew;
		private System.Windows.Forms.MenuItem menuFileOpen;
		private System.Windows.Forms.MenuItem menuFileSave;
		private System.Windows.Forms.MenuItem menuFileSaveAs;
		private System.Windows.Forms.MenuItem menuFileSep1;
		private System.Windows.Forms.MenuItem menuFileReopen;
		private System.Windows.Forms.MenuItem menuFileSep2;
		private System.Windows.Forms.MenuItem menuFileClear;
		private System.Windows.Forms.MenuItem menuFileSep3;
		private System.Windows.Forms.MenuItem menuFileExit;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuEditCut;
		private System.Windows.Forms.MenuItem menuEditCopy;
		private System.Windows.Forms.MenuItem menuEditPaste;
		private System.Windows.Forms.MenuItem menuEditDelete;
		private System.Windows.Forms.MenuItem menuView;
		private System.Windows.Forms.MenuItem menuViewTables;
		private System.Windows.Forms.MenuItem menuViewRelations;
		private System.Windows.Forms.MenuItem menuViewDataSets;
		private System.Windows.Forms.MenuItem menuViewConnections;
		private System.Windows.Forms.MenuItem menuViewDatabaseTables;
		private System.Windows.Forms.MenuItem menuViewSep1;
		private System.Windows.Forms.MenuItem menuViewSchemaGraph;
		private System.Windows.Forms.MenuItem menuViewOutput;
		private System.Windows.Forms.MenuItem menuViewInformation;
		private System.Windows.Forms.MenuItem menuSchema;
		private System.Windows.Forms.MenuItem menuSchemaConnect;
		private System.Windows.Forms.MenuItem menuSchemaImport;
		private System.Windows.Forms.MenuItem menuSchemaAddAbsent;
		private System.Windows.Forms.MenuItem menuSchemaCompare;
		private System.Windows.Forms.MenuItem menuSchemaSep1;
		private System.Windows.Forms.MenuItem menuSchemaVerify;
		private System.Windows.Forms.MenuItem menuSchemaSep2;
		private System.Windows.Forms.MenuItem menuSchemaOptions;
		private System.Windows.Forms.MenuItem menuWindow;
		private System.Windows.Forms.MenuItem menuWindowClose;
		private System.Windows.Forms.MenuItem menuWindowCloseAll;

		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.ToolBarButton openButton;
		private System.Windows.Forms.ToolBarButton saveButton;
		private System.Windows.Forms.ToolBarButton toolBarSep1;
		internal System.Windows.Forms.ToolBarButton TablesButton;
		internal System.Windows.Forms.ToolBarButton RelationsButton;
		internal System.Windows.Forms.ToolBarButton DataSetsButton;
		internal System.Windows.Forms.ToolBarButton ConnectionsButton;
		internal System.Windows.Forms.ToolBarButton InformationButton;
		private System.Windows.Forms.ToolBarButton toolBarSep2;
		private System.Windows.Forms.ToolBarButton verifyButton;
		internal System.Windows.Forms.ToolBarButton closeTabButton;

		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.StatusBarPanel statusTextPanel;
		internal System.Windows.Forms.StatusBarPanel StatusChangePanel;

		private System.Windows.Forms.Panel leftPanel;
		private System.Windows.Forms.Panel rightPanel;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Panel centerPanel;
		internal System.Windows.Forms.Panel designerPanel;
		internal System.Windows.Forms.Splitter LeftSplitter;
		internal System.Windows.Forms.Splitter RightSplitter;
		internal System.Windows.Forms.Splitter BottomSplitter;
		/// <summary>
		/// No tool window docks at the top of the main window, so this splitter is never shown.
		/// </summary>
		internal System.Windows.Forms.Splitter TopSplitter;
		private DockPanel leftDock;
		private DockPanel rightDock;
		private DockPanel bottomDock;
		internal System.Windows.Forms.TabControl DesignerTabs;

		/// <summary>
		/// Images of the schema objects and tool bar buttons, indexed by Consts.ErrorCode0..39.
		/// </summary>
		internal System.Windows.Forms.ImageList MainImages;
		/// <summary>
		/// Images of the Output window's rows, indexed by Consts.IconIndex0..10.
		/// </summary>
		private System.Windows.Forms.ImageList outputImages;

		private EntitiesListCtrl tablesWindow;
		private RelationshipsListCtrl relationsWindow;
		private DiagramsListCtrl dataSetsWindow;
		private ConnectionsListCtrl connectionsWindow;
		private System.Windows.Forms.TreeView databaseTablesWindow;
		private ObjectDescriptionCtrl informationWindow;
		internal OutputCtrl OutputWindow;
		internal ObjDescPanelCtrl ObjectDescriptionPanel;

		internal Cursor RelationshipCursor = Cursors.Cross;
		internal Cursor RelationshipIgnoreCursor = Cursors.No;

		/// <summary>
		/// The schema graph tab (all tables and relations), while it is open.
		/// </summary>
		internal DiagramDesignerCtrl ActiveDiagramDesigner;

		/// <summary>
		/// Connection strings used lately in the Connect to database dialogs, for this run.
		/// </summary>
		internal ConnectionCollection RecentConnections = new ConnectionCollection(null);

		private DesignerOptions _options = new DesignerOptions();

		/// <summary>
		/// Options of the data objects library made from the schema; they come from and go back to
		/// the component in a remoting session.
		/// </summary>
		internal DataLibraryOptions LibraryOptions = new DataLibraryOptions();

		/// <summary>
		/// File of the schema; null for a new schema and in a remoting session.
		/// </summary>
		private string _fileName;

		/// <summary>
		/// Set in a remoting session: the schema comes from and is saved back to a C1SchemaDef
		/// component in Visual Studio.
		/// </summary>
		private SharedStateBridge _bridge;
		private string _componentName;
		private bool _savedToComponent;

		#endregion

		#region Construction

		/// <summary>
		/// Creates the main window with a new schema, or with the schema of the given file (null
		/// for none).
		/// </summary>
		public MainForm(string fileName)
		{
			_current = this;
			// SchemaController must exist before CreateToolWindows, because the list windows
			// register their trees with it while being built. The statics always refer to the last
			// MainForm constructed.
			_schemaController = new SchemaTreeSynchronizer();
			// This is set before any settings are read, so the recent files and BottomHeight below
			// are read under RegistryRoot.
			ApplicationServices.RegistryPath = RegistryRoot;

			InitializeComponent();
			// At least 40 images are needed, since the tool bar uses indexes up to 21 and the tool
			// windows index by Consts.ErrorCode0..39. The output list needs 11, for
			// Consts.IconIndex0..10. Both lists must be filled before CreateToolWindows hands them
			// to the windows.
			AddPlaceholderImages(MainImages, 40);
			AddPlaceholderImages(outputImages, 11);
			CreateToolWindows();
			Localizer.Localize(this, components);

			_options.Load();
			ApplicationServices.LoadMruList(RecentFilesSection);
			ApplyOptions();
			// The current height is the fallback when no BottomHeight value is stored. The left
			// and right sides are restored later, in MainForm_Shown.
			bottomPanel.Height = Convert.ToInt32(ApplicationServices.GetRegValue(LayoutSection, "BottomHeight", bottomPanel.Height), CultureInfo.InvariantCulture);

			// An empty schema is set first, so a failed OpenSchemaFile, which keeps the current
			// schema, leaves an empty Untitled document. It runs after CreateToolWindows because
			// SetSchema clears the trees of those windows.
			SetSchema(new Schema(), null);
			if (fileName != null)
				OpenSchemaFile(fileName);
		}

		/// <summary>
		/// Creates the main window for a remoting session started by the Schema Designer verb of a
		/// C1SchemaDef component: the schema and the library options are read from the shared
		/// memory named with sessionId. Windows only.
		/// </summary>
		public static MainForm OpenRemotingSession(string sessionId)
		{
			SharedStateBridge bridge = new SharedStateBridge(sessionId);
			string componentName = "";
			string schemaXml = null;
			string optionsXml = null;
			bridge.ReadSchemaInfo(ref componentName, ref schemaXml, ref optionsXml);

			// The constructor sets the title while _bridge is still null. The UpdateTitle call
			// after the bridge and component name are set puts the component's name in the
			// caption.
			MainForm form = new MainForm(null);
			form._bridge = bridge;
			form._componentName = componentName;
			if (optionsXml != null && optionsXml.Length > 0)
				form.LibraryOptions.Xml = optionsXml;
			if (schemaXml != null && schemaXml.Length > 0)
				form.SetSchema(Schema.LoadFromStream(new MemoryStream(Encoding.UTF8.GetBytes(schemaXml)), true), null);
			form.UpdateTitle();
			return form;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Controls are docked from the end of the Controls collection backwards. The tool bar and
		/// status bar take the edges first, each splitter lands beside the panel added just after
		/// it, and centerPanel, added first, fills what is left. Inside centerPanel, DesignerTabs
		/// docks at the top before designerPanel fills the rest. Reordering these AddRange lists
		/// changes the layout.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileNew = new System.Windows.Forms.MenuItem();
			this.menuFileOpen = new System.Windows.Forms.MenuItem();
			this.menuFileSave = new System.Windows.Forms.MenuItem();
			this.menuFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuFileSep1 = new System.Windows.Forms.MenuItem();
			this.menuFileReopen = new System.Windows.Forms.MenuItem();
			this.menuFileSep2 = new System.Windows.Forms.MenuItem();
			this.menuFileClear = new System.Windows.Forms.MenuItem();
			this.menuFileSep3 = new System.Windows.Forms.MenuItem();
			this.menuFileExit = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuEditCut = new System.Windows.Forms.MenuItem();
			this.menuEditCopy = new System.Windows.Forms.MenuItem();
			this.menuEditPaste = new System.Windows.Forms.MenuItem();
			this.menuEditDelete = new System.Windows.Forms.MenuItem();
			this.menuView = new System.Windows.Forms.MenuItem();
			this.menuViewTables = new System.Windows.Forms.MenuItem();
			this.menuViewRelations = new System.Windows.Forms.MenuItem();
			this.menuViewDataSets = new System.Windows.Forms.MenuItem();
			this.menuViewConnections = new System.Windows.Forms.MenuItem();
			this.menuViewDatabaseTables = new System.Windows.Forms.MenuItem();
			this.menuViewSep1 = new System.Windows.Forms.MenuItem();
			this.menuViewSchemaGraph = new System.Windows.Forms.MenuItem();
			this.menuViewOutput = new System.Windows.Forms.MenuItem();
			this.menuViewInformation = new System.Windows.Forms.MenuItem();
			this.menuSchema = new System.Windows.Forms.MenuItem();
			this.menuSchemaConnect = new System.Windows.Forms.MenuItem();
			this.menuSchemaImport = new System.Windows.Forms.MenuItem();
			this.menuSchemaAddAbsent = new System.Windows.Forms.MenuItem();
			this.menuSchemaCompare = new System.Windows.Forms.MenuItem();
			this.menuSchemaSep1 = new System.Windows.Forms.MenuItem();
			this.menuSchemaVerify = new System.Windows.Forms.MenuItem();
			this.menuSchemaSep2 = new System.Windows.Forms.MenuItem();
			this.menuSchemaOptions = new System.Windows.Forms.MenuItem();
			this.menuWindow = new System.Windows.Forms.MenuItem();
			this.menuWindowClose = new System.Windows.Forms.MenuItem();
			this.menuWindowCloseAll = new System.Windows.Forms.MenuItem();
			this.MainImages = new System.Windows.Forms.ImageList(this.components);
			this.outputImages = new System.Windows.Forms.ImageList(this.components);
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.openButton = new System.Windows.Forms.ToolBarButton();
			this.saveButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarSep1 = new System.Windows.Forms.ToolBarButton();
			this.TablesButton = new System.Windows.Forms.ToolBarButton();
			this.RelationsButton = new System.Windows.Forms.ToolBarButton();
			this.DataSetsButton = new System.Windows.Forms.ToolBarButton();
			this.ConnectionsButton = new System.Windows.Forms.ToolBarButton();
			this.InformationButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarSep2 = new System.Windows.Forms.ToolBarButton();
			this.verifyButton = new System.Windows.Forms.ToolBarButton();
			this.closeTabButton = new System.Windows.Forms.ToolBarButton();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusTextPanel = new System.Windows.Forms.StatusBarPanel();
			this.StatusChangePanel = new System.Windows.Forms.StatusBarPanel();
			this.leftPanel = new System.Windows.Forms.Panel();
			this.rightPanel = new System.Windows.Forms.Panel();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.centerPanel = new System.Windows.Forms.Panel();
			this.designerPanel = new System.Windows.Forms.Panel();
			this.LeftSplitter = new System.Windows.Forms.Splitter();
			this.RightSplitter = new System.Windows.Forms.Splitter();
			this.BottomSplitter = new System.Windows.Forms.Splitter();
			this.TopSplitter = new System.Windows.Forms.Splitter();
			this.leftDock = new DockPanel();
			this.rightDock = new DockPanel();
			this.bottomDock = new DockPanel();
			this.DesignerTabs = new System.Windows.Forms.TabControl();
			((System.ComponentModel.ISupportInitialize)(this.statusTextPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusChangePanel)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFile,
																					 this.menuEdit,
																					 this.menuView,
																					 this.menuSchema,
																					 this.menuWindow});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileNew,
																					 this.menuFileOpen,
																					 this.menuFileSave,
																					 this.menuFileSaveAs,
																					 this.menuFileSep1,
																					 this.menuFileReopen,
																					 this.menuFileSep2,
																					 this.menuFileClear,
																					 this.menuFileSep3,
																					 this.menuFileExit});
			this.menuFile.Text = "&File";
			this.menuFileNew.Index = 0;
			this.menuFileNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
			this.menuFileNew.Text = "&New";
			this.menuFileNew.Click += new System.EventHandler(this.menuFileNew_Click);
			this.menuFileOpen.Index = 1;
			this.menuFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menuFileOpen.Text = "&Open...";
			this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
			this.menuFileSave.Index = 2;
			this.menuFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.menuFileSave.Text = "&Save";
			this.menuFileSave.Click += new System.EventHandler(this.menuFileSave_Click);
			this.menuFileSaveAs.Index = 3;
			this.menuFileSaveAs.Text = "Sa&ve as...";
			this.menuFileSaveAs.Click += new System.EventHandler(this.menuFileSaveAs_Click);
			this.menuFileSep1.Index = 4;
			this.menuFileSep1.Text = "-";
			this.menuFileReopen.Index = 5;
			this.menuFileReopen.Text = "Reopen";
			this.menuFileSep2.Index = 6;
			this.menuFileSep2.Text = "-";
			this.menuFileClear.Index = 7;
			this.menuFileClear.Text = "Cl&ear schema...";
			this.menuFileClear.Click += new System.EventHandler(this.menuFileClear_Click);
			this.menuFileSep3.Index = 8;
			this.menuFileSep3.Text = "-";
			this.menuFileExit.Index = 9;
			this.menuFileExit.Text = "E&xit";
			this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuEditCut,
																					 this.menuEditCopy,
																					 this.menuEditPaste,
																					 this.menuEditDelete});
			this.menuEdit.Text = "&Edit";
			this.menuEditCut.Index = 0;
			this.menuEditCut.Text = "&Cut";
			this.menuEditCut.Click += new System.EventHandler(this.menuEditCommand_Click);
			this.menuEditCopy.Index = 1;
			this.menuEditCopy.Text = "C&opy";
			this.menuEditCopy.Click += new System.EventHandler(this.menuEditCommand_Click);
			this.menuEditPaste.Index = 2;
			this.menuEditPaste.Text = "&Paste";
			this.menuEditPaste.Click += new System.EventHandler(this.menuEditCommand_Click);
			this.menuEditDelete.Index = 3;
			this.menuEditDelete.Text = "&Delete";
			this.menuEditDelete.Click += new System.EventHandler(this.menuEditCommand_Click);
			// 
			// menuView
			// 
			this.menuView.Index = 2;
			this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuViewTables,
																					 this.menuViewRelations,
																					 this.menuViewDataSets,
																					 this.menuViewConnections,
																					 this.menuViewDatabaseTables,
																					 this.menuViewSep1,
																					 this.menuViewSchemaGraph,
																					 this.menuViewOutput,
																					 this.menuViewInformation});
			this.menuView.Text = "&View";
			this.menuView.Popup += new System.EventHandler(this.menuView_Popup);
			this.menuViewTables.Index = 0;
			this.menuViewTables.Text = "&Tables";
			this.menuViewTables.Click += new System.EventHandler(this.menuViewWindow_Click);
			this.menuViewRelations.Index = 1;
			this.menuViewRelations.Text = "&Relations";
			this.menuViewRelations.Click += new System.EventHandler(this.menuViewWindow_Click);
			this.menuViewDataSets.Index = 2;
			this.menuViewDataSets.Text = "&DataSets";
			this.menuViewDataSets.Click += new System.EventHandler(this.menuViewWindow_Click);
			this.menuViewConnections.Index = 3;
			this.menuViewConnections.Text = "&Connections";
			this.menuViewConnections.Click += new System.EventHandler(this.menuViewWindow_Click);
			this.menuViewDatabaseTables.Index = 4;
			this.menuViewDatabaseTables.Text = "Data&base tables";
			this.menuViewDatabaseTables.Click += new System.EventHandler(this.menuViewWindow_Click);
			this.menuViewSep1.Index = 5;
			this.menuViewSep1.Text = "-";
			this.menuViewSchemaGraph.Index = 6;
			this.menuViewSchemaGraph.Text = "&Schema graph";
			this.menuViewSchemaGraph.Click += new System.EventHandler(this.menuViewSchemaGraph_Click);
			this.menuViewOutput.Index = 7;
			this.menuViewOutput.Text = "Output";
			this.menuViewOutput.Click += new System.EventHandler(this.menuViewWindow_Click);
			this.menuViewInformation.Index = 8;
			this.menuViewInformation.Text = "Information";
			this.menuViewInformation.Click += new System.EventHandler(this.menuViewWindow_Click);
			// 
			// menuSchema
			// 
			this.menuSchema.Index = 3;
			this.menuSchema.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuSchemaConnect,
																					   this.menuSchemaImport,
																					   this.menuSchemaAddAbsent,
																					   this.menuSchemaCompare,
																					   this.menuSchemaSep1,
																					   this.menuSchemaVerify,
																					   this.menuSchemaSep2,
																					   this.menuSchemaOptions});
			this.menuSchema.Text = "&Schema";
			this.menuSchemaConnect.Index = 0;
			this.menuSchemaConnect.Text = "&Connect to database...";
			this.menuSchemaConnect.Click += new System.EventHandler(this.menuSchemaConnect_Click);
			this.menuSchemaImport.Index = 1;
			this.menuSchemaImport.Text = "&Import database structure...";
			this.menuSchemaImport.Click += new System.EventHandler(this.menuSchemaImport_Click);
			this.menuSchemaAddAbsent.Index = 2;
			this.menuSchemaAddAbsent.Text = "Add absent database objects...";
			this.menuSchemaAddAbsent.Click += new System.EventHandler(this.menuSchemaAddAbsent_Click);
			this.menuSchemaCompare.Index = 3;
			this.menuSchemaCompare.Text = "Compare schema with database structure...";
			this.menuSchemaCompare.Click += new System.EventHandler(this.menuSchemaCompare_Click);
			this.menuSchemaSep1.Index = 4;
			this.menuSchemaSep1.Text = "-";
			this.menuSchemaVerify.Index = 5;
			this.menuSchemaVerify.Text = "&Verify schema";
			this.menuSchemaVerify.Click += new System.EventHandler(this.menuSchemaVerify_Click);
			this.menuSchemaSep2.Index = 6;
			this.menuSchemaSep2.Text = "-";
			this.menuSchemaOptions.Index = 7;
			this.menuSchemaOptions.Text = "&Options...";
			this.menuSchemaOptions.Click += new System.EventHandler(this.menuSchemaOptions_Click);
			// 
			// menuWindow
			// 
			this.menuWindow.Index = 4;
			this.menuWindow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuWindowClose,
																					   this.menuWindowCloseAll});
			this.menuWindow.Text = "&Window";
			this.menuWindowClose.Index = 0;
			this.menuWindowClose.Text = "&Close page";
			this.menuWindowClose.Click += new System.EventHandler(this.menuWindowClose_Click);
			this.menuWindowCloseAll.Index = 1;
			this.menuWindowCloseAll.Text = "Close All";
			this.menuWindowCloseAll.Click += new System.EventHandler(this.menuWindowCloseAll_Click);
			// 
			// MainImages, outputImages (filled in the constructor)
			// 
			this.MainImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.MainImages.ImageSize = new System.Drawing.Size(16, 16);
			this.outputImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.outputImages.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.openButton,
																					   this.saveButton,
																					   this.toolBarSep1,
																					   this.TablesButton,
																					   this.RelationsButton,
																					   this.DataSetsButton,
																					   this.ConnectionsButton,
																					   this.InformationButton,
																					   this.toolBarSep2,
																					   this.verifyButton,
																					   this.closeTabButton});
			this.toolBar.ImageList = this.MainImages;
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.TabStop = false;
			this.toolBar.Wrappable = false;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			this.openButton.ImageIndex = 0;
			this.openButton.ToolTipText = Consts.ReadSchemaTooltip;
			this.saveButton.ImageIndex = 1;
			this.saveButton.ToolTipText = Consts.SaveSchemaTooltip;
			this.toolBarSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.TablesButton.ImageIndex = 5;
			this.TablesButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.TablesButton.ToolTipText = Consts.ToggleTablesWindowTooltip;
			this.RelationsButton.ImageIndex = 12;
			this.RelationsButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.RelationsButton.ToolTipText = Consts.ToggleRelationsWindowTooltip;
			this.DataSetsButton.ImageIndex = 10;
			this.DataSetsButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.DataSetsButton.ToolTipText = Consts.ToggleDataSetsWindowTooltip;
			this.ConnectionsButton.ImageIndex = 21;
			this.ConnectionsButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.ConnectionsButton.ToolTipText = Consts.ToggleConnectionsWindowTooltip;
			this.InformationButton.ImageIndex = 7;
			this.InformationButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.InformationButton.ToolTipText = Consts.ToggleInformationWindowTooltip;
			this.toolBarSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.verifyButton.ImageIndex = 8;
			this.verifyButton.ToolTipText = Consts.VerifySchemaTooltip;
			this.closeTabButton.Enabled = false;
			this.closeTabButton.ImageIndex = 11;
			this.closeTabButton.ToolTipText = Consts.CloseWindowTooltip;
			// 
			// statusBar
			// 
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.statusTextPanel,
																						 this.StatusChangePanel});
			this.statusBar.ShowPanels = true;
			this.statusTextPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.StatusChangePanel.Width = 80;
			// 
			// leftPanel, LeftSplitter
			// 
			this.leftPanel.Controls.Add(this.leftDock);
			this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPanel.Name = "leftPanel";
			this.leftPanel.Size = new System.Drawing.Size(220, 600);
			this.leftDock.Dock = System.Windows.Forms.DockStyle.Fill;
			this.leftDock.Size = new System.Drawing.Size(220, 600);
			this.LeftSplitter.Dock = System.Windows.Forms.DockStyle.Left;
			this.LeftSplitter.Width = 4;
			this.LeftSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.OnSplitterMoved);
			// 
			// rightPanel, RightSplitter
			// 
			this.rightPanel.Controls.Add(this.rightDock);
			this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightPanel.Name = "rightPanel";
			this.rightPanel.Size = new System.Drawing.Size(220, 600);
			this.rightDock.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightDock.Size = new System.Drawing.Size(220, 600);
			this.RightSplitter.Dock = System.Windows.Forms.DockStyle.Right;
			this.RightSplitter.Width = 4;
			this.RightSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.OnSplitterMoved);
			// 
			// bottomPanel, BottomSplitter
			// 
			this.bottomPanel.Controls.Add(this.bottomDock);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(552, 150);
			this.bottomDock.Dock = System.Windows.Forms.DockStyle.Fill;
			this.bottomDock.Size = new System.Drawing.Size(552, 150);
			this.BottomSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.BottomSplitter.Height = 4;
			this.BottomSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.OnSplitterMoved);
			this.TopSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.TopSplitter.Height = 4;
			// 
			// centerPanel: the designer tabs above the designer of the selected tab
			// 
			this.centerPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.designerPanel,
																					  this.DesignerTabs});
			this.centerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.centerPanel.Name = "centerPanel";
			this.DesignerTabs.Dock = System.Windows.Forms.DockStyle.Top;
			this.DesignerTabs.Height = 22;
			this.DesignerTabs.Name = "DesignerTabs";
			this.DesignerTabs.TabStop = false;
			this.DesignerTabs.Visible = false;
			this.DesignerTabs.SelectedIndexChanged += new System.EventHandler(this.DesignerTabs_SelectedIndexChanged);
			this.designerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.designerPanel.Name = "designerPanel";
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(1000, 700);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.centerPanel,
																		  this.BottomSplitter,
																		  this.bottomPanel,
																		  this.RightSplitter,
																		  this.rightPanel,
																		  this.LeftSplitter,
																		  this.leftPanel,
																		  this.statusBar,
																		  this.toolBar});
			this.Menu = this.mainMenu;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			((System.ComponentModel.ISupportInitialize)(this.statusTextPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.StatusChangePanel)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Creates the tool windows and docks them: tables, relations, data sets and connections
		/// on the left, database tables and information on the right, output at the bottom. The
		/// list windows register their trees with SchemaController and take MainImages in their
		/// constructors, so both must exist first.
		/// </summary>
		private void CreateToolWindows()
		{
			tablesWindow = new EntitiesListCtrl();
			relationsWindow = new RelationshipsListCtrl();
			dataSetsWindow = new DiagramsListCtrl();
			connectionsWindow = new ConnectionsListCtrl();

			databaseTablesWindow = new TreeView();
			databaseTablesWindow.HideSelection = false;
			databaseTablesWindow.ImageList = MainImages;
			databaseTablesWindow.Text = Consts.DatabaseTablesCaption;
			// SchemaController gets this tree to fill, and SetSchema clears it when the schema
			// changes.
			SchemaController.DataSetTablesTree = databaseTablesWindow;

			informationWindow = new ObjectDescriptionCtrl();
			// This is taken here because SetSchema, called later in the constructor, clears
			// ObjectDescriptionPanel.InspectedObject.
			ObjectDescriptionPanel = informationWindow.DescPanel;

			OutputWindow = new OutputCtrl();
			OutputWindow.Text = Consts.OutputCaption;
			OutputWindow.VerificationTree.ImageList = outputImages;
			OutputWindow.DiffTree.ImageList = outputImages;

			// A window docked with DockStyle.Top goes above the ones docked before it, and each
			// split halves the space, so the windows are paired first to get four equal parts.
			DockPanel leftTop = new DockPanel();
			leftTop.ManualDock(relationsWindow, DockStyle.Top);
			leftTop.ManualDock(tablesWindow, DockStyle.Top);
			DockPanel leftBottom = new DockPanel();
			leftBottom.ManualDock(connectionsWindow, DockStyle.Top);
			leftBottom.ManualDock(dataSetsWindow, DockStyle.Top);
			leftDock.ManualDock(leftBottom, DockStyle.Top);
			leftDock.ManualDock(leftTop, DockStyle.Top);

			rightDock.ManualDock(informationWindow, DockStyle.Top);
			rightDock.ManualDock(databaseTablesWindow, DockStyle.Top);

			bottomDock.ManualDock(OutputWindow, DockStyle.Top);
		}

		/// <summary>
		/// The repository has no image files: each image is a plain coloured square, a different
		/// colour per index.
		/// </summary>
		private static void AddPlaceholderImages(ImageList list, int count)
		{
			for (int i = 0; i < count; i++)
			{
				Bitmap image = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(image))
				using (Brush brush = new SolidBrush(Color.FromArgb(60 + i * 53 % 180, 60 + i * 97 % 180, 60 + i * 151 % 180)))
				{
					g.FillRectangle(brush, 3, 3, 10, 10);
					g.DrawRectangle(Pens.DimGray, 3, 3, 10, 10);
				}
				list.Images.Add(image);
			}
		}

		#endregion

		#region Shell members used by the tool windows and designers

		internal DesignerOptions Options
		{
			get { return _options; }
		}

		/// <summary>
		/// The schema object of the designer in the selected tab, or null.
		/// </summary>
		internal object SelectedSchemaObject
		{
			get
			{
				if (DesignerTabs.SelectedTab == null)
					return null;
				// Every tab's Tag is its SchemaItemDesignerBaseCtrl, and the casts here and in the
				// other tab loops rely on that.
				return ((SchemaItemDesignerBaseCtrl)DesignerTabs.SelectedTab.Tag).SchemaObject;
			}
		}

		/// <summary>
		/// The caption is the schema's file name (or Untitled, or the component's name in a
		/// remoting session) followed by the program title.
		/// </summary>
		internal void UpdateTitle()
		{
			Text = DocumentName + " - " + Consts.AppTitle;
		}

		private string DocumentName
		{
			get
			{
				if (_bridge != null)
					return _componentName;
				if (_fileName == null)
					return Consts.UntitledCaption;
				return Path.GetFileName(_fileName);
			}
		}

		internal SchemaItemDesignerBaseCtrl FindDesignerForObject(object schemaObject)
		{
			foreach (TabPage page in DesignerTabs.TabPages)
			{
				SchemaItemDesignerBaseCtrl designer = (SchemaItemDesignerBaseCtrl)page.Tag;
				// == on object compares references, so only the very instance being edited
				// matches, not an equal copy.
				if (designer.SchemaObject == schemaObject)
					return designer;
			}
			return null;
		}

		/// <summary>
		/// Brings the open designer of the object to the front, switched to the given view unless
		/// it is Undefined. Returns false when no designer of the object is open.
		/// </summary>
		internal bool ShowObjectDesignerTab(object schemaObject, GuiStateEnum guiState)
		{
			SchemaItemDesignerBaseCtrl designer = FindDesignerForObject(schemaObject);
			if (designer == null)
				return false;
			if (guiState != GuiStateEnum.Undefined)
				designer.ActiveView = guiState;
			designer.ShowInEditorHost();
			return true;
		}

		internal bool ShowObjectDesigner(object schemaObject)
		{
			return ShowObjectDesignerTab(schemaObject, GuiStateEnum.Undefined);
		}

		internal void CloseObjectDesigner(object schemaObject)
		{
			SchemaItemDesignerBaseCtrl designer = FindDesignerForObject(schemaObject);
			if (designer != null)
				CloseDesigner(designer);
		}

		/// <summary>
		/// Closes every designer tab but the schema graph.
		/// </summary>
		internal void CloseNonDiagramTabs()
		{
			// The loop runs from the end because CloseDesigner removes the page, which shifts the
			// indexes of the pages after it.
			for (int i = DesignerTabs.TabPages.Count - 1; i >= 0; i--)
			{
				SchemaItemDesignerBaseCtrl designer = (SchemaItemDesignerBaseCtrl)DesignerTabs.TabPages[i].Tag;
				if (designer != ActiveDiagramDesigner)
					CloseDesigner(designer);
			}
		}

		/// <summary>
		/// Called when a docked side of the window is shown, hidden or resized: lays the window
		/// out again so the designer area takes the space left.
		/// </summary>
		internal void OnSplitterMoved(object sender, SplitterEventArgs e)
		{
			PerformLayout();
		}

		#endregion

		#region Designer tabs

		private void DesignerTabs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (DesignerTabs.SelectedTab != null)
				((SchemaItemDesignerBaseCtrl)DesignerTabs.SelectedTab.Tag).ShowInEditorHost();
		}

		private void CloseDesigner(SchemaItemDesignerBaseCtrl designer)
		{
			// This is cleared before the tab goes, so ToggleSchemaGraph and the View menu see the
			// schema graph as closed.
			if (designer == ActiveDiagramDesigner)
				ActiveDiagramDesigner = null;
			DesignerTabs.TabPages.Remove(designer.HostTabPage);
			designerPanel.Controls.Remove(designer);
			designer.Dispose();

			if (DesignerTabs.TabPages.Count == 0)
			{
				DesignerTabs.Visible = false;
				closeTabButton.Enabled = false;
			}
			else if (designerPanel.Controls.Count == 0)
			{
				// The closed designer was the one shown: show the tab that is selected now.
				if (DesignerTabs.SelectedIndex < 0)
					DesignerTabs.SelectedIndex = 0;
				((SchemaItemDesignerBaseCtrl)DesignerTabs.SelectedTab.Tag).ShowInEditorHost();
			}
		}

		private void CloseAllDesigners()
		{
			// The loop runs from the end because each close removes a page and shifts the later
			// indexes.
			for (int i = DesignerTabs.TabPages.Count - 1; i >= 0; i--)
				CloseDesigner((SchemaItemDesignerBaseCtrl)DesignerTabs.TabPages[i].Tag);
		}

		/// <summary>
		/// Opens the schema graph tab, or closes it when it is open.
		/// </summary>
		private void ToggleSchemaGraph()
		{
			if (ActiveDiagramDesigner != null)
			{
				CloseDesigner(ActiveDiagramDesigner);
				return;
			}
			ActiveDiagramDesigner = new DiagramDesignerCtrl();
			ActiveDiagramDesigner.DiagramMode = false;
			ActiveDiagramDesigner.SchemaObject = ActiveSchema;
			ActiveDiagramDesigner.InitDone = true;
			ActiveDiagramDesigner.RefreshObjectInfo(true);
			ActiveDiagramDesigner.ShowInEditorHost();
		}

		#endregion

		#region Schema and files

		/// <summary>
		/// Makes schema the edited schema: the designers of the old one are closed, the schema's
		/// change notifications go to SchemaController, and the tool windows are filled anew.
		/// </summary>
		private void SetSchema(Schema schema, string fileName)
		{
			// The designers edit objects of the old schema, so they are closed before it is
			// replaced. Clearing the old schema's Provider stops its changes from reaching
			// SchemaController.
			CloseAllDesigners();
			if (_activeSchema != null)
				_activeSchema.Provider = null;
			_activeSchema = schema;
			_fileName = fileName;
			schema.Provider = SchemaController;
			SchemaController.Schema = schema;
			SchemaController.ActiveConnection = null;

			SchemaController.RefreshAllTables();
			SchemaController.RefreshRelationsTree();
			SchemaController.RefreshDataSetDefsTree();
			SchemaController.RefreshConnectionsTree();
			databaseTablesWindow.Nodes.Clear();
			OutputWindow.VerificationTree.Nodes.Clear();
			OutputWindow.DiffTree.Nodes.Clear();
			ObjectDescriptionPanel.InspectedObject = null;

			// false marks the schema as unchanged. ConfirmSaveChanges asks to save only while
			// SchemaController.HasStatusText is set.
			SchemaController.SetStatusText(false);
			UpdateTitle();
		}

		/// <summary>
		/// Loads the schema file; on failure the error is shown and the current schema stays.
		/// </summary>
		internal bool OpenSchemaFile(string fileName)
		{
			Schema schema;
			try
			{
				schema = Schema.LoadFromFile(fileName, true);
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, Consts.LoadSchemaErrorMessage, ex.Message),
					Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			SetSchema(schema, fileName);
			ApplicationServices.AddToRecentFilesList(fileName);
			RefreshRecentFilesMenu();
			return true;
		}

		/// <summary>
		/// Verifies the schema and saves it to fileName, or back to the component in a remoting
		/// session when fileName is null. A schema with errors is saved only if the user agrees.
		/// </summary>
		internal bool SaveSchema(string fileName)
		{
			// Thanks to short-circuit evaluation, the prompt appears only when verification found
			// errors. Declining returns false and leaves the schema unsaved.
			if (!VerifySchema() &&
				MessageBox.Show(Consts.VerificationFailedPrompt, Consts.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				return false;
			try
			{
				// Only SaveCommand passes null, and only in a remoting session, so _bridge is set
				// here.
				if (fileName == null)
				{
					MemoryStream stream = new MemoryStream();
					ActiveSchema.Save(stream);
					_bridge.WriteSchemaInfo(Encoding.UTF8.GetString(stream.ToArray()), LibraryOptions.Xml);
					// The component reloads the schema and sets the state back to Idle.
					_bridge.SetState(SharedStateBridge.DesignState.Requested);
					// OnClosing reads this flag to tell the component to apply the saved schema.
					_savedToComponent = true;
				}
				else
				{
					ActiveSchema.Save(fileName);
					// _fileName changes only after the file was written, so a failed Save as keeps
					// the old name.
					_fileName = fileName;
					ApplicationServices.AddToRecentFilesList(fileName);
					RefreshRecentFilesMenu();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, Consts.SaveSchemaErrorMessage, ex.Message),
					Consts.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// This is reached only after a successful save: the changed mark is cleared, and the
			// title shows a new file name.
			SchemaController.SetStatusText(false);
			UpdateTitle();
			return true;
		}

		private bool SaveCommand()
		{
			// With neither a file nor a component there is nowhere to save, so Save acts as Save
			// as. In a remoting session Save as writes a file, but the title keeps the component's
			// name because DocumentName checks _bridge first.
			if (_bridge == null && _fileName == null)
				return SaveAsCommand();
			return SaveSchema(_bridge != null ? null : _fileName);
		}

		private bool SaveAsCommand()
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.Filter = SchemaFileFilter;
				dialog.DefaultExt = "c1dscm";
				dialog.FileName = _fileName;
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return false;
				return SaveSchema(dialog.FileName);
			}
		}

		/// <summary>
		/// With unsaved changes, asks whether to save them. Returns false when the user cancels
		/// or the save fails.
		/// </summary>
		private bool ConfirmSaveChanges()
		{
			if (!SchemaController.HasStatusText)
				return true;
			DialogResult result = MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, Consts.SaveChangesPrompt, DocumentName),
				Consts.AppTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (result == DialogResult.Cancel)
				return false;
			// No discards the changes. Yes returns false when the save is cancelled or fails,
			// which stops the New, Open, Reopen or close.
			if (result == DialogResult.Yes)
				return SaveCommand();
			return true;
		}

		/// <summary>
		/// Fills File, Reopen with the recent files, newest first.
		/// </summary>
		private void RefreshRecentFilesMenu()
		{
			menuFileReopen.MenuItems.Clear();
			foreach (string fileName in ApplicationServices.MruList)
				menuFileReopen.MenuItems.Add(fileName, new EventHandler(menuFileReopenItem_Click));
			if (menuFileReopen.MenuItems.Count == 0)
				menuFileReopen.MenuItems.Add(Consts.EmptyCaption).Enabled = false;
		}

		/// <summary>
		/// Verifies the schema into the Output window: one row per object with findings and its
		/// findings below it, between the start and the total rows. A double click on a row opens
		/// the designer of its object. Returns false when errors were found.
		/// </summary>
		internal bool VerifySchema()
		{
			SchemaChecker checker = new SchemaChecker(ActiveSchema);
			checker.Validate();

			TreeView tree = OutputWindow.VerificationTree;
			tree.BeginUpdate();
			tree.Nodes.Clear();
			TreeNode objectNode = null;
			for (int i = 0; i < checker.CodeDetails.Count; i++)
			{
				int code = (int)checker.CodeDetails[i];
				TreeNode node = new TreeNode(Consts.FormatMessage(checker, i));
				// Both indexes are set so that the row keeps its icon when selected.
				node.ImageIndex = node.SelectedImageIndex = Consts.GetIconIndex(code);
				node.Tag = checker.SourceDetails[i];
				// Container rows go at the top level, and every other row goes under the latest
				// object row. Findings before the first object row, or after the end row, stay at
				// the top level.
				if (checker.IsContainerCode(code))
				{
					tree.Nodes.Add(node);
					// The start and end rows have no object.
					objectNode = node.Tag != null ? node : null;
				}
				else if (objectNode != null)
					objectNode.Nodes.Add(node);
				else
					tree.Nodes.Add(node);
			}
			tree.ExpandAll();
			tree.EndUpdate();

			OutputWindow.SelectVerificationMode();
			// The Output window is shown even when the user had hidden it.
			DockPanel.ShowToolWindow(OutputWindow, true);
			// Only ErrorCount decides the result; findings not counted there do not make
			// verification fail.
			return checker.ErrorCount == 0;
		}

		private void ApplyOptions()
		{
			statusBar.Visible = _options.ShowStatusBar;
			toolBar.Visible = _options.ShowToolBar;
			ApplicationServices.MruMaxCount = _options.RecentFilesCount;
			RefreshRecentFilesMenu();
		}

		#endregion

		#region Window events

		/// <summary>
		/// The window's bounds are restored once its handle exists; before that, Mono lays the
		/// tool bar out taller than it is.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			ApplicationServices.LoadFormState(this);
		}

		/// <summary>
		/// The tool-window layout is restored once the window is on screen: DockPanel sizes the
		/// windows from their visibility and the panels' real sizes.
		/// </summary>
		private void MainForm_Shown(object sender, System.EventArgs e)
		{
			// These keys must match the ones OnClosing saves.
			leftDock.LoadClientDimentions(LayoutKey("Left"));
			rightDock.LoadClientDimentions(LayoutKey("Right"));
		}

		/// <summary>
		/// Asks to save changes; then ends a remoting session (Completed makes the component
		/// apply the last saved schema, Closed ends it without reloading) and stores the settings.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// base.OnClosing raises Closing first, so a handler there can cancel before the user
			// is asked to save.
			base.OnClosing(e);
			if (e.Cancel)
				return;
			if (!ConfirmSaveChanges())
			{
				e.Cancel = true;
				return;
			}
			// The component is told only once the close is certain, after the save prompt; a
			// cancelled close leaves the session running.
			if (_bridge != null)
				_bridge.SetState(_savedToComponent ? SharedStateBridge.DesignState.Completed : SharedStateBridge.DesignState.Closed);

			ApplicationServices.SaveFormState(this);
			// These keys must match the ones MainForm_Shown loads.
			leftDock.SaveClientDimentions(LayoutKey("Left"));
			rightDock.SaveClientDimentions(LayoutKey("Right"));
			ApplicationServices.SetRegValue(LayoutSection, "BottomHeight", bottomPanel.Height);
			ApplicationServices.SaveMruList(RecentFilesSection);
			_options.Save();
		}

		private static string LayoutKey(string side)
		{
			// LayoutKey("Left") is RegistryRoot followed by \Layout\Left. The dock panels take
			// this full path, not a section name.
			return RegistryRoot + "\\" + LayoutSection + "\\" + side;
		}

		#endregion

		#region Menu and tool bar commands

		private void menuFileNew_Click(object sender, System.EventArgs e)
		{
			if (ConfirmSaveChanges())
				SetSchema(new Schema(), null);
		}

		private void menuFileOpen_Click(object sender, System.EventArgs e)
		{
			if (!ConfirmSaveChanges())
				return;
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = SchemaFileFilter;
				dialog.Title = Localizer.GetString("Open schema file");
				if (dialog.ShowDialog(this) == DialogResult.OK)
					OpenSchemaFile(dialog.FileName);
			}
		}

		private void menuFileReopenItem_Click(object sender, System.EventArgs e)
		{
			if (ConfirmSaveChanges())
				OpenSchemaFile(((MenuItem)sender).Text);
		}

		private void menuFileSave_Click(object sender, System.EventArgs e)
		{
			SaveCommand();
		}

		private void menuFileSaveAs_Click(object sender, System.EventArgs e)
		{
			SaveAsCommand();
		}

		private void menuFileClear_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(Consts.ClearAllObjectsPrompt, Consts.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return;
			// The file name is kept and the cleared schema is marked changed, so Save overwrites
			// the same file and closing asks to save. The prompt above takes the place of
			// ConfirmSaveChanges here.
			SetSchema(new Schema(), _fileName);
			SchemaController.SetStatusText(true);
		}

		private void menuFileExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Cut, Copy, Paste and Delete go to the tool window or diagram that holds the focus.
		/// </summary>
		private void menuEditCommand_Click(object sender, System.EventArgs e)
		{
			Control focused = ActiveControl;
			// This descends through nested container controls to the innermost focused control,
			// then walks up its parents. The first tool window or diagram found gets the command;
			// with neither, nothing happens.
			while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
				focused = ((ContainerControl)focused).ActiveControl;

			for (Control c = focused; c != null; c = c.Parent)
			{
				ToolWindowBaseCtrl toolWindow = c as ToolWindowBaseCtrl;
				if (toolWindow != null)
				{
					// Only the four Edit items use this handler, so anything other than Cut, Copy
					// or Paste is Delete.
					if (sender == menuEditCut)
						toolWindow.OnCutMenuClick(sender, e);
					else if (sender == menuEditCopy)
						toolWindow.OnCopyMenuClick(sender, e);
					else if (sender == menuEditPaste)
						toolWindow.OnPasteMenuClick(sender, e);
					else
						toolWindow.OnDeleteMenuClick(sender, e);
					return;
				}
				DiagramDesignerCtrl diagram = c as DiagramDesignerCtrl;
				if (diagram != null)
				{
					if (sender == menuEditCut)
						diagram.Cut();
					else if (sender == menuEditCopy)
						diagram.Copy();
					else if (sender == menuEditPaste)
						diagram.Paste();
					else
						diagram.Delete();
					return;
				}
			}
		}

		private void menuView_Popup(object sender, System.EventArgs e)
		{
			menuViewTables.Checked = tablesWindow.Visible;
			menuViewRelations.Checked = relationsWindow.Visible;
			menuViewDataSets.Checked = dataSetsWindow.Visible;
			menuViewConnections.Checked = connectionsWindow.Visible;
			menuViewDatabaseTables.Checked = databaseTablesWindow.Visible;
			menuViewSchemaGraph.Checked = ActiveDiagramDesigner != null;
			menuViewOutput.Checked = OutputWindow.Visible;
			menuViewInformation.Checked = informationWindow.Visible;
		}

		private void menuViewWindow_Click(object sender, System.EventArgs e)
		{
			// Only the View items wired to this handler reach it, so the last branch is
			// Information.
			if (sender == menuViewTables)
				ToggleToolWindow(tablesWindow);
			else if (sender == menuViewRelations)
				ToggleToolWindow(relationsWindow);
			else if (sender == menuViewDataSets)
				ToggleToolWindow(dataSetsWindow);
			else if (sender == menuViewConnections)
				ToggleToolWindow(connectionsWindow);
			else if (sender == menuViewDatabaseTables)
				ToggleToolWindow(databaseTablesWindow);
			else if (sender == menuViewOutput)
				ToggleToolWindow(OutputWindow);
			else
				ToggleToolWindow(informationWindow);
		}

		private static void ToggleToolWindow(Control window)
		{
			// Visibility flips from its current state, so the View menu and the tool bar buttons
			// perform the same toggle.
			DockPanel.ShowToolWindow(window, !window.Visible);
		}

		private void menuViewSchemaGraph_Click(object sender, System.EventArgs e)
		{
			ToggleSchemaGraph();
		}

		private void menuSchemaConnect_Click(object sender, System.EventArgs e)
		{
			using (DBConnectForm form = new DBConnectForm())
			{
				form.ChosenConnection = SchemaController.ActiveConnection;
				form.ShowDialog(this);
			}
		}

		private void menuSchemaImport_Click(object sender, System.EventArgs e)
		{
			using (DBImportForm form = new DBImportForm())
				form.ShowDialog(this);
		}

		private void menuSchemaAddAbsent_Click(object sender, System.EventArgs e)
		{
			using (ImportNewFieldsForm form = new ImportNewFieldsForm())
				form.ShowDialog(this);
		}

		private void menuSchemaCompare_Click(object sender, System.EventArgs e)
		{
			using (DiffToolForm form = new DiffToolForm())
				form.ShowDialog(this);
		}

		private void menuSchemaVerify_Click(object sender, System.EventArgs e)
		{
			VerifySchema();
		}

		/// <summary>
		/// The options are stored and applied when the dialog is closed with OK.
		/// </summary>
		private void menuSchemaOptions_Click(object sender, System.EventArgs e)
		{
			using (OptionsForm form = new OptionsForm())
			{
				if (form.ShowDialog(this) != DialogResult.OK)
					return;
			}
			_options.Save();
			ApplyOptions();
		}

		private void menuWindowClose_Click(object sender, System.EventArgs e)
		{
			if (DesignerTabs.SelectedTab != null)
				CloseDesigner((SchemaItemDesignerBaseCtrl)DesignerTabs.SelectedTab.Tag);
		}

		private void menuWindowCloseAll_Click(object sender, System.EventArgs e)
		{
			CloseAllDesigners();
		}

		private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Open goes through menuFileOpen_Click, so the save-changes prompt applies to the tool
			// bar button too.
			if (e.Button == openButton)
				menuFileOpen_Click(sender, e);
			else if (e.Button == saveButton)
				SaveCommand();
			else if (e.Button == TablesButton)
				ToggleToolWindow(tablesWindow);
			else if (e.Button == RelationsButton)
				ToggleToolWindow(relationsWindow);
			else if (e.Button == DataSetsButton)
				ToggleToolWindow(dataSetsWindow);
			else if (e.Button == ConnectionsButton)
				ToggleToolWindow(connectionsWindow);
			else if (e.Button == InformationButton)
				ToggleToolWindow(informationWindow);
			else if (e.Button == verifyButton)
				VerifySchema();
			else if (e.Button == closeTabButton)
				menuWindowClose_Click(sender, e);
		}

		#endregion
	}
}
