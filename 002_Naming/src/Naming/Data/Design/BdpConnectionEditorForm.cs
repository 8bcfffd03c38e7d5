/*
 * A dialog for choosing and editing BDP connections. The tree has a root node for each name in
 * BdpServices.Providers, with that provider's named connections as children whose Tag holds the
 * connection object; the property grid edits the Tag of the selected node. The connectionString
 * field is the shared state: the caller sets it through ConnectionString, Load uses it to
 * preselect or create a node, selection and grid edits refresh it, and OK or a double click accept
 * only when it is non-empty. Toolbar buttons and context menu items call the same add, remove and
 * test helpers, and closing with checkSave ticked calls BdpServices.SaveConnections.
 */
using System;

namespace Naming.Data.Design
{
		#region BdpConnectionEditorForm

		public class BdpConnectionEditorForm : System.Windows.Forms.Form
		{
			#region Components
			private System.Windows.Forms.Button buttonOK;
			private System.Windows.Forms.Button buttonCancel;
			private System.Windows.Forms.GroupBox groupBox1;
			internal System.Windows.Forms.PropertyGrid ConnectionProperties;
			private System.Windows.Forms.Label label1;
			private System.Windows.Forms.TreeView treeConnections;

			private System.ComponentModel.IContainer components;
			private System.Windows.Forms.ToolBar toolBar1;
			private System.Windows.Forms.CheckBox checkSave;
			private System.Windows.Forms.ImageList imageList1;
			private System.Windows.Forms.ToolBarButton toolBarButtonNew;
			private System.Windows.Forms.ToolBarButton toolBarButtonRemove;
			private System.Windows.Forms.ToolBarButton toolBarButtonTest;
			#endregion
			private System.Windows.Forms.ContextMenu contextMenu1;
			private System.Windows.Forms.MenuItem menuAdd;
			private System.Windows.Forms.MenuItem menuRemove;
			private System.Windows.Forms.MenuItem menuRename;
			private System.Windows.Forms.ToolBarButton toolBarButton3;

			/// <summary>
			/// Connection string of the current selection, and the dialog's result.
			/// </summary>
			private string connectionString="";

			public BdpConnectionEditorForm()
			{
				InitializeComponent();
				// Runs after InitializeComponent so that the controls already exist when they are
				// localized.
				Util.Localization.Localizer.Localize(this, components);			
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing && components!=null)
					components.Dispose();
				base.Dispose(disposing);
			}

