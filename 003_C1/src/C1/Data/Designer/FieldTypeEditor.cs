/*
 * Offers a drop-down list of field type names as a property-grid editor. FieldTypeEditorBase
 * builds a list box from the subclass's FieldTypes set, preselects the current name, and blocks in
 * DropDownControl until a click closes the drop-down. FieldTypeEditor supplies the .NET field
 * types.
 */
namespace C1.Data.Designer
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Windows.Forms.Design;
	using App.Data;
	using C1.Data.SchemaObjects;

	public abstract class FieldTypeEditorBase : System.Drawing.Design.UITypeEditor
	{
		/// <summary>
		/// Stored so that the list box's click handler can close the drop-down opened in EditValue.
		/// </summary>
		private IWindowsFormsEditorService m_editorService = null;
		protected abstract FieldTypes Types{get;}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if(context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}

		public void OnListBoxClick(object sender, System.EventArgs e)
		{
			m_editorService.CloseDropDown();
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if(context != null && context.Instance != null && provider != null)
			{
				m_editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if(m_editorService != null)
				{		
					ListBox listBox = new ListBox();
					listBox.Click += new System.EventHandler(OnListBoxClick);
					listBox.BorderStyle = BorderStyle.None;					
					for(int i = 0; i < Types.Count; i++)
						listBox.Items.Add(Types.GetTypeNameAt(i));

					// search by value
					int index = Types.IndexOfTypeName((string)value);
					if (index > -1)
						listBox.SelectedIndex = index;

					m_editorService.DropDownControl(listBox);
					
					object selectedItem = listBox.SelectedItem;
					// If nothing is selected when the drop-down closes, the original value is
					// kept.
					if(selectedItem == null)
						return value;
					
					return Types.GetTypeNameAt(listBox.SelectedIndex);
				}
			}
			return value;
		}
	}

	public class FieldTypeEditor : C1.Data.Designer.FieldTypeEditorBase
	{
		protected override FieldTypes Types
		{
			get { return FieldTypes.DotNetFieldTypes;}
		}
	}
}
