/*
 * Pairs a drop-down list of diagram objects with a PropertyGrid, so a table view or view relation
 * can be picked and its properties edited. Opening the drop-down rebuilds the list from
 * TheDiagram. Assigning SelectedObject pushes a single object, or an ArrayList of objects, into
 * the grid and the list. The bIgnoreUpdateEvents flag hides the control's own selection changes,
 * so SelectedValueChanged reports only user picks. Property edits update the schema status text
 * and are passed on through PropertyValueChanged.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Data.SchemaObjects;

namespace C1.Data.Designer.Gui
{
	public class ObjectInspectorCtrl : System.Windows.Forms.UserControl
	{
        internal System.Windows.Forms.ComboBox ObjectList;
		private System.Windows.Forms.PropertyGrid pgdProps;
		private Diagram				          diaDiagram;
		private EventHandler			       selectedValueChanged;
		private PropertyValueChangedEventHandler propertyValueChanged;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// True while this control changes the list selection itself, so that
		/// listObjects_SelectedIndexChanged stays silent.
		/// </summary>
		private bool bIgnoreUpdateEvents = false;

		public ObjectInspectorCtrl()
		{
			InitializeComponent();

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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.ObjectList = new System.Windows.Forms.ComboBox();
            this.pgdProps = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // ObjectList
            // 
            this.ObjectList.Dock = System.Windows.Forms.DockStyle.Top;
            this.ObjectList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ObjectList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ObjectList.Name = "listObjects";
            this.ObjectList.Size = new System.Drawing.Size(288, 21);
            this.ObjectList.TabIndex = 0;
            this.ObjectList.DropDown += new System.EventHandler(this.listObjects_DropDown);
            this.ObjectList.SelectedIndexChanged += new System.EventHandler(this.listObjects_SelectedIndexChanged);
            this.ObjectList.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listObjects_DrawItem);
            // 
            // pgdProps
            // 
            this.pgdProps.CommandsVisibleIfAvailable = true;
            this.pgdProps.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgdProps.ImeMode = System.Windows.Forms.ImeMode.On;
            this.pgdProps.LargeButtons = false;
            this.pgdProps.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.pgdProps.Location = new System.Drawing.Point(0, 21);
            this.pgdProps.Name = "pgdProps";
            this.pgdProps.Size = new System.Drawing.Size(288, 291);
            this.pgdProps.TabIndex = 1;
            this.pgdProps.Text = "propertyGrid1";
            this.pgdProps.ViewBackColor = System.Drawing.SystemColors.Window;
            this.pgdProps.ViewForeColor = System.Drawing.SystemColors.WindowText;
            this.pgdProps.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgdProps_PropertyValueChanged);
            // 
            // ObjectInspectorCtrl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.pgdProps,
                                                                          this.ObjectList});
            this.Name = "ObjectInspectorCtrl";
            this.Size = new System.Drawing.Size(288, 312);
            this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Owner-draws each entry as the item's text in bold, followed by its full type name in the
		/// regular font.
		/// </summary>
		private void listObjects_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			e.DrawBackground();
			Brush oBrush = null;
			
			if (this.Focused)
				e.DrawFocusRectangle();
		
			oBrush = new SolidBrush(e.ForeColor);

			// An index below zero means there is no item to draw, so only the background, and the
			// focus rectangle if the control is focused, are painted.
			if (e.Index < 0) return;


			Font detailFont = new Font(e.Font, FontStyle.Bold);

			object objListObjectsItem = ObjectList.Items[e.Index];
			e.Graphics.DrawString(objListObjectsItem.ToString(),
				detailFont,
				oBrush, 
				e.Bounds.Left + 1, 
				e.Bounds.Top+1);

			// The type name starts 20 pixels past the measured width of the bold text; for
			// example, bold text 80 pixels wide puts the type name at x = 100.
			SizeF textSize = e.Graphics.MeasureString(objListObjectsItem.ToString(), detailFont);

			e.Graphics.DrawString(objListObjectsItem.GetType().ToString(),
				e.Font,
				oBrush,
				textSize.Width + 20, 
				e.Bounds.Top+1);

		}

		/// <summary>
		/// Passes the newly selected item as the sender, and only for changes this control did not
		/// make itself.
		/// </summary>
		private void listObjects_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (bIgnoreUpdateEvents == false)
			{
				if (this.selectedValueChanged != null)
					this.selectedValueChanged(ObjectList.SelectedItem, new EventArgs());
			}
		}

		public virtual object SelectedObject
		{
			get
			{
				return pgdProps.SelectedObject;
			}
		
			set
			{
				// Setting the flag first keeps the selection changes below from raising
				// SelectedValueChanged.
				bIgnoreUpdateEvents = true;
				if (value != null)
				{
					// An ArrayList is treated as a multi-selection: the list selection is cleared
					// and the grid receives the items copied into an object array.
					if (value is ArrayList)
					{
						ObjectList.SelectedItem = null;
 
                        ArrayList ary = (ArrayList)value;
						object[] objs = new object[ary.Count];
						for(int i = 0; i < ary.Count; i++)
						{
							objs[i] = ary[i];
						}
						pgdProps.SelectedObjects = objs;
					}
					else
					{
						// A single object not yet in the list is appended so SelectedItem can
						// point at it; it stays there until the next drop-down rebuild.
						if (ObjectList.Items.Contains(value) == false)
						{
							ObjectList.Items.Add(value);
						}
						ObjectList.SelectedItem = value;

						pgdProps.SelectedObject = value;
					}
				}
				else
				{
					ObjectList.SelectedItem = null;
					pgdProps.SelectedObject = null;
				}
				bIgnoreUpdateEvents = false;
			}

		}

		public event EventHandler SelectedValueChanged
		{
			add
			{
				this.selectedValueChanged += value;
			}

			remove
			{
				this.selectedValueChanged -= value;
			}
		}

		public event PropertyValueChangedEventHandler PropertyValueChanged
		{
			add
			{
				this.propertyValueChanged += value;
			}

			remove
			{
				this.propertyValueChanged -= value;
			}
		}

		/// <summary>
		/// Supplies the drop-down's contents; when it is null, the list opens empty.
		/// </summary>
		public Diagram TheDiagram
		{
			get
			{
				return diaDiagram;
			}

			set
			{
                diaDiagram = value;
			}
		}

		/// <summary>
		/// Rebuilds the list every time it opens, with table views first and then view relations.
		/// The previous selection comes back only if that same object is still in the diagram.
		/// </summary>
		private void listObjects_DropDown(object sender, System.EventArgs e)
		{
			bIgnoreUpdateEvents = true;

			object objSelectedItem = ObjectList.SelectedItem;

			ObjectList.Items.Clear();

            if (diaDiagram != null)
			{
				for (int nIndex = 0; nIndex < diaDiagram.TableViews.Count; nIndex++)
				{
					ObjectList.Items.Add(diaDiagram.TableViews[nIndex]);
				}
				for (int nIndex = 0; nIndex < diaDiagram.ViewRelations.Count; nIndex++)
				{
					ObjectList.Items.Add(diaDiagram.ViewRelations[nIndex]);
				}
			}

			// If the old item is gone, the list is left with no selection while the grid keeps
			// showing its current object.
			if ((objSelectedItem != null) && (ObjectList.Items.Contains(objSelectedItem)))
			{
				ObjectList.SelectedItem = objSelectedItem;
				pgdProps.SelectedObject = objSelectedItem;
			}
			bIgnoreUpdateEvents = false;
		}

		private void pgdProps_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// Every property edit calls SetStatusText(true) before listeners get the event, and
			// listeners receive this control as the sender.
			MainForm.SchemaController.SetStatusText(true);
			if (propertyValueChanged != null)
				propertyValueChanged(this, e);
		}
	}
}
