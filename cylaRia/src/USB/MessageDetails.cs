using System.Collections.Generic;

namespace cylaRia.USB
{
    /// <summary>
    /// One entry of a class's message table: the action, how its values are sent and the sender
    /// id it goes out with unless the service gives another. The reply actions and signatures, the
    /// hardware family and the help text document the protocol; nothing reads them back, so they
    /// are not kept.
    /// </summary>
    public class MessageDetails
    {
        public MessageDetails(ObjectClassId objectId, ActionType action, DataSignature data2SendType,
                              ActionType reply, DataSignature replyType, HardWareSupportE hardWare,
                              string help, MessageIdentifierType defaultIdentifier)
            : this(objectId, action, data2SendType, new[] { reply }, new[] { replyType }, hardWare, help, defaultIdentifier)
        {
        }

        public MessageDetails(ObjectClassId objectId, ActionType action, DataSignature data2SendType,
                              ActionType[] replies, DataSignature[] replyTypes, HardWareSupportE hardWare,
                              string help, MessageIdentifierType defaultIdentifier)
        {
            ObjectId = objectId;
            Action = action;
            Data2SendType = data2SendType;
            DefaultIdentifier = defaultIdentifier;
        }

        /// <summary>
        /// The class whose table holds this entry.
        /// </summary>
        public ObjectClassId ObjectId { get; private set; }

        public ActionType Action { get; private set; }

        public DataSignature Data2SendType { get; private set; }

        public MessageIdentifierType DefaultIdentifier { get; private set; }
    }

    /// <summary>
    /// The message table of one object class. An action that the class does not list is looked
    /// up in its super class (MessageArchive).
    /// </summary>
    public class MessageClassDetails
    {
        readonly Dictionary<ActionType, MessageDetails> _mMessages = new Dictionary<ActionType, MessageDetails>();

        public MessageClassDetails(ObjectClassId classId, ObjectClassId superClass)
        {
            ClassId = classId;
            SuperClass = superClass;
        }

        public ObjectClassId ClassId { get; private set; }

        public ObjectClassId SuperClass { get; private set; }

        /// <summary>
        /// An action listed twice keeps its first entry.
        /// </summary>
        public void Add(MessageDetails details)
        {
            if (!_mMessages.ContainsKey(details.Action))
            {
                _mMessages.Add(details.Action, details);
            }
        }

        /// <summary>
        /// Adds the entries of another table of the same class.
        /// </summary>
        internal void Merge(MessageClassDetails other)
        {
            foreach (MessageDetails details in other._mMessages.Values)
            {
                Add(details);
            }
        }

        internal MessageDetails Find(ActionType action)
        {
            MessageDetails details;
            _mMessages.TryGetValue(action, out details);
            return details;
        }
    }
}
