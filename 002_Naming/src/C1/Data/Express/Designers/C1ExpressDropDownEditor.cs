using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace C1.Data.Express.Designers
{
	/// <summary>
	/// Base of the drop-down editors of the express components. A derived editor calls
	/// EditValueCanStart, fills the list (FillListControl, AddItem) and returns UpdateValue, which
	/// shows the list and returns the value OnSelectItem made of the chosen item.
	/// </summary>
	public class C1ExpressDropDownEditor : UITypeEditor
	{
		private IWindowsFormsEditorService _service;
		private DropDownListCtrl _listControl;
		private object _originalValue;

		/// <summary>
		/// The value being edited; the list control passes it by reference to OnSelectItem, and
		/// UpdateValue returns it once the drop-down closes.
		/// </summary>
		internal object _value;

		public C1ExpressDropDownEditor()
		{
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Keeps the host's drop-down service; false when the provider has none, and the editor
		/// then returns the value unchanged.
		/// </summary>
		protected bool EditValueCanStart(ITypeDescriptorContext context, IServiceProvider provider)
		{
			if (provider == null)
				return false;
			_service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			return _service != null;
		}

		/// <summary>
		/// Empties the list; derived editors call it first and then add their items.
		/// </summary>
		protected internal virtual void FillListControl()
		{
			if (_listControl == null)
			{
				_listControl = new DropDownListCtrl();
				_listControl.OwnerEditor = this;
			}
			_listControl.itemList.Items.Clear();
		}

		/// <summary>
		/// Adds an item whose value is its text.
		/// </summary>
		protected void AddItem(string text)
		{
			AddItem(text, text);
		}

		/// <summary>
		/// Adds an item showing text; choosing it passes value to OnSelectItem.
		/// </summary>
		protected void AddItem(object value, string text)
		{
			_listControl.itemList.Items.Add(new ListPair(value, text));
		}

		/// <summary>
		/// Shows the list with the item whose text is the value's text selected.
		/// </summary>
		protected object UpdateValue(object value)
		{
			return UpdateValue(value, value == null ? null : value.ToString());
		}

		/// <summary>
		/// Shows the list with the item showing selectText selected, waits until it closes and
		/// returns the edited value: value itself when nothing was chosen.
		/// </summary>
		protected object UpdateValue(object value, string selectText)
		{
			_originalValue = value;
			_value = value;
			ListBox list = _listControl.itemList;
			for (int i = 0; i < list.Items.Count; i++)
			{
				if (list.Items[i].ToString() == selectText)
				{
					list.SelectedIndex = i;
					break;
				}
			}
			_listControl.EditorService = _service;
			_service.DropDownControl(_listControl);
			return _value;
		}

		/// <summary>
		/// The value the drop-down was opened with.
		/// </summary>
		protected object OriginalValue
		{
			get
			{
				return _originalValue;
			}
		}

		/// <summary>
		/// Called with the value of the chosen item; by default that value becomes the result.
		/// </summary>
		protected internal virtual void OnSelectItem(object selection, ref object value)
		{
			value = selection;
		}
	}
}
