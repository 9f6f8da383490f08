namespace cylaRia.USB
{
    /// <summary>
    /// One message as the services see it. A request holds the table entry that says how it is
    /// sent (MessageArchive.CreateMessageBlock) and its values; a reply holds its sender, its
    /// action, the value decoded from its payload and whether the unit reported success.
    /// </summary>
    public class MessageDataBlock
    {
        readonly DataPairs _mDataPairs;

        internal MessageDataBlock(MessageDetails details, DataPairs data)
            : this(details.DefaultIdentifier, details.Action, data)
        {
            MessageDetails = details;
        }

        /// <summary>
        /// A reply read from message, with its decoded value. message is null for a failure found
        /// on this side, which has no sender and no action.
        /// </summary>
        public MessageDataBlock(MessageBuffer message, object value, bool noErrors = true)
            : this(message == null ? MessageIdentifierType.KSenderNotSetId : message.GetSender(),
                   message == null ? ActionType.NotSet : message.GetAction(),
                   new DataPairs(value), noErrors)
        {
        }

        public MessageDataBlock(MessageIdentifierType sender, ActionType action, DataPairs data, bool noErrors = true)
        {
            SenderMessage = sender;
            ActionMessage = action;
            _mDataPairs = data;
            NoErrors = noErrors;
        }

        public ActionType ActionMessage { get; private set; }

        public MessageIdentifierType SenderMessage { get; private set; }

        /// <summary>
        /// The table entry of a request; null for a reply.
        /// </summary>
        public MessageDetails MessageDetails { get; private set; }

        public bool NoErrors { get; private set; }

        public bool Errors()
        {
            return !NoErrors;
        }

        public string ErrorString { get; set; }

        public DataPairs GetDataPairs()
        {
            return _mDataPairs;
        }

        /// <summary>
        /// One line for the debug console: sender, action and values.
        /// </summary>
        public string GetStringOfData()
        {
            return "\n" + SenderMessage + " " + ActionMessage + ": " + _mDataPairs + (NoErrors ? "" : " (error)") + "\n";
        }
    }
}
