using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AxCRDESIGNERCTRLLib;
using CRDESIGNERCTRLLib;
using Xunit;

namespace AxCRDESIGNERCTRLLib.Tests
{
    public class AxCRDesignerCtrlTests
    {
        [Fact]
        public void EveryMemberThrowsUntilTheControlIsAttached()
        {
            // A wrapper built with new has no control behind it, so every get, set and method call
            // throws.
            var ax = new AxCRDesignerCtrl();
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => ax.DisplayGrid);
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => ax.GridSize = 2f);
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => ax.ReportInfoStream);
            Assert.Throws<AxHost.InvalidActiveXStateException>(() => ax.SaveReport("r.rpt"));
        }

        [Fact]
        public void SettingsAndSaveReachTheAttachedControl()
        {
            // The asserts read this object directly, so each setting made through ax must have
            // reached it.
            var control = new CRDesignerCtrl();
            var ax = Attach(control);

            ax.DisplayFieldView = true;
            ax.DisplayToolbar = true;
            ax.UseIndexForSpeed = true;
            ax.TranslateDosStrings = true;
            ax.TranslateDosMemos = true;
            ax.ConvertDateTimeType = CRConvertDateTimeType.crKeepDateTimeType;
            ax.ConvertNullFieldToDefault = true;
            ax.CaseInsensitiveSQLData = true;
            ax.VerifyOnEveryPrint = true;
            ax.DisplayRulers = true;
            ax.DisplayHiddenSections = true;
            ax.EnableSnapToGrid = true;
            ax.DisplayGrid = true;
            ax.GridSize = 0.25f;
            ax.EnableHelp = true;
            ax.ReportObject = "report";

            Assert.True(control.DisplayFieldView && control.DisplayToolbar && control.UseIndexForSpeed
                && control.TranslateDosStrings && control.TranslateDosMemos && control.ConvertNullFieldToDefault
                && control.CaseInsensitiveSQLData && control.VerifyOnEveryPrint && control.DisplayRulers
                && control.DisplayHiddenSections && control.EnableSnapToGrid && control.DisplayGrid && control.EnableHelp);
            Assert.Equal(CRConvertDateTimeType.crKeepDateTimeType, control.ConvertDateTimeType);
            Assert.Equal(0.25f, ax.GridSize);
            Assert.Equal("report", ax.ReportObject);

            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rpt");
            ax.SaveReport(path);
            // ReportInfoStream is typed as object; the test relies on it being a Stream that holds
            // the ReportObject text.
            using (var stream = (Stream)ax.ReportInfoStream)
                Assert.Equal("report", new StreamReader(stream).ReadToEnd());
            File.Delete(path);
        }

        // Mono's AxHost creates no ActiveX control: set its control field and let the wrapper attach,
        // as AxHost does once the control exists.
        static AxCRDesignerCtrl Attach(ICRDesignerCtrl control)
        {
            var ax = new AxCRDesignerCtrl();
            // AxHost keeps its control in this private field. If the name differs, GetField
            // returns null and SetValue throws.
            typeof(AxHost).GetField("instance", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ax, control);
            // Ties the wrapper's members to the control; without this they keep throwing as in the
            // first test.
            typeof(AxCRDesignerCtrl).GetMethod("AttachInterfaces", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ax, null);
            return ax;
        }
    }
}
