/*
 * Provides a cancellable progress dialog for data preview that reuses the controls inherited from
 * DiffProcessForm, moving them and changing the prompt text. Its Cancel button does not close the
 * form itself; it forwards a cancel request to PreviewDataCtrl.OnPreviewCancelled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Data.Designer;
using C1.Util.Localization;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Summary description for PreviewProgressForm.
	/// </summary>
	public class PreviewProgressForm : DiffProcessForm
	{
		private System.ComponentModel.Container components = null;

		public PreviewProgressForm()
		{
			InitializeComponent();
			
			Localizer.Localize( this, components );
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
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(368, 88);
			this.button1.Visible = true;
			this.button1.Click += new EventHandler(button1_Click);
			// 
			// label2
			// 
			
			this.label2.Visible = true;
			// 
			// labelStatus
			// 
			
			this.labelStatus.Size = new System.Drawing.Size(320, 64);
			this.labelStatus.Visible = true;
			// 
			// label1
			// 
			
			this.label1.Location = new System.Drawing.Point(8, 88);
			this.label1.Size = new System.Drawing.Size(280, 23);
			this.label1.Text = "Press Cancel to abort";
			this.label1.Visible = true;
			// 
			// PreviewProgressForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);		
			this.ClientSize = new System.Drawing.Size(450, 119);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label2,
																		  this.button1,
																		  this.label1,
																		  this.labelStatus});
			this.Name = "PreviewProgressForm";
			this.Text = "Preview data...";
			this.ResumeLayout(false);
		}
		#endregion
		
		private void button1_Click(object sender, System.EventArgs e)
		{
			// The sender is null and Cancel is preset to true, so the handler receives a request
			// already marked as cancelled.
			PreviewDataCtrl.OnPreviewCancelled( null, new CancelEventArgs(true) );
		}
	}
}
