using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;
using C1.Util.Localization;
using C1.Util.Xml.Serialization;
using App.Data;

namespace C1.Data.SchemaObjects
{
	/// <summary>
	/// This class is the type converter for the <see cref="Schema"/> class.
	/// </summary>
	[
	ToolboxItem(false),
	EditorBrowsable(EditorBrowsableState.Advanced),
	Browsable(false)
	]
	public class SchemaConverter : Xml2ObjectConverter
	{
		/// <summary>
		/// Converts an object value to string.
		/// </summary>
		/// <param name="value">The object value to convert to string.</param>
		/// <returns>The string which is converted from the object value.</returns>
		protected internal override string FromObjectToString(object value)
		{
			// Save writes a "VERSION<n>:" header followed by the serialized body, so the returned
			// string starts with that header and Load can read it back.
			Schema s = value as Schema;
			MemoryStream memoryStream = new MemoryStream();
			s.Save(memoryStream);
			// GetBuffer returns the whole internal buffer, which can be longer than the written
			// data. The spare bytes are zero, and the TrimEnd below removes the NUL characters
			// they decode to.
			MemoryStream ms = new MemoryStream(memoryStream.GetBuffer());
			memoryStream.Close();

			// Read value out of the stream.
			StreamReader sr = new StreamReader(ms);
			// Remove null ending chars.
			string str = sr.ReadToEnd().TrimEnd("\0".ToCharArray());
			sr.Close();

			ms.Close();
			return str;
		}

		/// <summary>
		/// Convert the string to an object value.
		/// </summary>
		/// <param name="str">The string to convert to value.</param>
		/// <returns>The object which is converted from the specified string.</returns>
		protected internal override object FromStringToObject(string str)
		{	
			// Write the string value into a stream.
			MemoryStream memoryStream = new MemoryStream();
			// The writer's default encoding is UTF-8 with no byte order mark, so the bytes match
			// what Save produces and Load can parse them.
			StreamWriter sw = new StreamWriter(memoryStream);
			sw.Write(str);
			// Closing the writer flushes it and also closes memoryStream. GetBuffer still works on
			// a closed MemoryStream, so the buffer is copied after this.
			sw.Close();

			// Load Schema hasn't encoding inforamtion so don't us the
			// stream directly, need copy the bytes to a new stream

			MemoryStream ms = new MemoryStream(memoryStream.GetBuffer());
			memoryStream.Close();

			// Load Schema.
			Schema schema = Schema.Load(ms);
			ms.Close();
			return schema;
		}

		/// <summary>
		/// Gets value type of the converter.
		/// </summary>
		protected internal override Type ObjectType
		{
			get
			{
				return typeof(Schema);
			}
		}
	}

	/// <summary>
	/// Represents a schema for a data source component.
	/// </summary>
	[
	Serializable,
	TypeConverter(typeof(SchemaConverter))
	]
	public class Schema : ISerializable
	{
		/// <summary>
		/// Written into every saved header. Load rejects files with a higher number and, in the
		/// designer, warns on files with a lower number. Raise it only together with a matching
		/// change to the load path.
		/// </summary>
		static readonly int CurrentSchemaVer = 117; 
		private DataSetDefCollection _dataSetDefs;
		private TableCollection _Tables;
		private RelationCollection _Relations;
		private ConnectionCollection _Connections;
		private bool _express = false;
		private SchemaChangeListener _serviceProvider;
		private bool _modified = false;

