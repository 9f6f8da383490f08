using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using cylaRia;
using cylaRia.Device.FrontEnds.C4D;
using cylaRia.Device.FrontEnds.Potentiostat;
using cylaRia.Device.Pods;
using cylaRia.Factory;
using cylaRia.HardWare;
using cylaRia.Services.OutPutServices;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;
using SolmeZa;
using UsbUnit;
using Xunit;
using StimulatorModeE = InterfaceFactoryNS.QuickSetSettings.OutPut_StimularSettings.StimulatorModeE;

namespace Tests
{
    /// <summary>
    /// The other unit jobs of UsbDeviceInterface (C4D MarkII, potentiostats, isolated pods, analog
    /// output and stimulator, digital I/O) against the USB unit stand-in; the test is the caller's document.
    /// </summary>
    public class UsbUnitJobsTests : IDisposable, DocumentQuickSetI
    {
        readonly UsbDeviceInterface _usb = new UsbDeviceInterface("");
        /// <summary>
        /// Client channel 0, the first input, which Sample reads.
        /// </summary>
        readonly HardwareClientChannelIndex _first = new HardwareClientChannelIndex(0);
        // The stimulator's settings are the program's, so each test leaves them as it found them.
        readonly object _stimulator = OutPut_StimularSettings.GetStimSettings.GetCurrentState();
        /// <summary>
        /// The unit of the current test, kept so Dispose can remove it and tests can read its
        /// serial.
        /// </summary>
        DataAcquisitionUnit _unit;
        /// <summary>
        /// The units last reported through the document callback.
        /// </summary>
        IHardwareUnits _units;

        /// <summary>
        /// Called back by the device with a channel's units; only the last report is kept, whatever
        /// the channel.
        /// </summary>
        public void SetUnitsForHardWareChannel(HardwareClientChannelIndex hChan, IHardwareUnits units)
        {
            _units = units;
        }

        void Initialize(params string[] inputs)
        {
            // The random suffix keeps the serial unique, so Single below finds this unit even if
            // other units are registered.
            _unit = new DataAcquisitionUnit("UJ" + Guid.NewGuid().ToString("N").Substring(0, 6), "eCorder 410", inputs);
            UsbDriver.Units.Add(_unit);
            _usb.SelectDevice(_usb.GetListOfAttachedDevices(true).Single(d => d.mSerialNumber == _unit.Info.SerialNumber));
            // Passing this as the document lets the device report units through
            // SetUnitsForHardWareChannel.
            Assert.False(_usb.DeviceInitializeWithDocument(new RecordingSettings(this)).Error());
        }

        public void Dispose()
        {
            // Shuts down before the unit leaves the driver's list.
            _usb.DeviceShutdown();
            UsbDriver.Units.Remove(_unit);
            // The stimulator settings are shared by the whole program, so the state captured at
            // construction is restored.
            OutPut_StimularSettings.GetStimSettings.PlayBackState(_stimulator);
        }

        /// <summary>
        /// Samples the first input in chart mode (the stimulator starts with it when it is on) at
        /// 100 samples/s: the values of its first milliseconds, or, for each change made while it
        /// samples, those of the milliseconds after the change has taken effect.
        /// </summary>
        List<double>[] Sample(int ms, params Action[] changes)
        {
            // Values arrive while this thread sleeps, so a concurrent queue lets the callback add
            // them while the test drains them.
            var values = new ConcurrentQueue<double>();
            // Only input 0 is active: the mask is true at index 0 and false for every other input.
            _usb.SamplingInterface.Sampling_Prepare2Sample_ActivateHardWareChannels(Enumerable.Range(0, _usb.InputAnalogCount()).Select(i => i == 0).ToArray());
            var settings = new RecordingSettings(this) { SamplingMode = CloverSamplingMode.Real_Chart };
            Assert.True(_usb.SamplingInterface.Sampling_Prepare2Sample(settings, (type, data) =>
            {
                if (type == CallBackType.NewData && data.Chan == 0)
                    Array.ForEach(data.Values, values.Enqueue);
            }).NoErrors);
            Assert.True(_usb.SamplingInterface.Sampling_StartSampling(settings).NoErrors);
            var steps = new List<List<double>>();
            // With no changes, DefaultIfEmpty yields one null step, which measures the first ms
            // milliseconds.
            foreach (Action change in changes.DefaultIfEmpty())
            {
                if (change != null)
                {
                    change();
                    // Gives the change 100 ms to take effect, then drops everything sampled before
                    // it.
                    Thread.Sleep(100);
                    while (values.TryDequeue(out _)) { }
                }
                // At 100 samples/s, 300 ms gives about 30 values and 1000 ms about 100.
                Thread.Sleep(ms);
                steps.Add(new List<double>());
                while (values.TryDequeue(out double value))
                    steps.Last().Add(value);
            }
            _usb.SamplingInterface.Sampling_StopSampling();
            // One list per change, or a single list when there were none.
            return steps.ToArray();
        }

