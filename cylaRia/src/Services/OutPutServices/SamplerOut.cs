/*
 * Drives the device's output sampler. It learns how many analog and digital output channels exist
 * from an sOSamplerInfo reply, binds each one to an OutPutChannelContainer, and configures the
 * stimulator's analog channel before sampling. PrepareToSample runs SetUpAnalogOutput, which
 * pushes voltage and gain, sets the output rate and installs an internal or user-sourced stimulus.
 * Only when that succeeds does SetUpMarkerChannel configure the marker object. The two container
 * arrays are filled lazily by the accessor methods and shared by every method, and the digital
 * outputs are written as one bit field held in _mDigitalOutPutState. Commands go out through the
 * engine factory's CreateAndSendMessageV2Local, and AddSamplerOutServices lists the actions that
 * CreateMessage accepts.
 */
using System;
using System.Collections.Generic;
using SolmeZa;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;
using cylaRia.Factory;
using cylaRia.USB;
using cylaRia.Device;
using cylaRia.Services.InputServices;
#pragma warning disable 1591

namespace cylaRia.Services.OutPutServices
{
    /// <summary>
    /// Sevice to describe a generic digital-output/sampler.
    /// </summary>
    public class SamplerOut : ServicesBase, OutPutInterfaceI
    {
        /// <summary>
        /// Number of microseconds in a second. SetUpAnalogOutput divides it by
        /// OutPutRate.SamplesPerSecond to get the sampling interval in microseconds that sSetRate
        /// expects. For example, 100000 samples per second gives 1e6 / 100000 = 10.
        /// </summary>
        const float SampleDev = 1e6f;

        /// <summary>
        /// Sizes of the two container arrays. The container accessors reject any index outside
        /// 0..15.
        /// </summary>
        const int MaxAnalogOutputchannels = 16;
        const int MaxDigitalOutputchannels = 16;
        /// <summary>
        /// Offsets passed to GetInt16 when reading an sOSamplerInfo reply, stepping by two per
        /// 16-bit value: bit count at 0, digital channel count at 2, analog output count at 4.
        /// </summary>
        const int OutPutBits = 0;
        const int DigChannels = 2;
        const int AnaChannels = 4;
        /// <summary>
        /// Length of the three-value header of the sOSamplerInfo reply. The digital object ids
        /// start at this offset, and the analog ids follow after all the digital ones.
        /// </summary>
        private const int ProcessOSamplerInfoSize = 6;
        private const int DigHeaderInfo = 2;
        private const int AnaHeaderInfo = 2;
        private const short StimMarkerTickHeight = 16384;

        /// <summary>
        ///     OutSamplerInfo Blocks
        /// </summary>
        private readonly OutPutChannelContainer[] _mChannelAnalogServices;
        private readonly OutPutChannelContainer[] _mChannelDigitalServices;

        // Digital Bit Field
        private int _mNumberOfDigChannels, _mNumberOfDigBitsPerChannel;

        // Analog Output
        private int _mNumberAnalogOfOutputs;
        /// <summary>
        /// Current digital output pattern. DigitalOutPut_SetBitState replaces it, and
        /// DigitalOutPut_CurrentState refreshes its ActiveBits before returning it.
        /// </summary>
        private BitsClass _mDigitalOutPutState;

        public SamplerOut() : base(ObjectClassId.COutSampler)
        {
            // This name prefixes the sampler-info log line written in ProcessOSamplerInfo.
            MObjectName = "cOutSampler";
            _mDigitalOutPutState = new BitsClass();
            _mChannelAnalogServices = new OutPutChannelContainer[MaxAnalogOutputchannels];
            _mChannelDigitalServices = new OutPutChannelContainer[MaxDigitalOutputchannels];

            // Settings come from client channel 0 with the output front-end type. The as cast
            // yields null if a different settings type comes back, which the assert below catches.
            StimularSettings = HardwareChannelManager.SetTypeForChan(new HardwareClientChannelIndex(0),FrontEndType.FrontEndOutPut,0) 
                as OutPut_StimularSettings;

           DebugAssertError.Assert(StimularSettings != null);
        }

        public OutPut_StimularSettings StimularSettings { get; set; }

