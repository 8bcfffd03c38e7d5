using System;
using System.Globalization;
using C1.Data.Designer.Common;

namespace C1.Data.Designer.Gui
{
	/// <summary>
	/// Settings of the schema designer (the Options dialog), kept in the "Options" section under
	/// ApplicationServices.RegistryPath.
	/// </summary>
	public class DesignerOptions
	{
		private const string Section = "Options";

		private bool _autoCreateFields = true;
		private bool _applyRelationships = true;
		private RenameRelatedFields _renameRelatedFields = RenameRelatedFields.AskConfirmation;
		private int _recentConnectionsCount = 5;
		private int _recentFilesCount = 10;
		private bool _confirmDelete = true;
		private bool _showStatusBar = true;
		private bool _showToolBar = true;

		/// <summary>
		/// A new table field is added to the composite tables and data set views built on its table.
		/// </summary>
		public bool AutoCreateFields
		{
			get { return _autoCreateFields; }
			set { _autoCreateFields = value; }
		}

		/// <summary>
		/// A table view moved into a diagram gets the view relations of the schema relations of its
		/// table.
		/// </summary>
		public bool ApplyRelationships
		{
			get { return _applyRelationships; }
			set { _applyRelationships = value; }
		}

		/// <summary>
		/// How a field rename spreads to the fields that depend on it.
		/// </summary>
		public RenameRelatedFields RenameRelatedFields
		{
			get { return _renameRelatedFields; }
			set { _renameRelatedFields = value; }
		}

		/// <summary>
		/// Number of recent connection strings kept per connection type.
		/// </summary>
		public int RecentConnectionsCount
		{
			get { return _recentConnectionsCount; }
			set { _recentConnectionsCount = value; }
		}

		/// <summary>
		/// Number of files in the File, Reopen list.
		/// </summary>
		public int RecentFilesCount
		{
			get { return _recentFilesCount; }
			set { _recentFilesCount = value; }
		}

		/// <summary>
		/// Deleting a schema object asks first.
		/// </summary>
		public bool ConfirmDelete
		{
			get { return _confirmDelete; }
			set { _confirmDelete = value; }
		}

		public bool ShowStatusBar
		{
			get { return _showStatusBar; }
			set { _showStatusBar = value; }
		}

		public bool ShowToolBar
		{
			get { return _showToolBar; }
			set { _showToolBar = value; }
		}

		/// <summary>
		/// Reads the stored settings; a setting never stored keeps its current value.
		/// </summary>
		internal void Load()
		{
			_autoCreateFields = Convert.ToBoolean(ApplicationServices.GetRegValue(Section, "AutoCreateFields", _autoCreateFields), CultureInfo.InvariantCulture);
			_applyRelationships = Convert.ToBoolean(ApplicationServices.GetRegValue(Section, "ApplyRelationships", _applyRelationships), CultureInfo.InvariantCulture);
			_renameRelatedFields = (RenameRelatedFields)Enum.Parse(typeof(RenameRelatedFields),
				ApplicationServices.GetRegValue(Section, "RenameRelatedFields", _renameRelatedFields).ToString());
			_recentConnectionsCount = Convert.ToInt32(ApplicationServices.GetRegValue(Section, "RecentConnectionsCount", _recentConnectionsCount), CultureInfo.InvariantCulture);
			_recentFilesCount = Convert.ToInt32(ApplicationServices.GetRegValue(Section, "RecentFilesCount", _recentFilesCount), CultureInfo.InvariantCulture);
			_confirmDelete = Convert.ToBoolean(ApplicationServices.GetRegValue(Section, "ConfirmDelete", _confirmDelete), CultureInfo.InvariantCulture);
			_showStatusBar = Convert.ToBoolean(ApplicationServices.GetRegValue(Section, "ShowStatusBar", _showStatusBar), CultureInfo.InvariantCulture);
			_showToolBar = Convert.ToBoolean(ApplicationServices.GetRegValue(Section, "ShowToolBar", _showToolBar), CultureInfo.InvariantCulture);
		}

		internal void Save()
		{
			ApplicationServices.SetRegValue(Section, "AutoCreateFields", _autoCreateFields.ToString());
			ApplicationServices.SetRegValue(Section, "ApplyRelationships", _applyRelationships.ToString());
			ApplicationServices.SetRegValue(Section, "RenameRelatedFields", _renameRelatedFields.ToString());
			ApplicationServices.SetRegValue(Section, "RecentConnectionsCount", _recentConnectionsCount);
			ApplicationServices.SetRegValue(Section, "RecentFilesCount", _recentFilesCount);
			ApplicationServices.SetRegValue(Section, "ConfirmDelete", _confirmDelete.ToString());
			ApplicationServices.SetRegValue(Section, "ShowStatusBar", _showStatusBar.ToString());
			ApplicationServices.SetRegValue(Section, "ShowToolBar", _showToolBar.ToString());
		}
	}
}
