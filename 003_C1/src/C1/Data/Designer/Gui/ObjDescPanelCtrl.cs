/*
 * Shows an icon, a title label and a read-only multiline text box that describe whatever object is
 * assigned to InspectedObject. Each assignment redraws both texts from the new object. The label
 * gets the object's text and type name, and the box gets the value of a public Description
 * property found by reflection. Any missing piece falls back to Consts.NoneCaption.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using App.Data;

namespace C1.Data.Designer.Gui
{
	public class ObjDescPanelCtrl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		internal System.Windows.Forms.TextBox descTextBox;

		private System.ComponentModel.Container components = null;
		private object mvarodSelectedObject;

		public ObjDescPanelCtrl()
		{
			InitializeComponent();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ObjDescPanelCtrl));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.descTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.SystemColors.Control;
			this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(16, 16);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label1.Location = new System.Drawing.Point(32, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(256, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "(None)";
			// 
			// descTextBox
			// 
			this.descTextBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.descTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.descTextBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.descTextBox.Location = new System.Drawing.Point(0, 32);
			this.descTextBox.Multiline = true;
			this.descTextBox.Name = "textDesc";
			this.descTextBox.ReadOnly = true;
			this.descTextBox.Size = new System.Drawing.Size(296, 168);
			this.descTextBox.TabIndex = 2;
			this.descTextBox.Text = "(None)";
			// 
			// ObjDescPanelCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.descTextBox,
																		  this.label1,
																		  this.pictureBox1});
			this.Name = "ObjDescPanelCtrl";
			this.Size = new System.Drawing.Size(296, 200);
			this.ResumeLayout(false);

		}
		#endregion

		internal object InspectedObject
		{
			get
			{
				return mvarodSelectedObject;
			}
			set
			{
				mvarodSelectedObject = value;

				// A null object resets both the label and the text box to the none caption.
				if(mvarodSelectedObject == null)
				{
					label1.Text = Consts.NoneCaption;
					descTextBox.Text = Consts.NoneCaption;
				}
				else
				{
					label1.Text = mvarodSelectedObject.ToString() + ": " + 
                        mvarodSelectedObject.GetType().Name;
					
                    Type typerefSelectedObject = mvarodSelectedObject.GetType();
					PropertyInfo propinfoDescription = 
                        typerefSelectedObject.GetProperty("Description");

					if(propinfoDescription != null)
					{
						// A Description property that returns null still leaves the label showing
						// the object, but the box shows the none caption.
						object objDescriptionValue = 
                            propinfoDescription.GetValue(mvarodSelectedObject, null);

						if(objDescriptionValue != null)
						{
							descTextBox.Text = objDescriptionValue.ToString();
						}
						else
						{
							descTextBox.Text = Consts.NoneCaption;
						}
					}
					else
					{
						// An object with no Description property is shown as if nothing were
						// selected, which overwrites the label text set above.
						label1.Text = Consts.NoneCaption;
						descTextBox.Text = Consts.NoneCaption;
					}
				}
			}
		}
	}
}
