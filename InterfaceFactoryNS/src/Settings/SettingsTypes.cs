using System.Collections.Generic;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.QuickSetSettings;

namespace InterfaceFactoryNS.Settings
{
    /// <summary>
    /// What a sampling run is for; ScopeModeE and ZeroModeE are also spelt Real_Scope and ZeroMode.
    /// </summary>
    public enum CloverSamplingMode
    {
        ScopeModeE,
        Real_Scope = ScopeModeE,
        ZeroModeE,
        ZeroMode = ZeroModeE,
        Real_Chart,
        InputAmplifierMode,
        TimeAverageMode
    }

    public enum DeviceDetectionE
    {
        SearchForAllDevicesE
    }

    public enum HardwareStateE
    {
        NotConnectedE,
        ReadyE,
        SamplingE
    }

    /// <summary>
    /// The settings of one recording that the device reads when it samples.
    /// </summary>
    public interface IRecordingSettings
    {
        CloverSamplingMode SamplingMode { get; }
        HardwareClientChannelIndex InputAmplifierChannelSelection { get; }
        int Recording4HowManySamples { get; }
        int Stimulator_Recording4HowManySamples { get; set; }
        DocumentQuickSetI DocumentQuickSet { get; }
    }

    public interface IHardWareSamplingTools
    {
        ECorderSpeed SpeedRequested(ECorderSpeed speedWanted);
    }

    /// <summary>
    /// A sampled channel and its speed.
    /// </summary>
    public class HardWareChannelInfo
    {
        public HardWareChannelInfo(HardwareClientChannelIndex channel, ECorderSpeed speed)
        {
            Channel = channel;
            Speed = speed;
        }

        public HardwareClientChannelIndex Channel { get; private set; }
        public ECorderSpeed Speed { get; private set; }
    }

    /// <summary>
    /// Outcome of preparing or starting a sampling run: the channels set up, and the error if any.
    /// </summary>
    public class DeviceSamplingState
    {
        public DeviceSamplingState()
        {
            MyHardWareChannelInfo = new List<HardWareChannelInfo>();
        }

        public DeviceSamplingState(string error) : this()
        {
            SetError(error);
        }

        public List<HardWareChannelInfo> MyHardWareChannelInfo { get; private set; }

        public string Error { get; private set; }

        public bool NoErrors
        {
            get { return Error == null; }
        }

        public void SetError(string error)
        {
            Error = error;
        }
    }
}