		/// <summary>
		/// Create a new Schema object, which represents one xsd schema.
		/// </summary>
		public Schema()
		{
			_dataSetDefs = new DataSetDefCollection(this);
			_Tables = new TableCollection(this);
			_Relations = new RelationCollection(this);
			_Connections = new ConnectionCollection(this);
			// The manager is created lazily and shared by all schemas. The collections send their
			// insert and remove notifications through it.
			if (SchemaManager.Manager == null)
				SchemaManager.Manager = new C1DataSchemaManager();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Schema"/> class.
		/// </summary>
		/// <param name="si">The serialization info of schema.</param>
		/// <param name="context">The streaming context.</param>
		protected Schema(SerializationInfo si, StreamingContext context)
		{
			_dataSetDefs = new DataSetDefCollection(this);
			_Tables = new TableCollection(this);
			_Relations = new RelationCollection(this);
			_Connections = new ConnectionCollection(this);
			if (SchemaManager.Manager == null)
				SchemaManager.Manager = new C1DataSchemaManager();

			// This rebuilds the schema from the text that GetObjectData stored under "Data", using
			// the same header-plus-body format as Save.
			MemoryStream ms = new MemoryStream();
			string s = (string)si.GetValue("Data", typeof(string));

			StreamWriter sw = new StreamWriter(ms);
			sw.Write(s);
			sw.Flush();
			// Rewind so that Load reads the version header from the first byte.
			ms.Position = 0;
			Schema Schema = Load(ms);
			sw.Close();
			// The loaded objects are moved into this instance, and the temporary schema is left
			// empty. The flags are copied afterwards because MergeInto moves only the collections.
			Schema.MergeInto(this);
			_express = Schema.IsExpress;
			_modified = Schema.IsModified;
		}

		#region ISerialiable
		void ISerializable.GetObjectData(SerializationInfo si, StreamingContext context)
		{
			MemoryStream memoryStream = new MemoryStream();
			Save(memoryStream);
			// This is the same buffer copy and NUL trimming as in
			// SchemaConverter.FromObjectToString, so both serialization paths store identical
			// text.
			MemoryStream ms = new MemoryStream(memoryStream.GetBuffer());
			memoryStream.Close();

			// Read value out of the stream.
			StreamReader sr = new StreamReader(ms);
			// Remove null ending chars.
			string str = sr.ReadToEnd().TrimEnd("\0".ToCharArray());
			sr.Close();

			ms.Close();
			si.AddValue("Data", str, typeof(string));
		}
		#endregion

		#region Save
		/// <summary>
		/// Save the schema to the specified file.
		/// </summary>
		/// <param name="path">The file path to save to.</param>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("Schema.Save", "Saves the schema to a file or stream.")]
		public void Save(string path)
		{
			if (ValueConverter.IsNullOrEmpty(path))
				throw new ArgumentException(DataObjectsResources.SchemaPathMissingMessage);
			
			// FileMode.Create truncates an existing file. FileShare.Read lets other readers open
			// it while it is being written.
			Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
			this.Save(stream);
			stream.Close();
		}

		/// <summary>
		/// Save the schema to the specified stream.
		/// </summary>
		/// <param name="stream">The outputing stream to save schema to.</param>
		[LocalizedDescription("Schema.Save", "Saves the schema to a file or stream.")]
		[LocalizedCategory("Schema")]
		public void Save(Stream stream)
		{
			// Write schema version first
			StreamWriter writer = new StreamWriter(stream);
			// The header has the form "VERSION117:". LoadFromStream reads a fixed-size prefix, so
			// the number can have at most six digits.
			writer.Write("VERSION" + CurrentSchemaVer +":");
			// The writer is flushed but not closed, so the serializer can keep writing to the same
			// stream after the header.
			writer.Flush();

			Serializer Ser = new Serializer();
			Ser.Serialize(stream, this, null);
		}
		#endregion

		#region Load
		/// <summary>
		/// Load the schema from a local file.
		/// </summary>
		/// <param name="path">The path to load schema from.</param>
		[LocalizedDescription("Schema.Load", "Loads the schema from a file or stream.")]
		[LocalizedCategory("Schema")]
		public static Schema Load(string path)
		{
			return LoadFromFile(path, false);
		}

		internal static Schema LoadFromFile(string path, bool IsDesignerNotDataSource)
		{
			if (ValueConverter.IsNullOrEmpty(path))
				throw new ArgumentException(DataObjectsResources.SchemaPathMissingMessage);
			Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read);

			Schema schema = LoadFromStream(stream, IsDesignerNotDataSource);
			stream.Close();
			return schema;
		}

		/// <summary>
		/// Load the schema from a specified stream.
		/// </summary>
		/// <param name="stream">The stream to load schema from.</param>
		[LocalizedDescription("Schema.Load", "Loads the schema from a file or stream.")]
		[LocalizedCategory("Schema")]
		public static Schema Load(Stream stream)
		{
			return LoadFromStream(stream, false);
		}

