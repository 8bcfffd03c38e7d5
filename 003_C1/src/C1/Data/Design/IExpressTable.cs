/*
 * Declares IExpressTable, a read-only interface exposing a connection string, a connection type
 * and a command type. EditorBrowsableState.Never hides it from IntelliSense.
 */
using System.ComponentModel;
using App.Data;
using C1.Data.SchemaObjects;

#pragma warning disable 1591

namespace C1.Data.Design
{
	[ EditorBrowsable( EditorBrowsableState.Never ) ]
	public interface IExpressTable
	{
		string InternalConnectionString
		{
			get;
		}

		ConnectionTypeEnum ConnectionType
		{
			get;
		}

		CommandTypeEnum CommandType
		{
			get;
		}
	}
}
