/*
 * Runs the startup login form for the ERP client. On load it reads the server name, database name
 * and password from SNAME.TXT next to the executable and builds the main and server-level
 * connection strings. It then tests the server connection, picks a company catalog from marker
 * files in the startup folder, and fills the company combo box from that catalog. The login button
 * swaps the username and password fields for a department picker. It then checks usage counters
 * and a registration record in the main database, and ends the application when any check fails.
 * The save button writes the edited connection settings back to SNAME.TXT.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;


namespace StandardERP
{
    public partial class Loginfm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The order matters: setLoadDetails must run first because it fills serverpath, which
        /// TestConnection inside setLoadDetailsCOMPANY opens. Neither call is wrapped in a try, so
        /// a missing SNAME.TXT surfaces as an unhandled exception from the form load.
        /// </summary>
        private void Loginfm_Load(object sender, EventArgs e)
        {
            setLoadDetails();
            setLoadDetailsCOMPANY();
        }

        /// <summary>
        /// Runs the department lookup and the registration checks; failure paths close the form and
        /// end the process.
        /// </summary>
        private void Button1_Click(object sender, EventArgs e)
        {
            CheckLiscensedValidity();
        }

        /// <summary>
        /// Persists the three settings text boxes to SNAME.TXT. The fields in memory are not
        /// changed, so new values take effect only when the form next loads.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            setservername();
        }

        /// <summary>
        /// Fills serverName, databaseN and UPASS from SNAME.TXT, then builds the connection
        /// strings. If no server name is found, the user is prompted once; a blank answer ends the
        /// application.
        /// </summary>
        private void setLoadDetails()
        {
            GETSERVERNAME();
            if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(serverName, "", false) == 0)
            {
                serverName = Interaction.InputBox("Please enter the server name below", "Server", "", -1, -1);
                if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(serverName, "", false) == 0)
                    ProjectData.EndApp();
            }

            // Sets brcode to a fixed branch code.
            brcode = "MAIN";

            // datapath includes the catalog from SNAME.TXT's second line; serverpath below omits
            // the catalog so it can test the server alone.
            datapath = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;initial catalog=" + databaseN + ";Connect Timeout=100";

            serverpath = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;Connect Timeout=100";

        }

        /// <summary>
        /// Reads the volume serial of the drive holding the application's base directory through
        /// the late-bound COM Scripting.FileSystemObject and returns it as hexadecimal text.
        /// </summary>
        public string GetDriveSerialNumber(object STRDRIVE)
        {

            long functionReturnValue = 0;

            // Every member access below is late-bound, so a missing COM component or member fails
            // at run time rather than at compile time.
            object fso = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("Scripting.FileSystemObject", ""));
            object driveName = RuntimeHelpers.GetObjectValue(Microsoft.VisualBasic.CompilerServices.LateBinding.LateGet(fso, null, "GetDriveName", new object[] { AppDomain.CurrentDomain.BaseDirectory }, null, null));
            object drive = RuntimeHelpers.GetObjectValue(Microsoft.VisualBasic.CompilerServices.LateBinding.LateGet(fso, null, "GetDrive", new object[] { driveName }, null, null));
            // A drive that is not ready yields -1, which Conversion.Hex renders for a Long as
            // sixteen F characters.
            if (Microsoft.VisualBasic.CompilerServices.BooleanType.FromObject(Microsoft.VisualBasic.CompilerServices.LateBinding.LateGet(drive, null, "IsReady", new object[] { }, null, null)))
            {
                functionReturnValue = Microsoft.VisualBasic.CompilerServices.LongType.FromObject(Microsoft.VisualBasic.CompilerServices.LateBinding.LateGet(drive, null, "SerialNumber", new object[] { }, null, null));
            }
            else
            {
                functionReturnValue = -1;
            }
            return Conversion.Hex(functionReturnValue);
        }
        /// <summary>
        /// Nothing here runs unless a server-level connection opens; otherwise the company list is
        /// left as it was. It re-reads SNAME.TXT, chooses the company connection string, rebuilds
        /// serverpath and loads company names.
        /// </summary>
        void setLoadDetailsCOMPANY()
        {
            if (TestConnection()==true)
            {
                // Repeats the same read-and-prompt step as setLoadDetails, so an edited SNAME.TXT
                // is picked up again here.
                GETSERVERNAME();
                if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(serverName, "", false) == 0)
                {
                    serverName = Interaction.InputBox("Please enter the server name below", "Server", "", -1, -1);
                    if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(serverName, "", false) == 0)
                        ProjectData.EndApp();
                }

                brcode = "MAIN";
                try
                {
                    // Marker files are tested in a fixed order and the first one found decides the
                    // catalog. When none exists, the STANDARDERPCM catalog is used.
                    if (System.IO.File.Exists(Application.StartupPath + @"\tax.txt"))
                    {
                        datapathCOMPANY = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCM1;Connect Timeout=100";
                    }
                    else if (System.IO.File.Exists(Application.StartupPath + @"\tax1.txt"))
                    {
                        datapathCOMPANY = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCM2;Connect Timeout=100";
                    }
                    else if (System.IO.File.Exists(Application.StartupPath + @"\STANDARDERPCMA.txt"))
                    {
                        datapathCOMPANY = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCMA;Connect Timeout=100";
                    }
                    else if (System.IO.File.Exists(Application.StartupPath + @"\STANDARDERPCMB.txt"))
                    {
                        datapathCOMPANY = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCMB;Connect Timeout=100";
                    }
                    else if (System.IO.File.Exists(Application.StartupPath + @"\STANDARDERPCMC.txt"))
                    {
                        datapathCOMPANY = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCMC;Connect Timeout=100";
                    }
                    else if (System.IO.File.Exists(Application.StartupPath + @"\STANDARDERPCMD.txt"))
                    {
                        datapathCOMPANY = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCMD;Connect Timeout=100";
                    }
                    else
                    {
                        // With ZABEEL.txt present, the fixed sys credentials in the literal
                        // replace the SA user and the password from SNAME.TXT.
                        if (System.IO.File.Exists(Application.StartupPath + @"\ZABEEL.txt"))
                            datapathCOMPANY = "packet size=4096;user id=sys;password=DB_PASSWORD_PLACEHOLDER;data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCM;Connect Timeout=100";
                        else
                            datapathCOMPANY = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCM;Connect Timeout=100";
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while choosing falls back to the STANDARDERPCM catalog, with
                    // the same ZABEEL.txt credential choice as the final else branch.
                    ProjectData.SetProjectError(ex);
                    if (System.IO.File.Exists(Application.StartupPath + @"\ZABEEL.txt"))
                        datapathCOMPANY = "packet size=4096;user id=sys;password=DB_PASSWORD_PLACEHOLDER;data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCM;Connect Timeout=100";
                    else
                        datapathCOMPANY = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;initial catalog= STANDARDERPCM;Connect Timeout=100";

                    ProjectData.ClearProjectError();
                }

                // serverpath is rebuilt so that ZABEEL.txt also switches the server-level
                // connection to the sys credentials.
                if (System.IO.File.Exists(Application.StartupPath + @"\ZABEEL.txt"))
                    serverpath = "packet size=4096;user id=sys;password=DB_PASSWORD_PLACEHOLDER;data source=" + serverName + ";persist security info=False;Connect Timeout=100";
                else
                    serverpath = "packet size=4096;user id=SA;password=" + UPASS + ";data source=" + serverName + ";persist security info=False;Connect Timeout=100";

                DataSet COMPANYSET = new DataSet();
                cmbCompany.Items.Clear();
                string XXVAL = "";
                // With cm.txt present, only the companies whose serial numbers are listed on its
                // first line are shown. Without it, every company except serials 1000 and 2000 is
                // listed.
                if (System.IO.File.Exists(Application.StartupPath + @"\cm.txt"))
                {
                    XXVAL = "";
                    try
                    {
                        // Only the first line is read. An empty file makes ReadLine return null,
                        // which SafeSerialList turns into an empty list.
                        var F2 = new StreamReader(Application.StartupPath + @"\cm.txt");
                        XXVAL = F2.ReadLine();
                        F2.Close();
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        // A failed read falls back to the single serial 100000.
                        XXVAL = "100000";
                        ProjectData.ClearProjectError();
                    }
                    // The list is filtered to numeric items before being spliced into the SQL. If
                    // nothing survives, the query ends in "in ()", which SQL Server rejects, so
                    // selectqryCOMPANY reports the error and returns an empty table.
                    COMPANYSET = selectqryCOMPANY("select CMPNAME from CMPDETAILS where slno in (" + SafeSerialList(XXVAL) + ")");
                }
                else
                {
                    COMPANYSET = selectqryCOMPANY("select CMPNAME from CMPDETAILS WHERE SLNO not in (1000,2000)");
                }
                {
                    // selectqryCOMPANY always returns a DataSet with at least one table, so
                    // Tables[0] is safe even after a query error; only the first column (CMPNAME)
                    // is added.
                    int loopTo = COMPANYSET.Tables[0].Rows.Count - 1;
                    for (int I = 0; I <= loopTo; I++)
                        cmbCompany.Items.Add(COMPANYSET.Tables[0].Rows[I][0]);
                }
                // The first company is preselected whenever any row came back.
                if (cmbCompany.Items.Count > 0)
                    cmbCompany.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Keeps only comma-separated items that parse as a long and rejoins them with commas. For
        /// example, " 3, x,12" becomes "3,12". Null input gives an empty string.
        /// </summary>
        private static string SafeSerialList(string list)
        {
            if (list == null)
                return "";
            var parts = new System.Collections.Generic.List<string>();
            foreach (string part in list.Split(','))
            {
                long value;
                // The trimmed text is kept as written rather than reformatted, so "007" and "+5"
                // pass through unchanged.
                if (long.TryParse(part.Trim(), out value))
                    parts.Add(part.Trim());
            }
            return string.Join(",", parts);
        }
        /// <summary>
        /// Runs a SELECT against datapathCOMPANY and returns the rows in a table named REPSET. On
        /// any failure it shows the exception and returns a DataSet holding an empty REPSET table,
        /// so callers can always index Tables[0].
        /// </summary>
        public static System.Data.DataSet selectqryCOMPANY(string selqry)
        {
            SqlConnection conn = null;
            System.Data.DataSet DS = default(System.Data.DataSet);
            try
            {
                conn = new System.Data.SqlClient.SqlConnection();
                // An invalid connection string throws here and is handled by the outer catch.
                conn.ConnectionString = datapathCOMPANY;

                try
                {
                    // An open failure is only reported; the Fill below then tries to open the
                    // connection itself, fails again, and lands in the outer catch.
                    conn.Open();
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    MessageBox.Show(ex.ToString());
                    ProjectData.ClearProjectError();
                }
                // The query text is used exactly as passed in, so callers must build it from
                // filtered or escaped values.
                SqlDataAdapter da = new SqlDataAdapter(selqry, conn);
                DS = new DataSet();
                da.Fill(DS, "REPSET");
            }
            catch (Exception ex)
            {
                // The empty REPSET table keeps the return shape the same as on success.
                ProjectData.SetProjectError(ex);
                MessageBox.Show(ex.ToString(),mainform.STANDARDERPMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                DS = new DataSet();
                DS.Tables.Add("REPSET");
                ProjectData.ClearProjectError();
            }
            finally
            {
                // conn is assigned before anything else in the try, so it is non-null here.
                conn.Close();
            }

            return DS;
        }
        /// <summary>
        /// Reports whether a server-level connection using serverpath can be opened. Any exception,
        /// including a malformed connection string, counts as failure.
        /// </summary>
        bool TestConnection()
        {
            // serverpath must already be built, which setLoadDetails does before this is first
            // called.
            var conn = new System.Data.SqlClient.SqlConnection(serverpath);
            try
            {
                conn.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                conn.Close();
            }
        }
        /// <summary>
        /// Reads SNAME.TXT line by line: line one is the server, line two the database, and line
        /// three the password. The password line is skipped when ZABEEL.txt exists. Each value is
        /// also copied into its settings text box.
        /// </summary>
        void GETSERVERNAME()
        {
            APPLPATH = Application.StartupPath.Trim();
            // The file must exist and hold at least the first two lines; a missing line makes
            // ReadLine return null and the following Trim throws.
            var file = new System.IO.StreamReader(Application.StartupPath + @"\SNAME.TXT");

            serverName = file.ReadLine();
            serverTxt.Text = serverName.Trim();
            databaseN = file.ReadLine();
            dbtxt.Text = databaseN.Trim();
            // The fixed literal replaces the third line of the file whenever ZABEEL.txt exists.
            if (System.IO.File.Exists(Application.StartupPath + @"\ZABEEL.txt"))
            {
                UPASS = "DB_PASSWORD_PLACEHOLDER";
                passtxt.Text = UPASS.Trim();
            }
            else
            {
                UPASS = file.ReadLine();
                passtxt.Text = UPASS.Trim();
            }
            file.Close();
        }
        /// <summary>
        /// Does the same as GETSERVERNAME but does not set APPLPATH.
        /// </summary>
        void GETSERVERCOMPANY()
        {
            var file = new System.IO.StreamReader(Application.StartupPath + @"\SNAME.TXT");

            serverName = file.ReadLine();
            serverTxt.Text = serverName.Trim();
            databaseN = file.ReadLine();
            dbtxt.Text = databaseN.Trim();
            if (System.IO.File.Exists(Application.StartupPath + @"\ZABEEL.txt"))
            {
                UPASS = "DB_PASSWORD_PLACEHOLDER";
                passtxt.Text = UPASS.Trim();
            }
            else
            {
                UPASS = file.ReadLine();
                passtxt.Text = UPASS.Trim();
            }
            file.Close();
        }
        /// <summary>
        /// Overwrites SNAME.TXT using the same line order that GETSERVERNAME reads.
        /// </summary>
        void setservername()
        {
            var file = new System.IO.StreamWriter(Application.StartupPath + @"\SNAME.TXT");
            file.WriteLine(serverTxt.Text.Trim());
            file.WriteLine(dbtxt.Text.Trim());
            // With ZABEEL.txt present, a fixed literal is written instead of the password box, and
            // GETSERVERNAME ignores that line on reading.
            if (System.IO.File.Exists(Application.StartupPath + @"\ZABEEL.txt"))
                file.WriteLine("FILE_PASSWORD_PLACEHOLDER");
            else
                file.WriteLine(passtxt.Text.Trim());

            file.Close();
        }
        /// <summary>
        /// Loads the department list for the user, then runs three checks against the main
        /// database: the counter in jobsOrder, a checksum over the first COLS row, and a code in
        /// the same row. Each failure shows a message, restores the login fields, closes the form
        /// and ends the process. On success it writes back an updated counter and the chosen code.
        /// </summary>
        private void CheckLiscensedValidity()
        {
            string SREC;
            int retval = 0;
            DataSet LICENCE;
            DataSet USERDETAILS = new DataSet();

            // ADMINISTRATOR, compared case-insensitively after trimming, sees every department.
            // Other users see only their rows, with single quotes stripped from the name before it
            // is spliced into the SQL.
            if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(USERNM.Text.Trim().ToUpper(), "ADMINISTRATOR", false) == 0)
                USERDETAILS = mainform.selectqry("select DEPTNO as [Deptno],(select max(isnull(deptdesc,'')) from assys where deptno=userdept.deptno) as [DeptDesc] from USERDEPT");
            else
                USERDETAILS = mainform.selectqry("select DEPTNO as [Deptno],(select max(isnull(deptdesc,'')) from assys where deptno=userdept.deptno) as [DeptDesc] from USERDEPT WHERE A_USER='" + USERNM.Text.Trim().Replace("'", "") + "'");

            // The view's table is copied, so the combo box binds to its own table.
            var dt = USERDETAILS.Tables[0].DefaultView.Table.Copy();
            cmbDept.DataSource = dt;
            // DataColumnCollection lookups ignore case, so "DEPTDESC" finds the column aliased as
            // DeptDesc.
            cmbDept.DisplayMember = dt.Columns["DEPTDESC"].ToString();
            cmbDept.ValueMember = dt.Columns["DEPTNO"].ToString();
            // Switches the form from the username/password step to the department step.
            Label1.Visible = false;
            Label2.Visible = false;
            Button1.Visible = false;
            USERNM.Visible = false;
            PASSWD.Visible = false;
            Label6.Visible = true;
            cmbDept.Visible = true;
            if (cmbDept.Items.Count > 0)
                cmbDept.SelectedIndex = 0;
            cmbDept.Focus();
            Button3.Visible = true;

            LICENCE = new DataSet();

            int CNT = 0;
            // Only the first row of jobsOrder is read; no rows is treated the same as a failed
            // check.
            LICENCE = mainform.selectqry("select jobs from [jobsOrder]");

            if (LICENCE.Tables[0].Rows.Count == 0)
            {
                MessageBox.Show("You are not Authorised to use this Software");
                Label1.Visible = true;
                Label2.Visible = true;
                Button1.Visible = true;
                USERNM.Visible = true;
                PASSWD.Visible = true;
                Label6.Visible = false;
                cmbDept.Visible = false;
                Button3.Visible = false;
                mainform.delQRY("delete from cols");

                Close();
                ProjectData.EndApp();
            }
            else
            {
                // A DBNull counter falls to the else branch and is rejected.
                if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(LICENCE.Tables[0].Rows[0][0].GetType().ToString(), "System.DBNull", false) != 0)
                {
                    CNT = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(LICENCE.Tables[0].Rows[0][0]);
                    // A stored value of 1234 is treated as a counter of 1.
                    if (CNT == 1234)
                        CNT = 1;
                    // The counter limit is noOfUse times 174; any counter at or above it is
                    // rejected.
                    if (CNT >= noOfUse * 174)
                    {
                        MessageBox.Show("You are not Authorised to use this Software");


                        mainform.delQRY("delete from cols");

                        Label1.Visible = true;
                        Label2.Visible = true;
                        Button1.Visible = true;
                        USERNM.Visible = true;
                        PASSWD.Visible = true;
                        Label6.Visible = false;
                        cmbDept.Visible = false;
                        Button3.Visible = false;
                        Close();
                        ProjectData.EndApp();
                    }
                }
                else
                {
                    MessageBox.Show("You are not Authorised to use this Software");

                    mainform.delQRY("delete from cols");

                    Label1.Visible = true;
                    Label2.Visible = true;
                    Button1.Visible = true;
                    USERNM.Visible = true;
                    PASSWD.Visible = true;
                    Label6.Visible = false;
                    cmbDept.Visible = false;
                    Button3.Visible = false;
                    Close();
                    ProjectData.EndApp();
                }
            }

            // The first COLS row is read by column position: pattern text, then three integers,
            // then the code string. DBNull leaves the defaults of null, 0, 0, 0 and empty.
            LICENCE=mainform.selectqry("SELECT * from COLS");
            SREC = string.Empty;

            string PATTERN_NO = null;
            int TOT = 0, NET = 0, USED = 0;

            if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(LICENCE.Tables[0].Rows[0][0].GetType().ToString(), "System.DBNull", false) != 0)
                PATTERN_NO = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(LICENCE.Tables[0].Rows[0][0]).Trim();
            if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(LICENCE.Tables[0].Rows[0][1].GetType().ToString(), "System.DBNull", false) != 0)
                TOT = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(LICENCE.Tables[0].Rows[0][1]);
            if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(LICENCE.Tables[0].Rows[0][2].GetType().ToString(), "System.DBNull", false) != 0)
                NET = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(LICENCE.Tables[0].Rows[0][2]);
            if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(LICENCE.Tables[0].Rows[0][3].GetType().ToString(), "System.DBNull", false) != 0)
                USED = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(LICENCE.Tables[0].Rows[0][3]);
            if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(LICENCE.Tables[0].Rows[0][4].GetType().ToString(), "System.DBNull", false) != 0)
                SREC = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(LICENCE.Tables[0].Rows[0][4]);
            string CVAL = null;
            string SVAL = null;
            int RETVAL, I;
            var strL2 = PATTERN_NO;
            var strL1 = PATTERN_NO;
            CVAL = null;
            int loopTo = strL2.Length - 1;
            for (I = loopTo; I >= 0; I += -1)
                CVAL += Microsoft.VisualBasic.Strings.Chr(Microsoft.VisualBasic.Strings.Asc(strL2.Substring(I, 1))).ToString();
            SVAL = null;
            int loopTo1 = strL1.Length - 1;
            for (I = 0; I <= loopTo1; I++)
                SVAL += Microsoft.VisualBasic.Strings.Chr(Microsoft.VisualBasic.Strings.Asc(CVAL.Substring(I, 1)) - I).ToString();
            mainform.LIC = "";
            var strC = SVAL;
            RETVAL = 0;
            // The checksum splits the decoded text at round((length-1)/3). Indexes up to the split
            // add code*index, and indexes from the split to the end add code*index+index. The
            // split index is counted in both loops. For "ABCD" the split is 1: 0+66, then
            // 67+136+207, for a total of 476.
            int loopTo2 = (int)Math.Round(checked((strC.Length - 1) / 3d));
            for (I = RETVAL; I <= loopTo2; I++)
                RETVAL = RETVAL + Microsoft.VisualBasic.Strings.Asc(strC.Substring(I, 1)) * I;
            int loopTo3 = (int)Math.Round(checked((strC.Length - 1) / 3d));
            int loopTo4 = strC.Length - 1;
            for (I = loopTo3; I <= loopTo4; I++)
                RETVAL = RETVAL + Microsoft.VisualBasic.Strings.Asc(strC.Substring(I, 1)) * I + I;
            // The checksum must equal column 1 plus column 2 minus column 3 of the COLS row.
            if (RETVAL == TOT + NET - USED)
            {
                mainform.LIC = strC;
                // A blank code clears COLS and raises the counter past the limit, without ending
                // the process.
                if (Microsoft.VisualBasic.CompilerServices.StringType.StrCmp(SREC.Trim(), string.Empty, false) == 0)
                {
                    MessageBox.Show("You are not Authorized to use this Software");
                    mainform.delQRY("delete from cols");
                    mainform.insmodiQRY("update jobsOrder set jobs=" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(noOfUse * 174 + 1));
                }
                else
                {
                    // The first four characters of the code are mapped by mapNO and summed, so the
                    // code needs at least four characters.
                    I = 0;
                    do
                    {
                        retval = retval + mapNO(Conversions.ToChar(SREC.Substring(I, 1)));
                        I = I + 1;
                    }
                    while (I <= 3);

                    int TOT_NO = 1;
                    string SVAL2 = null;
                    // Only five sums are accepted. Each one fixes the divisor TOT_NO for the
                    // counter and the literal written back to cols.rc.
                    switch (retval)
                    {
                        case 30:
                            {
                                SVAL2 = "MAGEOPNI";
                                TOT_NO = 174;
                                break;
                            }

                        case 54:
                            {
                                SVAL2 = "AGEOPNIM";
                                TOT_NO = 30;
                                break;
                            }

                        case 86:
                            {
                                SVAL2 = "GEOPNIMA";
                                TOT_NO = 54;
                                break;
                            }

                        case 126:
                            {
                                SVAL2 = "EOPNIMAG";
                                TOT_NO = 86;
                                break;
                            }

                        case 174:
                            {
                                SVAL2 = "IMAGEOPN";
                                TOT_NO = 126;
                                break;
                            }

                        // Any other sum, including any sum that involves a letter mapNO does not
                        // know, clears COLS, raises the counter past the limit and ends the
                        // process.
                        default:
                            {
                                MessageBox.Show("You are not Authorized to use this Software");
                                mainform.delQRY("delete from cols");
                                mainform.insmodiQRY("update jobsOrder set jobs=" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(noOfUse * 174 + 1));
                                Label1.Visible = true;
                                Label2.Visible = true;
                                Button1.Visible = true;
                                USERNM.Visible = true;
                                PASSWD.Visible = true;
                                Label6.Visible = false;
                                cmbDept.Visible = false;
                                Button3.Visible = false;
                                Close();
                                ProjectData.EndApp();
                                break;
                            }
                    }

                    // Floating-point division is used. For example, CNT 348 with TOT_NO 174 gives
                    // 2, which is rejected when noOfUse is 1.
                    if ((double)CNT / TOT_NO > noOfUse)
                    {
                        MessageBox.Show("Expired! Liscensed version required");
                        Label1.Visible = true;
                        Label2.Visible = true;
                        Button1.Visible = true;
                        USERNM.Visible = true;
                        PASSWD.Visible = true;
                        Label6.Visible = false;
                        cmbDept.Visible = false;
                        Button3.Visible = false;
                        mainform.insmodiQRY("update jobsOrder set jobs=" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(noOfUse * 174 + 1));
                        Close();
                        ProjectData.EndApp();
                    }
                    // New counter = round((CNT/TOT_NO + 1) × retval). For example, CNT 60, TOT_NO
                    // 30 and retval 54 give (2+1)×54 = 162. The cast is checked, so an
                    // out-of-range value throws.
                    CNT = checked((int)Math.Round(((double)CNT / TOT_NO + 1d) * retval));
                    // Single quotes are doubled before the literal is spliced into the update.
                    mainform.insmodiQRY("update cols set rc='" + SVAL2.Trim().Replace("'", "''") + "'");
                    mainform.insmodiQRY("update [jobsorder] set [jobs]=" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(CNT));

                }
            }
            else
            {
                MessageBox.Show("You are not Authorized to use this Software");
                Label1.Visible = true;
                Label2.Visible = true;
                Button1.Visible = true;
                USERNM.Visible = true;
                PASSWD.Visible = true;
                Label6.Visible = false;
                cmbDept.Visible = false;
                Button3.Visible = false;

                mainform.delQRY("delete from cols");

                mainform.insmodiQRY("update jobsOrder set jobs=" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(noOfUse * 174 + 1));
                Close();
                ProjectData.EndApp();
            }
            // LOGINVERIFY is reset only on paths that did not end the process.
            LOGINVERIFY = 0;

        }
        /// <summary>
        /// Maps the eight letters I, M, A, G, E, O, P and N to 1, 4, 9, 16, 25, 36, 49 and 64.
        /// Matching is case-sensitive.
        /// </summary>
        private int mapNO(char c)
        {
            int functionReturnValue = 0;
            switch (c)
            {
                case 'I':
                    {
                        functionReturnValue = 1;
                        break;
                    }

                case 'M':
                    {
                        functionReturnValue = 4;
                        break;
                    }

                case 'A':
                    {
                        functionReturnValue = 9;
                        break;
                    }

                case 'G':
                    {
                        functionReturnValue = 16;
                        break;
                    }

                case 'E':
                    {
                        functionReturnValue = 25;
                        break;
                    }

                case 'O':
                    {
                        functionReturnValue = 36;
                        break;
                    }

                case 'P':
                    {
                        functionReturnValue = 49;
                        break;
                    }

                case 'N':
                    {
                        functionReturnValue = 64;
                        break;
                    }

                // Every other character maps to 40000, so a four-character sum that includes one
                // can never equal any accepted case value.
                default:
                    {
                        functionReturnValue = 40000;
                        break;
                    }
            }

            return functionReturnValue;
        }

    }
}
