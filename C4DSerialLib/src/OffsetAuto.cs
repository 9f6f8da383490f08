namespace C4DSerialLib
{
    /// <summary>
    /// Sets up the basic read write for the Offsets
    /// Uses the channel base API for derived overides for the mResultArgument
    /// </summary>
    public class OffsetAuto : C4DCommandsChannel
    {
        /// <summary>
        /// Triggers an automatic offset. The get form re-sends the set, so reading it starts
        /// another auto offset.
        /// </summary>
        public OffsetAuto(int chan, bool multipleChannels)
        {
             mResultArgument = 4;
            mCommand = "offset";
            MoreThanOneChannel = multipleChannels;
            Channel = chan;
        }

        public override string SetArgumentString()
        {
            return ("auto");
        }

        // Read back same data as set
        public override string GetCommand()
        {
            return (SetCommand());
        }
    }
}
