/*
 * Builds the message table for the object-services class and converts between outgoing data blocks
 * and incoming reply buffers. AddObjectServices returns a MessageClassDetails in which each action
 * is paired with its request signature, its possible reply actions and signatures, the hardware it
 * supports, a description, and the sender identifier that tags it. CreateMessage wraps an outgoing
 * MessageDataBlock in a MessageH. For some actions it overrides the sender identifier with one
 * taken from the block's own data. ProcessReply decodes a MessageBuffer according to its reply
 * action. It uses the buffer's sender identifier to choose how errors and instance lists are read.
 * A null result from either override means no usable message or reply was produced.
 */
using System;
using SolmeZa;
using InterfaceFactoryNS.CommonTypes;
using cylaRia.USB;

namespace cylaRia.Services
{
    /// <summary>
    /// Service for the object-services class. It passes KInvalidSenderId and CObjectServices to
    /// ServicesBase.
    /// </summary>
    public class ObjectServices : ServicesBase
    {
        public ObjectServices() : base(MessageIdentifierType.KInvalidSenderId, ObjectClassId.CObjectServices) { }

        /// <summary>
        /// Each call builds a new table. The argument order of each entry is: owning class, request
        /// action, request signature, reply action or actions, reply signature or signatures,
        /// hardware support, description, and sender identifier. The reply arrays in the first four
        /// entries pair by position: Unset goes with the first ParamInt16, and SError goes with the
        /// second.
        /// </summary>
        public static MessageClassDetails AddObjectServices()
        {
            ObjectClassId objectServices = ObjectClassId.CObjectServices;
            MessageClassDetails details = new MessageClassDetails(objectServices, ObjectClassId.CMessageHandler);

            details.Add(new MessageDetails(objectServices,
                                           ActionType.SImage,
                                           DataSignature.ParamsTwoInt16,
                                           new[] { ActionType.Unset, ActionType.SError },
                                           new[] { DataSignature.ParamInt16, DataSignature.ParamInt16},
                                           HardWareSupportE.All,
                                           "Image Data",
                                           MessageIdentifierType.KGeneralSenderId));

            details.Add(new MessageDetails(objectServices,
                                           ActionType.SCImage,
                                           DataSignature.ParamsTwoInt16,
                                           new[] { ActionType.Unset, ActionType.SError },
                                           new[] { DataSignature.ParamInt16, DataSignature.ParamInt16 },
                                           HardWareSupportE.All,
                                           "Compressed Image Data",
                                           MessageIdentifierType.KGeneralSenderId));

            details.Add(new MessageDetails(objectServices,
                                           ActionType.SExecute,
                                           DataSignature.ParamsTwoInt16,
                                           new[] { ActionType.Unset, ActionType.SError },
                                           new[] { DataSignature.ParamInt16, DataSignature.ParamInt16 },
                                           HardWareSupportE.All,
                                           "Execute Image",
                                           MessageIdentifierType.KGeneralSenderId));

            details.Add(new MessageDetails(objectServices,
                                           ActionType.SImage2,
                                           DataSignature.ParamsTwoInt16,
                                           new[] { ActionType.Unset, ActionType.SError },
                                           new[] { DataSignature.ParamInt16, DataSignature.ParamInt16 },
                                           HardWareSupportE.All,
                                           "Image Data.",
                                           MessageIdentifierType.KGeneralSenderId));

            // SGetMyId sends no parameters. Its SYourIdIs reply carries one 16-bit value, which
            // ProcessReply reads as an unsigned ObjectInstanceId.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SGetMyId,
                                           DataSignature.ParamNoParams,
                                           ActionType.SYourIdIs,
                                           DataSignature.ParamInt16,
                                           HardWareSupportE.All,
                                           "Returns the local ID of the sender of the message.",
                                           MessageIdentifierType.KGeneralSenderId));