        /// <summary>
        /// Only channel 0 is supported. Returns null (after asserting) when analog slot 0 has not
        /// been created yet, that is, before ProcessOSamplerInfo or another accessor call has
        /// filled it.
        /// </summary>
        public DriverCapabilitiesI GetOutPut_DriverCapabilities(HardwareClientChannelIndex hChan)
        {
            DebugAssertError.Assert(hChan.Value == 0);

            if (_mChannelAnalogServices == null || _mChannelAnalogServices[0] == null)
            {
                DebugAssertError.Assert0();
                return null;
            }
            CStdOutput output = _mChannelAnalogServices[0].AnalogChannel();
            return output.OutPutDriverCapabilities;
        }

        /// <summary>
        ///     PrepareToSample
        ///     For the analog output
        ///     Check the digital Bits in the server and to the pull-up bits.
        /// </summary>
        /// <param name="recordingSettings"> </param>
        public MessageDataBlock PrepareToSample(IRecordingSettings recordingSettings)
        {
            // Marker set-up depends on the analog output being configured first. It is skipped
            // when SetUpAnalogOutput returns null (an sSetRate call that gave no reply) or a reply
            // with errors, and that reply goes back to the caller unchanged.
            MessageDataBlock messageDataBlock = SetUpAnalogOutput(recordingSettings);

            if (messageDataBlock != null && messageDataBlock.NoErrors)
            {
                SetUpMarkerChannel();
            }
            return messageDataBlock;
        }

        public bool Analog_Stimulator_Active()
        {
            // Converts the stored stimulator-output parameter to bool. The second argument false
            // is passed the same way to every GetParameters call in this class.
            return (bool)StimularSettings.GetParameters(
                                               QSStimulatorKey.QSStimulator_Output,
                                               false);
        }

        /// <summary>
        /// Builds the message table for COutSampler, parented to CMessageHandler. Each entry pairs
        /// an action and its request signature with an sNoErrors reply carrying an Int16. The
        /// exception is sGetOSamplerInfo, whose reply is an OutSamplerInfo block handled by
        /// ProcessReply. sSetRate and sInstallSamples use their own message identifier types, and
        /// the rest use the general sender id.
        /// </summary>
        public static MessageClassDetails AddSamplerOutServices()
        {
            var classId = ObjectClassId.COutSampler;

            var messageTable = new MessageClassDetails(classId, ObjectClassId.CMessageHandler);

            messageTable.Add(new MessageDetails(classId, ActionType.SSetOutput,
                                      DataSignature.ParamsLChannelList,
                                      ActionType.SNoErrors, DataSignature.ParamInt16,
                                      HardWareSupportE.All,
                                      "Sets the non-sampling rest state of some channels to the parameter provided with the channel list.",
                                      MessageIdentifierType.KGeneralSenderId));


            messageTable.Add(new MessageDetails(classId, ActionType.SStopSampling,
                                      DataSignature.ParamsLChannelList,
                                      ActionType.SNoErrors, DataSignature.ParamInt16,
                                      HardWareSupportE.All,
                                      "If this works the data stream will halt to the specified channels with an sSamplingStopped message.",
                                      MessageIdentifierType.KGeneralSenderId));


            messageTable.Add(new MessageDetails(classId, ActionType.SGetOSamplerInfo,
                                      DataSignature.ParamNoParams,
                                      ActionType.SNoErrors, DataSignature.ParamOutSamplerInfo,
                                      HardWareSupportE.All,
                                      "Returns static information about the sampler: number of bits, associated TOutput objects.",
                                      MessageIdentifierType.KGeneralSenderId));


            messageTable.Add(new MessageDetails(classId, ActionType.SUsingRestValue,
                            DataSignature.ParamNoParams,
                            ActionType.SNoErrors, DataSignature.ParamInt16,
                            HardWareSupportE.All,
                            "Changes behaviour so that sSetOutput defines the channel rest state and can be used while sampling.",
                            MessageIdentifierType.KGeneralSenderId));


            messageTable.Add(new MessageDetails(classId, ActionType.SSetRate,
                                      DataSignature.ParamsLChannelList,
                                      ActionType.SNoErrors, DataSignature.ParamInt16,
                                      HardWareSupportE.All,
                                      "Sets the sampling interval of the listed channels to the number of microseconds given in the list parameter.",
                                      MessageIdentifierType.SSetRateId));


            messageTable.Add(new MessageDetails(classId, ActionType.SInstallSamples,
                                      DataSignature.ParamsOneMemoryBlockV2,
                                      ActionType.SNoErrors, DataSignature.ParamInt16,
                                      HardWareSupportE.All,
                                      "Installs a sample block of n samples, or defines an object or another channel as a source of samples for a channel.",
                                      MessageIdentifierType.SInstallSamplesId));

            return messageTable;
        }

