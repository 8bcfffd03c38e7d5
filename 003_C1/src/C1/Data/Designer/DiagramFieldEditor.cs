/*
 * Drop-down editor that lets a CompositeTableField pick a field of its composite table. The
 * EntityItemEditorCtrl is given the field's Table as ParentTable and the Consts.ErrorCode32 item
 * type, and the selection made in the drop-down is returned. For any other instance type the value
 * comes back unchanged without showing a list.
 */
using C1.Data.Designer.Gui;
using C1.Data.SchemaObjects;
using App.Data;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using C1.Data.Designer.Design;

namespace C1.Data.Designer
{
	public class DiagramFieldEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _service = null;
		public DiagramFieldEditor()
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
				// No glyph is shown while the property has no value.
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

			// Every non-null value is painted with the same image, whatever the field.
			int imageIndex = Consts.ErrorCode4;
			e.Graphics.DrawImage( MainForm.Current.MainImages.Images[imageIndex] , e.Bounds ); 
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

					object _editObject = context.Instance;

					if( _editObject is CompositeTableField )
					{
						CompositeTableField compositeTableField;
						compositeTableField = (CompositeTableField)_editObject;
						clbEntityName.ParentTable		  = compositeTableField.Table;
						clbEntityName.ItemType			  = Consts.ErrorCode32;
						clbEntityName.SelectedObject	  = value;
						// DropDownControl returns only after the drop-down closes, so
						// SelectedObject read next holds the control's final selection.
						_service.DropDownControl( clbEntityName );
						return clbEntityName.SelectedObject;
					}

					return value;

				}
			}

			return value;
		}
	}
}
