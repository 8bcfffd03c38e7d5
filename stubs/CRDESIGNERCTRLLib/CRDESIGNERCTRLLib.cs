// Stand-in for the interop library of the report designer ActiveX control (CRDESIGNERCTRLLib), which
// exists only as a registered COM control on Windows. It declares the members that the AxCRDesignerCtrl
// wrapper calls, and a plain class that holds their values in place of the control. Mono has no COM and
// cannot host an ActiveX control: the wrapper reaches this class only when it is attached to AxHost by hand.
using System.IO;

namespace CRDESIGNERCTRLLib
{
	/// <summary>
	/// How the designer converts date-time fields of a report.
	/// </summary>
	public enum CRConvertDateTimeType
	{
		crConvertDateTimeToString = 0,
		crConvertDateTimeToDate = 1,
		crKeepDateTimeType = 2
	}

	/// <summary>
	/// The designer control's interface, as far as the wrapper uses it.
	/// </summary>
	public interface ICRDesignerCtrl
	{
		bool DisplayFieldView { get; set; }
		bool DisplayToolbar { get; set; }
		bool UseIndexForSpeed { get; set; }
		bool TranslateDosStrings { get; set; }
		bool TranslateDosMemos { get; set; }
		CRConvertDateTimeType ConvertDateTimeType { get; set; }
		bool ConvertNullFieldToDefault { get; set; }
		bool CaseInsensitiveSQLData { get; set; }
		bool VerifyOnEveryPrint { get; set; }
		bool DisplayRulers { get; set; }
		bool DisplayHiddenSections { get; set; }
		bool EnableSnapToGrid { get; set; }
		bool DisplayGrid { get; set; }
		float GridSize { get; set; }
		object ReportInfoStream { get; }
		object ReportObject { get; set; }
		bool EnableHelp { get; set; }
		void SaveReport(string reportName);
	}

	/// <summary>
	/// Holds the designer settings in place of the control. The report is whatever ReportObject was set
	/// to; SaveReport writes its text to the named file and ReportInfoStream reads it back.
	/// </summary>
	public class CRDesignerCtrl : ICRDesignerCtrl
	{
		string savedReport;

		public bool DisplayFieldView { get; set; }
		public bool DisplayToolbar { get; set; }
		public bool UseIndexForSpeed { get; set; }
		public bool TranslateDosStrings { get; set; }
		public bool TranslateDosMemos { get; set; }
		public CRConvertDateTimeType ConvertDateTimeType { get; set; }
		public bool ConvertNullFieldToDefault { get; set; }
		public bool CaseInsensitiveSQLData { get; set; }
		public bool VerifyOnEveryPrint { get; set; }
		public bool DisplayRulers { get; set; }
		public bool DisplayHiddenSections { get; set; }
		public bool EnableSnapToGrid { get; set; }
		public bool DisplayGrid { get; set; }
		public float GridSize { get; set; }
		public object ReportObject { get; set; }
		public bool EnableHelp { get; set; }

		public object ReportInfoStream
		{
			get { return savedReport == null ? null : File.OpenRead(savedReport); }
		}

		public void SaveReport(string reportName)
		{
			File.WriteAllText(reportName, ReportObject == null ? "" : ReportObject.ToString());
			savedReport = reportName;
		}
	}
}
