/*
 * Drives C4D detector channels through a USB driver: it finds the channels that carry a detector,
 * reads and writes their front-end settings through a shared settings object, and saves and
 * restores per-channel settings snapshots. Samples reach the store only through
 * DataReceived_CallBack, which StartSampling registers after it activates one channel and prepares
 * a time-average recording. CollectSamples does not start sampling; a background thread updates
 * the front end, waits while data arrives, and then runs the stored callback. Readers such as
 * GetAvgSampleValueAndRms take the results and reset the store under the same lock that the data
 * callback takes. DeviceSelected must run before SaveDeviceState or RestoreState, because it
 * allocates the array that holds the snapshots. SerialInterfaceC4DV2 keeps everything from
 * SerialInterfaceC4D but gives SetDeviceToCurrentSettingState an empty body when it is called
 * through the derived type.
 */
using C4DSerialLib;
using cylaRia;
using cylaRia.Device.FrontEnds.C4D;
using SolmeZa;
using HardWareSettings;
using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using C4DInterface;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;
namespace C4DProfilerV2
{


    /// <summary>
    /// USB-backed device interface. Incoming samples are buffered in a DataStore, and every access
    /// to the store is serialized by the one static lock.
    /// </summary>
    public class UsbInterfaceV2 : IDevInterfaceUsb
    {
        /// <summary>
        /// All hardware access in this class goes through this driver, which the constructor
        /// creates with an empty string argument and which is not replaced afterwards.
        /// </summary>
        readonly UsbDeviceInterface mUSBDriver;
        /// <summary>
        /// Collects samples from the data callback until a reader takes the average, RMS or count;
        /// readers that call Reset leave it empty for the next collection.
        /// </summary>
        readonly DataStore mDataStore;

        C4DProfilerV2 mCallBackForm1;
        public C4DSharedStruct GetDevice
        {
            get { return mDevice; }
        }

        /// <summary>
        /// Null until DeviceSelected stores the chosen device, so GetDevice returns null before
        /// that.
        /// </summary>
        protected C4DSharedStruct mDevice;


        /// <summary>
        /// Static, so this one lock is shared by every instance of the class, not only by the
        /// instance that owns a given store; the data callback and every reader take it.
        /// </summary>
        private static readonly object mDataStoreLock = new object();

        /// <summary>
        /// Builds port info from the device id and friendly name, marked as a USB device, and
        /// passes it to the driver, which uses it for the later hardware calls.
        /// </summary>
        public void DeviceSelected(C4DSharedStruct dev)
        {
            mDevice = dev;
            // The saved states are discarded when a device is selected; the array holds slots for
            // channels 0 to 7.
            settingsList = new object[8];
            // Need to update the settings.
            var portInfo = new InterfaceFactoryNS.HardWare.HardWareDevicePortInfo(dev.MId, dev.MFriendlyName, "eDAQ", string.Empty, HardWareDevicePortInfo.HardWareE.USBDeviceE);
            mUSBDriver.SelectDevice(portInfo);
        }

        private void ClearData()
        {

            lock (mDataStoreLock)
            {
                // Clears nothing by itself; the average is computed and the result thrown away.
                mDataStore.GetAverage(); // Does flush
            }
        }

        /// <summary>
        /// New data is added to the store under the lock. When the operation completes or is
        /// cancelled, the stored callback runs so that the caller of StartSampling is told that
        /// sampling has ended. Other callback types are ignored.
        /// </summary>
        private void DataReceived_CallBack(CallBackType type, DataReceivedEventArgs data)
        {
            if (type == CallBackType.NewData)
            {
                lock (mDataStoreLock)
                {
                    mDataStore.AddNewSamples(ref data);
                }
            }
            else if (type == CallBackType.OperationCanceled || type == CallBackType.OperationCompleted)
            {
                if ((callBackWhenSampled != null))
                {
                    callBackWhenSampled();
                }
            }
        }


        /// <summary>
        /// Null until DeviceSelected allocates it; indexed by hardware channel number and filled by
        /// SaveDeviceState.
        /// </summary>
        object[] settingsList;

        /// <summary>
        /// Checks every analog input with IsThereAc4D and keeps the inputs that pass. For example,
        /// with four inputs and detectors on inputs 1 and 3, the result is (1,7) and (3,7).
        /// </summary>
        public List<KeyValuePair<int, int>> SetUpC4DDevices()
        {
            var c4dChannels = new List<KeyValuePair<int, int>>();

            var numberAnalogChannels = mUSBDriver.HardwareCapabilitiesInterface.InputAnalogCount();
            for (int chan = 0; chan < numberAnalogChannels; chan++)
            {
                if (IsThereAc4D(chan))
                {
                    // Each entry pairs a detector channel with the fixed value 7.
                    c4dChannels.Add(new KeyValuePair<int, int>(chan, 7));
                }
            }

            return c4dChannels;
        }

