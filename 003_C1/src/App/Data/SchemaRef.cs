using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Globalization;
using System.Resources;
using System.Reflection;
using C1.Data.SchemaObjects;
using C1.Util.Localization;

namespace App.Data
{
	#region SchemaClassAttribute

	/// <summary>
	/// Marks a field or property in a C1 data component (C1TableLogic, for example) used to <see cref="Save"/> data with information defining 
	/// the relevant schema class.
	/// </summary>
	/// <remarks>
	/// <para>The <see cref="SchemaClassAttribute"/> is similar to the <see cref="DataClassAttribute"/>. 
	/// Both are Visual Studio .NET “round-tripping” attributes that make sure that when
	/// a data component is re-loaded after editing, it will still have its properties.</para>
	/// <para>The <see cref="SchemaClassAttribute"/>, however, is used with fields/properties that contain 
	/// references to classes derived from <see cref="SchemaBase"/> as you can see in the sample below. 
	/// </para>
	/// <para>When this attribute is applied, schema information about the relevant schema class is stored 
	/// when the Designer serializes the component, and the schema information is used to restore the schema
	/// class during deserialization.</para>
	/// </remarks>
	/// <example>
	/// Using the SchemaClassAttribute:
	/// <code>
	/// class MyComponent: Component, ISchema
	/// {
	/// private MySchema _schema = new MySchema;
	/// 
	/// [SchemaClass(typeof(MySchema))]
	/// public MySchema Schema
	/// {
	///   get { return _schema;}
	///   set 
	///   {
	///     _schema = value;
	///   }
	/// }
	/// }
	/// </code>
	/// </example>
	/// <exclude/>
	[AttributeUsage( AttributeTargets.Assembly )]
	[ComVisible( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	public sealed class SchemaClassAttribute : System.Attribute
	{
		private Type _type;
		/// <summary>
		/// Initializes a new instance of the <see cref="SchemaClassAttribute"/> class.
		/// </summary>
		/// <param name="schemaClass"></param>
		public SchemaClassAttribute(System.Type schemaClass)
		{
			this._type = schemaClass;
		}

		/// <summary>
		/// Gets the type of the schema class.
		/// </summary>
		/// <value>The type of the schema class used by the designer.</value>
		public System.Type SchemaClass
		{
			get
			{
				return _type;
			}
		}
	}

	/// <summary>
	/// Marks a field or property in a C1 data component (C1TableLogic, for example) used to <see cref="Save"/> data with information defining 
	/// the relevant remote service class.
	/// </summary>
	/// <remarks>
	/// <para>The <see cref="RemoteServiceClassAttribute"/> is similar to the <see cref="DataClassAttribute"/>. 
	/// Both are Visual Studio .NET “round-tripping” attributes that make sure that when
	/// a data component is re-loaded after editing, it will still have its properties.</para>
	/// <para>The <see cref="RemoteServiceClassAttribute"/>, however, is used with fields/properties that contain 
	/// references to classes derived from <see cref="MarshalByRefObject"/> or <see cref="ServicedComponent"/>.
	/// This signals that the object in question is being used remotely, either using .NET 
	/// remoting or COM+ with an Enterprise Services object. 
	/// When this attribute is applied, extra information about the type on that the object represents is serialized
	/// with the object so that the relevant proxy can be recreated later.</para>
	/// <para>Thus, if this attribute is applied to a field whose value, for example, is an object ref received from
	/// a call to <c>Activator.GetObject</c>, the object will be identified as being an object ref to a type 
	/// <see cref="DataSvcProxy.DataSvcProxy"/>, and it will fetch the object ref from the metadata and assign it to the field
	/// when the object is rehydrated against the object. </para>
	/// </remarks>
	/// <example>
	/// Using the RemoteServiceClassAttribute:
	/// <code>
	/// class MyComponent: Component, ISchema
	/// {
	/// private DataSvcProxy remoteService = (DataSvcProxy) Activator.GetObject(typeof(DataSvcProxy), 
	///   @"tcp://localhost:8080/c1datarsvc");
	/// 
	/// [RemoteServiceClass(typeof(DataSvcProxy))]
	/// public DataSvcProxy RemoteService
	/// {
	///   get { return remoteService;}
	///   set 
	///   {
	///     remoteService = value;
	///   }
	/// }
	/// }
	/// </code>
	/// </example>
	/// <exclude/>
	[AttributeUsage( AttributeTargets.Assembly )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	[ComVisible( false )]
	public sealed class RemoteServiceClassAttribute : System.Attribute
	{
		private Type _type;

		/// <summary>
		/// 		Initializes a new instance of the <see cref="RemoteServiceClassAttribute"/> class.
		/// </summary>
		/// <param name="serviceClass"></param>
		public RemoteServiceClassAttribute(System.Type serviceClass)
		{
			this._type = serviceClass;
		}

		/// <summary>
		/// Gets the type of the C1 data service used for the remoting proxy.
		/// </summary>
		/// <value>The type of the remote service class used by the designer.</value>
		public System.Type RemoteServiceClass
		{
			get
			{
				return _type;
			}
		}
	}

	#endregion

	#region DataClassAttribute

	/// <summary>
	/// Marks a field or property in a C1 data component (C1TableLogic, for example) used to <see cref="C1TableLogic.Save"/> data with information defining 
	/// the relevant data class. This is used by the Visual Studio .NET designer in order to "round trip" the component, 
	/// so that the component's properties can be restored during deserialization.
	/// </summary>
	/// <remarks>The <c>DataClassAttribute</c> is used in the same way as most of the other .NET attributes, which is 
	/// to say that it is just another "decoration". Applying this attribute to a data component inscribes the metadata
	/// about the data types used so that the Visual Studio .NET Designer can serialize the component, un-load it,
	/// and re-load it again without losing properties. The Designer generates MSIL which actually sets (through metadata)
	/// the <see cref="Type"/> parameter.
	/// </remarks>
	/// <example>
	/// Usage of the <see cref="DataClassAttribute"/>:
	/// <code>
	/// private class CustomersData
	///		{
	///			[DataClass(typeof(object[]))]
	///			internal object[] Data = null;
	///		}
	/// </code>
	/// </example>
	/// <exclude/>
	[AttributeUsage( AttributeTargets.Assembly, Inherited=false, AllowMultiple=true )]
	[ComVisible( false )]
	[EditorBrowsable( EditorBrowsableState.Never )]
	public sealed class DataClassAttribute : System.Attribute
	{
		private Type _type;

		/// <summary>
		/// 		Initializes a new instance of the <see cref="DataClassAttribute"/> class.
		/// </summary>
		/// <param name="dataClass"></param>
		public DataClassAttribute(System.Type dataClass)
		{
			this._type = dataClass;
		}

		/// <summary>
		/// Gets the type of the data property. 
		/// </summary>
		/// <value>The type of the data class used by the designer.</value>
		public System.Type DataClass
		{
			get
			{
				return this._type;
			}
		}
	}

	#endregion

	#region SchemaBase, AdapterLogicBase

	/// <summary>
	/// Base class for Schema property holders
	/// </summary>
	/// <exclude/>
	public abstract class SchemaBase : BaseComponent
	{
		#region OWNED COMPONENTS

		private ArrayList _children = new ArrayList();

		internal void AddComponent(Component c)
		{
			// Skips duplicates, so each component appears in the list at most once.
			if(this._children.IndexOf(c) == -1)
				this._children.Add(c);
		}

		internal void RemoveComponent(Component c)
		{
			if(this._children.IndexOf(c) != -1)
				this._children.Remove(c);
		}

		internal C1TableLogic FindTableLogic(string table)
		{
			foreach(Component c in this.Components)
			{
				C1TableLogic p = c as C1TableLogic;
				// Returns the first match in insertion order. If two logic components share a
				// table, only the first one is ever found.
				if(p != null && p.Table == table)
					return p;
			}
			return null;
		}

		internal C1DataSetLogic FindDataSetLogic(string name)
		{
			foreach(Component c in this.Components)
			{
				C1DataSetLogic p = c as C1DataSetLogic;
				if(p != null && p.DataSetDef == name)
					return p;
			}
			return null;
		}

		/// <summary>
		/// Gets the child components.
		/// </summary>
		/// <value>The child components.</value>
		internal System.Collections.ICollection Components
		{
			get{return this._children;}
		}

		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// Initializes a new instance of the <see cref="SchemaBase"/> class.
		/// </summary>
		protected SchemaBase()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SchemaBase"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected SchemaBase(IComponent owner)
		{
			this._owner = owner;
		}

		#endregion

		#region DESIGN MODE

		internal bool IsInDesignMode
		{
			get
			{
				// Reports design mode when either this component or its owner is sited in a
				// designer, or when a data set in a designer marked it. With no owner, or an owner
				// without a site, only this component's own flags count.
				if(this.DesignMode || this._isDesignTime) return true;
				if(this._owner == null || this._owner.Site == null) return false;
				return this._owner.Site.DesignMode;
			}
		}

		private bool _isDesignTime;

		/// <summary>
		/// Set on a schema definition that a data set in a designer took from a data library, since
		/// that schema definition is not sited itself.
		/// </summary>
		internal bool IsDesignTime
		{
			get { return this._isDesignTime; }
			set { this._isDesignTime = value; }
		}
		#endregion

		#region SCHEMA PROPERTY
		/// <summary>
		/// Gets or sets a reference to an object of the <see cref="Schema"/> class, which represents database schema
		/// for the component.
		/// </summary>
		/// <value>The schema.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[LocalizedCategory("Schema")]
		public abstract C1.Data.SchemaObjects.Schema Schema
		{
			get;
			set;
		}
		#endregion

		private IComponent _owner;

		/// <summary>
		/// Gets the owner of the component.
		/// </summary>
		/// <value>The owner.</value>
		protected internal IComponent Owner
		{
			get{return this._owner;}
		}
	}

	/// <summary>
	/// A schema class that is generated by the Visual Studio .NET designer as a child of a <see cref="Component"/> 
	/// or <see cref="ServicedComponent"/> (or other subclass like <c>Windows.Form</c>) which can serve to implement
	/// an "Advanced" adapter.
	/// </summary>
	[ToolboxBitmap(typeof(C1SchemaRef))]
	[Designer("C1.Data.Design.SchemaComponentDesigner, C1.Data.Design")]
	public class C1SchemaRef : SchemaBase
	{
		#region CONSTRUCTORS

		/// <summary>
		/// Initializes a new instance of the <see cref="C1SchemaRef"/> class.
		/// </summary>
		public C1SchemaRef()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1SchemaRef"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1SchemaRef(IComponent owner) : base(owner)
		{
		}
		#endregion

		#region REFERENCED SCHEMA

		private C1SchemaDef _schema;

		//finds the component of the same name in one of the open designers
		internal C1SchemaDef ResolveSchemaDef(bool showWarnings)
		{
			// Clears any earlier match first, so a failed lookup leaves no stale reference behind.
			this._schema = null;
			// Gives up before using the site when the name is empty. An empty name therefore never
			// matches a component.
			if(this._schemaName.Length == 0) return null;
			if(this.Site == null) return null;

			IDesignerEventService service = this.Site.GetService(typeof(IDesignerEventService)) as IDesignerEventService;
			if(service == null) return null;

			foreach(IDesignerHost host in service.Designers)
			{
				//now I have an IDesignerHost for one of the designers, get its container
				IContainer container = host.Container;
				if(container == null) continue;
				// Stops scanning a container as soon as a match is found. The outer loop still
				// visits the remaining designers, but the check here skips their components, so
				// the first match in designer order wins.
				for(int i=0; this._schema == null && i<container.Components.Count; i++)
				{
					C1SchemaDef s = container.Components[i] as C1SchemaDef;
					// Components with no site are skipped, because the match is by site name.
					if(s == null || s.Site == null) continue;
					if(s.Site.Name == this._schemaName)
						this._schema = s;
				}
			}
			if(this._schema == null)
			{
				// The warning appears only in design mode, where a message box can be shown.
				if(showWarnings && this.IsInDesignMode) ShowNotFoundMessage();
			}
			return this._schema;
		}

		internal void ShowNotFoundMessage()
		{
			// Needs a site. The caller has already returned early when Site is null.
			MessageBox.Show(this.Site.Name + ": " + DataObjectsResources.SchemaDefClassName + " component " + this._schemaName + " not found in the open documents", DataObjectsResources.C1DataObjectsCaption);
		}

		#endregion
		#region SCHEMADEF NAME PROPERTY

		private string _schemaName = "";

		/// <summary>
		/// Returns or sets the name of the <see cref="C1SchemaDef"/> component referred to by this component.
		/// </summary>
		/// <value></value>
		[LocalizedCategory("Schema")]
		[LocalizedDescription("C1SchemaRef.SchemaDef", "Returns or sets the name of the C1SchemaDef component referred to by this component.")]
		[Editor("C1.Data.Design.SchemaNameEditor, C1.Data.Design", typeof(UITypeEditor))]
		public string SchemaDef
		{
			get{return this._schemaName;}
			// Every assignment looks the schema up again without a warning. Setting a name that
			// cannot be found clears the cached schema.
			set{this._schemaName = value; this.ResolveSchemaDef(false);}
		}
		#endregion
		#region INTERNAL SCHEMA ACCESS

		internal C1SchemaDef ResolvedSchemaDef
		{
			get
			{
				// A null cache starts a new lookup on every read, so a name that never resolves
				// costs a full designer scan each time it is read.
				if(this._schema == null)
					this.ResolveSchemaDef(false);
				return this._schema;
			}
		}
		#endregion

		#region SCHEMA PROPERTY

		/// <summary>
		/// Returns the <see cref="C1.Data.SchemaObjects.Schema"/> object of the <see cref="C1SchemaDef"/> component referred to by this component.
		/// </summary>
		/// <value>The schema.</value>
		[LocalizedDescription("C1SchemaRef.Schema", "Returns the Schema object of the C1SchemaDef component referred to by this component.")]
		public override Schema Schema
		{
			get
			{
				C1SchemaDef schema = this.ResolvedSchemaDef;
				if(schema == null) return null;
				return schema.Schema;
			}
			// The schema always comes from the referenced definition, so assignments are ignored.
			set{}
		}
		#endregion
	}

	#endregion
}

namespace C1.Data.Design
{
	/// <summary>
	/// Exchanges the designer state and schema information between processes through named shared memory.
	/// </summary>
	internal class SharedStateBridge
	{
		/// <summary>
		/// The Windows allocation granularity. Mapping sizes in WriteSchemaInfo are rounded to it.
		/// </summary>
		internal const uint AllocationGranularity=65536;
		internal const string SchemaFromComponentKey="C1DataSchemaDefDesignerSchemaFromComponent";
		internal const string ComponentNameKey="C1DataSchemaDefDesignerComponentName";
		internal const string StateKey="C1DataSchemaDefDesignerState";
		internal const string SchemaFromDesignerKey="C1DataSchemaDefDesignerSchemaFromDesigner";
		internal const string SchemaFromDesignerLengthKey="C1DataSchemaDefDesignerSchemaFromDesignerLength";
		internal const string SchemaExtraInfoFromComponentKey="C1DataSchemaDefDesignerSchemaExtraInformationFromComponent";
		internal const string SchemaExtraInfoFromDesignerKey="C1DataSchemaDefDesignerSchemaExtraInformationFromDesigner";
		/// <summary>
		/// Not used by any code in this file.
		/// </summary>
		internal const int ProtocolCode=10384;

		/// <summary>
		/// Creates an instance whose shared memory names carry no suffix.
		/// </summary>
		internal SharedStateBridge()
		{
		}
		/// <summary>
		/// Creates an instance whose shared memory names
		/// are suffixed with the given ticks.
		/// </summary>
		internal SharedStateBridge(string ticks)
		{
			this.syncTicks=ticks;
		}

		/// <summary>
		/// Appended to every mapping name, so bridges built with different ticks never see each
		/// other's data. The default empty suffix uses the bare names.
		/// </summary>
		private string syncTicks="";

		/// <summary>
		/// Checks whether the component name mapping exists.
		/// </summary>
		/// <returns></returns>
		internal bool MappingExists()
		{
			// Opens the mapping only to test that it exists and closes the handle at once. Only
			// read access is asked for.
			IntPtr pTag=Marshal.StringToBSTR(ComponentNameKeyName);
			IntPtr hView=OpenFileMapping(FILE_MAP_READ,0,pTag);
			Marshal.FreeBSTR(pTag);
			if(hView!=IntPtr.Zero)
			{
				CloseHandle(hView);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Stores the current state.
		/// </summary>
		/// <param name="value">The state to publish.</param>
		internal void SetState(DesignState value)
		{
			IntPtr pTag=Marshal.StringToBSTR(StateKeyName);
			// Uses the same paging-file backing as the other mappings. 64 bytes is enough for the
			// single int written here. The mapping handle stays open after the view is released,
			// so the named mapping lasts as long as this process keeps it.
			IntPtr hFileMap=CreateFileMapping(uint.MaxValue,0,PAGE_READWRITE,0,64,pTag);
			Marshal.FreeBSTR(pTag);

			IntPtr hView=MapViewOfFile(hFileMap,FILE_MAP_ALL_ACCESS,0,0,0);
			int[] pData=new int[]{(int)value};
			Marshal.Copy(pData,0,hView,1);

			UnmapViewOfFile(hView);
		}
		internal DesignState GetState()
		{
			IntPtr pTag=Marshal.StringToBSTR(StateKeyName);
			IntPtr hFileMap=OpenFileMapping(FILE_MAP_ALL_ACCESS,0,pTag);
			Marshal.FreeBSTR(pTag);

			// If no state mapping is open under this name, the caller gets Closed.
			if(hFileMap==IntPtr.Zero)
				return DesignState.Closed;

			IntPtr hView=MapViewOfFile(hFileMap,FILE_MAP_ALL_ACCESS,0,0,0);
			int[] pData=new int[1];
			// Reads exactly one int, the value that SetState writes.
			Marshal.Copy(hView,pData,0,1);

			UnmapViewOfFile(hView);
			CloseHandle(hFileMap);

			// Any int is cast to DesignState without checking. A value outside 0 to 3 comes back
			// as an undefined member.
			return (DesignState)pData[0];
		}
		internal void ReadSchemaInfo(ref string pathAndFile, ref string code, ref string extra)
		{
			pathAndFile="";
			code=null;
			int codeLength=0;

			//retrieve component name from the shared memory
			IntPtr pTag=Marshal.StringToBSTR(ComponentNameKeyName);
			IntPtr hFileMap=OpenFileMapping(FILE_MAP_ALL_ACCESS,0,pTag);
			Marshal.FreeBSTR(pTag);

			IntPtr hView;
			if(hFileMap!=IntPtr.Zero)
			{
				hView=MapViewOfFile(hFileMap,FILE_MAP_ALL_ACCESS,0,0,0);
				if(hView!=IntPtr.Zero)
				{
					// The mapping is read as "path/length", a null-terminated UTF-16 string. A
					// path that contains '/' is split at its first slash, so the remaining pieces
					// are lost.
					string bytes=Marshal.PtrToStringUni(hView);
					Char[] sep={'/'};
					string[] toks=bytes.Split(sep);
					if(toks.Length>=1)
						pathAndFile=toks[0];
					if(toks.Length>=2)
						codeLength=Convert.ToInt32(toks[1],CultureInfo.InvariantCulture);

					UnmapViewOfFile(hView);
				}
				CloseHandle(hFileMap);
			}

			//now extract the code
			if(codeLength!=0)
			{
				pTag=Marshal.StringToBSTR(SchemaFromComponentKeyName);
				hFileMap=OpenFileMapping(FILE_MAP_ALL_ACCESS,0,pTag);
				Marshal.FreeBSTR(pTag);

				if(hFileMap!=IntPtr.Zero)
				{
					hView=MapViewOfFile(hFileMap,FILE_MAP_ALL_ACCESS,0,0,0);
					if(hView!=IntPtr.Zero)
					{
						// Reads exactly codeLength characters, so the schema text may contain
						// embedded nulls.
						code=Marshal.PtrToStringUni(hView,codeLength);
						UnmapViewOfFile(hView);
					}
					CloseHandle(hFileMap);
				}
			}

			//and extract the extra information
			pTag=Marshal.StringToBSTR(SchemaExtraInfoFromComponentKeyName);
			hFileMap=OpenFileMapping(FILE_MAP_ALL_ACCESS,0,pTag);
			Marshal.FreeBSTR(pTag);
			if(hFileMap!=IntPtr.Zero)
			{
				hView=MapViewOfFile(hFileMap,FILE_MAP_ALL_ACCESS,0,0,0);
				if(hView!=IntPtr.Zero)
				{
					extra=Marshal.PtrToStringUni(hView);
					UnmapViewOfFile(hView);
				}
				CloseHandle(hFileMap);
			}
		}

		internal void WriteSchemaInfo(string pathAndFile, string code)
		{
			//put the filename into one file mapping
			//be sure to align by the 65536 boundary
			uint sz=(uint)((pathAndFile.Length+1)*2);
			// Rounds the byte count of the path plus its terminator down to a 64 KB multiple and
			// then adds one more block, so the mapping is never smaller than the text. Even an
			// exact multiple gets an extra block: 65536 bytes becomes 131072, and 10 bytes becomes
			// 65536.
			sz=sz/65536*65536+65536;

			// The mapping name carries the rounded size, so a reader must compute the same size
			// from the same path to open it. Adding the size also makes paths in different size
			// classes land in different mappings.
			IntPtr pTag=Marshal.StringToBSTR(SchemaFromDesignerKeyName + sz.ToString(CultureInfo.InvariantCulture));
			// Passing uint.MaxValue as the file handle backs the mapping with the paging file
			// instead of a disk file. If a mapping with this name already exists, it is opened and
			// its size is kept.
			IntPtr hFileMap=CreateFileMapping(uint.MaxValue,0,PAGE_READWRITE,0,sz,pTag);
			Marshal.FreeBSTR(pTag);
			IntPtr hView=MapViewOfFile(hFileMap,FILE_MAP_ALL_ACCESS,0,0,0);
			IntPtr pPath=Marshal.StringToBSTR(pathAndFile);
			// The limit counts the terminator, so the whole path plus its trailing null is copied.
			// The mapping was sized for the same count.
			lstrcpynW(hView,pPath,pathAndFile.Length+1);
			Marshal.FreeBSTR(pPath);
			UnmapViewOfFile(hView);
			
			//now, the number of chars to read
			pTag=Marshal.StringToBSTR(SchemaFromDesignerLengthKeyName);
			hFileMap=CreateFileMapping(uint.MaxValue,0,PAGE_READWRITE,0,64,pTag);
			Marshal.FreeBSTR(pTag);

			hView=MapViewOfFile(hFileMap,FILE_MAP_ALL_ACCESS,0,0,0);
			// Stores the path length in characters, without the terminator. It does not store the
			// code length.
			int[] pData=new int[]{pathAndFile.Length};
			Marshal.Copy(pData,0,hView,1);

			UnmapViewOfFile(hView);

			//now the code
			//put the code to another file mapping
			//be sure to align by the 65536 boundary
			uint codeSize=(uint)(((code==null?0:code.Length)+1)*2);
			// Uses the same rounding as the path mapping. A 100-character code string is 202 bytes
			// and rounds to 65536.
			codeSize=codeSize/AllocationGranularity*AllocationGranularity+AllocationGranularity;
			// Keeps the code mapping at least as large as the path mapping.
			if(codeSize<sz)
				codeSize=sz;
			// The code goes under the extra-information name, not the schema-from-designer name.
			// The schema-from-designer name, plus a size suffix, holds only the path.
			pTag=Marshal.StringToBSTR(SchemaExtraInfoFromDesignerKeyName);
			hFileMap=CreateFileMapping(uint.MaxValue,0,PAGE_READWRITE,0,codeSize,pTag);
			Marshal.FreeBSTR(pTag);
			hView=MapViewOfFile(hFileMap,FILE_MAP_ALL_ACCESS,0,0,0);
			IntPtr pCode=Marshal.StringToBSTR(code);
			// If code is null, StringToBSTR gives a null pointer, and what lstrcpyW then writes
			// depends on that API.
			lstrcpyW(hView,pCode);
			Marshal.FreeBSTR(pCode);
			UnmapViewOfFile(hView);
		}

		// Imports and constants
		private const uint PAGE_READWRITE=0x04;
		private const uint FILE_MAP_READ=0x0004;
		private const uint FILE_MAP_ALL_ACCESS=0x000f001f;

		/// <summary>
		/// Same numbering as the component side's SharedMemoryChannel.ChannelState: the state is
		/// one int in the state mapping.
		/// </summary>
		internal enum DesignState : int
		{
			Idle,
			Requested,
			Closed,
			Completed
		}

		[DllImport("Kernel32.dll", CharSet=CharSet.Unicode)] 
		private static extern IntPtr CreateFileMapping(
			uint hFile,      // Handle to file to map. 
			uint lpAttributes, //security attributes
			uint flProtect,    // Page protection.
			uint dwMaximumSizeHigh, // High-order 32 bits of object size.
			uint dwMaximumSizeLow,  // Low-order 32 bits of object size.
			IntPtr lpName     // Name of file-mapping object.
			);
		
		[DllImport ("Kernel32.dll", CharSet=CharSet.Unicode)] 
		private static extern IntPtr OpenFileMapping(uint dwAccess, int bInheritHandle, IntPtr lpName);

		[DllImport("Kernel32.dll", CharSet=CharSet.Unicode)] 
		private static extern IntPtr MapViewOfFile(IntPtr hFileMapping, uint dwDesiredAccess,uint dwOffsetHigh, uint dwOffsetLow, uint dwNumberOfBytesToMap);

		[DllImport("Kernel32.dll", CharSet=CharSet.Unicode)] 
		private static extern int UnmapViewOfFile(IntPtr pvBaseAddress);

		[DllImport("Kernel32.dll", CharSet=CharSet.Unicode)]  
		private static extern int CloseHandle(IntPtr hFile);

		[DllImport("Kernel32.dll", CharSet=CharSet.Unicode)] 
		private static extern IntPtr lstrcpynW(IntPtr lpString1,IntPtr lpString2,int iMaxLength);

		[DllImport("Kernel32.dll", CharSet=CharSet.Unicode)] 
		private static extern IntPtr lstrcpyW(IntPtr lpString1,IntPtr lpString2);


		internal string SchemaFromComponentKeyName
		{
			get{return "C1DataSchemaDefDesignerSchemaFromComponent" + syncTicks;}
		}
		internal string ComponentNameKeyName
		{
			get{return "C1DataSchemaDefDesignerComponentName" + syncTicks;}
		}
		internal string StateKeyName
		{
			get{return "C1DataSchemaDefDesignerState" + syncTicks;}
		}
		internal String SchemaFromDesignerKeyName
		{
			get{return "C1DataSchemaDefDesignerSchemaFromDesigner" + syncTicks;}
		}
		internal String SchemaFromDesignerLengthKeyName
		{
			get{return "C1DataSchemaDefDesignerSchemaFromDesignerLength" + syncTicks;}
		}
		internal String SchemaExtraInfoFromComponentKeyName
		{
			get{return "C1DataSchemaDefDesignerSchemaExtraInformationFromComponent" + syncTicks;}
		}
		internal String SchemaExtraInfoFromDesignerKeyName
		{
			get{return "C1DataSchemaDefDesignerSchemaExtraInformationFromDesigner" + syncTicks;}
		}

		internal string KeySuffix
		{
			get{return this.syncTicks;}
		}
	}

}
