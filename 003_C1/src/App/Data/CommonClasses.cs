using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace App.Data
{
	/// <summary>
	/// BaseFormAwareMarshalByValueComponent and BaseFormAwareDesigner are duals.
	/// Consolidate the functionality of the two for readability, the "BaseFormAware" prefix being 
	/// a vestige from their former functionality, and for design-time safety and sanity checks.
	/// </summary>
	[DesignerAttribute("C1.Data.Design.BaseFormAwareDesigner, C1.Data.Design"),
	EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class BaseFormAwareMarshalByValueComponent : MarshalByValueComponent
	{
		/// <summary>
		/// Shows the about box.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public virtual void ShowAboutBox()
		{
			C1.Win.ProviderInfo.ShowAboutBox(this);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			this.BindingContextCtrl = null;
			base.Dispose (disposing);
		}

		protected virtual void OnBindingContextChanged (object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The control associated with this designer
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Control BindingContextCtrl
		{
			get 
			{
				return myBindingContextCtrl;
			}
			set 
			{
				// Binding context events are hooked only at run time. The design-mode value is
				// read once so that unhooking and hooking use the same decision.
				bool inDesignMode = this.DesignMode;
				if (!inDesignMode && myBindingContextCtrl != null)
					myBindingContextCtrl.BindingContextChanged -= new EventHandler(this.OnBindingContextChanged);
				myBindingContextCtrl = value;
				if (!inDesignMode && myBindingContextCtrl != null)
					myBindingContextCtrl.BindingContextChanged += new EventHandler (this.OnBindingContextChanged);
			}
		}			
				
		/// <summary>
		/// ShouldSerializeBindingContextCtrl
		/// </summary>
		/// <returns></returns>
		protected bool ShouldSerializeBindingContextCtrl() 
		{
			return (myBindingContextCtrl!=null);
		}

		/// <summary>
		/// Used to expose the BindingContext of the BindingContextCtrl to the SmartDataSet
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public BindingContext BindingContext
		{
			get
			{
				if (forcedBindingContext != null)
					return forcedBindingContext;
				else if (myBindingContextCtrl != null)
					return myBindingContextCtrl.BindingContext;
				else
					return null;
			}
			set
			{
				forcedBindingContext = value;
				// Passes null sender and args, so overrides must not rely on them.
				OnBindingContextChanged (null, null);
			}
		}

		private Control myBindingContextCtrl;
		private BindingContext forcedBindingContext;
	}

	/// <summary>
	/// This represent a collection of key/value pairs for the user to store
	/// custom information.
	/// </summary>
	/// <remarks>
	/// This collection (actually a <see cref="Hashtable"/>) can be usefull to store any
	/// information you could want. It is fully persisted with the <see cref="DataSet"/> (by design,
	/// because it is from <see cref="DataTable.ExtendedProperties"/>).
	/// </remarks>
	[Serializable]
	public class PropertyCollection : System.Data.PropertyCollection, ISerializable
	{
		#region ISerializable methods
		
		/// <summary>
		/// Persists the entries as DataSet extended properties written into an XML schema string,
		/// under the "XmlSchema" key that the deserializing constructor reads back.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			// Create a DataSet, and frivolously serialize the Hashtable into it
			DataSet ds = new DataSet();
			// The invariant locale keeps the schema text the same whatever the machine's culture.
			ds.Locale = CultureInfo.InvariantCulture;
			foreach( DictionaryEntry de in (Hashtable)this )
				ds.ExtendedProperties.Add( de.Key, de.Value );
		
			// Write out this DataSet to the serialization info
			StringBuilder builder = new StringBuilder();
			StringWriter writer = new StringWriter(builder, CultureInfo.InvariantCulture);
			XmlTextWriter xmlWriter = new XmlTextWriter(writer);
			ds.WriteXmlSchema(xmlWriter);
			string schemaSerialization = writer.ToString();
			info.AddValue("XmlSchema", schemaSerialization);
				
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public PropertyCollection() : base()
		{
		}

		protected PropertyCollection(SerializationInfo info, StreamingContext context) : base() 
		{
			// Get the serialized string, and create a StringReader from it
			string schemaSerialization = (string)info.GetValue("XmlSchema", typeof(string) );
			XmlTextReader reader = new XmlTextReader( new StringReader(schemaSerialization) );
			// DTDs are rejected because the schema text comes from the serialized data.
			reader.DtdProcessing = DtdProcessing.Prohibit;
			
			// Place the reader at the schema tag.
			reader.MoveToContent();

			// Read the schema, making the DataSet IDE load a schema surrogate
			DataSet ds = new DataSet();
			ds.Locale = CultureInfo.InvariantCulture;
			ds.ReadXmlSchema(reader);
			
			// Propagate the elements from the DataSet's hashtable to our own
			foreach( DictionaryEntry de in ds.ExtendedProperties )
				this.Add( de.Key, de.Value );

			// Cleanup: close the Xml stream reader
			reader.Close();
		}
		#endregion
	}
}
