using System;
using System.ComponentModel;
namespace C1.Data.Design
{
	/// <summary>
	/// Converter derived from <see cref="System.ComponentModel.TypeConverter"/> that converts <see cref="DataLibraryOptions"/> object to and from a string representation.
	/// </summary>
	/// <remarks>
	/// This class is responsible for XML serialization of DataLibraryOptions object supplied as a property in design mode. This is an internal class and you shouldn’t generally use it.
	/// </remarks>
	[EditorBrowsable (EditorBrowsableState.Never), Browsable (false), ToolboxItem (false)]
	public class DataLibraryOptionsConverter: C1.Data.SchemaObjects.Xml2ObjectConverter 
	{
		#region External method

		/// <summary>
		/// The cast yields null for other types, which then throws; the base ConvertTo passes only
		/// non-null values.
		/// </summary>
		protected internal override string FromObjectToString(object value)
		{
			DataLibraryOptions dlo = value as DataLibraryOptions;
			return dlo.SaveToString(false);
		}

		protected internal override object FromStringToObject(string str)
		{
			// A null or empty string gives an instance with default options.
			DataLibraryOptions dlo = new DataLibraryOptions();
			dlo.LoadFromString(str, false);
			return dlo;
		}

		protected internal override Type ObjectType
		{
			get {return typeof(DataLibraryOptions);}
		}
		#endregion
	}
}
