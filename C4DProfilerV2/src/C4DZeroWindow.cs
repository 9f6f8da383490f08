/*
 * Zeroes one channel on a background thread while a modal window shows a marquee and a Stop
 * button. C4DZero does the work: SetupWindow runs first, then the USB or serial routine fills an
 * offset and a found flag. The result is posted back to the UI thread, which either closes with OK
 * or shows the failure and turns Stop into Close. mStopPressed is shared between the button and
 * the finish handler; a second click closes the window with Cancel.
 */
using C4DInterface;
using C4DProfilerV2.Properties;
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace C4DProfilerV2
{
    /// <summary>
    /// Zeroes the C4D on one channel with C4DZero: a serial head zeroes itself ("offset auto"),
    /// a USB front end is searched for the offset DAC value that brings the reading to zero.
    /// ShowDialog returns OK when a zero was found, Cancel when it failed or Stop was pressed.
    /// </summary>
    public class C4DZeroWindow : Form
    {
        private readonly int mChannel;
        private readonly IDevInterface mDevice;
        private readonly C4DZero mZero;
        /// <summary>
        /// Set by the first Stop click, and also after any failed finish, so that the next click
        /// closes the window.
        /// </summary>
        private bool mStopPressed;

        public C4DZeroWindow(int channel, IDevInterface dev)
        {
            InitializeComponent();
            Icon = Resources.App;
            mChannel = channel;
            mDevice = dev;
            mZero = new C4DZero(channel, dev);
            messageLabel.Text = "Zeroing C4D on channel " + (channel + 1) + "...";
        }

        private void C4DZeroWindow_Shown(object sender, EventArgs e)
        {
            // Starting on Shown lets the window paint before the blocking zero begins. As a
            // background thread it does not keep the process alive.
            new Thread(RunZero) { IsBackground = true }.Start();
        }

        private void RunZero()
        {
            double offset = 0.0;
            bool found = false;
            try
            {
                // Runs before either routine, whichever source the device is.
                mZero.SetupWindow();
                if (mDevice.IsUsbSource())
                    mZero.RunZeroUSB(ref offset, ref found);
                else
                    mZero.RunZeroSerial(ref offset, ref found, mChannel);
            }
            catch (Exception ex)
            {
                // Any exception ends the zero as not found; the offset keeps whatever value it had
                // reached.
                SolmeZa.DebugLogging.DebugWriteLine(SolmeZa.IssueLevelE.Error, "C4DZeroWindow: " + ex.Message);
                found = false;
            }
            // Controls may only be touched on the UI thread, so the result is posted there.
            BeginInvoke((Action)(() => ZeroFinished(found, offset)));
        }

        private void ZeroFinished(bool found, double offset)
        {
            // A zero found after Stop was pressed still counts as stopped, and the window ends
            // with Cancel.
            if (found && !mStopPressed)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            progressBar1.Style = ProgressBarStyle.Continuous;
            // Channels show one-based, for example channel 0 shows as "channel 1"; the invariant
            // culture always prints the offset with a dot.
            messageLabel.Text = mStopPressed ? "Zero stopped." : "The C4D on channel " + (mChannel + 1)
                + " could not be zeroed (offset " + offset.ToString(CultureInfo.InvariantCulture) + ").";
            stopButton.Text = "Close";
            stopButton.Enabled = true;
            // Leaves the button in Close mode, so the next click goes through the first branch of
            // stopButton_Click.
            mStopPressed = true;
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            if (mStopPressed)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            mStopPressed = true;
            stopButton.Enabled = false;
            messageLabel.Text = "Stopping...";
            // The button stays disabled until the zero thread reports back, so the window cannot
            // close while C4DZero is still running.
            mZero.StopPressed();
        }

        private void InitializeComponent()
        {
            messageLabel = new Label();
            progressBar1 = new ProgressBar();
            stopButton = new Button();
            SuspendLayout();
            // 
            // messageLabel
            // 
            messageLabel.Location = new Point(12, 12);
            messageLabel.Name = "messageLabel";
            messageLabel.Size = new Size(300, 30);
            messageLabel.TabIndex = 0;
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(12, 46);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(300, 20);
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.TabIndex = 1;
            // 
            // stopButton
            // 
            stopButton.Location = new Point(237, 76);
            stopButton.Name = "stopButton";
            stopButton.Size = new Size(75, 27);
            stopButton.TabIndex = 2;
            stopButton.Text = "Stop";
            stopButton.UseVisualStyleBackColor = true;
            stopButton.Click += new EventHandler(stopButton_Click);
            // 
            // C4DZeroWindow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(324, 113);
            ControlBox = false;
            Controls.Add(stopButton);
            Controls.Add(progressBar1);
            Controls.Add(messageLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "C4DZeroWindow";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Zero C4D";
            Shown += new EventHandler(C4DZeroWindow_Shown);
            ResumeLayout(false);
        }

        private Label messageLabel;
        private ProgressBar progressBar1;
        private Button stopButton;
    }
}
