namespace C4DSerialLib
{
    /// <summary>
    /// Sets up the basic read write for the Offsets
    /// Uses the channel base API for derived overides for the mResultArgument
    /// </summary>
    public class Offset : C4DCommandsChannel
    {
        /// <summary>
        /// The offset value is sent in invariant format; the reply value is token 4.
        /// </summary>
        public Offset(int chan, bool multipleChannels, float offset = 0.0f)
        {
            mResultArgument = 4;
            mCommand = "offset";
            mOffset = offset;
            MoreThanOneChannel = multipleChannels;
            Channel = chan;
        }

        private readonly float mOffset;

        public override string SetArgumentString()
        {
            return mOffset.ToString(cultureInfo); 
        }
    }
}
