/*
 * Lets a schema component be edited in a separate designer process and keeps logic components in
 * step with its schema. The two processes talk through named Windows shared-memory mappings, whose
 * names are a fixed prefix plus a session id. SchemaDefDesigner creates the mappings with the
 * current schema XML and options XML, writes Idle into a state mapping, starts the designer
 * executable with the session id, and polls the state every 200 ms with a WinForms timer. On
 * Requested or Completed it reads the returned schema and options, applies them to the component
 * and writes Idle again. On Closed or Completed it releases the mappings and stops polling.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using C1.Data;
using C1.Data.SchemaObjects;
using App.Data;

using Microsoft.Win32;

namespace C1.Data.Design
{
	// Shared memory helper class, wraps the file mapping Windows Api in kernel32.dll
	internal class SharedMemoryChannel
	{
		/// <summary>
		/// Win32 constants passed to CreateFileMapping and MapViewOfFile; INVALID_HANDLE_VALUE as
		/// the file handle makes the mapping backed by the paging file instead of a disk file.
		/// </summary>
		const uint PAGE_READWRITE = 4 ;
		const uint INVALID_HANDLE_VALUE = 0xFFFFFFFF;

		const uint FILE_MAP_ALL_ACCESS = 0xF001F;

		/// <summary>
		/// The designer's schema mapping size is rounded to a multiple of this value, and the
		/// rounded size is part of that mapping's name.
		/// </summary>
		internal const uint AllocationGranularity = 65536;

		/// <summary>
		/// Each mapping name is one of these prefixes followed by uniqueName, so both processes can
		/// derive every name from the session id alone.
		/// </summary>
		internal const string SchemaKeyPrefix = "C1DataSchemaDefDesignerSchemaFromComponent";
		internal const string ComponentNameKeyPrefix = "C1DataSchemaDefDesignerComponentName";
		internal const string StateKeyPrefix = "C1DataSchemaDefDesignerState";
		internal const string DesignerSchemaKeyPrefix = "C1DataSchemaDefDesignerSchemaFromDesigner";
		internal const string DesignerSchemaLengthKeyPrefix = "C1DataSchemaDefDesignerSchemaFromDesignerLength";
		internal const string ComponentExtraInfoKeyPrefix = "C1DataSchemaDefDesignerSchemaExtraInformationFromComponent";
		internal const string DesignerExtraInfoKeyPrefix = "C1DataSchemaDefDesignerSchemaExtraInformationFromDesigner";

		/// <summary>
		/// Byte size of the mapping that carries the component's options XML to the designer.
		/// </summary>
		internal const int MappingSize = 10384;

		/// <summary>
		/// Stored as a single int in the state mapping. ReceiveCommand reports Closed when that
		/// mapping cannot be opened, so a missing mapping reads the same as an explicit Closed.
		/// </summary>
		internal enum ChannelState { Idle = 0, Requested = 1, Closed = 2, Completed = 3 };
		[DllImport("Kernel32.dll", EntryPoint = "CreateFileMappingW")]
		static extern IntPtr CreateFileMapping(uint hFile, uint lpFileMappingAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, IntPtr lpName);
		[DllImport("Kernel32.dll", EntryPoint = "OpenFileMappingW")]
		static extern IntPtr OpenFileMapping(uint dwDesiredAccess, int bInheritHandle, IntPtr lpName);
		[DllImport("Kernel32.dll")]
		static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);
		[DllImport("Kernel32.dll")]
		static extern int UnmapViewOfFile(IntPtr lpBaseAddress);
		[DllImport("Kernel32.dll")]
		static extern int CloseHandle(IntPtr hObject);
		[DllImport("Kernel32.dll")]
		static extern IntPtr lstrcpynW(IntPtr lpString1, IntPtr lpString2, int iMaxLength);
		[DllImport("Kernel32.dll")]
		static extern IntPtr lstrcpyW(IntPtr lpString1, IntPtr lpString2);

		/// <summary>
		/// Handles of mappings created in CreateSharedMappings. A named mapping exists only while
		/// some handle to it is open, so these stay open until ReleaseMappings.
		/// </summary>
		IntPtr intPtrNameShadow = IntPtr.Zero, intPtrPathShadow = IntPtr.Zero, intPtrBufferShadow = IntPtr.Zero;
		/// <summary>
		/// Session id. CreateSharedMappings sets it from DateTime.Now.Ticks, and it is passed to
		/// the designer process on its command line.
		/// </summary>
		string uniqueName = "";

		internal SharedMemoryChannel() {}
		/// <summary>
		/// Uses the given string as the session id, so all mapping names are built from it.
		/// </summary>
		internal SharedMemoryChannel(string ticks)
		{
			this.uniqueName = ticks;
		}

		/// <summary>
		/// Tests whether a component-name mapping for the current session id already exists by
		/// trying to open it. The handle is closed right away, because only its existence matters.
		/// </summary>
		internal bool IsServerRunning()
		{
			IntPtr ptrTemp = Marshal.StringToBSTR(ComponentMappingName); // For Unicode
			IntPtr ptrOpenFileMapping = OpenFileMapping(4, 0, ptrTemp);
			Marshal.FreeBSTR(ptrTemp);
			if (ptrOpenFileMapping != IntPtr.Zero)
			{
				CloseHandle(ptrOpenFileMapping);
				return true;
			}
			else
				return false;
		}//end_of_method_IsServerRunning

		/// <summary>
		/// Writes the state as one int at the start of the state mapping. CreateFileMapping returns
		/// the existing mapping when one with that name already exists, so repeated calls overwrite
		/// the same value instead of making new mappings.
		/// </summary>
		internal void SendCommand(ChannelState eState)
		{
			IntPtr ptrTemp = Marshal.StringToBSTR(StateMappingName); // For Unicode
			uint dwFileMappingSize = 0;

			// The mapping is 64 bytes. Its high size word is zero and the low word is 64, which is
			// enough for the single int state.
			IntPtr ptrShadowCopyStatus = CreateFileMapping(INVALID_HANDLE_VALUE, 0, PAGE_READWRITE, dwFileMappingSize, 64, ptrTemp);
			Marshal.FreeBSTR(ptrTemp);
			IntPtr ptrBufferShadowCopyStatus = MapViewOfFile(ptrShadowCopyStatus, FILE_MAP_ALL_ACCESS, 0, 0, 0);

			int[] buffer;
			buffer = new int[1] { (int)eState };

			Marshal.Copy(buffer, 0, ptrBufferShadowCopyStatus, 1);

			UnmapViewOfFile(ptrBufferShadowCopyStatus);
			return;
		}

		/// <summary>
		/// Reads the int that SendCommand or the other process last wrote and casts it to
		/// ChannelState without range checking.
		/// </summary>
		internal ChannelState ReceiveCommand()
		{
			IntPtr ptrTemp = Marshal.StringToBSTR(StateMappingName); // For Unicode
			IntPtr ptrFileMapping = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, ptrTemp);
			Marshal.FreeBSTR(ptrTemp);

			if (ptrFileMapping == IntPtr.Zero) // Memory Mapped File Not Found
				return ChannelState.Closed;

			IntPtr ptrBuffer = MapViewOfFile(ptrFileMapping, FILE_MAP_ALL_ACCESS, 0, 0, 0);

			int[] ShadowCopyStatus;
			ShadowCopyStatus = new int[1] { 0 };

			// Copies just the first int from the view. That int is the whole state.
			Marshal.Copy(ptrBuffer, ShadowCopyStatus, 0, 1);

			UnmapViewOfFile(ptrBuffer);
			CloseHandle(ptrFileMapping);

			return (ChannelState)ShadowCopyStatus[0];
		}

		/// <summary>
		/// Reads the designer's reply in two parts. The schema is read from a mapping whose length
		/// comes from a separate length mapping, and the options XML is returned through sXml. When
		/// the schema length is zero or a mapping is missing, the schema result is an empty string.
		/// When the extra-info mapping is missing, sXml keeps the value the caller passed in.
		/// </summary>
		internal string ReadResult(ref string sXml)
		{
			string schemaFromDesigner = "";
			int dwSizeSchemaFromDesigner = 0;
#region Get Schema From Designer File Mapping
			{
				IntPtr ptrTemp = Marshal.StringToBSTR(DesignerSchemaLengthMappingName); // For Unicode
				IntPtr ptrFileMapping = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, ptrTemp);
				Marshal.FreeBSTR(ptrTemp);

				if (ptrFileMapping != IntPtr.Zero)
				{
					IntPtr ptrBuffer = MapViewOfFile(ptrFileMapping, FILE_MAP_ALL_ACCESS, 0, 0, 0);

					if (ptrBuffer != IntPtr.Zero)
					{
						int[] intBufferArray;
						intBufferArray = new int[1];

						Marshal.Copy(ptrBuffer, intBufferArray, 0, 1);
						dwSizeSchemaFromDesigner = intBufferArray[0];

						UnmapViewOfFile(ptrBuffer);
					}//end_of_if_ptrBuffer

					CloseHandle(ptrFileMapping);
				}//end_of_if_ptrFileMapping

				// A zero length means no schema was written, so the schema mapping is not looked
				// up at all.
				if (dwSizeSchemaFromDesigner != 0)
				{
					// Rebuilds the name of the schema mapping, which ends with its size rounded up
					// to the next whole granule. For a length of 1000 chars: 2*(1000+1)=2002
					// bytes, then 2002/65536*65536+65536 = 65536, so the name ends in "65536". A
					// byte count that is already an exact multiple still gains a granule: 65536
					// becomes 131072.
					uint dwFileMappingSize = (uint)(2 * (dwSizeSchemaFromDesigner + 1));
					dwFileMappingSize = dwFileMappingSize / AllocationGranularity * AllocationGranularity + AllocationGranularity;
					ptrTemp = Marshal.StringToBSTR(DesignerSchemaMappingName + dwFileMappingSize.ToString(CultureInfo.InvariantCulture)); // For Unicode
					ptrFileMapping = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, ptrTemp);
					Marshal.FreeBSTR(ptrTemp);

					if (ptrFileMapping != IntPtr.Zero)
					{
						IntPtr ptrBuffer = MapViewOfFile(ptrFileMapping, FILE_MAP_ALL_ACCESS, 0, 0, 0);

						if (ptrBuffer != IntPtr.Zero)
						{
							// Reads exactly the stored number of UTF-16 chars, so the text does
							// not depend on a terminating null.
							schemaFromDesigner = Marshal.PtrToStringUni(ptrBuffer, dwSizeSchemaFromDesigner);
							UnmapViewOfFile(ptrBuffer);
						}//ptrBuffer

						CloseHandle(ptrFileMapping);
					}//end_of_if_ptrFileMapping
				}//end_of_if_dwSizeSchemaFromDesigner
			}
#endregion

#region Get Extra Information From File Mapping
			{
				IntPtr ptrTemp = Marshal.StringToBSTR(DesignerExtraMappingName); // For Unicode
				IntPtr ptrFileMapping = OpenFileMapping(FILE_MAP_ALL_ACCESS, 0, ptrTemp);
				Marshal.FreeBSTR(ptrTemp);

				if (ptrFileMapping != IntPtr.Zero)
				{
					IntPtr ptrBuffer = MapViewOfFile(ptrFileMapping, FILE_MAP_ALL_ACCESS, 0, 0, 0);

					if (ptrBuffer != IntPtr.Zero)
					{
						// Unlike the schema, the options XML is read up to the first null char.
						sXml = Marshal.PtrToStringUni(ptrBuffer);
						UnmapViewOfFile(ptrBuffer);
					}//end_of_if_ptrBuffer

					CloseHandle(ptrFileMapping);
				}//end_of_if_ptrFileMapping
			}
#endregion

			return schemaFromDesigner;
		}//end_of_method_ReadResult

		/// <summary>
		/// Publishes three mappings for a new session: the schema XML; the component name with the
		/// schema length; and the options XML. It returns false without creating anything when the
		/// component-name mapping for the current id already exists. A null schema is treated as
		/// empty.
		/// </summary>
		internal bool CreateSharedMappings(string sPathName, string schemaOfDesigner, string sInfoXml)
		{
			if (schemaOfDesigner == null)
				schemaOfDesigner = "";

			if (IsServerRunning()) // Already Exists
				return false;

			// A new session id is taken only after the existence check, so that check uses the id
			// held before this call.
			this.uniqueName = DateTime.Now.Ticks.ToString();

			IntPtr ptrTemp = Marshal.StringToBSTR(SchemaMappingName); // For Unicode
			// The size is 2 bytes per UTF-16 char plus a terminating null. For example, a 500-char
			// schema gives 1002 bytes.
			intPtrNameShadow = CreateFileMapping(INVALID_HANDLE_VALUE, 0,
				PAGE_READWRITE, 0, (uint)(2 * (schemaOfDesigner.Length + 1)), ptrTemp);
			Marshal.FreeBSTR(ptrTemp);
			IntPtr ptrBufferNameShadow =
				MapViewOfFile(intPtrNameShadow, FILE_MAP_ALL_ACCESS, 0, 0, 0);
			IntPtr ptrSchemaOfDesigner = Marshal.StringToBSTR(schemaOfDesigner);
			// lstrcpynW copies at most Length+1 chars, including the null, which fits the size
			// computed above.
			lstrcpynW(ptrBufferNameShadow, ptrSchemaOfDesigner, schemaOfDesigner.Length + 1);
			Marshal.FreeBSTR(ptrSchemaOfDesigner);
			UnmapViewOfFile(ptrBufferNameShadow);

			ptrTemp = Marshal.StringToBSTR(ComponentMappingName); // For Unicode
			// 64 extra chars beyond the path leave room for the "/" separator, the length digits
			// and the terminator.
			intPtrPathShadow = CreateFileMapping(INVALID_HANDLE_VALUE, 0,
				PAGE_READWRITE, 0, (uint)(2 * (sPathName.Length + 64)), ptrTemp);
			Marshal.FreeBSTR(ptrTemp);
			IntPtr ptrBufferPathShadow =
				MapViewOfFile(intPtrPathShadow, FILE_MAP_ALL_ACCESS, 0, 0, 0);
			// Packs the component name and the schema's char count into one string, for example
			// "schemaDef1/1234". This lets the reader know how many chars to take from the schema
			// mapping.
			string strTemp = sPathName + "/" + schemaOfDesigner.Length.ToString(CultureInfo.InvariantCulture);
			IntPtr ptrTmp = Marshal.StringToBSTR(strTemp);
			lstrcpynW(ptrBufferPathShadow, ptrTmp, strTemp.Length + 1);
			Marshal.FreeBSTR(ptrTmp);
			UnmapViewOfFile(ptrBufferPathShadow);

			ptrTemp = Marshal.StringToBSTR(ComponentExtraMappingName); // For Unicode
			intPtrBufferShadow = CreateFileMapping(INVALID_HANDLE_VALUE, 0, PAGE_READWRITE, 0, (uint)MappingSize, ptrTemp);
			Marshal.FreeBSTR(ptrTemp);
			IntPtr ptrBufferBufferShadow =
				MapViewOfFile(intPtrBufferShadow, FILE_MAP_ALL_ACCESS, 0, 0, 0);
			IntPtr ptrInfoXml = Marshal.StringToBSTR(sInfoXml);
			// Copies the options XML up to its terminating null into the fixed-size mapping.
			lstrcpyW(ptrBufferBufferShadow, ptrInfoXml);
			Marshal.FreeBSTR(ptrInfoXml);
			UnmapViewOfFile(ptrBufferBufferShadow);

			return true;
		}

		/// <summary>
		/// Closes the schema and component-name handles and zeroes them. A second call does
		/// nothing, because of the zero checks.
		/// </summary>
		internal void ReleaseMappings()
		{
			if(intPtrNameShadow != IntPtr.Zero)
				CloseHandle(intPtrNameShadow);
			intPtrNameShadow = IntPtr.Zero;
			if(intPtrPathShadow != IntPtr.Zero)
				CloseHandle(intPtrPathShadow);
			intPtrPathShadow = IntPtr.Zero;
		}


		/// <summary>
		/// The mapping-name properties join a fixed prefix to the session id. They change whenever
		/// uniqueName changes, so names read before and after CreateSharedMappings differ.
		/// </summary>
		internal string SchemaMappingName
		{
			get
			{
				return SchemaKeyPrefix + uniqueName;
			}
		}//end_of_property_SchemaMappingName

		internal string ComponentMappingName
		{
			get
			{
				return ComponentNameKeyPrefix + uniqueName;
			}
		}//end_of_property_ComponentMappingName

		internal string StateMappingName
		{
			get
			{
				return StateKeyPrefix + uniqueName;
			}
		}//end_of_property_StateMappingName

		internal string DesignerSchemaMappingName
		{
			get
			{
				return DesignerSchemaKeyPrefix + uniqueName;
			}
		}//end_of_property_DesignerSchemaMappingName

		internal string DesignerSchemaLengthMappingName
		{
			get
			{
				return DesignerSchemaLengthKeyPrefix + uniqueName;
			}
		}//end_of_property_DesignerSchemaLengthMappingName

		internal string ComponentExtraMappingName
		{
			get
			{
				return ComponentExtraInfoKeyPrefix + uniqueName;
			}
		}//end_of_property_ComponentExtraMappingName

		internal string DesignerExtraMappingName
		{
			get
			{
				return DesignerExtraInfoKeyPrefix + uniqueName;
			}
		}//end_of_property_DesignerExtraMappingName


		/// <summary>
		/// The id passed to the designer process as its session argument.
		/// </summary>
		internal string CurrentSessionId
		{
			get
			{
				return uniqueName;
			}
		}//property CurrentSessionId
	}//end_of_SharedMemoryChannel

	/// <summary>
	/// Design-time support for a schema component. It offers a business-logic events form, a
	/// conversion wizard and selection of the logic components bound to the schema.
	/// </summary>
	public class SchemaComponentDesigner : C1DataComponentDesigner
	{
		/// <summary>
		/// Casts the designed component. A component that is not a SchemaBase throws
		/// InvalidCastException here.
		/// </summary>
		internal SchemaBase SchemaComponent
		{
			get
			{
				return (SchemaBase)Component;
			}
		}

		DesignerVerb _verbWizard;
		BusinessLogicForm _businessLogicForm;
		public SchemaComponentDesigner()
		{
		}

		/// <summary>
		/// Shows the conversion form through the editor service when the host provides one.
		/// Otherwise it falls back to a plain modal dialog.
		/// </summary>
		internal void ShowConversionWizard(object sender, EventArgs e)
		{
			IWindowsFormsEditorService edSvc =
				this.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			C1.Data.Design.ConversionWizard.ConversionForm f= new C1.Data.Design.ConversionWizard.ConversionForm();
			f.SchemaComponent = this.Component;
			if (edSvc != null)
			{
				edSvc.ShowDialog(f);
			}
			else
			{
				f.ShowDialog();
			}
		}

		/// <summary>
		/// Returns only the logic components of this schema that have a site, so unsited ones are
		/// left out of the list given to the host.
		/// </summary>
		public override System.Collections.ICollection AssociatedComponents
		{
			get
			{
				ArrayList al = new ArrayList();
				foreach(IComponent item in DesignTimeHelper.DefComponents(SchemaComponent))
				{
					if(item.Site != null)
						al.Add(item);
				}

				return al;
			}
		}//end_of_AssociatedComponents

		//--------------------------------------------------------------
		internal void ShowBusinessLogicForm(object sender, EventArgs e)
		{
			// Reuses the open form and brings it forward if there is one; otherwise it creates a
			// new one. In both cases the table and DataSetDef name lists are rebuilt from the
			// current schema, and they stay empty when the schema is null.
			if(_businessLogicForm != null)
				_businessLogicForm.Activate();
			else
				_businessLogicForm = new BusinessLogicForm();

			C1.Data.SchemaObjects.Schema schArrival = SchemaComponent.Schema;
			ArrayList tableNames = new ArrayList();
			ArrayList dataSetDefNames = new ArrayList();
			if(schArrival!=null)
			{
				foreach(C1.Data.SchemaObjects.Table item in schArrival.Tables)
				{
					tableNames.Add(item.Name);
				}
				foreach(C1.Data.SchemaObjects.Diagram item in schArrival.DataSetDefs)
				{
					dataSetDefNames.Add(item.Name);
				}
			}
			_businessLogicForm.ShowLists(this, Component.Site.Name, tableNames,dataSetDefNames);
			_businessLogicForm.Show();
		}//end_of_ShowBusinessLogicForm

		/// <summary>
		/// Selects the first logic component bound to the named object. A table name is matched
		/// against C1TableLogic.Table, and a DataSetDef name against C1DataSetLogic.DataSetDef when
		/// isDataSet is true. With no match, the selection is set to an empty list, which clears
		/// it.
		/// </summary>
		internal void SelectComponent(bool isDataSet, string objectName)
		{
			IComponent sc = null;
			foreach(IComponent item in DesignTimeHelper.DefComponents(SchemaComponent))
			{
				C1TableLogic tl = item as C1TableLogic;
				if(!isDataSet && tl != null && tl.Table == objectName)
				{
					sc = item;
					break;
				}
				C1DataSetLogic ds = item as C1DataSetLogic;
				if(isDataSet && ds != null && ds.DataSetDef == objectName)
				{
					sc = item;
					break;
				}
			}

			ISelectionService ss = base.Component.Site.GetService(typeof(ISelectionService)) as ISelectionService;
			ArrayList s = new ArrayList();
			if(sc != null)
				s.Add(sc);
			ss.SetSelectedComponents(s);
		}//end_of_SelectComponent

		//--------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// Closes the business-logic form only on an explicit dispose, before the base designer
			// is torn down.
			if (disposing)
			{
				CloseLogicForm();
			}
			base.Dispose(disposing);	
		}
		/// <summary>
		/// Closes the form and drops the reference, so the next ShowBusinessLogicForm creates a new
		/// one.
		/// </summary>
		internal void CloseLogicForm() 
		{
			if(_businessLogicForm!=null) _businessLogicForm.Close();
			_businessLogicForm=null;
		}

		/// <summary>
		/// The verb is created once and added only if missing, so asking for Verbs repeatedly does
		/// not add duplicate entries.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection dvs = base.Verbs;
				if(ConversionVerb == null)
					ConversionVerb = new DesignerVerb(DesignStrings.BusinessLogicEventsTitle, new EventHandler(ShowBusinessLogicForm));

				if(dvs.IndexOf(ConversionVerb) == -1)
					dvs.Add(ConversionVerb);

				return dvs;
			}
		}

		/// <summary>
		/// Holds the business-logic events verb, not the conversion wizard verb. The derived
		/// designer checks it to avoid adding that verb twice.
		/// </summary>
		internal DesignerVerb ConversionVerb
		{
			get
			{
				return _verbWizard;
			}
			set
			{
				_verbWizard = value;
			}
		}//end_of_property_ConversionVerb

		internal BusinessLogicForm LogicForm
		{
			get
			{
				return _businessLogicForm;
			}
			set
			{
				_businessLogicForm = value;
			}
		}
	}//end_of_class_SchemaComponentDesigner

	/// <summary>
	/// Designer for C1SchemaDef. It runs the external schema designer through a SharedMemoryChannel
	/// session and generates logic components from the schema's tables and DataSetDefs.
	/// </summary>
	public class SchemaDefDesigner : SchemaComponentDesigner
	{
		DesignerVerb verbReadFromSchema;
		DesignerVerb verbReadFromCode;
		DesignerVerb verbWizard;

		/// <summary>
		/// Polls the channel while a session is active and is set to null when the session ends.
		/// </summary>
		System.Windows.Forms.Timer _timer = null;
		/// <summary>
		/// Non-null exactly while a designer session is active. ShadowCopyFromSchema refuses to
		/// start a second one while it is set.
		/// </summary>
		SharedMemoryChannel _shadowCopy = null;

		public SchemaDefDesigner()
		{
		}// End of Constructor

		//---------------------------------------------------------------------
		//  Event Handler
		//---------------------------------------------------------------------
		internal void OpenInstallFolder(object sender, EventArgs e)
		{
			// Reads the install folder from the default value of a local-machine registry key. It
			// strips one trailing backslash and then adds one, so "dir\" and "dir" both become
			// "dir\". If the key or value is missing, the path is just "\".
			this.CloseLogicForm();

			string sPath = "";
			RegistryKey rkFrameworkKey = Registry.LocalMachine.OpenSubKey(DesignStrings.AssemblyFoldersRegistryKey, false);
			if(rkFrameworkKey != null)
			{
				object v = rkFrameworkKey.GetValue(null);
				if(v != null && v is string)
				{
					sPath = (string)v;
					if(sPath.Length > 0 && sPath[sPath.Length - 1] == '\\')
						sPath = sPath.Substring(0, sPath.Length - 1);
				}
			}
			sPath += "\\";
			ShadowCopyFromSchema(sPath);
		}//end_of_OpenInstallFolder

		/// <summary>
		/// Brings the logic components in the container in line with the schema. It destroys
		/// components that have no schema, or whose table or DataSetDef no longer exists, and
		/// creates one component for each table or DataSetDef that has none. All of this runs in
		/// one designer transaction.
		/// </summary>
		internal void GenerateComponents(object sender, EventArgs e)
		{
			C1.Data.SchemaObjects.Schema schArrival = SchemaComponent.Schema;
			// With no loaded schema, a C1SchemaRef reports that its definition is not open; any
			// other component just returns.
			if (schArrival == null)
			{
				C1SchemaRef csr = Component as C1SchemaRef;
				if (csr != null)
				{
					DesignTimeHelper.ReportDefNotOpen(csr);
				}
				return;
			}

			this.CloseLogicForm();
			IDesignerHost host = 
				base.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			// Grouping the destroys and creates in one transaction lets the host treat the whole
			// sync as one unit.
			DesignerTransaction transaction = host.CreateTransaction();
			ArrayList alTableSchemaFromComponent = new ArrayList(schArrival.Tables.Count);
			ArrayList alDataSetSchemaFromComponent = new ArrayList(schArrival.DataSetDefs.Count);
			ArrayList deleteComponents = new ArrayList();

			// Build Component List
			ComponentCollection componentsCol = this.Component.Site.Container.Components;
			foreach(IComponent item in componentsCol)
			{
				// We do nothing for the components that not refer to Schema Component or Schema Ref Component
				BaseLogic tempBaseLogic = item as BaseLogic;
				// Components bound to another schema are left alone. Only a BaseLogic with a null
				// Schema is queued for deletion here.
				if(tempBaseLogic == null || tempBaseLogic.Schema == null || 
					tempBaseLogic.Schema != this.SchemaDef)
				{
					if(tempBaseLogic != null && tempBaseLogic.Schema == null)
						deleteComponents.Add(tempBaseLogic);
					continue;
				}
				// A component of this schema stays false when its table or DataSetDef name is not
				// found, or when it is neither a C1TableLogic nor a C1DataSetLogic. In either case
				// it is deleted below.
				bool findTheComponent = false;
				if(tempBaseLogic is C1TableLogic)
				{
					string tableName = ((C1TableLogic)tempBaseLogic).Table;
					foreach(C1.Data.SchemaObjects.Table tbl in schArrival.Tables)
					{
						if(tbl.Name == tableName)
						{
							alTableSchemaFromComponent.Add(tbl);
							findTheComponent = true;
							break;
						}
					}
				}
				else if(tempBaseLogic is C1DataSetLogic)
				{
					string dataSetDefName = ((C1DataSetLogic)tempBaseLogic).DataSetDef;
					foreach(C1.Data.SchemaObjects.Diagram dia in schArrival.DataSetDefs)
					{
						if(dia.Name == dataSetDefName)
						{
							alDataSetSchemaFromComponent.Add(dia);
							findTheComponent = true;
							break;
						}
					}
				}// end if
				if(!findTheComponent)
					deleteComponents.Add(tempBaseLogic);
			}
			// Deletion happens after the scan, so the container's component collection is not
			// changed while it is being enumerated.
			foreach(IComponent item in deleteComponents)
			{
				host.DestroyComponent(item);
			}

			// Matches schema objects by reference against those found above. A table with no
			// matching component gets a new C1TableLogic with a unique name based on the table
			// name.
			foreach(C1.Data.SchemaObjects.Table tbl in schArrival.Tables)
			{
				bool findTheComponent = false;
				for(int i=0; i<alTableSchemaFromComponent.Count; i++)
					if(tbl == alTableSchemaFromComponent[i])
					{
						findTheComponent = true;
						break;
					}
				if(findTheComponent)
					continue;

				// We need to add a TableLogic Component into the container
				C1TableLogic c1Table = 
					(C1TableLogic)host.CreateComponent(typeof(C1TableLogic),
					DesignTimeHelper.GetUniqueTableLogicName(tbl.Name, componentsCol));
				// Sets the properties through property descriptors instead of assignment, so the
				// designer host sees the change the same way as an edit in the property grid.
				PropertyDescriptorCollection pdcCollection = TypeDescriptor.GetProperties(c1Table);
				pdcCollection["SchemaComponent"].SetValue(c1Table, this.SchemaComponent);
				pdcCollection["Table"].SetValue(c1Table, tbl.Name);
			}
			// The same matching and creation steps as for tables, this time for DataSetDefs and
			// C1DataSetLogic.
			foreach(C1.Data.SchemaObjects.Diagram dia in schArrival.DataSetDefs)
			{
				bool findTheComponent = false;
				for(int i=0; i<alDataSetSchemaFromComponent.Count; i++)
					if(dia == alDataSetSchemaFromComponent[i])
					{
						findTheComponent = true;
						break;
					}
				if(findTheComponent)
					continue;

				// We need to add a DataSetLogic Component into the container
				C1DataSetLogic c1DataSet = 
					(C1DataSetLogic)host.CreateComponent(typeof(C1DataSetLogic),
					DesignTimeHelper.GetUniqueDataSetLogicName(dia.Name, componentsCol));
				PropertyDescriptorCollection pdcCollection = TypeDescriptor.GetProperties(c1DataSet);
				pdcCollection["SchemaComponent"].SetValue(c1DataSet, this.SchemaComponent);
				pdcCollection["DataSetDef"].SetValue(c1DataSet, dia.Name);
			}

			transaction.Commit();
		}//end_of_GenerateComponents

		/// <summary>
		/// Gives a newly added schema definition its default DataObjectsAssemblyFlags. It skips
		/// components that SchemaDef returns as null.
		/// </summary>
		public override void OnSetComponentDefaults()
		{
			base.OnSetComponentDefaults ();
			C1SchemaDef schemaDef = SchemaDef;
			if(schemaDef == null)
				return;
			schemaDef.DataObjectsAssemblyFlags = DataObjectsAssemblyFlags.DataSetNamespaces | DataObjectsAssemblyFlags.StaticNameFields;
		}

		/// <summary>
		/// Inserts the verbs at fixed positions when there are enough entries, and appends them
		/// otherwise. For example, if base.Verbs yields [X, events]: schema designer goes to index
		/// 1, giving [X, schema, events]; Count 3&gt;2 puts create-components at index 2. The
		/// events verb is already present, because SchemaComponentDesigner.Verbs added it, and the
		/// wizard verb is appended last.
		/// </summary>
		public override DesignerVerbCollection Verbs
		{
			get
			{
				DesignerVerbCollection dvs = base.Verbs;
				if(verbReadFromSchema == null)
					verbReadFromSchema = new DesignerVerb(DesignStrings.SchemaDesignerTitle, new EventHandler(OpenInstallFolder));

				if(ConversionVerb == null)
					ConversionVerb = new DesignerVerb(DesignStrings.BusinessLogicEventsTitle, new EventHandler(ShowBusinessLogicForm));

				if(verbReadFromCode == null)
					verbReadFromCode = new DesignerVerb(DesignStrings.CreateBusinessLogicComponentsText, new EventHandler(GenerateComponents));

				if(verbWizard == null)
					verbWizard = new DesignerVerb(DesignStrings.ConversionWizardMenuText, new EventHandler(ShowConversionWizard));

				// The IndexOf checks keep repeated reads of Verbs from inserting the same verb
				// again.
				if(dvs.IndexOf(verbReadFromSchema) == -1)
				{
					if(dvs.Count>1) dvs.Insert(1,verbReadFromSchema);
					else dvs.Add(verbReadFromSchema);
				}

				if(dvs.IndexOf(verbReadFromCode) == -1)
				{
					if(dvs.Count>2) dvs.Insert(2,verbReadFromCode);
					else dvs.Add(verbReadFromCode);
				}

				if(dvs.IndexOf(ConversionVerb) == -1)
				{
					if(dvs.Count>3) dvs.Insert(3,ConversionVerb);
					else dvs.Add(ConversionVerb);
				}

				if(dvs.IndexOf(verbWizard) == -1)
				{
					dvs.Add(verbWizard);
				}
				return dvs;
			}
		}//end_of_Verb

		//---------------------------------------------------------------------
		//  Override Method
		//---------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// Releases any open session's mappings when the designer is disposed, so no handles
			// outlive it.
			if (disposing)
			{
				if(_shadowCopy != null)
					_shadowCopy.ReleaseMappings();
				_shadowCopy = null;
			}
			base.Dispose(disposing);
		}//end_of_Dispose

		//---------------------------------------------------------------------
		//  Private Method
		//---------------------------------------------------------------------
		private void ShadowCopyFromSchema(String runtimePath)
		{
			// Starts a designer session. It fills the shared mappings with the schema XML and
			// options XML, sets the state to Idle, writes a runtime config file if one is needed,
			// launches the executable with "remoting <session id>", and then starts polling. Any
			// failure during setup releases the mappings and is rethrown with a start-error
			// prefix.
			Cursor.Current = Cursors.WaitCursor;
			// Only one session is allowed per designer at a time.
			if(_shadowCopy != null)
				throw new System.Exception(DesignStrings.SchemaDesignerRunningMessage);
			_shadowCopy = new SharedMemoryChannel();
			try
			{
				DataLibraryOptions dlOptions = new DataLibraryOptions(this.Component);
				string schemaDllName = SchemaDllName;
				bool existFlag = File.Exists(schemaDllName);
				// When the assembly file does not exist yet, RecreateOnSave is turned off before
				// the options are sent to the designer.
				if(!existFlag && dlOptions.RecreateOnSave)
					dlOptions.RecreateOnSave = false;
				dlOptions.FullPathName = schemaDllName;
				if (existFlag) 
				{
					dlOptions.LoadVersionFromFile(schemaDllName);
				}
				// A false result means the mappings for this session id already exist, which is
				// treated as a designer that is already running.
				if(!_shadowCopy.CreateSharedMappings(this.Component.Site.Name, this.SchemaDef.SchemaXml, dlOptions.Xml))
					throw new System.Exception(DesignStrings.SchemaDesignerRunningMessage);
				// The state starts as Idle so that the first timer tick does not mistake a stale
				// value for a request.
				_shadowCopy.SendCommand(SharedMemoryChannel.ChannelState.Idle);

				// With more than one runtime installed and a newest runtime other than 1.0.3705, a
				// config file naming that runtime is written next to the executable. This happens
				// only if the file does not exist, and write failures are ignored.
				string clrVersion = ClrServices.NewestRuntimeVersion;
				if((clrVersion != "1.0.3705") && (ClrServices.InstalledRuntimesCount > 1))
				{
					FileInfo runtimeConfigFile = new FileInfo(runtimePath + DesignStrings.DesignerConfigFileName);
					if(! runtimeConfigFile.Exists)
					{
						try
						{
							StreamWriter procConfigFileWriter = runtimeConfigFile.CreateText();
							procConfigFileWriter.WriteLine("<?xml version =\"1.0\"?>");
							procConfigFileWriter.WriteLine("<configuration>");
							procConfigFileWriter.WriteLine("<startup>");
							procConfigFileWriter.WriteLine("<supportedRuntime version=\"v" + clrVersion + "\" />");
							procConfigFileWriter.WriteLine("</startup>");
							procConfigFileWriter.WriteLine("</configuration>");
							procConfigFileWriter.Flush();
							procConfigFileWriter.Close();
						}
						catch{}
					}//end_of_Check_Whether_Exists
				}//end_of_clrVersion_Check

				Process p = Process.Start(runtimePath + DesignStrings.DesignerExecutableName, "remoting " + _shadowCopy.CurrentSessionId);
			}
			catch(System.Exception e)
			{
				// Clears the session so that a later attempt is not blocked by the running check
				// above.
				_shadowCopy.ReleaseMappings();
				_shadowCopy = null;
				throw new System.Exception(DesignStrings.SchemaDesignerStartError+e.Message);
			}

			Cursor.Current = Cursors.Default;
			// Polls the state mapping every 200 ms on the UI thread.
			_timer = new System.Windows.Forms.Timer();
			_timer.Interval = 200;
			_timer.Tick += new EventHandler(OnTimerEvent);
			_timer.Enabled = true;
		}//end_of_ShadowCopyFromSchema()

		/// <summary>
		/// One poll step. On Requested or Completed it reads the reply, applies it or reports an
		/// empty schema, and writes Idle. On Closed or Completed it ends the session. Otherwise the
		/// timer is turned back on.
		/// </summary>
		private void OnTimerEvent(Object o, EventArgs e)
		{
			// The timer is turned off while the step runs, so ticks cannot re-enter while a
			// message box or the schema reload is pumping messages.
			_timer.Enabled = false;
			string guidCTypeCfgName="";
			if(_shadowCopy != null)
			{
				SharedMemoryChannel.ChannelState state = _shadowCopy.ReceiveCommand();
				// A Completed state both reloads and ends the session, so the designer's final
				// result is applied before the mappings are released.
				if(state == SharedMemoryChannel.ChannelState.Requested ||
					state == SharedMemoryChannel.ChannelState.Completed) // Do reloading
				{
					string schemaXml = _shadowCopy.ReadResult(ref guidCTypeCfgName);
					if(schemaXml==null || schemaXml.Length==0)
						MessageBox.Show(DesignStrings.SchemaNotSavedMessage, DesignStrings.DataObjectsTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					else
						this.ShadowCopyToSchema(schemaXml, guidCTypeCfgName);
					// Resetting to Idle keeps the same reply from being read again on the next
					// tick.
					_shadowCopy.SendCommand(SharedMemoryChannel.ChannelState.Idle);
				}//end_of_Do_Reloading

				if(state == SharedMemoryChannel.ChannelState.Closed ||
					state == SharedMemoryChannel.ChannelState.Completed)
				{
					_timer.Tick -= new EventHandler(OnTimerEvent);
					_timer = null;
					_shadowCopy.ReleaseMappings();
					_shadowCopy = null;
				}//end_of_End_Copy
			}//end_of_if_sharedMemoryhelper_Exists

			// Stays off once the session has ended, because _timer was set to null above.
			if(_timer!=null) _timer.Enabled = true;
		}//end_of_OnTimerEvent

		/// <summary>
		/// Applies the designer's result to the component. It sets SchemaXml between change
		/// notifications, refreshes the schema and updates the bound data adapters. It then
		/// installs the returned options and regenerates the assembly when RecreateOnSave is set.
		/// An options or generation failure is shown in a message box instead of being thrown.
		/// </summary>
		private void ShadowCopyToSchema(string schemaXml, String customTypeCfgXml)
		{
			if(schemaXml == null)
				schemaXml = "";
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				DesignTimeHelper.IncLastSchemaChangeTimestamp();
				IComponentChangeService changeSvc = base.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				// Raising Changing and Changed around the assignment lets the host record the
				// component as modified.
				changeSvc.OnComponentChanging(base.Component , null);
				this.SchemaDef.SchemaXml = schemaXml;
				DesignTimeHelper.RefreshSchema(this.SchemaDef);
				changeSvc.OnComponentChanged(base.Component, null, null, null);

				// For each table logic with a table name, copies the table's select command text
				// and type onto its adapter. This is done only when the adapter is a sited
				// Component with a SelectCommand and the table is a DbTable.
				foreach(IComponent item in DesignTimeHelper.DefComponents((SchemaBase)this.SchemaDef))
				{
					C1TableLogic tableLogic = item as C1TableLogic;
					if(tableLogic == null || tableLogic.Table.Length == 0)
						continue;
					IDbDataAdapter adapter = tableLogic.DataAdapter as IDbDataAdapter;
					if((adapter == null) || !(adapter is System.ComponentModel.Component) || (((IComponent)adapter).Site == null) || (adapter.SelectCommand == null))
						continue;
					C1.Data.SchemaObjects.Schema schEmu = (this.SchemaDef as SchemaBase).Schema;
					DbTable tbl = schEmu.Tables[tableLogic.Table] as DbTable;
					if(tbl == null)
						continue;
					adapter.SelectCommand.CommandText = tbl.SelectCommandText;
					adapter.SelectCommand.CommandType = ((tbl.SelectCommandType == CommandTypeEnum.StoredProcedure) ? CommandType.StoredProcedure : CommandType.Text);
				}
				// Called after SchemaXml is replaced, so the adapter table mappings follow the
				// refreshed schema.
				DesignTimeHelper.UpdateAdapterTableMappings(this.SchemaDef);

				string oldPath="";
				string oldName="";
				string oldGuidName="";
				try
				{
					// Only guidName is used from this call; oldPath and oldName are replaced by
					// the directory and file name from the new options' FullPathName.
					ResolveSchemaPaths(ref oldPath, ref oldName, ref oldGuidName);
					DataLibraryOptions newOptions = new DataLibraryOptions();
					newOptions.Xml = customTypeCfgXml;
					this.SchemaDef.DataLibraryOptions = newOptions;
					oldPath = Path.GetDirectoryName(newOptions.FullPathName);
					oldName = Path.GetFileName(newOptions.FullPathName);
					// The assembly is regenerated only when a directory can be taken from
					// FullPathName and RecreateOnSave is set.
					if(oldPath != null && oldPath.Length > 0 && newOptions.RecreateOnSave)
					{
						SchemaFileWriter g = new SchemaFileWriter(((SchemaBase)this.SchemaDef).Schema, this.SchemaDef, oldGuidName, oldPath, oldName, newOptions);
						g.GenerateAndCompileCodeFile();
					}//end_of_if_Recreate
				}
				catch(System.Exception e)
				{
					CultureInfo ci = CultureInfo.CurrentUICulture;
					MessageBox.Show( String.Format(ci, DesignStrings.AssemblyCreationError, oldName, oldPath, e.Message), DesignStrings.DataObjectsTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}// End of ShadowCopyToSchema

		/// <summary>
		/// Works out the data-objects assembly name from the root component's namespace and its
		/// folder from where the assembly manager type resolves. It returns the combined full path,
		/// and returns the bare file name when no type resolution service is available.
		/// </summary>
		internal string ResolveSchemaPaths(ref string oldPath, ref string oldName, ref string guidName)
		{
			ITypeResolutionService clrService = base.Component.Site.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
			IDesignerHost dh = base.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			String NameSpace = dh.RootComponentClassName;
			// Drops the last dotted segment, the class name, and adds the suffix. For example,
			// "A.B.Form1" gives "A.B" plus DataObjectsSuffix. A name with no dots gives the suffix
			// alone.
			string[] p = NameSpace.Split('.');
			guidName = "";
			for(int i=0; i<p.Length -1;i++)
				guidName += ((i>0 ? "." : "") + p[i]);
			guidName += DesignStrings.DataObjectsSuffix;
			oldPath="";
			oldName=guidName + DesignStrings.DllExtension;
			if(clrService == null)
				return oldName;
			Type type = clrService.GetType(DesignStrings.AssemblyManagerName, false);
			if(type != null)
				oldPath = clrService.GetPathOfAssembly(type.Assembly.GetName(false));
			if(oldPath != null && oldPath.Length > 0)
				oldPath = Path.GetDirectoryName(oldPath);
			// If the resolved folder sits inside a folder named "obj" (compared without regard to
			// case), that "obj" folder is used instead. For example, "proj\obj\Debug" becomes
			// "proj\obj".
			if(Directory.Exists(oldPath))
			{
				DirectoryInfo di = Directory.GetParent(oldPath);
				if(di != null && String.Compare(di.Name, "obj", true, CultureInfo.InvariantCulture) == 0)
					oldPath = di.FullName;
			}
			return Path.Combine(oldPath, oldName);
		}// End of function ResolveSchemaPaths

		//---------------------------------------------------------------------
		//  Private Property
		//---------------------------------------------------------------------
		internal C1SchemaDef SchemaDef
		{
			get
			{
				// Casts the designed component to C1SchemaDef, so it throws InvalidCastException
				// for any other component type.
				return (C1SchemaDef)this.Component;
			}
		}//end_of_SchemaDef

		/// <summary>
		/// True from the start of a session until the timer or Dispose releases it.
		/// </summary>
		internal bool IsChannelActive
		{
			get
			{
				return (_shadowCopy != null);
			}
		}//end_of_IsChannelActive

		/// <summary>
		/// The full assembly path from ResolveSchemaPaths. Its ref outputs are thrown away.
		/// </summary>
		private string SchemaDllName
		{
			get
			{
				string sOldPath="";
				string sOldName="";
				string sGuidName = "";
				return ResolveSchemaPaths(ref sOldPath, ref sOldName, ref sGuidName);
			}
		}//end_of_SchemaDllName
	}// End of Class SchemaDefDesigner
}// End Of C1.Data.Design Namespace
