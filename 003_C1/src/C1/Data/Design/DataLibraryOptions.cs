using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Xml;
using System.Data;
using App.Data;
#pragma warning disable 1591
namespace C1.Data.Design 
{
	/// <summary>
	/// DataLibraryOptions contains compile options for auto generated dll
	/// </summary>
	/// <remarks>
	/// <para>This class contains set of passing parameters to auto generated dll when compiled.</para> 
	/// <para>Version information is passed to the generated dll.</para>
	/// <para>FullPathName is the path where the dll is stored.</para>
	/// <para>SnkFile is the key file used to give the assembly a strong name.</para>
	/// </remarks>
	[TypeConverter (typeof (DataLibraryOptionsConverter))]
	[EditorBrowsable (EditorBrowsableState.Never)]
	[Serializable]
	public class DataLibraryOptions: ISerializable
	{
		/// <summary>
		/// Defaults: recreate the assembly on save, with no version info, no key file, no delay
		/// signing, and an empty output path.
		/// </summary>
		private bool mAutoincrementBuild = false;
		private bool mIncludeVersion = false;
		private bool mRecreateOnSave = true;
		private string mDOAssemblyPath = "";
		private string mSnkFile = "";
		private bool mDelaySigning = false;
		private Hashtable mVersionInfo = new Hashtable();
		/// <summary>
		/// The version keys that VersionInfoTable always fills in; the key names must match those
		/// used by LoadVersionFromFile and SaveToString.
		/// </summary>
		private static string[] versionInfoNames = new string[]{"ProductName","AssemblyVersion","AssemblyFileVersion","CompanyName","LegalCopyright","LegalTrademark","Description"};

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DataLibraryOptions()
		{
		}
		/// <param name="c">Instance of the schema component</param>
		public DataLibraryOptions(IComponent c)
		{
			C1SchemaDef schemaDef = c as C1SchemaDef;
			if (schemaDef == null)
				return;
			// Loads only the general options; the path and version info are not restored from the
			// schema's stored XML.
			this.LoadFromString(schemaDef.SerializedDesignTimeOptionsXML, false);
		}

		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		protected DataLibraryOptions(SerializationInfo si, StreamingContext context)
		{
			// Serialization round-trips through SaveToString(false), so the output path and
			// version info are not carried over.
			string xmlStr = (string)si.GetValue("Data", typeof(string)); 
			this.LoadFromString(xmlStr, false);
		}

		#region ISerializable Members

		///<summary>
		///Supports primitive Serialization of DataLibraryOptions
		///</summary>
		void ISerializable.GetObjectData(SerializationInfo si, StreamingContext context)
		{
			si.AddValue("Data", this.SaveToString(false), typeof (string));
		}

		#endregion

		#region External methods

		/// <summary>
		/// Loads VersionInfo from the specified dll.
		/// </summary>
		/// <param name="path">A path to a file from which the version information is loaded.</param>
		public void LoadVersionFromFile(string path)
		{
			FileVersionInfo version =  FileVersionInfo.GetVersionInfo(path);			
			// Non-short-circuit '|' evaluates every test; the result is the same as with '||'.
			// Version info is replaced only if at least one of these fields is non-empty.
			if ((version.ProductName != null && version.ProductName.Length > 0) |
				(version.ProductVersion != null && version.ProductVersion.Length > 0) |
				(version.CompanyName != null && version.CompanyName.Length > 0) |
				(version.LegalCopyright != null && version.LegalCopyright.Length > 0) |
				(version.LegalTrademarks != null && version.LegalTrademarks.Length > 0) |
				(version.FileVersion != null && version.FileVersion.Length > 0) |
				(version.FileDescription != null && version.FileDescription.Length > 0)
				)
			{
				this.IncludeVersion = true;
				mVersionInfo.Clear();
				// AssemblyVersion is taken from ProductVersion, and Description from Comments
				// rather than FileDescription.
				mVersionInfo.Add("AssemblyVersion", version.ProductVersion);
				mVersionInfo.Add("AssemblyFileVersion", version.FileVersion);
				mVersionInfo.Add("CompanyName", version.CompanyName);
				mVersionInfo.Add("LegalTrademark", version.LegalTrademarks);
				mVersionInfo.Add("LegalCopyright", version.LegalCopyright);
				mVersionInfo.Add("ProductName", version.ProductName);
				mVersionInfo.Add("Description", version.Comments);
			}
		}

