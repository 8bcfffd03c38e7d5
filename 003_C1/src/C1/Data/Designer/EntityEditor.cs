/*
 * Drop-down editor for choosing a table. The list kind depends on the schema controller's current
 * state: a CompositeTable state lists Consts.ErrorCode5 items, anything else Consts.ErrorCode9
 * items. A changed choice on a TableView's Table property may need the user's consent through a
 * message box before it is accepted; otherwise the new choice is returned directly.
 */
using C1.Data.Designer.Gui;
using C1.Data.SchemaObjects;
using App.Data;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Data;
using C1.Data.Designer.Design;

namespace C1.Data.Designer
{
	public class EntityEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _service = null;
		public EntityEditor()
		{}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle (context);
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				if (context.PropertyDescriptor.GetValue(context.Instance) == null)
				{
					return false;
				}

				return true;
			}

			return base.GetPaintValueSupported (context);
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			int imageIndex = Consts.ErrorCode5;
            // Composite tables are drawn with the Consts.ErrorCode2 image, all other values with
            // Consts.ErrorCode5.
            if (e.Value is CompositeTable)
                imageIndex = Consts.ErrorCode2;
            e.Graphics.DrawImage(MainForm.Current.MainImages.Images[imageIndex], e.Bounds);
		}

		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			if (context != null && 
				context.Instance != null &&
				provider != null)
			{
				_service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				
				if ( _service != null)
				{
					EntityItemEditorCtrl clbEntityName = new EntityItemEditorCtrl();
					clbEntityName.Service = _service;
                    object _currentDiagram = MainForm.SchemaController.GetCurrentState();
                    if (_currentDiagram is CompositeTable)
                        clbEntityName.ItemType = Consts.ErrorCode5;
                    else
                        clbEntityName.ItemType = Consts.ErrorCode9;

					clbEntityName.SelectedObject = value; 
					
					_service.DropDownControl(
						clbEntityName
						);
					
					object tmpobj = clbEntityName.SelectedObject;
					// Reference equality: if the drop-down left the same object, no confirmation
					// is needed and it is returned at once.
					if (value == tmpobj)
						return tmpobj;
					
					Table tableObject = (Table)tmpobj;
					
					// Only the TableView's Table property asks for confirmation, and only outside
					// CompositeTableDef diagrams when the view already has fields. Answering No
					// keeps the old value, so the view stays on its previous table.
					if( context.Instance is TableView && context.PropertyDescriptor.Name == "Table" )
					{
						TableView tableView = (TableView)context.Instance;
						Diagram diagram = tableView.Diagram;

						//Do not show that message for composite table definitions
						if( !(diagram is CompositeTableDef) )
						{
							//Put the question only in case table view has fields
							if( tableView.Fields.Count > 0 )
							{
								if( MessageBox.Show( Consts.ConfirmDeleteTableViewFields,
													Consts.AppTitle,
													MessageBoxButtons.YesNo ) == DialogResult.Yes)
								{
									value = tmpobj; 
								}
							}
							else
							{
								value = tmpobj; 
							}
						}
						else
						{
							value = tmpobj; 
						}
					}
					else
					{
						value = tmpobj; 
					}

					
				}
			}

			return value;
		}
	}
}
