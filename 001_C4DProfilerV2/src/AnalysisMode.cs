using C4DInterface;
using InterfaceFactoryNS.HardWare;
using SolmeZa;
using System.Collections.Generic;

namespace C4DProfilerV2
{
    /// <summary>
    /// The device of analysis mode: no hardware is attached, so there is nothing to set or sample.
    /// Files can still be opened, compared, exported and printed.
    /// </summary>
    public class AnalysisMode : IDevInterface
    {
        public C4DSharedStruct GetDevice { get { return null; } }

        public void DeviceSelected(C4DSharedStruct dev) { }
        public List<C4DSharedStruct> GetListOfDevices() { return new List<C4DSharedStruct>(); }
        public bool IsUsbSource() { return false; }
        public bool IsSerialSource() { return false; }
        public bool IsThereAc4D(int channel) { return false; }
        public void ConnectUsb() { }
        public void DisConnectUsb() { }
        public HardWareDetailsI GetHardWareDetails() { return null; }
        public void TraceString(string debug) { }
        public bool NoErrorsDetected() { return true; }
        public void ResetErrors() { }

        public int MaxSamplePerSecondsIn() { return -1; }
        public void SetMonitorMode(bool modeMode) { }
        public void StartSampling(int c4dChan, int speedIndex, int numSam, CallBackWhenDone callBack) { }
        public void CollectSamples(int c4dChan, short speedIndex, int numSam, CallBackWhenDone callBack) { }
        public void StopSampling() { }
        public long GetCountSamples() { return 0; }
        public int Samples2Drop() { return 0; }

        public double GetAvgSampleValue(out bool okResult)
        {
            okResult = false;
            return 0.0;
        }

        public long GetAvgSampleValueAndRms(out bool okResult, out double v, out double rms)
        {
            okResult = false;
            v = rms = 0.0;
            return 0;
        }

        public double GetSingleValue(int channel, string debugString) { return 0.0; }
        public void SetAmplitude(int channel, int amp, string debugString) { }
        public double GetAmplitude(int channel, string debugString) { return 0.0; }
        public void SetOffset(int channel, float offset, string debugString) { }
        public float GetOffset(int channel, string debugString) { return 0.0f; }
        public void SetFrequency(int channel, double frequencyKHz, string debugString) { }
        public double GetFrequency(int channel, string debugString) { return 0.0; }
        public void SetScaleOutput(int channel, double volatage, string debugString) { }
        public double GetScaleOutput(int channel, string debugString) { return 0.0; }
        public void SetET128Reference(int channel, string debugString) { }
        public int GetET128Reference(string debugString) { return -1; }
        public void SetHeadgain(int channel, bool gain, string debugString) { }
        public bool GetHeadgain(int channel, string debugString) { return false; }
        public void SetGain(int channel, GainValueE gain, string debugString) { }
        public GainValueE GetGain(int channel) { return GainValueE.low; }
        public void SetOptionFilter(int channel, int filterNum, string debugString) { }
        public int GetOptionFilter(int channel) { return 0; }
        public string GetHeadInfo(int channel, string debugString) { return ""; }
        public double Zero(int chan, string debugString) { return 0.0; }
        public ulong NumberOfOffsetSteps(int channel) { return 0; }
        public void UpdateFE(int channel, bool onlyIfSampling) { }
        public void SaveDeviceState(int channel) { }
        public void RestoreState(int channel) { }
    }
}
