/*
 * Shows two name lists filled by ShowLists and forwards each choice to
 * SchemaComponentDesigner.SelectComponent, passing false for tables and true for datasets. The
 * designer reference stored by ShowLists is shared by the selection handlers and the Closed
 * handler, so ShowLists must run before the form is shown or closed. Closing, whether from the
 * timer or otherwise, clears the designer's LogicForm.
 */
using System;
using System.Collections;

namespace C1.Data.Design
{
		/// <summary>
		/// Top-most tool window listing tables and datasets. Choosing an item selects it in the
		/// designer. The window closes itself shortly after the application loses activation.
		/// </summary>
		public class BusinessLogicForm : System.Windows.Forms.Form
		{
			/// <summary>
			/// Windows message that WndProc watches to start or stop the close timer.
			/// </summary>
			private const int WM_ACTIVATEAPP = 0x001C;

			SchemaComponentDesigner designer;
			private System.Windows.Forms.Label label1;
			private System.Windows.Forms.Label label2;
			private System.Windows.Forms.ListBox listBoxEntities;
			private System.Windows.Forms.ListBox listBoxDiags;
			private System.Windows.Forms.Timer timer1;

			private System.ComponentModel.IContainer components;

			public BusinessLogicForm()
			{
				InitializeComponent();
				// Runs after InitializeComponent, so the controls and the components container
				// exist when passed in.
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
				this.label2 = new System.Windows.Forms.Label();
				this.listBoxEntities = new System.Windows.Forms.ListBox();
				this.listBoxDiags = new System.Windows.Forms.ListBox();
				this.label1 = new System.Windows.Forms.Label();
				this.timer1 = new System.Windows.Forms.Timer(this.components);
				this.SuspendLayout();
				// 
				// label2
				// 
				this.label2.Location = new System.Drawing.Point(0, 152);
				this.label2.Name = "diagramsLabel";
				this.label2.Size = new System.Drawing.Size(100, 16);
				this.label2.TabIndex = 1;
				this.label2.Text = "DataSets:";
				// 
				// listBoxEntities
				// 
				this.listBoxEntities.IntegralHeight = false;
				this.listBoxEntities.Location = new System.Drawing.Point(0, 17);
				this.listBoxEntities.Name = "entitiesListBox";
				this.listBoxEntities.Size = new System.Drawing.Size(272, 135);
				this.listBoxEntities.Sorted = true;
				this.listBoxEntities.TabIndex = 1;
				this.listBoxEntities.SelectedIndexChanged += new System.EventHandler(this.listBoxEntities_SelectedIndexChanged);
				// 
				// listBoxDiags
				// 
				this.listBoxDiags.IntegralHeight = false;
				this.listBoxDiags.Location = new System.Drawing.Point(0, 170);
				this.listBoxDiags.Name = "diagramsListBox";
				this.listBoxDiags.Size = new System.Drawing.Size(272, 135);
				this.listBoxDiags.Sorted = true;
				this.listBoxDiags.TabIndex = 2;
				this.listBoxDiags.SelectedIndexChanged += new System.EventHandler(this.listBoxDiags_SelectedIndexChanged);
				// 
				// label1
				// 
				this.label1.Name = "entitiesLabel";
				this.label1.Size = new System.Drawing.Size(80, 16);
				this.label1.TabIndex = 0;
				this.label1.Text = "Tables:";
				// 
				// timer1
				// 
				this.timer1.Interval = 10;
				this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
				// 
				// BusinessLogicForm
				// 
				this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
				this.ClientSize = new System.Drawing.Size(274, 311);
				this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                             this.listBoxDiags,
                                                                             this.listBoxEntities,
                                                                             this.label2,
                                                                             this.label1});
				this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
				this.MaximizeBox = false;
				this.MinimizeBox = false;
				this.Name = "BusinessLogicForm";
				this.Text = "Business Logic Events";
				this.TopMost = true;
				this.Closed += new System.EventHandler(BusinessLogicForm_Closed);
				this.ResumeLayout(false);

			}

			private void listBoxEntities_SelectedIndexChanged(object sender, System.EventArgs e)
			{
				// An index of -1 means nothing is selected, so the designer is not called.
				if (listBoxEntities.SelectedIndex==-1)
					return;
				// The cast holds because ShowLists adds only strings.
				designer.SelectComponent(false,(string)listBoxEntities.Items[listBoxEntities.SelectedIndex]);
			}

			private void listBoxDiags_SelectedIndexChanged(object sender, System.EventArgs e)
			{
				if (listBoxDiags.SelectedIndex==-1)
					return;
				designer.SelectComponent(true,(string)listBoxDiags.Items[listBoxDiags.SelectedIndex]);
			}

			/// <summary>
			/// Must run before any list selection, since the selection handlers use the designer
			/// set here. Both lists are sorted, so item order can differ from the input lists.
			/// </summary>
			internal void ShowLists(SchemaComponentDesigner des, string sTitle, ArrayList entities, ArrayList diagrams)
			{
				designer=des;	
				this.Text=sTitle+ DesignStrings.BusinessLogicEventsSuffix;
				listBoxEntities.Items.Clear();
				listBoxDiags.Items.Clear();
				foreach(string name in entities)	
					listBoxEntities.Items.Add(name);
				foreach(string name in diagrams)	
					listBoxDiags.Items.Add(name);
			}			

			private void BusinessLogicForm_Closed(object sender, System.EventArgs e)
			{
				// Lets the designer know this window is gone.
				designer.LogicForm=null;
			}

			private void timer1_Tick(object sender, System.EventArgs e)
			{
				// Closing raises Closed, which clears the designer's LogicForm.
				this.Close();
			}

			protected override void WndProc(ref System.Windows.Forms.Message m) 
			{
				if(m.Msg == WM_ACTIVATEAPP)
				{
					// A WParam of zero means the application is being deactivated. That starts the
					// 10 ms close timer, and reactivation stops it before it fires.
					timer1.Enabled=(m.WParam.Equals(IntPtr.Zero));
				}
				// Every message, including WM_ACTIVATEAPP, still reaches the base handler.
				base.WndProc (ref m);
			}
		} // class
	}
