/*
 * Declares the internal WinValueKindEnum with eight members, Kind0 through Kind7, whose values run
 * from 0 to 7.
 */
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.Win32;
using C1.Win;

namespace C1.Win
{
	internal enum WinValueKindEnum
	{
		Kind0, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7
	}
}