        /// <summary>
        /// Gets the settings object for the channel from the object factory, using the class GUID
        /// from the driver's capabilities for that channel and the channel index; the as cast gives
        /// null if the object is of another type.
        /// </summary>
        private HardWareSettings.HardWareChannelBaseSettings GetSettings(int chan)
        {
            var hc = new HardwareClientChannelIndex(chan);

            return ObjectFactoryBank.GetInstance(mUSBDriver.HardwareCapabilitiesInterface.GetDriverCapabilities(hc).
                GUIDForClass(), (int)hc.Value) as HardWareSettings.HardWareChannelBaseSettings;
        }

        /// <summary>
        /// Wait time used by the worker thread; it starts at 1000 ms and each CollectSamples call
        /// recalculates it.
        /// </summary>
        int time_ms = 1000;

        int mSpeedIndex;

        /// <summary>
        /// Only the store and the driver are created here; settingsList stays null until
        /// DeviceSelected.
        /// </summary>
        public UsbInterfaceV2(C4DProfilerV2 f)
        {
            mCallBackForm1 = f;
            mDataStore = new DataStore();
            mUSBDriver = new UsbDeviceInterface("");
        }

        public void SetMonitorMode(bool monitorMode)
        {

            if ((mDataStore != null))
            {
                mDataStore.SetMonitorMode(monitorMode);
            }
        }

        #region Commands


        #region BaseSetting


        public void TraceString(string debug)
        {
            DebugLogging.DebugWriteLine(IssueLevelE.Trace, debug);
        }


        #endregion

        public bool SupportEt126Mk2(int channel, string debugString)
        {
            return false;
        }

        public string GetHeadInfo(int channel, string debugString)
        {
            return "";
        }


        /// <summary>
        /// The average and the Reset share one lock, so no sample can be added between reading and
        /// clearing. okResult is always true, even when the store is empty and the average comes
        /// out NaN.
        /// </summary>
        public double GetAvgSampleValue(out bool okResult)
        {
            okResult = true;
            double average = 0;
            lock (mDataStoreLock)
            {
                average = mDataStore.GetAverage();
                mDataStore.Reset();
            }

            return average;
        }

        /// <summary>
        /// Reads the store's drop setting without the lock: 0 in monitor mode, otherwise 100.
        /// </summary>
        public int Samples2Drop()
        {
            return mDataStore.Samples2Drop;
        }

        public long GetCountSamples()
        {
            long Count = 0;
            lock (mDataStoreLock)
            {
                Count = mDataStore.GetCount();
            }

            return Count;
        }

        /// <summary>
        /// All four steps run under one lock, so the average, the RMS and the returned count
        /// describe the same samples. The count is read before Reset empties the store. okResult is
        /// always set to true.
        /// </summary>
        public long GetAvgSampleValueAndRms(out bool okResult, out double v, out double rms)
        {
            lock (mDataStoreLock)
            {
                v = mDataStore.GetAverage();
                okResult = true;
                rms = mDataStore.GetRMS();
                var count = mDataStore.GetCount();
                mDataStore.Reset();
                return count;
            }

        }

        /// <summary>
        /// A negative channel returns false without querying the driver. If the channel state is
        /// null, the channel type reported by the capabilities decides alone.
        /// </summary>
        public bool IsThereAc4D(int channel)
        {
            if (channel < 0) return false;
            var ch = new HardwareClientChannelIndex(channel);
            var st = mUSBDriver.GetHardWareChannelStateBase(ch);
            // EA010-type heads are deliberately excluded even when the channel type reports C4D.
            if (st != null && st.Is_C4D_Device_EA010()) return false;
            return mUSBDriver.HardwareCapabilitiesInterface.GetChannelType(ch) == FrontEndType.C4D;
        }


        /// <summary>
        /// Gets the shared C4D settings object and returns the entry for the hardware channel. The
        /// explicit cast throws if the object is not ChannelSettings, and the result is null if the
        /// entry is not a C4DFrontEndSetting.
        /// </summary>
        public C4DFrontEndSetting Settings(int hwChan)
        {
            var c4D = (ChannelSettings)ChannelSettings.GetC4DSettings();
            var hardwareClientChannelIndex = new HardwareClientChannelIndex(hwChan);
            return c4D.GetSettings(hardwareClientChannelIndex) as C4DFrontEndSetting;
        }



