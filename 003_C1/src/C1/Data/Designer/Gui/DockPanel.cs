using System;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using Microsoft.Win32;

namespace C1.Data.Designer.Gui
{
    #region Panel that docks in any of four directions

    // The DockPanel is class that can dock in one of four sides.
    // It can have splitter depending on how child controls are added to it (via basic WinForms means
    // or via ManualDock method
    // It is suitable for use as Explorer-like forms.

    public class DockPanel : Panel
    {
        private System.Windows.Forms.Splitter splitter;
        private Control ctrl1;
        private Control ctrl2;
        private System.ComponentModel.Container components = null;
        private DockStyle dockSider;
        /// <summary>
        /// Fraction of the client extent given to ctrl2. 0 means only ctrl1 is shown and 1 means
        /// only ctrl2. Values in between split the space with the splitter.
        /// </summary>
        private double splitterPosInt = 0;
        /// <summary>
        /// The fraction in use before one half was hidden, restored when it is shown again. -1
        /// makes ShowToolWindow fall back to an even split.
        /// </summary>
        private double savedSplitterPosInt;

        public DockPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            this.ctrl1 = null;
            this.ctrl2 = null;
            this.splitterPosInt = 0;
            savedSplitterPosInt = splitterPosInt;

            this.Resize += new EventHandler(DockPanel_Resize);
        }

        #region Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Manipulation methods

        /// <summary>
        /// Keeps the stored fraction when the panel resizes. With a height of 400, a fraction of
        /// 0.25 and a 4-pixel splitter, ctrl1 gets 296 and ctrl2 gets 100. The cross axis always
        /// fills the client area. Nothing happens until a second child exists.
        /// </summary>
        private void DockPanel_Resize(object sender, System.EventArgs e)
        {
            // If there is no second control, just exit
            if (ctrl2 == null) return;

            // Any direction other than Top or Bottom is laid out as a side-by-side split.
            if (dockSider == DockStyle.Bottom || dockSider == DockStyle.Top)
            {
                // If splitter position is valid (horizontal) 
                if (splitterPosInt > 0 && splitterPosInt < 1)
                {
                    //If both controls are visible
                    if (ctrl1.Visible && ctrl2.Visible)
                    {
                        // Adjust positions and resize controls
                        ctrl1.Height = (int)((1 - splitterPosInt) * this.ClientSize.Height) - splitter.Height;
                        ctrl2.Height = (int)(splitterPosInt * this.ClientSize.Height);
                    }
                    // If only one control is visible
                    else
                    {
                        // If first one is visible, occupy the entire client area
                        if (ctrl1.Visible && !ctrl2.Visible)
                        {
                            ctrl1.Height = this.ClientSize.Height;
                        }
                        // If second one is visible, occupy the entire client area
                        if (ctrl2.Visible && !ctrl1.Visible)
                        {
                            ctrl2.Height = this.ClientSize.Height;
                        }
                    }
                }
                // If position is zero (horizontal) and first control is not null and is visible
                else if (splitterPosInt == 0 && ctrl1 != null && ctrl1.Visible)
                    ctrl1.Height = this.ClientSize.Height;
                // If position is 1 (horizontal) and second control is not null and is visible
                else if (splitterPosInt == 1 && ctrl2 != null && ctrl2.Visible)
                    ctrl2.Height = this.ClientSize.Height;
                ctrl1.Width = this.ClientSize.Width;
                ctrl2.Width = this.ClientSize.Width;
            }
            else
            {
                // If splitter position is valid (vertical) 
                if (splitterPosInt > 0 && splitterPosInt < 1)
                {
                    //If both controls are visible
                    if (ctrl1.Visible && ctrl2.Visible)
                    {
                        // Adjust positions and resize controls
                        ctrl1.Width = (int)((1 - splitterPosInt) * this.ClientSize.Width) - splitter.Width;
                        ctrl2.Width = (int)(splitterPosInt * this.ClientSize.Width);
                    }
                    // If only one control is visible
                    else
                    {
                        // If first one is visible, occupy the entire client area
                        if (ctrl1.Visible && !ctrl2.Visible)
                        {
                            ctrl1.Width = this.ClientSize.Width;
                        }
                        // If second one is visible, occupy the entire client area
                        if (ctrl2.Visible && !ctrl1.Visible)
                        {
                            ctrl2.Width = this.ClientSize.Width;
                        }
                    }
                }
                // If position is zero (vertical) and first control is not null and is visible
                else if (splitterPosInt == 0 && ctrl1 != null && ctrl1.Visible)
                    ctrl1.Width = this.ClientSize.Width;
                // If position is 1 (vertical) and second control is not null and is visible
                else if (splitterPosInt == 1 && ctrl2 != null && ctrl2.Visible)
                    ctrl2.Width = this.ClientSize.Width;
                ctrl1.Height = this.ClientSize.Height;
                ctrl2.Height = this.ClientSize.Height;
            }
        }

