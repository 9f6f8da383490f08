/*
 * Finds a DAC offset that brings one channel's averaged input to zero. For USB, SetupWindow must
 * run first: it sets the start state, saves the current gain and filter, and applies known
 * settings. RunZeroUSB then starts sampling and checks that zero lies between the two ends of the
 * offset range. It narrows in on zero by adding steps that halve each round. Finally it writes the
 * offset if one was found, or restores the gain and filter if not, and in both cases stops
 * sampling. The serial path hands zeroing to the device in one call.
 */
using C4DInterface;
using SolmeZa;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.Settings;
using System;
using System.Globalization;
using System.Threading;

namespace C4DProfilerV2
{
    class C4DZero
    {
        private C4DZeroerState _state;
        private void SetState(C4DZeroerState newState) { _state = newState; }
        private C4DZeroerState GetState() { return _state; }

        /// <summary>
        /// mCurrentDAC is the best offset found so far, meaning the largest one tried that did not
        /// push the signal below zero. mCurrentDACStep is the next amount to add, and it halves
        /// each round.
        /// </summary>
        uint mCurrentDAC;
        uint mCurrentDACStep;
        /// <summary>
        /// On USB, SetToDefaults fills mFiltering and mGainBeforeZero with the channel's settings
        /// from before zeroing; GiveUp writes them back. On the serial path they keep their default
        /// values.
        /// </summary>
        int mFiltering;
        /// <summary>
        /// Set by StopPressed and checked at the top of each pass of the RunZeroUSB loop, so a stop
        /// takes effect between measurements, not during one.
        /// </summary>
        bool mStopPressed;
        /// <summary>
        /// This becomes true only when some trial step drove the signal negative, which proves that
        /// the zero crossing was bracketed.
        /// </summary>
        bool mLookingGood;

        readonly PowerLabController mInput;
        GainValueE mGainBeforeZero;
        readonly HostC4D_Commands mC4DHost;
        readonly IDevInterface mDevice;

        /// <summary>
        /// An AutoResetEvent releases one waiting thread per Set and then resets itself.
        /// </summary>
        readonly AutoResetEvent waitForSample = new AutoResetEvent(false);
        readonly int mChannel = -1;

        public C4DZero(int channel, IDevInterface device)
        {
            mC4DHost = new HostC4D_Commands(device);
            mInput = new PowerLabController(channel, device);
            mChannel = channel;
            mDevice = device;
        }

        /// <summary>
        /// Starts continuous sampling on the channel at the default speed, limited to what the
        /// hardware supports. The chosen speed is returned so the caller can size its measuring
        /// waits.
        /// </summary>
        ECorderSpeed StartSampling()
        {
            uint duration_ms = 0;  // Sample4Ever
            HardWareSamplingTools hwsampling = new HardWareSamplingTools(mDevice.MaxSamplePerSecondsIn());
            ECorderSpeed speed = hwsampling.SpeedRequested(new ECorderSpeed(C4DProfilerV2.Default_ecorder_sampling_speed));
            mDevice.StartSampling(mChannel, (int)speed.SpeedIndex(), Convert.ToInt32(duration_ms), null);
            return speed;
        }

        public void StopPressed()
        {
            mStopPressed = true;
        }

        /// <summary>
        /// Writes the offset, pushes it to the front end, and then pauses 200 ms before the next
        /// measurement. The assertions bound the value to 0..NumberOfOffsetSteps inclusive. It
        /// always returns true.
        /// </summary>
        private bool SetOffsetDAC(uint newDAC)
        {
            DebugAssertError.Assert(newDAC >= 0);
            DebugAssertError.Assert(newDAC <= mC4DHost.NumberOfOffsetSteps(mChannel));
            mC4DHost.SetDACOffset(mChannel, newDAC);
            mC4DHost.UpdateFE(mChannel, true);  // no loop.
            DebugAssertError.LogEvent(EventE.Adjust, "ZERO: SetOffsetDAC " + newDAC.ToString());
            Thread.Sleep(200);
            return true;
        }

        // for USB, this is where it starts!
        public void SetupWindow()
        {
            // Putting the state to ZeroStart here is what makes the next RunZeroUSB begin with its
            // range check. The saved gain and filter from SetToDefaults are what GiveUp later
            // restores.
            SetState(C4DZeroerState.ZeroStart);
            SetToDefaults();
            NotificationCenterV2.GetNc().Register(PowerLabStoppedSamplingZero, ClassId.C4DAverage);
        }

        private void GiveUp()
        {
            mC4DHost.SetOptionGain(mChannel, mGainBeforeZero);
            // The filter is written back only when it was on before zeroing, since only then was
            // it turned off.
            if (mFiltering != 0)
            {
                DebugAssertError.LogEvent(EventE.Adjust, "turning filtering back on to " + mFiltering);
                mC4DHost.SetOptionFilter(mChannel, mFiltering);
            }
        }