        [Fact]
        public void PotentiostatFrontEnds_FoundByIdAndEeprom_SetWhileSampling_AndZeroed()
        {
            Initialize("Potentiostat:49", "ER467:1");
            // The input descriptions make both channels potentiostats.
            Assert.Equal(FrontEndType.Potentiostat, _usb.GetChannelType(_first));
            Assert.Equal(FrontEndType.Potentiostat, _usb.GetChannelType(new HardwareClientChannelIndex(1)));

            // The current monitor's own offset (20 mV on the 100 mA range), none once zeroed.
            Assert.InRange(Sample(300)[0].Average(), 1.9e-4, 2.1e-4);
            var progress = new List<int>();
            // The callback records each percentage and returns false each time; zeroing must
            // report 100 last.
            Assert.True(_usb.FrontEnd_Zero_Device(_first, (status, percent) => { progress.Add(percent); return false; }));
            Assert.Equal(100, progress.Last());
            Assert.InRange(Sample(300)[0].Average(), -1e-5, 1e-5);

            // 50 mV on the 10 kOhm cell on the 100 µA range: no current through the dummy cell,
            // 5 µA through the real one, each mode sent to the front end while sampling.
            var output = (SamplerOut)_usb.AnalogOutputInterface;
            output.Analog_StimulatorSettings().SetParameters(QSStimulatorKey.QSStimulator_VoltageAmpliture, 0.5f);
            // Sends the output voltage before sampling starts.
            output.Analog_OutPut_Update_VoltageAndGain();
            var setting = (PotentiostatSetting)_usb.PotentiostatSetting(_first);
            // Gain index 20, the 100 µA range.
            setting.SetParameters(QuickSetHardWareKey.Gain, new GainValue(20));
            // Builds a change that sets the mode and sends it to the front end during sampling.
            Func<PotentiostatMode, Action> update = mode => () =>
            {
                setting.SetParameters(QuickSetHardWareKey.Mode, mode);
                _usb.SamplingInterface.Frontend_Update(_first, true);
            };
            // Two changes, so two lists: one per mode, each averaged.
            var means = Sample(300, update(PotentiostatMode.ConnectDummyP), update(PotentiostatMode.ConnectRealP)).Select(Enumerable.Average).ToArray();
            Assert.InRange(means[0], -1e-7, 1e-7);
            // 50 mV / 10 kOhm = 5 µA, allowed 0.1 µA either way.
            Assert.InRange(means[1], 4.9e-6, 5.1e-6);
        }

        [Fact]
        public void C4DMarkII_FrequencyClockedIntoItsGenerator_WhileSampling()
        {
            Initialize("C4D:5");
            var setting = (C4DFrontEndSetting)_usb.C4D_Settings(_first);
            // Turns HG on before sampling, so the frequency changes below are the only difference
            // between the two steps.
            setting.SetParameters(QuickSetHardWareKey.C4D_HG, true);
            Func<float, Action> update = hz => () =>
            {
                setting.SetParameters(QuickSetHardWareKey.C4D_Freqency, hz);
                _usb.SamplingInterface.Frontend_Update(_first, true);
            };
            // Far below the cell's corner the current follows the frequency: 4 kHz gives twice
            // the signal of 2 kHz.
            var means = Sample(300, update(2000), update(4000)).Select(Enumerable.Average).ToArray();
            // Doubling the frequency doubles the mean, within 2.5%.
            Assert.InRange(means[1] / means[0], 1.95, 2.05);
        }

