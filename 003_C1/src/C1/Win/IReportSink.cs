/*
 * Declares the internal IReportSink, whose one method, Report, takes a message string.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;


using Microsoft.Win32;

namespace C1.Win
{
	internal interface IReportSink
	{
		void Report( string message );
	}
}