		internal static Schema LoadFromStream(Stream stream, bool IsDesignerNotDataSource)
		{
			// return when the stream is empty
			if (stream.Length == 0)
				return new Schema();

			StreamReader reader = new StreamReader(stream);
			try
			{
				// The buffer has room for "VERSION", six digits and a colon: 7 + 7 + 1 = 15 chars.
				// Only 14 are read, so the last char stays NUL.
				char[] s = new char[("VERSION".Length + "xxxxxx:".Length + 1)];
				reader.Read(s, 0, s.Length - 1);
				string sFlag = new String(s);

				// check the schema version
				int SchVer = 0;
				int pos = 0;
				string VERSIONTag = "VERSION";
				if (sFlag.StartsWith(VERSIONTag))
				{
					// If there is no colon inside the prefix, pos is -1. The version then stays 0
					// and the stream is treated as a body with no header.
					pos = sFlag.IndexOf(':');
					if (pos > 0)
						SchVer = int.Parse(sFlag.Substring(VERSIONTag.Length, pos - VERSIONTag.Length), CultureInfo.InvariantCulture);
				}

			
				// move the position of the stream
				if (pos > 0)
					stream.Position = pos+1;
				else
					stream.Position = 0;

				// check schema version
				if(SchVer > CurrentSchemaVer)	// when Schema version larger than the current schema version, throw exception
					throw new SchemaException(DataObjectsResources.SchemaVersionUnsupportedMessage, null, null);
				else if(SchVer < CurrentSchemaVer)	// if Schema version less then the current schema version, give hint
				{
					// The warning box appears only for designer loads. Loads through the public
					// Load methods stay silent for older versions.
					if(IsDesignerNotDataSource)
						MessageBox.Show(DataObjectsResources.SchemaVersionOldMessage, DataObjectsResources.C1DataObjectsCaption);
				}
				
				Serializer Ser = new Serializer();
				Schema schema = (Schema)Ser.Deserialize(stream, typeof(Schema));
				if (schema == null)
					schema = new Schema();

				// FinishLoad must run after deserialization so that tables, relations, connections
				// and data sets can resolve their links back to this schema.
				schema.FinishLoad();
				return schema;
			}
			finally
			{
				// Closing the reader also closes the stream passed in. Callers must not use the
				// stream after Load.
				reader.Close();
			}
		}
		#endregion

		internal void FinishLoad()
		{
			// The order is tables, relations, connections, then data sets. Join reordering runs
			// last because it reads relation parents, children and table key fields.
			foreach (Table t in _Tables)
				t.AfterDeserialize(this);
			foreach (Relation r in _Relations)
				r.AfterDeserialize(this);
			foreach (Connection conn in _Connections)
				conn.AfterDeserialize(this);
			foreach (DataSetDef dataSet in _dataSetDefs)
				dataSet.AfterDeserialize(this);
			_RemoveDupJoinOrder();
		}

		internal void OpenConnections()
		{
			foreach (Connection conn in _Connections)
				conn.AcquireThreadState();
				
		}

		internal void CloseConnections()
		{
			foreach (Connection conn in _Connections)
				conn.ReleaseThreadState();
		}

		/// <summary>
		/// Create a valid name within collection.
		/// </summary>
		/// <param name="collection">The collection.</param>
		/// <param name="indexBase">The base string of the indexing.</param>
		/// <param name="defaultRetVal">The default string returned.</param>
		/// <param name="skipThis">The object not needed to collect.</param>
		/// <returns>string</returns>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		static public string GetUniqueName(CollectionBase collection, string indexBase, string defaultRetVal, object skipThis)
		{
			// The search checks defaultRetVal first, then indexBase+1, indexBase+2 and so on. Each
			// candidate is compared case-insensitively against the Name of every item except
			// skipThis. Example: with "T" and "T_1" present, base "T_" and default "T" give "T_2".
			bool found = true;
			int index = 0;		// default is 0
			IEnumerator iter = null;
			while (found)
			{
				found = false;
				iter = collection.GetEnumerator();
				// A fresh enumerator is taken for each candidate because a match leaves the loop
				// early, partway through the collection.
				iter.Reset();
				for (int i = 0; i < collection.Count; i++)
				{
					iter.MoveNext();
					string tmpStr = "";
					if (index == 0)
						tmpStr = defaultRetVal;
					else
						tmpStr = indexBase + index.ToString(CultureInfo.InvariantCulture);
					object o = iter.Current;
					
					if (o != skipThis)
					{
						// Name is read through reflection, so every item in the collection must
						// have a public Name property. Otherwise GetProperty returns null and this
						// line throws.
						object result = o.GetType().GetProperty("Name").GetValue(o, new object[0]);
						if ((result != null) &&
							(string.Compare(result.ToString(), tmpStr, true, CultureInfo.InvariantCulture) == 0))
						{
							found = true;
							index++;
							break;
						}
					} // if
				} // for

				if (!found)
				{
					if (index == 0)
						return defaultRetVal;
					else
						return indexBase + index.ToString(CultureInfo.InvariantCulture);
				}
			}

			// default
			return defaultRetVal;
		}
		
