/*
 * Builds the messages of the digital output port on top of the COutput table and decodes its
 * bit-description reply. Outgoing messages are offered first to the output base
 * (Create_FirstLookMessageOutput), and only the two port actions are built here. Replies likewise
 * go first to FirstLookFilterBaseProcessMessage. An SBitDstDesc reply that the base leaves
 * unhandled is reduced to a count of its role bytes that are not NoSrc.
 */
using cylaRia.USB;
using InterfaceFactoryNS.CommonTypes;
using SolmeZa;

namespace cylaRia.Services.OutPutServices
{
    /// <summary>
    /// The unit's digital output port: says how many bits it drives and enables their pull-ups.
    /// </summary>
    public class DigitalOutput : COutput
    {
        public DigitalOutput()
            : base(ObjectClassId.CDigitalOutput)
        {
            MObjectName = "DigitalOutput";
        }

        public static MessageClassDetails AddServicesDigitalOutput()
        {
            ObjectClassId classId = ObjectClassId.CDigitalOutput;
            MessageClassDetails messageTable = new MessageClassDetails(classId, ObjectClassId.COutput);
            // Sent with no parameters; the reply comes back as SBitDstDesc, which ProcessReply
            // turns into a bit count.
            messageTable.Add(new MessageDetails(classId, ActionType.SDescribeBits,
                DataSignature.ParamNoParams, ActionType.SBitDstDesc, DataSignature.ParamBitSrcDesc, HardWareSupportE.All,
                "Return a description record, one role byte per bit, of what the output bits drive.", MessageIdentifierType.KGeneralSenderId));
            // The single Int16 is a mask, and only the bits set in it have their pull-ups enabled.
            messageTable.Add(new MessageDetails(classId, ActionType.SDigitalOutPullupEnable,
                DataSignature.ParamInt16, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
                "Enables the pull-ups of the output bits set in the mask.", MessageIdentifierType.SDigitalOutPullupEnableId));
            return messageTable;
        }

        protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
        {
            MessageH message;
            // The actions shared with every output are tried first; the switch only sees actions
            // the base declined.
            if (Create_FirstLookMessageOutput(messageDataBlock, out message))
            {
                return message;
            }
            switch (messageDataBlock.ActionMessage)
            {
                case ActionType.SDescribeBits:
                case ActionType.SDigitalOutPullupEnable:
                    if (messageDataBlock.MessageDetails != null)
                    {
                        message = new MessageH(ServiceId, messageDataBlock);
                    }
                    else
                    {
                        // A missing MessageDetails leaves message null, so null is returned after
                        // this event is raised.
                        DebugAssertError.Assert0EventMessage(EventE.Err_diagnostic, IssueLevelE.Regular, "DigitalOutput: missing messageDataBlock.MessageDetails");
                    }
                    break;
                default:
                    DebugAssertError.Assert0();
                    break;
            }
            return message;
        }

        /// <summary>
        /// The bit description comes back as the number of bits per channel: the bits whose role
        /// byte is not NoSrc.
        /// </summary>
        protected override MessageDataBlock ProcessReply(MessageBuffer message)
        {
            MessageDataBlock returnData;
            // Replies the base recognises are returned as they are, before the bit-description
            // check.
            if (FirstLookFilterBaseProcessMessage(message, out returnData))
            {
                return returnData;
            }
            if (message.GetAction() != ActionType.SBitDstDesc)
            {
                DebugAssertError.Assert0();
                return null;
            }
            // Each data byte is one bit's role. For a four-byte reply whose first and last bytes
            // are NoSrc, the loop counts 2.
            int bits = 0;
            for (int i = 0; i < message.DataLength(); i++)
            {
                if (message.GetByte(i) != (byte)BitSource.NoSrc)
                {
                    bits++;
                }
            }
            // The count is returned wrapped with the original reply message, so the caller reads
            // the number of driven bits rather than the raw role bytes.
            return new MessageDataBlock(message, bits, true);
        }
    }
}
