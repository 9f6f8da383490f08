/*
 * Builds a read-only summary for the About box: the program name and version, then the hardware
 * details and the channel list from DeviceManager.
 */
using C4DProfilerV2.Properties;
using InterfaceFactoryNS.HardWare;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C4DProfilerV2.Dialogs
{
    /// <summary>
    /// Program name and version, then the USB unit's details (null for a serial head and in
    /// analysis mode) and one line per C4D channel found.
    /// </summary>
    public class About : Form
    {
        public About(HardWareDetailsI details, DeviceManager dm)
        {
            InitializeComponent();
            Icon = Resources.App;
            productLabel.Text = C4DProfilerV2.AppAndVersionString();
            string channels = dm.GetInfo();
            // Details come first, on their own line, when present. An empty channel string is
            // replaced by the no-device message, so with no USB unit and no channels the box shows
            // only that sentence.
            infoTextBox.Text = (details == null ? "" : details.InfoString() + Environment.NewLine)
                + (channels.Length == 0 ? "No C4D device connected." : channels);
        }

        private void InitializeComponent()
        {
            productLabel = new Label();
            infoTextBox = new TextBox();
            okButton = new Button();
            SuspendLayout();
            // 
            // productLabel
            // 
            productLabel.AutoSize = true;
            productLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            productLabel.Location = new Point(12, 12);
            productLabel.Name = "productLabel";
            productLabel.Size = new Size(120, 16);
            productLabel.TabIndex = 0;
            // 
            // infoTextBox
            // 
            infoTextBox.Location = new Point(12, 40);
            infoTextBox.Multiline = true;
            infoTextBox.Name = "infoTextBox";
            infoTextBox.ReadOnly = true;
            infoTextBox.ScrollBars = ScrollBars.Vertical;
            infoTextBox.Size = new Size(360, 120);
            infoTextBox.TabIndex = 1;
            // 
            // okButton
            // 
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(297, 170);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 27);
            okButton.TabIndex = 2;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            // 
            // About
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = okButton;
            ClientSize = new Size(384, 209);
            Controls.Add(okButton);
            Controls.Add(infoTextBox);
            Controls.Add(productLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "About";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "About C4D Profiler V2";
            ResumeLayout(false);
            PerformLayout();
        }

        private Label productLabel;
        private TextBox infoTextBox;
        private Button okButton;
    }
}
