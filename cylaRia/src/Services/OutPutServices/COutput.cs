/*
 * Describes and answers one output-service request: reporting an instance's channel number.
 * AddServicesOutput declares that request with no parameters, an Int16 reply and support on all
 * hardware. Derived output classes call Create_FirstLookMessageOutput to wrap an incoming data
 * block in a MessageH. They call FirstLookFilterBaseProcessMessage to turn a buffer with the same
 * action into a reply data block. Both methods return false for any other action.
 */
using System.Linq;
using SolmeZa;
using cylaRia.USB;

namespace cylaRia.Services.OutPutServices
{
    public abstract class COutput : ServicesBase
    {
        protected COutput(MessageIdentifierType senderM, ObjectClassId className)
            : base(senderM, className)
        { }

        protected COutput(ObjectClassId className)
            : base(className)
        { }

        public static MessageClassDetails AddServicesOutput()
        {
            ObjectClassId objClassId = ObjectClassId.COutput;
            MessageClassDetails aMessageClass = new MessageClassDetails(objClassId, ObjectClassId.CMessageHandler);
            aMessageClass.Add(new MessageDetails(objClassId,
                ActionType.SGetChannel, DataSignature.ParamNoParams,
                ActionType.SChannelNum, DataSignature.ParamInt16,
                HardWareSupportE.All,
                "Returns the channel number of this instance. Analog channels start at 1 and increase, digital channels start at -1 and decrease.",
                MessageIdentifierType.KGeneralSenderId));            
            return aMessageClass;
        }

        // First look to see if message is supported, and if it is then create an instance of that type
        protected bool Create_FirstLookMessageOutput(MessageDataBlock messageDataBlock, out MessageH newMessage)
        {
            newMessage = null;

            if (messageDataBlock == null)
                return false;

            ActionType actionMessage = messageDataBlock.ActionMessage;

            if (actionMessage == ActionType.SGetChannel)
            {
                // Only MessageDetails can still be null here; without it no MessageH is built and
                // an error event is raised instead.
                if (messageDataBlock != null && messageDataBlock.MessageDetails != null)
                {
                    newMessage = new MessageH(ServiceId, messageDataBlock);
                }
                else
                    DebugAssertError.Assert0EventMessage(EventE.Err_diagnostic, IssueLevelE.Regular, "cOutput: missing messageDataBlock.MessageDetails");
            }

            // True only when a message was built, so unsupported actions and missing details both
            // leave newMessage null and return false.
            return (newMessage != null);
        }

        // Process all messages in this class.
        protected bool FirstLookFilterBaseProcessMessage(MessageBuffer message, out MessageDataBlock returnData)
        {
            bool found = true;
            returnData = null;

            ActionType actionMessage = message.GetAction();
            if (actionMessage == ActionType.SGetChannel)
            {
                // The reply keeps the request's sender and action, and carries the Int16 read at
                // index 0 of the buffer.
                returnData = new MessageDataBlock(message.GetSender(), message.GetAction(), new DataPairs(message.GetInt16(0)));
            }
            else
                found = false;

            return found;
        }
    }
}
