using SolmeZa;
using InterfaceFactoryNS.HardWare;

namespace C4DInterface
{
    /// <summary>
    /// Called when a sample that StartSampling or CollectSamples asked for is ready.
    /// </summary>
    public delegate void CallBackWhenDone();

    /// <summary>
    /// One C4D unit as the profiler drives it, over a serial port (C4DSerialLib.SerialInterfaceC4D)
    /// or over USB (C4DProfilerV2.UsbInterfaceV2), with the members the profiler calls through it.
    /// Channels count from 0.
    /// </summary>
    public interface IDevInterface
    {
        void DeviceSelected(C4DSharedStruct dev);
        bool IsUsbSource();
        bool IsSerialSource();
        bool IsThereAc4D(int channel);
        void ConnectUsb();
        void DisConnectUsb();
        HardWareDetailsI GetHardWareDetails();
        bool NoErrorsDetected();

        int MaxSamplePerSecondsIn();
        void SetMonitorMode(bool monitorMode);
        void StartSampling(int c4dChan, int speedIndex, int numSam, CallBackWhenDone callBack);
        void CollectSamples(int c4dChan, short speedIndex, int numSam, CallBackWhenDone callBack);
        void StopSampling();
        double GetAvgSampleValue(out bool okResult);
        long GetCountSamples();
        int Samples2Drop();
        double GetSingleValue(int channel, string debugString);

        void SetAmplitude(int channel, int amp, string debugString);
        void SetFrequency(int channel, double frequencyKHz, string debugString);
        void SetHeadgain(int channel, bool gain, string debugString);
        void SetOffset(int channel, float offset, string debugString);
        void SetGain(int channel, GainValueE gain, string debugString);
        GainValueE GetGain(int channel);
        void SetOptionFilter(int channel, int filterNum, string debugString);
        int GetOptionFilter(int channel);
        ulong NumberOfOffsetSteps(int channel);
        double Zero(int chan, string debugString);
        void UpdateFE(int channel, bool onlyIfSampling);
        void SaveDeviceState(int channel);
        void RestoreState(int channel);
    }

    /// <summary>
    /// A USB unit that can push its whole current setting state to a channel's front end.
    /// </summary>
    public interface IDevInterfaceUsb : IDevInterface
    {
        void SetDeviceToCurrentSettingState(int channel, bool sampling);
    }
}
