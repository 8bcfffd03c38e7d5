using System;
using System.Windows.Forms;
using dtpikerediter;
using Xunit;

namespace dtpikerediter.Tests
{
    public class DtpickreditorTests
    {
        [Fact]
        public void ShowsDayMonthYear()
        {
            using (var form = new Form())
            {
                var picker = new dtpickreditor { Value = new DateTime(2021, 7, 15) };
                form.Controls.Add(picker);
                form.Show();
                // The custom format is day/month/year with two-digit day and month.
                Assert.Equal("15/07/2021", picker.Text);
            }
        }

        [Fact]
        public void TypingMovesFromDayToMonthToYear()
        {
            using (var form = new Form())
            {
                var picker = new dtpickreditor { Value = new DateTime(2000, 1, 1) };
                form.Controls.Add(picker);
                form.Show();
                form.Activate();
                picker.Focus();
                // Mono selects no date part on focus: an arrow key selects the day first.
                foreach (var key in new[] { "{RIGHT}", "1", "5", "0", "7", "2", "0", "2", "0" })
                {
                    // Each key needs the message loop run before the next one, or fields fill in
                    // the wrong order.
                    SendKeys.SendWait(key);
                    Pump();
                }
                Assert.Equal(new DateTime(2020, 7, 15), picker.Value.Date);
            }
        }

        /// <summary>
        /// Pumps messages for a fixed 150 ms so that sent keys are processed.
        /// </summary>
        static void Pump()
        {
            var end = DateTime.Now.AddMilliseconds(150);
            while (DateTime.Now < end)
                Application.DoEvents();
        }
    }
}
