/*
 * Registers and serves the device-level messages of the container class. AddContainer builds a
 * static table that maps each request action to its parameter signature, its possible reply
 * actions and signatures, the hardware it supports and a sender id. At run time CreateMessage
 * wraps an outgoing MessageDataBlock in a MessageH for the actions it lists. ProcessReply decodes
 * each incoming MessageBuffer by its reply action into a MessageDataBlock, and returns null when a
 * reply carries nothing to hand back or fails a check. Two private helpers parse fixed byte
 * layouts: ProcessSysInfo fills the engine's ECoderDetails from the system-info record, and
 * ProcessFatalErrorLogData walks a circular log of 32-byte entries and writes each one to the
 * debug log.
 */
using System;
using System.Diagnostics;

namespace cylaRia.Services
{
    using cylaRia.Factory;
    using cylaRia.HardWare;
    using cylaRia.USB;
    using SolmeZa;

    // ******************************** class ContainerServices *****************************
    /// <summary>
    ///     The Container class handles the device-level messages of the hardware
    ///     (system info, serial number, EEPROM, I2C and firmware programming).
    /// </summary>
    public class ContainerServices : ServicesBase
    {
        /// <summary>Maximum number of IIC devices reported</summary>
        private const ushort MxPossibleDrvrNum = 24;

        /// <summary>
        /// Public constructor
        /// </summary>
        public ContainerServices()
            : base(ObjectClassId.ClContainer)
        {
            // This name is used in the assertion text in CreateMessage and in the log lines in
            // ProcessReply, so those messages can be traced back to this service.
            MObjectName = "ContainerServices";
        }

        /// <summary>
        /// Calls the static ServicesBase.AddService to add this service's messages
        /// </summary>
        /// <returns>Message Class containting the messages supported by this service</returns>
        public static MessageClassDetails AddContainer()
        {
            // Every entry below is tagged with the same class id, so all of these requests are
            // routed to this service.
            var mcId = ObjectClassId.ClContainer;
            // The table belongs to the container class and names CMessageHandler as the object
            // class that handles it.
            var messageClassDetail = new MessageClassDetails(mcId, ObjectClassId.CMessageHandler);

            // sys device info
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetSysInfo, DataSignature.ParamNoParams, ActionType.SSysInfo, DataSignature.ParamSysInfoMsg, HardWareSupportE.All, "Returns a record describing the eCorder", MessageIdentifierType.KGeneralSenderId));

