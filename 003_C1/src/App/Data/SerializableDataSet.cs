using System;
using System.Data;
using C1.Data.SchemaObjects;
using C1.Data.InternalImpl;
using System.ComponentModel;

namespace App.Data
{
	/// <summary>
	/// A internal class;
	/// Is enabled to vie for a remoting communication between client side and server side.
	/// </summary>
	[Serializable]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SerializableDataSet
	{
		private System.Data.DataSet _exposedDataSet;
		private System.Data.DataSet _internalDataSet;
		private bool _bof;
		private bool _eof;

		/// <summary>
		/// Initializes a new instance of the SerializableDataSet class.
		/// </summary>
		/// <param name="exposedDataSet"> A exposed dataSet of a dataSetDef instance;
		/// it will be transfered to client side flow.</param>
		/// <param name="internalDataSet">A internal dataSet of a dataSetDef instance.</param>
		public SerializableDataSet(System.Data.DataSet exposedDataSet, System.Data.DataSet internalDataSet)
		{
			_exposedDataSet = exposedDataSet;
			_internalDataSet = internalDataSet;
		}

		/// <summary>
		/// Initializes a new instance of the SerializableDataSet class.
		/// </summary>
		public SerializableDataSet()
		{
		}

		/// <summary>
		/// Gets / sets the exposed dataSet.
		/// </summary>
		public System.Data.DataSet ExposedDataSet
		{
			get{return _exposedDataSet;}
			set{_exposedDataSet = value;}
		}

		/// <summary>
		/// Gets / sets the interal dataSet.
		/// </summary>
		public System.Data.DataSet InternalDataSet
		{
			get{return _internalDataSet;}
			set{_internalDataSet = value;}
		}

		/// <summary>
		/// Gets / sets the bof property.
		/// </summary>
		public bool Bof
		{
			get{return _bof;}
			set{_bof = value;}
		}

		/// <summary>
		/// Gets / sets the eof property.
		/// </summary>
		public bool Eof
		{
			get{return _eof;}
			set{_eof = value;}
		}
	}
}
