/*
 * Declares two internal single-method interfaces: one returns an Assembly and the other a name
 * string.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.Security.Cryptography;
namespace C1.Win
{
	internal interface IAssemblyProvider
	{
		System.Reflection.Assembly GetAssembly();
	}
	internal interface INameProvider
	{
		string GetName( );
	}
}