            // This entry is limited to BlueHardWare and tagged KIsUpdatedKeyId. CreateMessage
            // later replaces that tag with the identifier mapped from the requested key, so
            // replies are routed per key.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SGetDescriptorValue,
                                           DataSignature.ParamLong32,
                                           ActionType.SDescriptorValue,
                                           DataSignature.ParamLong32,
                                           HardWareSupportE.BlueHardWare,
                                           "Returns the local ID of the sender of the message.",
                                           MessageIdentifierType.KIsUpdatedKeyId));

            // SRestart is registered with NotSet as its reply action and with no reply parameters.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SRestart,
                                           DataSignature.ParamNoParams,
                                           ActionType.NotSet,
                                           DataSignature.ParamNoParams,
                                           HardWareSupportE.All,
                                           "Performs a warm boot..",
                                           MessageIdentifierType.SRestartId));

            // The SNoErrors reply is decoded in ProcessReply, which accepts a body of either 0 or
            // 2 bytes.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SUpdateOemRsrcs,
                                           DataSignature.ParamNoParams,
                                           ActionType.SNoErrors,
                                           DataSignature.ParamInt16,
                                           HardWareSupportE.All,
                                           "Writes the current RAM list of OEM resources to flash memory, replacing all the resources.",
                                           MessageIdentifierType.KUpdateOemRsrcsId));

            // The two Int16 parameters are answered with SBabble memory-block replies.
            // ProcessReply checks each of those against a 32000-byte length.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SJabber,
                                           DataSignature.ParamsTwoInt16,
                                           ActionType.SBabble,
                                           DataSignature.ParamsOneUnmanagedMemoryBlock,
                                           HardWareSupportE.All,
                                           "Generates a specified number of sBabble messages of some indicated size.",
                                           MessageIdentifierType.KUpdateOemRsrcsId));

            // The Long32 parameter is the class to instantiate. A 2-byte SNoErrors reply is read
            // by ProcessReply as the new ObjectInstanceId.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SNewInstance,
                                           DataSignature.ParamLong32,
                                           ActionType.SNoErrors,
                                           DataSignature.ParamInt16,
                                           HardWareSupportE.All,
                                           "Make a new instance of class and returns its ID.",
                                           MessageIdentifierType.KInvalidSenderId));

            // Both instance queries reply with SListOfInsts. The sender identifier chosen in
            // CreateMessage decides whether ProcessReply returns one instance or the whole list.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SGetInstances,
                                           DataSignature.ParamLong32,
                                           ActionType.SListOfInsts,
                                           DataSignature.ParamInstancelist,
                                           HardWareSupportE.All,
                                           "Returns a list of instances of the class <parameter>.",
                                           MessageIdentifierType.KInvalidSenderId));

            details.Add(new MessageDetails(objectServices,
                                           ActionType.SGetDInstances,
                                           DataSignature.ParamLong32,
                                           ActionType.SListOfInsts,
                                           DataSignature.ParamInstancelist,
                                           HardWareSupportE.All,
                                           "Returns a list of instances of a class or its descendant classes",
                                           MessageIdentifierType.KInvalidSenderId));

            // The SListOfClasses reply is decoded as a count followed by 8-byte class records.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SGetClasses,
                                           DataSignature.ParamLong32,
                                           ActionType.SListOfClasses,
                                           DataSignature.ParamClassList,
                                           HardWareSupportE.All,
                                           "Returns a list of installed classes descended from the installed class <parameter>",
                                           MessageIdentifierType.KInvalidSenderId));

            // This entry is tagged KGeneralSenderId. ProcessReply returns null when an
            // ENoSuchInstance error arrives for that sender.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SFreeInstance,
                                           DataSignature.ParamInt16,
                                           ActionType.SNoErrors,
                                           DataSignature.ParamInt16,
                                           HardWareSupportE.All,
                                           "Frees an instance, if it exists and the sender ID is the owner.",
                                           MessageIdentifierType.KGeneralSenderId));

            details.Add(new MessageDetails(objectServices,
                                           ActionType.SSetTimeout,
                                           DataSignature.ParamLong32,
                                           ActionType.SNoErrors,
                                           DataSignature.ParamInt16,
                                           HardWareSupportE.All,
                                           "Sets the time out interval for the application that sent this message to long, in seconds. 0 = no timeout.",
                                           MessageIdentifierType.SSetTimeoutId));

            // Takes two Long32 values. An ENoComprende error tagged SSetTimerUSecsId still yields
            // a failed data block instead of null.
            details.Add(new MessageDetails(objectServices,
                                           ActionType.SSetTimerUSecs,
                                           DataSignature.ParamsTwoLong32,
                                           ActionType.SNoErrors,
                                           DataSignature.ParamInt16,
                                           HardWareSupportE.All,
                                           "Sets the time, microseconds since 00:00:00, 1 Jan 1970, UTC.",
                                           MessageIdentifierType.SSetTimerUSecsId));

            details.Add(new MessageDetails(objectServices,
                                           ActionType.SNewOemRsrc,
                                           DataSignature.ParamsOneMemoryBlockV2,
                                           ActionType.SNoErrors,
                                           DataSignature.ParamInt16,
                                           HardWareSupportE.All,
                                           "Adds a new OEM resource to list in RAM.",
                                           MessageIdentifierType.KUpdateOemRsrcsId));

            return details;
        }


        /************************************************************************/
        /* Make the message                                                     */
        /************************************************************************/
        protected override MessageH CreateMessage (MessageDataBlock messageDataBlock)
        {
            // Builds the outgoing message for a prepared data block. It returns null whenever the
            // block is null, its MessageDetails is null in the guarded branches, or the action is
            // not listed below.
            MessageH result = null;
    
            if (messageDataBlock == null)
            {
                DebugAssertError.Assert0("Assert0()");
                return result;
            }

            switch (messageDataBlock.ActionMessage)
            {
            // These actions use the two-argument MessageH constructor, so no sender identifier is
            // derived from the block's data.
            case ActionType.SImage:
            case ActionType.SExecute:
            case ActionType.SCImage:
            case ActionType.SNewOemRsrc:
            case ActionType.SUpdateOemRsrcs:
            case ActionType.SJabber:
            case ActionType.SSetTimeout:
            case ActionType.SSetDescriptorValue:
            case ActionType.SRestart:
            case ActionType.SSetTimerUSecs:
            case ActionType.SFreeInstance:

                DebugAssertError.AssertAndLog(messageDataBlock != null && messageDataBlock.MessageDetails != null, "MessageDetails was null, in " + MObjectName);
                result = new MessageH(ServiceId, messageDataBlock);
                break;

            // These two actions take their sender identifier from the first data element. A reply
            // can then be matched to the object or key that was asked about.
            case ActionType.SGetDescriptorValue:
            case ActionType.SGetMyId:
                if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                {
                    MessageIdentifierType senderId = MessageIdentifierType.KNoObjectId;
                    if (messageDataBlock.ActionMessage == ActionType.SGetDescriptorValue)
                    {
                        // The raw value is treated as a descriptor key and mapped to an
                        // identifier. For example, KKeyUsbSpeed becomes KKeyUsbSpeedId, which
                        // ProcessReply checks when it handles ENoSuchKey errors.
                        senderId = GetDescriptorIdentifier((DescriptorEnums) messageDataBlock.GetDataPairs().GetRawData(DataPairs.ElementE.OneE));
                    }
                    else
                    {
                        // For SGetMyId the first data element is cast directly to the sender
                        // identifier, with no mapping.
                        senderId = (MessageIdentifierType)messageDataBlock.GetDataPairs().GetRawData(DataPairs.ElementE.OneE);
                    }
                    result = new MessageH(ServiceId, messageDataBlock, senderId);
                }
                else
                {
                    DebugAssertError.Assert0("Assert0()");
                }
                break;

            // For instance and class queries the sender identifier comes from the second data
            // element. When that value is KListOfClasses, ProcessReply decodes a full instance
            // list instead of only the first entry.
            case ActionType.SNewInstance:
            case ActionType.SGetInstances:
            case ActionType.SGetDInstances:
            case ActionType.SGetClasses:
                if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                {
                    MessageIdentifierType senderId;
                    senderId = (MessageIdentifierType) messageDataBlock.GetDataPairs().GetRawData(DataPairs.ElementE.TwoE);
                    result = new MessageH(ServiceId, messageDataBlock, senderId);
                }
                else
                {
                    DebugAssertError.Assert0("Assert0()");
                }
                break;

            // Any other action asserts and leaves the result null.
            default:
                DebugAssertError.Assert0("Assert0()");
                break;
            }
            return result;
        }


        /// <summary>
        /// Maps each of six known descriptor keys to its matching identifier. Any other key falls
        /// back to KIsUpdatedKeyId, and ProcessReply turns an error for that identifier into a
        /// value of 0 with a false flag.
        /// </summary>
        private MessageIdentifierType GetDescriptorIdentifier (DescriptorEnums key)
        {
            switch (key)
            {
            case DescriptorEnums.KKeyUsbSpeed:
                return MessageIdentifierType.KKeyUsbSpeedId;

            case DescriptorEnums.KKeyCanDisableUsb2:
                return MessageIdentifierType.KKeyCanDisableUsb2Id;

            case DescriptorEnums.KKeyAdcPerChannel:
                return MessageIdentifierType.KKeyAdcPerChannelId;

            case DescriptorEnums.KIsUpdatedKey:
                return MessageIdentifierType.KIsUpdatedKeyId;

            case DescriptorEnums.KKeyIsDebug:
                return MessageIdentifierType.KKeyIsDebugId;

            case DescriptorEnums.KKeyRomVersion:
                return MessageIdentifierType.KKeyRomVersionId;

            default:
                return MessageIdentifierType.KIsUpdatedKeyId;
            }
        }


        /************************************************************************/
        /* ProcessReply                                                         */
        /************************************************************************/
        protected override MessageDataBlock ProcessReply(MessageBuffer message)
        {
            // Decodes one reply buffer into a MessageDataBlock. Unexpected lengths, senders or
            // actions give null, which the caller receives as no data.
            MessageDataBlock result = null;
            int length = message.DataLength();

            switch (message.GetAction())
            {
       
            // SNoErrors is decoded by body length. Zero bytes means plain success. Two bytes hold
            // an Int16 at offset 0, read as an ObjectInstanceId, as in the reply to SNewInstance.
            // Any other length asserts and returns null.
            case ActionType.SNoErrors:

                if (length == 0)
                {
                    result = new MessageDataBlock(message, true, true);
                }
                else if (length == 2)
                {
                    ObjectInstanceId value = (ObjectInstanceId)message.GetInt16(0);
                    result = new MessageDataBlock(message, value, true);
                }
                else
                {
                    DebugAssertError.Assert0("Assert0()");
                }
                break;

            case ActionType.SError:
                {
                    // The error code is the first Int16 of the body.
                    PowerLabErrorCode returnCode = (PowerLabErrorCode)message.GetInt16(0);
                    // An ENoComprende error produces a data block, carrying the code and a false
                    // flag, only for SRetrieveLogId and SSetTimerUSecsId. Other senders log the
                    // error and fall through with a null result.
                    if (returnCode == PowerLabErrorCode.ENoComprende)
                    {
                        DebugLogging.DebugWriteLine(IssueLevelE.Mid, "eNoComprende: Message:({0})", message.GetSender());
                        if (message.GetSender() == MessageIdentifierType.SRetrieveLogId ||
                            message.GetSender() == MessageIdentifierType.SSetTimerUSecsId)
                        {
                            result = new MessageDataBlock(message, returnCode, false);
                        }
                    }
                    else if (returnCode == PowerLabErrorCode.ENoSuchClass)
                    {
                        // ENoSuchClass returns null at once, before any sender-specific handling.
                        DebugLogging.DebugWriteLine(IssueLevelE.Low, "eNoSuchClass: Message:({0})", message.GetSender());
                        return null;
                    }
                    else 
                    {
                        // The remaining error codes are handled per sender identifier, which
                        // CreateMessage derived from the request.
                        switch (message.GetSender())
                        {
                        // For this sender, ENoSuchInstance returns early. Any other code breaks
                        // out, and the result is still null.
                        case MessageIdentifierType.KGeneralSenderId:
                            if (returnCode == PowerLabErrorCode.ENoSuchInstance)
                            {
                                return null;
                            }
                            break;

                        // Errors for these two descriptor keys are turned into a value of 0 with a
                        // false flag, so the caller still receives a data block.
                        case MessageIdentifierType.KIsUpdatedKeyId:
                        case MessageIdentifierType.KKeyCanDisableUsb2Id:
                            result = new MessageDataBlock(message, 0, false);
                            DebugLogging.DebugWriteLine(IssueLevelE.Mid, " GetValue({0}): Error Returned ({1})", message.GetSender().ToString(), returnCode.ToString());
                            break;

                        // These senders only log, and they return the result, which is still null
                        // here.
                        case MessageIdentifierType.CEChematorId:
                        case MessageIdentifierType.CEChemSourceId:
                            DebugLogging.DebugWriteLine(IssueLevelE.Mid, "eNoComprende: Message:({0})", message.GetSender());
                            return result;

                        // ENoSuchKey returns null at once. Any other code breaks out, and the
                        // result is also null.
                        case MessageIdentifierType.KKeyUsbSpeedId:
                            if (returnCode == PowerLabErrorCode.ENoSuchKey)
                            {
                                return null;
                            }
                            break;

                        case MessageIdentifierType.KKeyAdcPerChannelId:
                            if (returnCode == PowerLabErrorCode.ENoSuchKey)
                            {
                                return null;
                            }
                            break;

                        // An error from a sender not handled above asserts, and the result stays
                        // null.
                        default:
                            DebugAssertError.Assert0("Assert0()");
                            break;
                        }
                    }
                }

                break;
      
            case ActionType.SJabber:
            case ActionType.SBabble:
            {
                // Both actions are expected to carry 32000 bytes. The block is tagged SJabber
                // whichever of the two arrived.
                DebugAssertError.Assert(length == 32000, "Assert()");
                result = new MessageDataBlock(message, ActionType.SJabber, true);
            }
      
            break;
      
            case ActionType.SDescriptorValue:
            {
                // The descriptor value is a 32-bit integer at offset 0, matching the Long32 reply
                // signature.
                int value = message.GetInt32(0);
                    
                result = new MessageDataBlock(message, value, true);
            }
            break;
      
            case ActionType.SYourIdIs:
            {
                // The ID is read as an unsigned 16-bit value before the cast, unlike the signed
                // reads in the other cases.
                ObjectInstanceId value = (ObjectInstanceId)message.GetUInt16(0);
                    
                    result = new MessageDataBlock(message, value, true);
                }
                break;
      
            case ActionType.SListOfInsts:
            {
                // The layout is an Int16 count at offset 0, followed by 2-byte instance IDs from
                // offset 2. For example, a count of 3 places the IDs at offsets 2, 4 and 6.
                int count = (int)message.GetInt16(0);
                ObjectInstanceId instance = ObjectInstanceId.KNoObject;
                if (count > 0)
                {
                    // For any sender other than KListOfClasses, only the first instance is
                    // returned.
                    if (MessageIdentifierType.KListOfClasses != message.GetSender())
                    {
                        instance = (ObjectInstanceId)message.GetInt16(2);
                        result = new MessageDataBlock(message, instance, true);
                    }
                    else
                    {
                        ObjectInstanceId[] instanceList = new ObjectInstanceId[count];
                        for (int i=0; i<count; i++)
                        {
                            instanceList[i] = (ObjectInstanceId)message.GetInt16(2+(i*2));
                        }
                        // For KListOfClasses the full array is placed in the first slot of a new
                        // DataPairs, with the other five slots null.
                        result = new MessageDataBlock(message.GetSender(), message.GetAction(), new DataPairs(instanceList, null, null, null, null, null), true);
                    }
                }
                else
                {
                    // A count of zero or less gives a successful block holding KNoObject.
                    result = new MessageDataBlock(message, instance, true); 
                }
            }
                break;
      
            case ActionType.SListOfClasses:
            {
                // Each class record is 8 bytes after the 2-byte count: a UInt32 name at 2+8i, a
                // UInt16 version at +4, and a UInt16 instance count at +6. For example, record i=1
                // reads its name at 10, its version at 14 and its instance count at 16. A count of
                // zero gives an empty array.
                int count = message.GetInt16(0);
            
                EcorderClassinfo[] classLists = new EcorderClassinfo[count];
                    
                for (int i=0; i<count; i++)
                {
                    classLists[i] = new EcorderClassinfo();
                    classLists[i].Name = message.GetUInt32(2 + (i * 8));
                    classLists[i].Version = message.GetUInt16(2 + 4 + (i * 8));
                    classLists[i].Instances = message.GetUInt16(2 + 4 + 2 + (i * 8));
                }
                result = new MessageDataBlock(message, classLists, true); 
            }
            break;
      
            // Any other reply action asserts and returns null.
            default:
                DebugAssertError.Assert0("Assert0()");
                break;
            }
            return result;
        }
    }
}