        /// <summary>
        /// Docks child on the dockAlign side. wh optionally gives the new child's width, then its
        /// height, in pixels, and -1 means half. The first child just fills the panel. With one
        /// child already present, the new one splits against it. With more, they move into a nested
        /// DockPanel first, so each panel holds at most two children and the splitter.
        /// </summary>
        public void ManualDock(Control child, DockStyle dockAlign, params int[] wh)
        {
            int width = -1;
            int height = -1;
            if (wh.GetLength(0) > 0)
                width = wh[0];
            if (wh.GetLength(0) > 1)
                height = wh[1];

            // First, wrap the child in a ToolWindowContainerCtrl, unless it is one already or is a DockPanel
            Control childWrapper = null;
            // The type comparison is exact, so subclasses of either type still get wrapped.
            if (child.GetType() != typeof(ToolWindowContainerCtrl) &&
                child.GetType() != typeof(DockPanel))
            {
                childWrapper = new ToolWindowContainerCtrl();
                ((ToolWindowContainerCtrl)childWrapper).Client = child;
            }
            else
                childWrapper = child;

            // Set dockSider field to the requested docking direction.
            dockSider = dockAlign;

            Control existing = null;
            // If DockPanel has no child, just Dock the child in it
            if (this.Controls.Count == 0)
            {
                childWrapper.Parent = this;
                childWrapper.Dock = DockStyle.Fill;
                this.ctrl1 = childWrapper; // save reference
                this.splitterPosInt = 0;
                return;// Nothing else to do, so we exit
            }
            // If it has more than one control, move them into a new nested DockPanel
            else if (this.Controls.Count > 1)
            {
                existing = new DockPanel();

                // Controls are copied out first because each nested ManualDock call reparents one,
                // which changes this.Controls while the loop would still be reading it. The shared
                // splitter is left out so this panel can reuse it.
                ArrayList res = new ArrayList();
                for (int i = 0; i < this.Controls.Count; i++)
                    if (Controls[i].GetType() != typeof(Splitter))
                        res.Add(Controls[i]);

                for (int j = 0; j < res.Count; j++)
                    ((DockPanel)existing).ManualDock((Control)res[j], dockSider);
            }
            else if (this.Controls.Count == 1)
                existing = Controls[0];

            // Detach childWrapper and existing (first child that current DockPanel has)
            childWrapper.Parent = null;
            existing.Parent = null;

            DockStyle reverse = DockStyle.Fill;
            if (dockAlign == DockStyle.Right)
                reverse = DockStyle.Left;
            else if (dockAlign == DockStyle.Left)
                reverse = DockStyle.Right;
            else if (dockAlign == DockStyle.Bottom)
                reverse = DockStyle.Top;
            else if (dockAlign == DockStyle.Top)
                reverse = DockStyle.Bottom;

            existing.Dock = reverse;

            // Insert splitter in current DockPanel, nested-docked horizontally.
            if (reverse == DockStyle.Left || reverse == DockStyle.Right)
            {
                // The one splitter instance is reused, so it is detached before being added back.
                splitter.Parent = null;
                splitter.Visible = true;
                splitter.Enabled = true;
                splitter.Dock = reverse;
                // The 4-pixel thickness matches the "- 4" and "/ 2 - 2" arithmetic below. A
                // 600-wide panel with width 200 gives existing 396. Without a width each side gets
                // 298, leaving 4 for the splitter.
                splitter.Width = 4;
                splitter.TabStop = false;
                existing.TabIndex = 0;
                splitter.TabIndex = 1;
                childWrapper.TabIndex = 2;

                if (width > -1)
                    existing.Width = this.ClientSize.Width - width - 4;
                else
                    existing.Width = (this.ClientSize.Width / 2) - 2;

                if (reverse != DockStyle.Left)
                {
                    // WinForms lays out docked controls from the end of the collection backward.
                    // So existing docks against the edge first, the splitter lands beside it, and
                    // a Fill control must come first in the collection.
                    this.Controls.AddRange(new Control[] { splitter, existing, childWrapper });

                    childWrapper.Dock = DockStyle.None;
                    childWrapper.Left = 0;
                    childWrapper.Top = this.ClientRectangle.Left;
                    childWrapper.Height = this.ClientSize.Height;
                    if (width > -1)
                        childWrapper.Width = width;
                    else
                        childWrapper.Width = (this.ClientSize.Width / 2) - 2;
                }
                else
                {
                    this.Controls.AddRange(new Control[] { childWrapper, splitter, existing });
                    childWrapper.Dock = DockStyle.Fill;
                }
            }

            // Insert splitter in current DockPanel, nested-docked vertically.
            if (reverse == DockStyle.Top || reverse == DockStyle.Bottom)
            {
                splitter.Parent = null;
                splitter.Visible = true;
                splitter.Enabled = true;
                splitter.Dock = reverse;
                splitter.Height = 4;
                splitter.TabStop = false;
                existing.TabIndex = 0;
                splitter.TabIndex = 1;
                childWrapper.TabIndex = 2;

                if (height > -1)
                    existing.Height = this.ClientSize.Height - height - 4;
                else
                    existing.Height = (this.ClientSize.Height / 2) - 2;

                if (reverse != DockStyle.Top)
                {
                    this.Controls.AddRange(new Control[] { splitter, existing, childWrapper });

                    childWrapper.Dock = DockStyle.None;
                    childWrapper.Left = 0;
                    childWrapper.Top = this.ClientRectangle.Top;
                    childWrapper.Width = this.ClientSize.Width;
                    if (height > -1)
                        childWrapper.Height = height;
                    else
                        childWrapper.Height = (this.ClientSize.Height / 2) - 2;
                }
                else
                {
                    this.Controls.AddRange(new Control[] { childWrapper, splitter, existing });
                    childWrapper.Dock = DockStyle.Fill;
                }
            }

            // ctrl1 is always the earlier content and ctrl2 the newly docked child.
            ctrl1 = existing; // save first child reference.
            ctrl2 = childWrapper; // save second child reference.
            // A width of 150 in a 600-wide panel gives 0.25. When only a width is given for a top
            // or bottom split, the height stays -1 and the fraction is 0.5.
            if ((reverse == DockStyle.Left || reverse == DockStyle.Right) && width > -1)
                this.splitterPosInt = (double)width / this.ClientSize.Width;
            else if (height > -1)
                this.splitterPosInt = (double)height / this.ClientSize.Height;
            else
                splitterPosInt = 0.5;
        }

