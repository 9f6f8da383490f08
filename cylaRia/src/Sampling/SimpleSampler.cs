/*
 * Sets up, starts and stops sampling on a recording device by sending messages through the engine
 * factory to the input and output sampler services. SetUp_InSampling builds the analog setup in a
 * fixed order: it picks the channel array for the recording mode, finds the fastest speed needed,
 * sets up each channel and its interval, then sends the channel quanta, and finally asks the input
 * sampler whether it can sample. Each of these steps runs only while the earlier ones have
 * succeeded. SetUp_InDigitalSampling adds one digital channel to the same channel array, and
 * SetUp_OutSampling prepares the stimulator output rate. StartSampling depends on the channel
 * array and recording settings stored by setup, and it sets a flag that EndSampling checks, so a
 * second stop without a new successful start is only logged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using SolmeZa;
using InterfaceFactoryNS.Settings;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;

using cylaRia.USB;
using cylaRia.Services.InputServices;
using cylaRia.Services.OutPutServices;
using cylaRia.Factory;
using cylaRia.Device;
using cylaRia.Services;


namespace cylaRia.Sampling
{
    /// <summary>
    /// INstead of using a mediator this class can do the entire thing
    /// </summary>
    public class SimpleSampler : ECorderSampler
    {
        /// <summary>
        /// Speed index given to the single channel in input amplifier mode. Unlike zero mode, that
        /// mode asks for a sample count of 0.
        /// </summary>
        public const int SpeedIndexForInputAmp = 8;
        /// <summary>
        /// Speed index for the single zero-mode channel. Zero mode records a fixed number of
        /// samples, so this speed and Recording4HowManySamples together fix how long it samples.
        /// </summary>
        public const int SpeedIndexForZeroInput = 12;
        public ObjectInstanceId MCurrentTarget;
        
        /// <summary>
        /// Backing instance for GetDefault. It is created on the first call and reused afterward.
        /// </summary>
        static SimpleSampler _defaultInstance;
        /// <summary>
        /// Filled by the constructor from the engine factory. The setup methods instead look the
        /// input sampler up on the parent they are passed.
        /// </summary>
        private SamplerIn _mSamplerIn;
        /// <summary>
        /// Channel array chosen by the last SetUp_InSampling call and extended by
        /// SetUp_InDigitalSampling. StartSampling and EndSampling send its base-1 channel list, so
        /// a setup has to run first.
        /// </summary>
        private HardwareChannelArray _mHardwareSettings;
        /// <summary>
        /// Running number put in front of each setup log line. It is never reset, so the numbers
        /// keep rising across setups.
        /// </summary>
        int _mSetUpCounter;
        /// <summary>
        /// Kept from the last setup so StartSampling can test the sampling mode and read and clear
        /// the stimulator sample count.
        /// </summary>
        private IRecordingSettings _mRecordingSettings;
        /// <summary>
        /// True from a successful StartSampling until the next EndSampling.
        /// </summary>
        private bool sampling;
          
        /// <summary>
        /// The device argument is used only on the first call. Later calls return the same
        /// instance, even when they pass a different device.
        /// </summary>
        public static SimpleSampler GetDefault(ECorderInterface device)
        {
            if (_defaultInstance == null)
            {
                _defaultInstance = new SimpleSampler(device);
            }

            return _defaultInstance;
        }


        public SimpleSampler(ECorderInterface device)
            : base(device)
        {
            MCurrentTarget = ObjectInstanceId.KNoObject;
            // The as cast yields null if the object found is not a SamplerIn.
            _mSamplerIn = ECorderEngineServices.EngineFactory().LookUpObject(ObjectClassId.CInSampler) as SamplerIn;
        }

        /// <summary>
        /// Does nothing and returns false when the service is disabled or allOk is already false.
        /// Otherwise it gets the analog object id for the class and channel and sends SSetTarget
        /// carrying the previous target. It then replaces target with the new id, so repeated calls
        /// chain targets. allOk stays true only if the reply had no errors and the id is a real
        /// object. Returns true whenever the message was sent, even if allOk has just turned false.
        /// </summary>
        private bool AddService(ObjectClassId objectClass, MessageIdentifierType senderMessageType, bool enable, SamplerIn samplerIn, HardwareClientChannelIndex hwChan, ref ObjectInstanceId target, ref bool allOk)
        {
            if (enable && allOk)
            {
                ObjectInstanceId id = samplerIn.GetAnalogObjectId(objectClass, hwChan);

                DataPairs pairs = new DataPairs(target);
                MessageDataBlock msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(objectClass, ActionType.SSetTarget, pairs);
                target = id;
                allOk = (msgB != null && msgB.NoErrors && (id != ObjectInstanceId.KNoObject));
                return true;
            }

            return false;
        }
      
        private void SamplingSetupLog(string message)
        {
            DebugAssertError.LogEvent(EventE.EventSimplerSampler, IssueLevelE.IssueLevelInfo, _mSetUpCounter + ":" + message);
            _mSetUpCounter++;
        }

      
      
             
        /// <summary>
        /// Returns 0 when the parent has no input sampler or the object is not a SamplerIn.
        /// Otherwise it returns that sampler's own maximum.
        /// </summary>
        public override int MaxSamplePerSecondsIn(ECorderEngineServices parent)
        {
            ServicesBase myInSampler = parent.LookUpObject(ObjectClassId.CInSampler);
            SamplerIn inSampler = null;

            if (myInSampler != null)
            {
                inSampler = myInSampler as SamplerIn;
            }

            return inSampler == null ? 0 : inSampler.MaxSamplePerSeconds();
        }

        /// <summary>
        /// True only for the two real-time modes, scope and chart. StartSampling starts the
        /// stimulator together with the input only in these modes.
        /// </summary>
        private bool RealSamplingMode(IRecordingSettings recordingSettings)
        {
            return (recordingSettings.SamplingMode == CloverSamplingMode.Real_Scope || recordingSettings.SamplingMode == CloverSamplingMode.Real_Chart);
        }

        /// <summary>
        /// Returns true only when every step succeeds. Most failures record an error in
        /// deviceSamplingState, but a zero channel count or an empty target list returns false
        /// without one. maxSpeedNeeded starts at speed index 1 and is raised by each channel's
        /// needs.
        /// </summary>
        public override bool SetUp_InSampling(ECorderEngineServices parent, IRecordingSettings recordingSettings, DeviceSamplingState deviceSamplingState, out ECorderSpeed maxSpeedNeeded,IHardWareSamplingTools mHardWareSamplingTools)
        {
            // Sends a stop to output channel 1 before anything else, so the output is idle while
            // the inputs are reconfigured.
            StopStimulator();
            maxSpeedNeeded = new ECorderSpeed(1);
            SamplingSetupLog("Start…");

            DebugAssertError.Assert(!(parent == null), "Assert()");
            _mRecordingSettings = recordingSettings;
            // Cleared before the lookup, so an early return leaves it null instead of holding the
            // previous setup's channels.
            _mHardwareSettings = null;
            ServicesBase myInSampler = parent.LookUpObject(ObjectClassId.CInSampler);
            SamplerIn inSampler = null;
            if (myInSampler != null)
            {
                inSampler = myInSampler as SamplerIn;
            }

            // The as cast gives null for an object of the wrong type, so this catches both a
            // missing sampler and a wrong-typed one.
            if (myInSampler == null || inSampler == null)
            {
                deviceSamplingState.SetError("Could not find cInSampler");
                return false;
            }


           ServicesBase myOutSampler = parent.LookUpObject(ObjectClassId.COutSource);
            SamplerOut outSampler = null;
            int inSamplingInteral = -1;

            if (myInSampler != null)
            {
                outSampler = myOutSampler as SamplerOut;
            }

            if (outSampler != null && outSampler.Analog_Stimulator_Active())
            {
                inSamplingInteral = (int)outSampler.OutPutRate.SamplesPerSecond;
            }



            inSampler.PrepareToSample();
            // -1 stays only if the mode matches none of the five branches. In that case
            // _mHardwareSettings is still null and the Count() call below throws.
            int samplesToRecord = -1; //Default to -1

            // Scope and chart use the device's full channel array at the channels' own speeds. The
            // other three modes take the single channel chosen by InputAmplifierChannelSelection.
            if (recordingSettings.SamplingMode == CloverSamplingMode.Real_Scope)
            {
                SamplingSetupLog("Using Scope Mode");
                _mHardwareSettings = inSampler.GetHarwareChannelArray(this.Device);
                // 0 samples means continuous sampling. Only the zero and time-average modes ask
                // for a fixed sample count.
                samplesToRecord = 0;
            }
            else if (recordingSettings.SamplingMode == CloverSamplingMode.Real_Chart)
            {
                SamplingSetupLog("Using Chart Mode");
                _mHardwareSettings = inSampler.GetHarwareChannelArray(this.Device);
                samplesToRecord = 0;
            }
            else if (recordingSettings.SamplingMode == CloverSamplingMode.InputAmplifierMode)
            {
                SamplingSetupLog("Using Input Amplifier Mode");
                _mHardwareSettings = inSampler.GetSingleChannelArray(this.Device, recordingSettings.InputAmplifierChannelSelection);
                // Overrides the single channel's speed with a fixed index. Time-average mode keeps
                // the channel's own speed.
                _mHardwareSettings.SetSpeed(new ECorderSpeed((short)SpeedIndexForInputAmp));
                samplesToRecord = 0;
            }
            else if (recordingSettings.SamplingMode == CloverSamplingMode.ZeroMode)
            {
                SamplingSetupLog("Using ZeroMode Mode");
                _mHardwareSettings = inSampler.GetSingleChannelArray(this.Device, recordingSettings.InputAmplifierChannelSelection);
                _mHardwareSettings.SetSpeed(new ECorderSpeed((short)SpeedIndexForZeroInput));
                // Only the zero and time-average modes pass a sample count taken from the
                // settings.
                samplesToRecord = recordingSettings.Recording4HowManySamples;
            }
            else if (recordingSettings.SamplingMode == CloverSamplingMode.TimeAverageMode)
            {
                SamplingSetupLog("Using Time Average Mode");
                _mHardwareSettings = inSampler.GetSingleChannelArray(this.Device, recordingSettings.InputAmplifierChannelSelection);
                samplesToRecord = recordingSettings.Recording4HowManySamples;
            }


            int numberOfNeadedChannels = _mHardwareSettings.Count();
          

            SamplingSetupLog("Number of channels: " + numberOfNeadedChannels);
            SamplingSetupLog("Number of Samples: " + samplesToRecord);
            DebugAssertError.Assert(!(numberOfNeadedChannels == 0), "Assert()");
            
            // This returns false without setting an error in deviceSamplingState.
            if (numberOfNeadedChannels <= 0)
            {
                return false;
            }

            // Built from the channel array and the sample count. Its target list must have at
            // least one entry, or setup stops here without an error state.
            MSamplingSettings = new cylaRia.Sampling.SamplingSettingsUsb(_mHardwareSettings, samplesToRecord);
            int targetListCount = MSamplingSettings.MTargetList.Length;

            if (targetListCount < 1)
            {
                return false;
            }

            HardwareClientChannelIndex[] chaList = _mHardwareSettings.HardWareChanListAsHw();
            MessageDataBlock msgB = null;
            Status statusOk = new Status();
          
            // This first pass only raises maxSpeedNeeded to the fastest speed any channel needs.
            // That single speed, after the tools adjust it, is passed for every channel in the
            // second pass.
            for (int i = 0; i < chaList.Length; i++)
            {
                inSampler.FindChannelSpeedNeeded(chaList[i], ref maxSpeedNeeded, this.Device);
            }

            SamplingSetupLog("Fastest speed needed: " + maxSpeedNeeded.SamplesPerSecond.ToString(CultureInfo.InvariantCulture) + " samples/per second.");
            // The tools may replace the computed speed. The value they return is what the caller
            // receives through the out parameter.
            maxSpeedNeeded = mHardWareSamplingTools.SpeedRequested(maxSpeedNeeded);

          
            // Runs once, after the speed is fixed and before any channel is set up.
            inSampler.CleanObjectInPowerLab();

            // Second pass over the channels. A channel is set up only while every earlier channel
            // has succeeded. After a failure, the remaining channels are skipped, but the loop
            // still runs to the end.
            for (int i = 0; i < chaList.Length; i++)
            {
                HardwareClientChannelIndex channel = chaList[i];

                if (statusOk.Ok)
                {
                    // Starts from the channel's stored speed. SetUpForSampling may change it
                    // through the ref, and the new value is written back to the array only on
                    // success.
                    ECorderSpeed measuredInterval = new ECorderSpeed(_mHardwareSettings.Speed(i));
                    // Recorded with the stored speed before setup is tried, so a channel that then
                    // fails still appears in the state's channel list.
                    deviceSamplingState.MyHardWareChannelInfo.Add(new HardWareChannelInfo(channel, _mHardwareSettings.Speed(i)));

                    statusOk.Ok = statusOk.Ok &&
                        inSampler.SetUpForSampling(
                            channel,
                            ref measuredInterval, maxSpeedNeeded, this.Device, this.SamplingSetupLog, mHardWareSamplingTools);

                    // Logs the 1-based position of i and the shared maximum speed.
                    SamplingSetupLog("Channel: " + HardwareClientChannelIndex.Base0to1(i) + " ,Speed: " + maxSpeedNeeded.SamplesPerSecond.ToString(CultureInfo.InvariantCulture) + " samples/per second.");

                    if (statusOk.Ok)
                    {
                        _mHardwareSettings.SetSpeed(i, measuredInterval);
                    }

                    if (statusOk.Ok)
                    {
                        // Read after SetSpeed, so speed[i] holds the interval just written. The
                        // log below reports it in microseconds per sample.
                        uint[] speed = _mHardwareSettings.InRates();
                        HardwareServerChannelIndex[] hwServChanList = _mHardwareSettings.HardWareChanListAsIntBase1();

                        // SSetChansInterval is sent one channel at a time, as one-element channel
                        // and rate arrays built from the i-th entries.
                        uint[] singleSpeed = new uint[] { speed[i] };
                        HardwareServerChannelIndex[] singleChan
                            = new HardwareServerChannelIndex[] { new HardwareServerChannelIndex(hwServChanList[i].Value) };

                        msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SSetChansInterval, new DataPairs(singleChan, singleSpeed));

                        SamplingSetupLog("sSetChansInterval: " + hwServChanList[i].Value + " Speed: " + speed[i] + " usPerSample.");
                        statusOk.Ok = statusOk.Ok && msgB != null && msgB.NoErrors;
                    }
                }
            }



            HardwareServerChannelIndex[] hwChanArray;

            if (statusOk.Ok)
            {
                hwChanArray = _mHardwareSettings.HardWareChanListAsIntBase1();

                // Quanta come from the highest input rate and the channel count, and are sent for
                // all channels in one message.
                int[] quanta = MSamplingSettings.CalcQuanta(
                        _mHardwareSettings.MaxInRate(),
                        _mHardwareSettings.Count());

                msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                    ObjectClassId.CInSampler,
                    ActionType.SSetChansQuanta,
                    new DataPairs(hwChanArray, quanta));

                for (int i = 0; i < hwChanArray.Length; i++)
                {
                    SamplingSetupLog("Quanta: " + quanta[i] + " for channel " + hwChanArray[i].ReturnOne2ZeroIndex().Value);
                }
            }

            // Folds in the reply to SSetChansQuanta.
            statusOk.Ok = statusOk.Ok && msgB != null && msgB.NoErrors;
            if (statusOk.Ok)
            {
                HardwareServerChannelIndex[] hwChans = _mHardwareSettings.HardWareChanListAsIntBase1();

                // Asks the input sampler to accept the sample count and channel list. On an error,
                // the device error code is mapped to a hint that only goes to the setup log.
                msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                    ObjectClassId.CInSampler,
                    ActionType.SCanSample,
                    new DataPairs(MSamplingSettings.MNumberOfSamples, hwChans));

                SamplingSetupLog("sCanSample, Number of samples-> " + MSamplingSettings.MNumberOfSamples);

                if (msgB != null && msgB.Errors())
                {
                    string additionalMessage = string.Empty;
                    // ECodeGenOvflw, ENoCanDo and any code not listed here are logged with an
                    // empty hint.
                    switch (msgB.GetDataPairs().GetPowerLabErrorCode())
                    {
                        case PowerLabErrorCode.EIsBufferOversize:
                            additionalMessage = " Sampling too fast on too many channels? ";
                            break;
                        case PowerLabErrorCode.ECodeGenOvflw:
                            break;
                        case PowerLabErrorCode.ENoCanDo:
                            break;
                        case PowerLabErrorCode.EInUse:
                            additionalMessage = "Sampler busy already.";
                            break;
                        case PowerLabErrorCode.ETooFast:
                            additionalMessage = "sampling rate exceeds ADC capacity.";
                            break;
                        case PowerLabErrorCode.EUnframeable:
                            additionalMessage = "problem generating command FIFO data.  Sampling rates too different?";
                            break;
                        case PowerLabErrorCode.ENoInterval:
                            additionalMessage = " cInSampler or cOutSampler has bad sampling interval?";
                            break;
                        case PowerLabErrorCode.ENoDTarget:
                            additionalMessage = "cInSampler has no data stream target?";
                            break;
                    }

                    SamplingSetupLog("sCanSample failed: " + additionalMessage);
                }
            }

            for (int i = 0; i < chaList.Length; i++)
            {
                var chanObject = inSampler.GetAnalogChannelObject(chaList[i]);
            }

            // The SCanSample reply decides the result. An error there fails the setup, even though
            // above it was only logged.
            statusOk.Ok = statusOk.Ok && msgB != null && msgB.NoErrors;

            if (!statusOk.Ok)
            {
                deviceSamplingState.SetError("SetUp_InSampling Failed!!!");
            }

            return statusOk.Ok;
        }

        /// <summary>
        /// Adds one digital channel, with client and server index -1, to the current channel array,
        /// and creates an empty array if analog setup has not made one. It then sets up the
        /// channel, sends its interval, and checks that a fixed count of 10 samples can be taken.
        /// Returns true only if every step succeeds, and otherwise records an error in
        /// deviceSamplingState.
        /// </summary>
        public override bool SetUp_InDigitalSampling(ECorderEngineServices parent, IRecordingSettings recordingSettings, DeviceSamplingState deviceSamplingState, ECorderSpeed ecorder_speed)
        {
            SamplingSetupLog("Start Digital In…");
            DebugAssertError.Assert(!(parent == null), "Assert()");
            _mRecordingSettings = recordingSettings;

            if (_mHardwareSettings == null)
            {
                _mHardwareSettings = new HardwareChannelArray();
            }


            HardwareServerChannelIndex[] hwChanList = new HardwareServerChannelIndex[1] { new HardwareServerChannelIndex(-1) };
            HardwareClientChannelIndex cChan = new HardwareClientChannelIndex(-1);   //initialize to -1

            ServicesBase myInSampler = parent.LookUpObject(ObjectClassId.CInSampler);
            SamplerIn inSampler = null;
            if (myInSampler != null)
            {
                inSampler = myInSampler as SamplerIn;
            }

            if (myInSampler == null || inSampler == null)
            {
                deviceSamplingState.SetError("Could not find cInSampler");
                return false;
            }


            MessageDataBlock msgB = null;
            Status statusOk = new Status();

            // Because the channel goes into _mHardwareSettings, the channel lists that
            // StartSampling and EndSampling later send are built from an array that includes it.
            _mHardwareSettings.AddChannel(cChan, inSampler.GetDigtialRemoteChannelId(cChan), ecorder_speed, false);


            inSampler.CleanDigitalObjectInPowerLab();
            if (statusOk.Ok)
            {
                // The reference speed comes from the first channel of a fresh full channel array
                // from the device, not from _mHardwareSettings.
                HardwareChannelArray cha = inSampler.GetHarwareChannelArray(this.Device);
                cha.HardWareChanListAsHw();


                statusOk.Ok = statusOk.Ok && inSampler.SetUpForSampling_Digital(ref ecorder_speed, new ECorderSpeed(cha.Speed(0)), this.Device,
                     this.SamplingSetupLog);

                SamplingSetupLog("" + "Digital Channel setup, Speed " + ecorder_speed.SamplesPerSecond.ToString(CultureInfo.InvariantCulture) + " samples/per second.");


                if (statusOk.Ok)
                {
                    // Uses usPerSample from the speed as adjusted by the digital setup call.
                    uint[] singleSpeed = new uint[] { ecorder_speed.usPerSample };

                    msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SSetChansInterval, new DataPairs(hwChanList, singleSpeed));
                    statusOk.Ok = statusOk.Ok && msgB != null && msgB.NoErrors;
                }


            }


            // If the interval step was skipped, msgB is still null here and the result is false.
            statusOk.Ok = statusOk.Ok && msgB != null && msgB.NoErrors;

            if (statusOk.Ok)
            {
                // A fixed count of 10 samples is requested, whatever the recording settings hold.
                int digitalSampleCount = 10;

                msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                ObjectClassId.CInSampler,
                ActionType.SCanSample,
                new DataPairs(digitalSampleCount, hwChanList));

                if (msgB != null && msgB.Errors())
                {
                    string additionalMessage = string.Empty;
                    switch (msgB.GetDataPairs().GetPowerLabErrorCode())
                    {
                        case PowerLabErrorCode.EIsBufferOversize:
                            additionalMessage = " Sampling too fast on too many channels? ";
                            break;
                        case PowerLabErrorCode.ECodeGenOvflw:
                            break;
                        case PowerLabErrorCode.ENoCanDo:
                            break;
                        case PowerLabErrorCode.EInUse:
                            additionalMessage = "Sampler busy already.";
                            break;
                        case PowerLabErrorCode.ETooFast:
                            additionalMessage = "sampling rate exceeds ADC capacity.";
                            break;
                        case PowerLabErrorCode.EUnframeable:
                            additionalMessage = "problem generating command FIFO data.  Sampling rates too different?";
                            break;
                        case PowerLabErrorCode.ENoInterval:
                            additionalMessage = " cInSampler or cOutSampler has bad sampling interval?";
                            break;
                        case PowerLabErrorCode.ENoDTarget:
                            additionalMessage = "cInSampler has no data stream target?";
                            break;
                    }

                    SamplingSetupLog("sCanSample failed: " + additionalMessage);
                }
            }
            statusOk.Ok = statusOk.Ok && msgB != null && msgB.NoErrors;

            if (!statusOk.Ok)
            {
                deviceSamplingState.SetError("Digital SetUp_InSampling Failed!!!");
            }

            return statusOk.Ok;
        }

        /// <summary>
        /// Returns the single output channel 1.
        /// </summary>
        private int[] GetChannelOutList()
        {
            return new int[] { 1 }; // CHANNEL 1 for NOW
        }

        /// <summary>
        /// Returns null when no output sampler is found or the object is not a SamplerOut. When the
        /// stimulator is active, its PrepareToSample runs first, and a null or error reply returns
        /// here. After that, the output rate is sent for channel 1, whether or not the stimulator
        /// is active.
        /// </summary>
        public override MessageDataBlock SetUp_OutSampling(ECorderEngineServices parent, IRecordingSettings recordingSettings)
        {
            MessageDataBlock msgB = null;

            ServicesBase myOutSampler = parent.LookUpObject(ObjectClassId.COutSampler);

            if (myOutSampler == null)
            {
                return msgB;
            }

            SamplerOut outSampler = myOutSampler as SamplerOut;

            if (outSampler == null)
            {
                return msgB;
            }

            if (outSampler.Analog_Stimulator_Active())
            {
                msgB = outSampler.PrepareToSample(recordingSettings);

                if (msgB == null || msgB.Errors())
                {
                    return msgB;
                }
            }


            // Converts samples per second to whole microseconds per sample by truncating. For
            // example, 1000 samples/s gives 1000, and 3000 samples/s gives 333.
            int usPerSample = (int)(1.0 / outSampler.OutPutRate.SamplesPerSecond * 1.0E+006);
            HardwareServerChannelIndex[] cidList = new HardwareServerChannelIndex[1];
            cidList[0] = new HardwareServerChannelIndex(1); // 1 out channel by DEFAULT.

            msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.COutSampler, ActionType.SSetRate, new DataPairs(usPerSample, cidList));
            if (msgB == null || msgB.Errors())
            {
                DebugAssertError.Assert0("Assert0()");
                return msgB;
            }
            return msgB;


        }

        /// <summary>
        /// Uses the channel array and recording settings from the last setup. With an active
        /// stimulator in scope or chart mode, it starts input and output in one message, and waits
        /// on the external trigger bit when the trigger mode is external. In every other case it
        /// starts input sampling only.
        /// </summary>
        public override MessageDataBlock StartSampling(ECorderEngineServices parent)
        {
            DebugAssertError.Assert(!(_mHardwareSettings == null), "Assert()");


            ServicesBase myOutSampler = parent.LookUpObject(ObjectClassId.COutSampler);
            SamplerOut outSampler = myOutSampler as SamplerOut;

            // setup the DAC beed to be cvlock the DAC if available stimulay does 
            // not start until input has also started
            long reserveForTheFutureTriggeredSampling = 0;


            MessageDataBlock msgB;

            if (outSampler != null && outSampler.Analog_Stimulator_Active() && RealSamplingMode(_mRecordingSettings))
            {
              
                HardwareServerChannelIndex[] cidList = new HardwareServerChannelIndex[1];
                cidList[0] = new HardwareServerChannelIndex(1); // 1 out channel by DEFAULT.

                // The default output length comes from the output sampler. A non-zero
                // Stimulator_Recording4HowManySamples overrides it and is then reset to 0, so the
                // override applies to one start only.
                int samplesToOutput = outSampler.NumberOfSamples2Output((int)outSampler.OutPutRate.SamplesPerSecond, (int)reserveForTheFutureTriggeredSampling);
                if (_mRecordingSettings.Stimulator_Recording4HowManySamples != 0)
                {
                    samplesToOutput = _mRecordingSettings.Stimulator_Recording4HowManySamples;
                }

                _mRecordingSettings.Stimulator_Recording4HowManySamples = 0;

                if (Trigger_Settings.Helper_TriggerMode == Trigger_Settings.TriggerMode_RangeType.ExternalTrigger)
                {
                    DigitalInputStatus digitalInputStatus = ECorderEngineServices.EngineFactory().DigitalInPut_GetCurrentConfiguration();
                    // The mask is the external trigger bit. edge is set to the mask only for a
                    // falling slope, and stays 0 for any other slope.
                    short mask = (short)digitalInputStatus.ExtTrigBit;

                    short edge = 0;

                    if (Trigger_Settings.Helper_TriggerSlope == Trigger_Settings.TriggerSlope.SlopDown)
                    {
                        edge = mask;
                    }

                    msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.sTrigSimulStart, new DataPairs(reserveForTheFutureTriggeredSampling, _mHardwareSettings.HardWareChanListAsIntBase1(), samplesToOutput, cidList, mask, edge));
                    // A DoTrigger event is registered after the triggered start is sent, even if
                    // its reply had errors.
                    EventMessageV2 notifyEventMessage = new EventMessageV2(ClassId.InternalCommunications, ClassId.InternalCommunications, RalvivoThreadsV2.TriggersV2, MessageId.DoTrigger);
                    NotificationCenterV2.GetNc().RegisterEvent(notifyEventMessage);
                }
                else
                {
                    // The untriggered simultaneous start passes null for both mask and edge.
                    msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SSimulStart, new DataPairs(reserveForTheFutureTriggeredSampling, _mHardwareSettings.HardWareChanListAsIntBase1(), samplesToOutput, cidList, null, null));
                }
            }
            else
            {
                // Input-only start, used when there is no active stimulator or the mode is neither
                // scope nor chart.
                msgB = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SStartSampling, new DataPairs(reserveForTheFutureTriggeredSampling, _mHardwareSettings.HardWareChanListAsIntBase1()));
            }
            // A null reply from the message factory leaves sampling unset and is returned to the
            // caller.
            if (msgB != null && msgB.NoErrors)
            {
                sampling = true;
            }

            return msgB;
        }

        /// <summary>
        /// Asserts and returns null.
        /// </summary>
        public override MessageDataBlock Start_Stimulate(ECorderEngineServices parent)
        {
            DebugAssertError.Assert0("Not implemented  yet!");
            return null;
        }


        /// <summary>
        /// Sends SStopSampling to output channel 1 and ignores the reply. It is called at the start
        /// of analog setup and on shutdown.
        /// </summary>
        void StopStimulator()
        {
            HardwareServerChannelIndex[] cIdList = new HardwareServerChannelIndex[1];
            cIdList[0] = new HardwareServerChannelIndex(1); // 1 out channel by DEFAULT.

            ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                ObjectClassId.COutSampler,
                ActionType.SStopSampling,
                new DataPairs(0, cIdList));
        }

        /// <summary>
        /// Builds stimulus samples from the StimDoubleDemo setup of a new SampleSource and installs
        /// them on output channel 1. The reply is discarded and null is returned.
        /// </summary>
        public override MessageDataBlock Stimulate_InstallSamples(ECorderEngineServices parent)
        {
            HardwareServerChannelIndex[] cIdList = new HardwareServerChannelIndex[1];
            cIdList[0] = new HardwareServerChannelIndex(1); // 1 out channel by DEFAULT.

            SampleSource stimulusSamples = new SampleSource();
            stimulusSamples.StimDoubleDemo();
            IStimulusGenerator data = stimulusSamples.CreatePowerLab();

            ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                ObjectClassId.COutSampler,
                ActionType.SInstallSamples,
                new DataPairs(data, cIdList));

            return null;
        }

        /// <summary>
        /// Acts only after a successful StartSampling. A repeated call logs a logic error and
        /// returns. The flag is cleared before anything is sent, so even if a stop message fails, a
        /// later call is treated as repeated.
        /// </summary>
        public override void EndSampling()
        {
            if (!sampling)
            {
                DebugAssertError.LogEvent(EventE.EventLogicError, IssueLevelE.IssueLevelLogicError, "Stop called more than once");
                return;
            }

            sampling = false;

            if (_mHardwareSettings == null || _mHardwareSettings.HardWareChanListAsIntBase1().Length < 0)
            {
                DebugAssertError.Assert0("Assert0()");
                return;
            }

            DebugAssertError.Assert(!(_mHardwareSettings == null), "Assert()");


            // Input channels are stopped first. Output channel 1 is stopped afterward, only when
            // the stimulator source is the input settings and the stimulator is active.
            ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SStopSampling, new DataPairs(0, _mHardwareSettings.HardWareChanListAsIntBase1()));

            ServicesBase myOutSampler = ECorderEngineServices.EngineFactory().LookUpObject(ObjectClassId.COutSampler);

            SamplerOut outSampler = myOutSampler as SamplerOut;

            if (
                OutPut_StimularSettings.Helper_Stimulator_StimulatorSourceType == StimulatorSourceType.From_InputSettings &&
                outSampler != null &&
                outSampler.Analog_Stimulator_Active())
            {
                HardwareServerChannelIndex[] cIdList = new HardwareServerChannelIndex[1];
                cIdList[0] = new HardwareServerChannelIndex(1); // 1 out channel by DEFAULT.

                ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                    ObjectClassId.COutSampler,
                    ActionType.SStopSampling, new DataPairs(0, cIdList));
            }
        }

        /// <summary>
        /// Only the output channel is stopped here. Input sampling is stopped by EndSampling.
        /// </summary>
        public override void ShutDownDevice()
        {
            StopStimulator();
        }
    }


}
