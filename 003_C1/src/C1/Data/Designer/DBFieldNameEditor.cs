/*
 * Drop-down property editor that picks the database name of a TableField and draws an icon beside
 * non-null values. EditValue opens an EntityItemEditorCtrl for the field's owning table and
 * returns whatever the user picks. If the pick is the TableSP marker, schema designers are
 * suppressed and a DBConnectForm is shown for the table's connection. On OK, the drop-down opens
 * again starting from the original value. If that dialog is not confirmed, the original value is
 * returned.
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
    /// Drop-down property editor for choosing a table field's database name.
    /// </summary>
    public class DBFieldNameEditor : UITypeEditor
    {
        private IWindowsFormsEditorService service = null;

        public DBFieldNameEditor()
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
                if (context.PropertyDescriptor.GetValue( context.Instance ) == null)
                    return false;
                return true;
            }
            return base.GetPaintValueSupported(context);
        }

        public override void PaintValue( PaintValueEventArgs e )
        {
            // Draws without a null check; GetPaintValueSupported already returns false when the
            // property value is null.
            e.Graphics.DrawImage(MainForm.Current.MainImages.Images[Consts.ErrorCode27], e.Bounds);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if ( context != null && context.Instance != null && provider != null)
            {
                service = (IWindowsFormsEditorService) provider.GetService( typeof( IWindowsFormsEditorService ) );
                    
                if (service != null)
                {
                    EntityItemEditorCtrl editor = new EntityItemEditorCtrl();

                    // Only TableField instances are accepted; the drop-down lists items of the
                    // field's table.
                    if (context.Instance is TableField)
                        editor.SelectedEntity = ((TableField)context.Instance).Table;
                    else
                        throw new Exception("Error initializing property editor");

                    editor.ItemType = Consts.ErrorCode27;
                    editor.Service = service;
                    editor.SelectedObject = value;

                    service.DropDownControl(editor);
                    // The TableSP marker means the user asked to connect first: a connect dialog opens
                    // for the table's connection and, on OK, the drop-down is shown again.
                    if (editor.SelectedObject.Equals(DesignMarkerEnum.TableSP))
                    {
                        // Designers stay suppressed only while the connect dialog is open and are
                        // switched back on whatever its result.
                        MainForm.SchemaController.DesignersSuppressed = true; 
                        DBConnectForm dbCF = new DBConnectForm();
                        dbCF.ChosenConnection = (editor.SelectedEntity as DbTable).Connection;
                        if (service.ShowDialog(dbCF) == DialogResult.OK)
                        {
                            editor.ItemType = Consts.ErrorCode27;
                            // Resetting the selection to the original value makes the second
                            // drop-down start from it rather than from the marker.
                            editor.SelectedObject = value;
                            service.DropDownControl(editor);
                            value = editor.SelectedObject;
                        }
                        MainForm.SchemaController.DesignersSuppressed = false;
                    }
                    else
                        value = editor.SelectedObject;
                }
            }

            return value;
        }
    }
}