			private void InitializeComponent()
			{
				this.components = new System.ComponentModel.Container();
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof(BdpConnectionEditorForm));
				this.buttonOK = new System.Windows.Forms.Button();
				this.buttonCancel = new System.Windows.Forms.Button();
				this.groupBox1 = new System.Windows.Forms.GroupBox();
				this.ConnectionProperties = new System.Windows.Forms.PropertyGrid();
				this.label1 = new System.Windows.Forms.Label();
				this.treeConnections = new System.Windows.Forms.TreeView();
				this.contextMenu1 = new System.Windows.Forms.ContextMenu();
				this.menuAdd = new System.Windows.Forms.MenuItem();
				this.menuRemove = new System.Windows.Forms.MenuItem();
				this.menuRename = new System.Windows.Forms.MenuItem();
				this.toolBar1 = new System.Windows.Forms.ToolBar();
				this.toolBarButtonNew = new System.Windows.Forms.ToolBarButton();
				this.toolBarButtonRemove = new System.Windows.Forms.ToolBarButton();
				this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
				this.toolBarButtonTest = new System.Windows.Forms.ToolBarButton();
				this.imageList1 = new System.Windows.Forms.ImageList(this.components);
				this.checkSave = new System.Windows.Forms.CheckBox();
				this.SuspendLayout();
				// 
				// buttonOK
				// 
				this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
				this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
				this.buttonOK.Location = new System.Drawing.Point(296, 336);
				this.buttonOK.Name = "buttonOK";
				this.buttonOK.TabIndex = 6;
				this.buttonOK.Text = "OK";
				this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
				// 
				// buttonCancel
				// 
				this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
				this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				this.buttonCancel.Location = new System.Drawing.Point(376, 336);
				this.buttonCancel.Name = "buttonCancel";
				this.buttonCancel.TabIndex = 7;
				this.buttonCancel.Text = "Cancel";
				// 
				// groupBox1
				// 
				this.groupBox1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
					| System.Windows.Forms.AnchorStyles.Right;
				this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
				this.groupBox1.Location = new System.Drawing.Point(8, 320);
				this.groupBox1.Name = "groupBox1";
				this.groupBox1.Size = new System.Drawing.Size(448, 8);
				this.groupBox1.TabIndex = 4;
				this.groupBox1.TabStop = false;
				// 
				// ConnectionProperties
				// 
				this.ConnectionProperties.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
				this.ConnectionProperties.CommandsVisibleIfAvailable = true;
				this.ConnectionProperties.HelpVisible = false;
				this.ConnectionProperties.LargeButtons = false;
				this.ConnectionProperties.LineColor = System.Drawing.SystemColors.ScrollBar;
				this.ConnectionProperties.Location = new System.Drawing.Point(168, 40);
				this.ConnectionProperties.Name = "propertyGrid1";
				this.ConnectionProperties.Size = new System.Drawing.Size(288, 272);
				this.ConnectionProperties.TabIndex = 3;
				this.ConnectionProperties.Text = "propertyGrid1";
				this.ConnectionProperties.ViewBackColor = System.Drawing.SystemColors.Window;
				this.ConnectionProperties.ViewForeColor = System.Drawing.SystemColors.WindowText;
				this.ConnectionProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
				// 
				// label1
				// 
				this.label1.Location = new System.Drawing.Point(168, 16);
				this.label1.Name = "label1";
				this.label1.Size = new System.Drawing.Size(232, 16);
				this.label1.TabIndex = 2;
				this.label1.Text = "Connection &Settings:";
				// 
				// treeConnections
				// 
				this.treeConnections.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
					| System.Windows.Forms.AnchorStyles.Left;
				this.treeConnections.ContextMenu = this.contextMenu1;
				this.treeConnections.HideSelection = false;
				this.treeConnections.ImageIndex = -1;
				this.treeConnections.LabelEdit = true;
				this.treeConnections.Location = new System.Drawing.Point(8, 40);
				this.treeConnections.Name = "treeConnections";
				this.treeConnections.SelectedImageIndex = -1;
				this.treeConnections.Size = new System.Drawing.Size(152, 272);
				this.treeConnections.TabIndex = 0;
				this.treeConnections.DoubleClick += new System.EventHandler(this.treeConnections_DoubleClick);
				this.treeConnections.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeConnections_AfterSelect);
				this.treeConnections.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeConnections_AfterLabelEdit);
				this.treeConnections.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeConnections_BeforeLabelEdit);
				// 
				// contextMenu1
				// 
				this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.menuAdd,
																							 this.menuRemove,
																							 this.menuRename});
				// 
				// menuAdd
				// 
				this.menuAdd.Index = 0;
				this.menuAdd.Text = "Add";
				this.menuAdd.Click += new System.EventHandler(this.menuAdd_Click);
				// 
				// menuRemove
				// 
				this.menuRemove.Index = 1;
				this.menuRemove.Text = "Remove";
				this.menuRemove.Click += new System.EventHandler(this.menuRemove_Click);
				// 
				// menuRename
				// 
				this.menuRename.Index = 2;
				this.menuRename.Text = "Rename";
				this.menuRename.Click += new System.EventHandler(this.menuRename_Click);
				// 
				// toolBar1
				// 
				this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
				this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.toolBarButtonNew,
																							this.toolBarButtonRemove,
																							this.toolBarButton3,
																							this.toolBarButtonTest});
				this.toolBar1.ButtonSize = new System.Drawing.Size(23, 23);
				this.toolBar1.Divider = false;
				this.toolBar1.Dock = System.Windows.Forms.DockStyle.None;
				this.toolBar1.DropDownArrows = true;
				this.toolBar1.ImageList = this.imageList1;
				this.toolBar1.Location = new System.Drawing.Point(8, 8);
				this.toolBar1.Name = "toolBar1";
				this.toolBar1.ShowToolTips = true;
				this.toolBar1.Size = new System.Drawing.Size(100, 23);
				this.toolBar1.TabIndex = 1;
				this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
				// 
				// toolBarButtonNew
				// 
				this.toolBarButtonNew.ImageIndex = 0;
				this.toolBarButtonNew.ToolTipText = "New connection";
				// 
				// toolBarButtonRemove
				// 
				this.toolBarButtonRemove.ImageIndex = 1;
				this.toolBarButtonRemove.ToolTipText = "Remove connection";
				// 
				// toolBarButton3
				// 
				this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
				// 
				// toolBarButtonTest
				// 
				this.toolBarButtonTest.ImageIndex = 2;
				this.toolBarButtonTest.ToolTipText = "Test connection";
				// 
				// imageList1
				// 
				this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
				this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
				this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
				this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
				// 
				// checkSave
				// 
				this.checkSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
				this.checkSave.Location = new System.Drawing.Point(8, 336);
				this.checkSave.Name = "checkSave";
				this.checkSave.Size = new System.Drawing.Size(272, 24);
				this.checkSave.TabIndex = 5;
				this.checkSave.Text = "Save as default BDP connections on exit";
				// 
				// BdpConnectionEditorForm
				// 
				this.AcceptButton = this.buttonOK;
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
				this.CancelButton = this.buttonCancel;
				this.ClientSize = new System.Drawing.Size(464, 366);
				this.Controls.AddRange(new System.Windows.Forms.Control[] {
																			  this.checkSave,
																			  this.toolBar1,
																			  this.treeConnections,
																			  this.label1,
																			  this.ConnectionProperties,
																			  this.groupBox1,
																			  this.buttonCancel,
																			  this.buttonOK});
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "BdpConnectionEditorForm";
				this.ShowInTaskbar = false;
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
				this.Text = "BDP Connections Editor";
				this.Closing += new System.ComponentModel.CancelEventHandler(this.BdpConnectionEditorForm_Closing);
				this.Load += new System.EventHandler(this.BdpConnectionEditorForm_Load);
				this.ResumeLayout(false);

			}

			/// <summary>
			/// Works only on a child node. It opens a new connection built from connectionString
			/// and reports failure or success in a message box, closing the connection only if it
			/// opened.
			/// </summary>
			private void TestConnection()
			{
				System.Windows.Forms.TreeNode node=treeConnections.SelectedNode;
				if (node==null || node.Parent==null)
					return;
				Naming.Data.SchemaObjects.C1BorlandDPConnection conn=new Naming.Data.SchemaObjects.C1BorlandDPConnection();
				conn.ConnectionString=connectionString;
				bool testPassed=true;
				try
				{
					conn.Open();
				}
				catch(Exception ex)
				{
					testPassed=false;
					System.Windows.Forms.MessageBox.Show(ex.Message,DesignStrings.BorlandProviderName,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				}
				finally
				{
					if (testPassed)
					{
						conn.Close();
						System.Windows.Forms.MessageBox.Show(DesignStrings.ConnectionSuccessfulMessage,DesignStrings.BorlandProviderName,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
					}
				}

			}
			private void AddConnection()
			{
				System.Windows.Forms.TreeNode node=treeConnections.SelectedNode;
				// Gives up when nothing is selected or when the selected node is a root node with
				// a Tag, which is the root-level user-defined node that Load can create.
				if (node==null || (node.Tag!=null && node.Parent==null))
					return;
				string provider="MSSQL";
				System.Windows.Forms.TreeNode provNode=node;
				// A provider root has no Tag, so its text is the provider name; for a connection
				// node, the parent supplies both the provider name and the node to add under.
				if (node.Tag==null)
					provider=node.Text;
				else
				{
					provider=node.Parent.Text;
					provNode=node.Parent;
				}
				System.Collections.Hashtable allConns=Naming.Data.BdpServices.GetConnections("");
				string nodename="BdpConnection";
				string newName=nodename;
				bool dup=true;
				int count=0;
				// Picks a name not yet used as a key. If BdpConnection and BdpConnection_1 exist,
				// the first pass moves to _1, the rescan moves to _2, and a clean scan ends the
				// loop.
				while(dup)
				{
					dup=false;
					System.Collections.IDictionaryEnumerator en=allConns.GetEnumerator();
					while(en.MoveNext())
					{
						if ((string)en.Key==newName)
						{
							dup=true;
							count++;
							newName=nodename+"_"+count.ToString();
							break;
						}
					}
				}

				object ret=Naming.Data.BdpServices.NewConnectionString(newName,provider,true);
				System.Windows.Forms.TreeNode newNode=provNode.Nodes.Add(newName);
				newNode.Tag=ret;
				// Image 4 marks connection nodes and image 3 marks provider roots.
				newNode.ImageIndex=newNode.SelectedImageIndex=4;
				treeConnections.SelectedNode=newNode;
				ConnectionProperties.SelectedObject=ret;
			}
			/// <summary>
			/// Provider roots are never removed. Selection moves to the parent before the node is
			/// removed, so AfterSelect sees a Tag-less root and clears the grid and
			/// connectionString.
			/// </summary>
			private void RemoveConnection()
			{
				System.Windows.Forms.TreeNode node=treeConnections.SelectedNode;
				if (node==null)
					return;
				if (node.Parent==null)
					return;
				Naming.Data.BdpServices.RemoveConnectionString(node.Tag);
				ConnectionProperties.SelectedObject=null;
				treeConnections.SelectedNode=node.Parent;
				node.Remove();
			}
			/// <summary>
			/// Builds the tree and selects the connection whose ConnectionString property equals
			/// the field. If several match, the last one stays selected.
			/// </summary>
			private void BdpConnectionEditorForm_Load(object sender, System.EventArgs e)
			{
				treeConnections.ImageList=imageList1;
				
				string[] providers=Naming.Data.BdpServices.Providers;
				for(int i=0;i<providers.Length;i++)
				{
					// add to tree
					System.Windows.Forms.TreeNode node=treeConnections.Nodes.Add(providers[i]);
					node.ImageIndex=node.SelectedImageIndex=3;
					// enumerate for every provider
					System.Collections.Hashtable conns=Naming.Data.BdpServices.GetConnections(providers[i]);
					System.Collections.IDictionaryEnumerator en=conns.GetEnumerator();

					while(en.MoveNext())
					{
						System.Windows.Forms.TreeNode connNode=node.Nodes.Add((string)en.Key);
						connNode.Tag=en.Value;
						connNode.ImageIndex=connNode.SelectedImageIndex=4;
						if (connectionString==Naming.Data.BdpServices.GetConnStrProperty(en.Value,"ConnectionString"))
						{
							treeConnections.SelectedNode=connNode;
							node.Expand();
						}
					}
				}
				// When nothing matched, the field is parsed to find its provider, and a
				// user-defined entry is added to hold it.
				if (treeConnections.SelectedNode==null)
				{
					System.Windows.Forms.TreeNode newNode=null;
					// custom connection
					object conn=Naming.Data.BdpServices.NewConnectionString(connectionString,false);
					string provider=Naming.Data.BdpServices.GetConnStrProperty(conn,"Provider");
					for(int i=0;i<providers.Length;i++)
						if (providers[i]==provider)
						{
							// Nodes[i] is the root for providers[i] because the roots were added
							// in that order.
							newNode=treeConnections.Nodes[i].Nodes.Add(DesignStrings.UserDefinedItemText);
							object retConn=Naming.Data.BdpServices.NewConnectionString(newNode.Text,provider,false);
							Naming.Data.BdpServices.SetConnStrProperty(retConn,"ConnectionString",connectionString);
							newNode.Tag=retConn;
							newNode.ImageIndex=newNode.SelectedImageIndex=4;
							treeConnections.SelectedNode=newNode;
							newNode.Expand();
							break;
						}
					// With an unknown provider and a non-empty string, the parsed object goes
					// under a new root-level node.
					if (newNode==null)
						if (connectionString.Length>0)
						{
							newNode=treeConnections.Nodes.Add(DesignStrings.UserDefinedItemText);
							newNode.Tag=conn;
							newNode.ImageIndex=newNode.SelectedImageIndex=4;
							treeConnections.SelectedNode=newNode;
						}
				}
			}

			/// <summary>
			/// Keeps connectionString in step with grid edits. A change to Name also renames the
			/// selected tree node.
			/// </summary>
			private void propertyGrid1_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
			{
				if (ConnectionProperties.SelectedObject!=null)
					connectionString=Naming.Data.BdpServices.GetConnStrProperty(ConnectionProperties.SelectedObject,"ConnectionString");
				if (ConnectionProperties.SelectedObject!=null && e.ChangedItem.PropertyDescriptor.Name=="Name")
					treeConnections.SelectedNode.Text=	Naming.Data.BdpServices.GetConnStrProperty(ConnectionProperties.SelectedObject,"Name");
			}

			/// <summary>
			/// Provider roots clear the grid and set connectionString to empty, which blocks OK and
			/// double-click acceptance.
			/// </summary>
			private void treeConnections_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
			{
				if (e.Node!=null)
				{
					if (e.Node.Tag!=null)
					{
						ConnectionProperties.SelectedObject=e.Node.Tag;			
						connectionString=Naming.Data.BdpServices.GetConnStrProperty(ConnectionProperties.SelectedObject,"ConnectionString");
					}
					else
					{
						ConnectionProperties.SelectedObject=null;
						connectionString="";
					}
				}
			}

			private void BdpConnectionEditorForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
			{
				if (checkSave.Checked)
					Naming.Data.BdpServices.SaveConnections();
					
			}

			private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
			{
				if (e.Button==toolBarButtonNew)
					AddConnection();
				else if (e.Button==toolBarButtonRemove)
					RemoveConnection();
				else if (e.Button==toolBarButtonTest)
					TestConnection();
			}

			private void treeConnections_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
			{
				// A null label means the edit was cancelled.
				if (e.Label==null)
					return;
				Naming.Data.BdpServices.SetConnStrProperty(e.Node.Tag,"Name",e.Label);
				// Refreshes the grid so it shows the Name that was just set.
				ConnectionProperties.Refresh();
			}

			private void treeConnections_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
			{
				// Only ordinary connection nodes can be renamed. Roots and the user-defined entry
				// are blocked.
				if (e.Node.Parent==null || e.Node.Text==DesignStrings.UserDefinedItemText)
					e.CancelEdit=true;
			}

			private void buttonOK_Click(object sender, System.EventArgs e)
			{
				// Setting None keeps the dialog open while no connection string is chosen.
				if (connectionString.Length==0)
					this.DialogResult=System.Windows.Forms.DialogResult.None;
			}

			private void menuAdd_Click(object sender, System.EventArgs e)
			{
				AddConnection();	
			}

			private void menuRemove_Click(object sender, System.EventArgs e)
			{
				RemoveConnection();
			}

			private void menuRename_Click(object sender, System.EventArgs e)
			{
				System.Windows.Forms.TreeNode node=treeConnections.SelectedNode;
				if (node!=null && node.Parent!=null)
					node.BeginEdit();
			}

			/// <summary>
			/// Double-click accepts the current choice, under the same non-empty rule as OK.
			/// </summary>
			private void treeConnections_DoubleClick(object sender, System.EventArgs e)
			{
				if (connectionString.Length!=0)
				{
					this.DialogResult=System.Windows.Forms.DialogResult.OK;			
					this.Close();
				}
			}

			/// <summary>
			/// Set before showing the dialog to preselect a connection, and read after it closes.
			/// </summary>
			internal string ConnectionString
			{
				set{connectionString=value;}
				get{return connectionString;}
			}
		}
		#endregion
}
