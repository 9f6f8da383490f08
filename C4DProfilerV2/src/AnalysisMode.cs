/*
 * Stands in for a device when analysis mode has no hardware attached. Every setter, connect and
 * sampling call does nothing, and every query returns a fixed answer. Sources and channel presence
 * report false, details are null, counts and values are zero and the gain is low. Code written
 * against IDevInterface therefore runs unchanged with no C4D attached.
 */
using C4DInterface;
using InterfaceFactoryNS.HardWare;
using SolmeZa;

namespace C4DProfilerV2
{
    /// <summary>
    /// The device of analysis mode: no hardware is attached, so there is nothing to set or sample.
    /// Files can still be opened, compared, exported and printed.
    /// </summary>
    public class AnalysisMode : IDevInterface
    {
        public void DeviceSelected(C4DSharedStruct dev) { }
        public bool IsUsbSource() { return false; }
        public bool IsSerialSource() { return false; }
        public bool IsThereAc4D(int channel) { return false; }
        public void ConnectUsb() { }
        public void DisConnectUsb() { }
        public HardWareDetailsI GetHardWareDetails() { return null; }
        /// <summary>
        /// Reports no errors, so a caller that reads GetSingleValue and then checks this flag takes
        /// the 0.0 as a valid reading.
        /// </summary>
        public bool NoErrorsDetected() { return true; }

        /// <summary>
        /// A negative rate rather than zero.
        /// </summary>
        public int MaxSamplePerSecondsIn() { return -1; }
        public void SetMonitorMode(bool monitorMode) { }
        public void StartSampling(int c4dChan, int speedIndex, int numSam, CallBackWhenDone callBack) { }
        public void CollectSamples(int c4dChan, short speedIndex, int numSam, CallBackWhenDone callBack) { }
        public void StopSampling() { }
        public long GetCountSamples() { return 0; }
        public int Samples2Drop() { return 0; }

        public double GetAvgSampleValue(out bool okResult)
        {
            // False tells the caller that the 0.0 average is not a real reading.
            okResult = false;
            return 0.0;
        }

        public double GetSingleValue(int channel, string debugString) { return 0.0; }
        public void SetAmplitude(int channel, int amp, string debugString) { }
        public void SetOffset(int channel, float offset, string debugString) { }
        public void SetFrequency(int channel, double frequencyKHz, string debugString) { }
        public void SetHeadgain(int channel, bool gain, string debugString) { }
        public void SetGain(int channel, GainValueE gain, string debugString) { }
        /// <summary>
        /// Low is the first entry of the monitor's range table, so a caller reading the gain back
        /// gets the 5 V range.
        /// </summary>
        public GainValueE GetGain(int channel) { return GainValueE.low; }
        public void SetOptionFilter(int channel, int filterNum, string debugString) { }
        public int GetOptionFilter(int channel) { return 0; }
        public double Zero(int chan, string debugString) { return 0.0; }
        public ulong NumberOfOffsetSteps(int channel) { return 0; }
        public void UpdateFE(int channel, bool onlyIfSampling) { }
        public void SaveDeviceState(int channel) { }
        public void RestoreState(int channel) { }
    }
}
