using System;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Security.Policy;
using System.Security.Permissions;

namespace App.Data
{
	#region Interfaces

	/// <summary>
	/// Provides an interface to expose the DataSource property of C1DataSource to the designer for Windows Forms controls supporting data binding.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1GetDataSource
	{
		/// <summary>
		/// Gets the data source for Windows Forms data binding purposes.
		/// </summary>
		IC1DataSource GetDataSource();
		/// <summary>
		/// Gets the data view for Windows Forms data binding purposes.
		/// </summary>
		IC1DataView GetDataView();
	}

	/// <summary>
	/// Provides an interface for changing a bound Windows Forms control's behaviour.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1ComplexBoundControl
	{
		/// <summary>
		/// Gets the first visible row.
		/// </summary>
		int GetFirstVisibleRow();

		/// <summary>
		/// Gets the bound control's visible row count.
		/// </summary>
		int GetVisibleRowCount();

		/// <summary>
		/// Sets the bound control's firstVisibleRow and rowCount properties.
		/// </summary>
		/// <param name="firstVisibleRow"></param>
		/// <param name="rowCount"></param>
		void ScrollToRow(int firstVisibleRow, int rowCount);
	}

	/// <summary>
	/// Provides an interface for changing the C1DataSource object's behaviour.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1DataSource
	{
		/// <summary>
		/// Sets the control which is currently bound to the data source.
		/// </summary>
		/// <param name="boundControl"></param>
		/// <param name="name"></param>
		void SetBoundControl(Object boundControl, String name);

		/// <summary>
		/// Gets the virtual segment size.
		/// </summary>
		/// <returns>The segment size.</returns>
		int GetVirtualSegmentSize();

		/// <summary>
		/// Sets the visible row count.
		/// </summary>
		void SetVisibleRowCount(int value, String name);

		/// <summary>
		/// Notifies the changes of the bound control's scroll properties.
		/// </summary>
		void BoundControlScrolled();
	}

	/// <summary>
	/// Provides an interface for changing the C1DataView object's behaviour.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1DataView
	{
		/// <summary>
		/// Sets the row filter.
		/// </summary>
		/// <param name="value"></param>
		void SetRowFilter(String value);
		/// <summary>
		/// Sets the sort.
		/// </summary>
		/// <param name="value"></param>
		void SetSort(String value);
		/// <summary>
		/// Collapses all DataRowView objects.
		/// </summary>
		void Refresh();
	}

	/// <summary>
	/// Provides an interface for the request modification event.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IC1EditableObject
	{
		/// <summary>
		/// Fires the RequestModification event.
		/// </summary>
		void RequestModification();
	}

	#endregion 

	#region LateBindingIC1ComplexBoundControl

	/// <summary>
	/// Calls a bound control that implements an interface named IC1ComplexBoundControl from another
	/// assembly, by reflection on that interface.
	/// </summary>
	internal class LateBindingIC1ComplexBoundControl : IC1ComplexBoundControl
	{
		private object _control;
		private Type _interface;

		private LateBindingIC1ComplexBoundControl(object control, Type controlInterface)
		{
			_control = control;
			_interface = controlInterface;
		}

		/// <summary>
		/// Returns null for a control without such an interface.
		/// </summary>
		internal static IC1ComplexBoundControl NewLateBindingIC1ComplexBoundControl(object control)
		{
			Type controlInterface = control.GetType().GetInterface(typeof(IC1ComplexBoundControl).Name);
			if (controlInterface == null)
				return null;
			return new LateBindingIC1ComplexBoundControl(control, controlInterface);
		}

		public int GetFirstVisibleRow()
		{
			return (int)_interface.GetMethod("GetFirstVisibleRow").Invoke(_control, null);
		}

		public int GetVisibleRowCount()
		{
			return (int)_interface.GetMethod("GetVisibleRowCount").Invoke(_control, null);
		}

		public void ScrollToRow(int firstVisibleRow, int rowCount)
		{
			_interface.GetMethod("ScrollToRow").Invoke(_control, new object[] { firstVisibleRow, rowCount });
		}
	}
	#endregion
}
