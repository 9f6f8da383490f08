/*
 * Builds a stimulus waveform as a list of breakpoints, each a sample index and a level. The list
 * is filled either from fixed demo values or from the stimulator settings. CreatePowerLab then
 * expands the breakpoints into a StimulusGenerator of 16-bit DAC samples by linear interpolation
 * between neighbouring breakpoints. Breakpoints are appended, so the fill methods must run before
 * CreatePowerLab.
 */
using System.Collections.Generic;
using cylaRia.Services.EChem;
using SolmeZa;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;

namespace cylaRia.Services.OutPutServices {
    /// <summary>
    /// One breakpoint: Pt is a sample index and Value is the level at that index.
    /// </summary>
    internal class PointValue {
        public PointValue(int pt, double value) {
            Pt = pt;
            Value = value;
        }

        public int Pt { get; set; }
        public double Value { get; set; }
    }

    public class SampleSource {
        private readonly List<PointValue> mLRampStimPulse;
        StimulusGenerator mStimulusGenerator;

        public SampleSource() {
            mLRampStimPulse = new List<PointValue>();
        }


        /// <summary>
        /// Fixed breakpoints with indices in increasing order. Each gap between neighbours becomes
        /// one linear ramp.
        /// </summary>
        public void StimDoubleDemo() {
            mLRampStimPulse.Add(new PointValue(0, 0.0));
            mLRampStimPulse.Add(new PointValue(50, 0.0));
            mLRampStimPulse.Add(new PointValue(110, 2));
            mLRampStimPulse.Add(new PointValue(210, 5));
            mLRampStimPulse.Add(new PointValue(500, 1.5));
            mLRampStimPulse.Add(new PointValue(2000, 2.0));
            mLRampStimPulse.Add(new PointValue(2020, 0.0));
        }

        /// <summary>
        ///     create stim from following domain properties
        ///     1) sample rate
        ///     2) wait time before DC pedestal starts
        ///     3) pedestal amps
        ///     4) amps square wave height
        ///     5) hertz
        ///     6) instances
        ///     7) duty cycle %
        /// </summary>
        public int CreateFromSettings(ECorderSpeed speed) {
            OutPut_StimularSettings settings = OutPut_StimularSettings.GetStimSettings;
            // startup tests all use the C-gain capacitor
            GainValue gain = settings.GetParameters(QSStimulatorKey.StimGain).GetGain();
            float cgain = (float) gain.GainDoubleValue(); // gain is in effect amps per volt due to C-gain
            // Both levels are scaled by cgain: start from StimAmps, and stim2 from
            // StimPedistalTime.
            double start = (float) settings.GetParameters(QSStimulatorKey.StimAmps)*cgain;
            float waittime = (float) settings.GetParameters(QSStimulatorKey.StimPedistalWaitMs);
            float timeDC = (float) settings.GetParameters(QSStimulatorKey.StimPedistalTime);
            double stim2 = timeDC*cgain;
            float pulseTimeFreq = (float) settings.GetParameters(QSStimulatorKey.StimFrequencyInHertz);
            // hertz holds the period in seconds. For example, 10 on the frequency setting gives
            // 0.1.
            float hertz = 1.0f/pulseTimeFreq;
            var instances = (int) settings.GetParameters(QSStimulatorKey.StimInstances);
            var pTt = 0;

            mLRampStimPulse.Add(new PointValue(pTt, start));
            if (waittime > 0) {
                pTt = (int) (waittime/1000*speed.SamplesPerSecond);
                mLRampStimPulse.Add(new PointValue(pTt, start));
            }

            // Example at 1000 samples per second and 10 on the frequency setting: tHz is 100 and
            // then 99, interSamples is 99, and dutyCycle is 50. With a 200 ms wait, the first
            // pulse goes high at index 250 and returns to start at 299.
            var tHz = (int) (hertz*speed.SamplesPerSecond);
            var interSamples = (int) (hertz*speed.SamplesPerSecond) - 1; // not first
            var dutyCycle = tHz/2;
            tHz--;
            mLRampStimPulse.Add(new PointValue(pTt + dutyCycle, stim2)); // for on
            mLRampStimPulse.Add(new PointValue(pTt + tHz, start));

            // Each extra instance adds one period of 99 samples. With two instances, the second
            // pulse goes high at 349 and ends at 398.
            for (var instant = 1; instant < instances; instant++) {
                mLRampStimPulse.Add(new PointValue(pTt + tHz + dutyCycle, stim2));
                tHz += interSamples;
                mLRampStimPulse.Add(new PointValue(pTt + tHz, start));
            }
            // Returns the index of the last breakpoint. In the example above that is 200 + 198 =
            // 398.
            pTt += tHz;
            return pTt;
        }

        public OutPut_StimularSettings StimularSettings { get; set; }

        public IStimulusGenerator CreatePowerLab() {
            StimularSettings = HardwareChannelManager.SetTypeForChan(new HardwareClientChannelIndex(0), FrontEndType.Power, 0) as OutPut_StimularSettings;

            DebugAssertError.Assert(StimularSettings != null, "Assert()");
            if (StimularSettings == null)
                return null;
            GainValue stimGain = StimularSettings.GetStimulatorGainValue();

            mStimulusGenerator = new StimulusGenerator();

            const short stimOffset = 0;
            short stimDc = 0;

            // Each neighbouring pair of breakpoints forms one segment. A pair whose index does not
            // increase is skipped.
            for (var index = 0; index < mLRampStimPulse.Count - 1; index++) {
                int upDatePt = mLRampStimPulse[index].Pt;

                int ptEnd = mLRampStimPulse[index + 1].Pt;
                double value = mLRampStimPulse[index].Value;
                double valueEnd = mLRampStimPulse[index + 1].Value;

                int steps = ptEnd - upDatePt;
                if (steps > 0) {
                    double rampStep = (valueEnd - value)/steps;
                    // The loop is inclusive, so each segment emits steps + 1 samples, and a shared
                    // breakpoint is written twice. For example, indices 0 to 50 give 51 samples.
                    for (int i = 0; i <= steps; i++) {
                        // Converts a level to DAC counts by multiplying by 32000 and dividing by
                        // the stimulator gain. For example, a value of 2 with a gain of 4 gives
                        // 16000.
                        stimDc = (short) (stimOffset + ((value + rampStep*i)*32000.0/(double) stimGain));
                        mStimulusGenerator.ImageSpec.AddValue(stimDc);
                    }
                }
            }
            // The 'trailing DAC update' issue means that the
            // last scision of a sample generator must provide two
            // sample values.  The last value is not actually output, but the
            // value is necessary to prevent the output from becoming stuck at the
            // value of the penultimate sample.
            if (mStimulusGenerator.TotalSamples%2 == 0)
                mStimulusGenerator.ImageSpec.AddValue(stimDc);

            return mStimulusGenerator;
        }
    }
}
