using System;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace App.Data
{
	#region Design time

	/// <summary>
	/// Delegate used by the event handler of the C1.Data.DataObjects.C1DataSet.Fill event.
	/// </summary>
	public delegate void FillEventHandler(object sender, FillEventArgs e);
	
	/// <summary>
	/// Delegate used by the event handler of the C1.Data.DataObjects.C1DataSet.GenerateSql event.
	/// </summary>
	public delegate void GenerateSqlEventHandler(object sender, GenerateSqlEventArgs e);
	
	/// <summary>
	/// Delegate used by the event handler of the Fetch event.
	/// </summary>
	public delegate void FetchEventHandler(object sender, FetchEventArgs e);
	#endregion
}