        /// <summary>
        /// Reads the stored amplitude as a float; unlike the setters, it does not trace the debug
        /// string.
        /// </summary>
        public double GetAmplitude(int channel, string debugString)
        {
            return Settings(channel).GetParameters(QuickSetHardWareKey.C4D_Amplitude).GetFloat32();
        }


        /// <summary>
        /// Traces the debug string, then stores the integer amplitude as a float parameter of the
        /// channel.
        /// </summary>
        public void SetAmplitude(int channel, int amp, string debugString)
        {
            TraceString(debugString);
            Settings(channel).SetParameters(QuickSetHardWareKey.C4D_Amplitude, (float)amp);
        }


        public void SetOffset(int channel, float offset, string debugString)
        {
            TraceString(debugString);
            Settings(channel).SetParameters(QuickSetHardWareKey.C4D_Offset, offset);
        }


        public void SetFrequency(int channel, double frequency, string debugString)
        {
            TraceString(debugString);
            // The frequency is multiplied by 1000 before it is sent, so the caller passes a value
            // 1000 times smaller than the stored one, for example 300 becomes 300000.
            Settings(channel).SetParameters(QuickSetHardWareKey.C4D_Freqency, (float)frequency * 1000);
        }



        /// <summary>
        /// Stores the head gain flag unchanged as a boolean parameter.
        /// </summary>
        public void SetHeadgain(int channel, bool gain, string debugString)
        {
            TraceString(debugString);
            Settings(channel).SetParameters(QuickSetHardWareKey.C4D_HG, gain);
        }


        /// <summary>
        /// Writes to the UI gain selector, which is the same value GetGain reads back and casts to
        /// GainValueE.
        /// </summary>
        public void SetGain(int channel, GainValueE gain, string debugString)
        {
            TraceString(debugString);
            Settings(channel).SetGain(new GainValue(gain), HardWareSettings.GainSelector.UIGain);
        }

        public GainValueE GetGain(int channel)
        {
           return (GainValueE) Settings(channel).GetUIGain();
        }

        /// <summary>
        /// Unlike the neighbouring setters, this one does not trace the debug string.
        /// </summary>
        public void SetOptionFilter(int channel, int filterNum, string debugString)
        {
            float val;
            // Maps UI filter index to stored option value: 0 gives 0, 1 gives 1, 2 gives 10, and
            // any other index gives 10000.
            switch (filterNum)
            {
                case 0: val = 0; break;
                case 1: val = 1; break;
                case 2: val = 10; break;
                default: val = 10000; break;
            }
            Settings(channel).SetParameters(QuickSetHardWareKey.LowPassFilterOptions, (uint)val);

        }

        public int GetOptionFilter(int channel)
        {
            uint val = Settings(channel).GetParameters(QuickSetHardWareKey.LowPassFilterOptions).GetUInt32();

            // Reverse mapping of SetOptionFilter; 10000 and unknown values read back as index 0.
            switch (val)
            {
                case 0: return 0;
                case 1: return 1;
                case 10: return 2;
                default: return 0;
            }
        }


        /// <summary>
        /// Initializes the driver without a document; DisConnectUsb shuts it down again.
        /// </summary>
        public void ConnectUsb()
        {
            TraceString("ConectUSB");
            mUSBDriver.DeviceInitializeNoDocument();
        }


        public void DisConnectUsb()
        {
            mUSBDriver.DeviceShutdown();
        }

        #region Thread Call Back

