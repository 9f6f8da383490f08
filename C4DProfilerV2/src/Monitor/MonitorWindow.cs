/*
 * Shows a live voltage for one C4D channel while its settings are edited. The constructor restores
 * the saved MM_* settings into both the C4DSetings object and the controls, with mLoading muting
 * the change handler. Shown starts a worker thread. Each loop, the worker sends the settings whose
 * update flags are set, waits 250 ms, reads one value and posts it to the UI thread. The UI
 * handler writes control values into the same C4DSetings under a lock. On closing, the loop is
 * stopped and joined, and the settings are saved back.
 */
using C4DInterface;
using C4DProfilerV2.Properties;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.Settings;
using SolmeZa;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace C4DProfilerV2.Monitor
{
    /// <summary>
    /// Monitor mode: the live reading of one C4D channel while its settings are changed by hand.
    /// A worker thread sends the settings that changed (C4DSetings flags) and reads the channel
    /// about four times a second: one reading from a serial head, the average of the samples
    /// collected since the last read from a USB unit. The settings are kept in the MM_* user
    /// settings between runs.
    /// </summary>
    public class MonitorWindow : Form
    {
        /// <summary>
        /// Indexed by rangeComboBox.SelectedIndex: "5 V" maps to low, "0.5 V" to medium and "0.05
        /// V" to high.
        /// </summary>
        private static readonly GainValueE[] Ranges = { GainValueE.low, GainValueE.medium, GainValueE.high };
        /// <summary>
        /// Indexed by the window size, matching the Small, Medium and Large entries of
        /// sizeComboBox.
        /// </summary>
        private static readonly float[] ReadingFontSizes = { 20F, 36F, 60F };

        private readonly IDevInterface mDevice;
        private readonly DeviceManager mDeviceManager;
        private readonly C4DSetings mSettings = new C4DSetings();
        private readonly Thread mWorker;
        /// <summary>
        /// Written on the UI thread and read by the worker, hence volatile.
        /// </summary>
        private volatile bool mRunning = true;
        /// <summary>
        /// Checked once, for the channel the window opens on.
        /// </summary>
        private readonly bool mEt126Supported;
        /// <summary>
        /// True while the constructor fills the controls, so SettingChanged ignores the events this
        /// fires.
        /// </summary>
        private bool mLoading = true;
        /// <summary>
        /// The channel USB sampling was started on; -1 means sampling has not been started.
        /// </summary>
        private int mSampledChannel = -1;

        public MonitorWindow(IDevInterface dev, DeviceManager dm, Icon icon, int channel)
        {
            InitializeComponent();
            Icon = icon;
            mDevice = dev;
            mDeviceManager = dm;

            for (int i = 0; i < dm.ChannelCount(); i++)
            {
                channelComboBox.Items.Add("Channel: " + (dm.GetDeviceIndex(i).chan + 1));
            }
            int index, hwChan;
            // Maps the requested channel to its combo-box index; the hardware channel is then read
            // back through that index.
            dm.CheckChannel(channel, out index, out hwChan);
            channelComboBox.SelectedIndex = index;
            mSettings.Channel = dm.GetDeviceIndex(index).chan;

            mSettings.AmplitudeValue = Settings.Default.MM_Amplitude;
            mSettings.FreqencyValue = Settings.Default.MM_Frequency;
            mSettings.HeadGain = Settings.Default.MM_HG;
            mSettings.OffSet = Settings.Default.MM_OffSet;
            mSettings.Range = Settings.Default.MM_Range;
            mSettings.Filter = (C4DSerialLib.Filter.FilterE)Settings.Default.MM_Filter;
            mSettings.WindowSize = (C4DSetings.MonitorWindowSize)Settings.Default.MM_WindowSize;

            // Saved values must lie within each NumericUpDown's Minimum and Maximum, or setting
            // Value throws.
            amplitudeUpDown.Value = mSettings.AmplitudeValue;
            frequencyUpDown.Value = (decimal)mSettings.FreqencyValue;
            offsetUpDown.Value = (decimal)mSettings.OffSet;
            headGainCheckBox.Checked = mSettings.HeadGain;
            rangeComboBox.SelectedIndex = mSettings.Range;
            filterComboBox.SelectedIndex = (int)mSettings.Filter;
            sizeComboBox.SelectedIndex = (int)mSettings.WindowSize;
            // Enabled only for a UsbInterfaceV2 that reports ET126 Mk2 support on this channel.
            et126GainCheckBox.Enabled = mEt126Supported = mDevice is UsbInterfaceV2 && ((UsbInterfaceV2)mDevice).SupportEt126Mk2(mSettings.Channel, "Monitor");
            mLoading = false;
            // Runs after mLoading is cleared, so the saved size is applied once here.
            ApplyWindowSize();

            // Created here but started only in the Shown handler, once the window has a handle to
            // post readings to.
            mWorker = new Thread(MonitorLoop) { IsBackground = true };
        }

        private void MonitorWindow_Shown(object sender, EventArgs e)
        {
            mWorker.Start();
        }

        /// <summary>
        /// Runs on the worker thread until the window closes.
        /// </summary>
        private void MonitorLoop()
        {
            while (mRunning)
            {
                double value;
                bool ok;
                try
                {
                    // Settings go out before the read, so a change shows up in the next reading.
                    int channel = SendChangedSettings();
                    if (mDevice.IsUsbSource())
                    {
                        // USB sampling is restarted only when the channel changes, and the old run
                        // is stopped first.
                        if (mSampledChannel != channel)
                        {
                            if (mSampledChannel >= 0)
                                mDevice.StopSampling();
                            mSampledChannel = channel;
                            // The speed index comes from the program's default sampling speed and
                            // the unit's maximum rate. Zero samples and no callback are passed.
                            mDevice.StartSampling(channel, new HardWareSamplingTools(mDevice.MaxSamplePerSecondsIn()).SpeedRequested(
                                new ECorderSpeed(C4DProfilerV2.Default_ecorder_sampling_speed)).SpeedIndex(), 0, null);
                        }
                        Thread.Sleep(250);
                        // The average covers the samples collected during the 250 ms sleep.
                        value = mDevice.GetAvgSampleValue(out ok);
                    }
                    else
                    {
                        Thread.Sleep(250);
                        value = mDevice.GetSingleValue(channel, "Monitor");
                        // The serial reading is valid only if the device reports no errors.
                        ok = mDevice.NoErrorsDetected();
                    }
                }
                catch (Exception ex)
                {
                    DebugLogging.DebugWriteLine(IssueLevelE.Error, "MonitorWindow: " + ex.Message);
                    ok = false;
                    // A failed step shows "----" for this cycle, and the loop carries on.
                    value = 0;
                }
                // Posting is skipped once closing has begun or before the handle exists, since
                // BeginInvoke needs a window handle.
                if (mRunning && IsHandleCreated)
                {
                    BeginInvoke((Action)(() => ShowReading(ok, value)));
                }
            }
            // Sampling is stopped on the worker thread after the loop ends.
            if (mSampledChannel >= 0)
            {
                mDevice.StopSampling();
            }
        }

        /// <summary>
        /// Sends each setting whose flag is set and clears the flag; returns the channel.
        /// </summary>
        private int SendChangedSettings()
        {
            // The same lock as SettingChanged, so a set of values is never sent half-updated.
            lock (mSettings)
            {
                int ch = mSettings.Channel;
                if (mSettings.UpdateRange)
                {
                    mDevice.SetGain(ch, Ranges[mSettings.Range], "Monitor::SetGain");
                    // Each Applied call clears its flag, so the setting is not sent again until it
                    // changes.
                    mSettings.AppliedRange();
                }
                if (mSettings.UpdateFilter)
                {
                    // A serial head takes the filter in Hz (10000 = off), a USB front end an option index.
                    mDevice.SetOptionFilter(ch, mDevice.IsUsbSource() ? (int)mSettings.Filter + 1 : mSettings.FilterValue(), "Monitor::Filter");
                    // For example the first filter entry, "1", is sent as option 1 to a USB unit.
                    mSettings.AppliedFilter();
                }
                if (mSettings.UpdateOffSet)
                {
                    mDevice.SetOffset(ch, mSettings.OffSet, "Monitor::SetOffset");
                    mSettings.AppliedOffSet();
                }
                if (mSettings.UpdateFreqency)
                {
                    mDevice.SetFrequency(ch, mSettings.FreqencyValue, "Monitor::SetFrequency");
                    mSettings.AppliedFreqency();
                }
                if (mSettings.UpdateAmplitude)
                {
                    mDevice.SetAmplitude(ch, mSettings.AmplitudeValue, "Monitor::SetAmplitude");
                    mSettings.AppliedAmplitude();
                }
                if (mSettings.UpdateHeadGain)
                {
                    mDevice.SetHeadgain(ch, mSettings.HeadGain, "Monitor::SetHeadgain");
                    mSettings.AppliedHeadGain();
                }
                if (mSettings.UpdateET126Gain)
                {
                    if (mEt126Supported)
                        ((UsbInterfaceV2)mDevice).SetEt126Mk2Gain(ch, mSettings.ET126Gain, "Monitor::SetEt126Mk2Gain");
                    // The flag is cleared even when the device lacks ET126 support, so it is not
                    // retried every cycle.
                    mSettings.AppliedET126Gain();
                }
                // Pushes the sent values to the front end; true limits this to when the channel is
                // sampling.
                mDevice.UpdateFE(ch, true);
                return ch;
            }
        }

        private void ShowReading(bool ok, double value)
        {
            // Drops readings posted just before the window began closing.
            if (!mRunning)
                return;
            // For example 1.23456 shows as "1.2346 V"; a failed reading shows as "----".
            readingLabel.Text = ok ? value.ToString("0.0000", CultureInfo.InvariantCulture) + " V" : "----";
        }

        private void ApplyWindowSize()
        {
            readingLabel.Font = new Font(readingLabel.Font.FontFamily, ReadingFontSizes[(int)mSettings.WindowSize], FontStyle.Bold);
            // Clears the size flag so the font is rebuilt only when the size changes.
            mSettings.AppliedMonitorWindow();
        }

        private void SettingChanged(object sender, EventArgs e)
        {
            if (mLoading)
                return;
            if (sender == channelComboBox)
            {
                // A new channel starts from offset 0 and gets every setting sent again.
                lock (mSettings)
                    mSettings.Channel = mDeviceManager.GetDeviceIndex(channelComboBox.SelectedIndex).chan;
                // Setting the control fires SettingChanged again, which copies every control value
                // into the settings for the new channel.
                offsetUpDown.Value = (decimal)mSettings.OffSet;
                return;
            }
            // Every control is copied on any change; C4DSetings decides which values the worker
            // sends.
            lock (mSettings)
            {
                mSettings.AmplitudeValue = (int)amplitudeUpDown.Value;
                mSettings.FreqencyValue = (float)frequencyUpDown.Value;
                mSettings.OffSet = (float)offsetUpDown.Value;
                mSettings.HeadGain = headGainCheckBox.Checked;
                mSettings.ET126Gain = et126GainCheckBox.Checked;
                mSettings.Range = rangeComboBox.SelectedIndex;
                mSettings.Filter = (C4DSerialLib.Filter.FilterE)filterComboBox.SelectedIndex;
                mSettings.WindowSize = (C4DSetings.MonitorWindowSize)sizeComboBox.SelectedIndex;
            }
            // The size flag is only handled here on the UI thread, because the font belongs to a
            // control.
            if (mSettings.UpdateMonitorWindowSize)
                ApplyWindowSize();
        }

        private void MonitorWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            mRunning = false;
            // Waits up to 5 s for the worker's final StopSampling; after that the close goes on
            // regardless.
            if (mWorker.IsAlive)
                mWorker.Join(5000);
            // The values are saved even if the worker has not finished within the wait.
            Settings.Default.MM_Amplitude = mSettings.AmplitudeValue;
            Settings.Default.MM_Frequency = mSettings.FreqencyValue;
            Settings.Default.MM_HG = mSettings.HeadGain;
            Settings.Default.MM_OffSet = mSettings.OffSet;
            Settings.Default.MM_Range = mSettings.Range;
            Settings.Default.MM_Filter = (int)mSettings.Filter;
            Settings.Default.MM_WindowSize = (short)mSettings.WindowSize;
            Settings.Default.Save();
        }

        private void InitializeComponent()
        {
            settingsGroupBox = new GroupBox();
            channelLabel = new Label();
            channelComboBox = new ComboBox();
            amplitudeLabel = new Label();
            amplitudeUpDown = new NumericUpDown();
            frequencyLabel = new Label();
            frequencyUpDown = new NumericUpDown();
            offsetLabel = new Label();
            offsetUpDown = new NumericUpDown();
            rangeLabel = new Label();
            rangeComboBox = new ComboBox();
            filterLabel = new Label();
            filterComboBox = new ComboBox();
            headGainCheckBox = new CheckBox();
            et126GainCheckBox = new CheckBox();
            sizeLabel = new Label();
            sizeComboBox = new ComboBox();
            readingLabel = new Label();
            settingsGroupBox.SuspendLayout();
            ((ISupportInitialize)amplitudeUpDown).BeginInit();
            ((ISupportInitialize)frequencyUpDown).BeginInit();
            ((ISupportInitialize)offsetUpDown).BeginInit();
            SuspendLayout();
            // 
            // settingsGroupBox
            // 
            settingsGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            settingsGroupBox.Controls.Add(channelLabel);
            settingsGroupBox.Controls.Add(channelComboBox);
            settingsGroupBox.Controls.Add(amplitudeLabel);
            settingsGroupBox.Controls.Add(amplitudeUpDown);
            settingsGroupBox.Controls.Add(frequencyLabel);
            settingsGroupBox.Controls.Add(frequencyUpDown);
            settingsGroupBox.Controls.Add(offsetLabel);
            settingsGroupBox.Controls.Add(offsetUpDown);
            settingsGroupBox.Controls.Add(rangeLabel);
            settingsGroupBox.Controls.Add(rangeComboBox);
            settingsGroupBox.Controls.Add(filterLabel);
            settingsGroupBox.Controls.Add(filterComboBox);
            settingsGroupBox.Controls.Add(headGainCheckBox);
            settingsGroupBox.Controls.Add(et126GainCheckBox);
            settingsGroupBox.Controls.Add(sizeLabel);
            settingsGroupBox.Controls.Add(sizeComboBox);
            settingsGroupBox.Location = new Point(12, 12);
            settingsGroupBox.Name = "settingsGroupBox";
            settingsGroupBox.Size = new Size(220, 300);
            settingsGroupBox.TabIndex = 0;
            settingsGroupBox.TabStop = false;
            settingsGroupBox.Text = "C4D Settings";
            // 
            // channelLabel
            // 
            channelLabel.AutoSize = true;
            channelLabel.Location = new Point(6, 25);
            channelLabel.Name = "channelLabel";
            channelLabel.Text = "Channel";
            // 
            // channelComboBox
            // 
            channelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            channelComboBox.Location = new Point(110, 22);
            channelComboBox.Name = "channelComboBox";
            channelComboBox.Size = new Size(100, 21);
            channelComboBox.TabIndex = 1;
            channelComboBox.SelectedIndexChanged += new EventHandler(SettingChanged);
            // 
            // amplitudeLabel
            // 
            amplitudeLabel.AutoSize = true;
            amplitudeLabel.Location = new Point(6, 55);
            amplitudeLabel.Name = "amplitudeLabel";
            amplitudeLabel.Text = "Amplitude (%)";
            // 
            // amplitudeUpDown
            // 
            amplitudeUpDown.Location = new Point(110, 52);
            amplitudeUpDown.Maximum = C4DSetings.MaxAmplitudeValue;
            amplitudeUpDown.Minimum = C4DSetings.MinAmplitudeValue;
            amplitudeUpDown.Name = "amplitudeUpDown";
            amplitudeUpDown.Size = new Size(100, 20);
            amplitudeUpDown.TabIndex = 2;
            amplitudeUpDown.Value = C4DSetings.MinAmplitudeValue;
            amplitudeUpDown.ValueChanged += new EventHandler(SettingChanged);
            // 
            // frequencyLabel
            // 
            frequencyLabel.AutoSize = true;
            frequencyLabel.Location = new Point(6, 85);
            frequencyLabel.Name = "frequencyLabel";
            frequencyLabel.Text = "Frequency (kHz)";
            // 
            // frequencyUpDown
            // 
            frequencyUpDown.DecimalPlaces = 1;
            frequencyUpDown.Location = new Point(110, 82);
            frequencyUpDown.Maximum = C4DSetings.MaxFreqencyValueKHZ;
            frequencyUpDown.Minimum = C4DSetings.MinFreqencyValueKHZ;
            frequencyUpDown.Name = "frequencyUpDown";
            frequencyUpDown.Size = new Size(100, 20);
            frequencyUpDown.TabIndex = 3;
            frequencyUpDown.Value = C4DSetings.MinFreqencyValueKHZ;
            frequencyUpDown.ValueChanged += new EventHandler(SettingChanged);
            // 
            // offsetLabel
            // 
            offsetLabel.AutoSize = true;
            offsetLabel.Location = new Point(6, 115);
            offsetLabel.Name = "offsetLabel";
            offsetLabel.Text = "Offset";
            // 
            // offsetUpDown
            // 
            offsetUpDown.DecimalPlaces = 3;
            offsetUpDown.Increment = 0.01M;
            offsetUpDown.Location = new Point(110, 112);
            offsetUpDown.Maximum = 100000;
            offsetUpDown.Minimum = -100000;
            offsetUpDown.Name = "offsetUpDown";
            offsetUpDown.Size = new Size(100, 20);
            offsetUpDown.TabIndex = 4;
            offsetUpDown.ValueChanged += new EventHandler(SettingChanged);
            // 
            // rangeLabel
            // 
            rangeLabel.AutoSize = true;
            rangeLabel.Location = new Point(6, 145);
            rangeLabel.Name = "rangeLabel";
            rangeLabel.Text = "Range";
            // 
            // rangeComboBox
            // 
            rangeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            rangeComboBox.Items.AddRange(new object[] { "5 V", "0.5 V", "0.05 V" });
            rangeComboBox.Location = new Point(110, 142);
            rangeComboBox.Name = "rangeComboBox";
            rangeComboBox.Size = new Size(100, 21);
            rangeComboBox.TabIndex = 5;
            rangeComboBox.SelectedIndexChanged += new EventHandler(SettingChanged);
            // 
            // filterLabel
            // 
            filterLabel.AutoSize = true;
            filterLabel.Location = new Point(6, 175);
            filterLabel.Name = "filterLabel";
            filterLabel.Text = "Filter (Hz)";
            // 
            // filterComboBox
            // 
            filterComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            filterComboBox.Items.AddRange(new object[] { "1", "10", "Off" });
            filterComboBox.Location = new Point(110, 172);
            filterComboBox.Name = "filterComboBox";
            filterComboBox.Size = new Size(100, 21);
            filterComboBox.TabIndex = 6;
            filterComboBox.SelectedIndexChanged += new EventHandler(SettingChanged);
            // 
            // headGainCheckBox
            // 
            headGainCheckBox.AutoSize = true;
            headGainCheckBox.Location = new Point(9, 205);
            headGainCheckBox.Name = "headGainCheckBox";
            headGainCheckBox.TabIndex = 7;
            headGainCheckBox.Text = "Head gain";
            headGainCheckBox.CheckedChanged += new EventHandler(SettingChanged);
            // 
            // et126GainCheckBox
            // 
            et126GainCheckBox.AutoSize = true;
            et126GainCheckBox.Location = new Point(110, 205);
            et126GainCheckBox.Name = "et126GainCheckBox";
            et126GainCheckBox.TabIndex = 8;
            et126GainCheckBox.Text = "ET126 gain";
            et126GainCheckBox.CheckedChanged += new EventHandler(SettingChanged);
            // 
            // sizeLabel
            // 
            sizeLabel.AutoSize = true;
            sizeLabel.Location = new Point(6, 245);
            sizeLabel.Name = "sizeLabel";
            sizeLabel.Text = "Reading size";
            // 
            // sizeComboBox
            // 
            sizeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            sizeComboBox.Items.AddRange(new object[] { "Small", "Medium", "Large" });
            sizeComboBox.Location = new Point(110, 242);
            sizeComboBox.Name = "sizeComboBox";
            sizeComboBox.Size = new Size(100, 21);
            sizeComboBox.TabIndex = 9;
            sizeComboBox.SelectedIndexChanged += new EventHandler(SettingChanged);
            // 
            // readingLabel
            // 
            readingLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            readingLabel.BorderStyle = BorderStyle.Fixed3D;
            readingLabel.Location = new Point(240, 18);
            readingLabel.Name = "readingLabel";
            readingLabel.Size = new Size(330, 294);
            readingLabel.TabIndex = 10;
            readingLabel.Text = "----";
            readingLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // MonitorWindow
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(584, 324);
            Controls.Add(readingLabel);
            Controls.Add(settingsGroupBox);
            MinimumSize = new Size(600, 363);
            Name = "MonitorWindow";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "C4D Monitor";
            FormClosing += new FormClosingEventHandler(MonitorWindow_FormClosing);
            Shown += new EventHandler(MonitorWindow_Shown);
            settingsGroupBox.ResumeLayout(false);
            settingsGroupBox.PerformLayout();
            ((ISupportInitialize)amplitudeUpDown).EndInit();
            ((ISupportInitialize)frequencyUpDown).EndInit();
            ((ISupportInitialize)offsetUpDown).EndInit();
            ResumeLayout(false);
        }

        private GroupBox settingsGroupBox;
        private Label channelLabel;
        private ComboBox channelComboBox;
        private Label amplitudeLabel;
        private NumericUpDown amplitudeUpDown;
        private Label frequencyLabel;
        private NumericUpDown frequencyUpDown;
        private Label offsetLabel;
        private NumericUpDown offsetUpDown;
        private Label rangeLabel;
        private ComboBox rangeComboBox;
        private Label filterLabel;
        private ComboBox filterComboBox;
        private CheckBox headGainCheckBox;
        private CheckBox et126GainCheckBox;
        private Label sizeLabel;
        private ComboBox sizeComboBox;
        private Label readingLabel;
    }
}