		/// <summary>
		/// Increments last version number, if AutoincrementBuild is equal true.
		/// </summary>
		internal void IncrementFileVersionRevision()
		{
			if(this.mAutoincrementBuild&&this.mIncludeVersion)
			{
				object fileVer = mVersionInfo["AssemblyFileVersion"];
				if (fileVer == null || fileVer.ToString().Trim().Length == 0)
					return;
				Version newVer = new Version(fileVer.ToString());
				int i = newVer.Revision;
				i++;

				Version myVersion = new Version(newVer.Major, newVer.Minor, Math.Max(newVer.Build, 0), i);
				this.mVersionInfo["AssemblyFileVersion"] = myVersion.ToString();
			}
		}

		/// <summary>
		/// Serializes the object to XML string.
		/// </summary>
		/// <param name="saveAllInformation">If it is true, FullPathName and VersionInformation will be saved too.</param>
		/// <returns>Xml string.</returns>
		public string SaveToString(bool saveAllInformation)
		{			
			XmlDocument xmlDoc = new XmlDocument();		
			XmlElement xelRoot; 
			XmlAttribute xAttr; 
			xelRoot = xmlDoc.CreateElement("C1DATADESIGN");
			xmlDoc.AppendChild(xelRoot);

			XmlElement xelement1 = null;
			XmlElement xelement2 = null;

			xelement1 = xmlDoc.CreateElement("OPTIONS");
			xelRoot.AppendChild(xelement1);
			xAttr = xmlDoc.CreateAttribute("INCLUDEVERSION");
			xelement1.Attributes.Append(xAttr);
			xAttr.Value = this.mIncludeVersion.ToString();
			xAttr = xmlDoc.CreateAttribute("RECREATEDODLL");
			xelement1.Attributes.Append(xAttr);
			xAttr.Value = this.mRecreateOnSave.ToString();
			xAttr = xmlDoc.CreateAttribute("SNKFILE");
			xelement1.Attributes.Append(xAttr);
			xAttr.Value = this.mSnkFile;
			xAttr = xmlDoc.CreateAttribute("DELAYSIGNING");
			xelement1.Attributes.Append(xAttr);
			xAttr.Value = this.mDelaySigning.ToString();
			// VERSIONINFO is created whenever all information is saved, but it gets attributes
			// only when IncludeVersion is set; DODLLPATH is added to OPTIONS, not to VERSIONINFO.
			if (saveAllInformation)
			{
				xelement2 = xmlDoc.CreateElement("VERSIONINFO");
				xelRoot.AppendChild(xelement2);				
				xAttr = xmlDoc.CreateAttribute("DODLLPATH");
				xelement1.Attributes.Append(xAttr);
				xAttr.Value = this.mDOAssemblyPath;
				if (this.mIncludeVersion)
				{
					IDictionaryEnumerator ide = this.mVersionInfo.GetEnumerator();
					while(ide.MoveNext())
					{
						// Each version key becomes an attribute name, so keys must be valid XML
						// names.
						xAttr = xmlDoc.CreateAttribute(ide.Key.ToString());
						xelement2.Attributes.Append(xAttr);
						xAttr.Value = ide.Value.ToString();
					}
				}
			}
			
			return xelRoot.OuterXml;
		}

