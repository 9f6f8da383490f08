/*
 * Automatically zeroes a C4D channel's offset DAC by searching for the DAC value at which the
 * averaged signal changes sign. Run calls SetupWindow, which saves the channel's filter and gain
 * and forces the zeroing defaults, then RunZeroUsb. RunZeroUsb starts sampling, checks that the
 * two DAC extremes bracket zero, and then adds a halving step until the step reaches one. Each
 * probe writes the DAC through SetOffsetDac, waits, and averages samples through the host. A found
 * value is written back to the settings; otherwise GiveUp restores the saved gain and filter.
 * StopPressed can end the loop from outside between probes.
 */
using System;
using System.Globalization;
using System.Threading;
using SolmeZa;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.Settings;
using InterfaceFactoryNS.HardWare;
using HardWareSettings;

namespace cylaRia.Device.FrontEnds.C4D
{
    /// <summary>
    /// Phases of RunZeroUsb: ZeroStart tests both DAC extremes, Zeroing runs the halving search,
    /// and ZeroDone records the result and ends the loop.
    /// </summary>
    public enum C4DZeroerState
    {
        ZeroStart,
        Zeroing,
        ZeroDone,
    }

    class C4DFrontEndZeroing
    {
        /// <summary>
        /// Running result of the search; it keeps a probe value only when that probe did not drive
        /// the signal negative.
        /// </summary>
        private ulong _mCurrentDac;             // holds the dac number

        /// <summary>
        /// Amount added on the next probe; it starts at half the offset step count and halves after
        /// every probe.
        /// </summary>
        private ulong _mCurrentDacStep;         // current step of the search

        private UInt32 _mFiltering;             // what the filtering used to be before zeroing.

        /// <summary>
        /// Set by StopPressed and read only at the top of the search loop, so a probe already in
        /// progress finishes before the loop exits.
        /// </summary>
        private bool _mStopPressed;
        /// <summary>
        /// Becomes true once any probe overcorrects (signal below zero); that alone decides whether
        /// the search counts as found.
        /// </summary>
        private bool _mLookingGood;

        private C4DZeroerState _state;

        private GainValueE _mGainBeforeZero;    // what the gain used to be before zeroing.

        private readonly HardwareClientChannelIndex _mChannel;
        private readonly C4DFrontEndHelper _mDevice;
        private readonly InterfaceFactoryNS.UpdateStatusD _updateStatusDCallBack;
        private readonly FrontEndsDevices _mC4DHost;
        protected C4DSettings mSettings;

        private void SetState(C4DZeroerState newState)
        {
            _state = newState;
        }

        private C4DZeroerState GetState()
        {
            return _state;
        }

        /// <summary>
        /// Created but never used.
        /// </summary>
        private AutoResetEvent _waitForSample = new AutoResetEvent(false);

        /// <summary>
        /// Settings are fetched once for the C4D front-end type, and all later gain, filter, speed
        /// and offset writes go to that object for this channel.
        /// </summary>
        public C4DFrontEndZeroing(C4DFrontEndHelper device, UpdateStatusD updateStatusD, 
            FrontEndsDevices c4DHost, HardwareClientChannelIndex channel)
        {
            _mChannel = channel;
            _updateStatusDCallBack = updateStatusD;
            _mDevice = device;
            _mC4DHost = c4DHost;
            mSettings = (C4DSettings)ChannelSettings.Settings(InterfaceFactoryNS.HardWare.FrontEndType.C4DFrontEnd);
        }

        /// <summary>
        /// Only raises the flag. RunZeroUsb notices it before its next probe, reports not found,
        /// restores the saved settings and stops sampling.
        /// </summary>
        public void StopPressed()
        {
            _mStopPressed = true;
        }

        // wrapper method around run
        public UInt64 Run(out bool found)
        {
            // The gain and filter must be saved before the search starts, because GiveUp writes
            // these saved values back.
            SetupWindow();
            double newOffset=0.0;
            found = false;
            RunZeroUsb(ref newOffset, ref found);
            // Finished is reported only when a crossing was found; a stop or an out-of-range
            // offset reports Failed.
            _updateStatusDCallBack(found ? Delegates.Status.Delegate_Process_Finished : Delegates.Status.Delegate_Process_Failed, 0);
            return ((UInt64)newOffset);
        }

        // wrapper method to set the offset DAC
        private bool SetOffsetDac(UInt64 newDac)
        {
            DebugAssertError.Assert(newDac >= 0, "Assert()");
            DebugAssertError.Assert(newDac <= C4DDriver.NumberOfOffsetSteps(_mDevice.Version()), "Assert()");
            // The upper assert bound is inclusive, so the first probe at exactly
            // NumberOfOffsetSteps passes; the value goes straight into the channel settings as a
            // raw offset.
            mSettings.C4D_SetOffSetRawValue(_mChannel, newDac);
            DebugAssertError.LogEvent(EventE.Device, "ZERO: SetOffsetDAC " + newDac);
            Thread.Sleep(200);           // to avoid transient filter corruption
            return (true);
        }