        /// <summary>
        /// The splitter starts hidden and disabled. ManualDock shows it once there is a second
        /// child.
        /// </summary>
        void InitializeComponent()
        {
            this.splitter = new System.Windows.Forms.Splitter();

            // 
            // splitter
            // 
            this.splitter.Enabled = false;
            this.splitter.Location = new System.Drawing.Point(250, 99);
            this.splitter.Size = new System.Drawing.Size(1, 3);
            this.splitter.TabIndex = 0;
            this.splitter.TabStop = false;
            this.splitter.Visible = false;
            this.splitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter_SplitterMoved);
        }
        #endregion
        #region handle splitter

        /// <summary>
        /// Only Top and Left splits are resized here, with ctrl2 before the splitter. A splitter
        /// top of 120 in a 400-high panel gives ctrl2 120, ctrl1 276 and a fraction of 0.3. Other
        /// directions only repaint.
        /// </summary>
        private void splitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            if (dockSider == DockStyle.Top)
            {
                this.ctrl2.Height = this.splitter.Top - this.ClientRectangle.Top;
                this.ctrl1.Height = this.ClientRectangle.Bottom - this.splitter.Top - this.splitter.Height;
                this.splitterPosInt = (double)ctrl2.Height / this.ClientSize.Height;
            }

            else if (dockSider == DockStyle.Left)
            {
                this.ctrl2.Width = this.splitter.Left - this.ClientRectangle.Left;
                this.ctrl1.Width = this.ClientRectangle.Right - this.splitter.Left - this.splitter.Width;

                this.splitterPosInt = (double)ctrl2.Width / this.ClientSize.Width;
            }
            splitter.Refresh();
        }
        #endregion
        #region Custom-Made Static Functions (related to 2 parent classes)

        /// <summary>
        /// Accepts a wrapper, the client it wraps, or a nested DockPanel. Hiding one half of a pair
        /// gives the other the whole area and saves the fraction. Hiding the last visible half
        /// hides the enclosing panel recursively, and showing reverses this.
        /// </summary>
        public static void ShowToolWindow(Control ctrl, bool showIt)
        {
            ToolWindowContainerCtrl ctrlContainer = null;
            if (ctrl is ToolWindowContainerCtrl)
                ctrlContainer = (ToolWindowContainerCtrl)ctrl;

            else if (ctrl.Parent is ToolWindowContainerCtrl)
                ctrlContainer = (ToolWindowContainerCtrl)ctrl.Parent;

            DockPanel parentDockPanel = null; ;
            if (ctrlContainer != null)
                parentDockPanel = (DockPanel)ctrlContainer.Parent;
            if (parentDockPanel == null && ctrl is DockPanel && ctrl.Parent is DockPanel)
                parentDockPanel = ((DockPanel)ctrl.Parent);

            // General control (such as Panel)
            if (parentDockPanel == null)
            {
                Control panel = ctrl;
                Control otherPanel = null;
                Splitter splitter = null;
                if (panel.Parent.Dock == DockStyle.Left)
                    splitter = MainForm.Current.LeftSplitter;
                if (panel.Parent.Dock == DockStyle.Right)
                    splitter = MainForm.Current.RightSplitter;
                if (panel.Parent.Dock == DockStyle.Top)
                    splitter = MainForm.Current.TopSplitter;
                if (panel.Parent.Dock == DockStyle.Bottom)
                    splitter = MainForm.Current.BottomSplitter;

                otherPanel = (Control)panel.Parent;
                if (otherPanel != null)
                    otherPanel.Visible = showIt;

                if (splitter != null)
                {
                    ((Control)splitter).Visible = showIt;
                    MainForm.Current.OnSplitterMoved(splitter, new SplitterEventArgs(0, 0, 0, 0));
                }
                return;
            }

            // Controls docked within a DockPanel
            else
            {
                if (ctrlContainer != null)
                {
                    ctrlContainer.Client.Visible = showIt;
                    // Client, control and wrapper are all set, so none stays visible alone.
                    ctrl.Visible = showIt;
                    ctrlContainer.Visible = showIt;
                }
                else
                    ctrl.Visible = showIt;
            }
            if (showIt == false)
            {
                bool top1 = false;
                bool top2 = false;
                // Hide controls

                if (parentDockPanel.ctrl1 == ctrlContainer || parentDockPanel.ctrl1 == ctrl)
                {
                    parentDockPanel.splitter.Visible = false;

                    if (parentDockPanel.ctrl2 != null)
                        if (parentDockPanel.ctrl2.Visible == true)
                        {
                            parentDockPanel.ctrl2.Height = parentDockPanel.ClientSize.Height;
                            parentDockPanel.savedSplitterPosInt = parentDockPanel.splitterPosInt;
                            parentDockPanel.splitterPosInt = 1;
                            top2 = true;
                        }
                }
                if (parentDockPanel.ctrl2 == ctrlContainer || parentDockPanel.ctrl2 == ctrl)
                {
                    parentDockPanel.splitter.Visible = false;

                    if (parentDockPanel.ctrl1 != null)
                        if (parentDockPanel.ctrl1.Visible == true)
                        {
                            parentDockPanel.ctrl1.Height = parentDockPanel.ClientSize.Height;
                            parentDockPanel.savedSplitterPosInt = parentDockPanel.splitterPosInt;
                            parentDockPanel.splitterPosInt = 0;
                            top1 = true;
                        }
                }

                // Neither half took over the space, so nothing here remains visible and the
                // enclosing panel is hidden too.
                if (!top1 && !top2)
                {
                    ShowToolWindow(parentDockPanel, false);
                }
            }

            if (showIt == true)
            {
                // The enclosing panels are shown first, from the top down.
                if (parentDockPanel.Visible == false)
                    ShowToolWindow(parentDockPanel, true);

                if (parentDockPanel.ctrl1 == ctrlContainer || parentDockPanel.ctrl1 == ctrl)
                {
                    if (parentDockPanel.ctrl2 != null && parentDockPanel.ctrl2.Visible == true)
                    {
                        // A difference of at most 1 pixel means the other half fills the panel
                        // after an earlier hide, and only then are sizes restored. With a height
                        // of 400 and a saved 0.25, ctrl1 gets 300 and ctrl2 gets 100.
                        if (Math.Abs(parentDockPanel.ClientSize.Height - parentDockPanel.ctrl2.Height) <= 1)
                        {

                            if (parentDockPanel.savedSplitterPosInt != -1)
                            {
                                parentDockPanel.splitterPosInt = parentDockPanel.savedSplitterPosInt;
                                parentDockPanel.ctrl1.Height = (int)(parentDockPanel.ClientSize.Height * (1 - parentDockPanel.splitterPosInt));
                                parentDockPanel.ctrl2.Height = (int)(parentDockPanel.ClientSize.Height * parentDockPanel.splitterPosInt);
                            }
                            else
                            {
                                parentDockPanel.ctrl1.Height = (parentDockPanel.ClientSize.Height / 2) - 2;
                                parentDockPanel.ctrl2.Height = (parentDockPanel.ClientSize.Height / 2) - 2;
                                parentDockPanel.splitterPosInt = 0.5;
                            }

                        }
                        parentDockPanel.splitter.Visible = true;
                    }
                    else
                    {

                        parentDockPanel.ctrl1.Height = parentDockPanel.ClientSize.Height;
                        parentDockPanel.splitterPosInt = 0;
                    }
                }
                if (parentDockPanel.ctrl2 == ctrlContainer || parentDockPanel.ctrl2 == ctrl)
                {
                    if (parentDockPanel.ctrl1 != null && parentDockPanel.ctrl1.Visible == true)
                    {
                        if (Math.Abs(parentDockPanel.ClientSize.Height - parentDockPanel.ctrl1.Height) <= 1)
                        {
                            if (parentDockPanel.savedSplitterPosInt != -1)
                            {
                                parentDockPanel.splitterPosInt = parentDockPanel.savedSplitterPosInt;
                                parentDockPanel.ctrl1.Height = (int)(parentDockPanel.ClientSize.Height * (1 - parentDockPanel.splitterPosInt));
                                parentDockPanel.ctrl2.Height = (int)(parentDockPanel.ClientSize.Height * parentDockPanel.splitterPosInt);
                            }
                            else
                            {
                                parentDockPanel.ctrl2.Height = (parentDockPanel.ClientSize.Height / 2) - 2;
                                parentDockPanel.ctrl1.Height = (parentDockPanel.ClientSize.Height / 2) - 2;
                                parentDockPanel.splitterPosInt = 0.5;
                            }
                        }
                        parentDockPanel.splitter.Visible = true;
                    }
                    else
                    {
                        parentDockPanel.ctrl2.Height = parentDockPanel.ClientSize.Height;
                        parentDockPanel.splitterPosInt = 1;
                    }
                }
            }
            // Side-by-side splits get their widths from Resize, since the code above sets heights
            // only.
            if (parentDockPanel.dockSider == DockStyle.Left || parentDockPanel.dockSider == DockStyle.Right)
                parentDockPanel.DockPanel_Resize(parentDockPanel, EventArgs.Empty);
        }
        /// <summary>
        /// Writes under HKEY_CURRENT_USER\regKey, creating the key if absent. The fractions are
        /// stored as invariant-culture strings so they parse in any locale. Each child's bounds and
        /// visibility go under Control1 and Control2, and nested panels recurse into those subkeys.
        /// </summary>
        public void SaveClientDimentions(String regKey)
        {
            RegistryKey newKey;
            RegistryKey parentKey = Registry.CurrentUser.OpenSubKey(regKey, true);
            if (parentKey == null)
                parentKey = Registry.CurrentUser.CreateSubKey(regKey);

            parentKey.SetValue("SplitterPosition", this.splitterPosInt.ToString(CultureInfo.InvariantCulture));
            parentKey.SetValue("SavedSplitterPosition", this.savedSplitterPosInt.ToString(CultureInfo.InvariantCulture));

            parentKey.SetValue("Width", this.Width);
            parentKey.SetValue("Height", this.Height);

            if (ctrl1 != null)
            {
                newKey = parentKey.CreateSubKey("Control1");
                newKey.SetValue("Left", ctrl1.Left);
                newKey.SetValue("Top", ctrl1.Top);
                newKey.SetValue("Right", ctrl1.Right);
                newKey.SetValue("Bottom", ctrl1.Bottom);
                newKey.SetValue("Visible", ctrl1.Visible);
                newKey.Close();
                // A nested panel saves into the same key, so it runs once this handle is closed:
                // Mono's registry shares one handle per key, and closing it in the nested call
                // would leave newKey unusable.
                if (ctrl1 is DockPanel)
                {
                    DockPanel dockC = (ctrl1 as DockPanel);
                    dockC.SaveClientDimentions(regKey + "\\Control1");
                }
            }
            if (ctrl2 != null)
            {
                newKey = parentKey.CreateSubKey("Control2");

                newKey.SetValue("Left", ctrl2.Left);
                newKey.SetValue("Top", ctrl2.Top);
                newKey.SetValue("Right", ctrl2.Right);
                newKey.SetValue("Bottom", ctrl2.Bottom);
                newKey.SetValue("Visible", ctrl2.Visible);
                newKey.Close();
                // As for Control1, saved once newKey is closed.
                if (ctrl2 is DockPanel)
                {
                    DockPanel dockC = (ctrl2 as DockPanel);
                    dockC.SaveClientDimentions(regKey + "\\Control2");
                }
            }
            parentKey.Close();
        }
        /// <summary>
        /// A missing key leaves the layout unchanged. Nested panels load first, then this pair's
        /// visibility, then its fraction. A missing Control key or Visible value counts as visible.
        /// </summary>
        public void LoadClientDimentions(String regKey)
        {
            RegistryKey parentKey = Registry.CurrentUser.OpenSubKey(regKey, false);
            if (parentKey == null)
                return;

            // Only a top or bottom stack inside a plain host Panel restores the host's width. The
            // default is 150.
            if (Parent is Panel && !(Parent is DockPanel))
            {
                if (dockSider == DockStyle.Top || dockSider == DockStyle.Bottom)
                {
                    (Parent as Panel).Width = (int)parentKey.GetValue("Width", 150); ;
                }
            }
            RegistryKey ctrl1Key = parentKey.OpenSubKey("Control1", false);
            RegistryKey ctrl2Key = parentKey.OpenSubKey("Control2", false);
            if (ctrl1 != null && ctrl1 is DockPanel)
            {
                DockPanel dockC = (ctrl1 as DockPanel);
                dockC.LoadClientDimentions(regKey + "\\Control1");
            }
            if (ctrl2 != null && ctrl2 is DockPanel)
            {
                DockPanel dockC = (ctrl2 as DockPanel);
                dockC.LoadClientDimentions(regKey + "\\Control2");
            }
            if (ctrl1 != null && ctrl2 != null)
            {
                bool vis1 = ctrl1Key == null || bool.Parse(ctrl1Key.GetValue("Visible", true).ToString());
                bool vis2 = ctrl2Key == null || bool.Parse(ctrl2Key.GetValue("Visible", true).ToString());
                ShowToolWindow(ctrl1, vis1);
                ShowToolWindow(ctrl2, vis2);
                // With a half hidden, ShowToolWindow has already set the fraction to 0 or 1. Only
                // the saved value is restored, for use when that half is shown again.
                if (vis1 && vis2)
                {
                    // The default is given as a string because the value was written as one.
                    String s = parentKey.GetValue("SplitterPosition", ((double)0.5).ToString(CultureInfo.InvariantCulture)).ToString();
                    SplitterPosition = Double.Parse(s, CultureInfo.InvariantCulture);
                }
                else
                {
                    String s = parentKey.GetValue("SavedSplitterPosition", ((double)0.5).ToString(CultureInfo.InvariantCulture)).ToString();
                    savedSplitterPosInt = Double.Parse(s, CultureInfo.InvariantCulture);
                }
            }
        }
        #endregion
        #region public members

        /// <summary>
        /// Setting always stores the value. Layout changes only when both controls exist and the
        /// panel docks Top: a value of 0.3 in a height of 400 gives ctrl2 120 and ctrl1 276. Other
        /// directions wait for the next Resize.
        /// </summary>
        public double SplitterPosition
        {
            get { return splitterPosInt; }
            set
            {
                this.splitterPosInt = value;
                if (ctrl2 == null || ctrl1 == null)
                    return;
                int pos = (int)(value * this.ClientSize.Height);

                //Re-dock in opposite direction
                DockStyle splitterDock;

                if (dockSider == DockStyle.Top)
                {
                    splitterDock = DockStyle.Bottom;
                    splitter.Height = 4;
                    splitter.TabStop = false;
                    ctrl1.TabIndex = 0;
                    splitter.TabIndex = 1;
                    ctrl2.TabIndex = 2;

                    ctrl1.Height = this.ClientSize.Height - pos - 4;

                    if (splitterDock == DockStyle.Top)
                        return;

                    ctrl2.Left = 0;
                    ctrl2.Top = this.ClientRectangle.Top;
                    ctrl2.Width = this.ClientSize.Width;
                    ctrl2.Height = pos;
                }
            }
        }

        public Control Control1
        {
            get { return ctrl1; }
        }

        public Control Control2
        {
            get { return ctrl2; }
        }

        #endregion
    }
    #endregion
}
