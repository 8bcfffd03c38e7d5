/*
 * Dialog with a Close button that returns Cancel and hosts a BaseCollectionEditorCtrl above it.
 * The control is created in the constructor after InitializeComponent, so the button already
 * exists when its height is used for sizing. The control is anchored to the right and bottom as
 * well, so it grows and shrinks with the resizable form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using C1.Util.Localization;

namespace C1.Data.Designer
{
    /// <summary>
    /// Form that hosts the collection editor control.
    /// </summary>
    public class BaseCollectionEditorForm: System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button buttonClose;
        internal BaseCollectionEditorCtrl EditorCtrl;

		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Creates an instance of the collection editor form class
        /// </summary>
		public BaseCollectionEditorForm()
		{
            InitializeComponent();
            Localizer.Localize( this, components );

            EditorCtrl = new BaseCollectionEditorCtrl();
            EditorCtrl.Parent = this;
            this.Controls.Add(EditorCtrl);
            EditorCtrl.Left = 0;
            EditorCtrl.Top = 0;
            // Sizes the control from the client area: with the 472×357 client size, it is 470 wide
            // and 357 minus the Close button height minus 20 high, leaving room for the button
            // row.
            EditorCtrl.Height = this.ClientSize.Height - buttonClose.Height - 20;
            EditorCtrl.Width = this.ClientSize.Width - 2;
            EditorCtrl.Anchor = EditorCtrl.Anchor | AnchorStyles.Right | AnchorStyles.Bottom;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(384, 328);
            this.buttonClose.Name = "button1";
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            // 
            // BaseCollectionEditorForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(472, 357);
            this.Controls.Add(this.buttonClose);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseCollectionEditorForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Collection Editor";
            this.ResumeLayout(false);

        }
		#endregion
    }
}