		/// <summary>
		/// Loads the object from XML string.
		/// </summary>
		/// <param name="value">XML string.</param>
		/// <param name="loadAllInformation">If it is true FullPathName and VersionInformation will be load too.</param>
		public void LoadFromString(string value, bool loadAllInformation)
		{
			// A null or empty string leaves every current value untouched.
			if (value == null || value.Length == 0)
				return;
			XmlDocument xmlDoc = new XmlDocument();
			// Setting no resolver keeps external entities and DTDs in the input from being
			// fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(value);
			XmlElement xRoot = xmlDoc["C1DATADESIGN"];
			
			XmlElement xSettings = xRoot["OPTIONS"];

			// Load General Settings
			this.mIncludeVersion = bool.Parse(xSettings.Attributes["INCLUDEVERSION"].Value);			
			this.mRecreateOnSave = bool.Parse(xSettings.Attributes["RECREATEDODLL"].Value);
			this.mDelaySigning = bool.Parse(xSettings.Attributes["DELAYSIGNING"].Value);
			this.mSnkFile = xSettings.Attributes["SNKFILE"].Value;
			
			if (loadAllInformation)
			{
				this.mDOAssemblyPath = xSettings.Attributes["DODLLPATH"].Value;

				// Load Version Settings
				if (this.mIncludeVersion && xRoot.GetElementsByTagName("VERSIONINFO").Count>0)
				{
					XmlElement xVersion = xRoot["VERSIONINFO"];
					this.mVersionInfo.Clear();
					try
					{
						System.Xml.XmlAttributeCollection xmlAttrCol = xVersion.Attributes;
						for (int i  = 0; i < xmlAttrCol.Count; i ++)
						{
							// The table is cleared first, so each attribute is added as a fresh
							// entry.
							this.mVersionInfo.Add(xmlAttrCol[i].Name, xmlAttrCol[i].Value);
						}
					}
					catch{}
				}
			}
		}
		#endregion

		#region External properties
		/// <summary>
		/// Gets Version of the generated assembly.
		/// </summary>
		/// <remarks>
		/// Version is a System.Version object that contains the major and minor build of the assembly.
		/// build: Corresponds to the AssemblyVersion-Attribute.
		/// </remarks>
		public Version Version
		{
			get
			{
				// A missing or blank AssemblyVersion gives 0.0 rather than throwing.
				if (mVersionInfo.Contains("AssemblyVersion"))
				{
					string ver = mVersionInfo["AssemblyVersion"].ToString().Trim();
					if (ver.Length > 0)
						return new Version(ver);
				}
					
				return new Version();
			}
		}

		/// <summary>
		/// Gets or sets a Boolean value indicating whether an assembly must be recparately created on the save operation
		/// </summary>
		public bool RecreateOnSave
		{
			set {this.mRecreateOnSave = value;}
			get {return this.mRecreateOnSave;}
		}

		/// <summary>
		/// Gets or sets a Boolean value indicating whether the generated assembly includes version
		/// </summary>
		public bool IncludeVersion
		{
			set {this.mIncludeVersion = value;}
			get { return this.mIncludeVersion;}
		}

		/// <summary>
		/// Gets or sets a Boolean value indicating whether the build version of the generated assembly should be autoincremented on the save, providing new built of the assembly
		/// </summary>
		public bool AutoincrementBuild
		{
			set {this.mAutoincrementBuild = value;}
			get {return this.mAutoincrementBuild;}
		}

		/// <summary>
		/// Gets or sets a full name of the generated assembly with the path, where this assembly will be created on the save operation.
		/// </summary>
		public string FullPathName
		{
			set {this.mDOAssemblyPath = value;}
			get {return this.mDOAssemblyPath;}
		}

		/// <summary>
		/// Gets or sets a full name of the <i>*.snk</i> file.
		/// </summary>
		/// <remarks>
		/// Used as a <b>sn -k s1.snk</b> command parameter. For more information see <b>Microsoft .NET Framework Tool</b> help on the topic <b>Using Sn.exe to Create a Strong Name Key File</b>.
		/// </remarks>
		public string SnkFile
		{
			set {this.mSnkFile = value;}
			get {return this.mSnkFile;}
		}

		/// <summary>
		/// Gets or sets a Boolean value indicating whether to delay signing the generated assembly with the strong name instead of signing it using the key file as defined in the snkValue property.
		/// </summary>
		/// <remarks>
		/// For more information see <b>Microsoft .NET Framework Tool</b> help on the topic <b>Using Sn.exe to Create a Strong Name Key File</b>.
		/// </remarks>
		public bool DelaySigning
		{
			set {this.mDelaySigning = value;}
			get {return this.mDelaySigning;}
		}

