using System.Data;
using System.Windows.Forms;
using C1.Data.Designer.Common;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Preview page of a data set definition designer: filter conditions for its table views, the
	/// data set fetched with them, and a commit of the changes made to its rows. It is the table
	/// preview with a table view column before the condition.
	/// </summary>
	public class DataSetPreviewCtrl : TablePreviewCtrl
	{
		#region Fields
		/// <summary>
		/// The table view column; the data set designer fills its combo with the view names.
		/// </summary>
		internal DataGridComboBoxColumn TableViewComboColumn;
		private System.Windows.Forms.Label labelViewHint;
		#endregion

		/// <summary>
		/// Puts the table view column before the condition and a hint under the filter grid, in a
		/// filter group 20 pixels taller; a table view name and a condition per row, each row
		/// becomes a filter condition on that view.
		/// </summary>
		protected override void InitializeFilter()
		{
			this.TableViewComboColumn = new DataGridComboBoxColumn();
			this.labelViewHint = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// filterStyle
			// 
			this.filterStyle.GridColumnStyles.Clear();
			this.filterStyle.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																										  this.TableViewComboColumn,
																										  this.conditionColumn});
			// 
			// TableViewComboColumn
			// 
			this.TableViewComboColumn.HeaderText = "TableView Name";
			this.TableViewComboColumn.MappingName = "TableView";
			this.TableViewComboColumn.Width = 150;
			this.conditionColumn.Width = 260;
			// 
			// labelViewHint
			// 
			this.labelViewHint.Location = new System.Drawing.Point(8, 86);
			this.labelViewHint.Name = "labelViewHint";
			this.labelViewHint.Size = new System.Drawing.Size(456, 16);
			this.labelViewHint.TabIndex = 2;
			this.labelViewHint.Text = "Choose a TableView or the root of a master-detail hierarchy.";
			this.groupFilter.Controls.Add(this.labelViewHint);
			this.groupFilter.Height += 20;
			this.panelTop.Height += 20;
			foreach (Control control in new Control[] { buttonFill, buttonCommit, labelFillHint, labelCommitHint })
				control.Top += 20;
			this.Name = "DataSetPreviewCtrl";
			this.ResumeLayout(false);

			_filterTable = new DataTable("Filter");
			_filterTable.Columns.Add("TableView", typeof(string));
			_filterTable.Columns.Add("Condition", typeof(string));
		}

		/// <summary>
		/// The whole data set is shown, its table views from the root.
		/// </summary>
		protected override string ResultMember
		{
			get { return ""; }
		}
	}
}