        // The follow function is for Sample from the
        // GUI
        System.Threading.Thread CollectSamplesThread = null;
        /// <summary>
        /// Shared by CollectSamples and StartSampling; each call to either replaces the callback
        /// that was stored before.
        /// </summary>
        CallBackWhenDone callBackWhenSampled;
        /// <summary>
        /// Channel passed from CollectSamples to the worker thread through this field.
        /// </summary>
        int c4dChanCollect;
        /// <summary>
        /// Applies the front-end settings and waits 350 ms for settling. It then averages, which
        /// clears nothing, and sleeps time_ms while data accumulates.
        /// </summary>
        private void CollectSamplesThread_DoWork()
        {
            // The front end of the collected channel is updated with sampling set to true before
            // any waiting starts.
            mUSBDriver.SamplingInterface.Frontend_Update(new HardwareClientChannelIndex(c4dChanCollect), true);
            System.Threading.Thread.Sleep(350); // Settling time
            ClearData();
            System.Threading.Thread.Sleep(time_ms);
            // Counts under the lock, so the count is consistent with samples added by the data
            // callback at the same time.
            var samplesCorrect = GetCountSamples();

            // With fewer than 50 samples an extra 500 ms is waited, but the count is not checked
            // again before the callback.
            if (samplesCorrect < 50)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.DebugInfo, "Needed more time:" + samplesCorrect);
                System.Threading.Thread.Sleep(500);
            }
            if ((callBackWhenSampled != null))
            {
                callBackWhenSampled();
            }

        }

        #endregion

        /// <summary>
        /// Stores the channel, speed and callback in fields that the worker thread reads. It starts
        /// no sampling itself, so the store fills only if StartSampling has registered the data
        /// callback.
        /// </summary>
        public void CollectSamples(int c4dChan, Int16 speedIndex, Int32 numSam, CallBackWhenDone callBack)
        {

            callBackWhenSampled = callBack;
            mSpeedIndex = speedIndex;
            c4dChanCollect = c4dChan;

            ECorderSpeed sampleSpeed = new ECorderSpeed(speedIndex);
            var samplesToDrop = Samples2Drop();
            // Time for 100 plus the dropped samples at the chosen rate. For example, 200 samples
            // at 100 per second gives 2 s, and with a 10% margin time_ms is 2200.
            var secsPerSamples = (100 + samplesToDrop) / sampleSpeed.SamplesPerSecond;
            time_ms = (int)(secsPerSamples * 1.1 * 1000);
            // Runs on a background thread so that waiting does not block the UI; the callback also
            // fires on that thread.
            CollectSamplesThread = new Thread(new ThreadStart(this.CollectSamplesThread_DoWork));
            CollectSamplesThread.IsBackground = true;
            CollectSamplesThread.Start();
        }

        #region Old Call Back


        /// <summary>
        /// Rejects a channel outside the analog input count, then sets that channel's speed before
        /// it activates channels, so the recording uses the chosen rate.
        /// </summary>
        public void StartSampling(int c4dChan, int speedIndex, int numSam, CallBackWhenDone callBack)
        {
            // Bad patch override any current Sampling
            Thread.Sleep(10);

            callBackWhenSampled = callBack;

            var numChan = mUSBDriver.HardwareCapabilitiesInterface.InputAnalogCount();
            if (c4dChan < 0 || c4dChan >= numChan)
            {
                DebugAssertError.Assert0("Assert0()");
                return;
            }

            ECorderSpeed speedSelected = new ECorderSpeed((short)speedIndex);
            Settings(c4dChan).Speed = speedSelected;
            var list = new bool[numChan];

            for (int i = 0; i < numChan; ++i)
            {
                // Only the requested channel is activated for sampling.
                list[i] = (i == c4dChan) ? true : false;
            }

            mUSBDriver.SamplingInterface.Sampling_Prepare2Sample_ActivateHardWareChannels(list);
            // The recording asks for numSam samples in time-average mode on the chosen amplifier
            // channel.
            var settings = new RecordingSettings(null)
            {
                Recording4HowManySamples = numSam,
                SamplingMode = CloverSamplingMode.TimeAverageMode,
                InputAmplifierChannelSelection = new HardwareClientChannelIndex(c4dChan)
            };


            // Sampling starts only when preparation reports no errors; preparation is also where
            // DataReceived_CallBack is handed to the driver.
            if (mUSBDriver.SamplingInterface.Sampling_Prepare2Sample(settings, DataReceived_CallBack).NoErrors)
            {
                mUSBDriver.SamplingInterface.Sampling_StartSampling(settings);
            }
        }

        public int MaxSamplePerSecondsIn()
        {
            return mUSBDriver.SamplingInterface.MaxSamplePerSecondsIn();
        }

        /// <summary>
        /// Forwards to the driver; the store keeps what it has gathered until a reader resets it.
        /// </summary>
        public void StopSampling()
        {
            mUSBDriver.SamplingInterface.Sampling_StopSampling();
        }



        #endregion

        public void SetDeviceToCurrentSettingState(int channel, bool sampling)
        {
            UpdateFE(channel, sampling);

        }

        /// <summary>
        /// The step count depends on the driver version reported for the channel. A version of 0
        /// raises a debug assertion but is still passed on.
        /// </summary>
        public ulong NumberOfOffsetSteps(int channel)
        {
            var hw = new HardwareClientChannelIndex(channel);
            var drv=mUSBDriver.HardwareCapabilitiesInterface.GetDriverCapabilities(hw);
            DebugAssertError.Assert(drv.Version !=0,"Assert()");
            return C4DDriver.NumberOfOffsetSteps((int) drv.Version);
        }

        /// <summary>
        /// Passes the channel and the sampling flag to the driver's front-end update;
        /// SetDeviceToCurrentSettingState goes through here.
        /// </summary>
        public void UpdateFE(int channel, bool sampling)
        {
            var hw = new HardwareClientChannelIndex(channel);
            mUSBDriver.SamplingInterface.Frontend_Update(hw, sampling);
        }

        /// <summary>
        /// Keeps a snapshot from GetCurrentState so that RestoreState can replay it with
        /// PlayBackState; a later save of the same channel replaces the earlier snapshot.
        /// </summary>
        public void SaveDeviceState(int channel)
        {
            // settingsList has 8 slots, so channels outside 0 to 7 are refused with an assertion.
            if (channel >= 8 || channel < 0)
            {
                DebugAssertError.Assert0("Assert0()");
                return;
            }

            var hw = new HardwareClientChannelIndex(channel);
            settingsList[channel] = Settings(channel).GetCurrentState();
        }

        public void RestoreState(int channel)
        {
            // A restore without a prior save of that channel is refused.
            if (channel >= 8 || channel < 0 || settingsList[channel] == null)
            {
                DebugAssertError.Assert0("Assert0()");
                return;
            }

            var hw = new HardwareClientChannelIndex(channel);
            Settings(channel).PlayBackState(settingsList[channel]);
        }

        /// <summary>
        /// Makes one C4DSharedStruct for each attached device from its serial number, name, the
        /// value true and its USB address; this is the type that DeviceSelected accepts.
        /// </summary>
        public List<C4DSharedStruct> GetListOfDevices()
        {
            var attached = mUSBDriver.GetListOfAttachedDevices(true);
            var devices = new List<C4DSharedStruct>();
            foreach (var i in attached)
            {
                devices.Add(new C4DSharedStruct(i.mSerialNumber, i.mRalviVoName, true, i.USBDeivceAddress()));
            }
            return devices;
        }


        /// <summary>
        /// Most methods from here to Zero only raise a debug assertion and return a fixed default:
        /// 0, false, or -1 for GetET128Reference.
        /// </summary>
        public void SetEt126Mk2Gain(int channel, bool gain, string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
        }

        public float GetOffset(int channel, string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
            return 0;
        }

        public double GetFrequency(int channel, string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
            return 0;
        }

        public bool GetHeadgain(int channel, string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
            return false;
        }

        public bool GetEt126Mk2Gain(int channel, string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
            return false;
        }

        public double GetScaleOutput(int channel, string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
            return 0;
        }


        public double GetSingleValue(int channel, string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
            return 0;
        }

        public void SetET128Reference(int channel,  string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
        }

        public int GetET128Reference(string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
            return -1;
        }
        /// <summary>
        /// The source queries give fixed answers: not serial, USB, and NoErrorsDetected is always
        /// true.
        /// </summary>
        public bool IsSerialSource()
        {
            return false;
       }

        public bool IsUsbSource()
        {
            return true;
        }

        public bool NoErrorsDetected()
        {
            return true;
        }


        public void ResetErrors()
        {
            DebugAssertError.Assert0("Assert0()");
        }



        public void SetScaleOutput(int channel, double volatage, string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
        }

        public double Zero(int chan, string debugString)
        {
            DebugAssertError.Assert0("Assert0()");
            return 0;
        }

        #endregion
        /// <summary>
        /// Returns the details that the driver reports for the connected hardware.
        /// </summary>
        public HardWareDetailsI GetHardWareDetails()
        {
            return mUSBDriver.DeviceHardwareDetails();
        }




    }

    /// <summary>
    /// Keeps the whole serial implementation of the base class and replaces only
    /// SetDeviceToCurrentSettingState, as seen through this type.
    /// </summary>
    public class SerialInterfaceC4DV2 : SerialInterfaceC4D
    {
        /// <summary>
        /// Hides the base method rather than overriding it, so calls made through a base-typed
        /// reference still run the base implementation.
        /// </summary>
        public new void SetDeviceToCurrentSettingState(int channel, bool sampling)
        {
            // NOP
        }
    }
}