        // Settings that are known, good for analysing the offset
        private void SetToDefaults()
        {
            // The TwentyV gain mode is converted to a GainValue so that its CurrentValue can be
            // applied on the USB path.
            GainValue g_20V = (GainValue)(GainValueE)GainMode.TwentyV;
            if (mDevice.IsUsbSource())
            {
                // The current filter and gain are read before anything is changed, so that the
                // originals can be written back if no zero is found.
                mC4DHost.GetOptionFilter(mChannel, out mFiltering);
                mC4DHost.GetOptionGain(mChannel, out mGainBeforeZero);
                mC4DHost.SetOptionGain(mChannel, g_20V.CurrentValue);
                mC4DHost.SetFrequency(mChannel, 1.0);
                mC4DHost.SetAmplitude(mChannel, 5);
                mC4DHost.SetOptionFilter(mChannel, 0);
            }
            else
            {
                // The serial path applies its own settings but saves no earlier gain or filter.
                mDevice.SetGain(mChannel, GainValueE.low, "Serial::SetGain");
                mDevice.SetFrequency(mChannel, 20.0, "Serial::SetFrequency");
                mDevice.SetAmplitude(mChannel, 5, "Serial::SetAmplitude");
                mDevice.SetOptionFilter(mChannel, 10000, "Serial::Filter");    // the other doesn't have SYSGAIN!
            }
        }

        // Send signal when sample is ready to look at.
        private void PowerLabStoppedSamplingZero(object sender, EventMessageV2 e)
        {
            // Reacts only to SaveFileNow messages, which set waitForSample; a null message or any
            // other message is ignored.
            if (e != null)
            {
                if (e.MessageId == MessageId.SaveFileNow)
                {
                    waitForSample.Set();
                }
            }
        }

        /// <summary>
        /// The device computes the offset for the given chan argument, not for mChannel. found is
        /// always true and the method always returns true.
        /// </summary>
        public bool RunZeroSerial(ref double newoffSet, ref bool found, int chan)
        {
            newoffSet = 0.0;
            found = true;
            newoffSet = mDevice.Zero(chan, "Serial:Zero");
            return true;
        }

