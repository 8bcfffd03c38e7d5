using System;
using System.Data;
using System.Windows.Forms;
using C1.Data.Designer.Common;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Preview page of a data set definition designer: filter conditions for its table views, the
	/// data set fetched with them, and a commit of the changes made to its rows.
	/// </summary>
	public class DataSetPreviewCtrl : PreviewDataCtrl
	{
		#region Fields
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.GroupBox groupFilter;
		private System.Windows.Forms.Label labelFilter;
		private System.Windows.Forms.DataGrid filterGrid;
		private System.Windows.Forms.DataGridTableStyle filterStyle;
		/// <summary>
		/// The table view column; the data set designer fills its combo with the view names.
		/// </summary>
		internal DataGridComboBoxColumn TableViewComboColumn;
		private System.Windows.Forms.DataGridTextBoxColumn conditionColumn;
		private System.Windows.Forms.Label labelViewHint;
		private System.Windows.Forms.Button buttonFill;
		private System.Windows.Forms.Button buttonCommit;
		private System.Windows.Forms.Label labelFillHint;
		private System.Windows.Forms.Label labelCommitHint;
		private System.Windows.Forms.DataGrid resultGrid;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// A table view name and a condition per row; each row becomes a filter condition on that
		/// view.
		/// </summary>
		private DataTable _filterTable;
		#endregion

		public DataSetPreviewCtrl()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize(this, components);

			_filterTable = new DataTable("Filter");
			_filterTable.Columns.Add("TableView", typeof(string));
			_filterTable.Columns.Add("Condition", typeof(string));
			filterGrid.SetDataBinding(_filterTable, "");
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.panelTop = new System.Windows.Forms.Panel();
			this.groupFilter = new System.Windows.Forms.GroupBox();
			this.labelFilter = new System.Windows.Forms.Label();
			this.filterGrid = new System.Windows.Forms.DataGrid();
			this.filterStyle = new System.Windows.Forms.DataGridTableStyle();
			this.TableViewComboColumn = new DataGridComboBoxColumn();
			this.conditionColumn = new System.Windows.Forms.DataGridTextBoxColumn();
			this.labelViewHint = new System.Windows.Forms.Label();
			this.buttonFill = new System.Windows.Forms.Button();
			this.buttonCommit = new System.Windows.Forms.Button();
			this.labelFillHint = new System.Windows.Forms.Label();
			this.labelCommitHint = new System.Windows.Forms.Label();
			this.resultGrid = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(this.filterGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.resultGrid)).BeginInit();
			this.panelTop.SuspendLayout();
			this.groupFilter.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.groupFilter,
																				   this.buttonFill,
																				   this.labelFillHint,
																				   this.buttonCommit,
																				   this.labelCommitHint});
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(480, 172);
			this.panelTop.TabIndex = 0;
			// 
			// groupFilter
			// 
			this.groupFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupFilter.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.labelFilter,
																					  this.filterGrid,
																					  this.labelViewHint});
			this.groupFilter.Location = new System.Drawing.Point(4, 2);
			this.groupFilter.Name = "groupFilter";
			this.groupFilter.Size = new System.Drawing.Size(472, 110);
			this.groupFilter.TabIndex = 0;
			this.groupFilter.TabStop = false;
			this.groupFilter.Text = "Filter Conditions";
			// 
			// labelFilter
			// 
			this.labelFilter.Location = new System.Drawing.Point(8, 16);
			this.labelFilter.Name = "labelFilter";
			this.labelFilter.Size = new System.Drawing.Size(320, 16);
			this.labelFilter.TabIndex = 0;
			this.labelFilter.Text = "Filter SQL conditions (as in C1DataSet.Fill):";
			// 
			// filterGrid
			// 
			this.filterGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.filterGrid.CaptionVisible = false;
			this.filterGrid.DataMember = "";
			this.filterGrid.Location = new System.Drawing.Point(8, 34);
			this.filterGrid.Name = "filterGrid";
			this.filterGrid.Size = new System.Drawing.Size(456, 48);
			this.filterGrid.TabIndex = 1;
			this.filterGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								   this.filterStyle});
			// 
			// filterStyle
			// 
			this.filterStyle.DataGrid = this.filterGrid;
			this.filterStyle.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																										  this.TableViewComboColumn,
																										  this.conditionColumn});
			this.filterStyle.MappingName = "Filter";
			// 
			// TableViewComboColumn
			// 
			this.TableViewComboColumn.HeaderText = "TableView Name";
			this.TableViewComboColumn.MappingName = "TableView";
			this.TableViewComboColumn.Width = 150;
			// 
			// conditionColumn
			// 
			this.conditionColumn.HeaderText = "Condition";
			this.conditionColumn.MappingName = "Condition";
			this.conditionColumn.Width = 260;
			// 
			// labelViewHint
			// 
			this.labelViewHint.Location = new System.Drawing.Point(8, 86);
			this.labelViewHint.Name = "labelViewHint";
			this.labelViewHint.Size = new System.Drawing.Size(456, 16);
			this.labelViewHint.TabIndex = 2;
			this.labelViewHint.Text = "Choose a TableView or the root of a master-detail hierarchy.";
			// 
			// buttonFill
			// 
			this.buttonFill.Location = new System.Drawing.Point(4, 116);
			this.buttonFill.Name = "buttonFill";
			this.buttonFill.Size = new System.Drawing.Size(112, 24);
			this.buttonFill.TabIndex = 1;
			this.buttonFill.Text = "Fill resultset";
			this.buttonFill.Click += new System.EventHandler(this.buttonFill_Click);
			// 
			// buttonCommit
			// 
			this.buttonCommit.Location = new System.Drawing.Point(4, 144);
			this.buttonCommit.Name = "buttonCommit";
			this.buttonCommit.Size = new System.Drawing.Size(112, 24);
			this.buttonCommit.TabIndex = 3;
			this.buttonCommit.Text = "Commit changes";
			this.buttonCommit.Click += new System.EventHandler(this.buttonCommit_Click);
			// 
			// labelFillHint
			// 
			this.labelFillHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelFillHint.Location = new System.Drawing.Point(124, 120);
			this.labelFillHint.Name = "labelFillHint";
			this.labelFillHint.Size = new System.Drawing.Size(352, 16);
			this.labelFillHint.TabIndex = 2;
			this.labelFillHint.Text = "Press 'Fill resultset' to preview data.";
			// 
			// labelCommitHint
			// 
			this.labelCommitHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelCommitHint.Location = new System.Drawing.Point(124, 148);
			this.labelCommitHint.Name = "labelCommitHint";
			this.labelCommitHint.Size = new System.Drawing.Size(352, 16);
			this.labelCommitHint.TabIndex = 4;
			this.labelCommitHint.Text = "Press 'Commit changes' to commit your changes to the database.";
			// 
			// resultGrid
			// 
			this.resultGrid.DataMember = "";
			this.resultGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resultGrid.Name = "resultGrid";
			this.resultGrid.TabIndex = 1;
			// 
			// TablePreviewCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.resultGrid,
																		  this.panelTop});
			this.Name = "DataSetPreviewCtrl";
			this.Size = new System.Drawing.Size(480, 360);
			((System.ComponentModel.ISupportInitialize)(this.filterGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.resultGrid)).EndInit();
			this.panelTop.ResumeLayout(false);
			this.groupFilter.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Fills on the worker thread with the typed conditions and shows the data set's table
		/// views.
		/// </summary>
		private void buttonFill_Click(object sender, EventArgs e)
		{
			this.BindingContext[_filterTable].EndCurrentEdit();
			// The old data set is disposed by the new fill, so the grid lets go of it first.
			resultGrid.DataSource = null;
			filterTable = _filterTable;
			DoPreview();
			if (previewCompleted)
			{
				resultGrid.SetDataBinding(DataSet, "");
				AllowKeyDownWork(resultGrid);
			}
		}

		private void buttonCommit_Click(object sender, EventArgs e)
		{
			if (resultGrid.DataSource != null)
				this.BindingContext[resultGrid.DataSource, resultGrid.DataMember].EndCurrentEdit();
			DoUpdate();
		}
	}
}
