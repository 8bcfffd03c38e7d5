using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// Edits the twelve custom button images of a slide: one row per button (First, Back, Next,
	/// Last) and one column per state (normal, over, down), in the slot order of
	/// C1FlashSlide.CustomButtonImages.
	/// </summary>
	internal class ButtonStyleDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// The three state columns are normal, over and down. A cell's slot is row * StateCount +
		/// column, so changing this value moves every slot of CustomButtonImages.
		/// </summary>
		private const int StateCount = 3;

		// <designer generated controls>
		private System.Windows.Forms.Label[] lblButtons;
		private System.Windows.Forms.Label[] lblStates;
		private System.Windows.Forms.PictureBox[] picImages;
		private System.Windows.Forms.Button[] btnBrowse;
		private System.Windows.Forms.Button[] btnClear;
		private System.Windows.Forms.GroupBox grp2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		// </designer generated controls>

		private System.ComponentModel.Container components = null;

		public ButtonStyleDialog()
		{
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
		private void InitializeComponent()
		{
			string[] buttons = new string[] { "First", "Back", "Next", "Last" };
			string[] states = new string[] { "Normal", "Over", "Down" };
			this.lblButtons = new System.Windows.Forms.Label[buttons.Length];
			this.lblStates = new System.Windows.Forms.Label[StateCount];
			this.picImages = new System.Windows.Forms.PictureBox[buttons.Length * StateCount];
			this.btnBrowse = new System.Windows.Forms.Button[picImages.Length];
			this.btnClear = new System.Windows.Forms.Button[picImages.Length];
			this.grp2 = new System.Windows.Forms.GroupBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblStates: the column titles
			// 
			for (int col = 0; col < StateCount; col++)
			{
				this.lblStates[col] = new System.Windows.Forms.Label();
				this.lblStates[col].Location = new System.Drawing.Point(70 + col * 150, 8);
				this.lblStates[col].Name = "lblState" + col;
				this.lblStates[col].Size = new System.Drawing.Size(140, 16);
				this.lblStates[col].Text = states[col];
				this.Controls.Add(this.lblStates[col]);
			}
			for (int row = 0; row < buttons.Length; row++)
			{
				// 
				// lblButtons: the row titles
				// 
				this.lblButtons[row] = new System.Windows.Forms.Label();
				this.lblButtons[row].Location = new System.Drawing.Point(10, 46 + row * 56);
				this.lblButtons[row].Name = "lblButton" + row;
				this.lblButtons[row].Size = new System.Drawing.Size(56, 16);
				this.lblButtons[row].Text = buttons[row];
				this.Controls.Add(this.lblButtons[row]);
				for (int col = 0; col < StateCount; col++)
				{
					// The image slot of a cell is row * 3 + column, the index in CustomButtonImages.
					int index = row * StateCount + col;
					// 
					// picImages
					// 
					this.picImages[index] = new System.Windows.Forms.PictureBox();
					this.picImages[index].BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
					this.picImages[index].Location = new System.Drawing.Point(70 + col * 150, 30 + row * 56);
					this.picImages[index].Name = "picImage" + index;
					this.picImages[index].Size = new System.Drawing.Size(64, 48);
					this.picImages[index].SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
					this.picImages[index].TabStop = false;
					this.Controls.Add(this.picImages[index]);
					// 
					// btnBrowse
					// 
					this.btnBrowse[index] = new System.Windows.Forms.Button();
					this.btnBrowse[index].Location = new System.Drawing.Point(140 + col * 150, 30 + row * 56);
					this.btnBrowse[index].Name = "btnBrowse" + index;
					this.btnBrowse[index].Size = new System.Drawing.Size(68, 22);
					this.btnBrowse[index].Tag = index;
					this.btnBrowse[index].Text = "Browse...";
					this.btnBrowse[index].Click += new System.EventHandler(this.btnBrowse_Click);
					this.Controls.Add(this.btnBrowse[index]);
					// 
					// btnClear
					// 
					this.btnClear[index] = new System.Windows.Forms.Button();
					this.btnClear[index].Location = new System.Drawing.Point(140 + col * 150, 56 + row * 56);
					this.btnClear[index].Name = "btnClear" + index;
					this.btnClear[index].Size = new System.Drawing.Size(68, 22);
					this.btnClear[index].Tag = index;
					this.btnClear[index].Text = "Clear";
					this.btnClear[index].Click += new System.EventHandler(this.btnClear_Click);
					this.Controls.Add(this.btnClear[index]);
				}
			}
			// 
			// grp2
			// 
			this.grp2.Location = new System.Drawing.Point(11, 262);
			this.grp2.Name = "groupBox2";
			this.grp2.Size = new System.Drawing.Size(498, 5);
			this.grp2.TabStop = false;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(332, 278);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(84, 22);
			this.btnOK.Text = "&OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(426, 278);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(83, 22);
			this.btnCancel.Text = "&Cancel";
			// 
			// ButtonStyleDialog
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(520, 308);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.btnCancel,
			this.btnOK,
			this.grp2});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ButtonStyle";
			this.ShowInTaskbar = false;
			this.Text = "Custom Button Style";
			this.ResumeLayout(false);

		}
		#endregion

		#region methods
		/// <summary>
		/// Shows the slide's custom images. The slide is not changed until WriteImages.
		/// </summary>
		internal void ReadImages(C1FlashSlide slide)
		{
			Image[] images = slide.CustomButtonImages;
			// The slide's array must hold at least picImages.Length (12) entries, or the indexing
			// throws.
			for (int i = 0; i < picImages.Length; i++)
				picImages[i].Image = images[i];
		}

		/// <summary>
		/// Gives the slide the images shown, as a new array; empty cells give null slots.
		/// </summary>
		internal void WriteImages(C1FlashSlide slide)
		{
			// The slide gets a fresh array, so later edits in this dialog do not reach the slide's
			// array.
			Image[] images = new Image[picImages.Length];
			for (int i = 0; i < picImages.Length; i++)
				images[i] = picImages[i].Image;
			slide.CustomButtonImages = images;
		}
		#endregion

		#region events
		private void btnBrowse_Click(object sender, EventArgs e)
		{
			// Tag holds the slot index set in InitializeComponent. Only these buttons may use this
			// handler.
			int index = (int)((Button)sender).Tag;
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "Image Files|*.bmp;*.jpg;*.jpeg;*.gif;*.png|All Files|*.*";
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				// A copy, so the file is not kept open.
				using (Image image = Image.FromFile(dlg.FileName))
				{
					picImages[index].Image = new Bitmap(image);
				}
			}
		}

		private void btnClear_Click(object sender, EventArgs e)
		{
			// An empty cell becomes a null slot in WriteImages.
			int index = (int)((Button)sender).Tag;
			picImages[index].Image = null;
		}
		#endregion
	}
}
