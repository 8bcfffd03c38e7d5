/*
 * A user control that moves tree nodes between an "available" tree on the left and a "selected"
 * tree on the right, using ComCtrlServices.MoveSelectedItems for each move. The four buttons move
 * the selected node or every top-level node, and double-clicking a node moves it too. Leaf nodes
 * are handled through the DoubleClick event. Nodes with children are handled in BeforeExpand and
 * BeforeCollapse, where the click count saved on MouseDown tells a double-click from a click on
 * the expand glyph. On resize the two trees keep the same width and are mirrored about the
 * control's center.
 */
namespace C1.Data.Designer.Common
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class DoubleTreeViewCtrl : System.Windows.Forms.UserControl
	{
		internal System.Windows.Forms.TreeView LeftTreeView;

		private System.Windows.Forms.Button buttonAdd;

		private System.Windows.Forms.Button buttonAddAll;

		private System.Windows.Forms.Button buttonRemove;

		private System.Windows.Forms.Button buttonRemoveAll;

		private System.Windows.Forms.Label labelAvailableObjects;

		private System.Windows.Forms.Label labelSelectedObjects;

		internal System.Windows.Forms.TreeView RightTreeView;

		private System.ComponentModel.Container components = null;

		// Processing of double click events
		private int leftClickCount = 0;

		private int rightClickCount = 0;

		public DoubleTreeViewCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Automatic localization
			C1.Util.Localization.Localizer.Localize(this, components);
		}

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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.LeftTreeView = new System.Windows.Forms.TreeView();
			this.RightTreeView = new System.Windows.Forms.TreeView();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonAddAll = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonRemoveAll = new System.Windows.Forms.Button();
			this.labelAvailableObjects = new System.Windows.Forms.Label();
			this.labelSelectedObjects = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// LeftTreeView
			// 
			this.LeftTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.LeftTreeView.ImageIndex = -1;
			this.LeftTreeView.Location = new System.Drawing.Point(8, 24);
			this.LeftTreeView.Name = "treeView1";
			this.LeftTreeView.SelectedImageIndex = -1;
			this.LeftTreeView.Size = new System.Drawing.Size(216, 296);
			this.LeftTreeView.TabIndex = 1;
			this.LeftTreeView.MouseDown+=new MouseEventHandler(LeftTreeView_MouseDown);
			this.LeftTreeView.DoubleClick+=new EventHandler(LeftTreeView_DoubleClick);
			this.LeftTreeView.BeforeCollapse+=new TreeViewCancelEventHandler(LeftTreeView_BeforeExpand);
			this.LeftTreeView.BeforeExpand+=new TreeViewCancelEventHandler(LeftTreeView_BeforeExpand);
			// 
			// RightTreeView
			// 
			this.RightTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
			this.RightTreeView.ImageIndex = -1;
			this.RightTreeView.Location = new System.Drawing.Point(272, 24);
			this.RightTreeView.Name = "treeView2";
			this.RightTreeView.SelectedImageIndex = -1;
			this.RightTreeView.Size = new System.Drawing.Size(216, 296);
			this.RightTreeView.TabIndex = 7;
			this.RightTreeView.MouseDown += new MouseEventHandler(RightTreeView_MouseDown);
			this.RightTreeView.DoubleClick += new EventHandler(RightTreeView_DoubleClick);
			this.RightTreeView.BeforeCollapse+=new TreeViewCancelEventHandler(RightTreeView_BeforeExpand);
			this.RightTreeView.BeforeExpand+=new TreeViewCancelEventHandler(RightTreeView_BeforeExpand);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.buttonAdd.Location = new System.Drawing.Point(232, 24);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(32, 32);
			this.buttonAdd.TabIndex = 2;
			this.buttonAdd.Text = ">";
			this.buttonAdd.Click+=new EventHandler(buttonAdd_Click);
			// 
			// buttonAddAll
			// 
			this.buttonAddAll.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.buttonAddAll.Location = new System.Drawing.Point(232, 64);
			this.buttonAddAll.Name = "buttonAddAll";
			this.buttonAddAll.Size = new System.Drawing.Size(32, 32);
			this.buttonAddAll.TabIndex = 3;
			this.buttonAddAll.Text = ">>";
			this.buttonAddAll.Click += new EventHandler(buttonAddAll_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.buttonRemove.Location = new System.Drawing.Point(232, 104);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(32, 32);
			this.buttonRemove.TabIndex = 4;
			this.buttonRemove.Text = "<";
			this.buttonRemove.Click+=new EventHandler(buttonRemove_Click);
			// 
			// buttonRemoveAll
			// 
			this.buttonRemoveAll.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.buttonRemoveAll.Location = new System.Drawing.Point(232, 144);
			this.buttonRemoveAll.Name = "buttonRemoveAll";
			this.buttonRemoveAll.Size = new System.Drawing.Size(32, 32);
			this.buttonRemoveAll.TabIndex = 5;
			this.buttonRemoveAll.Text = "<<";
			this.buttonRemoveAll.Click+=new EventHandler(buttonRemoveAll_Click);
			// 
			// labelAvailableObjects
			// 
			this.labelAvailableObjects.Location = new System.Drawing.Point(8, 8);
			this.labelAvailableObjects.Name = "labelAvailableObjects";
			this.labelAvailableObjects.Size = new System.Drawing.Size(208, 23);
			this.labelAvailableObjects.TabIndex = 0;
			this.labelAvailableObjects.Text = "Available:";
			// 
			// labelSelectedObjects
			// 
			this.labelSelectedObjects.Location = new System.Drawing.Point(272, 8);
			this.labelSelectedObjects.Name = "labelSelectedObjects";
			this.labelSelectedObjects.Size = new System.Drawing.Size(216, 23);
			this.labelSelectedObjects.TabIndex = 6;
			this.labelSelectedObjects.Text = "Selected:";
			// 
			// DoubleTreeViewCtrl
			// 
			this.Controls.AddRange(new Control[] { this.RightTreeView, this.labelSelectedObjects, this.LeftTreeView, this.labelAvailableObjects, this.buttonRemoveAll, this.buttonRemove, this.buttonAddAll, this.buttonAdd });
			this.Name = "DoubleTreeViewCtrl";
			this.Size = new System.Drawing.Size(496, 328);
			this.Resize+=new EventHandler(DoubleTreeViewCtrl_Resize);
			this.ResumeLayout(false);
		}

		private void DoubleTreeViewCtrl_Resize(object sender, System.EventArgs e)
		{
			// At the default width 496, with the left tree at 8 and 32-pixel buttons, the left
			// width is 248 - 8 - 32 = 208. The right tree's left edge is 248 + (248 - 8 - 208) =
			// 280, so both trees are 208 wide and the buttons sit in the gap between them.
			LeftTreeView.Width = Width/2 - LeftTreeView.Left - buttonAdd.Width;
			RightTreeView.Left = Width / 2 + ( Width/2 - LeftTreeView.Left - LeftTreeView.Width);
			RightTreeView.Width = LeftTreeView.Width;
			labelSelectedObjects.Left = RightTreeView.Left;
		}

		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			ComCtrlServices.MoveSelectedItems(RightTreeView,LeftTreeView,true);
		}

		private void buttonRemove_Click(object sender, System.EventArgs e)
		{
			ComCtrlServices.MoveSelectedItems(LeftTreeView,RightTreeView,true);
		}

		private void buttonAddAll_Click(object sender, System.EventArgs e)
		{
			// Repeats until the left tree is empty, so each MoveSelectedItems call must take the
			// selected node out of the left tree.
			while(LeftTreeView.Nodes.Count > 0)
			{
				LeftTreeView.SelectedNode = LeftTreeView.Nodes[0];
				ComCtrlServices.MoveSelectedItems(RightTreeView,LeftTreeView,true);
			}
		}

		private void buttonRemoveAll_Click(object sender, System.EventArgs e)
		{
			while(RightTreeView.Nodes.Count > 0)
			{
				RightTreeView.SelectedNode = RightTreeView.Nodes[0];
				ComCtrlServices.MoveSelectedItems(LeftTreeView,RightTreeView,true);
			}
		}

		private void LeftTreeView_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// TreeView raises this event when a node with children is double-clicked. The count
			// saved by LeftTreeView_MouseDown tells that case apart from a single click on the
			// glyph, and it is reset so the next expansion is not taken as a double-click.
			if(leftClickCount >= 2)
			{
				leftClickCount = 0;
				Point pt = LeftTreeView.PointToClient(Control.MousePosition);
				TreeNode node = LeftTreeView.GetNodeAt(pt);
				if(node != null)
				{
					// Reads LeftTreeView.ImageList, so an ImageList must be assigned before a node
					// can be double-clicked here.
					Rectangle bounds = node.Bounds;
					// A double-click on the expand glyph keeps its normal behavior
					if(pt.X < bounds.Left - LeftTreeView.ImageList.ImageSize.Width - 2)
						return;
				}
				// A double-click on the node must not expand it
				e.Cancel = true;
				buttonAdd_Click(null,null);
			}
		}

		private void RightTreeView_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			if( rightClickCount >= 2 )
			{
				rightClickCount = 0;
				Point pt = RightTreeView.PointToClient(Control.MousePosition);
				TreeNode node = RightTreeView.GetNodeAt(pt);
				if(node != null)
				{
					// Same glyph test as the left tree, so RightTreeView also needs an ImageList.
					Rectangle bounds = node.Bounds;
					// A double-click on the expand glyph keeps its normal behavior
					if(pt.X < bounds.Left - RightTreeView.ImageList.ImageSize.Width - 2)
						return;
				}
				// A double-click on the node must not expand it
				e.Cancel = true;
				buttonRemove_Click(null,null);
			}
		}

		private void LeftTreeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				leftClickCount = e.Clicks;
			}
		}

		private void RightTreeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				rightClickCount = e.Clicks;
			}
		}

		internal string LeftLabelText
		{
			get{return labelAvailableObjects.Text;}
			set{labelAvailableObjects.Text = value;}
		}

		internal string RightLabelText
		{
			get{return labelSelectedObjects.Text;}
			set{labelSelectedObjects.Text = value;}
		}

		private void LeftTreeView_DoubleClick( object sender, EventArgs e)
		{
			// Only leaf nodes are moved here; a node with children raises BeforeExpand or
			// BeforeCollapse and is moved from there.
			if(LeftTreeView.SelectedNode != null && LeftTreeView.SelectedNode.Nodes.Count == 0)
			{
				this.buttonAdd_Click(null,null);
			}
		}

		private void RightTreeView_DoubleClick( object sender, EventArgs e)
		{
			if(RightTreeView.SelectedNode != null && RightTreeView.SelectedNode.Nodes.Count == 0)
			{
				this.buttonRemove_Click(null,null);
			}
		}
	}
}