        [Fact]
        public void PotentiostatOfAnUnsupportedVersion_GetsNoDriver()
        {
            Initialize("Potentiostat:7", "Potentiostat:49");
            // Version 7 gets no driver while version 49 on the next input does.
            Assert.Equal(FrontEndType.NoneAssigned, _usb.GetChannelType(_first));
            Assert.Equal(FrontEndType.Potentiostat, _usb.GetChannelType(new HardwareClientChannelIndex(1)));
        }

        [Fact]
        public void IsoPod_RomReadIntoItsControls_AndARangeChangeWrittenToThePod()
        {
            Initialize("Pod:Bridge");
            var pod = (PodHardware)_usb.Pod_Device_GetDevice(_first);
            Assert.Equal(FrontEndType.IsoPods, _usb.GetChannelType(_first));
            Assert.Equal("Bridge", pod.Name());
            // Three ranges, with index 1, "1 V", selected from the pod's ROM.
            Assert.Equal(new[] { "10 V", "1 V", "100 mV" }, pod.GetGainStringList(out int range));
            Assert.Equal(1, range);
            // Filters of 100, 1000 and 10000, with index 1, 1000, selected.
            Assert.Equal(new uint[] { 100, 1000, 10000 }, pod.AvailableFilterArray(out int filter));
            Assert.Equal(1, filter);
            // The pod's units reached the document through the callback.
            Assert.Equal("g", _units.UnitsName);

            // The bridge's 50 mV, amplified 10 times in the 1 V range and 100 times in 100 mV.
            var means = Sample(300, () => { }, () => pod.SetGainIndex(2)).Select(Enumerable.Average).ToArray();
            // 50 mV × 10 = 0.5 V.
            Assert.InRange(means[0], 0.49, 0.51);
            // 50 mV × 100 = 5 V once range 2, "100 mV", is written.
            Assert.InRange(means[1], 4.9, 5.1);
        }

        [Fact]
        public void AnalogOutput_SetLevel_AndWaveformsInstalledAndStartedWithSampling()
        {
            Initialize("Output");
            var output = (SamplerOut)_usb.AnalogOutputInterface;
            var settings = output.Analog_StimulatorSettings();
            // Range index 5, the 10 V range.
            settings.SetParameters(QSStimulatorKey.Base_Range_OutPutRange, new GainValue(5));
            settings.SetParameters(QSStimulatorKey.QSStimulator_VoltageAmpliture, 0.5f);
            Assert.True(output.Analog_OutPut_Update_VoltageAndGain());
            // The first input reads the output level: 0.5 of the 10 V range is 5 V.
            Assert.InRange(Sample(300)[0].Average(), 4.99, 5.01);

            // Half of the 10 V range at 1 Hz, sampled at 0, 0.25, 0.5 and 0.75 s.
            Action<double[], List<double>> follows = (wanted, values) =>
                Assert.All(wanted.Select((volts, i) => values[25 * i] - volts), error => Assert.InRange(error, -0.1, 0.1));
            settings.SetParameters(QSStimulatorKey.QSStimulator_Output, true);
            settings.SetParameters(QSStimulatorKey.StimPulseLevel, 0.5);
            settings.SetParameters(QSStimulatorKey.StimPulseOnTime, 0.3);
            // 0.3 s on plus 0.7 s off gives a 1 s period, so 1 Hz.
            settings.SetParameters(QSStimulatorKey.StimPulseOffTime, 0.7);
            var expected = new Dictionary<StimulatorModeE, double[]>
            {
                { StimulatorModeE.Pulse, new[] { 5, 5, 0, 0.0 } },
                { StimulatorModeE.Ramp, new[] { 0, 1.25, 2.5, 3.75 } },
                { StimulatorModeE.Sine, new[] { 0, 2.5, 0, -2.5 } },
                { StimulatorModeE.Triangle, new[] { -2.5, 0, 2.5, 0 } }
            };
            foreach (var waveform in expected)
            {
                // Each waveform gets its own Sample, because the waveform starts with sampling and
                // the values are read from its start.
                settings.SetParameters(QSStimulatorKey.Base_StimulatorMode, waveform.Key);
                follows(waveform.Value, Sample(1000)[0]);
            }
            // User samples: one pulse rising to the level at 0.5 s and falling back by 1 s.
            settings.SetParameters(QSStimulatorKey.Stimulator_Type, StimulatorSourceType.UserSourced);
            follows(new[] { 0, 2.5, 5, 2.5 }, Sample(1000)[0]);
        }

