/*
 * Drop-down editor for picking a table on a CompositeRelation. The property's
 * LookupSourceAttribute drives the lookup: its SourceName selects, by reflection, a property of
 * the relation whose Table value becomes the selected entity, and also decides whether the simple
 * relation's Parent or Child is handed to the control. Instances that are not a CompositeRelation,
 * or properties without the attribute, get their value back unchanged.
 */
using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Designer.Design;

using System;
using System.Data;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing;
using System.Drawing.Design;
using C1.Data.Designer.Gui;

namespace C1.Data.Designer
{
	public class DiagramEntityEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _service = null;
		public DiagramEntityEditor()
		{}

		// Indicates whether the UITypeEditor provides a form-based (modal) dialog,
		// drop down dialog, or no UI outside of the properties window.
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle (context);
		}

		// Indicates whether the UITypeEditor supports painting a representation of a 
		// property's value.
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				// Returning false for a null value keeps the grid from drawing a glyph next to an
				// empty entry.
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
			// The same image, at index Consts.ErrorCode24, is drawn for every non-null value.
			e.Graphics.DrawImage( MainForm.Current.MainImages.Images[Consts.ErrorCode24], e.Bounds );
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
					// Indexing Attributes by type yields null when the property carries no
					// LookupSourceAttribute, which ends editing with the value untouched.
					Attribute attr = context.PropertyDescriptor.Attributes[typeof(LookupSourceAttribute)];

					if( attr != null)
					{
						string lookupSourceName = ((LookupSourceAttribute)attr).SourceName; 
						Table _parentEntity = null;
						object _editObject = context.Instance;

						if( _editObject is CompositeRelation )
						{
							CompositeRelation compositeRelation = (CompositeRelation)_editObject;
							Table parent=null;
							if( compositeRelation.SimpleRelation != null )
							{
								// The literal "Parent" picks SimpleRelation.Parent; any other
								// source name picks SimpleRelation.Child. With no simple relation,
								// parent stays null.
								if( lookupSourceName == "Parent")
									parent = compositeRelation.SimpleRelation.Parent;
								else
									parent = compositeRelation.SimpleRelation.Child;
							}
							if( _editObject != null )
							{
								Type _type = _editObject.GetType();
								// Finds the public property whose name matches the source name
								// exactly (case-sensitive) and reads it as a Table; if none
								// matches, _parentEntity stays null.
								PropertyInfo [] _propertys = _type.GetProperties( );
								foreach( PropertyInfo _property in _propertys )
								{
									if( _property.Name == lookupSourceName )
									{
										_parentEntity = (Table)_property.GetValue(_editObject, new object [0] );
											break;
									}
								}
							}
							clbEntityName.SelectedEntity = _parentEntity;
							clbEntityName.SimpleEntity = parent;
							// ItemType tells the shared EntityItemEditorCtrl which kind of list to
							// build, here the Consts.ErrorCode24 kind.
							clbEntityName.ItemType = Consts.ErrorCode24;
							clbEntityName.Service = _service;
							clbEntityName.SelectedObject = value;
							_service.DropDownControl( clbEntityName );
							value = clbEntityName.SelectedObject;
						}
					}
				}
			}

			return value;
		}
	}
}
