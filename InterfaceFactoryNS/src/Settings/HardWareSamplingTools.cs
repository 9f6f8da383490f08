/*
 * Caps requested sampling rates at the device maximum. The constructor turns a maximum
 * samples-per-second figure into an ECorderSpeed, and SpeedRequested returns the request unchanged
 * unless its rate exceeds it.
 */
using InterfaceFactoryNS.CommonTypes;
using SolmeZa;

namespace InterfaceFactoryNS.Settings
{
    /*
     * Keep this general now to do Hardware shenanigans to allow speed to be requested etc
     * 
     * */
    public class HardWareSamplingTools : IHardWareSamplingTools
    {
        public HardWareSamplingTools(double maxSamplingSpeed)
        {
            // A maximum not within 0.5% of any table rate becomes index 0, which is 0.1 SPS.
            MaxHardwareSupportedSpeed = ECorderSpeed.ECorderSpeedFromSPS(maxSamplingSpeed);
        }
        public ECorderSpeed MaxHardwareSupportedSpeed { get; private set; }
        public ECorderSpeed SpeedRequested(ECorderSpeed speedWanted)
        {
            if (speedWanted.SamplesPerSecond > MaxHardwareSupportedSpeed.SamplesPerSecond)
            {
                // clocked out of range
                DebugAssertError.LogEvent(EventE.InvalidReplyReceivedE, IssueLevelE.CriticalE, 
                    "Sampling_Prepare2Sample wanted " + speedWanted.SamplesPerSecond + " device supports " +
                    MaxHardwareSupportedSpeed.SamplesPerSecond);
                // An over-limit request is logged as critical and replaced by the same maximum
                // instance each time.
                return MaxHardwareSupportedSpeed;
            }
            return speedWanted;
        }
    }
}