        public void SetupWindow()
        {
            // Resetting to ZeroStart makes each run begin with the bracketing probes rather than
            // resume an earlier search.
            SetState(C4DZeroerState.ZeroStart);
            _mFiltering = mSettings.GetFilterFreq(_mChannel);
            _mGainBeforeZero = (GainValueE)mSettings.GetGainValue(_mChannel);
            SetToDefaults();
        }

        // restores all settings to pre-zero levels
        private void GiveUp()
        {
            // The gain is converted back from the enum value saved in SetupWindow.
            mSettings.SetGainValue(_mChannel, (GainValue)_mGainBeforeZero);
            // SetToDefaults changes the filter whatever it was, so the saved value is always
            // written back.
            DebugAssertError.LogEvent(EventE.Device, "turning filtering back on to " + _mFiltering);
            mSettings.C4D_SetFilterFreqencyIndex(_mChannel, _mFiltering);
        }

        private HardWareChannelBaseSettings GetC4DSettings()
        {
            return ChannelSettings.GetC4DSettings().GetSettings(_mChannel);
        }

        /// <summary>
        /// Puts the channel into the zeroing configuration: maximum gain, a fixed excitation
        /// frequency, a bandwidth parameter, filter index 10 and a sampling speed.
        /// </summary>
        private void SetToDefaults()
        {

            GainValue newGain = (GainValue)GainValueE.MaxGain;
            mSettings.SetGainValue(_mChannel, newGain);
            mSettings.C4D_SetExcitationFrequencyValue(_mChannel, 1.0f);
            GetC4DSettings().SetParameters(InterfaceFactoryNS.QuickSetSettings.QuickSetHardWareKey.C4DBandwidth, 5, 0);

            // With faster zeroing, we were getting too close to the Nyquist rate with the default filter setting
            // so we're lowering the filter here
            mSettings.C4D_SetFilterFreqencyIndex(_mChannel, 10);

            ECorderSpeed maxSpeed = new ECorderSpeed(9);
            ECorderSpeed machineSpeed = ECorderSpeed.ECorderSpeedFromSPS(_mC4DHost.MECorder.GetSamplerIn().MaxSamplePerSeconds());
            // Keeps whichever of speed 9 and the sampler's maximum speed has the longer sample
            // interval, so the chosen rate never exceeds what the sampler reports it can do.
            if (maxSpeed.SampleIntervalInSeconds < machineSpeed.SampleIntervalInSeconds)
                maxSpeed = machineSpeed;

            mSettings.SetSpeed(_mChannel, maxSpeed);
        }

        private void StartSampling()
        {
            _mC4DHost.StartSampling(_mChannel);
        }

        public bool GetAverageConSampling(ref double average, int time_ms)
        {
            return _mC4DHost.GetAverageConSampling(_mChannel, ref average, time_ms, true);
        }

        public void StopSampling()
        {
            _mC4DHost.StopSampling();
        }

