/*
 * Shows dates as day/month/year and, by counting key presses, sends a Right arrow to move to the
 * next field after two digits of day and two of month. Focus, mouse clicks and user-pressed arrows
 * reset the count.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace dtpikerediter
{
    public partial class dtpickreditor : DateTimePicker
    {
        public dtpickreditor() 
        {
            MouseDown += DateTimePicker1_MouseDown;
            KeyDown += DateTimePicker1_KeyDown;
            GotFocus += DateTimePicker1_GotFocus;

            InitializeComponent();
            Format = DateTimePickerFormat.Custom;
            CustomFormat = "dd/MM/yyyy";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Size = new Size(100, 20);
        }

        private void DateTimePicker1_GotFocus(object sender, EventArgs e)
        {
            cnt = 0;
        }

        private void DateTimePicker1_MouseDown(object sender, MouseEventArgs e)
        {
            cnt = 0;
        }

        private bool sendingRight;

        private void DateTimePicker1_KeyDown(object sender, KeyEventArgs e)
        {
            cnt = checked(cnt + 1);

            // The injected Right still adds to the count without resetting it: typing 1,2 reaches
            // 2 and sends Right (3), then 0,5 reaches 5 and sends Right (6).
            if (sendingRight && e.KeyCode == Keys.Right) sendingRight = false;
            else if (e.KeyCode == Keys.Left | e.KeyCode == Keys.Right) cnt = 0;

            if (cnt == 2 | cnt == 5)
            {
                sendingRight = true;
                SendKeys.Send("{RIGHT}");
            }
        }
    }
}
