/*
 * Holds filter definitions that pair a schema table view with condition text, a custom flag and an
 * optional fill sort, plus a typed collection of them and an XML wrapper for that collection. A
 * FilterCondition holds either a resolved TableView or only the view's name. It holds only the
 * name when it is built without a data set or read back from serialized data, and ResolveTableView
 * later looks that name up in a diagram. FilterConditions.GetFillSort picks a view's sort from the
 * conditions, and SerializableFilterConditions turns a collection into an XML string and back.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using C1.Data.SchemaObjects;
using C1.Util.Xml.Serialization;
namespace App.Data
{
	#region FilterCondition
	/// <summary>
	/// Custom serialization stores only the view name, condition text, custom flag and fill sort,
	/// never the TableView reference, so a deserialized instance has a null TableView until
	/// ResolveTableView finds its name.
	/// </summary>
	[Serializable()]
	public class FilterCondition : ISerializable
	{
		string				_tableViewName = "";
		string				_conditionText = "";
		C1.Data.SchemaObjects.TableView	_tableView;
		bool				_isCustom = false;
		string				_fillSort = "";

		internal bool		isSorted = false;
		internal bool		isFiltered = false;

		public FilterCondition(C1.Data.SchemaObjects.TableView tableView, string conditionText)
		{
			_tableView = tableView;
			_conditionText = conditionText;
			if (_tableView == null)
				throw new ArgumentNullException("tableView");
		}

		/// <summary>
		/// A null view is accepted only when isCustom is true; otherwise ArgumentNullException is
		/// thrown after the fields are set.
		/// </summary>
		public FilterCondition(C1.Data.SchemaObjects.TableView tableView, string conditionText, bool isCustom)
		{
			_tableView = tableView;
			_conditionText = conditionText;
			_isCustom = isCustom;
			if (!_isCustom && _tableView == null)
				throw new ArgumentNullException("tableView");
		}

		/// <summary>
		/// With a data set, the view is looked up by name in the data set's DataSetDef. An unknown
		/// name throws ArgumentOutOfRangeException, and a missing Schema or DataSetDef throws
		/// ArgumentException. Without a data set, only the name is kept for ResolveTableView.
		/// </summary>
		public FilterCondition(C1DataSet dataSet, string tableViewName, string conditionText, bool isCustom)
		{
			if (dataSet != null)
			{
				if (dataSet.Schema == null)
					throw new ArgumentException(DataObjectsResources.ObjectClosedOperationMessage);

				C1.Data.SchemaObjects.DataSetDef dataSetDef = dataSet.Schema.DataSetDefs[dataSet.DataSetDef];
				if (dataSetDef == null)
					throw new ArgumentException(DataObjectsResources.ObjectClosedOperationMessage);

				_tableView = dataSetDef.TableViews[tableViewName];
				if (_tableView == null)
					throw new ArgumentOutOfRangeException("tableViewName");
			}
			else
				_tableViewName = tableViewName;

			_conditionText = conditionText;
			_isCustom = isCustom;
		}
		public FilterCondition(C1DataSet dataSet, string tableViewName, string conditionText) : this(dataSet, tableViewName, conditionText, false)
		{}

		public FilterCondition()
		{}

	
		protected FilterCondition(SerializationInfo info, StreamingContext context)
		{
			ReadFields(info, context);
		}


		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			WriteFields(info, context);
		}
	
		/// <summary>
		/// Values go through the public properties, so the name written is the resolved view's Name
		/// when there is one.
		/// </summary>
		internal void WriteFields(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("TableViewName", this.TableViewName);
			info.AddValue("ConditionText", this.ConditionText);
			info.AddValue("IsCustom", this.IsCustom);
			info.AddValue("FillSort", this.FillSort);
		}

		/// <summary>
		/// Entries are matched by name, so order does not matter, unknown names are skipped, and a
		/// missing entry leaves its field at the default. The setters turn a null name or sort into
		/// "" and trim the sort.
		/// </summary>
		internal void ReadFields(SerializationInfo info, StreamingContext context)
		{
			SerializationInfoEnumerator	en = info.GetEnumerator();
			while (en.MoveNext())
			{
				SerializationEntry entry = en.Current;
				switch (entry.Name)
				{
					case "TableViewName" :
						this.TableViewName = (String)entry.Value;
						break;
					case "ConditionText" :
						this.ConditionText = (String)entry.Value;
						break;
					case "IsCustom" :
						this.IsCustom = (bool)entry.Value;
						break;
					case "FillSort" :
						this.FillSort = (String)entry.Value;
						break;
				}
			}
		}

		/// <summary>
		/// An already resolved view is left alone, and the view stays null when the name is not
		/// among the diagram's table views.
		/// </summary>
		internal void ResolveTableView(C1.Data.SchemaObjects.Diagram diagram)
		{
			if (_tableView == null && diagram.TableViews.IndexOf(_tableViewName) != -1)
				_tableView = diagram.TableViews[_tableViewName];
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public C1.Data.SchemaObjects.TableView TableView
		{
			get {return _tableView;}
		}


		[XmlAttribute()]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]		
		public string TableViewName
		{
			get
			{
				if (_tableView == null)
					return _tableViewName;
				return _tableView.Name;
			}
			set
			{
				_tableViewName = value != null ? value : "";
			}
		}

		[XmlAttribute()]
		public string ConditionText
		{
			get {return _conditionText;}
			set {_conditionText = value;}
		}

		[XmlAttribute()]
		public bool IsCustom
		{
			get {return _isCustom;}
			set {_isCustom = value;}
		}

		[XmlAttribute()]
		public string FillSort
		{
			get {return _fillSort;}
			// Null becomes "" and whitespace is trimmed, so "  Id  " is stored as "Id" and a blank
			// value counts as no sort in GetFillSort.
			set
			{
				if (value == null)
					value = "";
				_fillSort = value.Trim();
			}
		}
	}

	[Serializable()]
	public class FilterConditions : System.Collections.CollectionBase, IMemberTypeEncoder
	{
		static MemberTypeEncoderHelper _memberTypeEncoderHelper;
		static FilterConditions()
		{
			// Both rows pair FilterCondition with a type name for the helper that TypeToString and
			// StringToType delegate to.
			object[,] memberTypeset = new object[2,2] {
				{typeof(FilterCondition), "sql"},
				{typeof(FilterCondition), "C1.Data.FilterCondition"}
			};
			_memberTypeEncoderHelper = new MemberTypeEncoderHelper(memberTypeset);
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]		
		public string TypeToString(object o)
		{
			return _memberTypeEncoderHelper.TypeToString(o);
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]		
		public System.Type StringToType(string str)
		{
			return _memberTypeEncoderHelper.StringToType(str);
		}

		[EditorBrowsableAttribute(EditorBrowsableState.Never)]		
		public FilterConditions()
		{
		}
		public FilterCondition this[int index] 
		{
			get
			{
				return (FilterCondition) List[index];
			}
		}

		public void Add(FilterCondition obj)
		{
			List.Add(obj);
		}

		public void Insert(int index, FilterCondition obj)
		{
			List.Insert(index, obj);
		}

		public void CopyTo(FilterCondition[] array, int index)
		{
			((System.Collections.ICollection) this.List).CopyTo(array, index);
		}

		public int IndexOf(FilterCondition obj)
		{
			return List.IndexOf(obj);
		}

		public bool Contains(FilterCondition obj)
		{
			return IndexOf(obj) >= 0;
		}

		public void Remove(FilterCondition obj)
		{
			List.Remove(obj);
		}

		/// <summary>
		/// A null view gives "". Otherwise the first condition whose resolved view has the same
		/// Name and a non-empty FillSort wins, and unresolved conditions are skipped. Example:
		/// conditions for view A with sorts "" and then "Id" give "Id". If nothing matches, or the
		/// collection is null, the view's own FillSort is used.
		/// </summary>
		internal static string GetFillSort(FilterConditions filterConditions, C1.Data.SchemaObjects.TableView tableView)
		{
			if (tableView == null)
				return "";

			string						fillSort = "";
			for (int i = 0; filterConditions != null && i < filterConditions.Count; ++i)
			{
				FilterCondition filterCondition = filterConditions[i];
				if (filterCondition.TableView != null
					&& filterCondition.TableView.Name == tableView.Name
					&& filterCondition.FillSort.Length > 0)
				{
					fillSort = filterCondition.FillSort;
					break;
				}
			}

			if (fillSort.Length == 0)
				fillSort = tableView.FillSort;

			return fillSort;
		}
	}

	[EditorBrowsableAttribute(EditorBrowsableState.Never)]		
	public class SerializableFilterConditions
	{
		FilterConditions	_filterConditions;

		public SerializableFilterConditions(FilterConditions filters)
		{
			_filterConditions = filters;
		}

		public SerializableFilterConditions()
		{
			_filterConditions = new FilterConditions();
		}


		/// <summary>
		/// GetBuffer returns the whole underlying array, which can be longer than the written data,
		/// so NUL characters from the unused tail are trimmed off the text.
		/// </summary>
		internal string ToXml()
		{
			MemoryStream				memStr1 = new MemoryStream();

			Serializer					ser = new Serializer();
			ser.Serialize(memStr1, this, null);

			MemoryStream				memStr2 = new MemoryStream(memStr1.GetBuffer());
			memStr1.Close();

			StreamReader				sr = new StreamReader(memStr2);
			string						str = sr.ReadToEnd().TrimEnd("\x00".ToCharArray());

			sr.Close();
			memStr2.Close();

			return str;
		}

		/// <summary>
		/// Closing the writer flushes the text into the stream before its buffer is wrapped for
		/// reading, and that buffer may carry zero bytes past the text.
		/// </summary>
		internal static FilterConditions FromXml(string filterConditionsInString, C1.Data.SchemaObjects.Diagram diagram)
		{
			MemoryStream				memStr1 = new MemoryStream();
			StreamWriter				sw = new StreamWriter(memStr1);
			sw.Write(filterConditionsInString);
			sw.Close();

			MemoryStream				memStr2 = new MemoryStream(memStr1.GetBuffer());
			memStr1.Close();

			Serializer					ser = new Serializer();
			SerializableFilterConditions sfcs = (SerializableFilterConditions) ser.Deserialize(memStr2, typeof(SerializableFilterConditions));
			memStr2.Close();

			// A null result from Deserialize becomes an empty collection, so callers can always
			// iterate what comes back.
			if (sfcs == null)
				return new FilterConditions();
	
			// Deserialized conditions carry only view names. Each one is resolved against the
			// diagram, and a name that is not found leaves TableView null.
			foreach (FilterCondition filterCondition in sfcs.FilterConditions)
				filterCondition.ResolveTableView(diagram);

			return sfcs.FilterConditions;
		}

		public FilterConditions		FilterConditions
		{
			get
			{
				return _filterConditions;
			}
		}
	}


	#endregion
	
}
