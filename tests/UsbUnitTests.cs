/*
 * Drives UsbDeviceInterface against a DataAcquisitionUnit placed in UsbDriver.Units, with a C4D
 * head on its first input and a potentiostat on its second. xUnit builds a new instance for each
 * test: the constructor adds that instance's unit, and Dispose shuts the interface down and
 * removes the unit. Tests list the attached devices, select this unit and initialize it, then
 * check channel types, callback sampling, amplitude changes during sampling, the profiler's zero
 * window, a refused second preparation and the debug window. Mute wraps the unit and drops
 * requests of one action type, so a test can see how the host behaves when a reply never comes.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using cylaRia;
using cylaRia.Device.FrontEnds.C4D;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;
using UsbUnit;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The unit jobs of UsbDeviceInterface, as 001 and 005 call them, against the USB unit
    /// stand-in with a C4D head on input 1 and a potentiostat on input 2.
    /// </summary>
    public class UsbUnitTests : IDisposable
    {
        /// <summary>
        /// The first argument gets a random six-character suffix for each test instance. The last
        /// two say what sits on each input.
        /// </summary>
        readonly DataAcquisitionUnit _unit = new DataAcquisitionUnit("UT" + Guid.NewGuid().ToString("N").Substring(0, 6), "eCorder 410", "C4D:6", "Potentiostat:49");
        readonly UsbDeviceInterface _usb = new UsbDeviceInterface("");
        /// <summary>
        /// Client channel 0 is the C4D input. Prepare activates only this channel.
        /// </summary>
        readonly HardwareClientChannelIndex _c4d = new HardwareClientChannelIndex(0);
        /// <summary>
        /// Filled from the sampling callback while the test reads and drains it, so it must be a
        /// concurrent queue.
        /// </summary>
        readonly ConcurrentQueue<double> _values = new ConcurrentQueue<double>();
        /// <summary>
        /// Set when the callback reports OperationCompleted.
        /// </summary>
        readonly ManualResetEvent _ended = new ManualResetEvent(false);

        /// <summary>
        /// The stand-in, except that it gives no reply to one action.
        /// </summary>
        class Mute : IUsbUnit
        {
            readonly IUsbUnit _unit;
            /// <summary>
            /// Public so a test can change which action is dropped while the wrapper is already
            /// registered.
            /// </summary>
            public cylaRia.USB.ActionType _action;
            public Mute(IUsbUnit unit, cylaRia.USB.ActionType action) { _unit = unit; _action = action; }
            public UsbUnitInfo Info => _unit.Info;
            public void Open(Action<byte[]> toHost) { _unit.Open(toHost); }
            public void Close() { _unit.Close(); }
            public void Request(byte[] frame)
            {
                // Bytes 6 and 7 hold the action type, high byte first, e.g. 0x01 then 0x02 gives
                // 258. Only the matching action is withheld from the unit, so no reply to it
                // reaches the host.
                if ((cylaRia.USB.ActionType)(frame[6] << 8 | frame[7]) != _action)
                    _unit.Request(frame);
            }
        }

        public UsbUnitTests()
        {
            UsbDriver.Units.Add(_unit);
        }

        public void Dispose()
        {
            // The interface is shut down while the unit is still registered, and only then is the
            // unit removed.
            _usb.DeviceShutdown();
            UsbDriver.Units.Remove(_unit);
        }

        HardWareDevicePortInfo Listed()
        {
            // Single throws unless exactly one listed device carries this unit's serial number.
            return _usb.GetListOfAttachedDevices(true).Single(d => d.mSerialNumber == _unit.Info.SerialNumber);
        }

        void Initialize()
        {
            _usb.SelectDevice(Listed());
            Assert.False(_usb.DeviceInitializeNoDocument().Error());
        }

        /// <summary>
        /// Prepares sampling on the C4D input at 1000 samples/s the way 001 does.
        /// </summary>
        DeviceSamplingState Prepare()
        {
            ((C4DFrontEndSetting)_usb.C4D_Settings(_c4d)).Speed = new ECorderSpeed(12);
            // One flag per analog input, true only at the C4D index. With three inputs this gives
            // true, false, false.
            _usb.SamplingInterface.Sampling_Prepare2Sample_ActivateHardWareChannels(
                Enumerable.Range(0, _usb.InputAnalogCount()).Select(i => i == _c4d.Value).ToArray());
            var settings = new RecordingSettings(null) { SamplingMode = CloverSamplingMode.TimeAverageMode, InputAmplifierChannelSelection = _c4d };
            return _usb.SamplingInterface.Sampling_Prepare2Sample(settings, (type, data) =>
            {
                if (type == CallBackType.NewData)
                    Array.ForEach(data.Values, _values.Enqueue);
                else if (type == CallBackType.OperationCompleted)
                    _ended.Set();
            });
        }

        /// <summary>
        /// Sets the C4D amplitude and sends it with Frontend_Update. It waits 200 ms for the
        /// change, then discards everything queued so far. It then averages the samples from the
        /// next 300 ms, about 300 at 1000 samples/s. Average throws if nothing arrived.
        /// </summary>
        double MeanAfterUpdate(float amplitude)
        {
            ((C4DFrontEndSetting)_usb.C4D_Settings(_c4d)).SetParameters(QuickSetHardWareKey.C4D_Amplitude, amplitude);
            _usb.SamplingInterface.Frontend_Update(_c4d, true);
            Thread.Sleep(200);
            while (_values.TryDequeue(out _)) { }
            Thread.Sleep(300);
            return _values.Average();
        }

        [Fact]
        public void InitializeAttachesTheC4DAndThePotentiostatToTheirInputs()
        {
            Initialize();
            Assert.Equal(FrontEndType.C4D, _usb.GetChannelType(_c4d));
            Assert.Equal(FrontEndType.Potentiostat, _usb.GetChannelType(new HardwareClientChannelIndex(1)));
            // Input 2 has nothing attached in the unit's configuration.
            Assert.Equal(FrontEndType.NoneAssigned, _usb.GetChannelType(new HardwareClientChannelIndex(2)));
        }

        [Fact]
        public void InitializeFailsWhenTheUnitGivesNoReplyToTheSetUp()
        {
            // With SGetLastErr unanswered, the set-up cannot complete.
            var mute = new Mute(_unit, cylaRia.USB.ActionType.SGetLastErr);
            // The mute wrapper replaces the unit in the driver list so Listed finds it. The
            // finally block puts the original back for Dispose to remove.
            UsbDriver.Units.Remove(_unit);
            UsbDriver.Units.Add(mute);
            try
            {
                _usb.SelectDevice(Listed());
                Assert.True(_usb.DeviceInitializeNoDocument().Error());
            }
            finally
            {
                UsbDriver.Units.Remove(mute);
                UsbDriver.Units.Add(_unit);
            }
        }

        [Fact]
        public void ASampleThatGetsNoReplyReadsAsNaN()
        {
            // Initialization must succeed first, so the dropped action starts as -1 and becomes
            // SGetOneSample only afterwards.
            var mute = new Mute(_unit, (cylaRia.USB.ActionType)(-1));
            UsbDriver.Units.Remove(_unit);
            UsbDriver.Units.Add(mute);
            try
            {
                Initialize();
                mute._action = cylaRia.USB.ActionType.SGetOneSample;
                // A single-sample request that gets no reply comes back as NaN rather than a
                // value.
                Assert.True(float.IsNaN(cylaRia.Factory.ECorderEngineServices.EngineFactory().GetASample(new HardwareServerChannelIndex(1))));
                // The health polls held up behind the unanswered sample end before the unit closes
                // (Mono's Timer.Dispose does not wait for them).
                mute._action = (cylaRia.USB.ActionType)(-1);
                Thread.Sleep(1000);
            }
            finally
            {
                UsbDriver.Units.Remove(mute);
                UsbDriver.Units.Add(_unit);
            }
        }

        [Fact]
        public void SamplesAtTheSetRateThroughTheCallbackUntilStopped()
        {
            Initialize();
            Assert.True(Prepare().NoErrors);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            Assert.True(_usb.SamplingInterface.Sampling_StartSampling(null).NoErrors);
            Thread.Sleep(600);
            // At 1000 samples/s there can be at most one value per elapsed millisecond. The lower
            // bound allows half the rate minus 100, e.g. after 600 ms the count must lie between
            // 200 and 600.
            Assert.InRange(_values.Count, clock.ElapsedMilliseconds / 2 - 100, clock.ElapsedMilliseconds);
            _usb.SamplingInterface.Sampling_StopSampling();
            // Stopping must end with the OperationCompleted callback.
            Assert.True(_ended.WaitOne(5000));
        }

        [Fact]
        public void FrontendUpdateWhileSamplingSendsTheC4DSettingsThatTheDataFollow()
        {
            Initialize();
            Assert.True(Prepare().NoErrors);
            _usb.SamplingInterface.Sampling_StartSampling(null);
            double low = MeanAfterUpdate(30);
            double high = MeanAfterUpdate(60);
            _usb.SamplingInterface.Sampling_StopSampling();
            // A mean above 0.01 keeps the ratio from being driven by noise near zero.
            Assert.True(low > 0.01);
            // Doubling the amplitude from 30 to 60 must double the mean, within 2.5%.
            Assert.InRange(high / low, 1.95, 2.05);
        }

        [Fact]
        public void ProfilerZeroStopped_GivesBackTheGainAndFilterOfBefore()
        {
            NotificationCenterV2.CreateNotificationCenter(new Form());
            var dev = new C4DProfilerV2.UsbInterfaceV2(null);
            // The profiler's device entry is matched to this unit by its USB address.
            dev.DeviceSelected(dev.GetListOfDevices().Single(d => d.MId == Listed().USBDeivceAddress()));
            dev.ConnectUsb();
            // State slot 0 is saved before gain and filter change and restored in finally.
            dev.SaveDeviceState(0);
            try
            {
                dev.SetGain(0, SolmeZa.GainValueE.medium, "");
                dev.SetOptionFilter(0, 1, "");
                using (var zero = new C4DProfilerV2.C4DZeroWindow(0, dev))
                using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    // Stop once the window shows, then Close once it has stopped.
                    timer.Tick += (s, e) => zero.Controls.OfType<Button>().Where(b => b.Enabled).ToList().ForEach(b => b.PerformClick());
                    // Each tick clicks every enabled button. The first click hits Stop, and a
                    // later tick hits Close once it is enabled.
                    timer.Start();
                    // Closing the zero window this way ends the dialog with Cancel.
                    Assert.Equal(DialogResult.Cancel, zero.ShowDialog());
                }
                // After zeroing is stopped, gain and filter must be the medium and 1 set before
                // opening the window.
                Assert.Equal(Tuple.Create(SolmeZa.GainValueE.medium, 1), Tuple.Create(dev.GetGain(0), dev.GetOptionFilter(0)));
            }
            finally
            {
                dev.RestoreState(0);
                dev.DisConnectUsb();
            }
        }

        [Fact]
        public void CanSampleRefusedByTheUnitFailsThePreparation()
        {
            Initialize();
            Assert.True(Prepare().NoErrors);
            _usb.SamplingInterface.Sampling_StartSampling(null);
            // While sampling runs, the unit refuses the check for a new preparation, so the second
            // Prepare reports errors.
            Assert.False(Prepare().NoErrors);
        }

        [Fact]
        public void DebugWindowSendsMessagesListsObjectsFindsFrontEndsAndShowsHealth()
        {
            Initialize();
            using (var main = new Form())
            {
                main.Show();
                _usb.Debug_DeviceDialog(main);
                // The debug dialog is shown as a form owned by main, and exactly one is expected.
                Form debug = main.OwnedForms.Single();
                // Searches all nested controls by name and expects one match.
                Func<string, Control> control = name => debug.Controls.Find(name, true).Single();
                ((TabControl)control("tabControl1")).SelectedTab = (TabPage)control("MessagePage");
                ((ComboBox)control("DefaultComboBox")).SelectedIndex = 0;
                ((Button)control("SendBtton")).PerformClick();
                // The first default message is sent, and the reply text must name SOneSample.
                Assert.Contains("SOneSample", control("richTextBox1").Text);
                ((TabControl)control("tabControl1")).SelectedTab = (TabPage)control("ObjectInfoPage");
                Assert.Contains("TDif, Count 4", control("Object_TextBox").Text);
                ((TabControl)control("tabControl1")).SelectedTab = (TabPage)control("I2C_Tab");
                ((Button)control("DeselectButton")).PerformClick();
                ((Button)control("IC2_Find_Button")).PerformClick();
                // After deselecting, Find must locate the C4D front end on channel 0.
                Assert.Equal("C4D", control("IC2_List_comboBox").Text);
                Assert.Equal("0", control("IC2_Channel_TextBox").Text);
                var memory = ((StatusStrip)control("statusStrip1")).Items["MemorytoolStripStatusLabel"];
                // The memory label is filled in after the window opens. Messages are pumped for up
                // to 40 × 100 ms, 4 s, until it shows a KB value.
                for (int i = 0; i < 40 && !memory.Text.EndsWith("KB"); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                Assert.EndsWith("KB", memory.Text);
                debug.Close();
            }
        }
    }
}
