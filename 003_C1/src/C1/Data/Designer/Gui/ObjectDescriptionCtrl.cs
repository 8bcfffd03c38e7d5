/*
 * Hosts an ObjDescPanelCtrl as the item area of a tool window titled with
 * Consts.InformationCaption. It also keeps the main form's Information button pushed state matched
 * to whether the window is visible.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using App.Data;

namespace C1.Data.Designer.Gui
{
	public class ObjectDescriptionCtrl : ToolWindowBaseCtrl
	{
        internal ObjDescPanelCtrl DescPanel;
		private System.ComponentModel.IContainer components = null;

		public ObjectDescriptionCtrl()
		{
			InitializeComponent();

			Text = Consts.InformationCaption;

			// Shrinks the inherited panel1 to one pixel high.
			panel1.Height = 1;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            this.DescPanel = new C1.Data.Designer.Gui.ObjDescPanelCtrl();
            this.SuspendLayout();
            // 
            // DescPanel
            // 
            this.DescPanel.Location = new System.Drawing.Point(0, 24);
            this.DescPanel.Name = "objDescPanelCtrl1";
            this.DescPanel.Size = new System.Drawing.Size(200, 224);
            this.DescPanel.TabIndex = 1;
            // 
            // ObjectDescriptionCtrl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.DescPanel});
            this.ItemsControl = this.DescPanel;
            this.Name = "ObjectDescriptionCtrl";
            this.VisibleChanged += new System.EventHandler(this.ObjectDescriptionCtrl_VisibleChanged);
            this.ResumeLayout(false);

		}
		#endregion

        private void ObjectDescriptionCtrl_VisibleChanged(object sender, System.EventArgs e)
        {
            // Runs on every visibility change, so the button shows both showing and hiding however
            // the window was toggled.
            MainForm.Current.InformationButton.Pushed = base.Visible;
        }

	}
}
