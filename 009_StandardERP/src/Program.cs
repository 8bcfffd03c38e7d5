using System;
using System.Windows.Forms;

namespace StandardERP
{
    static class Program
    {
        /// <summary>
        /// The program starts at the login form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Loginfm());
        }
    }
}
