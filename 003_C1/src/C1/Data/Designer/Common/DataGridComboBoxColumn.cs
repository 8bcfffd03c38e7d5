using System;
using System.Windows.Forms;
using System.Drawing;


namespace C1.Data.Designer.Common
{
	// Define new column class derived from basic text column style.
	public class DataGridComboBoxColumn : DataGridTextBoxColumn
	{
		private ComboBox cb;
		private CurrencyManager source;
		private int rownum;

		public DataGridComboBoxColumn()
		{
			cb = new ComboBox();
			// DropDownList allows only the listed items, so the cell can only get one of the
			// combo's values.
			cb.DropDownStyle = ComboBoxStyle.DropDownList;
			cb.Leave += new System.EventHandler(this.OnComboLeave);
			cb.SelectedIndexChanged += new System.EventHandler(this.OnComboSelectionChangeCommitted);
			cb.KeyDown +=new KeyEventHandler(cb_KeyDown);
		}

		protected override void Edit(CurrencyManager source, int rowNum,
			System.Drawing.Rectangle bounds, bool readOnly,
			string instantText, bool cellIsVisible)
		{

			base.Edit(source, rowNum, bounds, readOnly, instantText,
				cellIsVisible);

			// Set up the combo box control: position it over the cell,
			// select the current cell text and show it.

			// Calculate the starting position and size of the combo box.
			if (!readOnly)
			{
				if (cellIsVisible)
				{
					// Source and row are recorded only when the editor is shown; the leave and
					// selection handlers write to that row.
					this.source = source;
					this.rownum = rowNum;
					// Scroll hides the combo so it does not stay floating over a cell that has
					// moved; it is unsubscribed again when the edit is committed on leave.
					this.DataGridTableStyle.DataGrid.Scroll += new System.EventHandler(this.cb_Scroll);
					// Set the parent and add the combobox before getting the current
					// cell bounds. Otherwise, the cell bounds will include the dimensions
					// of the horizontal scroll bar, even if the lefmost cell is visible.
					cb.Parent = this.TextBox.Parent;

					// Now get the cell bounds and position the combo box.
					Rectangle cellBounds = this.DataGridTableStyle.DataGrid.GetCurrentCellBounds();
					cb.Location = cellBounds.Location;  
					// The width follows the cell's text box while the combo keeps its own height.
					cb.Size=new Size(this.TextBox.Size.Width,cb.Size.Height);

					// Select the item matching the current cell text.
					this.cb.SelectedIndex  = this.cb.FindStringExact(this.TextBox.Text);

					// Show the combo box.
					cb.Show();
					cb.BringToFront();
					cb.Focus();
				}
			}
		}

		private void cb_Scroll(Object obj, EventArgs ea) 
		{
			// Hide the combo box.
			cb.Hide();
		}

		private void OnComboLeave(Object obj, EventArgs ea) 
		{
			// The value is written back only while the grid is still on the edited row; once the
			// current row has changed, leaving writes nothing and the combo stays up.
			if (this.source.Position == this.rownum)
			{
				object storedValue=DBNull.Value;
				// No selection stores DBNull, which clears the cell.
				if(cb.SelectedItem!=null)
					storedValue = cb.SelectedItem.ToString();
				
				// Change the underlying data source.
				this.SetColumnValueAtRow(this.source, this.rownum, storedValue);
				this.Invalidate();

				// Hide the combo box.
				this.cb.Hide();
				this.DataGridTableStyle.DataGrid.Scroll -= new System.EventHandler(this.cb_Scroll);
			}
		}

		private void OnComboSelectionChangeCommitted(Object obj, EventArgs ea)
		{
			// Write the selected item to the underlying data source.
			object storedValue = DBNull.Value;
			if(cb.SelectedItem!=null)
				storedValue = cb.SelectedItem.ToString();
			// Selection changes only write a real item, so clearing the selection never blanks the
			// cell until the combo loses focus.
			if(storedValue!=DBNull.Value)
				this.SetColumnValueAtRow(this.source, this.rownum, storedValue);
		}
		private void cb_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Enter)
			{
				// Enter opens the drop-down rather than committing the edit.
				cb.DroppedDown = true;
			}
		}
		#region exposed properties
		internal ComboBox ComboEditor
		{
			get{return cb;}
		}
		#endregion		
	}
}
