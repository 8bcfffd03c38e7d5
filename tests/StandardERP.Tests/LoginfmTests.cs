using System.IO;
using System.Linq;
using Xunit;

namespace StandardERP.Tests
{
    public class LoginfmTests
    {
        /// <summary>
        /// A server prompt shows up in the output as "dialog " plus the title, a "|" and the
        /// message text.
        /// </summary>
        const string AskServer = "dialog Server|Please enter the server name below";
        const string Refusal = "dialog |You are not Authorised to use this Software";

        [Fact]
        public void StartReadsServerSettingsIntoTheBoxes()
        {
            using (var run = new ErpRun())
            {
                var result = run.Start("show", "close");
                Assert.Contains("serverTxt=" + run.Server + "\n", result.Item1);
                Assert.Contains("dbtxt=STANDARDERP\n", result.Item1);
                Assert.Contains("passtxt=secret\n", result.Item1);
                Assert.Contains("main returned", result.Item1);
            }
        }

        [Fact]
        public void EmptyServerLineAsksForTheServer()
        {
            using (var run = new ErpRun())
            {
                // An empty first line in SNAME.TXT makes the program ask for the server. The
                // "--input" argument supplies the answer, after which the company list still
                // loads.
                File.WriteAllLines(Path.Combine(run.Folder, "SNAME.TXT"), new[] { "", "STANDARDERP", "secret" });
                var result = run.Start("--input", run.Server, "show", "close");
                Assert.Contains(AskServer, result.Item1);
                Assert.Contains("cmbCompany=Demo Trading LLC,", result.Item1);
            }
        }

        [Fact]
        public void SavedSettingsAreReadAtTheNextStart()
        {
            using (var run = new ErpRun())
            {
                // Save writes SNAME.TXT as three lines in this order: server, catalog, password.
                run.Start("set dbtxt=ACCOUNTS", "set passtxt=newpass", "click btnSave", "close");
                Assert.Equal(new[] { run.Server, "ACCOUNTS", "newpass" }, File.ReadAllLines(Path.Combine(run.Folder, "SNAME.TXT")));
                var result = run.Start("show", "close");
                Assert.Contains("dbtxt=ACCOUNTS\n", result.Item1);
                Assert.Contains("passtxt=newpass\n", result.Item1);
            }
        }

        [Fact]
        public void CompanyListLeavesOutCompanies1000And2000()
        {
            using (var run = new ErpRun())
                Assert.Contains("cmbCompany=Demo Trading LLC,Demo Contracting Co,Demo Services Est\n", run.Start("show", "close").Item1);
        }

        [Fact]
        public void CmTxtListsOnlyItsNumericCompanies()
        {
            using (var run = new ErpRun())
            {
                // Only entries that parse as numbers count. " 2x" is dropped, so the query uses
                // (1,1000), and 1000 shows because cm.txt names it.
                File.WriteAllText(Path.Combine(run.Folder, "cm.txt"), "1, 2x,1000\n");
                Assert.Contains("cmbCompany=Demo Trading LLC,Template Company\n", run.Start("show", "close").Item1);
                Assert.Contains("STANDARDERPCM\tselect CMPNAME from CMPDETAILS where slno in (1,1000)", run.SqlLog);
            }
        }

        [Fact]
        public void CmTxtWithoutNumbersShowsTheErrorAndAnEmptyCompanyList()
        {
            using (var run = new ErpRun())
            {
                // With no numeric entry the query fails. The SQL error must reach the dialog
                // rather than an index error, and the list stays empty.
                File.WriteAllText(Path.Combine(run.Folder, "cm.txt"), "none\n");
                var output = run.Start("show", "close").Item1;
                Assert.Contains("dialog STANDARD ERP|System.Data.SqlClient.SqlException", output);
                Assert.Contains("cmbCompany=\n", output);
                Assert.DoesNotContain("IndexOutOfRangeException", output);
            }
        }

        [Fact]
        public void MarkerFilePicksTheCompanyCatalog()
        {
            using (var run = new ErpRun())
            {
                // An empty marker file is enough, because only its presence switches the catalog
                // the company list is read from.
                File.WriteAllText(Path.Combine(run.Folder, "STANDARDERPCMB.txt"), "");
                Assert.Contains("cmbCompany=Branch B Trading\n", run.Start("show", "close").Item1);
            }
        }

        [Fact]
        public void AdministratorGetsEveryDepartment()
        {
            using (var run = new ErpRun())
            {
                var output = run.Start("set USERNM=administrator", "click Button1").Item1;
                // The administrator list keeps duplicate and blank department names as returned.
                Assert.Contains("cmbDept=Accounts,Stores,Stores,\n", output);
                Assert.Contains("visible=Label3,Label6,cmbDept,cmbCompany,Button3,GroupBox1\n", output);
            }
        }

        [Fact]
        public void UserGetsOwnDepartmentsWithQuotesStripped()
        {
            using (var run = new ErpRun())
            {
                // Leading spaces and single quotes are stripped before the name goes into the SQL,
                // so " CLE'RK" becomes 'CLERK'.
                Assert.Contains("cmbDept=Accounts,Stores\n", run.Start("set USERNM= CLE'RK", "click Button1").Item1);
                Assert.Contains(run.SqlLog, line => line.EndsWith("WHERE A_USER='CLERK'"));
            }
        }

        [Theory]
        [InlineData("STANDARDERP")]
        [InlineData("EMPTYJOBS")]
        [InlineData("NULLJOBS")]
        public void LicenceCheckRefusesAndEndsTheProgram(string catalog)
        {
            // Each catalog must fail the licence check the same way: refusal dialog, exit code 0
            // before main returns, and "delete from cols" as the last statement.
            using (var run = new ErpRun(catalog))
            {
                var result = run.Start("set USERNM=ADMINISTRATOR", "click Button1", "close");
                Assert.Contains(Refusal, result.Item1);
                Assert.DoesNotContain("main returned", result.Item1);
                Assert.Equal(0, result.Item2);
                Assert.Equal(catalog + "\tdelete from cols", run.SqlLog.Last());
            }
        }

        [Fact]
        public void DriveSerialNumberComesFromTheFileSystemObject()
        {
            using (var run = new ErpRun())
            {
                var output = run.Start("call GetDriveSerialNumber", "close").Item1;
                Assert.Matches("GetDriveSerialNumber=[0-9A-F]{1,16}\n", output);
                // All F's in sixteen digits would mean the serial never got filled in.
                Assert.DoesNotContain("GetDriveSerialNumber=FFFFFFFFFFFFFFFF", output);
            }
        }
    }
}
