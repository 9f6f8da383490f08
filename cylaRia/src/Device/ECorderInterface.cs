using System.Collections.Generic;
using System.Linq;
using System.Threading;

using cylaRia.Factory;
using HardWareSettings;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.Settings;

namespace cylaRia.Device
{
    /// <summary>
    /// Root of the engine's device chain: answers the device queries from the engine services it
    /// is built on, and samples one channel for the front ends that average a reading while they
    /// zero or calibrate.
    /// </summary>
    public class ECorderInterface : RALVIVODevice
    {
        private readonly List<double> _mSamples = new List<double>();
        private HardwareClientChannelIndex _mSampledChannel;

        protected ECorderInterface(ECorderEngineServices eCorder)
        {
            MECorder = eCorder;
        }

        public ECorderEngineServices MECorder { get; private set; }

        public HardWareChannelBase GetHardWareBase(HardwareClientChannelIndex channel)
        {
            return MECorder.GetHardWareChannelStateBase(channel);
        }

        /// <summary>
        /// A channel the sampler does not know reports NotConected.
        /// </summary>
        public override FrontEndType GetFrontEndType(HardwareClientChannelIndex hChan)
        {
            HardWareChannelBase channel = GetHardWareBase(hChan);
            return channel == null ? FrontEndType.NotConected : channel.FrontEndType;
        }

        public override DriverCapabilitiesI GetDriverCapabilities(HardwareClientChannelIndex hChan)
        {
            return MECorder.GetDriverCapabilities(hChan);
        }

        /// <summary>
        /// Samples only this channel, without end, in zero mode; the samples are kept for
        /// GetAverageConSampling until StopSampling.
        /// </summary>
        public void StartSampling(HardwareClientChannelIndex channel)
        {
            _mSampledChannel = channel;
            bool[] enabled = new bool[MECorder.InputAnalogCount()];
            enabled[channel.Value] = true;
            MECorder.Sampling_Prepare2Sample_ActivateHardWareChannels(enabled);
            RecordingSettings settings = new RecordingSettings(null)
            {
                Recording4HowManySamples = 0,
                SamplingMode = CloverSamplingMode.ZeroMode,
                InputAmplifierChannelSelection = channel
            };
            if (MECorder.Sampling_Prepare2Sample(settings, DataReceived).NoErrors)
            {
                MECorder.Sampling_StartSampling(settings);
            }
        }

        private void DataReceived(CallBackType type, DataReceivedEventArgs data)
        {
            if (data == null || data.Values == null || data.Chan != _mSampledChannel.Value)
            {
                return;
            }
            lock (_mSamples)
            {
                _mSamples.AddRange(data.Values);
            }
        }

        /// <summary>
        /// Averages the samples that arrive within time_ms, after the front end has been brought up
        /// to its settings when updateFrontEnd is set; while fewer than 50 have come it waits up to
        /// three times more, as the profiler's own zeroing does. False when none arrived.
        /// </summary>
        public bool GetAverageConSampling(HardwareClientChannelIndex channel, ref double average, int time_ms, bool updateFrontEnd)
        {
            if (updateFrontEnd)
            {
                MECorder.Frontend_Update(channel, true);
            }
            lock (_mSamples)
            {
                _mSamples.Clear();
            }
            Thread.Sleep(time_ms);
            foreach (int wait in new[] { 250, 500, 500 })
            {
                lock (_mSamples)
                {
                    if (_mSamples.Count >= 50)
                    {
                        break;
                    }
                }
                Thread.Sleep(wait);
            }
            lock (_mSamples)
            {
                if (_mSamples.Count == 0)
                {
                    return false;
                }
                average = _mSamples.Average();
            }
            return true;
        }

        public void StopSampling()
        {
            MECorder.Sampling_StopSampling();
        }
    }
}