        [Fact]
        public void DigitalOutputs_SetAndReadBackOnTheDigitalInputs()
        {
            Initialize();
            var digital = (ECorderEngineServices)_usb.DigitalInterface;
            // All input bits read 0 before any output is set.
            Assert.Equal(0, digital.DigitalInPut_GetCurrentValue().Value);
            digital.DigitalOutPut_SetBitState(new BitsClass(0x5A));
            Assert.Equal(0x5A, digital.DigitalOutPut_CurrentState().Value);
            // The bits written to the outputs, 0x5A, are read back on the inputs.
            Assert.Equal(0x5A, digital.DigitalInPut_GetCurrentValue().Value);
            // The sampler info asked again describes the bits again: eight inputs, not sixteen.
            ECorderEngineServices.CreateAndSendMessageV2(cylaRia.USB.ObjectClassId.CInSampler, cylaRia.USB.ActionType.SGetSamplerInfo);
            // Asking for the sampler info again leaves the input mask at 0xFF, eight bits.
            Assert.Equal(0xFF, digital.DigitalInPut_GetCurrentConfiguration().DigitalInMask);
        }

        [Fact]
        public void OemResources_WrittenReadBackAndCleared_AndOemInformationGivesTheSerial()
        {
            Initialize();
            _usb.WriteResources(new RalvivoResource(new[]
            {
                new ResourceData(ResourceData.OemiValue, 0x0301, "eCorder", "Lab unit"),
                new ResourceData(ResourceData.OemhValue, 7, 2, "OEM name")
            }));
            List<ResourceData> records = _usb.GetAllEcorderResource();
            // Records come back in the order they were written.
            Assert.Equal(new[] { "OEMI", "OEMH" }, records.Select(record => record.GetName()));
            var oemi = (OemiType)records[0].GetResource(out _);
            Assert.Equal(new object[] { (short)0x0301, "eCorder", "Lab unit" }, new object[] { oemi.UsbProductId, oemi.TypeString, oemi.UniString });
            var oemh = ((OemhType)records[1].GetResource(out _)).Info;
            Assert.Equal(new object[] { (short)7, (ushort)2, "OEM name" }, new object[] { oemh.OemId, oemh.OemVers, oemh.OemName });
            // Fetching the first OEMH record succeeds.
            Assert.True(_usb.GetEcorderResource(ResourceData.OemhValue, 1).NoErrors);

            // A record of a type this program does not read is listed as unknown.
            var hsdi = new cylaRia.USB.UnmanagedMemory(8);
            int at = 0;
            hsdi.AddInt32((int)ResourceData.HsDiValue, ref at);
            hsdi.AddInt32(0x00010000, ref at);
            ECorderEngineServices.CreateAndSendMessageV2(cylaRia.USB.ObjectClassId.CObjectServices, cylaRia.USB.ActionType.SNewOemRsrc, new cylaRia.USB.DataPairs(new cylaRia.USB.DataBlock(8, hsdi.PtrToUnmanagedMemory)));
            ECorderEngineServices.CreateAndSendMessageV2(cylaRia.USB.ObjectClassId.CObjectServices, cylaRia.USB.ActionType.SUpdateOemRsrcs);
            // After the update the list holds just that one record, named "Unknown".
            Assert.Equal("Unknown", _usb.GetAllEcorderResource().Single().GetName());

            // Entry 2 of the OEM information is the unit's serial number.
            Assert.Equal(_unit.Info.SerialNumber, _usb.GetOEMInformationFromResource()[2].Value);
            _usb.ClearResources();
            Assert.Empty(_usb.GetAllEcorderResource());
        }
    }
}
