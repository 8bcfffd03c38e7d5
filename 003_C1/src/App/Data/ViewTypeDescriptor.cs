/*
 * Presents a row of an InternalView to data binding, taking its property list from the view. Most
 * other descriptor queries return null or an empty collection. Cancelling an edit clears the
 * view's placeholder flag and raises a full reset.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace App.Data
{
	[TypeConverter(typeof(C1.Data.Design.UniversalNullValueConverter))]
	internal class ViewTypeDescriptor :  ICustomTypeDescriptor, IEditableObject
	{
		/// <summary>
		/// Set once in the constructor and used by the property queries and by cancel.
		/// </summary>
		private InternalView iv;
		internal ViewTypeDescriptor(InternalView intView)
		{
			iv = intView;
		}
		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return new AttributeCollection();
		}
		string ICustomTypeDescriptor.GetClassName()
		{
			return null;
		}
		string ICustomTypeDescriptor.GetComponentName()
		{
			return null;
		}
		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return null;
		}
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return null;
		}
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return null ;
		}
		object ICustomTypeDescriptor.GetEditor(System.Type c)
		{
			return null ;
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return null;
		}
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(System.Attribute[] c)
		{
			return null;
		}
		/// <summary>
		/// No list accessors are passed, so the columns are the view's own item properties.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return ((ITypedList)iv).GetItemProperties(null);
		}
		/// <summary>
		/// The attribute filter is ignored, so this returns the same result as the unfiltered
		/// overload.
		/// </summary>
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] c)
		{
			return ((ITypedList)iv).GetItemProperties(null);
		}
		/// <summary>
		/// Returning this makes property descriptors act on this row object.
		/// </summary>
		Object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor c)
		{
			return this ;
		}

		/// <summary>
		/// Begin and end do nothing; only cancel changes state.
		/// </summary>
		void IEditableObject.BeginEdit()
		{
		}

		void IEditableObject.EndEdit()
		{
		}

		void IEditableObject.CancelEdit()
		{
			iv.isPlaceholder = false;
			// Index -1 with Reset tells bound controls to reload the whole list.
			iv.FireChangeNotification(ListChangedType.Reset, -1);
		}
	}
}
