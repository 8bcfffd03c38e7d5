/*
 * Property-grid editor that offers a drop-down picker for a DbTable's connection and draws an icon
 * beside non-null values. EditValue gets IWindowsFormsEditorService from the provider and fills an
 * EntityItemEditorCtrl with the table's schema, item type and current value. It then blocks in
 * DropDownControl and returns the control's SelectedObject. Without a context instance, a provider
 * or the service, the value comes back unchanged, and an instance that is not a DbTable raises an
 * exception.
 */
using System;
using System.Drawing;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel.Design;

using App.Data;
using C1.Data.SchemaObjects;
using C1.Data.Designer.Design;
using C1.Data.Designer.Gui;

namespace C1.Data.Designer
{
    /// <summary>
    /// Drop-down property editor for choosing a table's connection.
    /// </summary>
    public class ConnectionEditor : UITypeEditor
    {
        /// <summary>
        /// Holds the service from the latest EditValue call; the drop-down control receives it as
        /// well.
        /// </summary>
        private IWindowsFormsEditorService service = null;

        public ConnectionEditor()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if ( context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle( context );
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context) 
        {
            if (context != null && context.Instance != null)
            {
                // The icon is offered only when the property currently has a value, matching
                // PaintValue's null check.
                if (context.PropertyDescriptor.GetValue( context.Instance ) == null)
                    return false;
                return true;
            }
            return base.GetPaintValueSupported(context);
        }

        public override void PaintValue( PaintValueEventArgs e )
        {
            if (e.Value != null)
            {
                e.Graphics.DrawImage(MainForm.Current.MainImages.Images[Consts.ErrorCode21], e.Bounds);
            }
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if ( context != null && context.Instance != null && provider != null)
            {
                service = (IWindowsFormsEditorService) provider.GetService( typeof( IWindowsFormsEditorService ) );

                if (service != null)
                {
                    EntityItemEditorCtrl editor = new EntityItemEditorCtrl();

                    if (context.Instance is DbTable)
                        editor.SchemaInfo = ((DbTable)context.Instance).Schema;
                    else
                        throw new Exception("SchemaInfo not specified for the Connection Property Editor");

                    editor.ItemType = Consts.ErrorCode21;
                    editor.Service = service;
                    editor.SelectedObject = value;
                    
                    // Blocks until the drop-down closes; the control's SelectedObject then holds
                    // the choice.
                    service.DropDownControl(editor);
                    
                    value = editor.SelectedObject;
                }
            }

            return value;
        }
    }
}
