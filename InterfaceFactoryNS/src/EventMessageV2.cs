/*
 * Carries one message between components: the sender and receiver ids, a message id, the thread it
 * should be handled on, and up to two typed payloads. Each message is stamped with a sequence
 * number taken from a counter that all instances share.
 */
using System;

namespace InterfaceFactoryNS
{
    public class EventMessageV2 : EventArgs
    {
        public const int Noset = -1;

        public EventMessageV2(ClassId sender, ClassId receiver, RalvivoThreadsV2 nMt,
            MessageId messageId = MessageId.NotSetE,
            PayLoadType payLoadT = PayLoadType.None, object data = null,
            PayLoadType payLoadT2 = PayLoadType.None, object data2 = null
            )
        {
            Sender = sender;
            Receiver = receiver;
            MessageId = messageId;
            MainThread = nMt;
            // Post-increment gives this message the counter's value before the step, so the first
            // message built gets Uid 0 and the next gets 1.
            Uid = _messageCounter++;
            PayLoadType = payLoadT;
            MessageData = data;
            PayLoadType2 = payLoadT2;
            MessageData2 = data2;
        }

        public ClassId Sender { get; protected set; }
        public ClassId Receiver { get; protected set; }
        public long Uid { get; protected set; }
        public MessageId MessageId { get; protected set; }
        public RalvivoThreadsV2 MainThread { get; protected set; }

        public PayLoadType PayLoadType { get; protected set;  }
        public object MessageData { get;  protected set;  }

        public PayLoadType PayLoadType2 { get; protected set; }
        public object MessageData2 { get; protected set; }

        private static long _messageCounter = 0;
    }
}
