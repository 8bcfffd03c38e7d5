namespace C1.Data.Designer.Gui
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data.OleDb;

	/// <summary>
	///		Base control for editors of schema items shown in the designer tab area.
	/// </summary>
	public class SchemaItemDesignerBaseCtrl : System.Windows.Forms.UserControl
	{
		#region Properties

		/// <summary>
		/// The page carries this control in its Tag, so the host can find the editor from the
		/// selected tab.
		/// </summary>
		private System.Windows.Forms.TabPage	m_tpDiagram		= new TabPage();
		private object							m_SchemaObject	= null;
		/// <summary>
		/// Cleared by descendants while they fill their controls, so change handlers can tell a
		/// user edit from a refresh.
		/// </summary>
		private bool							m_bInitDone = false;
		protected internal System.Windows.Forms.Panel panelPreview;
		protected internal System.Windows.Forms.Panel panelDesign;
		private C1.Data.Designer.Common.TabStatusBar m_tabStatusBar = new C1.Data.Designer.Common.TabStatusBar();
		private bool							m_bAllowPreview = false;

		/// <summary>
		/// Init Done
		/// </summary>
		public bool InitDone
		{
			get{ return m_bInitDone; }
			set{ m_bInitDone = value; }
		}

		
		/// <summary>
		/// The page to add to the host tab control
		/// </summary>
		internal System.Windows.Forms.TabPage HostTabPage
		{
			get{ return m_tpDiagram; }
		}		

		/// <summary>
		/// Schema related object that this control is displaying/managing.
		/// </summary>
		public virtual object SchemaObject
		{
			get{ return m_SchemaObject; }
			set{ m_SchemaObject = value; }
		}
		

		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public SchemaItemDesignerBaseCtrl()
		{
			InitializeComponent();

			// The host tab control only holds the page; the Tag leads back to the editor that owns
			// it.
			m_tpDiagram.Tag = this;

			m_tabStatusBar.Parent = this;
			m_tabStatusBar.TabChanged += new EventHandler(EditorViewChanged);
			// The tab order must match the indexes used in EditorViewChanged and ActiveView: 0 is
			// design, 1 is preview.
			m_tabStatusBar.Tabs = new string[]{App.Data.Consts.DesignCaption, App.Data.Consts.PreviewDataCaption};
		}
		#endregion

		#region Implementation (Dispose, InitializeComponent, etc.)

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

		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelDesign = new System.Windows.Forms.Panel();
			this.panelPreview = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// panelDesign
			// 
			this.panelDesign.Location = new System.Drawing.Point(8, 8);
			this.panelDesign.Name = "panelDesign";
			this.panelDesign.Size = new System.Drawing.Size(288, 328);
			this.panelDesign.TabIndex = 0;
			// 
			// panelPreview
			// 
			this.panelPreview.Location = new System.Drawing.Point(304, 8);
			this.panelPreview.Name = "panelPreview";
			this.panelPreview.Size = new System.Drawing.Size(288, 328);
			this.panelPreview.TabIndex = 1;
			this.panelPreview.Visible = false;
			// 
			// SchemaItemDesignerBaseCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelPreview,
																		  this.panelDesign});
			this.Name = "SchemaItemDesignerBaseCtrl";
			this.Size = new System.Drawing.Size(600, 368);
			this.Enter += new EventHandler(SchemaItemDesignerBaseCtrl_Enter);
			this.KeyDown += new KeyEventHandler(SchemaItemDesignerBaseCtrl_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion


		#region Methods

		/// <summary>
		/// Refresh any info.
		/// </summary>
		public virtual void RefreshObjectInfo()
		{
			// Full refresh; descendants reload their controls, not just the caption.
			RefreshObjectInfo(false);
		}

		#region Public methods

		/// <summary>
		/// Refresh any info.
		/// </summary>
		/// <param name="captionOnly">Only change tab caption - avoid full update in descendants</param>
		public virtual void RefreshObjectInfo(bool captionOnly)
		{
			// The caption is set only once a schema object is assigned; before that the page keeps
			// its old text.
			if (m_SchemaObject != null && m_tpDiagram != null)
			{
				m_tpDiagram.Text = App.Data.Consts.GetObjectTypeName( m_SchemaObject ) + " - " + App.Data.Consts.GetObjectName( m_SchemaObject );
			}
		}

		#endregion //public methods

		#endregion

		#region Private methods

		/// <summary>
		/// Called by host when parent control is switched
		/// </summary>
		internal void ShowInEditorHost()
		{
			if (MainForm.Current != null)
			{
				MainForm.Current.DesignerTabs.Visible = true;
				MainForm.Current.closeTabButton.Enabled = true;
				// The designer panel shows one editor at a time, so any editor shown before is
				// removed first.
				MainForm.Current.designerPanel.Controls.Clear();
				this.Parent = MainForm.Current.designerPanel;
				this.Dock = DockStyle.Fill;
				if (!this.Visible)
					this.Visible = true;
				// The page is added only once, so switching back to an open editor does not
				// duplicate its tab.
				if ( MainForm.Current.DesignerTabs.TabPages.IndexOf( m_tpDiagram ) == -1 )
					MainForm.Current.DesignerTabs.TabPages.Add( m_tpDiagram );
				MainForm.Current.DesignerTabs.SelectedTab = m_tpDiagram;
			}
		}

		private void SchemaItemDesignerBaseCtrl_Enter(object sender, System.EventArgs e)
		{
			if (MainForm.Current != null)
			{
				MainForm.Current.ObjectDescriptionPanel.InspectedObject = m_SchemaObject;
			}
		}

		/// <summary>
		/// Called, for example, when user switches tab between Diagram/Preview.
		/// </summary>
		protected internal virtual void EditorViewChanged(object sender, EventArgs e)
		{
			// Whichever panel is shown is stretched to the full control, less the status bar
			// height only when that bar is shown.
			if (m_tabStatusBar.SelectedTabIndex == 0)
			{
				panelPreview.Visible = false;
				panelDesign.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
				panelDesign.Left	= 0; panelDesign.Top = 0;
				// Example: a control 368 high with a 20-pixel status bar gives a 348-pixel panel
				// while preview is allowed, 368 otherwise.
				panelDesign.Width	= this.Width; panelDesign.Height = this.Height - (m_bAllowPreview ? m_tabStatusBar.Height : 0);
				panelDesign.Visible = true;
				panelDesign.Focus();
			}
			else
			{
				panelDesign.Visible = false;
				panelPreview.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
				panelPreview.Left	= 0; panelPreview.Top = 0;
				panelPreview.Width	= this.Width; panelPreview.Height = this.Height - (m_bAllowPreview ? m_tabStatusBar.Height : 0);
				panelPreview.Visible = true;
				panelPreview.Focus();
			}
		}

		private void SchemaItemDesignerBaseCtrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F5 opens the preview, Shift+F5 returns to the designer; with preview off, both end
			// on the designer.
			if (e.KeyCode == Keys.F5)
				if (e.Shift)
					ActiveView = GuiStateEnum.Designer;
				else
					ActiveView = GuiStateEnum.Preview;
		}


		#endregion		

		#region Public Properties


		/// <summary>
		/// Should inheritors show preview tab?
		/// </summary>
		public virtual bool AllowPreview
		{
			get{ return m_bAllowPreview; }
			set{ 
				// When preview is turned off while it is showing, the design tab is selected
				// first, so the panel layout is rebuilt on the design view.
				m_tabStatusBar.Visible = value;
				if( m_bAllowPreview && m_tabStatusBar.SelectedTabIndex > 0 && !value )
					m_tabStatusBar.SelectedTabIndex = 0;
				m_bAllowPreview = value;
				// Called with null arguments, so an override must not rely on sender or e.
				EditorViewChanged( null, null );
			}
		}

		/// <summary>
		/// Handles two view types - designer and preview
		/// </summary>
		internal GuiStateEnum ActiveView
		{
			get{ 
				// The preview tab counts only while preview is allowed; otherwise the view is
				// always the designer.
				if (m_bAllowPreview)
					if (m_tabStatusBar.SelectedTabIndex == 1)
						return GuiStateEnum.Preview;
				return GuiStateEnum.Designer;
			}
			set{
				int tab = 0;
				if( m_bAllowPreview && value == GuiStateEnum.Preview ) tab = 1;
				// The tab is set only when it differs, so an unchanged view does not raise another
				// view change.
				if( m_tabStatusBar.SelectedTabIndex != tab )
					m_tabStatusBar.SelectedTabIndex = tab;
			}
		}

		#endregion
	}
}
