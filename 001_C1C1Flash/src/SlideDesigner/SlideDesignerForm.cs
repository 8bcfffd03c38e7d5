/*
 * Edits one C1FlashSlide in a modal Windows Forms dialog. OnLoad copies the slide's size,
 * background color, interval, mode, button style, four navigation buttons and header, footer and
 * page-number texts onto the canvas. The user can then move, align and edit them, with the
 * selected elements shown in a PropertyGrid. ApplySlideSettings writes everything back when OK is
 * clicked; Cancel has no click handler here, so it does not call it. ApplyButtonStyle rebuilds the
 * navigation buttons whenever a style is applied, and styleIndex records the last style that was
 * fully applied.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
namespace C1.C1Flash.SlideDesigner
{
    internal class SlideDesignerForm : Form
    { // form class 
        /// <summary>
        /// Read in OnLoad and written back in ApplySlideSettings. The custom button images are the
        /// exception: btnCustomize_Click writes them to the slide as soon as the Customize dialog
        /// returns OK.
        /// </summary>
        private C1FlashSlide workingSlide; // working slide
        /// <summary>
        /// The four navigation-button fields stay null until ApplyButtonStyle first runs. Each call
        /// replaces them with new UIButton or UIImage objects, and ApplySlideSettings dereferences
        /// all four.
        /// </summary>
        private UIElement prevButton;
        private UIElement nextButton;
        private UIElement firstButton;
        private UIElement lastButton;
        /// <summary>
        /// RefreshPageTexts(true) builds these three texts from the slide, and
        /// RefreshPageTexts(false) re-adds the same objects. They are internal rather than private,
        /// so other types in the assembly can reach them.
        /// </summary>
        internal UIText pageHeaderText;
        internal UIText pageFooterText;
        internal UIText pageNumberText;
        /// <summary>
        /// Created in OnLoad rather than in InitializeComponent, so it is null until the form
        /// loads.
        /// </summary>
        private PropertyGrid propertyGrid;
        /// <summary>
        /// Index into listButtons: 0 System, 1 Normal, 2 Arrow, 3 Mandarin, and 4 Custom Style when
        /// that item is present. It changes only when ApplyButtonStyle finishes, so a cancelled
        /// confirmation keeps the old value.
        /// </summary>
        private int styleIndex = 0;
        private ContextMenu contextMenu;
        private MenuItem menuAlign;
        private MenuItem menuAlignLeft;
        private MenuItem menuAlignRight;
        private MenuItem menuAlignSeparator;
        private MenuItem menuAlignTop;
        private MenuItem menuAlignBottom;
        private MenuItem menuRulers;
        private MenuItem menuShowGrid;
        private GroupBox groupBox1;
        // buttons
        private Button btnOk;
        private Button btnCancel;

        private MenuItem menuAlignCenter;
        private MenuItem menuAlignMiddle;

        private MainMenu mainMenu;
        private MenuItem menuView;

        private MenuItem menuViewShowGrid;
        private MenuItem menuViewRulers;
        private MenuItem menuOptions;
        private MenuItem menuOptionsSize;
        private MenuItem menuOptionsHeaderFooter;


        private MenuItem menuMainAlign;
        private MenuItem menuMainAlignLeft;
        private MenuItem menuMainAlignCenter;
        private MenuItem menuMainAlignRight;
        private MenuItem menuMainAlignSeparator;
        private MenuItem menuMainAlignTop;
        private MenuItem menuMainAlignMiddle;
        private MenuItem menuMainAlignBottom;
        private Splitter splitter;
        private Panel panelCanvasHost;
        private ScrollOwner canvas;
        private Panel panelSide;
        private System.Windows.Forms.Button btnFooter;
        private System.Windows.Forms.Button btnSize;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabProperties;
        private System.Windows.Forms.Panel panelProperties;
        private System.Windows.Forms.Button btnDefaultSize;
        private System.Windows.Forms.TabPage tabButtons;
        private System.Windows.Forms.Label labelPreview;
        private System.Windows.Forms.Panel panelPreview;
        private System.Windows.Forms.PictureBox picPreview;
        private System.Windows.Forms.Label labelStyleList;
        private System.Windows.Forms.ListBox listButtons;
        private System.Windows.Forms.Button btnReplaceStyle;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelCanvasBorder;
        private System.Windows.Forms.Button btnCustomize;

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null, and the null check in Dispose
        /// skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Only stores the slide; nothing is read from it until OnLoad.
        /// </summary>
        public SlideDesignerForm(C1FlashSlide slide)
        { // designer constructor
            workingSlide = slide;
            InitializeComponent();

			// Placed after InitializeComponent because the controls and their texts exist only
			// from that point.
			C1.Util.Localization.Localizer.Localize(this, this.components );
        }

        protected override void Dispose(bool disposing)
        { // clean up any resources being used
            // When components is null, disposal is left to base.Dispose, which also disposes the
            // child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds two parallel menu sets: a context menu attached to the canvas and the form's main
        /// menu. Their popup and toggle handlers find the Rulers and Show Grid items by position
        /// (context items 0 and 1, main menu View items 0 and 1), so reordering either menu breaks
        /// the check marks. btnOk carries DialogResult.OK, so its Click handler runs first and the
        /// modal dialog then closes.
        /// </summary>
        private void InitializeComponent()
        {
            this.contextMenu = new System.Windows.Forms.ContextMenu();
            this.menuRulers = new System.Windows.Forms.MenuItem();
            this.menuShowGrid = new System.Windows.Forms.MenuItem();
            this.menuAlign = new System.Windows.Forms.MenuItem();
            this.menuAlignLeft = new System.Windows.Forms.MenuItem();
            this.menuAlignCenter = new System.Windows.Forms.MenuItem();
            this.menuAlignRight = new System.Windows.Forms.MenuItem();
            this.menuAlignSeparator = new System.Windows.Forms.MenuItem();
            this.menuAlignTop = new System.Windows.Forms.MenuItem();
            this.menuAlignMiddle = new System.Windows.Forms.MenuItem();
            this.menuAlignBottom = new System.Windows.Forms.MenuItem();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuOptions = new System.Windows.Forms.MenuItem();
            this.menuOptionsSize = new System.Windows.Forms.MenuItem();
            this.menuOptionsHeaderFooter = new System.Windows.Forms.MenuItem();
            this.menuView = new System.Windows.Forms.MenuItem();
            this.menuViewRulers = new System.Windows.Forms.MenuItem();
            this.menuViewShowGrid = new System.Windows.Forms.MenuItem();
            this.menuMainAlign = new System.Windows.Forms.MenuItem();
            this.menuMainAlignLeft = new System.Windows.Forms.MenuItem();
            this.menuMainAlignCenter = new System.Windows.Forms.MenuItem();
            this.menuMainAlignRight = new System.Windows.Forms.MenuItem();
            this.menuMainAlignSeparator = new System.Windows.Forms.MenuItem();
            this.menuMainAlignTop = new System.Windows.Forms.MenuItem();
            this.menuMainAlignMiddle = new System.Windows.Forms.MenuItem();
            this.menuMainAlignBottom = new System.Windows.Forms.MenuItem();
            this.splitter = new System.Windows.Forms.Splitter();
            this.panelCanvasHost = new System.Windows.Forms.Panel();
            this.panelCanvasBorder = new System.Windows.Forms.Panel();
            this.canvas = new C1.C1Flash.SlideDesigner.ScrollOwner();
            this.panelSide = new System.Windows.Forms.Panel();
            this.btnFooter = new System.Windows.Forms.Button();
            this.btnSize = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabProperties = new System.Windows.Forms.TabPage();
            this.panelProperties = new System.Windows.Forms.Panel();
            this.btnDefaultSize = new System.Windows.Forms.Button();
            this.tabButtons = new System.Windows.Forms.TabPage();
            this.btnCustomize = new System.Windows.Forms.Button();
            this.labelPreview = new System.Windows.Forms.Label();
            this.panelPreview = new System.Windows.Forms.Panel();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.labelStyleList = new System.Windows.Forms.Label();
            this.listButtons = new System.Windows.Forms.ListBox();
            this.btnReplaceStyle = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelCanvasHost.SuspendLayout();
            this.panelCanvasBorder.SuspendLayout();
            this.panelSide.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabProperties.SuspendLayout();
            this.tabButtons.SuspendLayout();
            this.panelPreview.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenu
            // 
            this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuRulers,
            this.menuShowGrid,
            this.menuAlign});
            this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
            // 
            // menuRulers
            // 
            this.menuRulers.Index = 0;
            this.menuRulers.Text = "Rulers";
            this.menuRulers.Click += new System.EventHandler(this.menuRulers_Click);
            // 
            // menuShowGrid
            // 
            this.menuShowGrid.Index = 1;
            this.menuShowGrid.Text = "Show Grid";
            this.menuShowGrid.Click += new System.EventHandler(this.menuShowGrid_Click);
            // 
            // menuAlign
            // 
            this.menuAlign.Index = 2;
            this.menuAlign.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuAlignLeft,
            this.menuAlignCenter,
            this.menuAlignRight,
            this.menuAlignSeparator,
            this.menuAlignTop,
            this.menuAlignMiddle,
            this.menuAlignBottom});
            this.menuAlign.Text = "Align";
            // 
            // menuAlignLeft
            // 
            this.menuAlignLeft.Index = 0;
            this.menuAlignLeft.Text = "Left";
            this.menuAlignLeft.Click += new System.EventHandler(this.menuAlignLeft_Click);
            // 
            // menuAlignCenter
            // 
            this.menuAlignCenter.Index = 1;
            this.menuAlignCenter.Text = "Center";
            this.menuAlignCenter.Click += new System.EventHandler(this.menuAlignCenter_Click);
            // 
            // menuAlignRight
            // 
            this.menuAlignRight.Index = 2;
            this.menuAlignRight.Text = "Right";
            this.menuAlignRight.Click += new System.EventHandler(this.menuAlignRight_Click);
            // 
            // menuAlignSeparator
            // 
            this.menuAlignSeparator.Index = 3;
            this.menuAlignSeparator.Text = "-";
            // 
            // menuAlignTop
            // 
            this.menuAlignTop.Index = 4;
            this.menuAlignTop.Text = "Top";
            this.menuAlignTop.Click += new System.EventHandler(this.menuAlignTop_Click);
            // 
            // menuAlignMiddle
            // 
            this.menuAlignMiddle.Index = 5;
            this.menuAlignMiddle.Text = "Middle";
            this.menuAlignMiddle.Click += new System.EventHandler(this.menuAlignMiddle_Click);
            // 
            // menuAlignBottom
            // 
            this.menuAlignBottom.Index = 6;
            this.menuAlignBottom.Text = "Bottom";
            this.menuAlignBottom.Click += new System.EventHandler(this.menuAlignBottom_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Location = new System.Drawing.Point(9, 480);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(772, 7);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(584, 493);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(85, 26);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "&OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(685, 493);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 26);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuOptions,
            this.menuView,
            this.menuMainAlign});
            // 
            // menuOptions
            // 
            this.menuOptions.Index = 0;
            this.menuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuOptionsSize,
            this.menuOptionsHeaderFooter});
            this.menuOptions.Text = "Options";
            // 
            // menuOptionsSize
            // 
            this.menuOptionsSize.Index = 0;
            this.menuOptionsSize.Text = "Size";
            this.menuOptionsSize.Click += new System.EventHandler(this.menuOptionsSize_Click);
            // 
            // menuOptionsHeaderFooter
            // 
            this.menuOptionsHeaderFooter.Index = 1;
            this.menuOptionsHeaderFooter.Text = "Header && Footer";
            this.menuOptionsHeaderFooter.Click += new System.EventHandler(this.menuOptionsHeaderFooter_Click);
            // 
            // menuView
            // 
            this.menuView.Index = 1;
            this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuViewRulers,
            this.menuViewShowGrid});
            this.menuView.Text = "View";
            this.menuView.Popup += new System.EventHandler(this.menuView_Popup);
            // 
            // menuViewRulers
            // 
            this.menuViewRulers.Index = 0;
            this.menuViewRulers.Text = "Rulers";
            this.menuViewRulers.Click += new System.EventHandler(this.menuViewRulers_Click);
            // 
            // menuViewShowGrid
            // 
            this.menuViewShowGrid.Index = 1;
            this.menuViewShowGrid.Text = "Show Grid";
            this.menuViewShowGrid.Click += new System.EventHandler(this.menuViewShowGrid_Click);
            // 
            // menuMainAlign
            // 
            this.menuMainAlign.Index = 2;
            this.menuMainAlign.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuMainAlignLeft,
            this.menuMainAlignCenter,
            this.menuMainAlignRight,
            this.menuMainAlignSeparator,
            this.menuMainAlignTop,
            this.menuMainAlignMiddle,
            this.menuMainAlignBottom});
            this.menuMainAlign.Text = "Align";
            // 
            // menuMainAlignLeft
            // 
            this.menuMainAlignLeft.Index = 0;
            this.menuMainAlignLeft.Text = "Left";
            this.menuMainAlignLeft.Click += new System.EventHandler(this.menuMainAlignLeft_Click);
            // 
            // menuMainAlignCenter
            // 
            this.menuMainAlignCenter.Index = 1;
            this.menuMainAlignCenter.Text = "Center";
            this.menuMainAlignCenter.Click += new System.EventHandler(this.menuMainAlignCenter_Click);
            // 
            // menuMainAlignRight
            // 
            this.menuMainAlignRight.Index = 2;
            this.menuMainAlignRight.Text = "Right";
            this.menuMainAlignRight.Click += new System.EventHandler(this.menuMainAlignRight_Click);
            // 
            // menuMainAlignSeparator
            // 
            this.menuMainAlignSeparator.Index = 3;
            this.menuMainAlignSeparator.Text = "-";
            // 
            // menuMainAlignTop
            // 
            this.menuMainAlignTop.Index = 4;
            this.menuMainAlignTop.Text = "Top";
            this.menuMainAlignTop.Click += new System.EventHandler(this.menuMainAlignTop_Click);
            // 
            // menuMainAlignMiddle
            // 
            this.menuMainAlignMiddle.Index = 5;
            this.menuMainAlignMiddle.Text = "Middle";
            this.menuMainAlignMiddle.Click += new System.EventHandler(this.menuMainAlignMiddle_Click);
            // 
            // menuMainAlignBottom
            // 
            this.menuMainAlignBottom.Index = 6;
            this.menuMainAlignBottom.Text = "Bottom";
            this.menuMainAlignBottom.Click += new System.EventHandler(this.menuMainAlignBottom_Click);
            // 
            // splitter
            // 
            this.splitter.BackColor = System.Drawing.SystemColors.Control;
            this.splitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitter.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter.Location = new System.Drawing.Point(605, 0);
            this.splitter.MinSize = 175;
            this.splitter.Name = "splitter1";
            this.splitter.Size = new System.Drawing.Size(5, 468);
            this.splitter.TabIndex = 7;
            this.splitter.TabStop = false;
            // 
            // panelCanvasHost
            // 
            this.panelCanvasHost.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.panelCanvasBorder});
            this.panelCanvasHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCanvasHost.Name = "panel2";
            this.panelCanvasHost.Size = new System.Drawing.Size(610, 468);
            this.panelCanvasHost.TabIndex = 6;
            // 
            // panelCanvasBorder
            // 
            this.panelCanvasBorder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCanvasBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelCanvasBorder.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.canvas});
            this.panelCanvasBorder.Location = new System.Drawing.Point(2, 0);
            this.panelCanvasBorder.Name = "panel7";
            this.panelCanvasBorder.Size = new System.Drawing.Size(594, 464);
            this.panelCanvasBorder.TabIndex = 1;
            // 
            // canvas
            // 
            this.canvas.ContextMenu = this.contextMenu;
            this.canvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.canvas.Name = "panel1";
            this.canvas.SlideSize = new System.Drawing.Size(550, 400);
            this.canvas.ShowGrid = false;
            this.canvas.ShowRulers = true;
            this.canvas.Size = new System.Drawing.Size(590, 460);
            this.canvas.TabIndex = 0;
            this.canvas.TabStop = false;
            this.canvas.SelectionChanged += new System.EventHandler(this.canvas_SelectionChanged);
            // 
            // panelSide
            // 
            this.panelSide.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btnFooter,
            this.btnSize,
            this.tabControl});
            this.panelSide.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelSide.Location = new System.Drawing.Point(610, 0);
            this.panelSide.Name = "panel6";
            this.panelSide.Size = new System.Drawing.Size(161, 468);
            this.panelSide.TabIndex = 5;
            // 
            // btnFooter
            // 
            this.btnFooter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFooter.Location = new System.Drawing.Point(15, 45);
            this.btnFooter.Name = "btnFooter";
            this.btnFooter.Size = new System.Drawing.Size(126, 26);
            this.btnFooter.TabIndex = 1;
            this.btnFooter.Text = "Header && Footer...";
            this.btnFooter.Click += new System.EventHandler(this.btnFooter_Click);
            // 
            // btnSize
            // 
            this.btnSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSize.Location = new System.Drawing.Point(15, 10);
            this.btnSize.Name = "btnSize";
            this.btnSize.Size = new System.Drawing.Size(125, 26);
            this.btnSize.TabIndex = 0;
            this.btnSize.Text = "Slide Size...";
            this.btnSize.Click += new System.EventHandler(this.btnSize_Click);
            // 
            // tabControl
            // 
            this.tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.tabProperties,
            this.tabButtons});
            this.tabControl.ItemSize = new System.Drawing.Size(59, 18);
            this.tabControl.Location = new System.Drawing.Point(6, 80);
            this.tabControl.Name = "tabControl1";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(148, 379);
            this.tabControl.TabIndex = 2;
            this.tabControl.TabStop = false;
            // 
            // tabProperties
            // 
            this.tabProperties.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.panelProperties,
            this.btnDefaultSize});
            this.tabProperties.Location = new System.Drawing.Point(4, 4);
            this.tabProperties.Name = "tabPage1";
            this.tabProperties.Size = new System.Drawing.Size(140, 353);
            this.tabProperties.TabIndex = 0;
            this.tabProperties.Text = "Properties";
            // 
            // panelProperties
            // 
            this.panelProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelProperties.Name = "panel4";
            this.panelProperties.Size = new System.Drawing.Size(140, 286);
            this.panelProperties.TabIndex = 0;
            // 
            // btnDefaultSize
            // 
            this.btnDefaultSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDefaultSize.Location = new System.Drawing.Point(12, 302);
            this.btnDefaultSize.Name = "btnDefaultSize";
            this.btnDefaultSize.Size = new System.Drawing.Size(115, 24);
            this.btnDefaultSize.TabIndex = 1;
            this.btnDefaultSize.TabStop = false;
            this.btnDefaultSize.Text = "Use Default";
            this.btnDefaultSize.Click += new System.EventHandler(this.btnDefaultSize_Click);
            // 
            // tabButtons
            // 
            this.tabButtons.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.btnCustomize,
            this.labelPreview,
            this.panelPreview,
            this.labelStyleList,
            this.listButtons,
            this.btnReplaceStyle});
            this.tabButtons.Location = new System.Drawing.Point(4, 4);
            this.tabButtons.Name = "tabPage2";
            this.tabButtons.Size = new System.Drawing.Size(140, 353);
            this.tabButtons.TabIndex = 1;
            this.tabButtons.Text = "Buttons";
            // 
            // btnCustomize
            // 
            this.btnCustomize.BackColor = System.Drawing.SystemColors.ControlLight;
            this.btnCustomize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCustomize.Location = new System.Drawing.Point(55, 262);
            this.btnCustomize.Name = "btnCustomize";
            this.btnCustomize.Size = new System.Drawing.Size(83, 28);
            this.btnCustomize.TabIndex = 11;
            this.btnCustomize.Text = "Customize...";
            this.btnCustomize.Click += new System.EventHandler(this.btnCustomize_Click);
            // 
            // labelPreview
            // 
            this.labelPreview.Location = new System.Drawing.Point(5, 11);
            this.labelPreview.Name = "label4";
            this.labelPreview.Size = new System.Drawing.Size(91, 13);
            this.labelPreview.TabIndex = 9;
            this.labelPreview.Text = "Preview";
            // 
            // panelPreview
            // 
            this.panelPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelPreview.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.picPreview});
            this.panelPreview.Location = new System.Drawing.Point(2, 29);
            this.panelPreview.Name = "panel3";
            this.panelPreview.Size = new System.Drawing.Size(134, 80);
            this.panelPreview.TabIndex = 8;
            // 
            // picPreview
            // 
            this.picPreview.BackColor = System.Drawing.SystemColors.Window;
            this.picPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(130, 76);
            this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picPreview.TabIndex = 6;
            this.picPreview.TabStop = false;
            // 
            // labelStyleList
            // 
            this.labelStyleList.Location = new System.Drawing.Point(5, 119);
            this.labelStyleList.Name = "label5";
            this.labelStyleList.Size = new System.Drawing.Size(108, 13);
            this.labelStyleList.TabIndex = 10;
            this.labelStyleList.Text = "Style List";
            // 
            // listButtons
            // 
            this.listButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listButtons.Location = new System.Drawing.Point(2, 138);
            this.listButtons.Name = "listButtons";
            this.listButtons.Size = new System.Drawing.Size(136, 121);
            this.listButtons.TabIndex = 5;
            this.listButtons.TabStop = false;
            this.listButtons.DoubleClick += new System.EventHandler(this.listButtons_DoubleClick);
            this.listButtons.SelectedIndexChanged += new System.EventHandler(this.listButtons_SelectedIndexChanged);
            // 
            // btnReplaceStyle
            // 
            this.btnReplaceStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReplaceStyle.Location = new System.Drawing.Point(12, 302);
            this.btnReplaceStyle.Name = "btnAdd";
            this.btnReplaceStyle.Size = new System.Drawing.Size(115, 37);
            this.btnReplaceStyle.TabIndex = 7;
            this.btnReplaceStyle.Text = "Replace Current Style";
            this.btnReplaceStyle.Click += new System.EventHandler(this.btnReplaceStyle_Click);
            // 
            // panelMain
            // 
            this.panelMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMain.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.splitter,
            this.panelCanvasHost,
            this.panelSide});
            this.panelMain.Location = new System.Drawing.Point(9, 9);
            this.panelMain.Name = "panel5";
            this.panelMain.Size = new System.Drawing.Size(771, 468);
            this.panelMain.TabIndex = 24;
            // 
            // SlideDesigner
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 530);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.panelMain,
            this.btnCancel,
            this.btnOk,
            this.groupBox1});
            this.Menu = this.mainMenu;
            this.MinimumSize = new System.Drawing.Size(800, 560);
            this.Name = "SlideDesigner";
            this.ShowInTaskbar = false;
            this.Text = "C1FlashSlide Designer";
            this.panelCanvasHost.ResumeLayout(false);
            this.panelCanvasBorder.ResumeLayout(false);
            this.panelSide.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabProperties.ResumeLayout(false);
            this.tabButtons.ResumeLayout(false);
            this.panelPreview.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Order matters here. The style list must be filled, including the custom item, before
        /// SelectedIndex is set; the buttons and texts must be on the canvas before the scroll bars
        /// are sized.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            propertyGrid = new PropertyGrid();
            propertyGrid.Dock = DockStyle.Fill;
            panelProperties.Controls.Add(propertyGrid);

            canvas.SlideSize = new Size(workingSlide.Width, workingSlide.Height);
            Color bgcolor = workingSlide.BackgroundColor;
            // An empty color is shown as white. Because ApplySlideSettings writes canvas.BackColor
            // back, clicking OK stores white instead of the empty color.
            if (bgcolor.IsEmpty) bgcolor = Color.White;
            canvas.BackColor = bgcolor;
            decimal sec = workingSlide.Interval;
            // Interval is held in milliseconds while the canvas uses decimal seconds, so 2500
            // becomes 2.5.
            sec = sec / 1000;
            canvas.IntervalSeconds = sec;
            canvas.SlideMode = workingSlide.SlideMode;
            styleIndex = workingSlide.ImageIndex;
            listButtons.Items.Clear();
            listButtons.Items.Add("System");
            listButtons.Items.Add("Normal");
            listButtons.Items.Add("Arrow");
            listButtons.Items.Add("Mandarin");
            // Must run before the next line so that a stored index of 4 is valid when all custom
            // images exist.
            UpdateCustomStyleItem();
            // An index past the end of the list, such as 4 when custom images are incomplete,
            // leaves nothing selected. Changing SelectedIndex raises SelectedIndexChanged, which
            // updates the preview and the Replace button.
            listButtons.SelectedIndex = (styleIndex < listButtons.Items.Count) ? styleIndex : -1;
            // Passing respacing as true asks no confirmation and takes each button's position and
            // size from the slide's stored settings.
            ApplyButtonStyle(styleIndex, true);
            RefreshPageTexts(true);
            canvas.UpdateScrollBars();
            
            UpdateDefaultSizeButton();        	
        }
        /// <summary>
        /// The item-count checks make this repeatable. "Custom Style" is added only when exactly
        /// the four built-in items are present, and removed only when five are.
        /// </summary>
        private void UpdateCustomStyleItem()
        { // arrange the item of custom style 
        	if ( workingSlide.HasAllCustomImages )
            {
                if (listButtons.Items.Count == 4)
                    listButtons.Items.Add("Custom Style");
            }
            else
            {
                if (listButtons.Items.Count == 5)
                    listButtons.Items.RemoveAt(4);
            }
        }

        private void ShowPreview(int style)
        { // set current preview 
            // A negative index means no list selection, so the current preview is left unchanged.
            if (style < 0) return;
            Image bm = null;
            if (style == 0)
            { // default
                // Style 0 has no image set, so the preview draws a 62x23 "Next" button in the
                // form's font.
                bm = workingSlide.RenderButtonBitmap(new Size(62, 23), "Next", this.Font, SystemColors.ControlText, ContentAlignment.MiddleCenter, System.Windows.Forms.ButtonState.Normal);
            }
            else
            {
                // If no image comes back, picPreview.Image becomes null and the preview is
                // cleared.
                bm = workingSlide.LoadButtonImage(style, ButtonType.Next, System.Windows.Forms.ButtonState.Normal);
            }
            picPreview.Image = bm;
        }

        private void UpdateReplaceButton()
        {
            btnReplaceStyle.Enabled = !(listButtons.SelectedIndex < 0);
        }

        private void listButtons_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs before the early return so that losing the selection still disables the Replace
            // button.
            UpdateReplaceButton();
            int item = listButtons.SelectedIndex;
            if (item < 0) return;
            ShowPreview(item); // selected item of ListButtons

        }

        internal void RefreshPageTexts(bool showing)
        { // set header/footer/pagenum display
            // Removing the three texts first ensures that neither branch below adds one twice.
            if (canvas.Elements.Contains(pageHeaderText)) canvas.Elements.Remove(pageHeaderText);
            if (canvas.Elements.Contains(pageFooterText)) canvas.Elements.Remove(pageFooterText);
            if (canvas.Elements.Contains(pageNumberText)) canvas.Elements.Remove(pageNumberText);
            if (showing)
            {
                // Each text takes its rectangle, caption, font, color and visibility from the
                // matching part of the slide.
                Rectangle rc = new Rectangle(workingSlide.PageHeader.Location, workingSlide.PageHeader.Size);
                pageHeaderText = new UIText(rc, workingSlide.PageHeader.Text);
                pageHeaderText.AutoSize = true;
                pageHeaderText.Font = workingSlide.PageHeader.Font;
                pageHeaderText.Visible = workingSlide.PageHeader.Visible;
                pageHeaderText.ForeColor = workingSlide.PageHeader.ForeColor;
                // An invisible text keeps its field but stays off the canvas; ApplySlideSettings
                // still writes it back.
                if (pageHeaderText.Visible)
                    canvas.Elements.Add(pageHeaderText);

                rc = new Rectangle(workingSlide.PageFooter.Location, workingSlide.PageFooter.Size);
                pageFooterText = new UIText (rc, workingSlide.PageFooter.Text);
                pageFooterText.AutoSize = true;
                pageFooterText.Font = workingSlide.PageFooter.Font;
                pageFooterText.Visible = workingSlide.PageFooter.Visible;
                pageFooterText.ForeColor = workingSlide.PageFooter.ForeColor;
                if (pageFooterText.Visible)
                    canvas.Elements.Add(pageFooterText);

                rc = new Rectangle(workingSlide.PageNumber.Location, workingSlide.PageNumber.Size);
                pageNumberText = new UIText (rc, workingSlide.PageNumber.Text);
                pageNumberText.AutoSize = true;
                pageNumberText.Font = workingSlide.PageNumber.Font;
                pageNumberText.Visible = workingSlide.PageNumber.Visible;
                pageNumberText.ForeColor = workingSlide.PageNumber.ForeColor;
                if (pageNumberText.Visible)
                    canvas.Elements.Add(pageNumberText);
             }
             else
             {
                // This branch re-adds the existing objects according to their current Visible
                // flags. It relies on a previous call with true having created them.
                if (pageHeaderText.Visible)
                    canvas.Elements.Add(pageHeaderText);
                if (pageFooterText.Visible)
                    canvas.Elements.Add(pageFooterText);
                if (pageNumberText.Visible)
                    canvas.Elements.Add(pageNumberText);
             }
            canvas.Refresh();
        }
        private void ApplyButtonStyle(int index, bool respaceing)
        {   // apply current style to the working slide
        	// respacing is true, if style is changed, or size of button is default 
            if (index < 0) return;
            // Confirmation is asked only for a user-chosen replacement (respacing false) when the
            // canvas already holds elements. Answering Cancel leaves the buttons and styleIndex
            // unchanged.
            if (!respaceing && canvas.Elements.Count > 0)
            {
                DialogResult dr = MessageBox.Show(C1.Util.Localization.Localizer.GetString("Do you want to replace the current button set?"), "C1Flash", MessageBoxButtons.OKCancel);
                if (dr == DialogResult.Cancel) return;
            }

            // Runs before the old buttons are removed from canvas.Elements, so no removed element
            // remains selected.
            canvas.ClearSelection(); // dematch the selection
            if (firstButton != null) canvas.Elements.Remove(firstButton);
            if (prevButton != null) canvas.Elements.Remove(prevButton);
            if (nextButton != null) canvas.Elements.Remove(nextButton);
            if (lastButton != null) canvas.Elements.Remove(lastButton);

            // All four buttons take their size from the First image. For example, an 80x30 First
            // image makes Back, Next and Last 80x30 as well, whatever their own image sizes. With
            // no image, the size falls back to 62x23.
            Image im = workingSlide.LoadButtonImage(index, ButtonType.First, ButtonState.Normal);
            int cx = (im == null) ? 62 : im.Width;
            int cy = (im == null) ? 23 : im.Height;
            // Because && binds tighter than ||, this reads as respacing or no old button. In
            // either case the slide's stored location is used; otherwise the new button stays
            // where the old one sat on the canvas.
            Point ptLoc = (respaceing && firstButton != null || firstButton == null) ? workingSlide.FirstButton.Location : firstButton.Location;
            // When respacing, the slide's stored size is used; otherwise the size comes from the
            // style image.
            Size ptSz = (respaceing) ? workingSlide.FirstButton.Size : new Size(cx, cy);
            Rectangle rc = new Rectangle(ptLoc, ptSz);
            // When a style has no image for this button, a plain captioned button is created
            // instead of an image element.
            if (im == null)
            {
                firstButton = new UIButton(rc, "First");
            }
            else
            {
                firstButton = new UIImage(rc, im);
            }
            // ReadFrom copies the slide's stored settings onto the new element; the caption default
            // below applies only when that leaves Text null.
            firstButton.ReadFrom(workingSlide.FirstButton);
            if ( firstButton.Text == null )
                firstButton.Text = "First";
            canvas.Elements.Add(firstButton);

            // Back, Next and Last repeat the First step with their own image and stored settings,
            // but reuse the cx and cy taken from the First image.
            Image im2 = workingSlide.LoadButtonImage(index, ButtonType.Back, ButtonState.Normal);
            ptLoc = (respaceing && prevButton != null || prevButton == null) ? workingSlide.PrevButton.Location : prevButton.Location;
            ptSz = (respaceing) ? workingSlide.PrevButton.Size : new Size(cx, cy);
            rc = new Rectangle(ptLoc, ptSz);
            if (im2 == null)
            {
                prevButton = new UIButton(rc, "Back");
            }
            else
            {
                prevButton = new UIImage(rc, im2);
            }
            prevButton.ReadFrom(workingSlide.PrevButton);
            if ( prevButton.Text == null )
                prevButton.Text = "Back";
            canvas.Elements.Add(prevButton);
            
            Image im3 = workingSlide.LoadButtonImage(index, ButtonType.Next, ButtonState.Normal);
            ptLoc = (respaceing && nextButton != null || nextButton == null) ? workingSlide.NextButton.Location : nextButton.Location;
            ptSz = (respaceing) ? workingSlide.NextButton.Size : new Size(cx, cy);
            rc = new Rectangle(ptLoc, ptSz);
            if (im3 == null)
            {
                nextButton = new UIButton(rc, "Next");
            }
            else
            {
                nextButton = new UIImage(rc, im3);
            }
            nextButton.ReadFrom(workingSlide.NextButton);
            if ( nextButton.Text == null )
                nextButton.Text = "Next";
            canvas.Elements.Add(nextButton);

            Image im4 = workingSlide.LoadButtonImage(index, ButtonType.Last, ButtonState.Normal);
            ptLoc = (respaceing && lastButton != null || lastButton == null) ? workingSlide.LastButton.Location : lastButton.Location;
            ptSz = (respaceing) ? workingSlide.LastButton.Size : new Size(cx, cy);
            rc = new Rectangle(ptLoc, ptSz);
            if (im4 == null)
            {
                lastButton = new UIButton(rc, "Last");
            }
            else
            {
                lastButton = new UIImage(rc, im4);
            }
            lastButton.ReadFrom(workingSlide.LastButton);
            if ( lastButton.Text == null )
                lastButton.Text = "Last";
            canvas.Elements.Add(lastButton);
            canvas.Refresh();

            // Refreshes the Replace button's enabled state after the rebuild.
            UpdateReplaceButton();

            // Set last, so styleIndex names a style only once all four buttons have been rebuilt
            // with it.
            styleIndex = index;
        }
        /// <summary>
        /// Uses respacing false, so the user is asked to confirm, current positions are kept and
        /// sizes come from the images.
        /// </summary>
        private void ApplySelectedStyle()
        { // apply current style
            int item = listButtons.SelectedIndex;
            if (item < 0) return;
            ApplyButtonStyle(item, false);
        }

        private void btnReplaceStyle_Click(object sender, EventArgs e)
        {
            ApplySelectedStyle();
        }

        /// <summary>
        /// The alignment handlers in both menus hand the work to the canvas, which acts on its
        /// current selection.
        /// </summary>
        private void menuAlignLeft_Click(object sender, EventArgs e)
        {
            canvas.AlignLeft();
        }

        private void menuAlignRight_Click(object sender, EventArgs e)
        {
            canvas.AlignRight();
        }
        
        private void menuAlignTop_Click(object sender, EventArgs e)
        {
            canvas.AlignTop();
        }

        private void menuAlignBottom_Click(object sender, EventArgs e)
        {
            canvas.AlignBottom();
        }

        private void listButtons_DoubleClick(object sender, EventArgs e)
        {
            ApplySelectedStyle();
        }

        /// <summary>
        /// Re-synced each time the menu opens, because the View menu can toggle the same canvas
        /// flags.
        /// </summary>
        private void contextMenu_Popup(object sender, EventArgs e)
        { // arrange context(pop-up) menu status
            contextMenu.MenuItems[0].Checked = canvas.ShowRulers;
            contextMenu.MenuItems[1].Checked = canvas.ShowGrid;
        }

        private void menuRulers_Click(object sender, EventArgs e)
        {
            // Both the context menu and the View menu toggle this same canvas property.
            canvas.ShowRulers = !canvas.ShowRulers;
            contextMenu.MenuItems[0].Checked = canvas.ShowRulers;
        }

        /// <summary>
        /// Enabled exactly when at least one canvas element is selected.
        /// </summary>
        private void UpdateDefaultSizeButton()
        { // enable/disable "use default button"
            bool b = true;
            int count = canvas.SelectedCount;
            if (count == 0)
                b = false;
            btnDefaultSize.Enabled = b;
        }

        /// <summary>
        /// Passes every selected element to the property grid so they can be edited together. An
        /// empty selection gives an empty array, which clears the grid.
        /// </summary>
        private void canvas_SelectionChanged(object sender, EventArgs e)
        {
            UpdateDefaultSizeButton();
            int count = canvas.SelectedCount;
            // Sized from canvas.SelectedCount, the count of selected elements; the loop fills only elements
            // whose Selected flag is set, so the two counts must agree or the array gets null slots or
            // overflows.
            object[] objs = new object[count];
            int i = 0;
            foreach (UIElement ele in canvas.Elements)
            {
                if (ele.Selected)
                {
                    objs[i] = ele;
                    i++;
                }
            }
            propertyGrid.SelectedObjects = objs;
        }
        private void btnDefaultSize_Click(object sender, EventArgs e)
        {
            bool needDrawing = false;
            // Only elements with Selected set are reset; the redraw, button update and grid refresh run
            // only if at least one was.
            foreach (UIElement ele in canvas.Elements)
            { // apply reset to selected elements
                if (ele.Selected)
                {
                    ele.ResetDefault();
                    needDrawing = true;
                }
            }
            if (needDrawing)
            {
                canvas.Refresh();
                UpdateDefaultSizeButton();
                // Refreshing the grid makes it show the values that ResetDefault just restored.
                propertyGrid.Refresh();
            }        		
        }
        private void menuShowGrid_Click(object sender, EventArgs e)
        {
            canvas.ShowGrid = !canvas.ShowGrid;
            contextMenu.MenuItems[1].Checked = canvas.ShowGrid;
        }

        /// <summary>
        /// Requires OnLoad to have run, because the four buttons and three texts must already
        /// exist. It writes only styleIndex, not the list's current selection, so a style the user
        /// selected but never applied is not stored.
        /// </summary>
        public void ApplySlideSettings()
        { // update working slide
            Size sz = canvas.SlideSize;
            workingSlide.Width = sz.Width;
            workingSlide.Height = sz.Height;
            workingSlide.BackgroundColor = canvas.BackColor;
            // The cast truncates toward zero: 2.5 seconds becomes 2500, and 1.2345 seconds becomes
            // 1234.
            workingSlide.Interval = (int)(canvas.IntervalSeconds * 1000);
            workingSlide.ImageIndex = styleIndex;
            workingSlide.SlideMode = canvas.SlideMode;

            firstButton.WriteTo(workingSlide.FirstButton);
            prevButton.WriteTo(workingSlide.PrevButton);
            nextButton.WriteTo(workingSlide.NextButton);
            lastButton.WriteTo(workingSlide.LastButton);

            // All three texts are written back, hidden ones included, since their fields are kept
            // even when they are off the canvas.
            pageHeaderText.WriteTo(workingSlide.PageHeader);
            pageFooterText.WriteTo(workingSlide.PageFooter);
            pageNumberText.WriteTo(workingSlide.PageNumber);

            // Runs after every value has been read from the canvas.
            canvas.EndEditing();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Runs before the dialog closes, because btnOk's DialogResult takes effect only after
            // this handler.
            ApplySlideSettings();
        }
        private void btnSize_Click(object sender, EventArgs e)
        {
            // The dialog receives only the canvas, so any change it makes reaches workingSlide
            // only through ApplySlideSettings.
            SlideSizeDialog dialog = new SlideSizeDialog(canvas);
            dialog.ShowDialog();
        }

        private void btnFooter_Click(object sender, EventArgs e)
        { // open header&footer dialog
            // The dialog receives this form, which gives it access to the internal page-text
            // fields and to RefreshPageTexts.
            HeaderFooterDialog dialog = new HeaderFooterDialog(this);
            dialog.ShowDialog();
        }

        private void menuAlignCenter_Click(object sender, EventArgs e)
        {
            canvas.AlignCenter();
        }

        private void menuAlignMiddle_Click(object sender, EventArgs e)
        {
            canvas.AlignMiddle();
        }

        private void menuView_Popup(object sender, EventArgs e)
        { // check the status of the view menu
            // The View menu is found by its position, index 1 in the main menu.
            mainMenu.MenuItems[1].MenuItems[0].Checked = canvas.ShowRulers;
            mainMenu.MenuItems[1].MenuItems[1].Checked = canvas.ShowGrid;
        }

        private void menuViewRulers_Click(object sender, EventArgs e)
        {
            canvas.ShowRulers = !canvas.ShowRulers;
            mainMenu.MenuItems[1].MenuItems[0].Checked = canvas.ShowRulers;
        }

        private void menuViewShowGrid_Click(object sender, EventArgs e)
        {
            canvas.ShowGrid = !canvas.ShowGrid;
            mainMenu.MenuItems[1].MenuItems[1].Checked = canvas.ShowGrid;
        }

        private void menuOptionsSize_Click(object sender, EventArgs e)
        {
            // Does the same as the Slide Size button.
            SlideSizeDialog dialog = new SlideSizeDialog(canvas);
            dialog.ShowDialog();
        }

        private void menuOptionsHeaderFooter_Click(object sender, EventArgs e)
        { // header&footer
            // Does the same as the Header & Footer button.
            HeaderFooterDialog dialog = new HeaderFooterDialog(this);
            dialog.ShowDialog();
        }

        private void menuMainAlignTop_Click(object sender, EventArgs e)
        {
            canvas.AlignTop();
        }

        private void menuMainAlignLeft_Click(object sender, EventArgs e)
        {
            canvas.AlignLeft();
        }
        private void menuMainAlignCenter_Click(object sender, EventArgs e)
        {
            canvas.AlignCenter();
        }

        private void menuMainAlignRight_Click(object sender, EventArgs e)
        {
            canvas.AlignRight();
        }
        private void menuMainAlignMiddle_Click(object sender, EventArgs e)
        {
            canvas.AlignMiddle();
        }

        private void menuMainAlignBottom_Click(object sender, EventArgs e)
        {
            canvas.AlignBottom();
        }

        private void btnCustomize_Click(object sender, EventArgs e)
        { // custom style
            ButtonStyleDialog dlg = new ButtonStyleDialog();
            // The dialog starts from the slide's current images. On OK they are written straight
            // into the slide, even if the designer is later cancelled.
            dlg.ReadImages(workingSlide);
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                dlg.WriteImages(workingSlide);
                // Adds or removes the "Custom Style" list item to match the images just written.
                UpdateCustomStyleItem();
                // If the applied style index is at or beyond ImageStateCount and the custom images
                // are no longer complete, the buttons fall back to the System style without
                // asking. Setting SelectedIndex to 0 then refreshes the preview.
                if ( styleIndex >= workingSlide.ImageStateCount && !workingSlide.HasAllCustomImages )
                {
                    ApplyButtonStyle(0, true);
                    listButtons.SelectedIndex = 0;
                }

                // If the selected item sits at ImageStateCount, its preview is redrawn so it shows
                // the images just written.
                if ( listButtons.SelectedIndex == workingSlide.ImageStateCount)
                { // apply setting 
                    ShowPreview(workingSlide.ImageStateCount);
                }
            }
        }
    } // class SlideDesignerForm
} // namespace C1.C1Flash.SlideDesigner
