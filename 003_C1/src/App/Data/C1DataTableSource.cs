using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using C1.Util.Localization;

namespace App.Data
{
	/// <summary>
	/// Represents data table source for C1DataSet schema objects
	/// </summary>
	[ToolboxBitmap(typeof(C1DataTableSource))]
	[LicenseProvider(typeof(C1.Win.ProviderInfo))]
	public class C1DataTableSource : BaseDataTableSource, C1.Win.IAssemblyProvider
	{
		public C1DataTableSource()
		{
			// Validation runs in the constructor, so creating the component without a valid
			// license fails here, before any other setup.
			_runtimeLicense = LicenseManager.Validate(typeof(C1DataTableSource), this);
		}

		protected override void Dispose(bool disposing)
		{
			if (_runtimeLicense != null)
			{
				_runtimeLicense.Dispose();
			}
			// The field is cleared even when it was already null, so a second Dispose call does
			// not dispose the license twice.
			_runtimeLicense = null;
            base.Dispose(disposing);
		}

		private License _runtimeLicense = null;
		/// <summary>
		/// Evaluated in a field initializer, this captures the assembly that called the constructor
		/// and not the one this class lives in.
		/// </summary>
		private Assembly _callingAssembly = Assembly.GetCallingAssembly();

		Assembly C1.Win.IAssemblyProvider.GetAssembly()
		{
			return _callingAssembly;
		}

		/// <summary>
		/// Gets or sets the C1DataSet to which this component belongs.
		/// </summary>
		[LocalizedDescription("C1DataTableSource.DataSet", "Gets or sets the C1DataSet to which this component belongs."), LocalizedCategory("Schema")]
		public new C1DataSet DataSet
		{
			get
			{
				return base.DataSet;
			}
			set
			{
				base.DataSet = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the table view represented by this component.
		/// </summary>
		[LocalizedDescription("C1DataTableSource.TableView", "Gets or sets the name of the table view represented by this component."), LocalizedCategory("Schema")]
		[Editor("C1.Data.Design.DiagramEntityNameEditor, C1.Data.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public new string TableView
		{
			get
			{
				return base.TableName;
			}
			set
			{
				base.TableName = value;
			}
		}

		/// <summary>
		/// Returns data change notification info for table source
		/// </summary>
		/// <param name="forPosChanged">Whether it is position changed notification</param>
		/// <param name="changeType">What change is happened</param>
		/// <param name="changeRowNo">For which row data is changed</param>
		/// <param name="dataMember">Data member specification</param>
		/// <returns>Data information object</returns>
		protected override CurrentRowChangedEventArgs
			GetCurrentRowChangedEventArgs(bool forPosChanged, ListChangedType changeType, int changeRowNo, string dataMember)
		{
			// Both names default to empty strings, so a source without a schema table view still
			// produces event args rather than passing null.
			string tn = "";
			string n = "";
			C1.Data.SchemaObjects.TableView tv = SchemaTableView;
			if (tv != null)
			{
				tn = tv.Name;
				// The table view name and its underlying table name are two different values; the
				// shared helper takes the table name first, then the view name.
				n = tv.TableName;
			}
			return BaseDataSourceComponent.GetCurrentRowChangedEventArgs(forPosChanged, 
				changeType, changeRowNo, CurrencyManager, n, tn, "");
		}
	}
}
