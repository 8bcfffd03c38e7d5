/*
 * Property-grid drop-down editor for a DbTable's database table name. It opens an
 * EntityItemEditorCtrl in the grid's drop-down, seeded with the table's schema, and returns
 * whatever the control leaves in SelectedObject. When the pick is the DesignMarkerEnum.AllNames
 * marker, it shows a DBConnectForm dialog, may give the table a connection, and then shows the
 * list again. The editor service is fetched anew on each EditValue call.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Data;

using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Designer.Design;
using C1.Data.Designer.Gui;

namespace C1.Data.Designer
{
	public class DBTableNameEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _service = null;
		public DBTableNameEditor()
		{}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The drop-down is offered only when the grid supplies an edited instance; otherwise
			// the base style applies.
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.DropDown;

			return base.GetEditStyle (context);
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				// A glyph is painted only once the property has a value, so an empty table name
				// shows no image.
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
			e.Graphics.DrawImage( MainForm.Current.MainImages.Images[Consts.ErrorCode26], e.Bounds ); 
		}

		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			if (context != null && 
				context.Instance != null &&
				provider != null)
			{
				// Without a drop-down service the incoming value is returned unchanged.
				_service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				
				if ( _service != null)
				{
					EntityItemEditorCtrl clbDBTableName = new EntityItemEditorCtrl();
					// Only DbTable instances carry the schema the list is filled from; any other
					// instance type stops editing with an exception.
					if ( context.Instance is DbTable )
					{
						clbDBTableName.SchemaInfo = ((DbTable)context.Instance).Schema;
					}
					else
					{
						throw new Exception("SchemaInfo not specified for the Connection Property Editor");
					}
					clbDBTableName.Service = _service;
					clbDBTableName.SelectedEntity = context.Instance as DbTable;
					clbDBTableName.ItemType = Consts.ErrorCode26;
					clbDBTableName.SelectedObject = value;
					// DropDownControl blocks until the drop-down closes, so SelectedObject read
					// after it holds the user's choice.
					_service.DropDownControl(clbDBTableName);

					// Choosing the AllNames marker opens the connection dialog and then shows the
					// list a second time, so the marker itself is never returned.
					if(clbDBTableName.SelectedObject.Equals(DesignMarkerEnum.AllNames))
					{
						// Designers are suppressed only while the connection dialog is up, and this is
						// cleared afterwards even when the dialog is cancelled.
						MainForm.SchemaController.DesignersSuppressed = true;
						DBConnectForm form = new DBConnectForm();
						form.ChosenConnection = (context.Instance as DbTable).Connection;
						if(_service.ShowDialog(form) == DialogResult.OK)
						{
							// A connection picked in the dialog is adopted only if the table had
							// none; an existing connection is kept as is.
							if((context.Instance as DbTable).Connection == null && form.ChosenConnection != null)
							{
								(context.Instance as DbTable).Connection = form.ChosenConnection;
							}
							// Resetting ItemType and SelectedObject to the starting value makes
							// the second list open as it did the first time, rather than on the
							// marker.
							clbDBTableName.ItemType = Consts.ErrorCode26;
							clbDBTableName.SelectedObject = value;
							_service.DropDownControl(clbDBTableName);
							value = clbDBTableName.SelectedObject;
						}
						MainForm.SchemaController.DesignersSuppressed = false;
					}
					else
					{				
						value = clbDBTableName.SelectedObject;
					}
				}
			}

			return value;
		}
	}
}
