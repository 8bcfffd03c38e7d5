using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace C1.Util.Xml.Serialization
{
	/// <summary>
	/// Serializable MemberTypeEncoder. Extender others to redefine types.
	/// </summary>
	public class MemberTypeEncoderHelper: IMemberTypeEncoder
	{
		/// <summary>
		/// Each row pairs a Type in column 0 with its encoded name string in column 1, and both
		/// lookups below scan all rows in this layout.
		/// </summary>
		private object[,] namedTypes;
		public MemberTypeEncoderHelper(object[,] namedTypes)
		{
			this.namedTypes = namedTypes;
			for(int c = this.namedTypes.GetLowerBound(0); c<this.namedTypes.GetUpperBound(0); c++)
			{
			}
		}

		/// <summary>
		/// Returns the name of the first row whose Type is exactly the runtime type of o, so
		/// subclasses do not match their base type's row. Returns null when no row matches, and the
		/// caller then falls back to TypeSerialization.
		/// </summary>
		public string TypeToString(object o)
		{
			for(int c = namedTypes.GetLowerBound(0); c<=namedTypes.GetUpperBound(0); c++)
			{
				if((Type)namedTypes[c,0] == o.GetType())
					return (string)namedTypes[c,1];
			}
			return null;
		}

		/// <summary>
		/// Reverse lookup using an ordinal string comparison. The first matching row wins, so
		/// duplicate names resolve to the earlier type. Returns null when no row matches.
		/// </summary>
		public Type StringToType(string str)
		{
			for(int c = namedTypes.GetLowerBound(0); c<=namedTypes.GetUpperBound(0); c++)
			{
				if((string)namedTypes[c,1] == str)
					return (Type)namedTypes[c,0];
			}
			return null;
		}
	} // end with class

	/// <summary>
	/// Serializes the class member with specified type name encoding.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple=false)]
	public sealed class TypeSerializationAttribute: System.Attribute
	{
		private TypeSerialization typeSerialization;
		/// <summary>
		/// Applied once per field or property; decides how the member's type name is written to and
		/// read back from the "type" attribute.
		/// </summary>
		public TypeSerializationAttribute(TypeSerialization ts)
		{
			typeSerialization = ts;
		}

		public TypeSerialization TypeSerialization
		{
			get { return typeSerialization; }
		}
		public override string ToString()
		{
			return typeSerialization.ToString();
		}
	} // end of class

	/// <summary>
	/// Serializes the class member with specified collection element type name encoding.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple=false)]
	public sealed class CollectionElementTypeAttribute: System.Attribute
	{
		private System.Type elementType = null;
		/// <summary>
		/// Gives the item type for a list member. Deserialize uses it instead of probing the list's
		/// enumerator.
		/// </summary>
		public CollectionElementTypeAttribute(Type type)
		{
			elementType = type;
		}

		public Type CollectionElementType
		{
			get { return elementType; }
		}
	} /* end of class */

	/// <summary>
	/// A C# serializer based on System.Xml.XMLTextWriter.
	/// Serializs all properies that have getter and setter, and contain a
	/// public/default/browsable/visible attribute.
	/// Save string, bool, integer, single, double, datetime, rectangle, color, font, enum,
	/// list collections types and arrays.
	/// Supports IMemberTypeEncoder to save custom type names.
	/// Supports setting XMLAttribute attribute to save/load class member as attribute.
	/// </summary>
	public class Serializer
	{
		private IOnLongOpInProgressProvider onLongOpInProgressProvider = null;
		private Formatting formatting = Formatting.None;
		private int		   indentation = 4;
		private bool	   nonPublic = false;
		public IOnLongOpInProgressProvider OnLongOpInProgressProvider
		{
			get { return onLongOpInProgressProvider; }
			set { onLongOpInProgressProvider = value; }
		} // end of OnLongOpInProgressProvider

		public Formatting Formatting
		{
			get { return formatting; }
			set { formatting = value; }
		}

		public int Indentation
		{
			get { return indentation; }
			set { indentation = value; }
		}

		public bool NonPublic
		{
			get { return nonPublic; }
			set { nonPublic = value; }
		}

		public void Serialize(Stream stream, object o, XmlSerializerNamespaces namespaces, out XmlTextWriter writer)
		{
			Serialize(stream, o, null, namespaces, out writer);
		}

		public void Serialize(Stream stream, object o, XmlSerializerNamespaces namespaces)
		{
			Serialize(stream, o, null, namespaces);
		}

		public void Serialize(XmlTextWriter writer, object o, XmlSerializerNamespaces namespaces)
		{
			Serialize(writer, o, null, namespaces);
		}

		/// <summary>
		/// Serializes an object (mi as MemberInfo) to an open stream
		/// </summary>
		public void Serialize(Stream stream, object o, MemberInfo mi, XmlSerializerNamespaces namespaces, out XmlTextWriter writer)
		{
			writer = new XmlTextWriter(stream, null);
			writer.Formatting = Formatting;
			writer.Indentation = Indentation;

			// An empty collection produces no output at all, not even an XML declaration. The
			// string overload then returns "".
			if(o is ICollection && ((ICollection)o).Count < 1)
				return;

			writer.WriteStartDocument();
			Serialize(writer, o, mi, namespaces);
			writer.WriteEndDocument();

			writer.Flush();
		} // end of Serialize

		/// <summary>
		/// Serializes an object (mi as MemberInfo) to an open stream
		/// </summary>
		public void Serialize(Stream stream, object o, MemberInfo mi, XmlSerializerNamespaces namespaces)
		{
			XmlTextWriter writer;

			Serialize(stream, o, mi, namespaces, out writer);
			writer.Close();
		} // end of Serialize

		/// <summary>
		/// Serializes an object to an open stream (mi as MemberInfo)
		/// </summary>
		public void Serialize(XmlTextWriter writer, object o, MemberInfo mi, XmlSerializerNamespaces namespaces)
		{
			if(o == null)
				return;

			if(mi != null)
			{
				// With a member, the element is named after the runtime type, and the member's own
				// attributes decide visibility, default-value skipping and type naming.
				Serialize(writer, o, o.GetType().Name, mi.GetCustomAttributes(true), null, namespaces);
				return; 
			}
			else
			{
				// Without a member, the root element always uses the runtime type name, and every
				// settable XmlAttribute-marked member is written.
				writer.WriteStartElement(o.GetType().Name);
				WriteNameSpaces(writer, namespaces);
				WriteObject(writer, o);
				writer.WriteEndElement();
			}
		}	

		/// <summary>
		/// Serializes an object
		/// </summary>
		public string Serialize(object o, MemberInfo mi, XmlSerializerNamespaces namespaces)
		{
			string s = "";
			XmlTextWriter writer;

			MemoryStream stream = new MemoryStream();

			Serialize(stream, o, mi, namespaces, out writer);
			if(stream.Length > 0)
			{
				stream.Position = 0;
				StreamReader reader = new StreamReader(stream);
				s = reader.ReadToEnd();
				reader.Close();
			}

			writer.Close();
			stream.Close();
			return s;
		}

		/// <summary>
		/// Writes all namespaces
		/// </summary>
		private void WriteNameSpaces(XmlTextWriter writer, XmlSerializerNamespaces namespaces)
		{
			if(namespaces != null)
			{
				XmlQualifiedName[] ns = namespaces.ToArray();
				for( int c = 0; c<ns.Length; c++)
					if(ns[c].Name.Length == 0)
						writer.WriteAttributeString("xmlns", ns[c].Namespace);
					else
						writer.WriteAttributeString("xmlns", 
							ns[c].Name,
							null,
							ns[c].Namespace);
			}
		}

		/// <summary>
		/// Returns "yes" if the class member does not contain the 
		/// DesignerSerializationVisibility.Hidden set
		/// in its attributes.
		/// </summary>
		private bool CheckDesignerSerializationVisibility(object[] attributes)
		{
			// Only the first DesignerSerializationVisibilityAttribute counts; a member without one
			// is treated as visible.
			bool _ret = true;
			foreach(object o in attributes)
			{
				if(o.GetType().Equals(typeof(DesignerSerializationVisibilityAttribute)))
				{
					_ret = !(((DesignerSerializationVisibilityAttribute)o).Visibility == 
						DesignerSerializationVisibility.Hidden);
					break;
				}
			}
			return _ret;
		}

		/// <summary>
		/// Saves all settable and gettable properties + fields with XMLAttribute attribute
		/// </summary>
		private void WriteObject(XmlTextWriter writer, object o)
		{
			if(o == null)
				return;

			Type ot = o.GetType();
			FieldInfo[] fis = ot.GetFields();
			// In NonPublic mode, pis holds public and non-public properties, while pis1 holds only
			// the non-public ones.
			PropertyInfo[] pis = (NonPublic == false)? ot.GetProperties():null;
			if(NonPublic)
			{
				BindingFlags bf = BindingFlags.NonPublic | 
					BindingFlags.Static|
					BindingFlags.Instance;

				PropertyInfo[] pis1 = ot.GetProperties(bf);
				bf |= BindingFlags.Public;
				pis = ot.GetProperties(bf);

				if(pis1.Length >0)
				{
					int c = 0;
					int c1 = 0;
					int c2 = 0;
					// Walks both arrays together and assumes pis1 appears in pis in the same
					// relative order; c1 advances only on a match. A non-public property without a
					// DesignerSerializationVisibility attribute is nulled out.
					for(;c<pis.Length && c1<pis1.Length;c++)
					{
						if(pis[c].Equals(pis1[c1]))
						{
							bool is_visible = 
							(pis1[c1].GetCustomAttributes(
							typeof(DesignerSerializationVisibilityAttribute), false).Length != 0);

							if(!is_visible)
							{
								pis[c] = null;
								c2 ++;
							}
							c1++;
						}
					} // end of for mark all non-public

					// repackage array:
					if(c2>0)
					{
						// Compacts out the nulled entries. Example: 5 properties with 2 removed
						// gives a 3-element array.
						pis1 = (PropertyInfo[])pis.Clone();
						pis = new PropertyInfo[pis1.Length - c2];
						c=0;
						c1=0;
						for(; c1<pis1.Length; c1++)
							if(pis1[c1] != null)
								pis[c++] = pis1[c1];
					}
				}
			} // end of non-public fields

			// XML attributes must be written while the start tag is still open, so every
			// XmlAttribute-marked member is handled before any child element.
			foreach(FieldInfo fi in fis)
			{
				if(!fi.IsStatic && 
					fi.GetCustomAttributes(typeof(XmlAttributeAttribute), true).Length > 0)
				{
					object[] attributes = fi.GetCustomAttributes(true);

					Serialize(writer, fi.GetValue(o), fi.Name, attributes, null);
				} // end of isStatic
			}

			foreach(PropertyInfo pi in pis)
			{
				if(pi.CanRead && pi.CanWrite
					&& pi.GetCustomAttributes(typeof(XmlAttributeAttribute), true).Length>0)// is XmlAttribute?
                {	
					object[] attributes = pi.GetCustomAttributes(true);
					if(CheckDesignerSerializationVisibility(attributes))
					{
						Serialize(writer, pi.GetValue(o, null), pi.Name, attributes, null);
					} // end of if !marked as hidden
				}
			}

			// The object being written may supply its own type-name encoder for its members.
			IMemberTypeEncoder mte = o as IMemberTypeEncoder;

			foreach(FieldInfo fi in fis)
			{
				if(!fi.IsStatic && 
					fi.GetCustomAttributes(typeof(XmlAttributeAttribute), true).Length==0)
				{
					object[] attributes = fi.GetCustomAttributes(true);
					Serialize(writer, fi.GetValue(o), fi.Name, attributes, mte);
				} // end of isStatic
			}

			foreach(PropertyInfo pi in pis)
			{
				// Because && binds tighter than ||, a read-only property is still written when it
				// is a non-array ICollection. Its contents can be loaded back into the existing
				// instance.
				if(!pi.CanRead || !pi.CanWrite && 
					(pi.PropertyType.IsArray || 
					(pi.PropertyType.GetInterface("ICollection") == null)))
					continue;

				if(pi.GetCustomAttributes(typeof(XmlAttributeAttribute), true).Length==0)// not XmlAttribute?
                {	
					object[] attributes = pi.GetCustomAttributes(true);
					if(CheckDesignerSerializationVisibility(attributes))
					{
						Serialize(writer, pi.GetValue(o, null), pi.Name, attributes, mte);
					} // end of if !marked as hidden
				}
			}
		} // end of WriteObject

		/// <summary>
		/// An encoder name takes precedence. Otherwise FullName or a short assembly-qualified name
		/// is used, and with TypeSerialization.None no "type" attribute is written.
		/// </summary>
		private void WriteType(XmlTextWriter writer, object o, TypeSerialization ts, IMemberTypeEncoder mte)
		{
			string type = null;
			if(mte != null)
				type = mte.TypeToString(o);

			if(type == null)
				switch(ts)
				{
					case TypeSerialization.FullName:
						type = o.GetType().FullName;
						break;
					case TypeSerialization.AssemblyQualifiedName:
						type = GetAssemblyQualifiedName(o.GetType());
						break;
					default:
						break;
				}

			if(type != null) 
				writer.WriteAttributeString("type", type);
		}

		/// <summary>
		/// Saves an attribute:
		///		string, bool, integer, single, double, datetime, rectangle, color, font, enum
		/// Recursive. 
		/// </summary>
		private void Serialize(XmlTextWriter writer, object o, string name, object[] attributes, IMemberTypeEncoder mte)
		{
			Serialize(writer, o, name, attributes, mte, null);
		}

		private void Serialize(XmlTextWriter writer, object o, string name, object[] attributes, IMemberTypeEncoder mte, XmlSerializerNamespaces namespaces)
		{
			if(o == null) // skip null values
				return;

			if(OnLongOpInProgressProvider != null)
				OnLongOpInProgressProvider.OnLongOpInProgress();

			bool xml_attribute	= false;
			object defvalue		= null;
			string ownNS		= null;
			DesignerSerializationVisibility dsv = DesignerSerializationVisibility.Visible;
			TypeSerialization ts			= TypeSerialization.None;

			// Arrays and collections default to Content, so their items are written one by one
			// unless an attribute overrides this. They also default to Collection naming, so a
			// collection with its own type encoder names its items with the tags it reads back.
			if(o.GetType().IsArray || o.GetType().GetInterface("ICollection") != null)
			{
				dsv = DesignerSerializationVisibility.Content;
				ts = TypeSerialization.Collection;
			}

			foreach(Object attr in attributes)
			{
                if(attr.GetType().Equals(typeof(TypeSerializationAttribute)))
					ts = ((TypeSerializationAttribute)attr).TypeSerialization;
				else											  
				if(attr.GetType().Equals(typeof(DesignerSerializationVisibilityAttribute)))
					dsv = ((DesignerSerializationVisibilityAttribute)attr).Visibility;
				else if(attr.GetType().Equals(typeof(XmlAttributeAttribute)))
				{
					xml_attribute = true;
					ownNS = ((XmlAttributeAttribute)attr).Namespace;
				}
				else if(attr.GetType().Equals(typeof(XmlElementAttribute)))
				{
					xml_attribute = false;
					ownNS = ((XmlElementAttribute)attr).Namespace;
				}
				else if(attr.GetType().Equals(typeof(DefaultValueAttribute)))
					defvalue = ((DefaultValueAttribute)attr).Value;
			} // end of foreach

			if(dsv == DesignerSerializationVisibility.Hidden) 
				return;// if object is going to be hidden

			// A member equal to its DefaultValue is omitted, so loading leaves it at the value set
			// by the constructor. A null default never matches.
			if(o.Equals(defvalue))
				return;// don't save default value

			TypeConverter tc = TypeDescriptor.GetConverter(o);

			if(dsv == DesignerSerializationVisibility.Visible)
			{
				// if object is not a frequently used collection type
				if(mte == null 
					|| ts != TypeSerialization.Custom)
					mte = null;

				// The base, component and expandable converters are rejected because their string
				// output is only ToString. Such objects are written as nested elements instead.
				if(tc != null 
					&& !tc.GetType().Equals(typeof(TypeConverter))
					&& !tc.GetType().Equals(typeof(ComponentConverter))
					&& !tc.GetType().Equals(typeof(ExpandableObjectConverter))
					&& tc.CanConvertTo(null, typeof(string)))
				{
                	string s = tc.ConvertToString(null, CultureInfo.InvariantCulture, o);
                    if(s != null)
					{
						// Converts "True" to "true" so bools match the XML Schema boolean form.
						if(o.GetType().Equals(typeof(bool)))
							s = s.ToLower();
						// An attribute value carries no "type" information, so on load the
						// declared member type is used.
						if(xml_attribute)
						{
							writer.WriteAttributeString(name, ownNS, s);
							return;
						}
						else
						{
							writer.WriteStartElement(name, ownNS);
							WriteNameSpaces(writer, namespaces);
							WriteType(writer, o, ts, mte);
							writer.WriteString(s);
							writer.WriteEndElement();
							return;
						}
					}
				} // end of if tc
				else
				{
					writer.WriteStartElement(name, ownNS);
					WriteNameSpaces(writer, namespaces);
					WriteType(writer, o, ts, mte);
					WriteObject(writer, o);
					writer.WriteEndElement();
					return;
				}
			} // end of if Visible (can serialize with type converter)

			else
			{
				// Content visibility requires an ICollection; any other object throws
				// InvalidCastException here. An empty collection writes nothing.
				if(((ICollection)o).Count > 0)
				{
					writer.WriteStartElement(name, ownNS);
					WriteNameSpaces(writer, namespaces);

					IMemberTypeEncoder _mte = null;
					if(ts == TypeSerialization.Collection 
						|| ts == TypeSerialization.Custom)
						_mte = o as IMemberTypeEncoder;

					object[] _ca = {new TypeSerializationAttribute(ts)};

					// Each item element is named by the encoder or by its short type name. Items
					// get no member attributes apart from the inherited TypeSerialization.
					foreach(object oi in((ICollection)o))
						Serialize(writer, oi, 
							((_mte != null) ? _mte.TypeToString(oi): null) ?? oi.GetType().Name,
							_ca, null);

					writer.WriteEndElement();
				} // end of if count>0
			} // end of if content
		} // end of Save


		/// <summary>
		/// Loads serialized object from an open stream.
		/// Use "as" operator to convert type to actual object type.
		/// </summary>
		public object Deserialize(Stream stream, Type type)
		{
			return Deserialize(stream, type, null);
		}

		public object Deserialize(Stream stream, Type type, Type elementType)
		{
			/*	Initialize a new instance of the XmlTextReader class 
			 *	with the specified stream.
			 */
			XmlTextReader reader = new XmlTextReader(stream);
			// A null resolver keeps DTDs and external entities from being fetched.
			reader.XmlResolver = null;

			reader.WhitespaceHandling = WhitespaceHandling.None;
			// Skips the declaration and whitespace so the reader sits on the root element.
			reader.MoveToContent();
			object obj = Deserialize(reader, null, type, elementType);
			reader.Close();
			return obj;
		}

		public object Deserialize(XmlTextReader reader, Type type)
		{
			return Deserialize(reader, null, type, null);
		}

		/// <summary>
		/// Load an object using specified reader, object and type.
		/// Use it only internally.
		/// </summary>
		public object Deserialize(XmlTextReader reader, object o, Type type, Type elementType)
		{
			if(type == null)
				return null;

			if(OnLongOpInProgressProvider != null)
				OnLongOpInProgressProvider.OnLongOpInProgress();

			BindingFlags flags = BindingFlags.Public | 
				BindingFlags.Static| BindingFlags.Instance;
			if(NonPublic)
				flags |= BindingFlags.NonPublic;
			
			if(type.IsArray)
			{
				// Items are gathered in an ArrayList first, because the array length is unknown
				// until the closing tag.
				ArrayList _array = new ArrayList();

				Deserialize(reader, type.GetElementType(), _array);

				return _array.ToArray(type.GetElementType());
			}

			else if(type.GetInterface("IList") != null)
			{
				// An existing list, such as the current value of a field, is filled in place
				// rather than replaced.
				if(o == null) // if not null, we are working with a field member
					o = Activator.CreateInstance(type);

				if(elementType == null)
				{
					// For non-generic lists Current is typed object, so items without an encoder
					// name are read as object.
					IEnumerator en = ((IEnumerable)o).GetEnumerator();
					PropertyInfo currentPi = en.GetType().GetProperty("Current", flags);

					if(currentPi != null)
						elementType = currentPi.PropertyType;
					else
						elementType = typeof(object);
				}

				Deserialize(reader, elementType, (IList)o);
				return o;
			}

			FieldInfo fi;
			PropertyInfo pi;
			if(reader.NodeType == XmlNodeType.Element)
			{
				// Matches names case-sensitively. Attributes that match no field or writable
				// property are ignored.
				while(reader.MoveToNextAttribute())
				{
					// set properties with xmlattributes
					if((fi = type.GetField(reader.LocalName)) != null)
					{
						if(o == null) // if not null, we are working with a field member
							o = Activator.CreateInstance(type);

						fi.SetValue(o, DeserializeText(reader, fi.FieldType));
					}
					else if((pi = type.GetProperty(reader.LocalName, flags))!=null)
        			{
						if(pi.CanWrite)	// set only setable properties
						{
							if(o == null) // if not null, we are working with a field member
								o = Activator.CreateInstance(type);

							pi.SetValue(o, DeserializeText(reader, pi.PropertyType), null);
						} // end of if setter
					}
				} // end of while

				// Returns to the element node so that IsEmptyElement below refers to the element
				// itself, not to its last attribute.
				reader.MoveToElement();
			} // end of if attributes
			
			bool has_child_elements = !reader.IsEmptyElement;
	
			while(has_child_elements && reader.Read())
			{
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:

						// set properties with xmlelements
						if((fi = type.GetField(reader.LocalName)) != null) // fields
						{
							if(o == null) // if not null, we are working with a field member
								o = Activator.CreateInstance(type);

								IMemberTypeEncoder mte = null;
								object[] attrs = 
									fi.GetCustomAttributes(typeof(TypeSerializationAttribute), true);
								if(attrs.Length == 1)
									if(((TypeSerializationAttribute)attrs[0]).TypeSerialization == 
										TypeSerialization.Custom)
										mte = o as IMemberTypeEncoder;

								// The "type" attribute may name a subclass of the declared field
								// type; it is accepted only when assignable.
								Type _type = DeserializeType(reader, fi.FieldType, mte);
								// return type may be different from field type!

								Type _eType = null;
								object[] ca = 
									fi.GetCustomAttributes(typeof(CollectionElementTypeAttribute), true);
								if(ca.Length >0)
									_eType = ((CollectionElementTypeAttribute)ca[0]).CollectionElementType;
							
									// The current field value is passed in so that lists and
									// nested objects are filled in place. A null result leaves the
									// field unchanged.
									object ret = Deserialize(reader, fi.GetValue(o), _type, _eType);
									if(ret != null)
										fi.SetValue(o, ret); // set the value
						} 
						else
						if((pi=type.GetProperty(reader.LocalName, flags)) != null) // properties
        				{
							if(o == null) // if not null, we are working with a property member
								o = Activator.CreateInstance(type);

							IMemberTypeEncoder mte = null;
							object[] attrs = 
								pi.GetCustomAttributes(typeof(TypeSerializationAttribute), true);
							if(attrs.Length > 0) 
								if(((TypeSerializationAttribute)attrs[0]).TypeSerialization
									== TypeSerialization.Custom)
									mte = o as IMemberTypeEncoder;

							Type _type = DeserializeType(reader, pi.PropertyType, mte);
							// return type may be different from field type!

							Type _eType = null;
							object[] ca = 
								pi.GetCustomAttributes(typeof(CollectionElementTypeAttribute), true);
							if(ca.Length >0)
								_eType = ((CollectionElementTypeAttribute)ca[0]).CollectionElementType;
							
							object ret = Deserialize(reader, pi.GetValue(o, null), _type, _eType);

							// Read-only properties are not assigned, but a collection value filled
							// in place still keeps the loaded items.
							if(pi.CanWrite && ret != null)
								pi.SetValue(o, ret, null); // set the value
						
        				} // first read; read into property...
						else
						{
							// Skips an unknown element and its subtree by counting nested start
							// and end tags until the depth returns to 0.
							int nest = reader.IsEmptyElement ? 0 : 1;
							while(nest > 0 && reader.Read())
							{
								switch(reader.NodeType)
								{
									case XmlNodeType.Element:
										if(!reader.IsEmptyElement)
											nest++;
										break;
									case XmlNodeType.EndElement:
										nest--;
										break;
								}
								if(nest == 0) break;
							}
						}
						break; // end of element

					// Text content is converted as a whole value. DeserializeText reads on through
					// the end tag, so this loop stops here.
					case XmlNodeType.Text: // w/type converter
						o = DeserializeText(reader, type);
						has_child_elements = false;
						break;
					case XmlNodeType.EndElement:
						has_child_elements = false;
						break;
					case XmlNodeType.Attribute:
						/* Do Nothing, Attributes are handled independantly */
						break;
					default:
						/* Do Nothing, Read the next node */
						break;
				}
			} // end of while

			// An empty element such as <X/> is converted from an empty string.
			if(o == null) // empty element or no str converter but still doesn't return a value
				o = DeserializeText(reader, type);

			// Value types get their default. A reference type without a public parameterless
			// constructor throws MissingMethodException.
			if(o == null) // final safety; value type can't be null...
				o = Activator.CreateInstance(type);

			return o;
		}

		public object Deserialize(string text, Type type)
		{
			return Deserialize(text, type, null);
		}

		public object Deserialize(string text, Type type, Type elementType)
		{
			object o = null;

			// An empty string returns null without parsing. Text is encoded as UTF-8 before being
			// read back.
			if(text.Length >0) 
			{
				MemoryStream stream = new MemoryStream();
	    	    StreamWriter writer=new StreamWriter(stream);
				writer.Write(text);
				writer.Flush();
				stream.Position = 0;
				o = Deserialize(stream, type, elementType);
				writer.Close();
				stream.Close();
			}
			return o;
		} // end of Deserialize

		/// <summary>
		/// Use this method for saving custom types.
		/// </summary>
		public object DeserializeText(XmlTextReader reader, Type type)
		{
			object o = null;
			// Only empty elements, text nodes and attributes are converted; on any other node this
			// returns null.
			if(reader.IsEmptyElement 
				|| reader.NodeType == XmlNodeType.Text 
				|| reader.NodeType == XmlNodeType.Attribute)
			{
				try
				{
					TypeConverter tc = TypeDescriptor.GetConverter(type);
					if(tc != null 
						&& !tc.GetType().Equals(typeof(TypeConverter))
						&& !tc.GetType().Equals(typeof(ComponentConverter))
						&& !tc.GetType().Equals(typeof(ExpandableObjectConverter))
						&& tc.CanConvertFrom(null, typeof(string)))
					{
                        // Invariant culture matches the culture used when writing, so numbers and
                        // dates round-trip across machine locales.
                        o = tc.ConvertFromString(null, CultureInfo.InvariantCulture, (reader.IsEmptyElement)?string.Empty: reader.Value);
                    }
                }
				catch(Exception e)
				{
					throw e;
				}

				// Consumes the rest of the element up to its end tag, leaving the caller's loop on
				// EndElement.
				if(reader.NodeType == XmlNodeType.Text) // kludge for dumb enums
					do {} while(reader.Read() && reader.NodeType != XmlNodeType.EndElement);
			}
			return o;
		}


		/// <summary>
		/// Returns elementType if type contains it, else returns type, and moves to elementType
		/// </summary>
		private Type DeserializeType(XmlTextReader r,
			Type elementType, IMemberTypeEncoder mte)
		{
			Type type = null;

			if(r.NodeType == XmlNodeType.Element)
			{
				// Only the first attribute is checked for "type"; an element whose first attribute
				// is something else is read as the declared type.
				r.MoveToFirstAttribute();
				if(r.LocalName == "type")
				{
					if(mte != null)
						type = mte.StringToType(r.Value);
					if(type == null)
					{
						// A named type is taken only when the declared type is narrower than
						// object and admits it; under object the document could name any type.
						Type namedType = Type.GetType(r.Value);
						if(namedType != null
							&& elementType != null && elementType != typeof(object)
							&& elementType.IsAssignableFrom(namedType))
							type = namedType;
					}
				}
				r.MoveToElement();
				// With an encoder, the element name itself may encode the type, as written for
				// collection items.
				if(type == null && mte != null)
					type = mte.StringToType(r.Name);
			}

			if(type == null)
				return elementType;
			
			return type;
		}

		/// <summary>
		/// Load a collection of elements (array or list) using specified reader and collection.
		/// Use it only internally.
		/// </summary>
		private void Deserialize(XmlTextReader r, Type elementType, IList c)
		{
			// A self-closing collection element adds no items and leaves an existing list
			// unchanged.
			if(r.IsEmptyElement)
				return; // do not process further if element has no children

			if(r.NodeType != XmlNodeType.Element)
				return; // do not process further if no XMl element after empty element
					// otherwise alwayse goes to EndElement exception

			r.MoveToElement();
			IMemberTypeEncoder mte = c as IMemberTypeEncoder;
				
			while(r.Read())
			{
				switch(r.NodeType)
				{
					case XmlNodeType.Element:
						// Each child element is one item, and its type is resolved per item, so
						// lists may mix subclasses.
						Type type = DeserializeType(r, elementType, mte);

						c.Add(Deserialize(r, null, type, null));
						break;
					case XmlNodeType.EndElement:
						return;
				} // end of switch
			} // end of while
		} // end of Deserialize

		internal static string GetAssemblyQualifiedName(Type t)
		{
			// Uses the simple assembly name without version or key. Example: typeof(string) gives
			// "System.String,mscorlib".
			return t.FullName+","+t.Assembly.GetName().Name;
		}
	} // end of serializer class

}