		/// <summary>
		/// Create a valid name within collection.
		/// </summary>
		/// <param name="collection">The collection.</param>
		/// <param name="indexBase">The base string of the indexing.</param>
		/// <param name="defaultRetVal">The default string returned.</param>
		/// <returns>string</returns>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		static public string GetUniqueName(CollectionBase collection, string indexBase, string defaultRetVal)
		{
			return GetUniqueName(collection, indexBase, defaultRetVal, null);
		}

		/// <summary>
		/// For a relation with two or more joins, this reorders the joins to follow the primary-key
		/// field order of the key-side table. The key side is the parent for one-to-many relations,
		/// otherwise the child.
		/// </summary>
		private void _RemoveDupJoinOrder()
		{
			foreach (Relation r in _Relations)
			{
				SimpleRelation sr = r as SimpleRelation;
				if (sr != null && sr.Joins.Count >= 2)
				{
					// Only one-to-many relations use the parent as the key side. Every other
					// cardinality uses the child.
					bool isParentTable = r.Cardinality == RelationCardinalityEnum.OneToMany;
					Table tbl = isParentTable ? r.Parent : r.Child;
					if (tbl != null)
					{
						bool needToChange = true;	// the flag of sr.Joins is the same order to the key field of the parent/child table fields
						bool needToReArrange = true;	// the flag of sr.Joins has same order to the key field's order
						int keyCount = 0;	// the counter of the key fields
						foreach (TableField tf in tbl.Fields)
						{
							if (tf.PrimaryKey)
							{
								bool found = false;
								for (int i = 0; !found && i < sr.Joins.Count; i++)
								{
									JoinCondition jc = sr.Joins[i];
									TableField joinField = isParentTable ? jc.ParentField : jc.ChildField;
									if (joinField != null && tf.Name == joinField.Name)
									{
										found = true;
										if (i != keyCount)
											needToReArrange = false;
									}
								}
								keyCount++;
								// Reordering is abandoned unless every primary-key field matches
								// some join and there are no more keys than joins.
								if (!found || keyCount > sr.Joins.Count)
								{
									needToChange = false;
									break;
								}
							}
						}
						// Reordering happens only when the key count equals the join count
						// exactly, so each join maps to exactly one key field.
						if (keyCount != sr.Joins.Count)
							needToChange = false;
						// The joins are rebuilt only when they are out of key order. An already
						// ordered list is left untouched and no change notifications are raised.
						if (needToChange && !needToReArrange)
						{
							ArrayList jcList = new ArrayList();
							for (int i = 0; i < sr.Joins.Count; i++)
								jcList.Add(sr.Joins[i]);
							sr.Joins.Clear();
							foreach (TableField tf in tbl.Fields)
							{
								if (tf.PrimaryKey)
								{
									for (int i = 0; i < jcList.Count; i++)
									{
										JoinCondition jc = (JoinCondition)jcList[i];
										TableField joinField = isParentTable ? jc.ParentField : jc.ChildField;
										if (joinField != null && tf.Name == joinField.Name)
											sr.Joins.Add(jc);
									}
								}			
							} // foreach
						} // if
					} // if
				} // if
			} // foreach
		}

