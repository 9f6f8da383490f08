/*
 * A fixed, centred dialog with no close box. A one-second WinForms timer counts down the label,
 * and the dialog closes itself when the count runs out, so a modal ShowDialog call returns without
 * user action.
 */
using System;
using System.Windows.Forms;

namespace ER8x5_Converter
{
    /// <summary>
    /// Modal wait while the updated units restart and enumerate again: counts the seconds down and
    /// closes itself at zero.
    /// </summary>
    public class WaitDialog : Form
    {
        private int secondsLeft;
        private readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        private readonly Timer timer = new Timer { Interval = 1000 };

        public WaitDialog(int seconds)
        {
            secondsLeft = seconds;
            Text = "ER8x5 Converter and Updater";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ClientSize = new System.Drawing.Size(300, 80);
            Controls.Add(label);
            ShowSeconds();
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void ShowSeconds()
        {
            label.Text = "Waiting for the units to restart: " + secondsLeft + " s";
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The count is decremented before the test. With 3 seconds the label shows 3, 2, 1 and
            // the third tick closes the dialog. A value of 0 or less closes it on the first tick.
            if (--secondsLeft > 0)
            {
                ShowSeconds();
                return;
            }
            timer.Stop();
            Close();
        }
    }
}
