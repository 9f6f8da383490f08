/*
 * Exposes a USB-connected recording unit to the rest of the program through one class that
 * implements several interfaces. Most members either forward to the engine returned by
 * ECorderEngineServices.EngineFactory() or send a request message with CreateAndSendMessageV2 and
 * unpack the response. A caller lists units with GetListOfAttachedDevices and stores one with
 * SelectDevice. It then runs DeviceInitializeNoDocument or DeviceInitializeWithDocument, which
 * initialise that unit, update firmware, set it up and find I2C front ends; with a document they
 * also look for pods. Channel, front end and pod state lives in the engine, and the selected
 * device field is what links selection to initialisation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SolmeZa;
using System.Windows.Forms;
using cylaRia.Device;
using cylaRia.Device.Pods.PodControlsNS;
using cylaRia.Device.FrontEnds;
using cylaRia.Device.eCorder;
using InterfaceFactoryNS;
using HardWareSettings;
using cylaRia.USB;
using cylaRia.Device.FrontEnds.I2C;
using cylaRia.Device.Pods;
using cylaRia.Services;
using cylaRia.Services.InputServices;
using InterfaceFactoryNS.HardWare;
using cylaRia.Windows;
using cylaRia.Factory;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.Settings;
using InterfaceFactoryNS.QuickSetSettings;
using cylaRia.Device.FrontEnds.C4D;
using cylaRia.HardWare;
using cylaRia.Services.OutPutServices;
using static InterfaceFactoryNS.QuickSetSettings.GUID_ID;
using cylaRia.Device.Pods.PodControlsNS.Code;
using cylaRia.Device.FrontEnds.Potentiostat;

namespace cylaRia
{
    /// <summary>
    /// Public Interface Methods for Integration 
    /// </summary>
    public class UsbDeviceInterface : IEDaqLimitedAccessI,DeviceInterfaceV2I,ConnectedDeviceInfoI, DeviceInitiationTearDownI, AnalogInputI,SettingI
    {
        /// <summary>
        /// These facet properties return this same object, so going through any of them reaches the
        /// members below.
        /// </summary>
        public DeviceInitiationTearDownI DeviceInitiationTearDown { get { return this; } }
        public AnalogInputI HardwareCapabilitiesInterface { get { return this; } }
        public SettingI GetSettings { get { return this; } }
        /// <summary>
        /// Unlike the facets above, these three call EngineFactory() on every read, so they reflect
        /// whichever engine is current at the time of the read.
        /// </summary>
        public  SamplingI SamplingInterface { get {return ECorderEngineServices.EngineFactory();} }
        public OutPutInterfaceI AnalogOutputInterface { get { return ECorderEngineServices.EngineFactory().OutPutInterfaceInterface; } }
        public DigitalInterfaceI DigitalInterface { get { return ECorderEngineServices.EngineFactory(); } }

        /// <summary>
        /// Casts the engine interface straight to FrontEndsDevicesI, so this throws if the engine
        /// does not implement it; the pod lookup itself is done by the engine.
        /// </summary>
        public PodHardwareI Pod_Device_GetDevice(HardwareClientChannelIndex hChan)
        {
            FrontEndsDevicesI dev = (FrontEndsDevicesI)GetRalvivoEngine();
            return dev.Pod_Device_GetDevice(hChan);
        }


        /// <summary>
        /// Set by SelectDevice and passed to Device_Initialize in DeviceInitializeNoDocument, so
        /// selection must come before initialisation; it is null until then, and ConnectedDevice
        /// just reports it.
        /// </summary>
        HardWareDevicePortInfo _mDeviceSelected = null;
        public void SelectDevice(HardWareDevicePortInfo device)
        {
            _mDeviceSelected = device;
        }

        public HardWareDevicePortInfo ConnectedDevice { get { return _mDeviceSelected; } }


        string _mDeviceId = "";
        public UsbDeviceInterface( string devId="")
        {
            _mDeviceId = devId;
        }

        /// <summary>
        /// With ralviVoDevicesOnly true the USB scan is narrowed by the controller. The units are
        /// listed in scan order.
        /// </summary>
        public List<HardWareDevicePortInfo> GetListOfAttachedDevices(bool ralviVoDevicesOnly)
        {
                
            // A new controller is made for each scan, and none is kept between calls.
            UsbMessageController usbController = new UsbMessageController();
            
            List<UsbInfo> allDevices = usbController.LookForUsbDevices( ralviVoDevicesOnly );

            List<HardWareDevicePortInfo> res = new List<HardWareDevicePortInfo>();

            // Each UsbInfo goes into the list typed as HardWareDevicePortInfo; an empty scan gives
            // an empty list.
            foreach( UsbInfo info in  allDevices)
            {
                res.Add(info);
            }

            return res;
        }

        /// <summary>
        /// Asks the I2C locator for attached front ends and attaches each one to its analog input
        /// channel; DeviceInitializeNoDocument calls this once setup has succeeded.
        /// </summary>
        public void FindConnectedFrontEnds()
        {

            I2CFrontEndLocator frontEndLocator = new I2CFrontEndLocator(ECorderEngineServices.EngineFactory());

            List<FrontEndDriverBaseClass> found = frontEndLocator.FindAttachedDevices();

            // A null result from the locator leaves every channel untouched.
            if (found != null)
            {
                foreach ( FrontEndDriverBaseClass front in found)
                {

                    // The channel number comes from the front end's own controller when it has
                    // one; otherwise the locator works out which channel the device sits on. The
                    // -1 is only a start value, and both branches overwrite it.
                    int chanNum = -1;
                    if (front.FrontEndController != null)
                    {
                        chanNum = front.FrontEndController.HardwareChannelNumber.Value;
                    }
                    else
                    {
                        chanNum = frontEndLocator.FindChannelAttached(front);
                    }

                    HardwareClientChannelIndex hChan = new HardwareClientChannelIndex(chanNum);
                    // A front end whose index fails Valid() is skipped without any message.
                    if (hChan.Valid())
                    {
                        ChannelInServices frontChannel = ECorderEngineServices.EngineFactory().GetSamplerIn().GetAnalogChannelInServices(new HardwareClientChannelIndex(chanNum));

                        // A front end with a controller is added directly. Its version, channel
                        // and high gain value also become the output capabilities of the first
                        // stimulator output channel, but only when that output container exists.
                        if (front.FrontEndController != null)
                        {
                            frontChannel.AnalogChannel().AddFrontEnd(front.FrontEndController);
                            SamplerOut outputSampler = ECorderEngineServices.EngineFactory().GetOutPutHardWareChannelStateBase();
                            if (outputSampler.GetAnalogOutPutChannelContainer(HardwareClientChannelIndex.StimulatorFirstChannel.Value) != null)
                            {
                                outputSampler.GetAnalogOutPutChannelContainer(HardwareClientChannelIndex.StimulatorFirstChannel.Value).AnalogChannel().OutPutDriverCapabilities = new PotentiostatOutPutCapabilities(front.FrontEndController.MyVersion, front.FrontEndController.HardwareChannelNumber, front.FrontEndController.FrontEndCapabilities.HG_Gain);
                            }
                        }
                        else if (front.FrontEndType == FrontEndType.C4DType)
                        {

                            // A C4D front end without a controller is wrapped in a C4DFrontEnd
                            // built from the engine's unit details.
                            ECoderDetails details = ECorderEngineServices.EngineFactory().ECorderDetails();

                            C4DFrontEnd c4d = new C4DFrontEnd(front, ECorderEngineServices.EngineFactory(), hChan, false, details);
                            // If the C4D wrapper could not be created, no front end is added, and
                            // the channel gets the EA010 driver capabilities for its index
                            // instead. Front ends of any other type without a controller are left
                            // out.
                            if (c4d.CreatedC4DFrontEnd)
                            {
                                frontChannel.AnalogChannel().AddFrontEnd(c4d);
                            }
                            else
                            {
                                ECorderDriverCapabilities_EA010 output = new ECorderDriverCapabilities_EA010(hChan);

                                frontChannel.AnalogChannel().UpdateDriverCapabilities(output);

                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the first analog inputs for pods and installs a pod front end wherever the locator
        /// reports a change. Channels that already have a front end are skipped.
        /// </summary>
        public void LookForPods( DocumentQuickSetI documentQuickSet )
        {
            I2CFrontEndLocator frontEndLocator = new I2CFrontEndLocator(ECorderEngineServices.EngineFactory());

            int chanMax = ECorderEngineServices.EngineFactory().GetSamplerIn().InputAnalogCount();
            // The scan is capped at four inputs. For example, a unit with 8 inputs gives chanMax 4
            // (channels 0 to 3), and a unit with 2 gives channels 0 and 1.
            chanMax = Math.Min(chanMax, 4);

            for( int chan = 0; chan < chanMax; chan++)
            {
                HardwareClientChannelIndex hChan = new HardwareClientChannelIndex(chan);
                HardWareChannelBase channelBase = ECorderEngineServices.EngineFactory().GetHardWareChannelStateBase(hChan);
                // A plain input has no channel object, and no front end either.
                if (channelBase == null || channelBase.DoIHaveAFrontEnd() == false)
                {
                    // found stays null unless the channel already carries an IsoTonePort front
                    // end; the locator compares against it to decide whether the pod changed.
                    PodHardware found = null;
                
                    // The loop counter doubles as the device number given to the pod controls and
                    // to the locator.
                    DeviceNumberType channel = (DeviceNumberType)chan;
                
                    
                    if (channelBase != null && channelBase.FrontEndType == FrontEndType.IsoTonePortType)
                    {
                        PodInputFrontEnds pods = channelBase as PodInputFrontEnds;

                        if (pods != null)
                        {
                            found = pods.GetPodInfo();

                        }
                    }
                    // Without an engine that is an ECorderInterface, no pod controls can be built,
                    // so the channel is skipped.
                    if (GetRalvivoEngine() as ECorderInterface != null)
                    {
                        // New pod controls are built for each scanned channel and tied to the
                        // document's quick-set data and to this channel's index and device number.
                        PodDeviceControls podControl = new PodDeviceControls((ECorderInterface)GetRalvivoEngine(), documentQuickSet, hChan, channel);
                        

                        PodHardware newPodHardWare = null;
                        // When changed is true but newPodHardWare is null, the channel is left as
                        // it is. Only a changed, non-null pod gets a new PodInputFrontEnds and is
                        // enabled in the IsoPod channel settings.
                        bool changed = frontEndLocator.FindChangedPods(podControl, channel, found, out newPodHardWare);
                        
                        if (changed)
                        {
                            ChannelInServices frontChannel = ECorderEngineServices.EngineFactory().GetSamplerIn().GetAnalogChannelInServices(hChan);

                            if (newPodHardWare != null)
                            {
                                frontChannel.AnalogChannel().AddFrontEnd(new PodInputFrontEnds(ECorderEngineServices.EngineFactory(), newPodHardWare, hChan, podControl));
                                ChannelSettings.GetIsoPodsSettings().SetChannelEnabled(hChan, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pods are searched only after the unit itself initialised without error, and the
        /// initialisation result is returned either way.
        /// </summary>
        public ErrorMessage DeviceInitializeWithDocument(IRecordingSettings runningSettings)
        {
            ErrorMessage deviceError = DeviceInitializeNoDocument();

            if (deviceError.NoError())
            {
                LookForPods(runningSettings.DocumentQuickSet);
            }

            return deviceError;

        }

        /// <summary>
        /// Each pass initialises the selected device, runs startup and firmware update, then sets
        /// the unit up. A TryAgain result from startup leads to a restart and another pass; any
        /// other failure returns at once. Notifications are posted only when a notification center
        /// exists.
        /// </summary>
        public ErrorMessage DeviceInitializeNoDocument()
        {
            string message = "Updating hardware unit. Please wait…";
            if (NotificationCenterV2.NcExist())
            {
                NotificationCenterV2.GetNc().RegisterEvent(new PowerLabEventMessage(PowerLabUpdateEvent.PowerlabEventUpdate,
                                           message, Error.NoErrorE, RalvivoThreadsV2.MainRalvivoThreadE));
            }
       

            ErrorMessage initutializeError= new ErrorMessage();

            int i=0;

            // This allows at most two passes. i goes from 0 to 1 on the first pass and from 1 to 2
            // on the second, after which i <= 1 fails.
            while (i <= 1)
            {
                i++;
                    // Device_Initialize receives whatever SelectDevice stored, which is null if
                    // SelectDevice was never called.
                    ECorderEngineServices.EngineFactory().Device_Initialize(_mDeviceSelected);


                    UsbBaseClass.UpdateBlueResultType results;
                    // Any exception from startup is turned into a restart-needed result and a
                    // communication error. Because that result is not TryAgain, the branch below
                    // reports it and returns at once.
                    try
                    {
                        initutializeError = ECorderEngineServices.EngineFactory().StartupAndUpdateFirmWare(out results);
                    }
                    catch
                    {
                        results = UsbBaseClass.UpdateBlueResultType.PowerLabNeedsToRestart;
                        initutializeError = new ErrorMessage("Communication Issue", "The e-corder needs to be manually restarted.", "");
                    }

                    ECorderEngineServices.SetUpState setUpResults = ECorderEngineServices.SetUpState.WorkedE;
                    if (initutializeError.Error())
                    {

                        // Only TryAgain leads to another pass; every other startup failure is
                        // posted and returned immediately, without setup.
                        if (results != UsbBaseClass.UpdateBlueResultType.TryAgain)
                        {
                            message = initutializeError.messgae;
                            if (NotificationCenterV2.NcExist())
                            {
                                NotificationCenterV2.GetNc().RegisterEvent(new PowerLabEventMessage(PowerLabUpdateEvent.PowerlabEventUpdate,
                                                           message, Error.GeneralError, RalvivoThreadsV2.MainRalvivoThreadE));
                            }
                            return initutializeError;
                        }
                        else
                        {

                            // A TryAgain failure skips setup and goes to the restart branch below.
                            setUpResults = ECorderEngineServices.SetUpState.RestartingE;
                        }
                    }
                    if (initutializeError.NoError())
                    {

                        message = "Setting up hardware unit. Please wait…";
                        if (NotificationCenterV2.NcExist())
                        {
                            NotificationCenterV2.GetNc().RegisterEvent(new PowerLabEventMessage(PowerLabUpdateEvent.PowerlabEventUpdate,
                                                       message, Error.NoErrorE, RalvivoThreadsV2.MainRalvivoThreadE));
                        }
                    
                        MessageDataBlock update;
                        // Setup reports its own outcome through the returned state, which can
                        // itself ask for a restart or report failure.
                        setUpResults = ECorderEngineServices.EngineFactory().SetUpEcoderAndGetDetails(out update);
                    }
            
                    // A setup failure ends the method with a new error built from the notification
                    // text.
                    if (setUpResults == ECorderEngineServices.SetUpState.FailedE)
                    {
                        message = "Error seting up HardWare";
                        if (NotificationCenterV2.NcExist())
                        {
                            NotificationCenterV2.GetNc().RegisterEvent(new PowerLabEventMessage(PowerLabUpdateEvent.PowerlabEventUpdate,
                                                           message, Error.GeneralError, RalvivoThreadsV2.MainRalvivoThreadE));
                        }
                        // The returned ErrorMessage carries the setup failure to callers as well
                        // as the notification.
                        initutializeError = new ErrorMessage("Hardware Setup", message, "");
                        return initutializeError;
                    }
                    else if (setUpResults == ECorderEngineServices.SetUpState.RestartingE)
                    {
                        // The unit is restarted and then given ten seconds before the loop tries
                        // again. If this was the second pass, the loop ends and the error from
                        // that pass is returned.
                        message = "eCorder restarting";
                        System.Threading.Thread.Sleep(10);
                        ECorderEngineServices.EngineFactory().Restart(); 
                        if (NotificationCenterV2.NcExist())
                        {
                            NotificationCenterV2.GetNc().RegisterEvent(new PowerLabEventMessage(PowerLabUpdateEvent.PowerlabEventUpdate,
                                                       message, Error.NoErrorE, RalvivoThreadsV2.MainRalvivoThreadE));
                        }
                        System.Threading.Thread.Sleep(new TimeSpan(0, 0, 10));
                    }
                    else if (initutializeError.NoError())
                    {
                        // Front ends are looked for only after a successful setup, and the final
                        // notification uses the complete event instead of the update event.
                        FindConnectedFrontEnds();
                        message = "Setting up complete";
                        if (NotificationCenterV2.NcExist())
                        {
                            NotificationCenterV2.GetNc().RegisterEvent(new PowerLabEventMessage(PowerLabUpdateEvent.PowerlabUpdateComplete,
                                                       message, Error.NoErrorE, RalvivoThreadsV2.MainRalvivoThreadE));
                        }

                        // Setting i past the limit and breaking both end the loop. The method then
                        // returns this pass's result, which is NoError.
                        i = 100;
                        break;
                    }

            }

            // Reached when the loop has run out of passes or has been broken out of after success.
            return initutializeError;
        }

        /// <summary>
        /// Shuts the engine down only while the PowerLab is active, so a call with no active unit
        /// does nothing.
        /// </summary>
        public void DeviceShutdown()
        {
            if (ECorderEngineServices.PowerLabActive())
            {

                ECorderEngineServices.EngineFactory().ShutDown(); 
            }

        }

        DebugWindow _mDebugWindow = null;
        /// <summary>
        /// Each call builds a new debug window and shows it modeless with mainForm as owner; the
        /// field keeps only the latest one.
        /// </summary>
        public void Debug_DeviceDialog(Form mainForm)
        {
            _mDebugWindow = new DebugWindow();

            _mDebugWindow.Show( mainForm);
        }



        /// <summary>
        /// The limited path splits startup into two calls: this one runs
        /// LimitedInitializeWithDevice, and LimtedInitializePart2LoadEnabler then runs the startup
        /// and firmware step.
        /// </summary>
        public void LimtedInitialize( HardWareDevicePortInfo device ) 
        {
            

            ECorderEngineServices.EngineFactory().LimitedInitializeWithDevice(device);
          
        }

        public void LimtedInitializePart2LoadEnabler(HardWareDevicePortInfo device)
        {
            UsbBaseClass.UpdateBlueResultType firmwareResults;
            // Both the firmware result and the returned ErrorMessage are discarded, so callers get
            // no failure report from this step.
            ECorderEngineServices.EngineFactory().StartupAndUpdateFirmWare(out firmwareResults);
            

        }

        /// <summary>
        /// Reads and writes the serial number through container messages; the getter returns an
        /// empty string when no response comes back.
        /// </summary>
        public string SerialNumber
        {
            set
            {
                
                ECorderEngineServices.CreateAndSendMessageV2  (   ObjectClassId.ClContainer,
                                 ActionType.SSetSerNum,
                                 new DataPairs ( value));
            }
            get
            {

                MessageDataBlock response = ECorderEngineServices.CreateAndSendMessageV2  (   ObjectClassId.ClContainer,
                                                                                ActionType.SGetSerNum,
                                                                                null);
                if (response == null)
                {
                    return "";
                }
                else
                {
                    return response.GetDataPairs().GetStringType();
                }

            }
        }

        /// <summary>
        /// Returns three pairs, rsrcType, rsrcID and oem, read from the response's first three
        /// elements, or null when there is no response.
        /// </summary>
        public KeyValuePair<string, string>[] GetOEMInformationFromResource()
        {
            // The array size of three matches the three elements read below.
            KeyValuePair<string, string>[] results = new KeyValuePair<string,string>[3] ;

            KeyValuePair<string, string> instanceType;
            MessageDataBlock response = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.ClContainer,
                                                                               ActionType.SGetOemInfo,
                                                                               null);
            if (response == null)
            {
                return null;
            }

            instanceType = new KeyValuePair<string,string>("rsrcType", response.GetDataPairs().GetElementInt32( DataPairs.ElementE.OneE).ToString());
            results[0] = instanceType;

            instanceType = new KeyValuePair<string, string>("rsrcID", response.GetDataPairs().GetElementUInt32(DataPairs.ElementE.TwoE).ToString());
            results[1] = instanceType;

            instanceType = new KeyValuePair<string, string>("oem", response.GetDataPairs().GetElementString(DataPairs.ElementE.ThreeE));
            results[2] = instanceType;

            return results;
        }

        

        public void LimitedShutDown()
        {
            if (ECorderEngineServices.PowerLabActive())
            {
                ECorderEngineServices.EngineFactory().LimitedShutDown();
            }
        }

        /// <summary>
        /// Sends the OEM resource update request and ignores the reply; WriteResources ends with
        /// the same request.
        /// </summary>
        public void ClearResources()
        {
            MessageDataBlock response = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.CObjectServices,
                                                                               ActionType.SUpdateOemRsrcs,
                                                                               null);
        }

        /// <summary>
        /// Returns null when the unit gives no response; otherwise the details are unpacked from
        /// the response data.
        /// </summary>
        public HardWareDetailsI DeviceHardwareDetails()
        {
            MessageDataBlock  response = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.ClContainer,
                                                                               ActionType.SGetSysInfo,
                                                                               null);
            if (response == null)
            {
                return null;
            }

            return response.GetDataPairs().GetECoderDetails();
            
        }

        public void SetName(string name)
        {
            MessageDataBlock response = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.ClContainer,
                                                                               ActionType.SSetBoxName,
                                                                               new DataPairs(name));
        }

        /// <summary>
        /// Fetches one OEM resource by id and index and returns the raw response, including null.
        /// </summary>
        public   MessageDataBlock GetEcorderResource( long res, int index)
        {
            return ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.ClContainer,
                                                                               ActionType.SGetOemRsrc,
                                                                               new DataPairs(res, index));
        }

        /// <summary>
        /// Walks resource indexes from 1 upward, one request each, and stops at the first null or
        /// error response. For example, a unit that answers for indexes 1 to 3 yields three
        /// entries, and the request for index 4 ends the loop.
        /// </summary>
        public List<ResourceData> GetAllEcorderResource()
        {
            int index = 1;
            List<ResourceData> results = new List<ResourceData>();
            while (true)
            {

                MessageDataBlock response = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.ClContainer,
                                                                               ActionType.SGetOemIndRsrc,
                                                                               new DataPairs(index));

                if ((response == null) || (response.Errors()))
                {
                    break;
                }
                ResourceData values = response.GetDataPairs().GetResourceData ();
                results.Add(values);
                index++;
                
             
            }

            return results;
        }

      
        /// <summary>
        /// Builds a new library on each call; nothing is read from the unit.
        /// </summary>
        public ResourceLibrary GetKnownResources()
        {
            return new ResourceLibrary();
        }

        /// <summary>
        /// Sends each non-null data block as a new OEM resource through the engine's local send,
        /// then sends one update request. A null resource sends nothing, null blocks are skipped,
        /// and every reply is ignored.
        /// </summary>
        public void WriteResources(RalvivoResource resource)
        {
            if (resource == null)
            {
                return;
            }

            for (int i = 0; i < resource.NumberOfResources(); i++)
            {
                DataBlock dataBlock = resource.GetBlockData(i);
                if (dataBlock == null)
                {
                    continue;
                }
                MessageDataBlock response = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(ObjectClassId.CObjectServices,
                                                                               ActionType.SNewOemRsrc,
                                                                               new DataPairs(dataBlock));
            }

            MessageDataBlock respons = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.CObjectServices,
                                                                                ActionType.SUpdateOemRsrcs,
                                                                                null);

        }

        /// <summary>
        /// Returns null when there is no response; otherwise the list is unpacked from the response
        /// data.
        /// </summary>
        public ObjectInstanceId[] GetAllLoadedObjects()
        {
            ObjectInstanceId[] results = null;

            MessageDataBlock response = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.CObjectServices,
                                                                                ActionType.SGetDInstances,
                                                                                new DataPairs(1414361959L, MessageIdentifierType.KListOfClasses));
            if (response != null)
            {
                results = response.GetDataPairs().GetObjectList();
            }

            return results;

        }
  
        /// <summary>
        /// Turns the four bytes of num into four chars, most significant byte first. Each pass
        /// takes the low byte, inserts it at the front and shifts right by 8. For example,
        /// 0x41424344 yields 'D', then 'C', 'B' and 'A' inserted in front, giving "ABCD".
        /// </summary>
        private string ConverInt2String(uint num)
        {
            StringBuilder results = new StringBuilder();
            for (int i = 0; i < 4; i++)
            {
              char addchar = (char)(num & 0xFF);
              results.Insert(0, addchar);
              num = num >> 8;
            }

            return results.ToString();
        }

        /// <summary>
        /// Builds one text line per class reported by the unit, with the class name shown as four
        /// characters through ConverInt2String. The result is an empty string when there is no
        /// response or no classes.
        /// </summary>
        public string GetAllLoadedClasses()
        {
            StringBuilder stringBuilder = new StringBuilder();
            MessageDataBlock response = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.CObjectServices,
                                                                                ActionType.SGetClasses,
                                                                                new DataPairs(1414361959L, MessageIdentifierType.KListOfClasses));
            if (response == null)
            {
                return stringBuilder.ToString();
            }

            object vals = response.GetDataPairs().GetRawData(DataPairs.ElementE.OneE);

            
            // This is a direct cast, so raw data of another type throws InvalidCastException,
            // while null passes through and gives the empty result.
            EcorderClassinfo[] results = ( EcorderClassinfo[])vals;

            if ((results != null) && (results.Length > 0))
            {
                foreach (EcorderClassinfo info in results)
                {
                    stringBuilder.AppendLine(String.Format("Name: {0}, Count {1}, Version {2}", ConverInt2String(info.Name),info.Instances, info.Version));
                }

            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns "0" when there is no response or the response has errors, so 0 can mean either
        /// no free memory or no answer.
        /// </summary>
        public string GetFreeMemory()
        {
            int num  =0 ;

            MessageDataBlock response = ECorderEngineServices.CreateAndSendMessageV2(ObjectClassId.ClContainer,
                                                                                ActionType.SGetFreeMem,
                                                                                null);
            if ((response != null) && (response.NoErrors))
            {
                num = response.GetDataPairs().GetElementOneInt32();
            }

            return num.ToString();
        }

        /// <summary>
        /// Sends through the engine instance's local sender instead of the static
        /// CreateAndSendMessageV2 used by most other members.
        /// </summary>
        public MessageDataBlock SendMessage(ObjectClassId classId, ActionType actionType, DataPairs dataPairs)
        {
            return ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(classId, actionType, dataPairs);
        }

        public HardWareChannelBase GetHardWareChannelStateBase(HardwareClientChannelIndex chan)
        {
            return ECorderEngineServices.EngineFactory().GetHardWareChannelStateBase(chan);
        }

        public List<KeyValuePair<HardwareClientChannelIndex, GUID_ID.MyGuid>> GetHardWareInfo()
        {
            return ECorderEngineServices.EngineFactory().GetHardWareInfo();
        }
        public int InputAnalogCount() { return  ECorderEngineServices.EngineFactory().InputAnalogCount();}

        /// <summary>
        /// All engine-interface calls below go through this. Most of them cast or dereference the
        /// result directly; GetChannelType instead returns NoneAssigned when it is null.
        /// </summary>
        protected RALVIVODeviceI GetRalvivoEngine()
        {
            return ECorderEngineServices.EngineFactory().ECorderInterface();
        }

        public void InitializeDeviceForNewFile()
        {
            ECorderEngineServices.EngineFactory().InitializeDeviceForNewFile();
        }

        public string FrontendChannelName(HardwareClientChannelIndex hChan)
        {
            return GetRalvivoEngine().HardwareChannelName(hChan);
        }
        


        /// <summary>
        /// The cast throws when the engine does not implement FrontEndsDevicesI; callBack is passed
        /// on unchanged.
        /// </summary>
        public bool FrontEnd_Zero_Device(HardwareClientChannelIndex hChan, UpdateStatusD callBack)
        {
            FrontEndsDevicesI frontEnds = (FrontEndsDevicesI)GetRalvivoEngine();
            return frontEnds.FrontEnd_Zero_Device(hChan, callBack);
        }
        public FrontEndType GetChannelType(HardwareClientChannelIndex hChan)
        {
            if (GetRalvivoEngine() == null)
            {
                return FrontEndType.NoneAssigned;
            }
            return GetRalvivoEngine().GetFrontEndType(hChan);
        }

        public DriverCapabilitiesI GetDriverCapabilities(HardwareClientChannelIndex hChan)
        {
            return GetRalvivoEngine().GetDriverCapabilities(hChan);
        }
        /// <summary>
        /// Maps the channel's front end type to a GUID and asks the object factory for a settings
        /// object, passing the channel index as an int and the channel as the constructor argument.
        /// The result is null if the created object is not a HardWareChannelBaseSettings, which the
        /// assert flags.
        /// </summary>
        public object GetEcorderSettings(HardwareClientChannelIndex hChan)
        {
            MyGuid id = ChannelSettings.GetGuid(GetRalvivoEngine().GetDriverCapabilities(hChan).FrontEndType);

            HardWareChannelBaseSettings returnvalue = ObjectFactoryBank.CreateInstance(id, (int)hChan.Value, new object[] { hChan }) as HardWareChannelBaseSettings;
            DebugAssertError.Assert(returnvalue != null, "Assert()");
            return returnvalue;
        }

        /// <summary>
        /// When the engine has no channel object for hChan, this asserts and then returns null.
        /// </summary>
        public IHardwareUnits ChannelHardWareUnits(HardwareClientChannelIndex hChan)
        {
            HardWareChannelBase channel = ECorderEngineServices.EngineFactory().GetHardWareChannelStateBase(hChan);
            DebugAssertError.Assert(channel != null, "Assert()");
            if (channel != null)
            {
                return channel.ChannelHardWareUnits();  
            }
            return null;
        }

        /// <summary>
        /// When the engine has no channel object for hChan, this asserts and then returns null
        /// instead of a units string.
        /// </summary>
        public string DeviceUnitsTypeString(HardwareClientChannelIndex hChan)
        {
            HardWareChannelBase channel = ECorderEngineServices.EngineFactory().GetHardWareChannelStateBase(hChan);
            DebugAssertError.Assert(channel != null, "Assert()");
            if (channel != null)
            {
                return channel.DeviceUnitsTypeString();  
            }
            return null;
        }

        /// <summary>
        /// Returns null, after the assert, when the channel's settings object is not C4D settings,
        /// for example on a potentiostat channel.
        /// </summary>
        public object C4D_Settings(HardwareClientChannelIndex channel)
        {
            C4DFrontEndSetting setting = GetEcorderSettings(channel) as C4DFrontEndSetting;
            DebugAssertError.Assert(setting != null, "Assert()");
            return setting;
        }

        /// <summary>
        /// Returns null, after the assert, when the channel's settings object is not potentiostat
        /// settings, for example on a C4D channel.
        /// </summary>
        public object PotentiostatSetting(HardwareClientChannelIndex channel)
        {
            PotentiostatSetting setting = GetEcorderSettings(channel) as PotentiostatSetting;
            DebugAssertError.Assert(setting != null, "Assert()");
            return setting;
        }
    }



}
