/*
 * Sends front-end commands for one channel to an IDevInterface, and adds a text label to each
 * setter call. C4DZero uses it to adjust the offset, gain, filter, frequency and amplitude while
 * zeroing.
 */
using C4DInterface;
using System.Globalization;

namespace C4DProfilerV2
{
    // built for abstraction only!  move visualization away from device
    class HostC4D_Commands
    {
        readonly IDevInterface mDevice;

        public HostC4D_Commands(IDevInterface device)
        {
            mDevice = device;
        }

        public void SetDACOffset(int channel, double v)
        {
            // The value is narrowed to float, which holds whole offset counts exactly.
            mDevice.SetOffset(channel, (float)v, "SetDACOffset");
        }

        public uint NumberOfOffsetSteps(int channel)
        {
            // The count is passed through int before uint. A negative int would wrap to a large
            // uint; for example -1 becomes 4294967295.
            int n = (int)mDevice.NumberOfOffsetSteps(channel);
            return (uint)n;
        }

        public void UpdateFE(int channel, bool onlyIfSampling)
        {
            mDevice.UpdateFE(channel, onlyIfSampling);
        }

        public void SetOptionGain(int channel, SolmeZa.GainValueE gain)
        {
            mDevice.SetGain(channel, gain, "Set Gain" + gain.ToString());
        }

        public void GetOptionGain(int channel, out SolmeZa.GainValueE gain)
        {
            gain = mDevice.GetGain(channel);
        }


        public void SetOptionFilter(int channel, int filterNum)
        {
            mDevice.SetOptionFilter(channel, filterNum, "Set filterNum:" + filterNum.ToString());
        }

        public void GetOptionFilter(int channel, out int filterNum)
        {
            filterNum = mDevice.GetOptionFilter(channel);
        }

        public void SetFrequency(int channel, double frequencyKHz)
        {
            // The label uses the invariant culture, so a value like 1.5 is written as "1.5" in
            // every locale.
            mDevice.SetFrequency(channel, frequencyKHz, "Set frequency:" + frequencyKHz.ToString(CultureInfo.InvariantCulture));
        }

        public void SetAmplitude(int channel, int amp)
        {
            mDevice.SetAmplitude(channel, amp, "Set amp:" + amp);
        }
    }
}
