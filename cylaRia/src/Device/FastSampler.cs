using InterfaceFactoryNS.CommonTypes;

namespace cylaRia.Device
{
    /// <summary>
    /// Averaging sampler of one input channel, for front ends that measure their own offsets.
    /// </summary>
    public interface FastSamplerI
    {
        void StartSampling();
        bool GetAverageConSampling(ref double average, int time_ms);
        void StopSampling();
    }

    /// <summary>
    /// Samples through the device's own channel sampling; the front end is left as it is set.
    /// </summary>
    public class FastSampler : FastSamplerI
    {
        private readonly ECorderInterface _mDevice;
        private readonly HardwareClientChannelIndex _mChannel;

        public FastSampler(ECorderInterface device, HardwareClientChannelIndex channel)
        {
            _mDevice = device;
            _mChannel = channel;
        }

        public void StartSampling()
        {
            _mDevice.StartSampling(_mChannel);
        }

        public bool GetAverageConSampling(ref double average, int time_ms)
        {
            return _mDevice.GetAverageConSampling(_mChannel, ref average, time_ms, false);
        }

        public void StopSampling()
        {
            _mDevice.StopSampling();
        }
    }
}
