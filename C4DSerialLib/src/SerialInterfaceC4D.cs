/*
 * Adapts a serial-connected C4D box to IDevInterface by turning each call into a command object
 * that a Controller exchanges with the device and whose reply it then parses. Most exchanges run
 * under one static lock, mSerialBlocker, and each stores its command in mCommand and its success
 * flag in mCommandsWorking. DeviceSelected supplies the port, and SetUpComPort must then run: it
 * opens the port, loads chanList and sets DeviceMode, and most channel methods read chanList.
 * Callers pass zero-based channels, which are shifted by one before sending. Sampling makes one
 * read on a separate thread, stores the value for GetAvgSampleValue and then invokes the caller's
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C4DInterface;
using SolmeZa;
using InterfaceFactoryNS.HardWare;

namespace C4DSerialLib
{
    public class SerialInterfaceC4D : IDevInterface
    {
        /// <summary>
        /// Sentinel filter number that callers pass to SetOptionFilter, and get back from
        /// GetOptionFilter, to mean the filter is off. It is compared after a cast to int.
        /// </summary>
        public const uint FilterOFF = 10000;
        /// <summary>
        /// Static, so every instance in the process serializes on the same monitor. C# locks are
        /// reentrant, which lets SetUpComPort call Version and RestoreState call the Set methods
        /// while already holding it.
        /// </summary>
        private static readonly object mSerialBlocker = new object();
        protected C4DSharedStruct MIc4DSharedStruct;
        /// <summary>
        /// Owns the serial connection. SetUpComPort replaces it with a new instance when a setup
        /// attempt fails.
        /// </summary>
        private Controller controller;
        /// <summary>
        /// Set by DeviceSelected. Its MComPort names the port that SetUpComPort opens.
        /// </summary>
        protected C4DSharedStruct mDevice;
        /// <summary>
        /// Overwritten by the out argument of every GetCommand and SetCommand call, so it reflects
        /// only the most recent exchange.
        /// </summary>
        protected bool mCommandsWorking = true;
        /// <summary>
        /// One-based device channel that WorkThreadFunction samples. It is -1 until StartSampling
        /// or GetSingleValue sets it.
        /// </summary>
        private int mRecordedChan = -1;
        /// <summary>
        /// Channel list read from the device by SetUpComPort. It is null before setup and after a
        /// failed attempt, and methods that read MoreThanOneChannel or LookupChannel need it
        /// loaded.
        /// </summary>
        private ChannelInfoController chanList;

        /// <summary>
        /// Passed by ref on every exchange and overwritten by every caller, so it is only
        /// meaningful while mSerialBlocker is held.
        /// </summary>
        private C4DCommands mCommand;
        /// <summary>
        /// The last sample value and whether it is still unread. GetAvgSampleValue hands it out
        /// once and then clears the flag.
        /// </summary>
        private double mResult;
        private bool mResultSet;


        /// <summary>
        /// CheckstatusOK reads these fields. TuneOnErrorMessage arms the alert with a parent form,
        /// and mCurrentlyShowingAlert is set on the first alert and never cleared, so at most one
        /// disconnect box is shown per instance.
        /// </summary>
        private bool mShowAlertOnError;
        private bool mCurrentlyShowingAlert;
        private Form mParent;
        private CallBackWhenDone mCallBack;


        public C4DSharedStruct GetDevice
        {
            get { return MIc4DSharedStruct; }
        }

        /// <summary>
        /// Set to ES010 by DeviceSelected. SetUpComPort overwrites it with channel 0's head type
        /// when the firmware reports 19 or higher.
        /// </summary>
        public HeadType DeviceMode { get; private set; }

        /// <summary>
        /// Identifies this interface as a serial source, not a USB one.
        /// </summary>
        public bool IsUsbSource()
        {
            return false;
        }
        public bool IsSerialSource()
        {
            return true;
        }

        public SerialInterfaceC4D()
        {
            // Creates the controller without opening a port; SetUpComPort opens it.
            controller = new Controller();         
        }

        /// <summary>
        /// Gathers the indexes of ET010 channels first, then deletes them from highest to lowest so
        /// that no removal shifts an index still waiting to be deleted. For example, matches at 1
        /// and 3 delete 3 and then 1.
        /// </summary>
        public void RemoveUnsupportedDevices()
        {
            List<int> delMe = new List<int>();
            if (chanList != null)
            {
                for (int i = 0; i < chanList.SerialChannelCount; i++)
                {
                    if( chanList.GetChanViaIndex(i).ChannelType == HeadType.ET010 )
                    {
                        DebugLogging.DebugWriteLine(EventE.DevicesSCANNED, IssueLevelE.WARNING, "Found EA010 on Channel: " + i + " Removing from list");
                        delMe.Add(i);
                    }
                }
                if (delMe.Count > 0)
                {
                    for (int i = delMe.Count -1; i >= 0;  i--)
                    {
                        chanList.DeleteIndex(delMe[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public int MaxSamplePerSecondsIn()
        {
            return -1;
        }

		public void SetMonitorMode(bool monitorMode)
		{
			
		}


        /// <summary>
        /// True only when SetUpComPort has read an HE010 head on channel 0. It blocks the
        /// amplitude, scale-output and head-gain calls and enables the ET128 reference calls.
        /// </summary>
        private bool ET128Mode { get { return DeviceMode == HeadType.HE010; } }

        /// <summary>
        /// dev Pre "USB" connect detector
        /// </summary>
        /// <param name="dev">	</param>
        public void DeviceSelected(C4DSharedStruct dev)
        {
            // Only records the device; nothing is opened until SetUpComPort runs.
            mDevice = dev;
            // Default head type until SetUpComPort reads the real one.
            DeviceMode = HeadType.ES010;
           
        }

        /// <summary>
        /// Check Hardware for head type.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public bool IsThereAc4D(int channel)
        {
            return true;
        }

        public void StopSampling()
        {

        }

        public bool HasErrorHappend()
        {
            // Asks the controller directly and, unlike CheckstatusOK, never raises an alert.
            return !controller.Checkstatus();
        }

        public void TraceString(string debug)
        {
            DebugLogging.DebugWriteLine(IssueLevelE.TRACE, debug);
        }

        public void TuneOnErrorMessage(Form parent)
        {
            mParent = parent;
            mShowAlertOnError = true;
        }

        public void ResetErrors()
        {
            // Only clears the flag. It does not reconnect, and the next command overwrites the
            // flag anyway.
            mCommandsWorking = true;
        }

        public bool NoErrorsDetected()
        {
            return (mCommandsWorking == true);
        }

        /// <summary>
        /// Converts a caller's zero-based channel to the one-based number the device commands take,
        /// so channel 0 becomes 1.
        /// </summary>
        private int chanPlus(int c)
        {
            return c + 1;
        }

        /// <summary>
        /// Gets the count of how many samples we have made. Needed for timeout in C4DLogger
        /// </summary>
        /// <returns></returns>
        public long GetCountSamples()
        {
            return 1;
        }

        /// <summary>
        /// How many samples need to be droped from listening to the device.
        /// Used by C4DLogger code to ignor the first valuse when the device has not unplugged and replugged.
        /// </summary>
        /// <returns></returns>
        public int Samples2Drop()
        {
            return 0;
        }
        
        /// <summary>
        /// Should ask the box the software version.
        /// </summary>
        /// <returns>version 20.3 should return 20.3</returns>
        public double Version()
        {
            // SetUpComPort also reaches this lock while already holding it, which works because
            // the same thread may re-enter.
            lock (mSerialBlocker)
            {
                mCommand = new Version();
                // The reply is parsed as a number; a box reporting 20.3 yields 20.3, which
                // SetUpComPort compares with 19.
                return controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();
            }
        }

        /// <summary>
        /// Get chip name from the box.
        /// </summary>
        /// <returns></returns>
        public string DeviceName()
        {
            lock (mSerialBlocker)
            {
                mCommand = new Version();
                // Sends the same Version query as Version(), but reads the device name from the
                // reply object instead of parsing a number.
                Version version = controller.GetCommand(ref mCommand, out mCommandsWorking) as Version;
                return version.GetDeviceName();
            }
        }

        /// <summary>
        /// Should setup the device for a usb collect
        /// </summary>
        /// <returns>true if all went well and detection worked</returns>
        public bool SetUpComPort()
        {
            lock (mSerialBlocker)
            {
                //try twice. Detection might have just locked the ports for to long.
                try
                {
                    // With no controller, returns false without touching any port.
                    if (controller == null)
                    {
                        return false;
                    }
                    // ususally need 2 times
                    for (int xx = 0; xx < 2; xx++)
                    {
                        // should start the commport of this computer.
                        bool connect = controller.StartComDevice(mDevice.MComPort);
                        // If the port cannot be opened, setup ends at once with false, and no
                        // second attempt is made.
                        if (connect == false)
                        {
                            return false;
                        }

                        // for when we come online after usbview has been use and may not have turned off remote mode.
                        controller.AddToBuffer("DEBUG: clear buffer\n", SerialThread.DebugLevel.Normal);
                        mCommand = new ClearER_Buffer();
                        controller.GetCommand(ref mCommand, out mCommandsWorking);
                        System.Threading.Thread.Sleep(50);

                        // reset to in "no-remote" mode.
                        controller.AddToBuffer("DEBUG:Prompt false\n", SerialThread.DebugLevel.Normal);
                        // Sent with SetCommand here, while DisConnectUsb sends Prompt(true) before
                        // closing, so the two calls bracket a session.
                        mCommand = new Prompt(false);
                        controller.SetCommand(ref mCommand, out mCommandsWorking);

                        System.Threading.Thread.Sleep(50);
                        //For detection of our devices over and over again.
                        controller.AddToBuffer("DEBUG:Read ChanInfo\n", SerialThread.DebugLevel.Normal);
                        mCommand = new ChanInfo();
                        // The reply is cast to ChanInfo and parsed into the channel list. A null
                        // or empty list triggers one re-read with the same command object.
                        chanList = (controller.GetCommand(ref mCommand, out mCommandsWorking) as ChanInfo).ProcessReplyChannelInfo();
                        if (chanList == null || chanList.SerialChannelCount == 0)
                        {
                            // ok try again.
                            chanList = (controller.GetCommand(ref mCommand, out mCommandsWorking) as ChanInfo).ProcessReplyChannelInfo();
                        }
                        // An attempt counts only if the controller status is fine and the last
                        // exchange succeeded. Otherwise the controller is dropped and rebuilt and
                        // the loop runs once more, so at most two attempts happen.
                        if ((CheckstatusOK() == true) && (mCommandsWorking == true))
                        {
                            DebugAssertError.Assert(chanList != null, "Assert()");
                            break;
                        }
                        else
                        {
                            controller.AddToBuffer("Try again....................n", SerialThread.DebugLevel.Normal);
                            // do it all again ok?
                            controller.Disconnect();
                            // The next pass calls StartComDevice on this new controller with the
                            // same port.
                            controller = new Controller();
                            chanList = null;
                        }
                    }

                    // Success needs at least one channel. After two failed passes chanList is
                    // null, and the method falls through to return false.
                    if (chanList != null && chanList.SerialChannelCount > 0)
                    {
                        // Version() takes mSerialBlocker again on this thread while it is already
                        // held here.
                        double firmwareVersion = Version();
                        DebugLogging.DebugWriteLine(EventE.DevicesSCANNED, IssueLevelE.WARNING, "Version:" + firmwareVersion);
                        // Below 19, head info is not requested and DeviceMode keeps its earlier
                        // value, for example ES010 from DeviceSelected.
                        if (firmwareVersion >= 19) // first version to have heads.
                        {
                            // have chan list for GetCommand function.
                            mCommand = new HInfoChan();
                            HInfoChan headInfo = controller.GetCommand(ref mCommand, out mCommandsWorking) as HInfoChan;
                            // Writes head details into the existing chanList, so the ChanInfo read
                            // above must have produced a list.
                            headInfo.ProcessReplyChannelInfo(chanList);
                            // Channel 0's head type sets the mode for the whole box; HE010 here
                            // switches ET128Mode on.
                            DeviceMode = chanList.GetChanViaIndex(0).ChannelType;
                        }                       
                        return true;
                    }
                }
                catch
                {
                    // Any exception during setup is logged and becomes a false return.
                    DebugLogging.DebugWriteLine(IssueLevelE.ERROR, "SetUpComPort catch :(");
                }
            }
            return false;
        }

        /// <summary>
        /// Return the chanlist with info so HeadCollection can build the device list correctly
        /// </summary>
        /// <returns>the chan list from the device</returns>
        public ChannelInfoController GetChanList()
        {
            // Returns the list this instance holds, which is null before a successful
            // SetUpComPort. RemoveUnsupportedDevices edits the same list.
            return chanList;
        }

        /// <summary>
        /// Checks to see if there is a value to give. If so we pass it back.
        /// </summary>
        /// <param name="okResult"></param>
        /// <returns></returns>
        public double GetAvgSampleValue(out bool okResult)
        {
            // Hands out a value only once. A stored result comes back with okResult true and the
            // flag cleared, so a second call before the next read returns 0 with okResult false.
            if (mResultSet == false)
            {
                okResult = false;
                return 0;
            }
            okResult = true;
            mResultSet = false;
            return mResult;
        }


        /// <summary>
        /// </summary>
        /// <param name="okResult"></param>
        /// <param name="v"></param>
        /// <param name="rms"></param>
        /// <returns></returns>
        public long GetAvgSampleValueAndRms(out bool okResult, out double v, out double rms)
        {
            // Returns mResult as both v and rms, with okResult true and a count of 1. Unlike
            // GetAvgSampleValue, it neither checks nor clears mResultSet.
            okResult = true;
            v = mResult;
            rms = mResult;
            return 1;
        }


        public double GetSingleValue(int channel, string debugString)
        {
            lock (mSerialBlocker)
            {
                // Cleared first so that a failed read or an exception returns 0 rather than the
                // previous reading.
                mResult = 0;
                // When the link is already down, -9999 is returned without sending anything. This
                // differs from the 0 returned when the read itself fails.
                if (CheckstatusOK() == false) return -9999;
                try
                {
                    // Stores the one-based channel (channel 2 becomes 3), which is also the
                    // channel a later WorkThreadFunction run samples.
                    mRecordedChan = chanPlus(channel);
                    mCommand = new GetOneSample(chanList, mRecordedChan);
                    double res = controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();

                    // The value is marked fresh only if the status is still fine after the read;
                    // otherwise it is forced to 0.
                    if (CheckstatusOK() == true)
                    {
                        mResultSet = true;
                    }
                    else
                    {
                        mResultSet = false;
                        res = 0;
                    }
                    mResult = res;
                }
                catch
                {
                }
                    // An exception leaves mResult at the 0 set above and leaves mResultSet
                    // unchanged.
                    return mResult;
            }
        }


        /// <summary>
        /// Only needed on 128channel devices. 
        /// </summary>
        /// <param name="debugString"></param>
        /// <returns></returns>
        public double[] GetAllValues(string debugString)
        {
            // Returns null when the link is down or any exception occurs. Otherwise it returns the
            // reply parsed into an array of doubles.
            lock (mSerialBlocker)
            {
                mResult = 0;
                if (CheckstatusOK() == false) return null;
                try
                {
                    mCommand = new GetAllSamples(chanList);
                    return controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessAllReplyDouble();
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Checks the controller status. On failure, and once TuneOnErrorMessage has supplied a
        /// parent, it shows a modal restart warning a single time. That call blocks until
        /// dismissed, and most callers still hold mSerialBlocker meanwhile.
        /// </summary>
        private bool CheckstatusOK()
        {
            bool ok = controller.Checkstatus();
            if (ok == false)
            {
                if ((mShowAlertOnError) && (mParent != null) && (mCurrentlyShowingAlert == false))
                {
                    mCurrentlyShowingAlert = true;
                    MessageBox.Show(mParent, "Please restart the application to continue.",
                                                    "Detector has been disconnected", MessageBoxButtons.OK,
                                                    MessageBoxIcon.Warning);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Set the Amplitude for given channel(0 count from 0)
        /// </summary>
        /// <param name="channel">to set on</param>
        /// <param name="amp">.00-255.0 if 255.00 then set duty cycle to 100%</param>
        /// <param name="debugString"></param>
        public void SetAmplitude(int channel, int amp, string debugString)
        {
            // Rejected in ET128 mode before the lock is taken. The int amplitude is sent as a
            // double, so 255 becomes 255.0.
            if (ET128Mode == true)
            {
                DebugAssertError.Assert0("This call is not supported with ET128Mode  - SetAmplitude");
                return;
            }
            lock (mSerialBlocker)
            {
                double res = (double)amp;
                // Reads chanList.MoreThanOneChannel, so chanList must already be loaded by
                // SetUpComPort.
                mCommand = new Excite(chanPlus(channel), chanList.MoreThanOneChannel, res);
                controller.SetCommand(ref mCommand, out mCommandsWorking);
                CheckstatusOK();
            }
        }
        /// <summary>
        ///     Gets the Amplitude for the given channel (0 counts from 0)
        /// </summary>
        /// <param name="channel">that has the amplitude we need</param>
        /// <param name="debugString"></param>
        /// <returns>.00-255.0 if 255.00 then duty cycle is 100%</returns>
        public double GetAmplitude(int channel, string debugString)
        {
            if (ET128Mode == true)
            {
                DebugAssertError.Assert0("This call is not supported with ET128Mode  - GetAmplitude");
                return 0;
            }
            lock (mSerialBlocker)
            {
                double res = 0;
                // The same Excite command with a value of 0 is sent through GetCommand instead of
                // SetCommand to read the amplitude back.
                mCommand = new Excite(chanPlus(channel), chanList.MoreThanOneChannel, 0);
                res = controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();
                CheckstatusOK();
                return res;
            }
        }


        public void SetOffset(int channel, float offset, string debugString)
        {
            lock (mSerialBlocker)
            {
                mCommand = new Offset(chanPlus(channel), chanList.MoreThanOneChannel, offset);
                // The device echoes the offset. When the link is fine, the echo must match the
                // request to within 0.01, so 1.25 sent and 1.255 read back passes.
                float res = controller.SetCommand(ref mCommand, out mCommandsWorking).ProcessReplyFloat();
                if (CheckstatusOK() == true)
                {
                    DebugAssertError.Assert(Math.Abs(offset - res) < 0.01, "Assert()");
                }
            }
        }

        public float GetOffset(int channel, string debugString)
        {
            lock (mSerialBlocker)
            {
                // Unlike SetOffset, the value is returned without calling CheckstatusOK, so no
                // alert is raised on failure.
                mCommand = new Offset(chanPlus(channel), chanList.MoreThanOneChannel, 0);
                return controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyFloat();
            }
        }

        public void SetFrequency(int channel, double frequencyKHz, string debugString)
        {
            lock (mSerialBlocker)
            {
                // The channel argument is ignored; only the kHz value goes into the command.
                mCommand = new Frequency(frequencyKHz);
                controller.SetCommand(ref mCommand, out mCommandsWorking);
                CheckstatusOK();
            }
        }

        public double GetFrequency(int channel, string debugString)
        {
            lock (mSerialBlocker)
            {
                mCommand = new Frequency(-9999);
                // Read through GetCommand. As in SetFrequency, the channel argument is not sent.
                return controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();
            }
        }

        public void SetScaleOutput(int channel, double volatage, string debugString)
        {
            if (ET128Mode == true)
            {
                DebugAssertError.Assert0("This call is not supported with ET128Mode  - SetScaleOutput");
                return;
            }
            lock (mSerialBlocker)
            {
                // Sends a single voltage with no channel in the command, and only outside ET128
                // mode.
                mCommand = new ScaleAnalogOut(volatage);
                controller.SetCommand(ref mCommand, out mCommandsWorking);
                CheckstatusOK();
            }
        }

        public double GetScaleOutput(int channel, string debugString)
        {
            if (ET128Mode == true)
            {
                DebugAssertError.Assert0("This call is not supported with ET128Mode  - GetScaleOutput");
                return 0;
            }
            lock (mSerialBlocker)
            {
                mCommand = new ScaleAnalogOut(-9999);
                return controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();
            }
        }

        public void SetET128Reference(int channel, string debugString)
        {
            // Guarded the opposite way to the other set calls, so it is allowed only in ET128
            // mode. The channel is passed as given, without the +1 shift.
            if (ET128Mode == false)
            {
                DebugAssertError.Assert0("This call is not supported with Normal mode  - SetET128Reference");
                return;
            }
            lock (mSerialBlocker)
            {
                mCommand = new ET128Reference(channel);
                controller.SetCommand(ref mCommand, out mCommandsWorking);
                CheckstatusOK();
            }
        }

        public int GetET128Reference(string debugString)
        {
            if (ET128Mode == false)
            {
                DebugAssertError.Assert0("This call is not supported with Normal mode  - GetET128Reference");
                return -1;
            }
            lock (mSerialBlocker)
            {
                mCommand = new ET128Reference(-1);
                // The reply is parsed as an int. In normal mode the guard above returns -1 before
                // anything is sent.
                return controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyInt();
            }
        }

        public void SetHeadgain(int channel, bool gain, string debugString)
        {
            // Blocked while ET128Mode is on. The boolean parsed from the reply is discarded.
            if (ET128Mode == true)
            {
                DebugAssertError.Assert0("This call is not supported with Normal mode  - SetHeadgain");
                return;
            }
            lock (mSerialBlocker)
            {
                mCommand = new HeadGain(chanPlus(channel), chanList.MoreThanOneChannel, gain);
                controller.SetCommand(ref mCommand, out mCommandsWorking).ProcessReplyBoolean();
                CheckstatusOK();
            }
        }

        public bool GetHeadgain(int channel, string debugString)
        {
            if (ET128Mode == true)
            {
                DebugAssertError.Assert0("This call is not supported with Normal mode  - GetHeadgain");
                return false;
            }
            lock (mSerialBlocker)
            {
                mCommand = new HeadGain(chanPlus(channel), chanList.MoreThanOneChannel, false);
                return controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyBoolean();
            }
        }

        /// <summary>
        /// Maps gain to a range: low becomes V5, medium becomes V05, and high or any other value
        /// becomes V005.
        /// </summary>
        public void SetGain(int channel, GainValueE gain, string debugString)
        {
            Range.RangeE range;
            switch (gain)
            {
                case GainValueE.low:
                    range = Range.RangeE.V5;
                    break;
                case GainValueE.medium:
                    range = Range.RangeE.V05;                  
                    break;
                default:
                    range = Range.RangeE.V005;
                    break;
            }

            lock (mSerialBlocker)
            {
                // The range command also needs the head type, which is looked up in chanList by
                // the one-based channel.
                mCommand = new Range(chanPlus(channel), chanList.MoreThanOneChannel, chanList.LookupChannel(chanPlus(channel)).ChannelType, range);
                Range.RangeE replyRange = (controller.SetCommand(ref mCommand, out mCommandsWorking) as Range).ProcessReplyRange();
                if (CheckstatusOK() == true)
                {
                    // When the link is fine, the range the device echoes must equal the one
                    // requested.
                    DebugAssertError.Assert(range == replyRange, "Assert()");
                }
            }
        }

        public GainValueE GetGain(int channel)
        {
            lock (mSerialBlocker)
            {
                // Starts at low, so any reply outside V5, V05 and V005 reports low.
                GainValueE gain = GainValueE.low;
                mCommand = new Range(chanPlus(channel), chanList.MoreThanOneChannel, chanList.LookupChannel(chanPlus(channel)).ChannelType, Range.RangeE.V5); //dummy to pass to GetCommand()
                Range.RangeE range = (controller.GetCommand(ref mCommand, out mCommandsWorking) as Range).ProcessReplyRange();
                switch (range)
                {
                    case Range.RangeE.V5:
                        gain = GainValueE.low;
                        break;
                    case Range.RangeE.V05:
                        gain = GainValueE.medium;
                        break;
                    case Range.RangeE.V005:
                        gain = GainValueE.high;
                        break;
                }
                return gain;
            }
        }

        public void SetOptionFilter(int channel, int filterNum, string debugString)
        {
            Filter.FilterE filter, replyFilter;
            lock (mSerialBlocker)
            {
                filter = Filter.FilterE.f1;
                // Only 1, 10 and FilterOFF (10000) are recognized. Any other number keeps f1, so 5
                // selects filter 1.
                if (filterNum == 1)
                    filter = Filter.FilterE.f1;
                else if (filterNum == 10)
                    filter = Filter.FilterE.f10;
                else if (filterNum == (int)FilterOFF)
                    filter = Filter.FilterE.fOFF;

                mCommand = new Filter(chanPlus(channel), chanList.MoreThanOneChannel, filter);
                replyFilter = (controller.SetCommand(ref mCommand, out mCommandsWorking) as Filter).ProcessReplyFilter();
                if (CheckstatusOK() == true)
                {
                    // When the link is fine, the filter the device echoes must equal the one
                    // requested.
                    DebugAssertError.Assert(filter == replyFilter, "Assert()");
                }
            }
        }

        public int GetOptionFilter(int channel)
        {
            lock (mSerialBlocker)
            {
                Filter.FilterE filter;
                mCommand = new Filter(chanPlus(channel), chanList.MoreThanOneChannel, Filter.FilterE.f1);
                filter = (controller.GetCommand(ref mCommand, out mCommandsWorking) as Filter).ProcessReplyFilter();
                // Maps the filter back to the same numbers; anything other than f1 or f10 reports
                // FilterOFF.
                if (filter == Filter.FilterE.f1) return 1;
                if (filter == Filter.FilterE.f10) return 10;
                return (int)FilterOFF;
            }
        }


        public void ConnectUsb()
        {
        }

        /// <summary>
        /// Runs on the thread that StartSampling starts. It takes one sample from mRecordedChan
        /// under the lock, stores it for GetAvgSampleValue, then calls the callback outside the
        /// lock on this worker thread.
        /// </summary>
        public void WorkThreadFunction()
        {
            lock (mSerialBlocker)
            {
                try
                {
                    System.Threading.Thread.Sleep(5);
                    mCommand = new GetOneSample(chanList, mRecordedChan);
                    double res = controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();
                    // The value counts as fresh only if the status is fine after the read. An
                    // exception is swallowed and leaves the previous value and flag as they were.
                    mResultSet = CheckstatusOK();
                    mResult = res;
                }
                catch (Exception)
                {
                }
            }
            // Runs even when the read threw, so callers learn whether it succeeded from
            // GetAvgSampleValue's okResult, not from the callback.
            if (mCallBack != null) mCallBack();
        }

        /// <summary>
        /// Only the channel and callback are used: speedIndex and numSam never reach the device,
        /// and each call makes one read. The calling thread is held for 200 ms before the worker
        /// starts.
        /// </summary>
        public void StartSampling(int c4dChan, int speedIndex, int numSam, CallBackWhenDone callBack)
        {
            mCallBack = callBack;
            mRecordedChan = chanPlus(c4dChan);
            System.Threading.Thread.Sleep(200);
            // A thread created this way is a foreground thread by default, so it keeps the process
            // alive until its read and callback finish.
            System.Threading.Thread t = new System.Threading.Thread(WorkThreadFunction);
            t.Start();
        }

        public void CollectSamples(int c4dChan, short speedIndex, int numSam, CallBackWhenDone callBack)
        {
            // Forwards to StartSampling, with the short speedIndex widened to int.
            StartSampling(c4dChan, speedIndex, numSam, callBack);
        }

        /// <summary>
        /// Ask for the head info for the pluged in head(can be NO HEAD)
        /// 
        /// It always a string. But for ET128 could have digital tempature and all the same other Info like headgain and Excit()
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="debugString"></param>
        /// <returns></returns>
        public string GetHeadInfo(int channel, string debugString)
        {
            lock (mSerialBlocker)
            {
                // A local reference is kept because mCommand is passed by ref. The lines are read
                // from this object rather than from whatever mCommand holds afterwards.
                var info = new C4DHeadInfo(chanPlus(channel));
                mCommand = info;
                controller.GetCommand(ref mCommand, out mCommandsWorking);
                return info.ProcessReplyLines();
            }
        }

        /// <summary>
        /// Set up do what it does...
        /// Zero will take the current measurment andset it as at zero-ish level 
        /// and send back what number we will got to(ofsset+c4ddata).
        /// </summary>
        /// <param name="chan"></param>
        /// <param name="debugString"></param>
        /// <returns></returns>
        public double Zero(int chan, string debugString)
        {
            lock (mSerialBlocker)
            {
                TraceString(debugString);
                mCommand = new OffsetAuto(chanPlus(chan), chanList.MoreThanOneChannel);
                // Returns the parsed reply, or 0 if CheckstatusOK fails after the command.
                double res = controller.SetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();

                if (CheckstatusOK() == false)
                {
                    return 0;
                } 
                return res;
            }
        }

        public UInt64 NumberOfOffsetSteps(int channel)
        {
            return 0;
        }


        /// <summary>
        /// Function is not need by Logger.dll that is hidec4D collect, but is by C4DFrontEnd(usb view)
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="onlyIfSampling"></param>
        public void UpdateFE(int channel, bool onlyIfSampling)
        {
        }



        /// <summary>
        /// Captured by SaveDeviceState for RestoreState. There is one set per instance rather than
        /// one per channel, so a second save overwrites the first.
        /// </summary>
        private int mAmp;
        private bool mSaveHeadGain;
        private double mFreq;

        /// <summary>
        ///     Save the device State
        /// </summary>
        /// <param name="channel"></param>
        public void SaveDeviceState(int channel)
        {
            // Reads amplitude, frequency and head gain in that order and stops at the first status
            // failure, so later fields keep older values. The amplitude is truncated to int, so
            // 127.9 becomes 127.
            lock (mSerialBlocker)
            {
                mCommand = new Excite(chanPlus(channel), chanList.MoreThanOneChannel,0);
                mAmp = (int) controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();
                if (CheckstatusOK() == false)
                {
                    return;
                }
                mCommand = new Frequency(0);
                mFreq = controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyDouble();
                mCommand = new HeadGain(chanPlus(channel), chanList.MoreThanOneChannel,false);
                if (CheckstatusOK() == false)
                {
                    return;
                }
                mSaveHeadGain = controller.GetCommand(ref mCommand, out mCommandsWorking).ProcessReplyBoolean();
                if (CheckstatusOK() == false)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Restore the device to the state it was in when we SaveDeviceState()
        /// </summary>
        /// <param name="channel"></param>
        public void RestoreState(int channel)
        {
            lock (mSerialBlocker)
            {
                // Holds the lock while the Set methods take it again on the same thread. In ET128
                // mode SetAmplitude and SetHeadgain return early, so only frequency and gain get
                // written.
                if (CheckstatusOK() == false)
                {
                    return;
                }

                SetAmplitude(channel, mAmp, "");
                SetFrequency(channel,mFreq,"");
                SetHeadgain(channel, mSaveHeadGain, "");
                // Gain is not part of the saved state, so it is set to low (V5) rather than
                // restored.
                SetGain(channel, GainValueE.low, "RestoreState");
            }
        }

        /// <summary>
        /// Sends Prompt(true), the counterpart of the Prompt(false) sent in SetUpComPort, then
        /// waits 50 ms and disconnects. This runs without taking mSerialBlocker.
        /// </summary>
        public void DisConnectUsb()        
        {
            // for when we come online after usbview has been use and may not have turned off remote mode.
            mCommand = new Prompt(true);
            controller.SetCommand(ref mCommand, out mCommandsWorking);

            System.Threading.Thread.Sleep(50);
            controller.Disconnect();
        }

        public List<C4DSharedStruct> GetListOfDevices()
        {
            // Returns null only when there is no controller; otherwise it returns the controller's
            // device list.
            if (controller == null)
            {
                return null;
            }
            return controller.GetDeviceList();
        }

        /// <summary>
        /// Both buffer calls go straight to the controller without taking mSerialBlocker.
        /// </summary>
        public bool TurnBufferOn(bool buffOn)
        {
            return controller.TurnBufferOn(buffOn);
        }
        public string GetBuffer()
        {
            return controller.GetBuffer();
        }

        public HardWareDetailsI GetHardWareDetails()
        {
            return null;
        }
    }
}
