using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace StandardERP
{
    /// <summary>
    /// The main window of the program. Its shared members run the queries of every form on the
    /// connection string that the login form sets (Loginfm.datapath).
    /// </summary>
    public class mainform : System.Windows.Forms.Form
    {
        public static string STANDARDERPMessage = "STANDARD ERP";
        public static string LIC = "";

        /// <summary>
        /// Fills table "REPSET" of a new DataSet from selqry on Loginfm.datapath. A failure is
        /// shown in a message box and not rethrown, so the caller then gets null.
        /// </summary>
        public static System.Data.DataSet selectqry(string selqry)
        {
            SqlConnection conn = null;
            System.Data.DataSet DS = default(System.Data.DataSet);
            try
            {
                conn = new System.Data.SqlClient.SqlConnection();
                conn.ConnectionString = Loginfm.datapath;
                conn.Open();
                SqlDataAdapter da = new SqlDataAdapter(selqry, conn);
                DS = new DataSet();
                da.Fill(DS, "REPSET");
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                MessageBox.Show(ex.ToString(), STANDARDERPMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProjectData.ClearProjectError();
            }
            finally
            {
                conn.Close();
            }

            return DS;
        }

        /// <summary>
        /// Runs through the same path as inserts and updates; only the text of qry decides what
        /// happens.
        /// </summary>
        public static void delQRY(string qry)
        {
            insmodiQRY(qry);
        }

        /// <summary>
        /// Executes qry with no result. A failure is shown in a message box and swallowed, so
        /// callers cannot tell that it failed.
        /// </summary>
        public static void insmodiQRY(string qry)
        {
            SqlConnection conn = null;
            try
            {
                conn = new System.Data.SqlClient.SqlConnection();
                conn.ConnectionString = Loginfm.datapath;
                conn.Open();
                new SqlCommand(qry, conn).ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                MessageBox.Show(ex.ToString(), STANDARDERPMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProjectData.ClearProjectError();
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
