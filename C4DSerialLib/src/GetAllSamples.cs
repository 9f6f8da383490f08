/*
 * Sends the bare "r" command and reports LogMe false. With the default line count,
 * ProcessAllReplyDouble splits the first reply line into one double per token.
 */
namespace C4DSerialLib
{
    /// <summary>
    /// Reads one sample of every channel
    /// </summary>
    public class GetAllSamples : C4DCommands
    {
        public GetAllSamples(ChannelInfoController info)
        {
            mCommand = "r";
            mLogMe = false;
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
