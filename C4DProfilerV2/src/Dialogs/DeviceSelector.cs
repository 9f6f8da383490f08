/*
 * Collects serial heads and USB units into one list, shows them in a list box and records which
 * one the user picks. Each AddDevices call refills the list box through UpdateList, which also
 * picks the message, the default button and whether Connect is enabled. The caller reads
 * SelectionPicked and PickedDevice after the dialog closes; ReturnFirstDevice skips the dialog
 * when there is a single device.
 */
using C4DInterface;
using C4DProfilerV2.Properties;
using InterfaceFactoryNS.HardWare;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C4DProfilerV2.Dialogs
{
    /// <summary>
    /// Lists the serial C4D heads and USB units found at start-up and returns the one picked.
    /// SelectionPicked is the list index of the pick, -1 for Quit (also when the window is closed)
    /// and -2 for Analysis Mode, which uses no hardware.
    /// </summary>
    public class DeviceSelector : Form
    {
        /// <summary>
        /// Negative codes so they can never clash with a list index.
        /// </summary>
        public const int QuitSelection = -1;
        public const int AnalysisSelection = -2;

        private readonly List<C4DSharedStruct> mDevices = new List<C4DSharedStruct>();
        /// <summary>
        /// Starts at Quit, so closing the window any other way than the three buttons reports Quit.
        /// </summary>
        private int mSelection = QuitSelection;

        public DeviceSelector(C4DProfilerV2 owner)
        {
            InitializeComponent();
            Icon = Resources.App;
            // With no devices yet this shows the no-device message, which a later AddDevices call
            // replaces.
            UpdateList();
        }

        /// <summary>
        /// Serial heads; a null list adds nothing.
        /// </summary>
        public void AddDevices(List<C4DSharedStruct> devices)
        {
            if (devices != null)
            {
                mDevices.AddRange(devices);
            }
            UpdateList();
        }

        /// <summary>
        /// USB units, as the USB driver lists them.
        /// </summary>
        public void AddDevices(List<HardWareDevicePortInfo> devices)
        {
            foreach (HardWareDevicePortInfo i in devices)
            {
                // The true flag marks the entry as USB, which UpdateList shows with a " (USB)"
                // suffix.
                mDevices.Add(new C4DSharedStruct(i.mSerialNumber, i.mRalviVoName, true, i.mDevicePathNameOrComPort));
            }
            UpdateList();
        }

        /// <summary>
        /// Used to skip the dialog when a single device was found.
        /// </summary>
        public bool OnlyOneDevice()
        {
            return mDevices.Count == 1;
        }

        public C4DSharedStruct ReturnFirstDevice()
        {
            // Records index 0 so PickedDevice and SelectionPicked agree with the dialog-less pick.
            // With an empty list, indexing throws.
            mSelection = 0;
            return mDevices[0];
        }

        /// <summary>
        /// The device picked, or null for Quit and Analysis Mode.
        /// </summary>
        public C4DSharedStruct PickedDevice()
        {
            // Both negative codes fall to null, so callers tell Quit from Analysis Mode only
            // through SelectionPicked.
            return mSelection >= 0 ? mDevices[mSelection] : null;
        }

        public int SelectionPicked()
        {
            return mSelection;
        }

        private void UpdateList()
        {
            deviceListBox.Items.Clear();
            foreach (C4DSharedStruct d in mDevices)
            {
                // For example a USB unit named "C4D-1" is listed as "C4D-1 (USB)".
                deviceListBox.Items.Add(d.MUsb ? d.MFriendlyName + " (USB)" : d.MFriendlyName);
            }
            // Preselects the first entry so Enter connects to it straight away. With no devices,
            // Enter opens Analysis Mode instead.
            if (mDevices.Count > 0)
            {
                deviceListBox.SelectedIndex = 0;
                messageLabel.Text = "Choose the C4D device to use:";
                AcceptButton = connectButton;
            }
            else
            {
                messageLabel.Text = "No C4D device was found. Analysis Mode opens and compares saved profiles.";
                AcceptButton = analysisButton;
            }
            // Connect is only clickable when there is something to connect to.
            connectButton.Enabled = mDevices.Count > 0;
        }

        private void connectButton_Click(object sender, EventArgs e)
        {
            // A double-click with nothing selected does nothing.
            if (deviceListBox.SelectedIndex < 0)
                return;
            mSelection = deviceListBox.SelectedIndex;
            DialogResult = DialogResult.OK;
        }

        private void analysisButton_Click(object sender, EventArgs e)
        {
            mSelection = AnalysisSelection;
            // Ignore closes the modal dialog like OK and Cancel, but the caller should rely on
            // SelectionPicked, not on the DialogResult.
            DialogResult = DialogResult.Ignore;
        }

        private void quitButton_Click(object sender, EventArgs e)
        {
            mSelection = QuitSelection;
            DialogResult = DialogResult.Cancel;
        }

        private void InitializeComponent()
        {
            messageLabel = new Label();
            deviceListBox = new ListBox();
            connectButton = new Button();
            analysisButton = new Button();
            quitButton = new Button();
            SuspendLayout();
            // 
            // messageLabel
            // 
            messageLabel.Location = new Point(12, 9);
            messageLabel.Name = "messageLabel";
            messageLabel.Size = new Size(360, 30);
            messageLabel.TabIndex = 0;
            // 
            // deviceListBox
            // 
            deviceListBox.Location = new Point(12, 42);
            deviceListBox.Name = "deviceListBox";
            deviceListBox.Size = new Size(360, 95);
            deviceListBox.TabIndex = 1;
            deviceListBox.DoubleClick += new EventHandler(connectButton_Click);
            // 
            // connectButton
            // 
            connectButton.Location = new Point(12, 146);
            connectButton.Name = "connectButton";
            connectButton.Size = new Size(110, 27);
            connectButton.TabIndex = 2;
            connectButton.Text = "Connect";
            connectButton.UseVisualStyleBackColor = true;
            connectButton.Click += new EventHandler(connectButton_Click);
            // 
            // analysisButton
            // 
            analysisButton.Location = new Point(137, 146);
            analysisButton.Name = "analysisButton";
            analysisButton.Size = new Size(110, 27);
            analysisButton.TabIndex = 3;
            analysisButton.Text = "Analysis Mode";
            analysisButton.UseVisualStyleBackColor = true;
            analysisButton.Click += new EventHandler(analysisButton_Click);
            // 
            // quitButton
            // 
            quitButton.Location = new Point(262, 146);
            quitButton.Name = "quitButton";
            quitButton.Size = new Size(110, 27);
            quitButton.TabIndex = 4;
            quitButton.Text = "Quit";
            quitButton.UseVisualStyleBackColor = true;
            quitButton.Click += new EventHandler(quitButton_Click);
            // 
            // DeviceSelector
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = quitButton;
            ClientSize = new Size(384, 185);
            Controls.Add(quitButton);
            Controls.Add(analysisButton);
            Controls.Add(connectButton);
            Controls.Add(deviceListBox);
            Controls.Add(messageLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DeviceSelector";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "C4D Profiler V2: Select Device";
            ResumeLayout(false);
        }

        private Label messageLabel;
        private ListBox deviceListBox;
        private Button connectButton;
        private Button analysisButton;
        private Button quitButton;
    }
}
