using System;
using System.Data;
using System.Windows.Forms;
using C1.Data.SchemaObjects;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Preview page of a table designer: filter conditions for the table, the rows fetched with
	/// them, and a commit of the changes made to those rows.
	/// </summary>
	public class TablePreviewCtrl : PreviewDataCtrl
	{
		#region Fields
		protected System.Windows.Forms.Panel panelTop;
		protected System.Windows.Forms.GroupBox groupFilter;
		private System.Windows.Forms.Label labelFilter;
		private System.Windows.Forms.DataGrid filterGrid;
		protected System.Windows.Forms.DataGridTableStyle filterStyle;
		protected System.Windows.Forms.DataGridTextBoxColumn conditionColumn;
		protected System.Windows.Forms.Button buttonFill;
		protected System.Windows.Forms.Button buttonCommit;
		protected System.Windows.Forms.Label labelFillHint;
		protected System.Windows.Forms.Label labelCommitHint;
		private System.Windows.Forms.DataGrid resultGrid;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// One condition per row; each row becomes a filter condition on the previewed table.
		/// </summary>
		protected DataTable _filterTable;
		#endregion

		public TablePreviewCtrl()
		{
			InitializeComponent();
			// This must run before the grid is bound below, so _filterTable exists, and before
			// localization, so a column added by a derived class gets its text translated.
			InitializeFilter();

			C1.Util.Localization.Localizer.Localize(this, components);

			filterGrid.SetDataBinding(_filterTable, "");
		}

		/// <summary>
		/// Makes the filter table. The data set preview adds its table view column here, before the
		/// texts are translated under its name.
		/// </summary>
		protected virtual void InitializeFilter()
		{
			_filterTable = new DataTable("Filter");
			_filterTable.Columns.Add("Condition", typeof(string));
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
			this.conditionColumn = new System.Windows.Forms.DataGridTextBoxColumn();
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
			this.panelTop.Size = new System.Drawing.Size(480, 152);
			this.panelTop.TabIndex = 0;
			// 
			// groupFilter
			// 
			this.groupFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupFilter.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.labelFilter,
																					  this.filterGrid});
			this.groupFilter.Location = new System.Drawing.Point(4, 2);
			this.groupFilter.Name = "groupFilter";
			this.groupFilter.Size = new System.Drawing.Size(472, 90);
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
																										  this.conditionColumn});
			this.filterStyle.MappingName = "Filter";
			// 
			// conditionColumn
			// 
			this.conditionColumn.HeaderText = "Condition";
			this.conditionColumn.MappingName = "Condition";
			this.conditionColumn.Width = 410;
			// 
			// buttonFill
			// 
			this.buttonFill.Location = new System.Drawing.Point(4, 96);
			this.buttonFill.Name = "buttonFill";
			this.buttonFill.Size = new System.Drawing.Size(112, 24);
			this.buttonFill.TabIndex = 1;
			this.buttonFill.Text = "Fill resultset";
			this.buttonFill.Click += new System.EventHandler(this.buttonFill_Click);
			// 
			// buttonCommit
			// 
			this.buttonCommit.Location = new System.Drawing.Point(4, 124);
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
			this.labelFillHint.Location = new System.Drawing.Point(124, 100);
			this.labelFillHint.Name = "labelFillHint";
			this.labelFillHint.Size = new System.Drawing.Size(352, 16);
			this.labelFillHint.TabIndex = 2;
			this.labelFillHint.Text = "Press 'Fill resultset' to preview data.";
			// 
			// labelCommitHint
			// 
			this.labelCommitHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelCommitHint.Location = new System.Drawing.Point(124, 128);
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
			this.Name = "TablePreviewCtrl";
			this.Size = new System.Drawing.Size(480, 360);
			((System.ComponentModel.ISupportInitialize)(this.filterGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.resultGrid)).EndInit();
			this.panelTop.ResumeLayout(false);
			this.groupFilter.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Fills on the worker thread with the typed conditions and shows the rows of the table,
		/// whose view in the preview data set bears the table's name.
		/// </summary>
		private void buttonFill_Click(object sender, EventArgs e)
		{
			// Ends the edit in the filter grid, so a condition still being typed reaches
			// _filterTable before the fill reads it.
			this.BindingContext[_filterTable].EndCurrentEdit();
			// The old data set is disposed by the new fill, so the grid lets go of it first.
			resultGrid.DataSource = null;
			filterTable = _filterTable;
			DoPreview();
			// If the fill did not complete, the grid stays unbound instead of showing a disposed
			// data set.
			if (previewCompleted)
			{
				resultGrid.SetDataBinding(DataSet, ResultMember);
				AllowKeyDownWork(resultGrid);
			}
		}

		private void buttonCommit_Click(object sender, EventArgs e)
		{
			// The source is null until a fill has completed. Ending the edit pushes the row being
			// typed into the data set, so DoUpdate commits it too.
			if (resultGrid.DataSource != null)
				this.BindingContext[resultGrid.DataSource, resultGrid.DataMember].EndCurrentEdit();
			DoUpdate();
		}

		/// <summary>
		/// The table of the preview data set shown in the result grid.
		/// </summary>
		protected virtual string ResultMember
		{
			// This assumes SchemaObject is a Table; a preview of another kind overrides it.
			get { return ((Table)SchemaObject).Name; }
		}
	}
}
