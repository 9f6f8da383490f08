namespace C4DSerialLib
{
    /// <summary>
    /// Sets up the basic read write for the "Excite" message
    /// Uses the channel base API for derived overides for the mResultArgument
    /// </summary>
    public class Excite : C4DCommandsChannel
    {
        /// <summary>
        /// The excitation value is sent in invariant format; the reply value is token 4.
        /// </summary>
        public Excite(int chan, bool multipleChannels, double excite = 0.0)
        {
            mResultArgument = 4;
            mCommand = "excite";
            mExcite = excite;
            MoreThanOneChannel = multipleChannels;
            Channel = chan;
        }

        private readonly double mExcite;

        public override string SetArgumentString()
        {
            return mExcite.ToString(cultureInfo); 
        }
    }
}
