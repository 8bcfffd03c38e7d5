using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.C1Flash.SlideDesigner
{
	/// <summary>
	/// Edits the slide settings the canvas carries: size, background color, interval and mode.
	/// </summary>
	internal class SlideSizeDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// This is set once in the constructor and used by OnLoad and the OK handler.
		/// </summary>
		private ScrollOwner owner = null;

		// <designer generated controls>
		private System.Windows.Forms.Label lblWidth;
		private System.Windows.Forms.NumericUpDown numWidth;
		private System.Windows.Forms.Label lblHeight;
		private System.Windows.Forms.NumericUpDown numHeight;
		private System.Windows.Forms.Label lblBackColor;
		private System.Windows.Forms.Button btnBackColor;
		private System.Windows.Forms.Label lblInterval;
		private System.Windows.Forms.NumericUpDown numInterval;
		private System.Windows.Forms.Label lblMode;
		private System.Windows.Forms.ComboBox cmbMode;
		private System.Windows.Forms.GroupBox grp2;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		// </designer generated controls>

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// own must not be null, since OnLoad and the OK handler dereference it.
		/// </summary>
		public SlideSizeDialog(ScrollOwner own)
		{
			owner = own;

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
			this.lblWidth = new System.Windows.Forms.Label();
			this.numWidth = new System.Windows.Forms.NumericUpDown();
			this.lblHeight = new System.Windows.Forms.Label();
			this.numHeight = new System.Windows.Forms.NumericUpDown();
			this.lblBackColor = new System.Windows.Forms.Label();
			this.btnBackColor = new System.Windows.Forms.Button();
			this.lblInterval = new System.Windows.Forms.Label();
			this.numInterval = new System.Windows.Forms.NumericUpDown();
			this.lblMode = new System.Windows.Forms.Label();
			this.cmbMode = new System.Windows.Forms.ComboBox();
			this.grp2 = new System.Windows.Forms.GroupBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numInterval)).BeginInit();
			this.SuspendLayout();
			// 
			// lblWidth
			// 
			this.lblWidth.Location = new System.Drawing.Point(16, 18);
			this.lblWidth.Name = "lblWidth";
			this.lblWidth.Size = new System.Drawing.Size(120, 16);
			this.lblWidth.TabIndex = 0;
			this.lblWidth.Text = "Width (pixels)";
			// 
			// numWidth
			// 
			// Width and Height take the slide's range, 1 to 2880 pixels.
			this.numWidth.Location = new System.Drawing.Point(144, 16);
			this.numWidth.Maximum = new decimal(2880);
			this.numWidth.Minimum = new decimal(1);
			this.numWidth.Name = "numWidth";
			this.numWidth.Size = new System.Drawing.Size(80, 20);
			this.numWidth.TabIndex = 1;
			this.numWidth.Value = new decimal(550);
			// 
			// lblHeight
			// 
			this.lblHeight.Location = new System.Drawing.Point(16, 46);
			this.lblHeight.Name = "lblHeight";
			this.lblHeight.Size = new System.Drawing.Size(120, 16);
			this.lblHeight.TabIndex = 2;
			this.lblHeight.Text = "Height (pixels)";
			// 
			// numHeight
			// 
			this.numHeight.Location = new System.Drawing.Point(144, 44);
			this.numHeight.Maximum = new decimal(2880);
			this.numHeight.Minimum = new decimal(1);
			this.numHeight.Name = "numHeight";
			this.numHeight.Size = new System.Drawing.Size(80, 20);
			this.numHeight.TabIndex = 3;
			this.numHeight.Value = new decimal(400);
			// 
			// lblBackColor
			// 
			this.lblBackColor.Location = new System.Drawing.Point(16, 76);
			this.lblBackColor.Name = "lblBackColor";
			this.lblBackColor.Size = new System.Drawing.Size(120, 16);
			this.lblBackColor.TabIndex = 4;
			this.lblBackColor.Text = "Background Color";
			// 
			// btnBackColor
			// 
			// The button face shows the color; a click opens the color dialog.
			this.btnBackColor.Location = new System.Drawing.Point(144, 72);
			this.btnBackColor.Name = "btnBackColor";
			this.btnBackColor.Size = new System.Drawing.Size(80, 22);
			this.btnBackColor.TabIndex = 5;
			this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
			// 
			// lblInterval
			// 
			this.lblInterval.Location = new System.Drawing.Point(16, 106);
			this.lblInterval.Name = "lblInterval";
			this.lblInterval.Size = new System.Drawing.Size(120, 16);
			this.lblInterval.TabIndex = 6;
			this.lblInterval.Text = "Interval (seconds)";
			// 
			// numInterval
			// 
			// The slide's Interval range, 10 to 100000 milliseconds, in seconds.
			this.numInterval.DecimalPlaces = 3;
			this.numInterval.Increment = new decimal(5, 0, 0, false, 1);
			this.numInterval.Location = new System.Drawing.Point(144, 104);
			this.numInterval.Maximum = new decimal(100);
			this.numInterval.Minimum = new decimal(1, 0, 0, false, 2);
			this.numInterval.Name = "numInterval";
			this.numInterval.Size = new System.Drawing.Size(80, 20);
			this.numInterval.TabIndex = 7;
			this.numInterval.Value = new decimal(3);
			// 
			// lblMode
			// 
			this.lblMode.Location = new System.Drawing.Point(16, 134);
			this.lblMode.Name = "lblMode";
			this.lblMode.Size = new System.Drawing.Size(120, 16);
			this.lblMode.TabIndex = 8;
			this.lblMode.Text = "Slide Mode";
			// 
			// cmbMode
			// 
			this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMode.Location = new System.Drawing.Point(144, 132);
			this.cmbMode.Name = "cmbMode";
			this.cmbMode.Size = new System.Drawing.Size(80, 21);
			this.cmbMode.TabIndex = 9;
			// 
			// grp2
			// 
			this.grp2.Location = new System.Drawing.Point(11, 164);
			this.grp2.Name = "groupBox2";
			this.grp2.Size = new System.Drawing.Size(226, 5);
			this.grp2.TabIndex = 14;
			this.grp2.TabStop = false;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(60, 180);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(84, 22);
			this.btnOK.TabIndex = 10;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.SetSize_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(154, 180);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(83, 22);
			this.btnCancel.TabIndex = 11;
			this.btnCancel.Text = "&Cancel";
			// 
			// SlideSizeDialog
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(248, 210);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.btnCancel,
			this.btnOK,
			this.grp2,
			this.cmbMode,
			this.lblMode,
			this.numInterval,
			this.lblInterval,
			this.btnBackColor,
			this.lblBackColor,
			this.numHeight,
			this.lblHeight,
			this.numWidth,
			this.lblWidth});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SlideSize";
			this.ShowInTaskbar = false;
			this.Text = "Slide Size";
			((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numInterval)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region events
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Controls are refilled from the canvas every time the dialog loads.
			this.numWidth.Value = owner.SlideSize.Width;
			this.numHeight.Value = owner.SlideSize.Height;
			this.btnBackColor.BackColor = owner.BackColor;
			this.numInterval.Value = owner.IntervalSeconds;
			// Cleared first so that loading the dialog again does not list every mode twice.
			this.cmbMode.Items.Clear();
			foreach (SlideMode mode in Enum.GetValues(typeof(SlideMode)))
				this.cmbMode.Items.Add(mode);
			// The items are boxed SlideMode values, so the owner's mode is matched by value, and
			// the OK handler can unbox the selection.
			this.cmbMode.SelectedItem = owner.SlideMode;
		}

		private void btnBackColor_Click(object sender, EventArgs e)
		{
			using (ColorDialog dlg = new ColorDialog())
			{
				// The color dialog starts from the current face, so cancelling it keeps that
				// color.
				dlg.Color = btnBackColor.BackColor;
				if (dlg.ShowDialog(this) == DialogResult.OK)
					btnBackColor.BackColor = dlg.Color;
			}
		}

		/// <summary>
		/// Runs only for OK. Cancel closes without changing the canvas.
		/// </summary>
		private void SetSize_Click(object sender, EventArgs e)
		{
			owner.BackColor = btnBackColor.BackColor;
			owner.IntervalSeconds = numInterval.Value;
			// This needs a selected item; OnLoad selects the owner's mode.
			owner.SlideMode = (SlideMode)cmbMode.SelectedItem;
			// Set last: the new size lays out and redraws the canvas.
			owner.SlideSize = new Size((int)numWidth.Value, (int)numHeight.Value);
		}
		#endregion
	}
}