        // newoffSet receives the offset that was found
        // found indicates whether the offset has been found successfully
        public bool RunZeroUsb(ref double newoffSet, ref bool found)
        {
            newoffSet = 0;
            bool done = false;
            found = false;

            StartSampling();

            double signal = 0;
            int NUMBER_TO_AVERAGE = 100;
            int NUMBER_TO_IGNORE = 100;
            // The averaging window covers 200 samples at the channel's current speed (set by
            // SetToDefaults) plus 10%. For example, at 100 samples per second, 200 / 100 = 2 s,
            // and 2 s times 1.1 gives 2200 ms.
            double worstTimeForConSampleIsSeconds = (NUMBER_TO_AVERAGE + NUMBER_TO_IGNORE) / mSettings.GetSpeed(_mChannel).SamplesPerSecond;
            int TIME_TO_AVERAGE_MS = (int)((worstTimeForConSampleIsSeconds * 1.1)*1000);
            while (!done && !_mStopPressed)
            {
                if (GetState() == C4DZeroerState.ZeroStart)
                {
                    DebugAssertError.LogEvent(EventE.Device, "ZeroStart");
                    // Init, set DAC and wait for settle time
                    _mCurrentDac = 0;
                    DebugAssertError.LogEvent(EventE.Device, "mCurrentDAC " + _mCurrentDac);
                    // The state moves to Zeroing before the bracket checks. Either failed check
                    // overwrites it with ZeroDone, so a passing bracket falls straight into the
                    // search on the next pass.
                    SetState(C4DZeroerState.Zeroing);

                    _mLookingGood = false;

                    // set the gain to its max value then filter the signal, 
                    GainValueE maxGainValue = GainValueE.MaxGain;
                    if (_mGainBeforeZero != maxGainValue)
                    {
                        mSettings.SetGainValue(_mChannel, (GainValue)maxGainValue);
                    }
                    // electrodes that are way off can make the slew of the current read out too high
                    // and can crash the machine
                    if (_mFiltering != 0)
                    {
                        DebugAssertError.LogEvent(EventE.Device, "ZERO: turning e-corder filtering off");
                        mSettings.C4D_SetFilterFreqencyIndex(_mChannel, 10);
                    }

                    // The search starts at DAC 0 with half the range as its first step. For
                    // example, with 8 offset steps it adds 4, then 2, then 1, and any probe that
                    // overcorrects is undone, so three probes settle the result.
                    _mCurrentDacStep = C4DDriver.NumberOfOffsetSteps(_mDevice.Version()) / 2;

                    // check whether the offset exceeds the max
                    // this is our first data point
                    SetOffsetDac(C4DDriver.NumberOfOffsetSteps(_mDevice.Version()));
                    GetAverageConSampling(ref signal, TIME_TO_AVERAGE_MS);

                    DebugAssertError.LogEvent(EventE.Device, "ZERO: signal is " + signal.ToString(CultureInfo.InvariantCulture));
                    // A positive signal even at full offset means no DAC value can bring it to
                    // zero. _mLookingGood is still false, so the result is not found and the
                    // settings are restored.
                    if (signal > 0)
                    {
                        SetState(C4DZeroerState.ZeroDone);
                        DebugAssertError.LogEvent(EventE.Device, "ZERO: too much initial offset.. i quit.");
                    }
                    else
                    {
                        // this is our second data point
                        SetOffsetDac(0);
                        GetAverageConSampling(ref signal, TIME_TO_AVERAGE_MS);

                        DebugAssertError.LogEvent(EventE.Device, "ZERO: signal is " + signal.ToString(CultureInfo.InvariantCulture));
                        // With zero offset the signal must be non-negative for a crossing to lie
                        // between the two extremes; a negative reading here ends the search as not
                        // found.
                        if (signal < 0)
                        {
                            SetState(C4DZeroerState.ZeroDone);
                            DebugAssertError.LogEvent(EventE.Device, "ZERO: can't apply enough offset.. i quit.");
                        }
                        else
                        {
                            DebugAssertError.LogEvent(EventE.Device, "ZERO: mFiltering is " + (_mFiltering != 0 ? "on" : "off"));
                            DebugAssertError.LogEvent(EventE.Device, "ZERO: signal " + signal.ToString(CultureInfo.InvariantCulture));
                        }
                    }


                }
                else if (GetState() == C4DZeroerState.Zeroing)
                {
                    DebugAssertError.LogEvent(EventE.Device, "ZERO: Zeroing");
                    DebugAssertError.LogEvent(EventE.Device, "ZERO: mCurrentDACStep " + _mCurrentDacStep);
                    // Saved so that an overcorrecting probe can be rolled back to the last value
                    // that kept the signal non-negative.
                    UInt64 dacBefore = _mCurrentDac;
                    DebugAssertError.LogEvent(EventE.Device, "ZERO: dacBefore " + dacBefore);
                    DebugAssertError.LogEvent(EventE.Device, "ZERO: mCurrentDAC " + _mCurrentDac);
                    _mCurrentDac += _mCurrentDacStep;
                    DebugAssertError.LogEvent(EventE.Device, "ZERO: mCurrentDAC " + _mCurrentDac);
                    SetOffsetDac(_mCurrentDac);
                    GetAverageConSampling(ref signal, TIME_TO_AVERAGE_MS);

                    DebugAssertError.LogEvent(EventE.Device, "ZERO: signal is " + signal.ToString(CultureInfo.InvariantCulture));
                    // A negative signal means the added step went past zero, so the step is
                    // discarded and the search is marked as having found a crossing. Otherwise the
                    // step stays, and the next, smaller step builds on it.
                    if (signal < 0)
                    {
                        DebugAssertError.LogEvent(EventE.Device, "ZERO:   overcorrected!");
                        _mLookingGood = true;
                        _mCurrentDac = dacBefore;
                    }
                    else
                    {
                        DebugAssertError.LogEvent(EventE.Device, "ZERO:   keep");
                    }

                    // A step of 1 is the last probe. Checking before the halving makes sure that
                    // probe is actually tried, and it stops the loop before the step would reach
                    // 0.
                    if (_mCurrentDacStep <= 1)
                    {
                        SetState(C4DZeroerState.ZeroDone);
                    }

                    _mCurrentDacStep /= 2;
                }


                // This is checked in the same pass as ZeroStart, so a failed bracket finishes
                // without entering the search.
                if (GetState() == C4DZeroerState.ZeroDone)
                {
                    DebugAssertError.LogEvent(EventE.Device, "ZERO: zero finished");
                    newoffSet = _mCurrentDac;
                    // If no probe ever overcorrected, the value reached is still returned as the
                    // offset, but found stays false and nothing is written to the settings.
                    found = _mLookingGood;
                    if (_mLookingGood)
                    {
                        // Only a successful search writes the offset, and in that case the zeroing
                        // gain and filter set earlier stay in place.
                        mSettings.C4D_SetOffSetRawValue(_mChannel, (UInt64)newoffSet);
                    }
                    done = true;
                }
            }

            // When no crossing was found, the saved gain and filter are written back once the
            // search ends.
            if (!found)
            {
                GiveUp();
            }
            // Sampling is stopped on every exit from the loop, whether the search was found,
            // failed or stopped.
            StopSampling();
            return done;
        }
    }
}
