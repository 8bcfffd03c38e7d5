namespace StandardERP
{
    partial class Loginfm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        // Settings read from SNAME.TXT and the connection strings built from them. datapath is shared:
        // mainform runs its queries on it.
        string serverName;
        string databaseN;
        string UPASS;
        string brcode;
        string serverpath;
        string APPLPATH;
        internal static string datapath;
        static string datapathCOMPANY;

        // Number of uses the licence allows.
        int noOfUse;
        int LOGINVERIFY;

        public Loginfm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.Label1 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label6 = new System.Windows.Forms.Label();
            this.USERNM = new System.Windows.Forms.TextBox();
            this.PASSWD = new System.Windows.Forms.TextBox();
            this.cmbDept = new System.Windows.Forms.ComboBox();
            this.cmbCompany = new System.Windows.Forms.ComboBox();
            this.Button1 = new System.Windows.Forms.Button();
            this.Button3 = new System.Windows.Forms.Button();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.Label5 = new System.Windows.Forms.Label();
            this.Label7 = new System.Windows.Forms.Label();
            this.serverTxt = new System.Windows.Forms.TextBox();
            this.dbtxt = new System.Windows.Forms.TextBox();
            this.passtxt = new System.Windows.Forms.TextBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.GroupBox1.SuspendLayout();
            this.SuspendLayout();
            //
            // Label1
            //
            this.Label1.Location = new System.Drawing.Point(20, 20);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(90, 20);
            this.Label1.Text = "User Name";
            //
            // Label2
            //
            this.Label2.Location = new System.Drawing.Point(20, 50);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(90, 20);
            this.Label2.Text = "Password";
            //
            // Label6
            //
            this.Label6.Location = new System.Drawing.Point(20, 20);
            this.Label6.Name = "Label6";
            this.Label6.Size = new System.Drawing.Size(90, 20);
            this.Label6.Text = "Department";
            this.Label6.Visible = false;
            //
            // Label3
            //
            this.Label3.Location = new System.Drawing.Point(20, 80);
            this.Label3.Name = "Label3";
            this.Label3.Size = new System.Drawing.Size(90, 20);
            this.Label3.Text = "Company";
            //
            // USERNM
            //
            this.USERNM.Location = new System.Drawing.Point(120, 17);
            this.USERNM.Name = "USERNM";
            this.USERNM.Size = new System.Drawing.Size(200, 20);
            this.USERNM.TabIndex = 0;
            //
            // PASSWD
            //
            this.PASSWD.Location = new System.Drawing.Point(120, 47);
            this.PASSWD.Name = "PASSWD";
            this.PASSWD.PasswordChar = '*';
            this.PASSWD.Size = new System.Drawing.Size(200, 20);
            this.PASSWD.TabIndex = 1;
            //
            // cmbDept
            //
            this.cmbDept.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDept.Location = new System.Drawing.Point(120, 17);
            this.cmbDept.Name = "cmbDept";
            this.cmbDept.Size = new System.Drawing.Size(200, 21);
            this.cmbDept.Visible = false;
            //
            // cmbCompany
            //
            this.cmbCompany.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompany.Location = new System.Drawing.Point(120, 77);
            this.cmbCompany.Name = "cmbCompany";
            this.cmbCompany.Size = new System.Drawing.Size(200, 21);
            this.cmbCompany.TabIndex = 2;
            //
            // Button1
            //
            this.Button1.Location = new System.Drawing.Point(120, 110);
            this.Button1.Name = "Button1";
            this.Button1.Size = new System.Drawing.Size(90, 25);
            this.Button1.TabIndex = 3;
            this.Button1.Text = "Login";
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            //
            // Button3
            //
            this.Button3.Location = new System.Drawing.Point(120, 110);
            this.Button3.Name = "Button3";
            this.Button3.Size = new System.Drawing.Size(90, 25);
            this.Button3.Text = "OK";
            this.Button3.Visible = false;
            //
            // GroupBox1
            //
            this.GroupBox1.Controls.Add(this.Label4);
            this.GroupBox1.Controls.Add(this.serverTxt);
            this.GroupBox1.Controls.Add(this.Label5);
            this.GroupBox1.Controls.Add(this.dbtxt);
            this.GroupBox1.Controls.Add(this.Label7);
            this.GroupBox1.Controls.Add(this.passtxt);
            this.GroupBox1.Controls.Add(this.btnSave);
            this.GroupBox1.Location = new System.Drawing.Point(10, 150);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(330, 140);
            this.GroupBox1.Text = "Server settings";
            //
            // Label4
            //
            this.Label4.Location = new System.Drawing.Point(10, 22);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(90, 20);
            this.Label4.Text = "Server";
            //
            // serverTxt
            //
            this.serverTxt.Location = new System.Drawing.Point(110, 19);
            this.serverTxt.Name = "serverTxt";
            this.serverTxt.Size = new System.Drawing.Size(200, 20);
            //
            // Label5
            //
            this.Label5.Location = new System.Drawing.Point(10, 50);
            this.Label5.Name = "Label5";
            this.Label5.Size = new System.Drawing.Size(90, 20);
            this.Label5.Text = "Database";
            //
            // dbtxt
            //
            this.dbtxt.Location = new System.Drawing.Point(110, 47);
            this.dbtxt.Name = "dbtxt";
            this.dbtxt.Size = new System.Drawing.Size(200, 20);
            //
            // Label7
            //
            this.Label7.Location = new System.Drawing.Point(10, 78);
            this.Label7.Name = "Label7";
            this.Label7.Size = new System.Drawing.Size(90, 20);
            this.Label7.Text = "Password";
            //
            // passtxt
            //
            this.passtxt.Location = new System.Drawing.Point(110, 75);
            this.passtxt.Name = "passtxt";
            this.passtxt.PasswordChar = '*';
            this.passtxt.Size = new System.Drawing.Size(200, 20);
            //
            // btnSave
            //
            this.btnSave.Location = new System.Drawing.Point(110, 105);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 25);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            //
            // Loginfm
            //
            this.ClientSize = new System.Drawing.Size(350, 300);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label6);
            this.Controls.Add(this.USERNM);
            this.Controls.Add(this.PASSWD);
            this.Controls.Add(this.cmbDept);
            this.Controls.Add(this.cmbCompany);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.Button3);
            this.Controls.Add(this.GroupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Loginfm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.Load += new System.EventHandler(this.Loginfm_Load);
            this.GroupBox1.ResumeLayout(false);
            this.GroupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label Label1;
        private System.Windows.Forms.Label Label2;
        private System.Windows.Forms.Label Label3;
        private System.Windows.Forms.Label Label6;
        private System.Windows.Forms.TextBox USERNM;
        private System.Windows.Forms.TextBox PASSWD;
        private System.Windows.Forms.ComboBox cmbDept;
        private System.Windows.Forms.ComboBox cmbCompany;
        private System.Windows.Forms.Button Button1;
        private System.Windows.Forms.Button Button3;
        private System.Windows.Forms.GroupBox GroupBox1;
        private System.Windows.Forms.Label Label4;
        private System.Windows.Forms.Label Label5;
        private System.Windows.Forms.Label Label7;
        private System.Windows.Forms.TextBox serverTxt;
        private System.Windows.Forms.TextBox dbtxt;
        private System.Windows.Forms.TextBox passtxt;
        private System.Windows.Forms.Button btnSave;
    }
}
