using System;
using System.CodeDom;
using System.Xml;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

#pragma warning disable CA1012

namespace C1.Util.Xml.Serialization
{
	/// <summary>
	/// How member types are written when serializing; Custom hands the work to an
	/// IMemberTypeEncoder, and Collection names the items of a collection by the collection's own
	/// encoder.
	/// </summary>
	public enum TypeSerialization
	{
		None,
		FullName,
		AssemblyQualifiedName,
		Custom,
		Collection
	}

	/// <summary>
	/// StringToType must reverse TypeToString so that serialized types read back to the same type.
	/// </summary>
	public interface IMemberTypeEncoder
	{
		string TypeToString( object member );
		Type StringToType( string memberType );
	}
}
