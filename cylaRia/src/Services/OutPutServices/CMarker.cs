/*
 * Builds the stimulus marker's outgoing messages and routes its replies. The marker's message
 * table adds three Int16 settings, sense channel, mark size and one-shot mark, each answered by
 * SNoErrors. CreateMessage builds a message only for those three actions. ProcessReply passes each
 * reply to CDecimator.ForwardDataStream, which hands word, fixed and word-pair stream frames to
 * the input sampler.
 */
using cylaRia.Services.Data_stream_manipulation;
using cylaRia.USB;
using SolmeZa;

namespace cylaRia.Services.OutPutServices
{
    /// <summary>
    /// The stimulus marker: it marks in a sensed input's data stream where the stimulator fired,
    /// and passes the frames of that stream on.
    /// </summary>
    public class CMarker : ServicesBase
    {
        public CMarker()
            : base(ObjectClassId.CMarker)
        {
            MObjectName = "cMarker";
        }

        public static MessageClassDetails AddServicesMarker()
        {
            ObjectClassId classId = ObjectClassId.CMarker;
            // The table names CMessageHandler as its parent class, so the marker's three entries
            // are added to what the handler table already carries.
            MessageClassDetails messageTable = new MessageClassDetails(classId, ObjectClassId.CMessageHandler);
            messageTable.Add(new MessageDetails(classId, ActionType.SSenseChannel,
                DataSignature.ParamInt16, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
                "Sets how the sensed channel is scaled into the output: 1 senses it, -1 does not.", MessageIdentifierType.KGeneralSenderId));
            messageTable.Add(new MessageDetails(classId, ActionType.SSetMarkSize,
                DataSignature.ParamInt16, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
                "Sets the mark mode in the high byte: normal 0x00, external 0x40, pre 0x80, ADC synchronous 0xC0.", MessageIdentifierType.KGeneralSenderId));
            messageTable.Add(new MessageDetails(classId, ActionType.SSetOneShotMark,
                DataSignature.ParamInt16, ActionType.SNoErrors, DataSignature.ParamInt16, HardWareSupportE.All,
                "Sets the edge that makes a one-shot mark; 0 is the rising edge.", MessageIdentifierType.KGeneralSenderId));
            return messageTable;
        }

        protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
        {
            // Starts null, so an action outside the three, or one whose MessageDetails is missing,
            // returns null once the assertion has fired.
            MessageH message = null;
            switch (messageDataBlock.ActionMessage)
            {
                case ActionType.SSenseChannel:
                case ActionType.SSetMarkSize:
                case ActionType.SSetOneShotMark:
                    if (messageDataBlock.MessageDetails != null)
                    {
                        // SenderMessage is passed as the sender id here; DigitalOutput builds its
                        // messages without one.
                        message = new MessageH(ServiceId, messageDataBlock, SenderMessage);
                    }
                    else
                    {
                        DebugAssertError.Assert0EventMessage(EventE.OutpputStimulator, IssueLevelE.Warning, MObjectName + ": missing messageDataBlock.MessageDetails");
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
            // Only SSWords, SSFixeds and SSwPairs frames give a result; any other reply returns
            // null after the assertion.
            MessageDataBlock result = CDecimator.ForwardDataStream(message);
            if (result == null)
            {
                DebugAssertError.Assert0();
            }
            return result;
        }
    }
}
