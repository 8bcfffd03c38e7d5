/*
 * Edits a data set definition through a diagram tab and a property grid tab in the design panel,
 * with a preview control in the preview panel. Assigning SchemaObject passes the same definition
 * to the diagram designer, the property grid and the preview control, then refreshes the caption
 * and info. Edits in the grid check renames for uniqueness before marking the schema as changed.
 * Switching to the preview view refills the preview's table-view combo from the definition's
 * current table views.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

using C1.Util;
using App.Data;
using C1.Data.SchemaObjects;


namespace C1.Data.Designer.Gui
{
	public class DataSetDefDesignerCtrl : C1.Data.Designer.Gui.SchemaItemDesignerBaseCtrl
	{


		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabDiagram;
		private System.Windows.Forms.TabPage tabProperties;
		private System.Windows.Forms.Panel panel1;
		private DiagramDesignerCtrl diagramDesigner;
		private System.Windows.Forms.PropertyGrid diagramProperties;

		private DataSetPreviewCtrl dataSetPreviewCtrl1;
		/// <summary>
		/// The definition being edited; the SchemaObject setter stores it here and passes it to the
		/// base class as well.
		/// </summary>
		private C1.Data.SchemaObjects.DataSetDef m_dataSetDef;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		
		private System.ComponentModel.IContainer components = null;

		public DataSetDefDesignerCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize(this, components);

			// Preview is enabled for this designer, while the embedded diagramDesigner has
			// AllowPreview set to false in InitializeComponent.
			AllowPreview = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabDiagram = new System.Windows.Forms.TabPage();
			this.diagramDesigner = new C1.Data.Designer.Gui.DiagramDesignerCtrl();
			this.tabProperties = new System.Windows.Forms.TabPage();
			this.diagramProperties = new System.Windows.Forms.PropertyGrid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.dataSetPreviewCtrl1 = new C1.Data.Designer.Gui.DataSetPreviewCtrl();
			this.panelDesign.SuspendLayout();
			this.panelPreview.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabDiagram.SuspendLayout();
			this.tabProperties.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelDesign
			// 
			this.panelDesign.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                      this.tabControl1});
			// 
			// panelPreview
			// 
			this.panelPreview.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                        this.dataSetPreviewCtrl1});
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                      this.tabDiagram,
                                                                                      this.tabProperties});
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(600, 368);
			this.tabControl1.TabIndex = 0;
			// 
			// tabDiagram
			// 
			this.tabDiagram.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                     this.diagramDesigner});
			this.tabDiagram.Location = new System.Drawing.Point(4, 22);
			this.tabDiagram.Name = "tabDiagram";
			this.tabDiagram.Size = new System.Drawing.Size(592, 342);
			this.tabDiagram.TabIndex = 0;
			this.tabDiagram.Text = "Diagram";
			// 
			// diagramDesigner
			// 
			this.diagramDesigner.AllowDrop = true;
			this.diagramDesigner.AllowPreview = false;
			this.diagramDesigner.ComplexEntityDesigner = null;
			this.diagramDesigner.ComplexEntityMode = false;
			this.diagramDesigner.DiagramMode = true;
			this.diagramDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagramDesigner.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, 
                System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.diagramDesigner.InitDone = false;
			this.diagramDesigner.Name = "diagramDesigner";
			this.diagramDesigner.SchemaObject = null;
			this.diagramDesigner.Size = new System.Drawing.Size(592, 342);
			this.diagramDesigner.StartingEntity = null;
			this.diagramDesigner.TabIndex = 0;
			// 
			// tabProperties
			// 
			this.tabProperties.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                        this.diagramProperties,
                                                                                        this.panel1});
			this.tabProperties.Location = new System.Drawing.Point(4, 22);
			this.tabProperties.Name = "tabProperties";
			this.tabProperties.Size = new System.Drawing.Size(592, 342);
			this.tabProperties.TabIndex = 1;
			this.tabProperties.Text = "Properties";
			// 
			// diagramProperties
			// 
			this.diagramProperties.CommandsVisibleIfAvailable = true;
			this.diagramProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagramProperties.ImeMode = System.Windows.Forms.ImeMode.On;
			this.diagramProperties.LargeButtons = false;
			this.diagramProperties.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.diagramProperties.Location = new System.Drawing.Point(0, 3);
			this.diagramProperties.Name = "diagramProperties";
			this.diagramProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.diagramProperties.Size = new System.Drawing.Size(592, 339);
			this.diagramProperties.TabIndex = 1;
			this.diagramProperties.Text = "PropertyGrid";
			this.diagramProperties.ViewBackColor = System.Drawing.SystemColors.Window;
			this.diagramProperties.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.diagramProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.OnPropertyChanged);
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(592, 3);
			this.panel1.TabIndex = 0;
			// 
			// dataSetPreviewCtrl1
			// 
			this.dataSetPreviewCtrl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataSetPreviewCtrl1.Name = "dataSetPreviewCtrl1";
			this.dataSetPreviewCtrl1.Size = new System.Drawing.Size(288, 328);
			this.dataSetPreviewCtrl1.TabIndex = 0;
			// 
			// DataSetDefDesignerCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.panelPreview,
                                                                          this.panelDesign});
			this.Name = "DataSetDefDesignerCtrl";
			this.Size = new System.Drawing.Size(452, 364);
			this.panelDesign.ResumeLayout(false);
			this.panelPreview.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabDiagram.ResumeLayout(false);
			this.tabProperties.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion	

	
		public override void RefreshObjectInfo(bool captionOnly)
		{
			base.RefreshObjectInfo (captionOnly);

			if (!captionOnly)
			{
				// InitDone is cleared only while the diagram is redrawn, then restored to whatever
				// value it had before.
				bool oldInitDone = InitDone;
				InitDone = false;

				RefreshDiagram();

				InitDone = oldInitDone;
			}
		}


		protected internal override void EditorViewChanged(object sender, EventArgs e)
		{
			base.EditorViewChanged (sender, e);

			if (ActiveView == GuiStateEnum.Preview)
			{
				// The combo is emptied and refilled on every switch to preview, so its items track
				// the current TableViews; for example, views named A and B give the items A and B
				// in that order.
				ComboBox cb = dataSetPreviewCtrl1.TableViewComboColumn.ComboEditor;

				cb.Items.Clear();
				
				DataSetDef def = (DataSetDef)SchemaObject;
				if (cb != null)
				{
					for (int i = 0; i < def.TableViews.Count; i++)
						cb.Items.Add(def.TableViews[i].Name);
				}
			}
		}
		
		public override object SchemaObject
		{
			get {return m_dataSetDef;}
			set 
			{ 
				// Assigning the same object again only redraws the diagram and leaves the grid and
				// preview bindings as they are.
				if (value != m_dataSetDef)
				{
					m_dataSetDef = (C1.Data.SchemaObjects.DataSetDef)value;
					base.SchemaObject = value;

					RefreshDiagram();

					diagramProperties.SelectedObject = m_dataSetDef;
					dataSetPreviewCtrl1.SchemaObject = m_dataSetDef;
					RefreshObjectInfo();
				}
				else
					RefreshDiagram();
			}
		}

	
		public void RefreshDiagram()
		{
			diagramDesigner.SchemaObject = m_dataSetDef;
		}

		private void OnPropertyChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			// check if this is a rename, perform uniqueness check, etc.
			if (e.ChangedItem.PropertyDescriptor.Name == "Name")
			{
				// When RenameUnique rejects the new name, the handler returns before the schema is
				// flagged as changed.
				if (!MainForm.SchemaController.RenameUnique(m_dataSetDef, MainForm.ActiveSchema.DataSetDefs, e.OldValue))
					return;
			}

			// notify app of schema change
			MainForm.SchemaController.SetStatusText(true);
		}

	
		public DiagramDesignerCtrl DiagramDesigner {get {return diagramDesigner;}}
	}
}
