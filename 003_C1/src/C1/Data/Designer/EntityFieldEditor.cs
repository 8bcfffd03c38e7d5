/*
 * Drop-down editor for choosing a table field, where the table to list comes from the property
 * named by the LookupSourceAttribute on the edited property. For a JoinCondition the lookup runs
 * on the relation that owns its collection, for a TableViewField on its TableView, and for other
 * instances on the instance itself; the matching property is read by reflection as a Table and
 * handed to EntityItemEditorCtrl.
 */
using C1.Data.SchemaObjects;
using App.Data;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Reflection;
using C1.Data.Designer.Design;
using C1.Data.Designer.Gui;

namespace C1.Data.Designer
{
	public class EntityFieldEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _service = null;
		public EntityFieldEditor()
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
			if( e.Value is TableField )
			{
				TableField field = (TableField)e.Value;
				
				// Bound fields get the Consts.ErrorCode4 image and unbound ones
				// Consts.ErrorCode14; values that are not a TableField are not painted.
				if( field.Bound)
					e.Graphics.DrawImage( MainForm.Current.MainImages.Images[Consts.ErrorCode4/*bound field*/] , e.Bounds ); 
				else
					e.Graphics.DrawImage( MainForm.Current.MainImages.Images[Consts.ErrorCode14/*unbound field*/], e.Bounds ); 
			}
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
					Attribute attr = context.PropertyDescriptor.Attributes[typeof(LookupSourceAttribute)];

					if( attr != null)
					{
						string lookupSourceName = ((LookupSourceAttribute)attr).SourceName; 
						Table _parentEntity = null;
						object _editObject = context.Instance;

						// Rerouting matters because the source name is looked up among the
						// properties of the relation or view, not of the condition or view field
						// itself.
						if( _editObject is JoinCondition )
						{
							JoinCondition cond = (JoinCondition)_editObject;
							JoinConditionCollection condCol = cond.Owner;
							_editObject = condCol.Relation;
						}
						
						else if( _editObject is TableViewField )
						{
							TableViewField fld = (TableViewField)_editObject;
							_editObject = fld.TableView;
						}
						
						
						// When the rerouted object is null, the table is taken from the current
						// value's own Table instead.
						if( _editObject != null )
						{
							Type type = _editObject.GetType();
							PropertyInfo [] propertys = type.GetProperties( );
							
							foreach( PropertyInfo property in propertys )
							{
								if( property.Name == lookupSourceName )
								{
									// The first property whose name matches exactly is used; with
									// no match _parentEntity stays null and null is handed to the
									// control.
									_parentEntity = (Table)property.GetValue(_editObject, new object [0] );
									break;
								}
							}
						}
						else
						{
							_parentEntity = ((TableField)value).Table;
						}

						clbEntityName.SelectedEntity = _parentEntity;
						clbEntityName.ItemType = Consts.ErrorCode4;
						clbEntityName.Service = _service;
						clbEntityName.SelectedObject = value;
						_service.DropDownControl(clbEntityName);
						value = clbEntityName.SelectedObject;
					}
				}
			}

			return value;
		}
	}
}
