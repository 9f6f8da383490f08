/*
 * Connects the host program to a USB data-acquisition device and routes request/reply messages
 * between the program and the device's service objects. One shared instance, held in a static
 * field, owns the USB message controller, the collection of registered services and the sampler.
 * Device_Initialize or LimitedInitializeWithDevice opens the device and registers services.
 * SetUpEcoderAndGetDetails then acquires the input and output samplers and reads the device
 * details, and the Sampling_ methods set up, start and stop acquisition. Messages are built from a
 * class or instance id plus an action, sent through the controller, and the reply is read back
 * synchronously by sender id. ShutDown or LimitedShutDown closes the device and clears the shared
 * instance, so the next EngineFactory call builds a fresh one.
 */
namespace cylaRia.Factory
{
    using SolmeZa;
    using cylaRia.Device;
    using cylaRia.HardWare;
    using cylaRia.Sampling;
    using cylaRia.Services;
    using cylaRia.Services.InputServices;
    using cylaRia.Services.OutPutServices;
    using cylaRia.USB;
    using HardWareSettings;
    using InterfaceFactoryNS;
    using InterfaceFactoryNS.CommonTypes;
    using InterfaceFactoryNS.HardWare;
    using InterfaceFactoryNS.QuickSetSettings;
    using static InterfaceFactoryNS.QuickSetSettings.GUID_ID;
    using InterfaceFactoryNS.Settings;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reached through the static EngineFactory accessor because the constructor is private. Most
    /// static helpers here call back into that shared instance.
    /// </summary>
    public class ECorderEngineServices : DigitalInterfaceI, SamplingI
    {
        static ECorderEngineServices() { }

        /// <summary>
        /// USB message controller that carries every outgoing message and reply. It is replaced on
        /// Restart and set to null by LimitedShutDown, so calls that send after a limited shutdown
        /// need a new instance.
        /// </summary>
        private UsbMessageController                _mEngine;
        private UsbInfo                             _mUsbDevices;
        /// <summary>
        /// Registry of service objects keyed by class and instance id. Every LookUpObject call
        /// resolves through it, so messages to a service that was never added find no target.
        /// </summary>
        private ServiceObjectCollection             _mServiceObjectCollection;
        /// <summary>
        /// Created on demand by MaxSamplePerSecondsIn, and replaced by each Sampling_Prepare2Sample
        /// call.
        /// </summary>
        private ECorderSampler                      _ecorderSampler;
        private ECorderInterface                    _meCorderInterface;
        private ECoderDetails                       _mECorderDetails;

        public IECorderHealth ECorderHealth { get; private set; }

        static private ECorderEngineServices _gFactory;

        /// <summary>
        /// Lazily creates the shared instance on first call. After EngineReStart clears the field,
        /// the next call builds a new instance with a fresh service collection and controller.
        /// </summary>
        static public ECorderEngineServices EngineFactory()
        {
            return _gFactory ??
                   (
                       _gFactory = new ECorderEngineServices()
                   );
        }



        /// <summary>
        /// Receiver for sampled data. Set by Sampling_Prepare2Sample and cleared by Restart,
        /// LimitedShutDown and LimitedInitializeWithDevice, so AddData drops data while it is null.
        /// </summary>
        private DataReceived_CallBack               _mDataHandler;



        /// <summary>
        /// Looked up again on every access rather than cached, so it reflects services added or
        /// removed after startup.
        /// </summary>
        public OutPutInterfaceI OutPutInterfaceInterface
        {
            get { return GetOutPutSamplerServices(); }
        }

        /// <summary>
        /// Returns null after asserting when no output sampler is registered, for example before
        /// Device_Initialize has added one.
        /// </summary>
        private SamplerOut GetOutPutSamplerServices()
        {
            ServicesBase obj = LookUpObject(ObjectClassId.COutSampler);
            if (obj == null)
            {
                DebugAssertError.Assert0("Assert0()");
                return null;
            }
            return obj as SamplerOut;
        }

        //************************
        // One created per run of eCorder i.e only one and only one is created
        // New object passed back to housing engine. It is recreated
        //************************
        static public void EngineReStart()
        {
            // Only drops the static reference. The old instance keeps its USB state, so callers
            // close the device first, as LimitedShutDown does before calling this.
            _gFactory = null;
        }

        public ECoderDetails ECorderDetails()
        {
            return _mECorderDetails;
        }

        public ECorderInterface ECorderInterface()
        {
            return _meCorderInterface;
        }

        public UsbMessageController CurrentEngine()
        {
            return _mEngine;
        }

