using cylaRia.USB;
using SolmeZa;

namespace cylaRia.Services
{
    /// <summary>
    /// The handler for messages relevant to an inverter
    /// </summary>
    internal class CInverterServices : ServicesBase
    {
        /// <summary>
        /// The constructor - a central place that relates the object and the dsp object
        /// </summary>
        public CInverterServices()
            : base(ObjectClassId.CInverter)
        {
            // This name identifies the handler instance. The class id passed to the base ties it
            // to CInverter.
            MObjectName = "cInverterServices";
        }

        public static MessageClassDetails AddServicesInverter()
        {
            ObjectClassId owner = ObjectClassId.CInverter;
            // The inverter class is registered as the owner, with CMessageHandler as the handling
            // class.
            return new MessageClassDetails(owner, ObjectClassId.CMessageHandler);
        }

        protected override MessageH CreateMessage(MessageDataBlock messageDataBlock)
        {
            // No message is built for the inverter. After the debug assertion, this always returns
            // null.
            MessageH nextMessage = null;
            // The action is created at a higher level
            ActionType nextAction = messageDataBlock.ActionMessage;

            // For this class - do nothing and have some assertions to help debugging      
            DebugAssertError.Assert0();
            return nextMessage;
        }

        protected override MessageDataBlock ProcessReply(MessageBuffer message)
        {
            // Replies are not decoded for this class. The action is read, but the method always
            // returns null after the assertion.
            MessageDataBlock retValue = null;
            ActionType action = message.GetAction();

            // For this class - do nothing and have some assertions to help debugging            
            DebugAssertError.Assert0();
            return retValue;
        }
    }
}
