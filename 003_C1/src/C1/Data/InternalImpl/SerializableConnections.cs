using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using C1.Data.SchemaObjects;
using C1.Util.Xml.Serialization;

namespace C1.Data.InternalImpl
{
	/// <summary>
	/// Represents serializable connection information.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SerializableConnections
	{
		private C1.Data.SchemaObjects.ConnectionCollection	m_connectionArr;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="connections">ConnectionCollection with all connection objects.</param>
		public SerializableConnections(ConnectionCollection connections)
		{
			m_connectionArr = connections;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public SerializableConnections()
		{
			// Used when deserializing. The collection is created with a null owner.
			m_connectionArr = new ConnectionCollection(null);
		}

		/// <summary>
		/// Serializes this object to string.
		/// </summary>
		/// <returns>String containing the XML serialized text of this object.</returns>
		internal string ToXmlString()
		{
			// An instance built with a null collection serializes to an empty string.
			if (m_connectionArr == null)
				return "";

			MemoryStream stream = new MemoryStream();
			Serializer serializer = new Serializer();
			serializer.Serialize(stream, this, null);
			// GetBuffer returns the whole internal buffer, which can be longer than the written
			// XML. The unused tail is zero bytes, so the trailing '\0' characters are trimmed
			// below.
			MemoryStream readStream = new MemoryStream(stream.GetBuffer());
			stream.Close();
			StreamReader reader = new StreamReader(readStream);
			string result = reader.ReadToEnd().TrimEnd('\0');
			reader.Close();
			readStream.Close();
			return result;
		}

		/// <summary>
		/// Deserializes a SerializableConnections object from a string.
		/// </summary>
		/// <param name="str">If this string is empty than null is returned.</param>
		/// <param name="schema">Schema the connections belong to.</param>
		/// <returns>Null if the source string is empty else the collection of connections.</returns>
		internal static C1.Data.SchemaObjects.ConnectionCollection FromXmlString(string str, Schema schema)
		{
			if (str == null || str.Length == 0)
				return null;

			MemoryStream stream = new MemoryStream();
			StreamWriter writer = new StreamWriter(stream);
			writer.Write(str);
			// Closing the writer flushes the text into the stream. GetBuffer still works on a
			// closed MemoryStream.
			writer.Close();
			MemoryStream readStream = new MemoryStream(stream.GetBuffer());
			stream.Close();
			Serializer serializer = new Serializer();
			SerializableConnections connections = (SerializableConnections)serializer.Deserialize(readStream, typeof(SerializableConnections));
			readStream.Close();
			// Returns the deserialized collection as it stands. Linking it to the schema parameter
			// happens elsewhere, if at all.
			if (connections == null)
				return null;
			return connections.ConnectionCollection;
		}
		/// <summary>
		/// Gets the collection containing all the connection objects.
		/// </summary>
		public C1.Data.SchemaObjects.ConnectionCollection ConnectionCollection
		{
			get { return m_connectionArr; }
		}
	}
}
