/*
 * Wraps an ActiveX designer control in a Windows Forms AxHost so managed code can read and change
 * its display and data options and save a report. The constructor hands the class id to AxHost,
 * which creates the COM object; AxHost then calls AttachInterfaces, which casts the object from
 * GetOcx to ICRDesignerCtrl and keeps it in ocx. Every property accessor and SaveReport forwards
 * straight to ocx, after first checking that it is non-null, and otherwise throws
 * InvalidActiveXStateException naming the member and the kind of access. Members therefore work
 * only once the control has been created and attached; before that, or if the cast failed, every
 * call throws.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using CRDESIGNERCTRLLib;

namespace AxCRDESIGNERCTRLLib
{
    /// <summary>
    /// DesignTimeVisible lets the form designer show the control, and the ClsidAttribute carries
    /// the same class id that the constructor passes to AxHost; keep the two strings identical.
    /// </summary>
    [DesignTimeVisible(true)]
    [System.Windows.Forms.AxHost.ClsidAttribute("{2a3a1c00-f9db-11d3-808e-00a0c9dac83f}")]
    public class AxCRDesignerCtrl : System.Windows.Forms.AxHost
    {
        /// <summary>
        /// Typed handle to the COM object, set only in AttachInterfaces; it stays null until the
        /// ActiveX instance exists, and every member below tests it before forwarding a call.
        /// </summary>
        ICRDesignerCtrl ocx;
        /// <summary>
        /// AxHost uses this class id string to create the ActiveX instance, so the control cannot
        /// be built without the matching COM class registered on the machine.
        /// </summary>
        public AxCRDesignerCtrl() : base("2a3a1c00-f9db-11d3-808e-00a0c9dac83f") {}
        
                /// <summary>
                /// Hidden serialization keeps the designer from writing this value into generated
                /// code, so the value lives only in the COM object; the same attribute is on every
                /// property here, and DispId ties the property to the COM dispatch member of that
                /// number.
                /// </summary>
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(1)]
        public virtual bool DisplayFieldView  {
            // The getter throws PropertyGet and the setter throws PropertySet, so callers can tell
            // which kind of access failed when the control is not attached.
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayFieldView", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                // Returns whatever the COM object reports; no value is cached on the managed side,
                // so each read crosses into the ActiveX control.
                return ocx.DisplayFieldView;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayFieldView", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                // The value goes straight to the COM object with no checking here; any rejection
                // comes from the control itself.
                ocx.DisplayFieldView = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(2)]
        public virtual bool DisplayToolbar  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayToolbar", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.DisplayToolbar;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayToolbar", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.DisplayToolbar = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(3)]
        public virtual bool UseIndexForSpeed  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UseIndexForSpeed", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.UseIndexForSpeed;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UseIndexForSpeed", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.UseIndexForSpeed = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(4)]
        public virtual bool TranslateDosStrings  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TranslateDosStrings", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.TranslateDosStrings;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TranslateDosStrings", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.TranslateDosStrings = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(5)]
        public virtual bool TranslateDosMemos  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TranslateDosMemos", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.TranslateDosMemos;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("TranslateDosMemos", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.TranslateDosMemos = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(6)]
        public virtual CRConvertDateTimeType ConvertDateTimeType  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ConvertDateTimeType", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.ConvertDateTimeType;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ConvertDateTimeType", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.ConvertDateTimeType = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(7)]
        public virtual bool ConvertNullFieldToDefault  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ConvertNullFieldToDefault", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.ConvertNullFieldToDefault;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ConvertNullFieldToDefault", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.ConvertNullFieldToDefault = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(8)]
        public virtual bool CaseInsensitiveSQLData  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CaseInsensitiveSQLData", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.CaseInsensitiveSQLData;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CaseInsensitiveSQLData", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.CaseInsensitiveSQLData = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(9)]
        public virtual bool VerifyOnEveryPrint  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("VerifyOnEveryPrint", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.VerifyOnEveryPrint;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("VerifyOnEveryPrint", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.VerifyOnEveryPrint = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(10)]
        public virtual bool DisplayRulers  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayRulers", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.DisplayRulers;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayRulers", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.DisplayRulers = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(12)]
        public virtual bool EnableSnapToGrid  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("EnableSnapToGrid", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.EnableSnapToGrid;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("EnableSnapToGrid", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.EnableSnapToGrid = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(13)]
        public virtual bool DisplayGrid  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayGrid", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.DisplayGrid;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayGrid", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.DisplayGrid = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(14)]
        public virtual float GridSize  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GridSize", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.GridSize;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("GridSize", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.GridSize = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(11)]
        public virtual bool DisplayHiddenSections  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayHiddenSections", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.DisplayHiddenSections;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("DisplayHiddenSections", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.DisplayHiddenSections = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(16), System.ComponentModel.Browsable(false)]
        public virtual object ReportInfoStream  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ReportInfoStream", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.ReportInfoStream;
            }
       }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(17)]
        public virtual object ReportObject  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ReportObject", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.ReportObject;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ReportObject", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.ReportObject = value;
            }
        }
                [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden), DispId(18)]
        public virtual bool EnableHelp  {
            get  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("EnableHelp", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                return ocx.EnableHelp;
            }
            set  {
                if ( ocx == null )
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("EnableHelp", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                ocx.EnableHelp = value;
            }
        }

        /// <summary>
        /// Passes the name through to the COM method and reports a missing instance as MethodInvoke
        /// rather than a property access; any failure inside the save surfaces from the COM call.
        /// </summary>
        public virtual  void SaveReport(string reportName)  {
            if ( ocx == null )
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SaveReport", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.SaveReport(reportName);
        }
	/// <summary>
	/// AxHost calls this once the ActiveX instance exists. If GetOcx returns an object that does
	/// not implement ICRDesignerCtrl, the exception is swallowed and ocx keeps its old value, so a
	/// null ocx then shows up later as InvalidActiveXStateException from the members.
	/// </summary>
	protected override void AttachInterfaces()
		{
			try 
			{
				// The explicit cast throws InvalidCastException when the interface is not
				// supported, which the empty catch absorbs, so no half-assigned state is possible.
				ocx = (CRDESIGNERCTRLLib.ICRDesignerCtrl)GetOcx();
			}
			catch (Exception)
			{				
			}
		}

            }
    
}
