using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Globalization;

using Microsoft.Win32;

namespace C1.Data.Designer.Common
{
	/// <summary>
	/// ApplicationServices class encapsulates Modified Registry Keys. 
	/// </summary>
	public class ApplicationServices
	{
		#region private variables
		private static RegistryKey _regRoot;
		private static string _regPath;
		#endregion
		
		#region SettingsRootKey property & setter (if RegistryPath Set First) SetRegValue, GetRegValue
		/// <summary>
		/// Creates/Opens the Registry Structure used by ApplicationServices.SaveFormState, GetRegValue, etc
		/// </summary>
		private static void init()
		{
			// The key is opened writable first and created only when opening fails, so an existing
			// key is reused.
			if(_regRoot == null)
			{
				_regRoot = Registry.CurrentUser.OpenSubKey(_regPath,true);
			}
			if(_regRoot == null)
			{
				_regRoot = Registry.CurrentUser.CreateSubKey(_regPath);
			}
		}

		/// <summary>
		/// Sets the Value Used for Registry Key. 
		/// HKCU\'string'\{Form.Name}\'Left|Top|Height|Width|WindowState'
		///		'string' = ApplicationServices.RegistryPath
		/// </summary>
		public static string RegistryPath
		{
			get	{return _regPath;}
			// Setting the path opens or creates the root key at once; after it is set once, a
			// later path is ignored because the root is already non-null.
			set{_regPath=value; init();}
		}
		
		/// <summary>
		/// returns Microsoft.Win32.RegistryKey HKCU\'RegistryPath'\
		///		'RegistryPath' = ApplicationServices.RegistryPath
		/// </summary>
		public static RegistryKey SettingsRootKey
		{
			get {return _regRoot;}
		}
		
		/// <summary>
		/// Saves the Given Form into the Regristry
		/// </summary>
		///<param name="form">The Form to Save</param>
		public static void SaveFormState(Form form)
		{
			if(_regRoot==null) return;
			// One sub key per form name, so two forms sharing a Name overwrite each other's
			// bounds.
			RegistryKey reg=_regRoot.CreateSubKey(form.Name);
			if(reg!=null)
			{
				reg.SetValue("Left",form.Left);
				reg.SetValue("Top",form.Top);
				reg.SetValue("Height",form.Height);
				reg.SetValue("Width",form.Width);
				// WindowState is written as its enum text, which LoadFormState parses back.
				reg.SetValue("WindowState",form.WindowState);
			}
		}
		
		/// <summary>
		/// Sets the Given Form's properties from the Registry if available
		/// </summary>
		///<param name="form">The Form to Size o Set Window State</param>
		public static FormWindowState LoadFormState(Form form)
		{
			// Without a saved settings root the form keeps its current bounds and Normal is
			// reported.
			if(_regRoot==null) return FormWindowState.Normal;
			FormWindowState restorWindowState=FormWindowState.Normal;
			RegistryKey reg=_regRoot.OpenSubKey(form.Name);
			if(reg!=null)
			{
				int left=(int)reg.GetValue("Left",form.Left);
				int top=(int)reg.GetValue("Top",form.Top);
				int width=(int)reg.GetValue("Width",form.Width);
				int height=(int)reg.GetValue("Height",form.Height);
				object wState=reg.GetValue("WindowState",form.WindowState);
				// The state is read back through its text, so both the enum name written by
				// SaveFormState and a plain number parse into FormWindowState.
				restorWindowState=(FormWindowState)Enum.Parse(typeof(FormWindowState),wState.ToString());
				form.SetBounds(left,top,width,height);
				// A form already maximized stays maximized; the stored state is still returned so
				// the caller can apply it later.
				if(form.WindowState!=FormWindowState.Maximized)
					form.WindowState=restorWindowState;
			}
			return restorWindowState;
		}
		
		/// <summary>
		/// Sets the Value in the RegistryKey(SettingsRootKey)
		/// </summary>
		/// <param name="valueName">Name of the Value to add/change</param>
		/// <param name="value">Value to set for corresponding valueName</param>
		public static void SetRegValue(string valueName,object value)
		{
			// Every setter and getter quietly does nothing, or returns the default, until
			// RegistryPath has been set.
			if(_regRoot==null) return;
			_regRoot.SetValue(valueName,value);
		}
		
		/// <summary>
		/// Sets the Value in the given section of the RegistryKey(SettingsRootKey)
		/// </summary>
		/// <param name="subSection">
		/// Path to sub Key under SettingsRootKey
		/// </param>
		/// <param name="valueName">Name of the Value to add/change</param>
		/// <param name="value">Value to set for corresponding valueName</param>
		public static void SetRegValue(string subSection, string valueName,object value)
		{
			if(_regRoot==null) return;
			RegistryKey reg=_regRoot.CreateSubKey(subSection);
			if(reg!=null)
			{
				reg.SetValue(valueName,value);
			}
		}
		
