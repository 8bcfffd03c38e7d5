/*
 * Shows one of two result trees, verification output or schema differences, picked by a drop-down
 * list whose index 0 and 1 map to those trees. Callers fill VerificationTree and DiffTree
 * directly. SelectVerificationMode and SelectDiffMode switch the view by setting the list index,
 * so they run the same visibility handler as a user selection. Double-clicking a node whose Tag is
 * set opens that tag in a designer. The diff tree's context menu copies its first two levels to
 * the clipboard as text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using App.Data;
using C1.Data.Designer;
using C1.Util;
using C1.Util.Localization;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Summary description for OutputCtrl.
	/// </summary>
	public class OutputCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ComboBox comboBox1;
		internal System.Windows.Forms.TreeView VerificationTree;
		internal System.Windows.Forms.TreeView DiffTree;		
			
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem itemCopy;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OutputCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Localization runs after InitializeComponent so that the controls and list items
			// passed to it already exist.
			Localizer.Localize( this, components, comboBox1.Items );			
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
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.VerificationTree = new System.Windows.Forms.TreeView();
			this.DiffTree = new System.Windows.Forms.TreeView();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.itemCopy = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// comboBox1
			// 
			this.comboBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Items.AddRange(new object[] {
														   "Verification",
														   "Database structure/Schema differences"});
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(568, 21);
			this.comboBox1.TabIndex = 0;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// VerificationTree
			// 
			
			this.VerificationTree.ImageIndex = (-1);
			this.VerificationTree.Location = new System.Drawing.Point(16, 48);
			this.VerificationTree.Name = "treeVerification";
			this.VerificationTree.SelectedImageIndex = (-1);
			this.VerificationTree.Size = new System.Drawing.Size(176, 136);
			this.VerificationTree.TabIndex = 1;
			this.VerificationTree.DoubleClick += new System.EventHandler(this.OnTreeNodeClick);
			// 
			// DiffTree
			// 
			this.DiffTree.ContextMenu = this.contextMenu1;
			this.DiffTree.ImageIndex = (-1);
			this.DiffTree.Location = new System.Drawing.Point(256, 48);
			this.DiffTree.Name = "treeDiff";
			this.DiffTree.SelectedImageIndex = (-1);
			this.DiffTree.Size = new System.Drawing.Size(256, 144);
			this.DiffTree.TabIndex = 2;
			this.DiffTree.DoubleClick += new System.EventHandler(this.OnTreeDiffDblClk);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.itemCopy});
			// 
			// itemCopy
			// 
			this.itemCopy.Index = 0;
			this.itemCopy.Text = "Copy";
			this.itemCopy.Click += new System.EventHandler(this.OnContextMenuCopy);
			// 
			// OutputCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.DiffTree,
																		  this.VerificationTree,
																		  this.comboBox1});
			this.Name = "OutputCtrl";
			this.Size = new System.Drawing.Size(568, 216);
			this.Load += new System.EventHandler(this.OutputCtrl_Load);
			this.ResumeLayout(false);

		}
		#endregion
		
		internal void SelectVerificationMode()
		{ comboBox1.SelectedIndex = 0; }
		
		internal void SelectDiffMode()
		{ comboBox1.SelectedIndex = 1; }
		
		private void OutputCtrl_Load(object sender, System.EventArgs e)
		{
			// Selecting index 0 raises SelectedIndexChanged, which docks and shows the
			// verification tree. Until then both trees keep their designer positions and are both
			// visible.
			comboBox1.SelectedIndex = 0;
		}
		
		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 fills the control with the verification tree, and any other index shows the
			// diff tree. The hidden tree is undocked so that only the visible one takes the fill
			// area.
			if ( comboBox1.SelectedIndex == 0 )
			{
				VerificationTree.Dock = DockStyle.Fill;
				VerificationTree.Visible = true;
				VerificationTree.Focus();
								
				DiffTree.Dock = DockStyle.None;
				DiffTree.Visible = false;
				return;
			}
			DiffTree.Dock = DockStyle.Fill;
			DiffTree.Visible = true;
			DiffTree.Focus();
			
			VerificationTree.Dock = DockStyle.None;
			VerificationTree.Visible = false;	
			
		}
		
		private void OnTreeNodeClick( object sender, System.EventArgs e )
		{
			// Only a selected node that carries a Tag opens a designer, and the tag is passed on
			// unchanged.
			if ( VerificationTree.SelectedNode != null && VerificationTree.SelectedNode.Tag != null )
				MainForm.SchemaController.OpenDesigner( VerificationTree.SelectedNode.Tag );
		}
		
		private void OnTreeDiffDblClk( object sender, System.EventArgs e )
		{
			if ( DiffTree.SelectedNode != null && DiffTree.SelectedNode.Tag != null )
				MainForm.SchemaController.OpenDesigner( DiffTree.SelectedNode.Tag );
		}
		
		private void OnContextMenuCopy( object sender, System.EventArgs e )
		{
			// Builds a plain-text report: the title, a rule, then each top-level node followed by
			// its children indented with a dash; deeper levels are left out. For a root "Tables"
			// with children "A" and "B", the body lines are "Tables", "   - A" and "   - B".
			string s = Consts.ReportTitle + "\r\n";
			s += "============================================\r\n";
			
			for ( int i=0; i<=DiffTree.Nodes.Count-1; i++ )
			{
				TreeNode n1 = DiffTree.Nodes[i];
				s += n1.Text + "\r\n";
				for ( int j=0; j<=n1.Nodes.Count-1; j++ )
				{
					s += "   - " + n1.Nodes[j].Text + "\r\n";
				}
			
				// The clipboard receives the text built so far after each top-level node, so the
				// last call holds the full report, and an empty tree copies nothing. The true
				// argument keeps the data on the clipboard after the application exits.
				Clipboard.SetDataObject(s, true);
			}
		}
	}
}
