/*
 * Lets the user edit the owner form's page header, page footer and page-number settings. OnLoad
 * copies each item's visibility and text from the owner into the check boxes and text boxes. The
 * OK button's click handler writes those values back and asks the owner to refresh its page texts.
 * Cancel writes nothing, because only the OK handler copies values back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.C1Flash.SlideDesigner
{
	internal class HeaderFooterDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Supplies pageHeaderText, pageFooterText and pageNumberText, which OnLoad reads and the
		/// OK handler writes.
		/// </summary>
		private SlideDesignerForm owner = null;

		// <designer generated controls>
		private System.Windows.Forms.CheckBox chkHeader;
		private System.Windows.Forms.TextBox txtHeader;
		private System.Windows.Forms.CheckBox chkFooter;
		private System.Windows.Forms.TextBox txtFooter;
		private System.Windows.Forms.CheckBox chkPageNum;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox grp2;
		private System.Windows.Forms.Button btnOK;
		// </designer generated controls>

		private System.ComponentModel.Container components = null;
		private bool		   bLoading = false;

		public HeaderFooterDialog(SlideDesignerForm own)
		{
			owner = own;

			// Localization must run after InitializeComponent, because it works on controls that
			// this call creates.
			InitializeComponent();
			//---- localization ---------
			C1.Util.Localization.Localizer.Localize(this, components);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
		{
			this.chkHeader = new System.Windows.Forms.CheckBox();
			this.txtHeader = new System.Windows.Forms.TextBox();
			this.chkFooter = new System.Windows.Forms.CheckBox();
			this.txtFooter = new System.Windows.Forms.TextBox();
			this.chkPageNum = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grp2 = new System.Windows.Forms.GroupBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// chkHeader
			// 
			this.chkHeader.Location = new System.Drawing.Point(23, 22);
			this.chkHeader.Name = "chkHeader";
			this.chkHeader.Size = new System.Drawing.Size(85, 15);
			this.chkHeader.TabIndex = 0;
			this.chkHeader.Text = "Header";
			// 
			// txtHeader
			// 
			this.txtHeader.Location = new System.Drawing.Point(39, 43);
			this.txtHeader.Name = "txtHeader";
			this.txtHeader.Size = new System.Drawing.Size(259, 20);
			this.txtHeader.TabIndex = 1;
			this.txtHeader.Text = "";
			// 
			// chkFooter
			// 
			this.chkFooter.Location = new System.Drawing.Point(23, 77);
			this.chkFooter.Name = "chkFooter";
			this.chkFooter.Size = new System.Drawing.Size(85, 15);
			this.chkFooter.TabIndex = 2;
			this.chkFooter.Text = "Footer";
			// 
			// txtFooter
			// 
			this.txtFooter.Location = new System.Drawing.Point(39, 97);
			this.txtFooter.Name = "txtFooter";
			this.txtFooter.Size = new System.Drawing.Size(257, 20);
			this.txtFooter.TabIndex = 3;
			this.txtFooter.Text = "";
			// 
			// chkPageNum
			// 
			this.chkPageNum.Location = new System.Drawing.Point(23, 132);
			this.chkPageNum.Name = "chkPageNum";
			this.chkPageNum.Size = new System.Drawing.Size(115, 19);
			this.chkPageNum.TabIndex = 4;
			this.chkPageNum.Text = "Page Number";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(229, 180);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(83, 22);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "&Cancel";
			// 
			// grp2
			// 
			this.grp2.Location = new System.Drawing.Point(11, 162);
			this.grp2.Name = "groupBox2";
			this.grp2.Size = new System.Drawing.Size(302, 5);
			this.grp2.TabIndex = 14;
			this.grp2.TabStop = false;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(135, 180);
			this.btnOK.Name = "button1";
			this.btnOK.Size = new System.Drawing.Size(84, 22);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.SetFoot_Click);
			// 
			// HeaderFooterDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(323, 210);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.btnCancel,
			this.grp2,
			this.btnOK,
			this.chkPageNum,
			this.txtFooter,
			this.chkFooter,
			this.txtHeader,
			this.chkHeader});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "HeaderFooter";
			this.Text = "Header & Footer";
			this.ResumeLayout(false);

		}
		#endregion

		#region events
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			bLoading = true;
			// Visibility and text are copied separately, so unchecked header text is still kept
			// and shown for editing.
			this.chkHeader.Checked = owner.pageHeaderText.Visible;
			this.txtHeader.Text = owner.pageHeaderText.Text;
			this.chkFooter.Checked = owner.pageFooterText.Visible;
			this.txtFooter.Text = owner.pageFooterText.Text;
			this.chkPageNum.Checked = owner.pageNumberText.Visible;
			bLoading = false;
		}

		/// <summary>
		/// Runs before the dialog closes with OK, because btnOK's DialogResult is OK.
		/// </summary>
		private void SetFoot_Click(object sender, EventArgs e)
		{
			owner.pageHeaderText.Visible = chkHeader.Checked;
			owner.pageHeaderText.Text = txtHeader.Text;

			owner.pageFooterText.Visible = chkFooter.Checked;
			owner.pageFooterText.Text = txtFooter.Text;

			// The page number has only a visibility flag here and no text.
			owner.pageNumberText.Visible = chkPageNum.Checked;
			
			owner.RefreshPageTexts(false);
		}
		#endregion
	}
}