		/// <summary>
		/// Returns the Value from a given key under the RegistryKey(SettingsRootKey)
		/// </summary>
		/// <param name="valueName">Name of the Value to read</param>
		/// <param name="defValue">Deafult Value, if the key/Value is not found</param>
		public static object GetRegValue(string valueName,object defValue)
		{
			if(_regRoot==null) return defValue;
			return _regRoot.GetValue(valueName,defValue);
		}

		/// <summary>
		/// Returns the Value from a given sub key under the RegistryKey(SettingsRootKey)
		/// </summary>
		/// <param name="subSection">
		/// Path to sub Key under SettingsRootKey
		/// </param>
		/// <param name="valueName">Name of the Value to read</param>
		/// <param name="defValue">Deafult Value, if the key/Value is not found</param>
		public static object GetRegValue(string subSection,string valueName,object defValue)
		{
			if(_regRoot==null) return defValue;
			// The sub key is opened read-only and never created, so reading a missing section
			// leaves the registry untouched.
			RegistryKey reg=_regRoot.OpenSubKey(subSection,false);
			if(reg==null) return defValue;
			return reg.GetValue(valueName,defValue);
		}
		#endregion

		#region Provide Application wise MRU Services
		private static int _MruMaxFiles=10;
		/// <summary>
		/// Get/Set Number(10) of MRU Files to Maintain
		/// </summary>
		internal static int MruMaxCount { get{return _MruMaxFiles;} set{_MruMaxFiles=value; while(_mru.Count>value) _mru.RemoveAt(value);} }

		private static StringCollection _mru=new StringCollection();
		/// <summary>
		/// MRU List
		/// </summary>
		internal static StringCollection MruList { get{return _mru;} }

		/// <summary>
		/// Adds the Given file to the MRU List
		/// </summary>
		/// <param name="fileName"></param>
		public static void AddToRecentFilesList(string fileName)
		{
			bool alreadyContains=false;
			for(int i=0; i<_mru.Count; i++)
			{
				// Names are matched ignoring case with the invariant culture, so "A.xml" and
				// "a.xml" count as the same file.
				if(string.Compare(_mru[i], fileName, true, CultureInfo.InvariantCulture)==0)
				{
					alreadyContains=true;
					break;
				}
			}
			// A file already listed keeps its old position; only new files go to the front, and
			// the tail is cut back to the limit.
			if(!alreadyContains)
			{
				_mru.Insert(0, fileName);
				while(_mru.Count>_MruMaxFiles) _mru.RemoveAt(_MruMaxFiles);
			}
		}
		
		/// <summary>
		/// Removes File from the list
		/// </summary>
		/// <param name="fileName"></param>
		public static void RemoveFromRecentFilesList(string fileName)
		{
			int removeAt=-1;
			for(int i=0; i<_mru.Count; i++)
			{
				if(string.Compare(_mru[i], fileName, true, CultureInfo.InvariantCulture)==0)
				{
					removeAt=i;
					break;
				}
			}
			if(removeAt>-1)	_mru.RemoveAt(removeAt);
		}
		
		/// <summary>
		/// Calls SettingsRootKey.OpenSubKey(sectionName) to Get the MRU List, Clears the Current List then Fills withthe MRU itmes found
		/// </summary>
		/// <param name="sectionName"></param>
		public static void LoadMruList(string sectionName)
		{
			// This reads _regRoot directly, so RegistryPath must be set before the MRU list is
			// loaded or saved.
			RegistryKey reg=ApplicationServices._regRoot.OpenSubKey(sectionName);
			if(reg!=null)
			{
				string[] values=reg.GetValueNames();
				int lenVal=values.GetLength(0);
				// The list is cleared only when the section exists; a missing section keeps the
				// current entries.
				_mru.Clear();
				for(int i=0; i<lenVal; i++)
				{
					// Entries come back in the order GetValueNames reports them, which matches the
					// "0", "1", ... names SaveMruList writes.
					_mru.Add((string)reg.GetValue(values[i]));
				}
			}
		}
		
		/// <summary>
		/// Calls SettingsRootKey.CreateSubKey(sectionName) to Save the MRU List
		/// </summary>
		/// <param name="sectionName"></param>
		public static void SaveMruList(string sectionName)
		{
			RegistryKey reg=ApplicationServices._regRoot.CreateSubKey(sectionName);
			if(reg!=null)
			{
				foreach(string name in reg.GetValueNames()) reg.DeleteValue(name,false);
				for(int i=0; i<_mru.Count; i++)
				{
					// Values are named by index; existing values are cleared first, so a shorter
					// list leaves no higher-numbered values in the key.
					reg.SetValue(i.ToString(CultureInfo.InvariantCulture),_mru[i]);
				}
			}
		}
		#endregion
	}
}