            // last error (bug log)
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetLastErr, DataSignature.ParamNoParams, new [] { ActionType.SAnError, default(ActionType) }, new [] { DataSignature.ParamLong32, default(DataSignature) }, HardWareSupportE.All, "Return crash log", MessageIdentifierType.SGetLastErrId));
            // This request is registered for Eureka hardware only. Its reply goes through
            // ProcessFatalErrorLogData, which only writes to the log, so ProcessReply hands back
            // no data block for it.
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SRetrieveFatalErrorLog, DataSignature.ParamNoParams, ActionType.SFatalErrorLogData, DataSignature.ParamFatalErrorLogData, HardWareSupportE.Eureka, "Return the last system error that occurred(X3)", MessageIdentifierType.SRetrieveLogId));

            // The SGoodbyeId sender id set here is the one ProcessReply asserts on when the
            // SFarewell reply arrives. Changing one without the other would trip that assertion.
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGoodbye, DataSignature.ParamNoParams, ActionType.SFarewell, DataSignature.ParamNoParams, HardWareSupportE.All, "Ends an application session and disposes of all objects owned by the application", MessageIdentifierType.SGoodbyeId));

            // who are you response is overridden and expects ids
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SWhoAreYou, DataSignature.ParamNoParams, new[] { ActionType.SSystemId, ActionType.SError }, new[] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.All, "Returns an RSys ID", MessageIdentifierType.KGeneralSenderId));

            // which version?
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetPatchLevel, DataSignature.ParamNoParams, new [] { ActionType.SPatchLevel, ActionType.SAnError }, new[] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.All, "Returns the patch level", MessageIdentifierType.KGeneralSenderId));

            // how much free RAM?
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetFreeMem, DataSignature.ParamNoParams, ActionType.SFreeMem, DataSignature.ParamLong32, HardWareSupportE.All, "Returns the current amount of free memory", MessageIdentifierType.KTickleSenderId));

            // how busy are we?
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SHowBusy, DataSignature.ParamNoParams, ActionType.SBusyIndex, DataSignature.ParamInt16, HardWareSupportE.All, "Returns how busy the CPU is on a 0..1000 scale", MessageIdentifierType.KTickleSenderId));

            // what's our hardware serial number
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetSerNum, DataSignature.ParamNoParams, new[] { ActionType.SSerialNumber, ActionType.SError }, new[] { DataSignature.ParamSerialNumber9, DataSignature.ParamInt16 }, HardWareSupportE.All, "Gets the serial number provided", MessageIdentifierType.KGeneralSenderId));

            // retrieve current info
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetOemInfo, DataSignature.ParamNoParams, new [] { ActionType.SOemInfo, ActionType.SError }, new [] { DataSignature.ParamOemInfo, DataSignature.ParamInt16 }, HardWareSupportE.All, "Returns OEM information structure", MessageIdentifierType.KGeneralSenderId));
            // Set number of retries for I2C communications
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SSetIicRetries, DataSignature.ParamInt16, new[] { default(ActionType), ActionType.SError }, new [] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.All, "Sets the number of retries for I2C transactions before a failure is reported.", MessageIdentifierType.SSetIicRetriesId));

            // Get an OEM resource...
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetOemIndRsrc, DataSignature.ParamInt16, new [] { ActionType.SOemRsrc, ActionType.SError }, new[] { DataSignature.ParamOemIndRsrc, DataSignature.ParamInt16 }, HardWareSupportE.All, "Returns an OEM resource of a supplied type (4 char code) and ID (2 bytes).", MessageIdentifierType.KGeneralSenderId));

            // Get a resource given it's type and ID.
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetOemRsrc, DataSignature.ParamOemIndRsrc, new [] { ActionType.SGetOemRsrc, ActionType.SError }, new [] { DataSignature.ParamOemIndRsrc, DataSignature.ParamInt16 }, HardWareSupportE.All, "Returns OEM information structure", MessageIdentifierType.SGetOemRsrcId));

            // lesser mortals should not usually worry about the remaining methods and they are
            // normally invoked by support code. However power users are able to pound away at the
            // hardware directly if the want.
            // SetSerNum(0x0000, 0x01f6, 0x0029) - sets serial number
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SSetSerNum, DataSignature.ParamSerialNumber9, new[] { default(ActionType), ActionType.SError }, new[] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.All, "Sets the serial number provided in the device’s EEPROM", MessageIdentifierType.KGeneralSenderId));

            // SetOEMBoxName(0x0000, 0x00c8, "?") - name the box!
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SSetBoxName, DataSignature.ParamAString15, new [] { default(ActionType), ActionType.SError }, new [] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.All, "Changes the PowerLab’s name held in EEPROM", MessageIdentifierType.KGeneralSenderId));

            // SPicDirect(0x0000, 0x00ca, ic2Data) – Used only for programming PowerLab 26T
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SIicDirect, DataSignature.VarData, new [] { default(ActionType), ActionType.SError }, new [] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.All, "Performs a 'raw' I2C operation.", MessageIdentifierType.KIc2MessageId));

            // What is the answer?
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetLastIicSlot, DataSignature.ParamNoParams, new [] { default(ActionType), ActionType.SError}, new [] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.All, "Finds the total number of IIC devices supported.", MessageIdentifierType.SGetLastIicSlotId));

            // Read from EEPROM
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SReadEe, DataSignature.ParamEEReadSpec, new [] { ActionType.SEeData, ActionType.SError }, new [] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.All, "Returns 1-255 bytes of data read from an EEROM on the I2C bus according to the parameters provided by the EEReadSpec.", MessageIdentifierType.KIc2SsReadMessageId));

            // Report I2C implementation version number
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SGetIicVers, DataSignature.ParamNoParams, new [] { ActionType.SIicVersion, ActionType.SError }, new [] { DataSignature.ParamI2CBytes, DataSignature.ParamInt16 }, HardWareSupportE.All, "Returns the PIC version number.", MessageIdentifierType.KIc2MessageId));

            // Programming PowerLab 26T
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SNewXilinx, DataSignature.ParamNoParams, new [] { default(ActionType), ActionType.SError }, new [] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.BlueHardWare, "Start to program device.", MessageIdentifierType.KGeneralSenderId));
            // By their descriptions, the three Xilinx requests run in order: SNewXilinx starts
            // programming, SXilinxSeg carries the middle segments, and SProgramXilinx carries the
            // last block. They are registered only for BlueHardWare, and the last two take
            // ParamMoreData payloads.
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SProgramXilinx, DataSignature.ParamMoreData, new [] { default(ActionType), ActionType.SError }, new [] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.BlueHardWare, "Xilinx last block, update now.", MessageIdentifierType.KGeneralSenderId));
            messageClassDetail.Add(new MessageDetails(mcId, ActionType.SXilinxSeg, DataSignature.ParamMoreData, new [] { default(ActionType), ActionType.SError }, new [] { DataSignature.ParamInt16, DataSignature.ParamInt16 }, HardWareSupportE.BlueHardWare, "Multi-message Xilinx downloads.", MessageIdentifierType.KGeneralSenderId));

            // The finished table goes back to the caller, and this method keeps no reference to
            // it.
            return messageClassDetail;
        }

        /// <summary>
        /// Data to be sent
        /// </summary>
        /// <param name="messageDataBlock">message datablock</param>
        /// <returns>Reply message</returns>
        protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
        {
            // The reply stays null unless a known action passes every check below.
            MessageH command = null;
            // When CheckBlock rejects the block, no message is built and the caller gets null.
            if (!CheckBlock(messageDataBlock)) { return command;}

            // Every action that is accepted takes the same path. The action list only decides
            // whether a MessageH is made at all.
            switch (messageDataBlock.ActionMessage)
            {
                // To send a new request type from this service, add its action to this list;
                // otherwise it falls through to the default branch.
                case ActionType.SSetSerNum:
                case ActionType.SGetSysInfo:
                case ActionType.SGetPatchLevel:
                case ActionType.SGetFreeMem:
                case ActionType.SHowBusy:
                case ActionType.SGetSerNum:
                case ActionType.SGetOemInfo:
                case ActionType.SSetBoxName:
                case ActionType.SIicDirect:
                case ActionType.SGetLastIicSlot:
                case ActionType.SReadEe:
                case ActionType.SGetIicVers:
                case ActionType.SGetLastErr:
                case ActionType.SSetIicRetries:
                case ActionType.SRetrieveFatalErrorLog:
                case ActionType.SNewXilinx:
                case ActionType.SXilinxSeg:
                case ActionType.SProgramXilinx:
                case ActionType.SGoodbye:
                case ActionType.SGetOemIndRsrc:
                case ActionType.SGetOemRsrc:
                case ActionType.SGetSystemId:
                    // The assertion restates that the block and its details are present before
                    // MessageH reads them. Its text uses MObjectName so the failure can be placed.
                    DebugAssertError.AssertAndLog(messageDataBlock != null && messageDataBlock.MessageDetails != null, "MessageDetails was null, in " + MObjectName);
                    // ServiceId tags the outgoing message with this service, so its reply is
                    // routed back to ProcessReply.
                    command = new MessageH(ServiceId, messageDataBlock);
                    break;
                default:
                    // An action that is not in the list raises an assertion, and the method
                    // returns null.
                    DebugAssertError.Assert0();
                    break;
            }
            return command;
        }

        /// <summary>
        /// Process the reply for the message received
        /// </summary>
        /// <param name="message"> message</param>
        /// <returns>Reply message in MessageDataBlock object</returns>
        protected override MessageDataBlock ProcessReply(MessageBuffer message)
        {
            MessageDataBlock messageDataBlock = null;
            // Only the SSystemId and SLastIicSlot branches use the length. Each requires exactly 2
            // bytes before it reads anything.
            int dataLength = message.DataLength();

            // Each branch reads the payload at fixed byte offsets for that reply action. A branch
            // that builds no block leaves the return value null.
            switch (message.GetAction())
            {
                case ActionType.SNoErrors:
                    // An SNoErrors reply is expected only from the I2C sender id. A reply from any
                    // other sender raises the assertion and then yields null, because of the
                    // matching check below.
                    DebugAssertError.Assert(message.GetSender() == MessageIdentifierType.KIc2MessageId);
                    if (message.GetSender() == MessageIdentifierType.KIc2MessageId) 
                    {
                        // The block carries the raw payload bytes without interpreting them.
                        messageDataBlock = new MessageDataBlock(message, message.GetDataAsBytes());
                    }
                    break;
                case ActionType.SSysInfo:
                    {
                        // ProcessSysInfo parses the fixed-layout record and returns the engine's
                        // details object, which is then wrapped for the caller.
                        ECoderDetails sysInfo = ProcessSysInfo(message, true);
                        messageDataBlock = new MessageDataBlock(message, sysInfo);
                    }
                    break;

                case ActionType.SIicVersion:
                    {
                        // The I2C version is read as one 16-bit value at offset 0.
                        messageDataBlock = new MessageDataBlock(message, message.GetInt16(0));
                    }
                    break;
                case ActionType.SEeData:
                    {
                        // offset
                        message.GetInt16(0); // address high
                        // Offsets 0, 2 and 4 hold the address high word, the address low word and
                        // the read length as 16-bit values. The data block itself is built from
                        // the bytes returned by GetDataAsBytes.
                        message.GetInt16(2); // address low
                        // eeData length
                        message.GetInt16(4); // eeread length

                        messageDataBlock = new MessageDataBlock(message, message.GetDataAsBytes());
                    }
                    break;

                // Both replies carry a single 16-bit value at offset 0. The busy index is on the
                // 0..1000 scale given at registration.
                case ActionType.SBusyIndex:
                case ActionType.SPatchLevel:
                    messageDataBlock = new MessageDataBlock(message, message.GetInt16(0));
                    break;

                case ActionType.SFreeMem:
                    // Free memory is read as a 32-bit value at offset 0, which matches the
                    // ParamLong32 signature it was registered with.
                    messageDataBlock = new MessageDataBlock(message, message.GetInt32(0));
                    break;

                case ActionType.SFarewell:
                    {
                        // Nothing is decoded from a farewell reply. Only the sender is asserted,
                        // and the method returns null.
                        DebugAssertError.Assert(message.GetSender() == MessageIdentifierType.SGoodbyeId);
                    }
                    break;

                case ActionType.SFatalErrorLogData:
                    {
                        // The log entries are written to the debug log only, so no data block is
                        // returned for this reply.
                        ProcessFatalErrorLogData(message);
                    }
                    break;

                case ActionType.SSystemId:
                    // WhoAreYou
                    if (dataLength == 2)
                    {
                        // The 16-bit value is cast straight to SystemId, so it must match one of
                        // the enum's numeric values to reach a known case.
                        SystemId sSystemId = (SystemId)message.GetUInt16(0);
                        switch (sSystemId)
                        {
                            // Only these five systems produce a data block, which carries the id
                            // as an int.
                            case SystemId.RSysPowerLab420:
                            case SystemId.RSysECorder401:
                            case SystemId.RSysECorder410:
                            case SystemId.RSysPowerChrom280E:
                            case SystemId.RSysEr180IsoChrom:
                                {
                                    DebugLogging.DebugWriteLine(IssueLevelE.Info, " {0}: SystemID = {1}", MObjectName, sSystemId);
                                    messageDataBlock = new MessageDataBlock(message, (int)sSystemId);
                                }
                                break;

                            default:
                                {
                                    // Any other value is logged, and no data block is made, so the
                                    // caller gets null for an unrecognised system.
                                    DebugLogging.DebugWriteLine(IssueLevelE.Progress, "PowerLab returned unknown number for sSystemID {0}", sSystemId);
                                    sSystemId = SystemId.RSysUnidentified;
                                }
                                break;
                        }
                    }
                    break;

                case ActionType.SLastIicSlot:
                    {
                        // A payload of any length other than 2 bytes yields null.
                        if (dataLength == 2)
                        {
                            int IicCount = message.GetInt16(0);
                            // The device reports a count, and this is turned into the last device
                            // index. For example, a count of 5 becomes 4. A count of 0 becomes -1,
                            // because only an upper bound is applied below.
                            IicCount--;		// n device servers 0 through n - 1

                            DebugLogging.DebugWriteLine(IssueLevelE.Info, " {0}: Last IIC device ID = {1}", MObjectName, IicCount);

                            // The index is capped at MxPossibleDrvrNum. For example, a count of 30
                            // gives 29, which is then cut to 24.
                            if (IicCount > MxPossibleDrvrNum)
                            {
                                DebugLogging.DebugWriteLine(IssueLevelE.Info, "******** Limiting IIC Devices to {0}", MxPossibleDrvrNum);
                                IicCount = MxPossibleDrvrNum;
                            }

                            messageDataBlock = new MessageDataBlock(message, IicCount);
                        }
                    }
                    break;

                case ActionType.SOemRsrc:
                    {
                        // resId, type and buffer
                        ResourceData data = new ResourceData(message);
                        // ResourceData parses the resource id, type and buffer from the message
                        // itself, and the result is wrapped unchanged.
                        messageDataBlock = new MessageDataBlock(message, data);
                    }
                    break;

                case ActionType.SSerialNumber:
                    // The serial number is a Pascal-style string that starts at offset 0.
                    messageDataBlock = new MessageDataBlock(message, message.GetAStringFromPascalStr(0));
                    break;

                case ActionType.SOemInfo:
                    {
                        // major, minor, serial number
                        short nMajor = message.GetInt16(0);
                        // The major version is signed at offset 0 and the minor version is
                        // unsigned at offset 2. The C string that follows starts at offset 4.
                        ushort nMinor = message.GetUInt16(2);
                        var offset = 4;
                        var serialNumber = message.GetAStringFromaCStr(ref offset);
                        // This constructor takes the sender and action explicitly and packs the
                        // three values into a DataPairs, instead of passing the whole message.
                        messageDataBlock = new MessageDataBlock(message.GetSender(), message.GetAction(), new DataPairs(nMajor, nMinor, serialNumber), true); 
                    }
                    break;

                default:
                    // Any reply action not handled above raises an assertion and yields null.
                    DebugAssertError.Assert0();
                    break;
            }

            return messageDataBlock;
        }

        /// <summary>
        /// Setup hardwareDetails from the sent messsage buffer.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="updated">Used by hardware to set the info.</param>
        private ECoderDetails ProcessSysInfo(MessageBuffer message, bool updated)
        {
            // expect as many as 104 bytes
            if (message.DataLength() != 86 && message.DataLength() != 104)
            {
                // A record whose length is neither 86 nor 104 bytes stops in an attached debugger.
                // Parsing then carries on with the same fixed offsets.
                Debugger.Break();
            }

            // The field layout is: ROM version at 0, ROM subversion at 2, mains frequency at 6,
            // CPU kind as a Pascal string at 8, CPU clock at 18, RAM at 22, time unit at 26, box
            // type at 30, and box name at 46.
            int nRomVers = message.GetInt16(0);
            int nRomSubver = message.GetInt16(2);
            string szCpuKind = message.GetAStringFromPascalStr(8);
            string szBoxType = message.GetAStringFromPascalStr(30);
            string szBoxName = message.GetAStringFromPascalStr(46);
            int nMainsHz = message.GetInt16(6);
            int nCpuClk = message.GetInt32(18);
            int nRam = message.GetInt32(22);
            int nTimeUnit = message.GetInt32(26);
            // These two fragments go straight to the console without a line ending. The
            // DebugWriteLine call after them supplies the rest of the bracketed summary.
            System.Console.Write(" SystemInfo = [{0} Hz, '{1}',", nMainsHz, szCpuKind);
            System.Console.Write(" {0} Hz, {1} b, {2} nsec,", nCpuClk, nRam, nTimeUnit);
            DebugLogging.DebugWriteLine(IssueLevelE.Info, " '{0}', '{1}']", szBoxType, szBoxName);

            // A zero frequency is accepted without comment. Any other value outside 46..64, such
            // as 70, only logs a progress message and is still stored.
            if (nMainsHz != 0)
            {
                // Anything other than 0 must be somewhere from 46 to 64.
                if (nMainsHz < 46 || nMainsHz > 64)
                {
                    DebugLogging.DebugWriteLine(IssueLevelE.Progress, "Could not correctly determine the mains frequency ({0}Hz)", nMainsHz);
                }
            }

            // The values are written into the details object supplied by the engine factory rather
            // than into a new local object. That object is what the SSysInfo reply carries.
            ECoderDetails hwDetails = ECorderEngineServices.EngineFactory().ECorderDetails();
            hwDetails.ROMVers = nRomVers;
            hwDetails.ROMSubvers = nRomSubver;
            hwDetails.BoxName = szBoxName;
            hwDetails.BoxType = szBoxType;
            hwDetails.CpuKind = szCpuKind;
            hwDetails.Mains = nMainsHz;
            hwDetails.CpuClock = nCpuClk;
            hwDetails.TotalRAM = nRam;
            hwDetails.TimeUnit = nTimeUnit;
            return hwDetails;
        }
        
        /// <summary>
        /// Logs the entries of the device's fatal error log
        /// </summary>
        /// <param name="message">Process message buffer</param>
        private void ProcessFatalErrorLogData(MessageBuffer message)
        {
            // Only Signature, Head and N are read into the struct. The entries are read directly
            // from the message by offset.
            NativeMethods.BlackBox log;
            log.Signature = message.GetUInt32(0);
            log.Head = message.GetUInt16(4);
            log.N = message.GetUInt16(6);
            // Nothing is logged unless the 32-bit value at offset 0 equals this signature constant
            // and the log holds at least one entry.
            if (log.Signature == 0x46454C31 && log.N > 0)
            {
                bool first = true;
                // The walk starts at Head and visits slots in ring order until it comes back to
                // Head. This order is what lets the header below say oldest to newest.
                int at = log.Head;
                do
                {
                    // Entries are 32 bytes long and start right after the 8-byte header
                    // (signature, head and count). For example, slot 0 starts at byte 8 and slot 2
                    // starts at byte 72.
                    int offset = 16 + (at * 32) - 8;
                    ushort code = message.GetUInt16(offset);
                    // A slot whose code is 0 is skipped, but the walk still moves past it.
                    if (code != 0)
                    {
                        uint x3high = message.GetUInt32(offset + 2);
                        uint x3low = message.GetUInt32(offset + 6);
                        // If no zero byte is found, the text uses all 16 characters.
                        int textLength = 16;
                        char[] chars = new char[16];
                        for (int i = 0; i < 16; i++)
                        {
                            // Each pair of text bytes is swapped. chars[0] comes from byte 11 of
                            // the entry and chars[1] from byte 10, then bytes 13 and 12, and so
                            // on.
                            if ((i % 2) == 0)
                            {
                                chars[i] = (char)message.GetByte(offset + 10 + i + 1);
                            }
                            else
                            {
                                chars[i] = (char)message.GetByte(offset + 10 + i - 1);
                            }
                            // The first zero character ends the text, and the length is set to its
                            // index.
                            if (chars[i] == 0)
                            {
                                textLength = i;
                                break;
                            }
                        }
                        string text = new string(chars, 0, textLength);
                        // The extra value is the 32-bit word at entry offset 30. It is printed as
                        // eight hex digits.
                        int extra = message.GetInt32(offset + 30);
                        // The heading is printed once, just before the first non-empty entry. An
                        // empty log prints nothing.
                        if (first)
                        {
                            DebugLogging.DebugWriteLine(IssueLevelE.Info, " {0}: Event log (oldest to newest):", "ralviVo Engine:");
                        }
                        first = false;
                        // x3high and x3low hold the system time in microseconds.
                        long t = (((long) x3high) << 32) | x3low;
                        // Only counts between these two bounds are treated as an absolute time in
                        // microseconds since 1970. Anything else is printed below as an elapsed
                        // time.
                        if (t > 1288070000000000 && t < 2524572000000000)
                        {
                            // One microsecond is 10 ticks, hence the factor of 10. The base
                            // DateTime has an unspecified kind, which ToLocalTime treats as UTC.
                            DateTime d = new DateTime(1970, 1, 1) + TimeSpan.FromTicks(t * 10);
                            d = d.ToLocalTime(); // convert from UTC to local time
                            DebugLogging.DebugWriteLine(IssueLevelE.Info, "  {0}, Code {1}, \"{2}\", {3:x8}", d, code, text, extra);
                        }
                        else
                        {
                            // Only the low 48 bits are kept. For example, t = 90061000001 gives
                            // secs 90061 and a remainder of 1. That is 1 day, leaving 3661
                            // seconds, which splits into 1 hour, 1 minute and 1 second, so the
                            // line prints 1:01:01:01.000001.
                            t &= 0xffffffffffff;
                            long secs = t / 1000000;
                            t = t % 1000000;
                            int days = ((int)(secs / (24 * 60 * 60)));
                            secs %= 24 * 60 * 60;
                            int hours = (int)(secs / (60 * 60));
                            secs %= 60 * 60;
                            int mins = (int)(secs / 60);
                            secs %= 60;
                            DebugLogging.DebugWriteLine(IssueLevelE.Info, "  {0}:{1:00}:{2:00}:{3:00}.{4:000000}, Code {5}, \"{6}\", {7:x8}", days, hours, mins, (int)secs, (int)t, code, text, extra);
                        }
                    }
                    // The slot index wraps to 0 after N - 1. For example, with N = 4 and Head = 2,
                    // the slots are visited in the order 2, 3, 0, 1.
                    at++;
                    if (at >= log.N)
                    {
                        at = 0;
                    }
                }while(at != log.Head);
            }
        }
    }
}
