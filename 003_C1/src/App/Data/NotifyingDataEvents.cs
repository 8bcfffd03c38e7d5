using System;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace App.Data
{
	#region Design time

	/// <summary>
	/// Delegate used by the event handler of the C1.Data.DataObjects.C1DataSet.Fill event.
	/// </summary>
	public delegate void FillEventHandler(object sender, FillEventArgs e);
	
	/// <summary>
	/// Represents an event argument passed to the event hander of the C1.Data.DataObjects.C1DataSet.Fill event.
	/// </summary>
	public class FillEventArgs : System.EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the C1.Data.DataObjects.FillEventArgs class with the provided values.
		/// </summary>
		/// <param name="eventStatus"></param>
		public FillEventArgs(DataSetEventStatusEnum eventStatus)
		{
			// There is no parameterless constructor, so the raiser must always choose the starting
			// status.
			m_eventStatus = eventStatus;
		}
		/// <summary>
		/// Gets/sets the state of the Fill event; C1.Data.DataOjects.DataSetEventStatusEnum.Continue (default) triggers the default behaviour of the C1.Data.DataObjects.C1DataSet.Fill method.
		/// </summary>
		public DataSetEventStatusEnum EventStatus
		{
			get {return m_eventStatus;}
			set {m_eventStatus = value;}
		}
		/// <summary>
		/// Changing this field from Continue stops the default Fill behaviour.
		/// </summary>
		private DataSetEventStatusEnum m_eventStatus;
	}

	/// <summary>
	/// Delegate used by the event handler of the C1.Data.DataObjects.C1DataSet.GenerateSql event.
	/// </summary>
	public delegate void GenerateSqlEventHandler(object sender, GenerateSqlEventArgs e);
	
	/// <summary>
	/// Represents an event argument passed to the event hander of the C1.Data.DataObjects.C1DataSet.GenerateSql event.
	/// </summary>
	public class GenerateSqlEventArgs : System.EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the C1.Data.DataObjects.GenerateSqlEventArgs class with the provided values.
		/// </summary>
		/// <param name="eventStatus"></param>
		public GenerateSqlEventArgs(DataSetEventStatusEnum eventStatus)
		{
			// The raiser sets the starting status; a handler may replace it.
			m_eventStatus = eventStatus;
		}
		/// <summary>
		/// Gets/sets the state of the GenerateSql event; C1.Data.DataOjects.DataSetEventStatusEnum.Continue (default) triggers the default behaviour of the C1.Data.DataObjects.C1DataSet.GenerateSql method.
		/// </summary>
		public DataSetEventStatusEnum EventStatus
		{
			get {return m_eventStatus;}
			set {m_eventStatus = value;}
		}
		/// <summary>
		/// Any value other than Continue suppresses the default SQL generation.
		/// </summary>
		private DataSetEventStatusEnum m_eventStatus;
	}

	/// <summary>
	/// Delegate used by the event handler of the C1.Data.DataObjects.C1DataSet.FieldChanged event.
	/// </summary>
	public delegate void FieldChangeEventHandler(object sender, FieldChangeEventArgs e);
	
	/// <summary>
	/// Represents an event argument passed to the event hander of the C1.Data.DataObjects.C1DataSet.FieldChanged event.
	/// </summary>
	public class FieldChangeEventArgs : System.EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the C1.Data.DataObjects.FieldChangeEventArgs class with the provided values.
		/// </summary>
		public FieldChangeEventArgs(DataSetEventStatusEnum eventStatus)
		{
			// The starting status comes from the raiser.
			m_eventStatus = eventStatus;
		}
		/// <summary>
		/// Gets/sets the state of the FieldChanged event; C1.Data.DataOjects.DataSetEventStatusEnum.Continue (default) triggers the default behaviour of the C1.Data.DataObjects.C1DataSet.FieldChanged method.
		/// </summary>
		public DataSetEventStatusEnum EventStatus
		{
			get {return m_eventStatus;}
			set {m_eventStatus = value;}
		}
		/// <summary>
		/// Any value other than Continue suppresses the default FieldChanged handling.
		/// </summary>
		private DataSetEventStatusEnum m_eventStatus;
	}

	/// <summary>
	/// Delegate used by the event handler of the C1.Data.DataObjects.C1DataSet.PositionChanged event.
	/// </summary>
	public delegate void PositionChangeEventHandler(object sender, PositionChangeEventArgs e);
	
	/// <summary>
	/// Represents an event argument passed to the event hander of the C1.Data.DataObjects.C1DataSet.PositionChanged event.
	/// </summary>
	public class PositionChangeEventArgs : System.EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the C1.Data.DataObjects.PositionChangeEventArgs class with the provided values.
		/// </summary>
		public PositionChangeEventArgs(DataSetEventStatusEnum eventStatus)
		{
			// The starting status comes from the raiser.
			m_eventStatus = eventStatus;
		}

		/// <summary>
		/// Gets/sets the state of the PositionChanged event; C1.Data.DataOjects.DataSetEventStatusEnum.Continue (default) triggers the default behaviour of the C1.Data.DataObjects.C1DataSet.PositionChanged method.
		/// </summary>
		public DataSetEventStatusEnum EventStatus
		{
			get {return m_eventStatus;}
			set {m_eventStatus = value;}
		}
		/// <summary>
		/// Any value other than Continue suppresses the default PositionChanged handling.
		/// </summary>
		private DataSetEventStatusEnum m_eventStatus;
	}

	/// <summary>
	/// Delegate used by the event handler of the C1.Data.DataObjects.C1DataSet.RowChanging and the C1.Data.DataObjects.C1DataSet.RowChanged event.
	/// </summary>
	public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

	/// <summary>
	/// Delegate used by the event handler of the C1.Data.DataObjects.C1DataSet.Error event.
	/// </summary>
	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

	/// <summary>
	/// Delegate used by the event handler of the Fetch event.
	/// </summary>
	public delegate void FetchEventHandler(object sender, FetchEventArgs e);

	/// <summary>
	/// Delegate used by the event handler of the GetList event.
	/// </summary>
	public delegate void GetListEventHandler(object sender, GetListEventArgs e);
	#endregion
}