		/// <summary>
		/// Gets a Hashtable of key/value pairs for the dll version arguments.
		/// </summary>
		/// <list type="">
		/// <term>AssemblyProductName</term><description>A ProductName member of the AssemblyInfoVersion attribute</description>
		/// <term>AssemblyVersion</term><description>An AssemblyVersion member of the AssemblyInfoVersion attribute, the dll version number, format: major.minor.build.revision</description>
		/// <term>AssemblyFileVersion</term><description>An AssemblyFileVersion member of the AssemblyInfoVersion attribute, the file version number, format: major.minor.build.revision</description>
		/// <term>AssemblyCompany</term><description>A CompanyName member of the AssemblyInfoVersion attribute</description>
		/// <term>AssemblyTrademark</term><description>A LegalTrademark member of the AssemblyInfoVersion attribute</description>
		/// <term>AssemblyDescription</term><description>A Description member of the AssemblyInfoVersion attribute</description>
		/// <term>AssemblyCopyright></term><description>A LegalCopyright member of the AssemblyInfoVersion attribute</description>
		/// </list>
		public Hashtable VersionInfo
		{
			get {return this.mVersionInfo;}			
		}

		/// <summary>
		/// Gets or sets Version Arguments as a <see cref="System.Data.DataTable">DataTable</see> of key/value pairs for the *.dll assembly version information.
		/// </summary>
		/// <list type="number">
		/// <item><term>AssemblyProductName</term><description>A ProductName member of the AssemblyInfoVersion attribute</description></item>
		/// <item><term>AssemblyVersion</term><description>An AssemblyVersion member of the AssemblyInfoVersion attribute, the dll version number, format: major.minor.build.revision</description></item>
		/// <item><term>AssemblyFileVersion</term><description>An AssemblyFileVersion member of the AssemblyInfoVersion attribute, the file version number, format: major.minor.build.revision</description></item>
		/// <item><term>AssemblyCompany</term><description>A CompanyName member of the AssemblyInfoVersion attribute</description></item>
		/// <item><term>AssemblyTrademark</term><description>A LegalTrademark member of the AssemblyInfoVersion attribute</description></item>
		/// <item><term>AssemblyDescription</term><description>A Description member of the AssemblyInfoVersion attribute</description></item>
		/// <item><term>AssemblyCopyright</term><description>A LegalCopyright member of the AssemblyInfoVersion attribute</description></item>
		/// </list>		
		public System.Data.DataTable VersionInfoTable
		{
			get
			{				
				int i;
				for(i = 0; i < versionInfoNames.Length;i++)
				{					
					if(!mVersionInfo.Contains(versionInfoNames[i]))
					{
						mVersionInfo.Add(versionInfoNames[i],"");
					}
				}
				if(mVersionInfo["AssemblyFileVersion"].ToString().Length == 0)
					mVersionInfo["AssemblyFileVersion"] = "1.0.0.0";
				if(mVersionInfo["AssemblyVersion"].ToString().Length == 0)
					mVersionInfo["AssemblyVersion"] = "1.0.0.0";
				DataTable aTable = new DataTable("VersionInfoTable");
				aTable.Columns.Add("Key");
				aTable.Columns.Add("Value");
				// Key is the primary key, so the table holds at most one row per version key.
				aTable.PrimaryKey = new DataColumn[]{aTable.Columns["Key"]};				
				IDictionaryEnumerator ide = mVersionInfo.GetEnumerator();
				while(ide.MoveNext())
				{
					aTable.Rows.Add(new object[] {ide.Key, ide.Value});
				}
				return aTable;
			}
			set
			{
				// The setter replaces all entries with the rows of the table it is given; a
				// duplicate Key would throw partway through.
				this.mVersionInfo.Clear();
				for(int i = 0; i < value.Rows.Count;i++)
				{
					this.mVersionInfo.Add(value.Rows[i]["Key"], value.Rows[i]["Value"]);
				}
			}
		}

		/// <summary>
		/// Gets or sets a xml contains description of options.
		/// </summary>
		public string Xml
		{
			set
			{
				// Unlike the converter and serialization, this round-trips the path and version
				// info too.
				this.LoadFromString(value,true);
			}
			get 
			{
				return this.SaveToString(true);
			}
		}
		#endregion		
	}
}