        /// <summary>
        /// Each action registered in AddSamplerOutServices gets the same treatment: the block is
        /// wrapped in a MessageH addressed to ServiceId. The result is null when the block has no
        /// MessageDetails, and also for any unlisted action, which asserts.
        /// </summary>
        protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
        {
            MessageH message = null;

            switch (messageDataBlock.ActionMessage)
            {
                case ActionType.SSetOutput:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        message = new MessageH(ServiceId, messageDataBlock);
                    }
                    break;
                case ActionType.SGetOSamplerInfo:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        message = new MessageH(ServiceId, messageDataBlock);
                    }
                    break;
                case ActionType.SInstallSamples:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        message = new MessageH(ServiceId, messageDataBlock);
                    }
                    break;
                case ActionType.SSetRate:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        message = new MessageH(ServiceId, messageDataBlock);
                    }
                    break;
                case ActionType.SStopSampling:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        message = new MessageH(ServiceId, messageDataBlock);
                    }
                    break;
                case ActionType.SUsingRestValue:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        message = new MessageH(ServiceId, messageDataBlock);
                    }
                    break;
                default:
                    DebugAssertError.Assert0();
                    break;
            }

            return message;
        }


        /// <summary>
        /// Only sOSamplerInfo is handled, and its effect is the state set by ProcessOSamplerInfo.
        /// The method returns null for every action.
        /// </summary>
        protected override MessageDataBlock ProcessReply(MessageBuffer message)
        {
            MessageDataBlock reply = null;
            var actionType = message.GetAction();

            if (actionType == ActionType.SOSamplerInfo)
            {
                ProcessOSamplerInfo(message);
            }
            else
            {
                DebugAssertError.Assert0();
            }
            return reply;
        }

        #region OutPutService Members

        /// <summary>
        /// Looks up or registers an object of class oId on analog container 0, passing KNoObject as
        /// the instance id.
        /// </summary>
        public ObjectInstanceId GetAnalogTarget(ObjectClassId oId)
        {
            return GetAnalogOutPutChannelContainer(0).GetObjectForChannel(oId,
                ObjectInstanceId.KNoObject);
        }

        /// <summary>
        /// Creates the container on first use. An out-of-range index asserts and returns null, so
        /// callers that chain a call onto the result must pass an index below
        /// MaxAnalogOutputchannels.
        /// </summary>
        public OutPutChannelContainer GetAnalogOutPutChannelContainer(int index)
        {
            if (index < 0 || index >= MaxAnalogOutputchannels)
            {
                DebugAssertError.Assert0();
                return null;
            }

            return _mChannelAnalogServices[index] ?? (_mChannelAnalogServices[index] = new OutPutChannelContainer(this));
        }

        /// <summary>
        /// Same lazy creation as the analog accessor, for the digital array.
        /// </summary>
        private OutPutChannelContainer GetADigitalOutPutChannelContainer(int index)
        {
            if (index < 0 || index >= MaxDigitalOutputchannels)
            {
                DebugAssertError.Assert0();
                return null;
            }

            return _mChannelDigitalServices[index] ?? (_mChannelDigitalServices[index] = new OutPutChannelContainer(this));
        }

        /// <summary>
        ///     Process
        ///     OutSamplerInfo for the SamplerOut Service
        ///     Processes the message
        /// </summary>
        /// <param name="message"> response </param>
        private void ProcessOSamplerInfo(MessageBuffer message)
        {
            // Worked layout: a reply with 2 digital channels and 3 analog outputs has digital ids
            // at offsets 6 and 8. The analog ids sit at 6 + 2*2 + 0 = 10, then 12 and 14.
            int numberOfBits = message.GetInt16(OutPutBits);
            _mNumberOfDigChannels = message.GetInt16(DigChannels);
            _mNumberAnalogOfOutputs = message.GetInt16(AnaChannels);

            // A negative count is only logged. The loop below then runs zero times and no
            // container is touched.
            if (_mNumberAnalogOfOutputs < 0)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.Information,
                                            "sOSamplerInfo: NumberOfOutputs({0}) <= 0",
                                            _mNumberAnalogOfOutputs);
            }

            string aOutputs = string.Empty;
            for (int i = 0; i < _mNumberAnalogOfOutputs; i++)
            {
                // Analog ids come after all the digital ids, so the digital count must be read
                // before this loop runs.
                int offset = ProcessOSamplerInfoSize + _mNumberOfDigChannels*2 + (i*2);
                ObjectInstanceId outId = (ObjectInstanceId) message.GetInt16(offset);

                aOutputs = string.Format("{0}{1},", aOutputs, (int) outId);

                // Registers the reported instance as this channel's CStdOutput. It then asks the
                // returned target for its gains through sGetGains.
                ObjectInstanceId target = GetAnalogOutPutChannelContainer(i).GetObjectForChannel(
                                                                                                ObjectClassId.CStdOutput,
                                                                                                outId);
                ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(target, ActionType.SGetGains, (DataPairs)null);
            }


            if (_mNumberOfDigChannels < 0)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.Information,
                                            "sOSamplerInfo: NumberOfDigChannels({0}) < 0",
                                            _mNumberOfDigChannels);
            }

            string digOutputs = string.Empty;
            // Each digital channel gets its reported id bound as a CDigitalOutput in its own
            // container. The ids are also gathered for the log line below.
            for (int ik = 0; ik < _mNumberOfDigChannels; ik++)
            {
                int offset = ProcessOSamplerInfoSize + ik*2;
                var outId = (ObjectInstanceId) message.GetInt16(offset);

                GetADigitalOutPutChannelContainer(ik).GetObjectForChannel(ObjectClassId.CDigitalOutput,
                                                                          outId);
                digOutputs = string.Format("{0}{1},", digOutputs, (int) outId);
            }

            DebugLogging.DebugWriteLine(IssueLevelE.Information,
                                        " {0}: OutSamplerInfo = [{1} bits - channels: {3} Objects ({5}), {2} digital ({4}), ]",
                                        MObjectName,
                                        numberOfBits, _mNumberOfDigChannels, _mNumberAnalogOfOutputs,
                                        digOutputs.TrimEnd(','), aOutputs.TrimEnd(','));

            // Sends sUsingRestValue to this sampler class. Per the message table, this makes later
            // sSetOutput calls define the channel rest state and work while sampling, which
            // DigitalOutPut_SetBitState and the voltage update rely on.
            MessageDataBlock messageDataBlock = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local
                (
                    MClassId,
                    ActionType.SUsingRestValue,
                    (DataPairs) null);

            DebugAssertError.Assert(messageDataBlock.NoErrors);

            // Only the first digital channel is queried. Its sDescribeBits reply gives the bit
            // count per channel. The pull-up enable message is sent to the CDigitalOutput class
            // only when that count is positive.
            if (_mNumberOfDigChannels > 0)
            {
                var objectInstanceId = GetADigitalOutPutChannelContainer(0).GetObjectForChannel(
                    ObjectClassId.CDigitalOutput, ObjectInstanceId.KNoObject);
                GetADigitalOutPutChannelContainer(0).GetDigitalOutput();

                MessageDataBlock describeBitsReply = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local
                    (
                        objectInstanceId,
                        ActionType.SDescribeBits,
                        (DataPairs) null);

                if (describeBitsReply != null && describeBitsReply.GetDataPairs().GetElementOneInt32() > 0)
                {
                    _mNumberOfDigBitsPerChannel = describeBitsReply.GetDataPairs().GetElementOneInt32();
                    ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.CDigitalOutput,
                                                                 ActionType.SDigitalOutPullupEnable,
                                                                 new DataPairs(0x0f, null, null, null, null, null));
                }
            }
        }

        #endregion

        #region STIM channel stuff

        /// <summary>
        /// Maps the current stimulator mode to a source class and registers that source on analog
        /// container 0. Any mode not listed yields KNoObject, which callers treat as "no source".
        /// </summary>
        private cylaRia.USB.ObjectInstanceId CreateStimulatorObject()
        {
            cylaRia.USB.ObjectInstanceId outputInstance = cylaRia.USB.ObjectInstanceId.KNoObject;
            switch (OutPut_StimularSettings.Helper_Stimulator_StimulatorMode)
            {
                case OutPut_StimularSettings.StimulatorModeE.Pulse:
                    outputInstance = GetAnalogOutPutChannelContainer(0).GetObjectForChannel(cylaRia.USB.ObjectClassId.CPulseSource, cylaRia.USB.ObjectInstanceId.KNoObject);
                    break;
                case OutPut_StimularSettings.StimulatorModeE.Ramp:
                    outputInstance = GetAnalogOutPutChannelContainer(0).GetObjectForChannel(cylaRia.USB.ObjectClassId.CRampSource, cylaRia.USB.ObjectInstanceId.KNoObject);
                    break;
                case OutPut_StimularSettings.StimulatorModeE.Sine:
                    outputInstance = GetAnalogOutPutChannelContainer(0).GetObjectForChannel(cylaRia.USB.ObjectClassId.CSineSource, cylaRia.USB.ObjectInstanceId.KNoObject);
                    break;
                case OutPut_StimularSettings.StimulatorModeE.Triangle:
                    outputInstance = GetAnalogOutPutChannelContainer(0).GetObjectForChannel(cylaRia.USB.ObjectClassId.CTriangSource, cylaRia.USB.ObjectInstanceId.KNoObject);
                    break;
                case OutPut_StimularSettings.StimulatorModeE.Up_Down_PulseRamp:
                    outputInstance = GetAnalogOutPutChannelContainer(0).GetObjectForChannel(cylaRia.USB.ObjectClassId.CPulseRampSource, cylaRia.USB.ObjectInstanceId.KNoObject);
                    break;
                default:
                    outputInstance = cylaRia.USB.ObjectInstanceId.KNoObject;
                    break;
            }
            return outputInstance;
        }

        #endregion

        /// <summary>
        /// Configures the marker object on analog container 0 from the sense setting. A negative
        /// sense value returns before any message is sent. A positive value n refers to input
        /// client channel n - 1 of the SamplerIn object, which is looked up through the engine.
        /// </summary>
        public void SetUpMarkerChannel()
        {
            cylaRia.USB.ObjectInstanceId channelInstanceId =
                GetAnalogOutPutChannelContainer(0).GetObjectForChannel(ObjectClassId.CMarker,
                ObjectInstanceId.KNoObject);

            var Marker = GetAnalogOutPutChannelContainer(0).GetMarker().SenderMessage;
            // The sense parameter is converted to int and then narrowed to short.
            short SenseThisChannel = (short)(int)StimularSettings.GetParameters(
                    QSStimulatorKey.QSStimulator_Sense,
                    false);

            if (SenseThisChannel < 0)
            {
                return;
            }

            // Deal with the sensing an other dac  / Why the 1 here i am not sure, for some reason it needs to be the object at index 1. something wrongs is does not sense on the last channel.

            if (SenseThisChannel > 0)
            {
                var sampleIn = ECorderEngineServices.EngineFactory().LookUpObject(
                    cylaRia.USB.ObjectClassId.CInSampler) as SamplerIn;

                if (sampleIn != null)
                {
                    CDiffAmp cDiff = sampleIn.GetAnalogChannelObject(new HardwareClientChannelIndex(SenseThisChannel - 1));
                   var sen = cDiff.RemoteObjectId();
                }
            }

            // Because negative sense values have already returned, the factor reaching
            // sSenseChannel here is 1.
            short Sense2OutPutfactor = -1;
            if (SenseThisChannel >= 0) Sense2OutPutfactor = 1;

            //client do it for us, just the once at down, after that we wont as it will change the channel rest value.
            MessageDataBlock mdb = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local
                                                 (
                                                       channelInstanceId,
                                                       ActionType.SSenseChannel,
                                                       new DataPairs(Sense2OutPutfactor, null, null, null, null, null)
                                                 );

            short markerSize = 0; // NORMAL == 0x00, External  == 0x40, Pre == 0x80,ADCSynchronous == 0xC0
            if (SenseThisChannel > 0)
            {
                // The marker type flag goes in the high byte: 0x40 << 8 = 0x4000 (16384) when
                // sensing an input channel, and 0 otherwise.
                markerSize = ((short)(0x40)) << 8;
            }

            //client do it for us, just the once at down, after that we wont as it will change the channel rest value.
            if (mdb.NoErrors)
            {
                mdb = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local
                   (
                         channelInstanceId,
                         ActionType.SSetMarkSize,
                         new DataPairs(markerSize, null, null, null, null, null)
                   );
            }


            // This value is sent as the one-shot mark type.
            short MarkType = 0; // 0 == RisingEdge
            //client do it for us, just the once at down, after that we wont as it will change the channel rest value.
            if (mdb.NoErrors)
            {
                mdb = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local
                   (
                         channelInstanceId,
                         ActionType.SSetOneShotMark,
                         new DataPairs(MarkType, null, null, null, null, null)
                   );
            }

            DebugAssertError.Assert(mdb.NoErrors);
        }

        /// <summary>
        /// Returns the settings object fetched in the constructor, not a copy, so changes made
        /// through it are seen by every method here.
        /// </summary>
        public OutPut_StimularSettings Analog_StimulatorSettings()
        {
            return StimularSettings;
        }

        /// <summary>
        /// Re-registers the source for the current mode, then re-prepares the DAC channel and the
        /// source with the current output rate and gain, and finally redoes the marker set-up.
        /// Nothing happens when container 0 has no StimulatorSource for that id.
        /// </summary>
        public void Analog_Update_StimulatorSettings(StimulatorFlagsE flag)
        {
            var objectId = CreateStimulatorObject();
            var Gain = GetAnalogOutPutChannelContainer(0).AnalogChannel().OutPutGain;

            StimulatorSource pulse = GetAnalogOutPutChannelContainer(0).GetStimulatorSource(objectId);

            if (pulse != null)
            {
                GetAnalogOutPutChannelContainer(0).AnalogChannel().PrepareToSample();
                pulse.PrepareToSample(StimularSettings, (int)OutPutRate.SamplesPerSecond, Gain);
                SetUpMarkerChannel();
            }
        }


        /// <summary>
        /// Real-time updates change only the output level. Passing true stops the gain from being
        /// sent to the DAC object.
        /// </summary>
        public void Analog_Stimulator_Update_RealTime()
        {
            Analog_OutPut_Update_VoltageAndGain(true);
        }

        public bool Analog_OutPut_Update_VoltageAndGain()
        {
            return Analog_OutPut_Update_VoltageAndGain(false);
        }

        /// <summary>
        /// Re-prepares the DAC channel that carries the stimulator output, taken from the
        /// KStimOutput1 slot.
        /// </summary>
        public void UpdateFrontEnd()
        {
            var LineOut =  OutPut_StimularSettings.StimOutputChannel.KStimOutput1;
            GetAnalogOutPutChannelContainer((int)LineOut).AnalogChannel().PrepareToSample();
        }

        /// <summary>
        /// Returns false, without creating anything, when the stimulator's container slot has not
        /// been created yet. When ServiceId is KNoObject, it only stores the gain on the channel
        /// and returns true with no messages sent.
        /// </summary>
        public bool Analog_OutPut_Update_VoltageAndGain(bool realTime)
        {
            var LineOut =  OutPut_StimularSettings.StimOutputChannel.KStimOutput1;

            GainValue gainValue = StimularSettings.GetStimulatorGainValue();

            // The requested amplitude is scaled by the stimulator's gain value.
            float mV = (float)(StimularSettings.GetParameters(
                                                        QSStimulatorKey.QSStimulator_VoltageAmpliture,
                                                        false)
                .GetFloat32() * gainValue.GainDoubleValue());

            if ((int)LineOut < MaxAnalogOutputchannels && _mChannelAnalogServices[(int)LineOut] != null)
            {
                GetAnalogOutPutChannelContainer((int)LineOut).AnalogChannel().OutPutGain = gainValue;
                if (ServiceId != ObjectInstanceId.KNoObject)
                {
                    // The level sent to the hardware is mV * K1VoltTo16Bit divided by the gain's
                    // double value.
                    int outP = (int)((mV * K1VoltTo16Bit) / (double)gainValue);

                    HardwareServerChannelIndex[] ct = new HardwareServerChannelIndex[1];
                    // Why do we add one?  because we always count from 0 but we must talk directly to hardware which count from 1.
                    ct[0] = new HardwareServerChannelIndex(((int)LineOut + 1));

                    var dacOutPutService = GetAnalogOutPutChannelContainer((int)LineOut).GetObjectForChannel(ObjectClassId.CStdOutput, 
                        ObjectInstanceId.KNoObject);

                    // The gain is pushed to the CStdOutput object as a micro-gain value, but only
                    // outside real-time mode. In real time only an event is logged, and the output
                    // level below is still sent.
                    if (dacOutPutService != ObjectInstanceId.KNoObject && !realTime)
                    {
                        ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                            dacOutPutService,
                            ActionType.SSetOutGain,
                            new DataPairs(
                                gainValue.MicroGainValue(),
                                null, null, null, null, null));
                    }


                    if (dacOutPutService != ObjectInstanceId.KNoObject && realTime)
                    {
                        DebugAssertError.LogEvent(EventE.RunTime, "We can not change the range if we are real time");
                    }                        
                    
                    // Sets the output level through sSetOutput on this sampler, for the one-entry
                    // channel list built above.
                    ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                        ServiceId,
                        ActionType.SSetOutput,
                        new DataPairs(outP, ct, null, null, null, null));
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns a fresh list copied from the DAC's available gains. Returns null when analog
        /// slot 0 does not exist (with an assert) or when it has no analog channel.
        /// </summary>
        public List<GainValue> Analog_OutPut_Gains()
        {
            if (_mChannelAnalogServices[0] == null)
            {
                DebugAssertError.Assert0();
                return null;
            }

            CStdOutput output = _mChannelAnalogServices[0].AnalogChannel();

            if (output == null)
            {
                return null;
            }

            List<GainValue> agains = new List<GainValue>();
            foreach (GainValue gain in output.AvailableGains())
            {
                agains.Add(gain);
            }

            return agains;
        }

        /// <summary>
        /// At start-up this pushes the stored voltage and gain. It does nothing and returns false
        /// if the stimulator's container has not yet been created.
        /// </summary>
        public override void ChannelIntizationAtStartUp()
        {
            Analog_OutPut_Update_VoltageAndGain();
        }

        #region OutPutInterfaceI Members

        /// <summary>
        /// User-sourced output uses a speed of 10, and every other source type uses 16.
        /// SamplesPerSecond is derived from this value inside ECorderSpeed.
        /// </summary>
        public ECorderSpeed OutPutRate
        {
            get
            {
                if (OutPut_StimularSettings.Helper_Stimulator_StimulatorSourceType == StimulatorSourceType.UserSourced)
                {
                    return new ECorderSpeed( 10 ); //10us
                }
                return new ECorderSpeed(16); //16us
            }
        }

        /// <summary>
        /// Estimates how many samples a finite stimulus train spans at samplingRate. Continuous
        /// mode and a stim count below 1 both return 0.
        /// </summary>
        public int NumberOfSamples2Output(int samplingRate, int totalNumberOfSamples)
        {
            var mode = OutPut_StimularSettings.Helper_Stimulator_StimulatorMode;
            var output = (OutPutMode)Analog_StimulatorSettings().GetParameters(QSStimulatorKey.QSStimulator_OutPut_Mode, false).GetENUM();
            if (output == OutPutMode.Mode_Continuous)
            {
                DebugLogging.DebugWriteLine(EventE.HardWareNotification, IssueLevelE.Information, "Stimulator Continuous output");
                return 0;
            }

            int stims = (int)Analog_StimulatorSettings().GetParameters(QSStimulatorKey.QSStimulator_Number_Stims,false);

            if (stims < 1)
            {
                return 0;
            }

            float freq        = (float)Analog_StimulatorSettings().GetParameters(QSStimulatorKey.QSStimulator_Frequency, false);
            float timeBetween = (float)Analog_StimulatorSettings().GetParameters(QSStimulatorKey.QSStimulator_Time_Stims, false);

            // Worked example: samplingRate 1000 and frequency 10 give betweenRedord = 100. With a
            // 50 ms time between stims and 3 stims, a non-ramp mode gives 50*0.001*1000*1 + 100*3
            // = 350. Ramp mode multiplies the first term by the stim count, giving 150 + 300 =
            // 450.
            int   betweenRedord  = (int)(1f / freq * samplingRate);
            int   waveFormRecord = (int)(timeBetween * 0.001 * samplingRate * ((mode==OutPut_StimularSettings.StimulatorModeE.Ramp)?stims:1) + 
                (betweenRedord * stims));

            DebugLogging.DebugWriteLine(EventE.HardWareNotification, IssueLevelE.Information,
                String.Format("Stimulator output speed [0], samples [1] ", 
                    waveFormRecord.ToString(),waveFormRecord.ToString()));

            return waveFormRecord;
        }


        /// <summary>
        /// Runs in this order: update voltage and gain, check that a CStdOutput exists, set the
        /// rate, then install samples. A missing CStdOutput returns a failed block with an error
        /// string. A failing sSetRate reply is returned as is.
        /// </summary>
        public MessageDataBlock SetUpAnalogOutput(IRecordingSettings recordingSettings)
        {
            MessageDataBlock reply = null;

            Analog_OutPut_Update_VoltageAndGain();

            var channelGain = GetAnalogOutPutChannelContainer(0).AnalogChannel().OutPutGain;
            var channelInstanceId = GetAnalogOutPutChannelContainer(0).GetObjectForChannel(
                ObjectClassId.CStdOutput, ObjectInstanceId.KNoObject);

            if (channelInstanceId == ObjectInstanceId.KNoObject)
            {
                reply = new MessageDataBlock(null, null, false)
                    {
                        ErrorString = "No Instance cStdOutput"
                    };
                return reply;
            }

            // Server channel index 1 is the first hardware channel, since hardware counts from 1.
            HardwareServerChannelIndex[] ct = new HardwareServerChannelIndex[1];
            ct[0] = new HardwareServerChannelIndex(1);

            reply = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local
                    (
                        ClassId,
                        ActionType.SSetRate,
                        new DataPairs((int)(SampleDev / OutPutRate.SamplesPerSecond), ct, null, null, null, null)
                    );

            if (reply == null || reply.Errors())
            {
                DebugAssertError.Assert0();
                return reply;
            }


            // Setup the stims, what ever they are stim, ramp, Pulse etc...
            if (OutPut_StimularSettings.Helper_Stimulator_StimulatorSourceType == StimulatorSourceType.Internal)
            {
                var OutputInstance = CreateStimulatorObject();
                var sampleStream = new SampleStream(StimulatorSourceType.Internal, OutputInstance, new HardwareClientChannelIndex(1), null);
                reply = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local
                    (
                        ClassId,
                        ActionType.SInstallSamples,
                        new DataPairs(sampleStream.GetDataBlock(), null, null, null, null, null)
                    );

                if (reply == null || reply.Errors())
                {
                    return reply;
                }

                if (OutputInstance != ObjectInstanceId.KNoObject)
                {       
                    StimulatorSource pulse = GetAnalogOutPutChannelContainer(0).GetStimulatorSource(OutputInstance);

                    if (pulse != null)
                    {
                        pulse.PrepareToSample(StimularSettings, (int)OutPutRate.SamplesPerSecond, channelGain);
                    }
                }
            }
            else if (OutPut_StimularSettings.Helper_Stimulator_StimulatorSourceType == StimulatorSourceType.UserSourced)
            {
                // For user-sourced output, samples are generated from the settings at OutPutRate.
                // The count stored in recordingSettings ends up as the generated block's
                // TotalSamples, which replaces the value CreateFromSettings returned.
                var swSource = new SampleSource();
                recordingSettings.Stimulator_Recording4HowManySamples = swSource.CreateFromSettings(OutPutRate);
                var sw = swSource.CreatePowerLab();
                recordingSettings.Stimulator_Recording4HowManySamples = sw.TotalSamples;
                var sampleStream = new SampleStream(StimulatorSourceType.UserSourced, ObjectInstanceId.KNoObject, new HardwareClientChannelIndex(1), sw);
                reply = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local
                (
                    ClassId,
                    ActionType.SInstallSamples,
                    new DataPairs(sampleStream.GetDataBlock(), null, null, null, null, null)
                );

               
            }
            else
            {
                // Any other source type asserts, and the sSetRate reply is returned.
                DebugAssertError.Assert0("Unsupported mode");
            }
            return reply;
        }

        #endregion
        #region Digital Akways On Port

        /// <summary>
        /// ActiveBits is refreshed from the per-channel bit count on every call. It reads 0 until
        /// sDescribeBits has reported a positive count.
        /// </summary>
        public BitsClass DigitalOutPut_CurrentState()
        {
            _mDigitalOutPutState.ActiveBits = _mNumberOfDigBitsPerChannel;

            return _mDigitalOutPutState;
        }

        /// <summary>
        /// Stores the given bits as the current state and writes their Value to the hardware
        /// through sSetOutput on this sampler. The channel list holds a single index of -1.
        /// </summary>
        public void DigitalOutPut_SetBitState(BitsClass bits)
        {
            _mDigitalOutPutState = bits;

            HardwareServerChannelIndex[] idx = new HardwareServerChannelIndex[1];
            idx[0] = new HardwareServerChannelIndex(-1);

            int value = _mDigitalOutPutState.Value;

            ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                                                          ServiceId,
                                                          ActionType.SSetOutput,
                                                          new DataPairs(value, idx, null, null, null, null));
        }

        #endregion
    }
}
