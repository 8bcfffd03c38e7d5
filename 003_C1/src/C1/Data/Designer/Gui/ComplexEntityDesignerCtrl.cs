/*
 * Hosts the editor for a CompositeTable inside the base designer's design panel: a tab control
 * with a diagram tab and a properties tab, plus a table preview in the base preview panel.
 * Assigning SchemaObject passes the composite table to the fields editor and the preview, gives
 * the diagram its CompositeTableDef, and then runs a full refresh. A full refresh clears InitDone
 * while the diagram and fields list reload and then restores it. The diagram calls back into this
 * control through ComplexEntityDesigner, which the constructor sets.
 */
namespace C1.Data.Designer.Gui
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using C1.Data.SchemaObjects;

	/// <summary>
	/// Editor for entity item - allows view of each property belonging to entity class.
	/// </summary>
	public class ComplexEntityDesignerCtrl : C1.Data.Designer.Gui.SchemaItemDesignerBaseCtrl
	{
		#region Fields
		private C1.Data.Designer.Gui.TablePreviewCtrl	tablePreview;
		private System.Windows.Forms.TabControl			tabControl;
		private System.Windows.Forms.TabPage			tabDiagram;
		private System.Windows.Forms.TabPage			tabFields;
		private CompositeTable							m_compositeTable;
		private EntityDesignerCtrl						compositeEntityPropsDesigner;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		internal DiagramDesignerCtrl diagramDesigner;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public ComplexEntityDesignerCtrl()
		{
			InitializeComponent();

			C1.Util.Localization.Localizer.Localize( this, this.components );

			// InitializeComponent set ComplexEntityDesigner to null, so it is assigned again here
			// to let the diagram reach this control.
			diagramDesigner.ComplexEntityMode = true;
			diagramDesigner.ComplexEntityDesigner = this;
			// Shows the base class's Design/Preview tab bar, so that tablePreview in panelPreview
			// can be displayed.
			this.AllowPreview = true;
		}
		

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabDiagram = new System.Windows.Forms.TabPage();
			this.diagramDesigner = new Data.Designer.Gui.DiagramDesignerCtrl();
			this.tabFields = new System.Windows.Forms.TabPage();
			this.compositeEntityPropsDesigner = new Data.Designer.Gui.EntityDesignerCtrl();
			this.panel1 = new System.Windows.Forms.Panel();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.tablePreview = new Data.Designer.Gui.TablePreviewCtrl();
			this.panelDesign.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabDiagram.SuspendLayout();
			this.tabFields.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelDesign
			// 
			this.panelDesign.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tabControl});
			// 
			// tabControl
			// 
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.tabDiagram,
																					 this.tabFields});
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Name = "tabControl1";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(600, 368);
			this.tabControl.TabIndex = 0;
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
			this.diagramDesigner.ComplexEntityMode = true;
			this.diagramDesigner.DiagramMode = true;
			this.diagramDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagramDesigner.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.diagramDesigner.InitDone = false;
			this.diagramDesigner.Name = "diagramDesigner";
			this.diagramDesigner.SchemaObject = null;
			this.diagramDesigner.Size = new System.Drawing.Size(592, 342);
			this.diagramDesigner.StartingEntity = null;
			this.diagramDesigner.TabIndex = 0;
			// 
			// tabFields
			// 
			this.tabFields.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.compositeEntityPropsDesigner,
																					this.panel1});
			this.tabFields.Location = new System.Drawing.Point(4, 22);
			this.tabFields.Name = "tabFields";
			this.tabFields.Size = new System.Drawing.Size(592, 342);
			this.tabFields.TabIndex = 1;
			this.tabFields.Text = "Properties";
			// 
			// compositeEntityPropsDesigner
			// 
			this.compositeEntityPropsDesigner.AllowPreview = false;
			this.compositeEntityPropsDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
			this.compositeEntityPropsDesigner.InitDone = false;
			this.compositeEntityPropsDesigner.Location = new System.Drawing.Point(0, 3);
			this.compositeEntityPropsDesigner.Name = "entityPropsDesigner";
			this.compositeEntityPropsDesigner.SchemaObject = null;
			this.compositeEntityPropsDesigner.Size = new System.Drawing.Size(592, 339);
			this.compositeEntityPropsDesigner.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.toolBar1});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(592, 3);
			this.panel1.TabIndex = 0;
			// 
			// toolBar1
			// 
			this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.toolBarButton1,
																						this.toolBarButton2,
																						this.toolBarButton5,
																						this.toolBarButton3});
			this.toolBar1.Divider = false;
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(592, 23);
			this.toolBar1.TabIndex = 0;
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.ImageIndex = 1;
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.ImageIndex = 16;
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.ImageIndex = 15;
			// 
			// tablePreview
			// 
			this.tablePreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPreview.Controls.AddRange(new System.Windows.Forms.Control[] {this.tablePreview});
			// 
			// ComplexEntityDesignerCtrl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelPreview,
																		  this.panelDesign});
			this.Name = "ComplexEntityDesignerCtrl";
			this.Size = new System.Drawing.Size(504, 384);
			this.panelDesign.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabDiagram.ResumeLayout(false);
			this.tabFields.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		/// <summary>
		/// Property for SchemaObject
		/// </summary>
		public override object SchemaObject
		{
			get { 
				return base.SchemaObject; 
			}
			set {
				// The value goes to the base before the type test, and null is accepted there
				// without changing the child editors or m_compositeTable.
				base.SchemaObject = value;
				// Test for composite table
				if (value is CompositeTable)
				{
					m_compositeTable = (CompositeTable) value;
					compositeEntityPropsDesigner.SchemaObject = value;
					// The diagram edits only the definition, while the fields editor and the
					// preview take the whole composite table.
					diagramDesigner.SchemaObject = m_compositeTable.CompositeTableDef;
					tablePreview.SchemaObject = m_compositeTable;
					RefreshObjectInfo();
				}
				else if (value != null)
					throw new Exception("CE designer can be used to edit complex entities only");
			}
		}

		/// <summary>
		/// Methods for carrying out property refresh/update, both full and caption-only
		/// </summary>
		/// <param name="captionOnly">Should only tab caption be updated?</param>
		public override void RefreshObjectInfo(bool captionOnly)
		{
			base.RefreshObjectInfo(captionOnly);
			if (!captionOnly)
			{
				// The previous flag value is saved and put back after the child refreshes; if one
				// of them throws, the flag stays false.
				bool bDone = this.InitDone;
				this.InitDone = false;
				RefreshDiagram();
				compositeEntityPropsDesigner.RefreshObjectInfo();
				this.InitDone = bDone;
			}
		}

		#endregion //public properties

		#region Methods
		/// <summary>
		/// Public method for refresh of fields list.
		/// </summary>
		public void RefreshFieldsList()
		{
			compositeEntityPropsDesigner.RefreshObjectInfo();
		}

		/// <summary>
		/// Public method for refresh of fields list.
		/// </summary>
		public void RefreshFieldsList( CompositeTableField f )
		{
			// Updates one field in both the properties list and the diagram, rather than doing the
			// full reload of the parameterless overload.
			compositeEntityPropsDesigner.RefreshEntityField( f );

			diagramDesigner.RefreshCompositeField(f);
		}

		public void RefreshDiagramEntity(C1.Data.SchemaObjects.TableView de)
		{
			// A null result, meaning no diagram box shows that TableView, is ignored.
			DiagramEntityCtrl e = diagramDesigner.FindByEntity(de);
			if (e != null)
				e.RefreshFieldsList();
		}

		public void RefreshDiagram()
		{
			// Reassigning the definition rebuilds the diagram. SchemaObject must already hold a
			// CompositeTable, or m_compositeTable is null here.
			diagramDesigner.SchemaObject = m_compositeTable.CompositeTableDef;
		}
		#endregion
	}
}