        /// <summary>
        /// Checks the static field before calling EngineFactory, so asking whether a device is
        /// active never creates an instance as a side effect.
        /// </summary>
        static public bool PowerLabActive()
        {
            if (_gFactory == null)
            {
                return false;
            }
            if (EngineFactory().CurrentEngine() == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// -1 is the sentinel for "not yet read". MaxSamplePerSecondsIn replaces it with the
        /// sampler's value, and that value is then kept for the life of this instance.
        /// </summary>
        private int MaxInRate = -1; // only read in the value if we need it


        /// <summary>
        /// Creates the collection and controller but opens no device. Device_Initialize or
        /// LimitedInitializeWithDevice must run before any message is sent.
        /// </summary>
        private ECorderEngineServices()
        {
            _mServiceObjectCollection = new ServiceObjectCollection(this);
            _mEngine = new UsbMessageController();
        }

        /// <summary>
        /// Returns an empty string once LimitedShutDown has set the collection to null.
        /// </summary>
        public string ServiceObjectCollectionInfo()
        {
            if (_mServiceObjectCollection != null)
            {
                return _mServiceObjectCollection.GetObjectInfo();
            }
            return "";
        }

        /// <summary>
        /// Full startup path. It opens the USB device, starts the message engine, then registers
        /// the object, container, output-sampler and input-sampler services, and finally creates
        /// the interface. The engine has to be running before the services can exchange messages.
        /// </summary>
        public void Device_Initialize(HardWareDevicePortInfo deviceSelected)
        {
            _mUsbDevices = new UsbInfo(deviceSelected);
            // An empty device address means no usable device was selected. The method returns
            // before opening anything, leaving no services registered.
            if (_mUsbDevices.USBDeivceAddress() == "")
            {
                DebugAssertError.Assert0("Assert0()");
                return;
            }

            _mEngine.OpenUsbDevice(_mUsbDevices);
            _mEngine.StartMessageEngine();

            _mECorderDetails = new ECoderDetails();
            _mServiceObjectCollection.AddService(new ObjectServices());
            _mServiceObjectCollection.AddService(new ContainerServices());
            _mServiceObjectCollection.AddService(new SamplerOut());
            _mServiceObjectCollection.AddService(new SamplerIn());
            // The interface is built around the shared instance from EngineFactory, not
            // necessarily this object.
            _meCorderInterface      = new ECorderInterfaceInterfaceEnd(EngineFactory());
        }

        public void InitializeDeviceForNewFile()
        {
            _mServiceObjectCollection.InitializeDeviceForNewFile();
        }

        /// <summary>
        /// Writes the enabled flag for each hardware channel into its settings object, matching the
        /// flags to channels by position. It returns true when at least one flag is set. For
        /// example, flags {false, true} for two channels store false then true and return true.
        /// </summary>
        public bool Sampling_Prepare2Sample_ActivateHardWareChannels(bool[] enableChannels)
        {
            bool hardWareActive = false;
            
            List<KeyValuePair<HardwareClientChannelIndex, MyGuid>> localList = GetHardWareInfo();

            DebugAssertError.Assert(localList.Count == enableChannels.Length, "Assert()");
            // Send a message to the engine and tell them how many enables you want

            if (localList.Count != enableChannels.Length)
            {
                // A flag count that differs from the channel count returns false before any
                // channel settings are changed.
                return false;
            }

            for (int index = 0; index < localList.Count; index++)
            {
                if (enableChannels[index])
                    hardWareActive = true;
                // Set up the message 
                // New as per release 5

                HardWareChannelBaseSettings hardwareSettings    = ObjectFactoryBank.GetInstance(localList[index].Value, 0) as HardWareChannelBaseSettings;
                // Active Channels
                hardwareSettings.SetParameters(QuickSetHardWareKey.KEnabledE,   enableChannels[index]);
            }
            return hardWareActive;
        }


        /// <summary>
        /// Stops the engine and closes the device, then creates a new empty collection and
        /// controller. Device_Initialize has to run again before messages can be sent.
        /// </summary>
        public void Restart()
        {
            _mDataHandler = null;
            _mEngine.StopMessageEngine();
            _mEngine.CloseUsbDevice(_mUsbDevices);
            _mServiceObjectCollection = new ServiceObjectCollection(this);
            _mEngine = new UsbMessageController();
        }
  
        /// <summary>
        /// Data is forwarded as a DataReceivedCallBackE callback only while a handler is
        /// registered. Otherwise it is discarded.
        /// </summary>
        public void AddData(DataReceivedEventArgs data) // Change for Ar release 3
        {
            if (_mDataHandler != null)
            {
                _mDataHandler(CallBackType.DataReceivedCallBackE, data);
            }
        }

        public ServicesBase LookUpObject(ObjectClassId objectToSendTo)
        {
            return _mServiceObjectCollection.LookUpObject(objectToSendTo);
        }

        ServicesBase LookUpObject(ObjectInstanceId objectToSendTo)
        {
            return _mServiceObjectCollection.LookUpObject(objectToSendTo);
        }

        public void AddServiceAndSetUp(ServicesBase newServices)
        {
            _mServiceObjectCollection.AddServiceAndSetUp(newServices);
        }

        public void RemoveService(ServicesBase delServices)
        {
            _mServiceObjectCollection.RemoveServiceFromEngine(delServices);
        }

        /// <summary>
        /// Maps a class id to the instance id of the registered service. When no service of that
        /// class exists it returns KNoObject, and sending to that id then finds no target.
        /// </summary>
        public ObjectInstanceId ConvertObjectClass2TargetId(ObjectClassId objectToSendTo)
        {
            ServicesBase lookUp = ECorderEngineServices.EngineFactory().LookUpObject(objectToSendTo);
            if (lookUp == null)
                return ObjectInstanceId.KNoObject;

            return lookUp.ServiceClassId;
        }

        /// <summary>
        /// Hands the message to the controller without waiting. It returns false only for a null
        /// message.
        /// </summary>
        bool SendMessageOnly(MessageH newMessgae)
        {
            if (newMessgae == null)
            {
                return false;
            }
            _mEngine.SendMessage(newMessgae);
            return true;
        }

        /// <summary>
        /// Synchronous request/reply. After sending, it reads the reply matched by the message's
        /// Sender id and returns the processed data block, or null when the message is null.
        /// </summary>
        public MessageDataBlock SendAndProcessMessage(MessageH newMessgae)
        {
            if (newMessgae == null)
            {
                return null;
            }

            if (SendMessageOnly(newMessgae))
            {
                return ReadAndProcessMessage(newMessgae.Sender);
            }
            return null;
        }

        /// <summary>
        /// Same send step, but the reply is returned through ReadDataAndReturnRawData instead of
        /// ReadAndProcessMessage. CreateAndSendMessageNoProcessingV2 uses this path.
        /// </summary>
        private MessageDataBlock SendAndReturnRawData(MessageH newMessgae)
        {
            if (newMessgae == null)
            {
                return null;
            }

            SendMessageOnly(newMessgae);

            return _mEngine.ReadDataAndReturnRawData(newMessgae.Sender);
        }


        public MessageDataBlock ReadAndProcessMessage(int senderMessage)
        {
            return _mEngine.ReadAndProcessMessage(senderMessage);
        }

        private bool ClassExists(ObjectClassId objectToCheck)
        {
            ServicesBase lookUp = ECorderEngineServices.EngineFactory().LookUpObject(objectToCheck);
            return lookUp != null;
        }


        /// <summary>
        /// Lets the target service build the message frame from the data block. It returns null
        /// after asserting when the target is not registered or the block is null.
        /// </summary>
        private MessageH CreateNewMessage(ObjectInstanceId objectToSendTo, MessageDataBlock messageDataBlock)
        {
            // Sending to an object missing
            ServicesBase lookUp = ECorderEngineServices.EngineFactory().LookUpObject(objectToSendTo);
            
            // maybe the object order an oscope is not installed in the device
            if (lookUp != null && messageDataBlock != null)
            {
                return lookUp.CreateMessageEntry(messageDataBlock);
            }
            else
            {
                DebugAssertError.Assert0("Assert0()");
            }
            return null;
        }


        /// <summary>
        /// Routes an incoming reply to the service whose id matches the message type. When no such
        /// service exists, the reply goes to the input sampler, and the method returns null only
        /// when neither is registered.
        /// </summary>
        static public MessageDataBlock ProcessMessage(MessageBuffer data)
        {
            // Who sent this message
            ServicesBase messageProcessingObject = ECorderEngineServices.EngineFactory().LookUpObject(data.GetMsgType());
            if (messageProcessingObject != null)
            {
                return messageProcessingObject.ProcessReplyEntry(data);
            }
            // Inputs can provide datapackets

            messageProcessingObject = ECorderEngineServices.EngineFactory().LookUpObject(ObjectClassId.CInSampler);
            if (messageProcessingObject != null)
            {
                return messageProcessingObject.ProcessReplyEntry(data);
            }
            return null;
        } 
   
        /// <summary>
        /// Builds and sends one message and returns the reply block. A missing frame returns null,
        /// and asserts unless the action was SSetCi2Params, for which a missing target is passed
        /// over silently.
        /// </summary>
        private MessageDataBlock CreateAndSendMessageLocal(ObjectInstanceId objectToSendTo, MessageDataBlock messageDataBlock)
        {

            MessageH newMessgae = CreateNewMessage(objectToSendTo,messageDataBlock);
            if (newMessgae == null)
            {
                if (messageDataBlock == null  || messageDataBlock.ActionMessage != ActionType.SSetCi2Params)
                {
                    DebugAssertError.Assert0("Assert0()");
                }
                return null;
            }
            return SendAndProcessMessage(newMessgae);
        }

        /// <summary>
        /// Targets a specific service instance. The message block is built from that instance's
        /// class id in the message archive, then sent and its reply processed.
        /// </summary>
        public MessageDataBlock CreateAndSendMessageV2Local(ObjectInstanceId objectToSendTo, ActionType action, DataPairs data = null)
        {
            ServicesBase objectRTarget;
            objectRTarget = EngineFactory().LookUpObject(objectToSendTo);
            DebugAssertError.Assert(objectRTarget != null, "Assert()");
            MessageDataBlock msgBlock = MessageArchive.Instance.CreateMessageBlock(objectRTarget.ClassId, action, data);
            DebugAssertError.AssertAndLog(msgBlock != null, "CreateAndSendMessage failed to create a 'MessageDataBlock', Object ID:" + objectRTarget.ToString() + " and action:" + action.ToString());

            return EngineFactory().CreateAndSendMessageLocal(objectToSendTo, msgBlock);
        }

        /// <summary>
        /// Class-id form. The class id is converted to the registered instance id first, so an
        /// unregistered class leads to a null frame and a null result.
        /// </summary>
        public MessageDataBlock CreateAndSendMessageV2Local(ObjectClassId objectId, ActionType action, DataPairs data = null)
        {

            MessageDataBlock msgBlock = MessageArchive.Instance.CreateMessageBlock(objectId, action, data);
            DebugAssertError.AssertAndLog(msgBlock != null, "CreateAndSendMessage failed to create a 'MessageDataBlock', Object ID:" + objectId.ToString() + " and action:" + action.ToString());

            return EngineFactory().CreateAndSendMessageLocal(EngineFactory().ConvertObjectClass2TargetId(objectId), msgBlock);
        }

        /// <summary>
        /// Sends without reading a reply. SetUpEcoderAndGetDetails uses it for the restart request,
        /// where no reply is read.
        /// </summary>
        public void CreateAndSend_NoReplyV2_Local(ObjectClassId objectId, ActionType action, DataPairs data = null)
        {

            MessageDataBlock msgBlock = MessageArchive.Instance.CreateMessageBlock(objectId, action, data);
            DebugAssertError.AssertAndLog(msgBlock != null, "CreateAndSendMessage failed to create a 'MessageDataBlock', Object ID:" + objectId.ToString() + " and action:" + action.ToString());

            MessageH messageFrame = CreateNewMessage(EngineFactory().ConvertObjectClass2TargetId(objectId), msgBlock);
            if (messageFrame == null)
            {
                DebugAssertError.Assert0("Assert0()");
                return;
            }
            SendMessageOnly(messageFrame);
        }

        //****************************************************************************
        // preloads messages with stored block ids i.e always the same. Sort of short cut to creating a new message
        // to the target
        //
        //****************************************************************************
        static public MessageDataBlock CreateAndSendMessageV2(ObjectClassId objectId, ActionType action, DataPairs data = null)
        {

            return ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(objectId, action, data);
        }



        //************************************************
        //  Question??? objectTargerType duel meaning, it is used to tirgger a message to method objects  object 1-9 SobjectNumbers at the moment
        //              Then used to tell the sender who sent this message and its periperal ID.

        static public MessageDataBlock CreateAndSendMessageNoProcessingV2(ObjectInstanceId  messageFromObject, 
                                                                          ActionType        action, 
                                                                          DataPairs data = null)
        {
            // create the blocks of data to send
            ServicesBase objectRTarget = EngineFactory().LookUpObject(messageFromObject);
            MessageDataBlock msgBlock = MessageArchive.Instance.CreateMessageBlock(objectRTarget.ClassId, action, data);
            DebugAssertError.Assert(msgBlock != null, "Assert()");
            MessageH messageFrame = objectRTarget.CreateMessageEntry(msgBlock);
            if (messageFrame == null)
            {
                DebugAssertError.Assert0("Assert0()");
                return null;
            }

            return EngineFactory().SendAndReturnRawData(messageFrame);
        }


        // New as per release 3
        public ErrorMessage StartupAndUpdateFirmWare(out UsbBaseClass.UpdateBlueResultType resultErrorCode)
        {

            ErrorMessage DidUpdate = new ErrorMessage();
            resultErrorCode = UsbBaseClass.UpdateBlueResultType.UpdateFailed;

            bool shouldRestart = _mServiceObjectCollection.SetUpServices(this,true);

            // A false result from the first service setup reports that the device must be
            // restarted by hand, and no firmware check is made.
            if (!shouldRestart)
            {
                resultErrorCode = UsbBaseClass.UpdateBlueResultType.PowerLabNeedsToRestart;
                return new ErrorMessage("Communication Issue", "The e-corder needs to be manually restarted..", "");
            }

            // The reply to the update-flag descriptor request is not read here.
            CreateAndSendMessageV2Local(ObjectClassId.CObjectServices, ActionType.SGetDescriptorValue,                  // Get the contents of FLASH
                         new DataPairs(DescriptorEnums.KIsUpdatedKey));
                        
            MessageDataBlock block = CreateAndSendMessageV2Local(ObjectClassId.ClContainer, ActionType.SGetSysInfo);

            // A missing system-info reply means the device did not answer, so no update is
            // attempted.
            if (block == null)
            {
                return new ErrorMessage("Communication Issue" , "Could not talk the the eCorder" , "");
            }

            DidUpdate = CurrentEngine().UpdateBlueLite(block.GetDataPairs().GetECoderDetails(),
                                                        out resultErrorCode); // no updates

            if (DidUpdate.Error())
            {
                return DidUpdate;
            }
            _mServiceObjectCollection.SetUpServices(this,true);
            return DidUpdate;
        }

        /// <summary>
        /// Stores the first integer of a reply in the details field chosen by the reply's sender
        /// id. Null replies are ignored, error replies are logged and ignored, and sender ids not
        /// listed leave the details unchanged.
        /// </summary>
        private void ECoderDetails(MessageDataBlock newDetails)
        {
            if (newDetails == null)
                return;


            if (newDetails.Errors())
            {
                DebugAssertError.LogEvent(EventE.Error, IssueLevelE.Critical, "ECorderEngineServices::ECoderDetails," + newDetails.SenderMessage + "  Error:" + newDetails.ActionMessage);
                return;
            }

            int parameter1 = newDetails.GetDataPairs().GetElementOneInt32();
            switch (newDetails.SenderMessage)
            {
                case MessageIdentifierType.KKeyAdcPerChannelId: _mECorderDetails.kKeyADCPerChannelID = parameter1;                      break;
                case MessageIdentifierType.KKeyUsbSpeedId:      _mECorderDetails.kKeyUSBSpeedID = parameter1;                           break;
                case MessageIdentifierType.SGetLastIicSlotId:   _mECorderDetails.LastFESelectID = parameter1;                           break;
                // Any non-zero value counts as true. For example, a reply value of 2 stores true.
                case MessageIdentifierType.KKeyCanDisableUsb2Id:_mECorderDetails.CanDisableUSB2ID = parameter1 != 0;                    break;
                
                // The general sender id is shared, so the action type decides which field it
                // fills. Only the system id is stored.
                case MessageIdentifierType.KGeneralSenderId:
                    switch (newDetails.ActionMessage)
                    {
                        case ActionType.SSystemId:              _mECorderDetails.SystemId = (SystemId)parameter1; break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Result of SetUpEcoderAndGetDetails. RestartingE means a restart request has already been
        /// sent to the device.
        /// </summary>
        public enum SetUpState
        {
            WorkedE,
            FailedE,
            RestartingE
        }
        
        // New as per release 3
        public SetUpState  SetUpEcoderAndGetDetails(out MessageDataBlock  errorBlock)
        {
            errorBlock = null;
            //---------------------------------------------------------------------------------------------
            // 0. Get ECoder Details
            ECoderDetails(CreateAndSendMessageV2Local(ObjectClassId.CObjectServices, ActionType.SGetDescriptorValue,   // Get the adc per channel
                                                    new DataPairs(DescriptorEnums.KKeyAdcPerChannel)));

            ECoderDetails(CreateAndSendMessageV2Local(ObjectClassId.CObjectServices, ActionType.SGetDescriptorValue,   // Get the usb speed
                                                    new DataPairs(DescriptorEnums.KKeyUsbSpeed)));

            MessageDataBlock block = CreateAndSendMessageV2Local(ObjectClassId.ClContainer, ActionType.SGetLastErr);
            // A missing or failed SGetLastErr reply returns FailedE.
            DebugAssertError.Assert(block != null && block.GetDataPairs().GetPowerLabErrorCode() == PowerLabErrorCode.ENoErr, "Assert()");
            // A missing reply, or one with errors, stops setup before any sampler is acquired.
            if (block == null || block.Errors())
            {
                errorBlock = block;
                return SetUpState.FailedE;
            }
            // Check time to see if this device needs correcting

            if (_mECorderDetails.AmIThisECorder("PowerChrom 280"))
            {
                // DateTime ticks are 100 ns, so ticks divided by 10 is microseconds since
                // 1970-01-01 UTC. The value is sent with its upper 32 bits as a second element.
                Int64 msec = (DataTimes.GetUTcTimeNow.Subtract(new DateTime(1970, 1, 1))).Ticks / 10;
                EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CObjectServices,
                                                       ActionType.SSetTimerUSecs,
                                                       new DataPairs(msec, msec >> 32));
                CreateAndSendMessageV2Local(ObjectClassId.ClContainer, ActionType.SRetrieveFatalErrorLog);
            }
            // The timeout is set to 0 for every device, not only the one named above.
            CreateAndSendMessageV2Local(ObjectClassId.CObjectServices, ActionType.SSetTimeout,
                                                new DataPairs((Int64)0));
            // next message will tell me the target address to send data to hard coded

            MessageDataBlock inSampler = CreateAndSendMessageV2Local(ObjectClassId.CObjectServices, ActionType.SGetMyId,
                                                    new DataPairs(MessageIdentifierType.KGeneralSenderId));
            if (inSampler == null)
            {
                return SetUpState.FailedE;
            }

            MessageDataBlock acquireReply = CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SAcquire,
                                    new DataPairs((Int32)inSampler.GetDataPairs().GetObjectTargetType()));

            // A failed input-sampler acquire asks the device to restart, without waiting for a
            // reply, and reports RestartingE.
            if (acquireReply == null || acquireReply.Errors())
            {
                errorBlock = acquireReply;
                CreateAndSend_NoReplyV2_Local(ObjectClassId.CObjectServices, ActionType.SRestart);
                return SetUpState.RestartingE;
            }

    // We can't version check the output since we need to load a driver

            acquireReply = CreateAndSendMessageV2Local(ObjectClassId.COutSampler, ActionType.SAcquire,
                        new DataPairs((Int32)inSampler.GetDataPairs().GetObjectTargetType()));

            // A failed output-sampler acquire reports FailedE without a restart request.
            if (acquireReply == null || acquireReply.Errors())
            {
                errorBlock = acquireReply;
                return SetUpState.FailedE;
            }

            SetUpMacLab();

            //---------------------------------------------------------------------------------------------
            ECorderHealth = new ECorderHealth(this);
            return SetUpState.WorkedE;
        }

        /// <summary>
        /// Requests one reading of the given server channel from the input sampler and returns its
        /// first element as a float.
        /// </summary>
        public float GetASample(HardwareServerChannelIndex index)
        {
            // No reply gives NaN, which falls in no range that a caller looks for.
            MessageDataBlock block = CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SGetOneSample, new DataPairs(index.Value));
            if (block == null)
                return float.NaN;

            double inputValue = block.GetDataPairs().GetElementDouble(DataPairs.ElementE.OneE);
            return (float)inputValue;
        }

        // Max Sample rate is read once from the sampler and then kept.
        public int MaxSamplePerSecondsIn()
        {
            if (MaxInRate != -1)
                return MaxInRate;

            if (_ecorderSampler == null)
            {
                _ecorderSampler = new SimpleSampler(_meCorderInterface);
            }

            MaxInRate = _ecorderSampler.MaxSamplePerSecondsIn(this);

            return MaxInRate;
        }

        /// <summary>
        /// Registers the data handler, replaces the sampler, and sets up analog input sampling.
        /// Digital input sampling is then set up in digital trigger mode, and output sampling when
        /// the analog stimulator is active. Failures are recorded in the returned state rather than
        /// thrown.
        /// </summary>
        public DeviceSamplingState Sampling_Prepare2Sample(IRecordingSettings recordingSettings, DataReceived_CallBack delegateForNewData)
        {
            DeviceSamplingState state = new DeviceSamplingState();
            _mDataHandler = delegateForNewData;
    
            _mEngine.AddCallBack(delegateForNewData);
            _ecorderSampler = new SimpleSampler(_meCorderInterface);
            ECorderSpeed eCorderSpeed;


            // Sampling tools are built around the input sampler's maximum rate, and the speed
            // chosen by input setup is passed through them before later steps use it.
            IHardWareSamplingTools tool = new HardWareSamplingTools((double)GetSamplerIn().MaxSamplePerSeconds());

            bool condition = _ecorderSampler.SetUp_InSampling(this, recordingSettings, state, out eCorderSpeed, tool);

            eCorderSpeed = tool.SpeedRequested(eCorderSpeed);

            // Digital setup runs only if analog setup succeeded, so at most one of the two setup
            // errors below is recorded.
            if (condition && Trigger_Settings.Helper_TriggerMode == Trigger_Settings.TriggerMode_RangeType.TriggerModeDigital_KModeE)
                condition = _ecorderSampler.SetUp_InDigitalSampling(this, recordingSettings, state, eCorderSpeed);

            MessageDataBlock block = null;

            // An output setup failure records its own error string but leaves condition unchanged.
            if (condition && OutPutInterfaceInterface.Analog_Stimulator_Active())
            {
                block = _ecorderSampler.SetUp_OutSampling(this, recordingSettings);
                if (block == null  || block.Errors())
                {
                    state.SetError(block == null? "Issue in Sampling_Prepare2Sample":block.ErrorString);
                }
            }
            if (!condition)
                state.SetError("Error setting up sampling");
            return state;
        }
        
        /// <summary>
        /// Depends on the sampler created by Sampling_Prepare2Sample. The assert logs when that
        /// call has not been made.
        /// </summary>
        public DeviceSamplingState Sampling_StartSampling(IRecordingSettings recordingSettings)
        {
            DebugAssertError.AssertAndLog(_ecorderSampler != null, "ecorderSampler == null, was Sampling_Prepare2Sample called ?");
            
            // A missing reply is reported as an unknown issue, and a reply with errors passes its
            // error string on.
            MessageDataBlock block = _ecorderSampler.StartSampling(this);
            DeviceSamplingState  deviceState = new DeviceSamplingState();
            if (block == null || block.Errors())
            {
                deviceState.SetError(block == null ? "Unknown issues in StartSample" : block.ErrorString);
            }
            return deviceState;
        }

        /// <summary>
        /// Returns an empty state when the stimulator started without errors, otherwise a state
        /// carrying the reply's error string.
        /// </summary>
        public DeviceSamplingState Sampling_StartStimulate(IRecordingSettings recordingSettings)
        {
            MessageDataBlock block = _ecorderSampler.Start_Stimulate(this);

            if (block.NoErrors)
            {
                return new DeviceSamplingState();
            }
            return new DeviceSamplingState(block.ErrorString);
        }

        /// <summary>
        /// Does nothing when no sampler has been created.
        /// </summary>
        public void Sampling_StopSampling()
        {
            if (_ecorderSampler != null)
            {
                _ecorderSampler.EndSampling();
            }
        }

        // Description as per version 3.0 between the UI and its 
        // lower engine.
        public void Frontend_Update(HardwareClientChannelIndex mHardwareChan, bool sampling)
        {
            // Delegates to the state object of the client channel, found through the input
            // sampler.
            GetHardWareChannelStateBase(mHardwareChan).Frontend_Update(sampling);

        }

        /// <summary>
        /// Pushes the analog stimulator's real-time settings to the device. It returns early when
        /// no output sampler is registered.
        /// </summary>
        public void Frontend_Update_RealTimeSettings(HardwareClientChannelIndex mHardwareChan)
        {

            if (OutPutInterfaceInterface == null)
                return;
            OutPutInterfaceInterface.Analog_Stimulator_Update_RealTime();
        }
        
        //**********************************************
        // Setup the input channels to the 
        // eCorder settings.
        //**********************************************
        private void SetUpInputs()
        {
            // Get the input mapping and hardware capablities
            // It will be stored up in the input sampler
            // used to set up the Sampler.
            // It contains all the inputs channels for this 
            // device
            CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SGetSamplerInfo);

        }

        //**********************************************
        // Setup the outputs channels to the 
        // powerlab settings.
        //**********************************************
        private void SetUpOutputs()
        {
            // Requests the output sampler's information, the output counterpart to SetUpInputs.
            CreateAndSendMessageV2Local(ObjectClassId.COutSampler, ActionType.SGetOSamplerInfo);
        }

        /// <summary>
        /// Sets the retry count for the front-end bus to 2 when recovery is on and 0 when it is
        /// off.
        /// </summary>
        private void FeEnableErrorRecover(bool recoverOn)
        {
            short retryCount = 0;

            if (recoverOn)
                retryCount = 2;

            this.CreateAndSendMessageV2Local(ObjectClassId.ClContainer, ActionType.SSetIicRetries,
                    new DataPairs(retryCount));
    
        }

        /// <summary>
        /// Sends only when a digital input service is registered. Contact-closure mode sends 0 and
        /// the other mode sends 1.
        /// </summary>
        private void SetExtTrigContactMode(bool contactClosureMode)
        {
            // is there a Trigger

            if (ClassExists(ObjectClassId.CDigitalInput)) // PowerDaq Device as well
            {
                int enable = contactClosureMode ? 0 : 1;

                this.CreateAndSendMessageV2Local(ObjectClassId.CDigitalInput, ActionType.STrigContactEnable,
                        new DataPairs(enable));
            }
        }

        // all o/p off
        public bool SetIoOutputByte(short theByte)
        {
            // The byte is widened to a 32-bit value and sent with a single channel index of -1.
            Int32 valueToSend = theByte;
            HardwareServerChannelIndex[] tempIndex = { new HardwareServerChannelIndex((short)(-1)) };
            MessageDataBlock reply = CreateAndSendMessageV2Local(ObjectClassId.COutSampler, ActionType.SSetOutput, 
                                                                        new DataPairs(valueToSend, tempIndex));

            // Returns false if no reply comes back.
            return reply != null && reply.NoErrors;
        }

        //******************************************
        // Entry point into the engine to set up the machine lab
        //******************************************
        public void SetUpMacLab()
        {

            // Get input info 
            //---------------
            SetUpInputs();

            // Get Output info
            //---------------
            SetUpOutputs();


            // Setup f/e Error recover
            //------------------------
            this.FeEnableErrorRecover(true);   // so that error backs it pulled
  
            this.SetIoOutputByte(0);

            // New as per release 3 bootload and all that 
            ECoderDetails(CreateAndSendMessageV2Local(ObjectClassId.ClContainer, ActionType.SGetSystemId));
            ECoderDetails(CreateAndSendMessageV2Local(ObjectClassId.ClContainer, ActionType.SGetLastIicSlot));

            // Every registered service initialises its channels at startup, in the collection's
            // order.
            foreach (ServicesBase returnServices in _mServiceObjectCollection.ServicesList())
            {
                returnServices.ChannelIntizationAtStartUp();
            }
        }

        //******************************************
        // Entry point into the engine to shutdown the machine lab
        //******************************************
        public void ShutDown()
        {
            if (ECorderHealth != null)
            {
                ECorderHealth.StopTimer();
            }
            if (_mServiceObjectCollection != null)
            {
                _mServiceObjectCollection.ShutDown();  
            }
            if (_ecorderSampler != null)
            {
                _ecorderSampler.ShutDownDevice();
            }
            this.CreateAndSendMessageV2Local(ObjectClassId.CInSampler, ActionType.SAbandon, new DataPairs(0));

            // Shutdown the analog output
            this.CreateAndSendMessageV2Local(ObjectClassId.COutSampler, ActionType.SAbandon, new DataPairs(0));

        // Busy reply message, then the unit is closed and the engine dropped
            LimitedShutDown();
        }

        //******************************************
        // Entry point into the engine to shutdown the machine lab down .. this is done here
        //******************************************
        public void LimitedShutDown()
        {
            if (_mServiceObjectCollection != null)
            {
                _mServiceObjectCollection.ShutDown();
            }
            // Busy reply message
            this.CreateAndSendMessageV2Local(ObjectClassId.ClContainer, ActionType.SGoodbye);
            _mDataHandler = null;
            _mEngine.StopMessageEngine();
            _mEngine.CloseUsbDevice(_mUsbDevices);
            _mServiceObjectCollection = null;
            _mEngine = null;

            ECorderEngineServices.EngineReStart();
        }

        /// <summary>
        /// Reduced startup that opens the device and registers only the object and container
        /// services before running service setup. Samplers and the interface are not created here.
        /// </summary>
        public void LimitedInitializeWithDevice(HardWareDevicePortInfo device)
        {
            _mDataHandler = null;
            // The handler was just cleared, so the engine is given a null callback and incoming
            // data is not delivered.
            _mEngine.AddCallBack(_mDataHandler);

            _mUsbDevices = new UsbInfo(device);
            // As in Device_Initialize, an empty address returns before opening the device.
            if (_mUsbDevices.USBDeivceAddress() == "")
            {
                DebugAssertError.Assert0("Assert0()");
                return;
            }

            _mEngine.OpenUsbDevice(_mUsbDevices);
            _mEngine.StartMessageEngine();

            _mECorderDetails = new ECoderDetails();
            _mServiceObjectCollection.AddService(new ObjectServices());
            _mServiceObjectCollection.AddService(new ContainerServices());
            _mServiceObjectCollection.SetUpServices(this, true);
        }

        /// <summary>
        /// Returns null when no input sampler is registered or the registered service is not a
        /// SamplerIn.
        /// </summary>
        public SamplerIn GetSamplerIn()
        {
            return LookUpObject(ObjectClassId.CInSampler) as SamplerIn;
        }


        /// <summary>
        /// Returns null for an invalid channel or when no input sampler is registered.
        /// </summary>
        public HardWareChannelBase GetHardWareChannelStateBase(HardwareClientChannelIndex chan)
        {
            if (!chan.Valid())
                return null;

            SamplerIn inputServices = GetSamplerIn();
            if (inputServices == null)
                return null;
            
            return inputServices.GetHarwareChannel(chan);
        }

        public SamplerOut GetOutPutHardWareChannelStateBase()
        {
            return GetOutPutSamplerServices();
        }

        public DriverCapabilities GetDriverCapabilities(HardwareClientChannelIndex chan)
        {
            if (!chan.Valid())
                return null;

            SamplerIn inputServices = GetSamplerIn();
            if (inputServices == null)
                return null;

            return inputServices.GetDriverCapabilities(chan);
        }

        /// <summary>
        /// Reads from the same input-sampler call as GetDriverCapabilities and follows the same
        /// null rules.
        /// </summary>
        public DriverCapabilities GetDriverSettings(HardwareClientChannelIndex chan)
        {
            if (!chan.Valid())
                return null;

            SamplerIn inputServices = GetSamplerIn();
            if (inputServices == null)
                return null;
            return inputServices.GetDriverCapabilities(chan);
        }

        /// <summary>
        /// Returns null for an invalid channel or a missing output sampler. Otherwise it reads the
        /// capabilities of the analog output channel at the channel's value.
        /// </summary>
        public DriverCapabilities       GetOutPut_DriverCapabilities(HardwareClientChannelIndex chan)
        {
            if (!chan.Valid())
                return null;

            SamplerOut outPutServices = GetOutPutSamplerServices();
            if (outPutServices == null)
                return null;
            return outPutServices.GetAnalogOutPutChannelContainer(chan.Value).AnalogChannel().OutPutDriverCapabilities;
        }

        /// <summary>
        /// Returns null when no input sampler is registered. Each entry pairs a client channel with
        /// the id of its settings object.
        /// </summary>
        public List<KeyValuePair<HardwareClientChannelIndex, MyGuid>>  GetHardWareInfo()
        {
            SamplerIn inputServices = GetSamplerIn();
            if (inputServices == null)
                return null;
            
            return inputServices.GetHardWareInfo();
        }

        /// <summary>
        /// Reports 0 analog inputs when no input sampler is registered.
        /// </summary>
        public short InputAnalogCount()
        {
            SamplerIn inputServices = GetSamplerIn();
            if (inputServices == null)
                return 0;
            return inputServices.InputAnalogCount();
        }

        //*******************************************
        // is the contactClosureMode Enabled
        //*******************************************
        public bool ContactPowerEnabled(bool contactClosureMode)
        {
            SamplerIn inputServices = GetSamplerIn();
            if (inputServices == null)
                return false;

            return inputServices.ContactPowerEnabled(contactClosureMode);
        }

        /// <summary>
        /// With no input sampler, an empty bit set is returned instead of null.
        /// </summary>
        public BitsClass DigitalInPut_GetCurrentValue()
        {
            SamplerIn inputServices = GetSamplerIn();
            if (inputServices == null)
                return new BitsClass();

            return inputServices.DigitalInPut_GetCurrentValue();
            
        }

        /// <summary>
        /// Unlike the current value, the configuration comes back as null when no input sampler is
        /// registered.
        /// </summary>
        public DigitalInputStatus DigitalInPut_GetCurrentConfiguration()
        {
            SamplerIn inputServices = GetSamplerIn();
            if (inputServices == null)
                return null;
            return inputServices.DigitalInPut_GetCurrentConfiguration();
        }

        /// <summary>
        /// With no output sampler, an empty bit set is returned instead of null.
        /// </summary>
        public BitsClass DigitalOutPut_CurrentState()
        {
            SamplerOut outPutServices = GetOutPutSamplerServices();
            if (outPutServices == null)
                return new BitsClass();

            return outPutServices.DigitalOutPut_CurrentState();
        }

        /// <summary>
        /// Does nothing when no output sampler is registered.
        /// </summary>
        public void DigitalOutPut_SetBitState(BitsClass bits)
        {
            SamplerOut outPutServices = GetOutPutSamplerServices();
            if (outPutServices == null)
                return;

            outPutServices.DigitalOutPut_SetBitState(bits);
        }
    }
}
