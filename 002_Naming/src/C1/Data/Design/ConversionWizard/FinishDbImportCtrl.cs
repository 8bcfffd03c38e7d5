using System;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Data.Design.ConversionWizard
{
	/// <summary>
	/// The last page of the conversion wizard: how many schema objects of each kind the import
	/// made. Finish gives them to the schema component.
	/// </summary>
	internal class FinishDbImportCtrl : System.Windows.Forms.UserControl
	{
		#region Fields
		private System.Windows.Forms.Label labelCreated;
		private System.Windows.Forms.Label labelConnections;
		private System.Windows.Forms.Label labelTables;
		private System.Windows.Forms.Label labelRelations;
		private System.Windows.Forms.Label labelDataSets;
		internal System.Windows.Forms.Label countConnections;
		internal System.Windows.Forms.Label countTables;
		internal System.Windows.Forms.Label countRelations;
		internal System.Windows.Forms.Label countDataSets;
		#endregion

		public FinishDbImportCtrl()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize(this, null);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.labelCreated = new System.Windows.Forms.Label();
			this.labelConnections = new System.Windows.Forms.Label();
			this.labelTables = new System.Windows.Forms.Label();
			this.labelRelations = new System.Windows.Forms.Label();
			this.labelDataSets = new System.Windows.Forms.Label();
			this.countConnections = new System.Windows.Forms.Label();
			this.countTables = new System.Windows.Forms.Label();
			this.countRelations = new System.Windows.Forms.Label();
			this.countDataSets = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelCreated
			// 
			this.labelCreated.Location = new System.Drawing.Point(16, 16);
			this.labelCreated.Name = "labelCreated";
			this.labelCreated.Size = new System.Drawing.Size(448, 20);
			this.labelCreated.TabIndex = 0;
			this.labelCreated.Text = "The following schema objects successfuly created:";
			// 
			// labelConnections
			// 
			this.labelConnections.Location = new System.Drawing.Point(32, 48);
			this.labelConnections.Name = "labelConnections";
			this.labelConnections.Size = new System.Drawing.Size(160, 20);
			this.labelConnections.TabIndex = 1;
			this.labelConnections.Text = "Connections";
			// 
			// countConnections
			// 
			this.countConnections.Location = new System.Drawing.Point(200, 48);
			this.countConnections.Name = "countConnections";
			this.countConnections.Size = new System.Drawing.Size(80, 20);
			this.countConnections.TabIndex = 2;
			// 
			// labelTables
			// 
			this.labelTables.Location = new System.Drawing.Point(32, 72);
			this.labelTables.Name = "labelTables";
			this.labelTables.Size = new System.Drawing.Size(160, 20);
			this.labelTables.TabIndex = 3;
			this.labelTables.Text = "Tables";
			// 
			// countTables
			// 
			this.countTables.Location = new System.Drawing.Point(200, 72);
			this.countTables.Name = "countTables";
			this.countTables.Size = new System.Drawing.Size(80, 20);
			this.countTables.TabIndex = 4;
			// 
			// labelRelations
			// 
			this.labelRelations.Location = new System.Drawing.Point(32, 96);
			this.labelRelations.Name = "labelRelations";
			this.labelRelations.Size = new System.Drawing.Size(160, 20);
			this.labelRelations.TabIndex = 5;
			this.labelRelations.Text = "Relations";
			// 
			// countRelations
			// 
			this.countRelations.Location = new System.Drawing.Point(200, 96);
			this.countRelations.Name = "countRelations";
			this.countRelations.Size = new System.Drawing.Size(80, 20);
			this.countRelations.TabIndex = 6;
			// 
			// labelDataSets
			// 
			this.labelDataSets.Location = new System.Drawing.Point(32, 120);
			this.labelDataSets.Name = "labelDataSets";
			this.labelDataSets.Size = new System.Drawing.Size(160, 20);
			this.labelDataSets.TabIndex = 7;
			this.labelDataSets.Text = "DataSets";
			// 
			// countDataSets
			// 
			this.countDataSets.Location = new System.Drawing.Point(200, 120);
			this.countDataSets.Name = "countDataSets";
			this.countDataSets.Size = new System.Drawing.Size(80, 20);
			this.countDataSets.TabIndex = 8;
			// 
			// FinishDbImportCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.labelCreated,
																		  this.labelConnections,
																		  this.countConnections,
																		  this.labelTables,
																		  this.countTables,
																		  this.labelRelations,
																		  this.countRelations,
																		  this.labelDataSets,
																		  this.countDataSets});
			this.Name = "FinishDbImportCtrl";
			this.Size = new System.Drawing.Size(480, 280);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The counts are display text, so they are formatted with the user's culture. The count
		/// labels stay empty until this is called.
		/// </summary>
		internal void ShowCounts(int connections, int tables, int relations, int dataSets)
		{
			// Connections and tables are passed separately, since each label shows only its own
			// number.
			countConnections.Text = connections.ToString(CultureInfo.CurrentCulture);
			countTables.Text = tables.ToString(CultureInfo.CurrentCulture);
			countRelations.Text = relations.ToString(CultureInfo.CurrentCulture);
			countDataSets.Text = dataSets.ToString(CultureInfo.CurrentCulture);
		}
	}
}
