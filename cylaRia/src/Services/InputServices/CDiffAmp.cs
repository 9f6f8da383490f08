using cylaRia.Device.eCorder;
using cylaRia.Device.FrontEnds;
using cylaRia.Device.Pods.PodControlsNS;
using cylaRia.Factory;
using cylaRia.USB;
using HardWareSettings;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.Settings;
using SolmeZa;

namespace cylaRia.Services.InputServices
{
    /// <summary>
    /// The unit's differential amplifier of one analog input. It keeps the front end attached to
    /// that input with its capabilities and settings, and sends the input's range, coupling, zero
    /// offset and low-pass filter to the unit.
    /// </summary>
    public class CDiffAmp : CInput
    {
        private readonly ChannelInServices _mChannelServices;
        private readonly HardwareClientChannelIndex _mChannel;
        private DriverCapabilities _mDriverCapabilities;

        public CDiffAmp(ChannelInServices channelServices)
            : base(ObjectClassId.CDiffAmp)
        {
            MObjectName = "cDiffAmp";
            _mChannelServices = channelServices;
            _mChannel = new HardwareClientChannelIndex(channelServices.Index);
        }

        /// <summary>
        /// The front end attached to this input; null while none is.
        /// </summary>
        public HardWareChannelBase HardWareChannel { get; private set; }

        public static MessageClassDetails AddServicesDiffAmp()
        {
            ObjectClassId classId = ObjectClassId.CDiffAmp;
            MessageClassDetails messageTable = new MessageClassDetails(classId, ObjectClassId.CInput);
            messageTable.Add(new MessageDetails(classId, ActionType.SSetGain,
                DataSignature.ParamLong32, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
                "Sets the input range to some number of µV full scale, so that 32,000 reads as +uVFull.", MessageIdentifierType.SSetGainId));
            messageTable.Add(new MessageDetails(classId, ActionType.SSetCoupling,
                DataSignature.ParamsTwoByte, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
                "Sets AC coupling (1) or DC (0), then the differential input mode.", MessageIdentifierType.SSetCouplingId));
            messageTable.Add(new MessageDetails(classId, ActionType.SOffsetZero,
                DataSignature.ParamLong32, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
                "Sets the zero voltage of the input.", MessageIdentifierType.SOffsetZeroId));
            return messageTable;
        }

        /// <summary>
        /// Runs once the unit has named this object: the input of this channel gets the plain
        /// recorder capabilities and settings until a front end is attached.
        /// </summary>
        public override void SetUpInput()
        {
            _mDriverCapabilities = new ECorderDriverCapabilities(FrontEndType.eCorderInput, _mChannel);
            HardwareChannelManager.SetTypeForChan(_mChannel, FrontEndType.eCorderInput, 0);
        }

        /// <summary>
        /// Attaches a front end to this input: its capabilities and settings now describe the input.
        /// </summary>
        public void AddFrontEnd(HardWareChannelBase frontEnd)
        {
            HardWareChannel = frontEnd;
            DriverCapabilities capabilities = (frontEnd as FrontEndChannelBase)?.FrontEndCapabilities
                                              ?? (frontEnd as PodInputFrontEnds)?.FrontEndCapabilities;
            if (capabilities != null)
            {
                _mDriverCapabilities = capabilities;
            }
            HardwareChannelManager.SetTypeForChan(_mChannel, frontEnd.FrontEndType, frontEnd.DeviceVersion);
        }

        public void UpdateDriverCapabilities(DriverCapabilities capabilities)
        {
            _mDriverCapabilities = capabilities;
        }

        public DriverCapabilities GetDriverCapabilities()
        {
            return _mDriverCapabilities;
        }

        /// <summary>
        /// The settings of whatever is attached to this input.
        /// </summary>
        public HardWareChannelBaseSettings GetSettings()
        {
            return HardwareChannelManager.GetInputSettings(_mChannel) as HardWareChannelBaseSettings;
        }

        public void PrepareToSample()
        {
            if (HardWareChannel != null)
            {
                HardWareChannel.PrepareToSample();
            }
        }

        /// <summary>
        /// Sends the recorder range of the input's settings to the unit.
        /// </summary>
        public void UpDateGainSettings()
        {
            HardWareChannelBaseSettings settings = GetSettings();
            if (settings != null)
            {
                ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ServiceId, ActionType.SSetGain,
                    new DataPairs(settings.GetECorderGainValue().MicroGainValue()));
            }
        }

        /// <summary>
        /// With a filter frequency set, this input's low-pass filter object is made on the unit and
        /// given that cut-off and the sampling interval; its class is returned so that the sampler
        /// chains it in. Otherwise, or when the unit has no such filter, CMessageNotSet.
        /// </summary>
        public override ObjectClassId UpDateFilters(ECorderSpeed speed)
        {
            uint cutOff = (uint)ChannelSettings.Settings(HardwareChannelManager.TypeForChan(_mChannel)).GetFilterFreq(_mChannel);
            if (cutOff == 0)
            {
                return ObjectClassId.CMessageNotSet;
            }
            ObjectInstanceId filter = _mChannelServices.GetObjectForChannel(ObjectClassId.CLoPassCi2Filter);
            if (filter == ObjectInstanceId.KNoObject)
            {
                return ObjectClassId.CMessageNotSet;
            }
            ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(filter, ActionType.SSetCi2Params,
                new DataPairs((int)cutOff, (int)speed.usPerSample));
            return ObjectClassId.CLoPassCi2Filter;
        }

        /// <summary>
        /// Sets the zero offset the front end's calibration found.
        /// </summary>
        public void SetZero(int offset)
        {
            ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ServiceId, ActionType.SOffsetZero, new DataPairs(offset));
        }

        protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
        {
            MessageH message;
            if (CreateMessage_FirstLookInputInput(messageDataBlock, out message))
            {
                return message;
            }
            switch (messageDataBlock.ActionMessage)
            {
                case ActionType.SSetGain:
                case ActionType.SSetCoupling:
                case ActionType.SOffsetZero:
                    if (messageDataBlock.MessageDetails != null)
                    {
                        message = new MessageH(ServiceId, messageDataBlock);
                    }
                    else
                    {
                        DebugAssertError.Assert0EventMessage(EventE.eReGroupedUsbDevice, IssueLevelE.Crisis, "cDiffAmp: missing messageDataBlock.MessageDetails");
                    }
                    break;
                default:
                    DebugAssertError.Assert0();
                    break;
            }
            return message;
        }

        protected override MessageDataBlock ProcessReply(MessageBuffer message)
        {
            MessageDataBlock result;
            if (!ProcessMessage_FirstLookBase(message, out result))
            {
                DebugAssertError.Assert0();
            }
            return result;
        }
    }
}
