/*
 * Runs the input side of a sampling device as a message service. It registers the input sampler's
 * request and reply messages, builds outgoing requests, and turns incoming replies into data
 * blocks or stored state. A sampler-info reply sets the channel counts, bit depth and minimum
 * sample time, and binds each hardware channel slot to its remote amplifier or digital-input
 * object. Most later queries and setup calls loop over those counts, so that reply has to be
 * processed before they do useful work. Sampling setup then chooses a speed for each channel,
 * pushes gain, coupling, anti-aliasing and an optional averager, and links the remote processing
 * objects into a chain ending at the channel object. Data-stream replies are scaled by the channel
 * gain, or kept as raw digital words, and handed to the engine factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolmeZa;
using cylaRia.Factory;
using cylaRia.USB;
using InterfaceFactoryNS.CommonTypes;
using System.Diagnostics;
using cylaRia.Managers;
using InterfaceFactoryNS.Settings;
using InterfaceFactoryNS.HardWare;
using cylaRia.Sampling;
using cylaRia.Services.OutPutServices;
using InterfaceFactoryNS;
using System.Threading.Tasks;
using System.Globalization;
using HardWareSettings;
using InterfaceFactoryNS.QuickSetSettings;

namespace cylaRia.Services.InputServices
{
    using DataPairs = USB.DataPairs;
    using USB = cylaRia.USB;
    using MyGuid = InterfaceFactoryNS.QuickSetSettings.GUID_ID.MyGuid;
    using DataReceivedEventArgs = InterfaceFactoryNS.DataReceivedEventArgs;

    /// <summary>
    /// Keeps lazily created service slots for each channel, 16 analog and 1 digital. The info
    /// parser, the setup methods and the data-stream path all share these slots.
    /// </summary>
    public class SamplerIn : ServicesBase
    {
        const int MaxAnalogInputchannels = 16;
        const int MaxDigitalInputchannels = 1;

        /// <summary>
        /// These are byte offsets into the sampler-info payload: a 32-bit minimum sample time at 0,
        /// then 16-bit fields for bit count at 4, digital channel count at 6 and analog channel
        /// count at 8. The object ids for each channel follow.
        /// </summary>
        const int MinimumSampleTimeIndex = 0;
        const int NumberOfBitsIndex = 4;
        const int DigChannelsIndex = 6;
        const int AnaChannelsIndex = 8;
        /// <summary>
        /// Each digital and analog id entry in the info payload is two bytes wide.
        /// </summary>
        const int DigHeaderInfo = 2;
        const int AnaHeaderInfo = 2;
        /// <summary>
        /// These are the byte sizes of one sample in data-stream replies: four for fixed-point
        /// samples and two for 16-bit words. HeaderSize is the leading two bytes that come before
        /// the samples.
        /// </summary>
        const int SFixedsSize = 4;
        const int SShortsSize = 2;
        const int HeaderSize = 2;

        /// <summary>
        /// These are the lowest speed indices allowed when the mains filter or a filter frequency
        /// is on; setup raises any smaller index to them.
        /// </summary>
        const int MainsMinSpeedIndex = 15;
        const int FilterMinSpeedIndex = 16;

        /// <summary>
        /// Slots are indexed by hardware channel and stay null until a getter first asks for that
        /// channel.
        /// </summary>
        readonly ChannelInServices[] _mChannelAnalogServices;
        readonly ChannelInServices[] _mChannelDigitalServices;

        /// <summary>
        /// These fields are filled from the sampler-info reply. A value of -1 means that reply has
        /// not arrived yet, so the loops bounded by the analog count run zero times.
        /// </summary>
        short _numberAnalogOfOutputs = -1;
        int _mMaxSysThoughput = -1;
        int _mNumberOfDigitalChans = -1;
        int _mAtoDBits = -1;
        int _mSampTime = -1;

        public SamplerIn()
            : base(ObjectClassId.CInSampler)
        {
            MObjectName = "SamplerIn";
            // The arrays are sized here, but their slots are only filled on demand by the getters
            // below.
            _mChannelAnalogServices = new ChannelInServices[MaxAnalogInputchannels];
            _mChannelDigitalServices = new ChannelInServices[MaxDigitalInputchannels];
        }

        /// <summary>
        /// Releases the remote objects of every analog slot created so far; digital slots are left
        /// untouched.
        /// </summary>
        void FreeObjects()
        {
            foreach (ChannelInServices t in _mChannelAnalogServices)
            {
                t?.FreeAllObjects();
            }
        }

        /// <summary>
        /// Builds the message table for the input sampler class. Each entry pairs a request action
        /// and its parameter signature with the reply action and signature expected back, plus the
        /// supported hardware, a description and the sender id used to route the reply.
        /// </summary>
        public static MessageClassDetails AddSamplerInServices()
        {
            const ObjectClassId objectClass = ObjectClassId.CInSampler;

            MessageClassDetails messageClassDetails = new MessageClassDetails(objectClass, ObjectClassId.CMessageHandler);

            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SGetSamplerInfo, DataSignature.ParamNoParams, ActionType.SSamplerInfo, DataSignature.ParamInSamplerInfo, HardWareSupportE.All, "Returns static information about the sampler: number of bits, how long it takes to sample.", MessageIdentifierType.KGeneralSenderId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SGetOneSample, DataSignature.ParamInt16, ActionType.SOneSample, DataSignature.ParamInt16, HardWareSupportE.All, "Returns a single sample from the channel specified, if it exists.", MessageIdentifierType.KGeneralSenderId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SSetChannelAaFilter, DataSignature.ParamsTwoInt16, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Anti-aliasing filter.", MessageIdentifierType.KGeneralSenderId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SSetChansTarget, DataSignature.ParamsChannelLList, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Set or change the data stream targets for some group of channels.", MessageIdentifierType.KGeneralSenderId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SSetOutput, DataSignature.ParamsLChannelList, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Sets the non-sampling rest state of some channels to the parameter provided with the channel list.", MessageIdentifierType.SSetOutputId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SCanSample, DataSignature.ParamsLChannelList, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Return sNoErrors if it is possible to sample on the specified channels, without actually doing it.", MessageIdentifierType.SCanSampleId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SStartSampling, DataSignature.ParamsLChannelList, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Start sampling from some number of channels, for lParam samples, or forever if lParam = 0.", MessageIdentifierType.SStartSamplingId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SStopSampling, DataSignature.ParamsLChannelList, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "If this works the data stream will halt to the specified channels with an sSamplingStopped message.", MessageIdentifierType.SStopSamplingId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SOffsetZero, DataSignature.ParamLong32, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Sets the zero voltage to a specific value in µV.", MessageIdentifierType.KGeneralSenderId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SSetChansQuanta, DataSignature.ParamsChannelLList, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Set or change the quantum sizes for some group of channels. ", MessageIdentifierType.KGeneralSenderId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SSetChansInterval, DataSignature.ParamsChannelLList, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Set or change the sampling interval on some group of channels to the lParam value supplied in the ChannelList parameter.", MessageIdentifierType.KGeneralSenderId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.SSimulStart, DataSignature.Params_2XlChannelList, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Set up sampling for Stimular.", MessageIdentifierType.SSimulStartId));
            messageClassDetails.Add(new MessageDetails(objectClass, ActionType.sTrigSimulStart, DataSignature.Params_2XlChannelList2Short, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All, "Setup trigger with stim and sampling.", MessageIdentifierType.SSimulStartId));
            return messageClassDetails;
        }

        /// <summary>
        /// Wraps an outgoing request in a MessageH for this service. Only the sampler-info request
        /// passes SenderMessage; the other listed actions use the two-argument form. A block
        /// without message details, or an action not listed, yields null.
        /// </summary>
        protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
        {
            MessageH messageH = null;
            switch (messageDataBlock.ActionMessage)
            {
                case ActionType.SGetSamplerInfo:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        Debug.Assert(MClassId == ObjectClassId.CInSampler);
                        messageH = new MessageH(ServiceId, messageDataBlock, SenderMessage);
                    }
                    break;
                case ActionType.SSetOutput:
                case ActionType.SGetOneSample:
                case ActionType.SSetChansTarget:
                case ActionType.SSetChansQuanta:
                case ActionType.SSetChansInterval:
                case ActionType.SCanSample:
                case ActionType.SStartSampling:
                case ActionType.SStopSampling:
                case ActionType.SSetChannelAaFilter:
                case ActionType.SOffsetZero:
                case ActionType.SSimulStart:
                case ActionType.sTrigSimulStart:
                    if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                    {
                        Debug.Assert(MClassId == (messageDataBlock.MessageDetails == null ?
                            ServicesEngine.CurrentMessageDetails.ObjectId : messageDataBlock.MessageDetails.ObjectId));
                        messageH = new MessageH(ServiceId, messageDataBlock);
                    }
                    break;
                default:
                    DebugAssertError.Assert0("Assert0()");
                    break;
            }
            return messageH;
        }

        /// <summary>
        /// Converts a device reply into a data block for the waiting caller. The sampler-info reply
        /// only updates this object's state and returns null. Begin, end and abort replies report
        /// no error and flag whether their payload is empty. Data-stream replies are first
        /// forwarded to the engine as samples.
        /// </summary>
        protected override MessageDataBlock ProcessReply(MessageBuffer message)
        {
            MessageDataBlock messageDataBlock = null;
            switch (message.GetAction())
            {
                case ActionType.SOneSample:
                    {
                        // A single-sample reply is scaled with the settings of analog channel 0,
                        // whichever channel the request named.
                        const int sampleNum = 0;
                        HardwareClientChannelIndex index = new HardwareClientChannelIndex(sampleNum);
                        ChannelInServices chanInfo = GetAnalogChannelInServices(index);
                        double voltage = ProcessOneSample(message, chanInfo);
                        messageDataBlock = new MessageDataBlock(message, voltage, true);
                        break;
                    }
                case ActionType.SSamplingBegan:
                    // The third argument is true only when the reply carries no payload bytes.
                    messageDataBlock = new MessageDataBlock(message, PowerLabErrorCode.ENoErr, message.DataLength() == 0);
                    break;
                case ActionType.SSamplingEnded:
                case ActionType.SSamplingAborted:
                    messageDataBlock = new MessageDataBlock(message, PowerLabErrorCode.ENoErr, message.DataLength() == 0);
                    break;
                case ActionType.SSamplerInfo:
                    ProcessSamplerInfo(message);
                    break;
                case ActionType.SSWords:
                case ActionType.SSwPairs:
                case ActionType.SSFixeds:
                    {
                        // The sender id minus 10 gives the hardware channel, so sender 13 maps to
                        // channel 3. ProcessDataStream derives the same index again on its own.
                        int chanRaw = (int)message.GetSender() - 10;
                        HardwareClientChannelIndex index = new HardwareClientChannelIndex(chanRaw);
                        ChannelInServices chanInfo = GetAnalogChannelInServices(index);
                        ProcessDataStream(message, chanInfo);
                        messageDataBlock = new MessageDataBlock(message, PowerLabErrorCode.ENoErr, true);
                        break;
                    }
                default:
                    DebugAssertError.Assert0("Assert0()");
                    break;
            }
            return messageDataBlock;
        }

        /// <summary>
        /// Returns the service slot for an analog channel and creates it on first use; digital
        /// indices are handed to GetDigitalChannelInServices. An index that fails the range check
        /// against 16 asserts and returns null, which callers such as GetAnalogChannelObject pass
        /// on as a missing channel.
        /// </summary>
        public ChannelInServices GetAnalogChannelInServices(HardwareClientChannelIndex index)
        {
            if(index.IsDigital)
            {
                return GetDigitalChannelInServices(index);
            }
            if(!index.ValidRange(MaxAnalogInputchannels))
            {
                DebugAssertError.Assert0("Assert0()");
                return null;
            }
            // The null-coalescing assignment creates the slot once and returns the same instance
            // on every later call.
            return _mChannelAnalogServices[index.Value] ?? (_mChannelAnalogServices[index.Value] = new ChannelInServices(index.Value));
        }

        /// <summary>
        /// Accepts only index values -1 and 0; any other value asserts and returns null. For a
        /// digital index the value is mapped to |value + 1|, so -1 lands in slot 0, the only
        /// digital slot.
        /// </summary>
        public ChannelInServices GetDigitalChannelInServices(HardwareClientChannelIndex index)
        {
            if (index.Value != -1 && index.Value != 0)
            {
                DebugAssertError.Assert0("Assert0()");
                return null;
            }
            int indexValue = index.Value;
            if(index.IsDigital)
            {
                indexValue = Math.Abs(index.Value + 1);
            }
            return _mChannelDigitalServices[indexValue] ?? (_mChannelDigitalServices[indexValue] = new ChannelInServices(indexValue));
        }

        /// <summary>
        /// Gives the maximum samples per second derived from the sampler-info reply, or -1 until
        /// that reply is processed.
        /// </summary>
        public int MaxSamplePerSeconds()
        {
            return _mMaxSysThoughput;
        }

        /// <summary>
        /// Looks up a digital slot by plain array position rather than by hardware index. Because
        /// there is one digital slot, only position 0 passes.
        /// </summary>
        ChannelInServices GetADigitalChannelInServices(int index)
        {
            if (index < 0 || index >= MaxDigitalInputchannels)
            {
                DebugAssertError.Assert0("Assert0()");
                return null;
            }
            return _mChannelDigitalServices[index] ?? (_mChannelDigitalServices[index] = new ChannelInServices(index));
        }

        /// <summary>
        /// Finds the remote object of a given class that is attached to a channel. If the channel
        /// has no slot or no such object, it falls back to the output sampler's target for that
        /// class. KNoObject comes back only when both lookups fail.
        /// </summary>
        public ObjectInstanceId GetAnalogObjectId(ObjectClassId oId, HardwareClientChannelIndex hwChan)
        {
            ChannelInServices chan = GetAnalogChannelInServices(hwChan);
            if (chan != null)
            {
                var obj = chan.GetObjectForChannel(oId);
                if(obj != ObjectInstanceId.KNoObject)
                {
                    return obj;
                }
            }
            return GetAnalogOutPutObjectId(oId);
        }

        public ObjectInstanceId GetAnalogOutPutObjectId(ObjectClassId oId)
        {
            // Without an output sampler there is nothing to look up, so KNoObject is returned.
            SamplerOut outPutObject = ECorderEngineServices.EngineFactory().GetOutPutHardWareChannelStateBase();
            if (outPutObject == null)
            {
                return ObjectInstanceId.KNoObject;
            }

            return outPutObject.GetAnalogTarget(oId);
        }

        /// <summary>
        /// The amplifier's remote id is used as the last object of a channel's processing chain in
        /// SetUpForSampling. A missing slot or amplifier yields KNoObject.
        /// </summary>
        public ObjectInstanceId GetAnalogRemoteChannelId(HardwareClientChannelIndex index)
        {
            CDiffAmp channelObject = GetAnalogChannelObject(index);
            if (channelObject == null)
            {
                return ObjectInstanceId.KNoObject;
            }
            return channelObject.RemoteObjectId();
        }

        public CDiffAmp GetAnalogChannelObject(HardwareClientChannelIndex index)
        {
            ChannelInServices chanInfo = GetAnalogChannelInServices(index);
            if (chanInfo == null)
            {
                return null;
            }
            return chanInfo.AnalogChannel();
        }

        /// <summary>
        /// This is the digital counterpart of GetAnalogRemoteChannelId. It is used as the end of
        /// the digital chain and yields KNoObject when there is no digital input object.
        /// </summary>
        public ObjectInstanceId GetDigtialRemoteChannelId(HardwareClientChannelIndex index)
        {
            DigitalInput channelObject = GetDigitalChannelObject(index);
            if (channelObject == null)
            {
                return ObjectInstanceId.KNoObject;
            }
            return channelObject.RemoteObjectId();
        }

        public DigitalInput GetDigitalChannelObject(HardwareClientChannelIndex index)
        {
            ChannelInServices chanInfo = GetDigitalChannelInServices(index);
            if (chanInfo == null)
            {
                return null;
            }
            return chanInfo.GetDigitalInputChannel();
        }

        /// <summary>
        /// Parses the sampler-info reply, derives the throughput and binds each reported channel
        /// slot to its remote object id. An analog count above 16 asserts and is clamped to 16. A
        /// count below 1 is only logged, and the analog loop then does nothing.
        /// </summary>
        void ProcessSamplerInfo(MessageBuffer message)
        {
            // The first value is the minimum possible sample time.
            _mSampTime = message.GetInt32(MinimumSampleTimeIndex);
            // The number of bits in the A to D conversion
            _mAtoDBits = message.GetInt16(NumberOfBitsIndex);
            // The number of channels.
            _mNumberOfDigitalChans = message.GetInt16(DigChannelsIndex);
            _numberAnalogOfOutputs = message.GetInt16(AnaChannelsIndex);

            // The sample time is in nanoseconds. For example, 10,000 ns gives 1 / (10,000 × 1e-9)
            // = 100,000 samples per second after rounding.
            _mMaxSysThoughput = (int)Math.Round(1.0 / (this._mSampTime * 1e-9));
            DebugLogging.DebugWriteLine(IssueLevelE.Log, "sSamplerInfo: MaxSysThoughput = {0}", _mMaxSysThoughput);

            if (_numberAnalogOfOutputs < 1)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.Log, "sSamplerInfo: NumberOfChannels({0}) <= 0", _numberAnalogOfOutputs);
            }
            if (_numberAnalogOfOutputs > MaxAnalogInputchannels)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.Log, "sSamplerInfo: NumberOfChannels > MLMaxChannel");
                DebugAssertError.Assert0("Assert0()");
                _numberAnalogOfOutputs = MaxAnalogInputchannels;
            }

            string analogChannelIndex = string.Empty;
            for (int i = 0; i < _numberAnalogOfOutputs; ++i)
            {
                // Analog ids come after the analog count field and all the digital ids: offset = 8
                // + 2 + 2 × digitalCount + 2 × i. With one digital channel, analog channel 0 is
                // read at offset 12 and channel 3 at 18.
                int index = AnaChannelsIndex + AnaHeaderInfo + _mNumberOfDigitalChans * DigHeaderInfo + i * AnaHeaderInfo;
                var idValue = (ObjectInstanceId)message.GetInt16(index);
                // Binds the reported id to the slot as its amplifier-class object. The slot is
                // indexed directly on the next line, so this call must create it.
                var chanInfo = GetAnalogChannelInServices(new HardwareClientChannelIndex(i));
                var objectInstanceId = chanInfo.GetObjectForChannel(ObjectClassId.CDiffAmp, idValue);
                // The amplifier is set up for input only if the slot exposes one after the
                // binding.
                var item = _mChannelAnalogServices[i].AnalogChannel();
                if (item != null)
                    item.SetUpInput();

                // for debug conveniences, makes a string of all non-null' remote object indexes
                analogChannelIndex = $"{analogChannelIndex}{(int)objectInstanceId},";
            }

            // A negative digital count is only logged; the loop below then runs zero times.
            if (_mNumberOfDigitalChans < 0)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.Log, "sSamplerInfo: NumberOfDigitalChans({0}) < 0", _mNumberOfDigitalChans);
            }

            string digitalchanIndex = string.Empty;
            for(int i = 0; i < _mNumberOfDigitalChans; ++i)
            {
                // Digital ids start right after the analog count field at offset 8 + 2 + 2 × i, so
                // digital channel 0 is read at offset 10.
                int index = AnaChannelsIndex + DigHeaderInfo + i * DigHeaderInfo;
                var idValue = (ObjectInstanceId)message.GetInt16(index);
                var chanInfo = GetADigitalChannelInServices(i);
                chanInfo.GetObjectForChannel(ObjectClassId.CDigitalInput, idValue);
            }

            DebugLogging.DebugWriteLine(IssueLevelE.Log, " {0}: InSamplerInfo = [{1} nsec, {2} bits, {3} digital ({5}), {4} analog ({6})]",
                "SamplerIn", this._mSampTime, this._mAtoDBits, this._mNumberOfDigitalChans, this._numberAnalogOfOutputs, digitalchanIndex.TrimEnd(','), analogChannelIndex.TrimEnd(','));

            // If we have digital inputs record their state so the interface can display properly.
            if (_mNumberOfDigitalChans > 0)
            {
                // Only slot 0 is asked to describe its bits, because the class holds one digital
                // slot.
                ObjectInstanceId digitalInputObjectInstanceId = GetADigitalChannelInServices(0).GetObjectForChannel(ObjectClassId.CDigitalInput);
                ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(digitalInputObjectInstanceId, ActionType.SDescribeBits);
            }
        }

        /// <summary>
        /// Converts the 16-bit reading to volts. A value above SHRT_MAX is folded negative by
        /// subtracting USHRT_MAX + 1, so 65,535 becomes -1. The result is then multiplied by the
        /// 16-bit-to-volt constant and the channel's UI gain. The channel must already have an
        /// amplifier, because its settings are read without a null check.
        /// </summary>
        double ProcessOneSample(MessageBuffer message, ChannelInServices chanInfo)
        {
            int rawValue = message.GetUInt16();
            if (rawValue > Defs.SHRT_MAX)
            {
                rawValue -= (Defs.USHRT_MAX + 1);
            }
            HardWareChannelBaseSettings settings = chanInfo.AnalogChannel().GetSettings();
            double gain = settings.GetUIGain();

            {
                return ((rawValue) * K16BitTo1Volt) * gain;
            }
        }

        /// <summary>
        /// Turns a data-stream reply into a DataReceivedEventArgs for the engine. The channel comes
        /// from the sender id minus 10. Digital channels yield raw 16-bit words and analog channels
        /// yield gain-scaled values. Both read past the first two payload bytes, and nothing is
        /// sent when the reply holds no samples.
        /// </summary>
        public static void ProcessDataStream(MessageBuffer message, ChannelInServices chanInfo)
        {
            HardwareClientChannelIndex hwChan = new HardwareClientChannelIndex((int)message.GetSender() - 10);


            if (hwChan.IsDigital)
            {


                // For example, a 10-byte payload gives (10 - 2) / 2 = 4 words, read at offsets 2,
                // 4, 6 and 8.
                int numValues = (((message.DataLength() - HeaderSize) / SShortsSize));
                DataReceivedEventArgs dataReceivedEventArgs = new DataReceivedEventArgs
                {
                    Time = TimeSpan.MinValue,
                    Chan = hwChan.Value
                };
                dataReceivedEventArgs.DigatalValues = new UInt16[numValues];
                for (int dataIndex = 0; dataIndex < numValues; ++dataIndex)
                {
                    // Words are copied only for SSWords replies. For the other stream actions the
                    // array stays zero-filled but is still sent.
                    if (message.GetAction() == ActionType.SSWords)
                    {
                        dataReceivedEventArgs.DigatalValues[dataIndex] = message.GetUInt16(2 + dataIndex * 2);
                    }
                }
                if (numValues > 0)
                {
                    ECorderEngineServices.EngineFactory().AddData(dataReceivedEventArgs);
                }

                return;
            }

            // The leading field minus one appears only in the warning below.
            int input = message.GetInt16() - 1;

            int numberOfSummedBytes = 0;

            // Fixed-point samples take four bytes and word samples two. An 18-byte payload
            // therefore holds (18 - 2) / 4 = 4 fixed samples or (18 - 2) / 2 = 8 word samples.
            if (message.GetAction() == ActionType.SSFixeds)
                numberOfSummedBytes = (((message.DataLength() - HeaderSize) / SFixedsSize));
            else
                numberOfSummedBytes = (((message.DataLength() - HeaderSize) / SShortsSize));

            // A null slot, as returned for an out-of-range index, drops the samples with a warning
            // instead of dereferencing it.
            if (chanInfo == null)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.Warning, " ProcessDataStream({0}): input={1}, {2} samples ignored", hwChan, input, numberOfSummedBytes);
                return;
            }

            {
                // The gain is read once and applied to every sample in this reply.
                HardWareChannelBaseSettings settings = chanInfo.AnalogChannel().GetSettings();
                double gain = settings.GetUIGain();
                DataReceivedEventArgs dataReceivedEventArgs = new DataReceivedEventArgs
                {
                    Time = TimeSpan.MinValue,
                    Chan = hwChan.Value
                };
                if (numberOfSummedBytes > 0)
                {
                    dataReceivedEventArgs.Values = new double[numberOfSummedBytes];
                    // Each iteration writes only its own element of Values and only reads the
                    // message, so the samples are decoded in parallel without locking.
                    Parallel.For(0, numberOfSummedBytes, (i) =>
                    {
                        if (message.GetAction() == ActionType.SSFixeds)
                        {
                            // A fixed-point sample is divided by both the volt constant and One
                            // before the gain is applied.
                            dataReceivedEventArgs.Values[i] = message.GetInt32(2 + i * 4) / K1VoltTo16Bit / One * gain;
                        }
                        else
                        {
                            Int16 rawValue = message.GetInt16(2 + i * 2);
                            int testValue = rawValue;
                            if (testValue > Defs.SHRT_MAX)
                            {
                                testValue -= (Defs.USHRT_MAX + 1);
                            }

                            // Word samples are divided by the volt constant and then scaled by the
                            // gain, like the single-sample path.
                            dataReceivedEventArgs.Values[i] = (((testValue) / K1VoltTo16Bit) * gain);
                        }
                    });
                }

                // a bit skanky but it is hard to tell at this low level which way the data is coming from
                if (numberOfSummedBytes > 0)
                {
                    // Time is left at TimeSpan.MinValue; the engine receives only the channel and
                    // the values.
                    ECorderEngineServices.EngineFactory().AddData(dataReceivedEventArgs);
                }
            }
        }

        /// <summary>
        /// Prepares every analog amplifier counted by the sampler-info reply. Before that reply the
        /// count is -1 and nothing runs.
        /// </summary>
        public void PrepareToSample()
        {
            for (int x = 0; x < this._numberAnalogOfOutputs; ++x)
            {
                CDiffAmp channelObject = this.GetAnalogChannelObject(new HardwareClientChannelIndex(x));
                if (channelObject != null)
                {
                    channelObject.PrepareToSample();
                }
            }
        }

        public short InputAnalogCount()
        {
            return this._numberAnalogOfOutputs;
        }

        /// <summary>
        /// Collects each counted analog channel that has an amplifier and is enabled in the
        /// front-end settings, together with the amplifier's remote id and speed. An empty array
        /// comes back when no analog channels are known.
        /// </summary>
        public cylaRia.Sampling.HardwareChannelArray GetHarwareChannelArray(RALVIVODevice ralviVoDevice)
        {
            cylaRia.Sampling.HardwareChannelArray retVal = new Sampling.HardwareChannelArray();
            if (_numberAnalogOfOutputs < 1)
            {
                return retVal;
            }
            for (int x = 0; x < _numberAnalogOfOutputs; x++)
            {
                HardwareClientChannelIndex hwChan = new HardwareClientChannelIndex(x);

                CDiffAmp sourceAmplifier = GetAnalogChannelObject(hwChan);
                var item = ChannelSettings.Settings(ralviVoDevice.GetFrontEndType(hwChan));

                // Channels without an amplifier, or disabled for their front-end type, are skipped
                // silently.
                if (sourceAmplifier != null && item.GetChannelEnabled(hwChan))
                {

                    HardWareChannelBaseSettings settings = sourceAmplifier.GetSettings();

                    retVal.AddChannel(new HardwareClientChannelIndex(x), sourceAmplifier.RemoteObjectId(), new ECorderSpeed(settings.Speed), true);

                }
            }

            return retVal;
        }

        /// <summary>
        /// Uses the same filter as GetHarwareChannelArray but also requires the index to equal
        /// chan. Since each x is visited once, the result holds at most one channel.
        /// </summary>
        public cylaRia.Sampling.HardwareChannelArray GetSingleChannelArray(RALVIVODevice ralviVoDevice, HardwareClientChannelIndex chan)
        {
            cylaRia.Sampling.HardwareChannelArray retVal = new Sampling.HardwareChannelArray();
            if (_numberAnalogOfOutputs < 1)
            {
                return retVal;
            }
            for (int x = 0; x < _numberAnalogOfOutputs; x++)
            {
                HardwareClientChannelIndex hwChan = new HardwareClientChannelIndex(x);

                CDiffAmp sourceAmplifier = GetAnalogChannelObject(hwChan);
                var item = ChannelSettings.Settings(ralviVoDevice.GetFrontEndType(hwChan));
                if (sourceAmplifier != null && item.GetChannelEnabled(hwChan) &&
                    chan.Value == x)
                {

                    HardWareChannelBaseSettings settings = sourceAmplifier.GetSettings();

                    retVal.AddChannel(hwChan, sourceAmplifier.RemoteObjectId(), new ECorderSpeed(settings.Speed), true);

                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns null when the channel has no amplifier.
        /// </summary>
        public HardWareSettings.HardWareChannelBase GetHarwareChannel(HardwareClientChannelIndex index)
        {
            CDiffAmp sourceAmplifier = this.GetAnalogChannelObject(index);
            if (sourceAmplifier == null)
            {
                return null;
            }
            return sourceAmplifier.HardWareChannel;

        }

        /// <summary>
        /// Returns null when the channel has no amplifier.
        /// </summary>
        public HardWareSettings.DriverCapabilities GetDriverCapabilities(HardwareClientChannelIndex index)
        {
            CDiffAmp sourceAmplifier = this.GetAnalogChannelObject(index);
            if (sourceAmplifier == null)
            {
                return null;
            }
            return sourceAmplifier.GetDriverCapabilities();
        }

        /// <summary>
        /// Pairs each counted analog channel that has an amplifier with the GUID of its settings
        /// class. The settings must derive from FileManagementBase, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public List<KeyValuePair<HardwareClientChannelIndex, MyGuid>> GetHardWareInfo()
        {
            List<KeyValuePair<HardwareClientChannelIndex, MyGuid>> retVal = new List<KeyValuePair<HardwareClientChannelIndex, MyGuid>>();
            for (int x = 0; x < this._numberAnalogOfOutputs; ++x)
            {
                CDiffAmp sourceAmplifier = this.GetAnalogChannelObject(new HardwareClientChannelIndex(x));

                if (sourceAmplifier != null)
                {
                    retVal.Add(new KeyValuePair<HardwareClientChannelIndex, MyGuid>
                        (new HardwareClientChannelIndex(x), ((FileManagementBase)sourceAmplifier.GetSettings()).GUIDForClass()));
                }

            }

            return retVal;
        }

        // 20170226: If you make an amplifier change, adjust it her.
        bool AddService(ObjectClassId objectClass, bool enable, HardwareClientChannelIndex hwChan, ref ObjectInstanceId target,
            ref Status allOk, SamplingSetupLogger logger)
        {
            // Puts one processing object in front of the chain built so far. When the step is
            // enabled and every earlier step succeeded, that object is told to send its output to
            // target, and target then becomes that object so the next call links in front of it.
            // Returns whether a link was attempted.
            if (enable && allOk.Ok)
            {
                var analogObjectId = GetAnalogObjectId(objectClass, hwChan);

                // A missing object skips the send and leaves the status null. The log line below
                // is still written.
                var statusMessage = analogObjectId == ObjectInstanceId.KNoObject ? null : ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(analogObjectId, ActionType.SSetTarget, new DataPairs(target));
                logger(objectClass + ":sSetTarget -> " + target);

                // Target is replaced even when the object is missing; allOk then turns false,
                // which blocks every later AddService call.
                target = analogObjectId;
                allOk.Ok = statusMessage != null && statusMessage.NoErrors && analogObjectId != ObjectInstanceId.KNoObject;
                return true;
            }
            return false;
        }

        HardWareSettings.ChannelSettings Setting(HardwareClientChannelIndex hChan, RALVIVODevice ralviVoDevice)
        {
            return ChannelSettings.Settings(ralviVoDevice.GetFrontEndType(hChan));
        }

        /// <summary>
        /// Raises systemSpeed to cover this channel. It first takes the amplifier's speed if that
        /// is faster, then raises the speed to at least index 15 when the mains filter is on and 16
        /// when a filter frequency is set. Called across channels, it leaves systemSpeed at the
        /// fastest need. The channel must have an amplifier, because its settings are read
        /// directly.
        /// </summary>
        public bool FindChannelSpeedNeeded(HardwareClientChannelIndex hChan, ref ECorderSpeed systemSpeed, RALVIVODevice ralviVoDevice)
        {
            // We should provide writtable channel settings for amplifier classes if they become available in the future
            CDiffAmp analogAmplfier = GetAnalogChannelObject(hChan);
            ChannelInServices chanInfo = GetAnalogChannelInServices(hChan);

            ChannelSettings fesSettings = Setting(hChan, ralviVoDevice);
            HardWareChannelBaseSettings settings = analogAmplfier.GetSettings();

            // find the fastetest amp setting for all the amps 
            if (settings.Speed.SamplesPerSecond > systemSpeed.SamplesPerSecond)
            {
                // The speed is copied into a new ECorderSpeed rather than aliased to the
                // amplifier's settings.
                systemSpeed = new ECorderSpeed(settings.Speed);
            }

            //  Does this require a speed change??
            if (fesSettings.MainsFilterEnabled(hChan) && (systemSpeed.SpeedIndex() < MainsMinSpeedIndex))
            {
                systemSpeed = new ECorderSpeed(MainsMinSpeedIndex);
            }
            // The filter check runs after the mains check, so with both enabled the floor ends at
            // index 16.
            if (fesSettings.GetFilterFreq(hChan) != 0 && (systemSpeed.SpeedIndex() < FilterMinSpeedIndex))
            {
                systemSpeed = new ECorderSpeed(FilterMinSpeedIndex);
            }

            return true;  // reset of code ignores the return value
        }

        /// <summary>
        /// Frees the remote objects of every analog slot created so far.
        /// </summary>
        public void CleanObjectInPowerLab()
        {
            int size = _mChannelAnalogServices.Length;
            for (int i = 0; i < size; i++)
            {
                if (_mChannelAnalogServices[i] != null)
                {
                    _mChannelAnalogServices[i].FreeAllObjects();
                }
            }
        }

        /// <summary>
        /// Frees the remote objects of the digital slot if it was created.
        /// </summary>
        public void CleanDigitalObjectInPowerLab()
        {
            int size = _mChannelDigitalServices.Length;
            for (int i = 0; i < size; i++)
            {
                if (_mChannelDigitalServices[i] != null)
                {
                    _mChannelDigitalServices[i].FreeAllObjects();
                }
            }
        }

        // The gain is not a object, but rather a pot on a potentiometerd bridge so we send messages to its surrounding classes
        // If we have filters they get chained with gain on the input, and then any services.
        // Sharpwaveproccessing supercedes filtering.  
        public bool SetUpForSampling(HardwareClientChannelIndex hChan, ref ECorderSpeed speed, ECorderSpeed requiredSpeed,
            RALVIVODevice ralviVoDevice, SamplingSetupLogger logger, IHardWareSamplingTools hardWareSamplingTools)
        {
            // Configures one analog channel and returns whether the device requests succeeded;
            // speed is replaced by the sampling speed chosen. The steps run in order: pick the
            // speed, push gain, set up filters, configure the averager if the speed was raised,
            // set coupling and anti-aliasing, point the sampler stream at the head of the chain,
            // and then link the chain back to front.
            bool adjustSpeed = false;

            // The sampling tools may adjust the requested speed before any checks. The result is
            // also the divisor of the averager ratio below.
            speed = hardWareSamplingTools.SpeedRequested(speed);

            CDiffAmp analogMichael = GetAnalogChannelObject(hChan);
            ChannelInServices chanInfo = GetAnalogChannelInServices(hChan);

            ECorderSpeed sampleSpeed = new ECorderSpeed(speed);
            cylaRia.Sampling.Status allOk = new cylaRia.Sampling.Status();
            MessageDataBlock status = null;

            ChannelSettings fesSettings = Setting(hChan, ralviVoDevice);

            // Mains filtering needs at least speed index 15 and a filter frequency needs at least
            // 16. Raising either one marks the speed as adjusted, which later brings in the
            // averager.
            if (fesSettings.MainsFilterEnabled(hChan) &&
                sampleSpeed.SpeedIndex() <
                MainsMinSpeedIndex)
            {
                sampleSpeed = new ECorderSpeed(MainsMinSpeedIndex);
                adjustSpeed = true;
            }
            if (fesSettings.GetFilterFreq(hChan) != 0 &&
                sampleSpeed.SpeedIndex() < FilterMinSpeedIndex)
            {
                sampleSpeed = new ECorderSpeed(FilterMinSpeedIndex);
                adjustSpeed = true;
            }

            // Is the requestspeed faster than the samplespeed
            // Speed is in Hz and the speed index is the oppposite.
            if (requiredSpeed.SamplesPerSecond > sampleSpeed.SamplesPerSecond)
            {
                // A required speed faster than the current choice replaces it outright.
                sampleSpeed = new ECorderSpeed(requiredSpeed);
                adjustSpeed = true;
            }
            // Cheating here.  Don't need to reduce the sampling frequency below a certain point.
            if (requiredSpeed.SamplesPerSecond <= 20)
            {
                // Any required speed of 20 samples per second or less forces speed index 5 and
                // marks an adjustment, replacing whatever the checks above chose.
                sampleSpeed = new ECorderSpeed((short)5);
                adjustSpeed = true;
            }

            // Gain is pushed to this channel first, then every counted analog channel refreshes
            // its gain settings. The gain read here is only logged.
            analogMichael.UpDateGain();
            HardWareChannelBaseSettings analogAmpSettings = analogMichael.GetSettings();
            // Map the gain through for UI purposes
            double gain = analogAmpSettings.GetECorderGainValue();


            for (int i = 0; i < this._numberAnalogOfOutputs; i++)
            {
                // This indexes the slots directly and expects them to have been created while the
                // sampler info was parsed.
                var analogAmplfier = _mChannelAnalogServices[i].AnalogChannel();
                if (analogAmplfier != null)
                    analogAmplfier.UpDateGainSettings();
            }

            logger("Gain: " + gain.ToString(CultureInfo.InvariantCulture) + " for channel: " + hChan.ReturnZero2OneIndex());

            // Find the service object for the filters we might need
            ObjectClassId sharpWaveObjectId = analogMichael.UpDateFilters(sampleSpeed);
            // Filter setup returns the filter object class to use, or CMessageNotSet when there is
            // none. The speed then passes through the sampling tools once more.
            sampleSpeed = hardWareSamplingTools.SpeedRequested(sampleSpeed);
            // now setup all the chained amplifiers. etc..
            if (adjustSpeed)
            {
                var analogObjectId = GetAnalogObjectId(ObjectClassId.CAvimator, hChan);
                // The ratio is the chosen speed over the requested one, truncated. For example,
                // 1,000 over 400 samples per second gives 2.5, cast to 2. Below 2, or without an
                // averager object, nothing is sent.
                uint ratio = (uint)((float)sampleSpeed.SamplesPerSecond / speed.SamplesPerSecond);
                if (analogObjectId != ObjectInstanceId.KNoObject && ratio >= 2)
                {
                    logger("cAvimator ratio: " + ratio + " for channel: " + hChan.ReturnZero2OneIndex().Value);

                    // Each request is sent only while all earlier ones succeeded. A skipped
                    // request leaves status at the earlier result, and a null status counts as
                    // failure.
                    if (allOk.Ok)
                        status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(analogObjectId, ActionType.SSetRatio, new DataPairs(ratio));
                    allOk.Ok = status != null && status.NoErrors;

                    // Sends mode 0, a length equal to the ratio, and digital flag 0; the digital
                    // setup sends flag 1 instead.
                    if (allOk.Ok)
                        status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(analogObjectId, ActionType.SSetAvMode, new DataPairs(0));
                    allOk.Ok = status != null && status.NoErrors;
                    if (allOk.Ok)
                        status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(analogObjectId, ActionType.SSetAvLength, new DataPairs(ratio));
                    allOk.Ok = status != null && status.NoErrors;
                    if (allOk.Ok)
                        status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(analogObjectId, ActionType.SSetAvDigital, new DataPairs(0));
                    allOk.Ok = status != null && status.NoErrors;
                }
            }
            // last object in the chain
            ObjectInstanceId lastObject = GetAnalogRemoteChannelId(hChan);
            // first object in the chain
            ObjectInstanceId first = GetAnalogObjectId(ObjectClassId.CDiffAmp, hChan);
            // The server index from ReturnZero2OneIndex is the form that sampler-class requests
            // take for this channel.
            HardwareServerChannelIndex[] inputChan = new HardwareServerChannelIndex[] { hChan.ReturnZero2OneIndex() };

            // Coupling is sent as two bytes: 1 for AC coupling or 0 otherwise, then the
            // differential input mode.
            if (allOk.Ok)
            {
                status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(first,
                    ActionType.SSetCoupling, new DataPairs(
                        (byte)(fesSettings.GetACCouplingEnabled(hChan) ? 1 : 0),
                        (byte)fesSettings.GetDiffInputMode(hChan)));
                logger("sSetCoupling, ACCouplingEnabled: " + (fesSettings.GetACCouplingEnabled(hChan) ? 1 : 0) +
                    " Diff Input Mode: " + fesSettings.GetDiffInputMode(hChan));
            }
            // If coupling was skipped, status still holds the averager result or null, and null
            // marks the setup as failed.
            allOk.Ok = status != null && status.NoErrors;

            // Each following channel we input (forms our output as last object, and view to be first in the processing chain.
            ObjectInstanceId target = lastObject;
            if (fesSettings.AntiAliasEnabled(hChan))
            {
                // Anti-aliasing is sent only when enabled, so the value passed is always 2.
                status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CInSampler,
                    ActionType.SSetChannelAaFilter, new DataPairs(inputChan[0].Value, (fesSettings.AntiAliasEnabled(hChan) ? 2 : 0)));
                logger("sSetChannelAAFilter, ACCouplingEnabled: " + (fesSettings.AntiAliasEnabled(hChan) ? 2 : 0));
                allOk.Ok = status != null && status.NoErrors;
            }

            // end of chain the view checks these //
            // No Sharphep important filters
            // Filtering turns on atten which should come first and be last
            // Sharphep is a real filter that gets chained first and will have an atten if we need to turn down the input signal.
            short outPutMarker = ralviVoDevice.OutPut_MarkerChannel();

            // The first matching condition picks the chain entry for the sampler stream, in this
            // order of precedence: mains comb, inverter, filter, averager, marker. If none match,
            // data goes straight to the last object.
            if (fesSettings.MainsFilterEnabled(hChan))
            {
                target = GetAnalogObjectId(ObjectClassId.CMainsCombFilter, hChan);
            }
            else if (fesSettings.InvertEnabled(hChan))
            {
                target = GetAnalogObjectId(ObjectClassId.CInverter, hChan);
            }
            else if (fesSettings.GetFilterFreq(hChan) != 0 &&
                sharpWaveObjectId != ObjectClassId.CMessageNotSet)
            {
                target = GetAnalogObjectId(sharpWaveObjectId, hChan);
            }
            else if (adjustSpeed)
            {
                target = GetAnalogObjectId(ObjectClassId.CAvimator, hChan);
            }
            else if (outPutMarker - 1 == hChan.Value)
            {
                target = GetAnalogObjectId(ObjectClassId.CMarker, hChan);
            }

            // Do the seondary end of the chain objects
            ObjectInstanceId[] targets = { target };

            // Points the sampler stream for this channel at the head chosen above. Its status is
            // replaced by later steps and does not feed allOk.
            status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SSetChansTarget, new DataPairs(inputChan, targets));
            logger("sSetChansTarget, cInSampler: Input channel =" + inputChan[0].ReturnOne2ZeroIndex().Value +
                " Send data to object -> " + targets[0]);


            // Adding the alternate data view objects
            // Adding the last object to send data to.
            // This checking that the target isn't a part of the chain
            ObjectInstanceId lastTarget = lastObject;

            // Links are added back to front from the channel object: marker, averager, filter,
            // inverter, mains comb. Each enabled link becomes the new head, so data flows mains
            // comb, inverter, filter, averager, marker, channel object, which matches the head
            // chosen above.
            AddService(ObjectClassId.CMarker, outPutMarker - 1 == hChan.Value, hChan, ref lastTarget, ref allOk, logger);

            // 20170226: Adding the rest of the services.  
            AddService(ObjectClassId.CAvimator, adjustSpeed, hChan, ref lastTarget, ref allOk, logger);
            AddService(sharpWaveObjectId, fesSettings.GetFilterFreq(hChan) != 0 &&
                sharpWaveObjectId != ObjectClassId.CMessageNotSet, hChan, ref lastTarget, ref allOk, logger);
            AddService(ObjectClassId.CInverter, fesSettings.InvertEnabled(hChan), hChan, ref lastTarget, ref allOk, logger);
            AddService(ObjectClassId.CMainsCombFilter, fesSettings.MainsFilterEnabled(hChan), hChan, ref lastTarget, ref allOk, logger);

            // The caller's speed becomes the adjusted sampling speed even when a request failed.
            speed = sampleSpeed;
            return allOk.Ok;
        }

        /// <summary>
        /// Sets up the single digital channel with client and server index -1. For example, 1,000
        /// samples per second from the hardware against 100 at the output gives a ratio of 10, so
        /// the averager sits between the sampler and the digital input object. Returns true only
        /// when every step, including the final target request, succeeded.
        /// </summary>
        public bool SetUpForSampling_Digital(ref ECorderSpeed ecorder_speed, ECorderSpeed ui_outputSpeed, RALVIVODevice ralviVoDevice, SamplingSetupLogger logger)
        {
            MessageDataBlock status = null;
            uint intRaito = (uint)((float)ecorder_speed.SamplesPerSecond / ui_outputSpeed.SamplesPerSecond);

            // The truncation matters here: 150 over 100 gives 1.5, cast to 1, so no averaging is
            // used.
            bool adjustSpeed = (intRaito > 1) ? true : false;

            cylaRia.Sampling.Status allOk = new cylaRia.Sampling.Status();
            HardwareClientChannelIndex hChan = new HardwareClientChannelIndex(-1);

            // now setup all the chained amplifiers. etc..
            HardwareServerChannelIndex[] inputChan = new HardwareServerChannelIndex[] { new HardwareServerChannelIndex(-1) };

            if (adjustSpeed)
            {
                var analogObjectId = GetAnalogObjectId(ObjectClassId.CAvimator, hChan);
                uint ratio = (uint)((float)ecorder_speed.SamplesPerSecond / ui_outputSpeed.SamplesPerSecond);
                if (analogObjectId != ObjectInstanceId.KNoObject && ratio >= 2)
                {
                    logger("cAvimator ratio: " + ratio + " for channel: " + hChan.Value);

                    if (allOk.Ok)
                        status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(analogObjectId, ActionType.SSetRatio, new DataPairs(ratio));
                    allOk.Ok = status != null && status.NoErrors;

                    if (allOk.Ok)
                        status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(analogObjectId, ActionType.SSetAvLength, new DataPairs(ratio));
                    allOk.Ok = status != null && status.NoErrors;

                    // This path sends no averaging mode, and flag 1 marks the averager for digital
                    // data.
                    if (allOk.Ok)
                        status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(analogObjectId, ActionType.SSetAvDigital, new DataPairs(1));
                    allOk.Ok = status != null && status.NoErrors;
                }
            }

            // The digital input object ends the chain and is the head when no averaging is needed.
            ObjectInstanceId target = GetDigtialRemoteChannelId(hChan);

            ObjectInstanceId lastObject = target;

            if (adjustSpeed)
            {
                target = GetAnalogObjectId(ObjectClassId.CAvimator, hChan);
            }
            ObjectInstanceId[] targets = { target };

            status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CInSampler,
               ActionType.SSetChansTarget,
               new DataPairs(inputChan, targets));

            ObjectInstanceId valToCheck = lastObject;
            // With averaging on, this tells the averager to send its output to the digital input
            // object; otherwise it does nothing.
            AddService(ObjectClassId.CAvimator, adjustSpeed, hChan, ref valToCheck, ref allOk, logger);

            logger("sSetChansTarget, cInSampler: Input channel =" + inputChan[0].ReturnOne2ZeroIndex().Value +
                " Send data to object -> " + targets[0]);

            // The last status is the target request, because AddService does not touch it.
            return allOk.Ok && status != null && status.NoErrors;
        }

        public BitsClass DigitalInPut_GetCurrentValue()
        {
            // Reads the current bits from the digital input object in slot 0. The reply is used
            // without a null check, so the request must succeed.
            ObjectInstanceId objectInstanceId = GetADigitalChannelInServices(0).GetObjectForChannel(ObjectClassId.CDigitalInput);
            var status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(objectInstanceId, ActionType.SGetBits);

            // The value is the reply's first 32-bit element, and ActiveBits is fixed at 16.
            return new BitsClass()
            {
                Value = status.GetDataPairs().GetElementOneInt32(),
                ActiveBits = 16
            };

        }

        public DigitalInputStatus DigitalInPut_GetCurrentConfiguration()
        {
            // The configuration comes from the digital input channel object in slot 0.
            var digitalInput = this.GetADigitalChannelInServices(0).GetDigitalInputChannel();

            return digitalInput.GetDigitalInputStatus();
        }

        // Only works with PL830
        public bool  ContactPowerEnabled( bool contactClosureMode )
        {
            // Sends 0 when contactClosureMode is true and 1 otherwise, following the inverted
            // sense noted below. Returns whether the device reported no errors, and the reply must
            // not be null.
            ObjectInstanceId objectInstanceId = GetADigitalChannelInServices(0).GetObjectForChannel(ObjectClassId.CDigitalInput);

            short enable = (short)(contactClosureMode ? 0 : 1  );  // the firmware in the PL830 should be the other way around better design needed!
            var status = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(objectInstanceId, ActionType.STrigContactEnable,
                new DataPairs(enable) );

            return status.NoErrors;
        }
    }
}
