/*
 * A small busy window with a fixed message, a marquee bar and no control box, so the user cannot
 * close it; it holds no logic of its own.
 */
using C4DProfilerV2.Properties;
using System.Drawing;
using System.Windows.Forms;

namespace C4DProfilerV2.Dialogs
{
    /// <summary>
    /// Shown, without a message loop of its own, while the serial C4D head is set up on the UI
    /// thread; hidden when set-up ends.
    /// </summary>
    public class DeviceLoading : Form
    {
        public DeviceLoading()
        {
            InitializeComponent();
            Icon = Resources.App;
        }

        private void InitializeComponent()
        {
            messageLabel = new Label();
            progressBar1 = new ProgressBar();
            SuspendLayout();
            // 
            // messageLabel
            // 
            messageLabel.AutoSize = true;
            messageLabel.Location = new Point(12, 12);
            messageLabel.Name = "messageLabel";
            messageLabel.Size = new Size(160, 13);
            messageLabel.TabIndex = 0;
            messageLabel.Text = "Setting up the C4D device...";
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(12, 36);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(300, 20);
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.TabIndex = 1;
            // 
            // DeviceLoading
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(324, 68);
            ControlBox = false;
            Controls.Add(progressBar1);
            Controls.Add(messageLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "DeviceLoading";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "C4D Profiler V2";
            ResumeLayout(false);
            PerformLayout();
        }

        private Label messageLabel;
        private ProgressBar progressBar1;
    }
}
