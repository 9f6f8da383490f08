using System.Linq;

namespace C4DSerialLib
{
    /// <summary>
    /// Reads one sample; on multichannel instruments the result is taken from the
    /// position of the requested channel in the reply
    /// </summary>
    public class GetOneSample : C4DCommands
    {
        /// <summary>
        /// Throws if the channel is unknown on a multichannel instrument, because LookupChannel
        /// then returns null.
        /// </summary>
        public GetOneSample(ChannelInfoController info, int chan)
        {
            mCommand = "r";
            mLogMe = false;
            // Single-channel replies carry the value at token 0.
            mResultArgument = info.MoreThanOneChannel ? info.LookupChannel(chan).mChannelOrder : 0;
        }

        public override string SetArgumentString()
        {
            AssertError("Info::SetArgumentString - This should never be called");
            return "";
        }

        public override string GetCommand()
        {
            return mCommand;
        }
    }
}
