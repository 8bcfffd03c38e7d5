using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;


namespace C1.Web.C1Flash.Design
{
	public abstract class BaseEnumEditor : UITypeEditor
	{
		#region Members

		IWindowsFormsEditorService edSvc;
		public abstract void FillListBox(ListBox box, ITypeDescriptorContext context);

		#endregion

		protected BaseEnumEditor() 
		{
		}

		/// <summary>
		/// A drop-down is offered only when there is an edited instance inside a container;
		/// otherwise the base style applies.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if(context != null && context.Instance != null)
				if(context.Container != null)
					return UITypeEditorEditStyle.DropDown;
			return base.GetEditStyle (context);
		}


		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null || context.Container == null || provider == null)
				return value;

			// get the interface for the dropdown
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if(edSvc == null)
				return value;
			// A click on any item closes the drop-down, so one click both selects and commits.
			ListBox box = new ListBox();
			box.Click += new EventHandler(edSvc_Close);
			box.BorderStyle = BorderStyle.None;

			// fill the listbox box, depending on the real editor
			FillListBox(box,context);
			// set the selected item
			int selected = -1;
			if( value != null )
				selected = box.Items.IndexOf(value as string);
			if( selected > -1 )
				box.SelectedIndex = selected;
			// show the dropdown, the function returns after the popdown box is closed
			edSvc.DropDownControl(box);
			// Cleared because the editor instance is reused across edits and the service belongs
			// to this call.
			edSvc = null;

			// in case nothing has been selected, return the value as is
			object o = box.SelectedItem;
			// Closing without a selection keeps the old value.
			if( o == null )
				return value;
			
			return box.Items[box.SelectedIndex];
		}
		private void edSvc_Close(object sender, EventArgs e)
		{
			edSvc.CloseDropDown();
		}
	}
}