        /*
         * This is just the basic part of zeroing, which is same for all 
         */
        public bool RunZeroUSB(ref double newoffSet, ref bool found)
        {
            newoffSet = 0.0;
            bool done = false;
            found = false;

           
            // Sampling has to run during every measurement below, and the returned speed sets the
            // wait time.
            ECorderSpeed speed = StartSampling();

            // Zero's past to the power line frequency.
            int numSamples2Drop = mInput.Samples2Drop();
            // The wait is the time to collect 100 samples plus the samples the device drops, with
            // a 10% margin, converted to milliseconds.
            int waitTime_ms = (int)(((100 + numSamples2Drop) / speed.SamplesPerSecond) * 1.1 * 1000.0);  // extra sure

            // The loop ends when the state reaches ZeroDone or when StopPressed has been called.
            // If it stops early, done stays false and the result reports that.
            while (!done && !mStopPressed)
            {

                // The range check tries the full offset and then no offset. The zero crossing lies
                // between them only if the signal is at or below zero at full offset and at or
                // above zero with none.
                if (GetState() == C4DZeroerState.ZeroStart)
                {
                    DebugAssertError.LogEvent(EventE.Adjust, "ZeroStart");
                    mInput.SetupSampling();

                    mCurrentDAC = 0;
                    DebugAssertError.LogEvent(EventE.Adjust, "mCurrentDAC " + mCurrentDAC);


                    // State moves to Zeroing before the range check, so a check that fails can
                    // overwrite it with ZeroDone. Because the Zeroing branch is an else-if, no
                    // trial step runs in this same pass.
                    SetState(C4DZeroerState.Zeroing);

                    mLookingGood = false;

                    // The gain is set to the 20 V range again if the saved gain differs from it.
                    if (mGainBeforeZero != (GainValueE)GainMode.TwentyV)
                    {
                        mC4DHost.SetOptionGain(mChannel, (GainValueE)GainMode.TwentyV);
                    }

                    // A filter that was on is turned off during zeroing. GiveUp later restores it
                    // only if it was on.
                    if (mFiltering != 0)
                    {
                        DebugAssertError.LogEvent(EventE.Adjust, "ZERO: turning e-corder filtering off");
                        mC4DHost.SetOptionFilter(mChannel, 0);
                    }

                    // The first trial step is half the offset range; for example 256 offset steps
                    // gives 128.
                    mCurrentDACStep = mC4DHost.NumberOfOffsetSteps(mChannel) >> 1;
                    SetOffsetDAC(mC4DHost.NumberOfOffsetSteps(mChannel));

                    {
                        double signal = 0.0;
                        mInput.GetAverageConSampling(ref signal, waitTime_ms);

                        DebugAssertError.LogEvent(EventE.Adjust, "ZERO: signal is " + signal.ToString(CultureInfo.InvariantCulture));
                        // The signal is still positive even at full offset, so no offset in range
                        // can reach zero. mLookingGood stays false and the run ends unfound.
                        if (signal > 0.0)  // minimal Error
                        {
                            SetState(C4DZeroerState.ZeroDone);
                            DebugAssertError.LogEvent(EventE.Adjust, "ZERO: too much initial offset.. i quit.");
                        }
                        else
                        {
                            // With no offset applied, a negative signal would mean the input is
                            // already past zero from the start.
                            SetOffsetDAC(0);
                            // now see if we're overcorrecting..

                            mInput.GetAverageConSampling(ref signal, waitTime_ms);
                            DebugAssertError.LogEvent(EventE.Adjust, "ZERO: signal is " + signal.ToString(CultureInfo.InvariantCulture));

                            if (signal < 0.0)  // minimal Error
                            {
                                SetState(C4DZeroerState.ZeroDone);
                                DebugAssertError.LogEvent(EventE.Adjust, "ZERO: can't apply enough offset.. i quit.");
                            }
                            else
                            {
                                DebugAssertError.LogEvent(EventE.Adjust, "ZERO: mFiltering is " + (mFiltering == 0 ? "off" : "on"));
                                DebugAssertError.LogEvent(EventE.Adjust, "ZERO: signal " + signal.ToString(CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }
                else if (GetState() == C4DZeroerState.Zeroing)
                {
                    DebugAssertError.LogEvent(EventE.Adjust, "ZERO: Zeroing");

                    DebugAssertError.LogEvent(EventE.Adjust, "ZERO: mCurrentDACStep " + mCurrentDACStep.ToString());

                    // The DAC value before the step is kept, so that an overshoot can be undone.
                    uint dacBefore = mCurrentDAC;
                    DebugAssertError.LogEvent(EventE.Adjust, "ZERO: dacBefore " + dacBefore.ToString());

                    DebugAssertError.LogEvent(EventE.Adjust, "ZERO: mCurrentDAC " + mCurrentDAC.ToString());
                    mCurrentDAC += mCurrentDACStep;
                    DebugAssertError.LogEvent(EventE.Adjust, "ZERO: mCurrentDAC " + mCurrentDAC.ToString());
                    SetOffsetDAC(mCurrentDAC);

                    double signal = 0.0;
                    mInput.GetAverageConSampling(ref signal, waitTime_ms);
                    DebugAssertError.LogEvent(EventE.Adjust, "ZERO: signal is " + signal.ToString(CultureInfo.InvariantCulture));

                    // A negative signal means the step overshot zero. The step is undone, and the
                    // run is now known to bracket the crossing.
                    if (signal < 0.0)
                    {
                        DebugAssertError.LogEvent(EventE.Adjust, "ZERO:   overcorrected!");
                        mLookingGood = true;
                        mCurrentDAC = dacBefore;
                    }
                    else
                    {
                        DebugAssertError.LogEvent(EventE.Adjust, "ZERO:   keep");
                    }

                    // The step that just ran was 1 or less, so this pass is the last one. For 256
                    // offset steps the trials are 128, 64, 32, 16, 8, 4, 2 and 1, which makes
                    // eight passes.
                    if (mCurrentDACStep <= 1)
                    {
                        SetState(C4DZeroerState.ZeroDone);
                    }
                    mCurrentDACStep >>= 1;
                }
                // This is a separate if rather than an else-if, so a quit during the range check
                // in ZeroStart ends the run in the same pass.
                if (GetState() == C4DZeroerState.ZeroDone)
                {
                    DebugAssertError.LogEvent(EventE.Adjust, "ZERO: zero finished");

                    // The stored offset is mCurrentDAC, which may differ from the value last sent
                    // to the hardware when the final step was undone. Writing it below puts the
                    // hardware on the kept value.
                    newoffSet = mCurrentDAC;
                    found = mLookingGood;

                    // set the offset if zero was found
                    if (mLookingGood)
                    {
                        mC4DHost.SetDACOffset(mChannel, newoffSet);
                    }

                    done = true;
                }
            }
            // Without a zero, ended or stopped, the gain and filter of before are written back.
            if (!found)
            {
                // This covers a failed range check, a run that never overshot, and a stop request.
                // All of them restore the saved gain and filter.
                GiveUp();
            }
            mInput.StopSampling();
            NotificationCenterV2.GetNc().DeRegister(PowerLabStoppedSamplingZero, ClassId.C4DAverage);
            // Returns true when the loop finished by reaching ZeroDone and false when it was
            // stopped early. Whether an offset was found is reported separately in found.
            return done;
        }
    }
}