		/// <summary>
		/// Merges a copy of the specified schema into this schema.
		/// </summary>
		/// <param name="scm1">The schema to merge.</param>
		/// <param name="conn">The connection for the merged tables, or null to merge the connections as well.</param>
		/// <returns>A reloaded copy of the merged schema.</returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public Schema MergeSchema(Schema scm1, Connection conn)
		{
			// make a copy
			MemoryStream memoryStream = new MemoryStream();
			// Save followed by Load produces a deep copy, so the objects added here are never the
			// same instances as those in scm1.
			scm1.Save(memoryStream);
			MemoryStream ms = new MemoryStream(memoryStream.GetBuffer());
			Schema sc = Schema.Load(ms);

			if (conn == null) // do connections
			{
				for (int i = 0; i < sc.Connections.Count; i++)
				{
					Connection c = sc.Connections[i];
					// Each merged item is renamed with a "_<n>" suffix when its name already
					// exists here. Example: "Orders" becomes "Orders_1" if "Orders" is taken.
					c.Name = GetUniqueName(this.Connections, c.Name + "_", c.Name);
					this.Connections.Add(c);
				}
			}

			// do tables
			for (int i = 0; i < sc.Tables.Count; i++)
			{
				Table t = sc.Tables[i];
				t.Name = GetUniqueName(this.Tables, t.Name + "_", t.Name);
				this.Tables.Add(t);
				// When a connection is given, merged database tables are pointed at it, and the
				// source connections are not copied.
				if (conn != null && t is DbTable)
					((DbTable)t).Connection = conn;
			}

			// do relations
			for (int i = 0; i < sc.Relations.Count; i++)
			{
				Relation r = sc.Relations[i];
				r.Name = GetUniqueName(this.Relations, r.Name + "_", r.Name);
				this.Relations.Add(r);
			}

			// do datasets
			for (int i = 0; i < sc.DataSetDefs.Count; i++)
			{
				DataSetDef ds = sc.DataSetDefs[i];
				ds.Name = GetUniqueName(this.DataSetDefs, ds.Name + "_", ds.Name);
				this.DataSetDefs.Add(ds);
			}

			// test it!
			memoryStream = new MemoryStream();
			// This round-trips the merged result through Save and Load and returns that reloaded
			// copy. This schema itself keeps the merged objects as they are.
			this.Save(memoryStream);
			ms = new MemoryStream(memoryStream.GetBuffer());

			return Load(ms);
		}

		/// <summary>
		/// This moves all objects into the target schema, then empties this schema, so each object
		/// belongs to only one schema.
		/// </summary>
		internal void MergeInto(Schema schema)
		{
			for (int i = 0; i < _Connections.Count; i++)
			{
				schema.Connections.Add(_Connections[i]);
			}
			for (int i = 0; i < _Tables.Count; i++)
			{
				schema.Tables.Add(_Tables[i]);
			}
			for (int i = 0; i < _Relations.Count; i++)
			{
				schema.Relations.Add(_Relations[i]);
			}
			for (int i = 0; i < _dataSetDefs.Count; i++)
			{
				schema.DataSetDefs.Add(_dataSetDefs[i]);
			}
			// FinishLoad is rerun on the target so the moved objects resolve their links against
			// their new owner.
			schema.FinishLoad();

			// The source is cleared only after the target owns the objects. Clearing raises remove
			// notifications for this schema.
			_Tables.Clear();
			_Connections.Clear();
			_Relations.Clear();
			_dataSetDefs.Clear();
		}

		/// <summary>
		/// Gets the data set definition collection.
		/// </summary>
		[LocalizedDescription("Schema.DataSetDefs", "Gets the data set definition collection.")]
		[LocalizedCategory("Schema")]
		public DataSetDefCollection DataSetDefs
		{ 
			get
			{
				return _dataSetDefs; 
			}
		}
		/// <summary>
		/// Get the table collection.
		/// </summary>
		[LocalizedDescription("Schema.Tables", "Gets the table collection.")]
		[LocalizedCategory("Schema")]
		public TableCollection Tables
		{
			get
			{
				return _Tables;
			}
		}

		/// <summary>
		/// Gets the relation collection.
		/// </summary>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("Schema.Relations", "Gets the relation collection.")]
		public RelationCollection Relations
		{
			get
			{
				return _Relations;
			}
		}

		/// <summary>
		/// Get the connection collection.
		/// </summary>
		[LocalizedDescription("Schema.Connections", "Gets the connection collection.")]
		[LocalizedCategory("Schema")]
		public ConnectionCollection Connections
		{
			get
			{
				return _Connections;
			}
		}

		/// <summary>
		/// Determine whether is Express of not.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool IsExpress
		{
			get
			{
				return _express;
			}
			set
			{
				_express = value;
			}
		}

		internal SchemaChangeListener Provider
		{
			get
			{
				return _serviceProvider;
			}

			set
			{
				_serviceProvider = value;
			}
		}

		/// <summary>
		/// Represents whether the schema is modified or not.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced), Browsable(false)]
		public bool IsModified
		{
			get
			{
				return _modified;
			}
			set
			{
				_modified = value;
			}
		}
	}
}
