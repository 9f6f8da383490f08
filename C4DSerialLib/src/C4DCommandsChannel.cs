/*
 * Puts a channel selector between the verb and the command name for per-channel commands. With
 * MoreThanOneChannel set, "get range" becomes "get channel 2 range"; otherwise the text is left
 * unchanged.
 */
namespace C4DSerialLib
{
    public abstract class C4DCommandsChannel : C4DCommands
    {
        protected int Channel { get; set; }
        protected bool MoreThanOneChannel { get; set; }



        // Tell the serial driver to use the channel number
        private string GetChannelString()
        {
            if (!MoreThanOneChannel) return ("");

            return ("channel " + Channel.ToString(cultureInfo) + " ");
        }

        public override string GetCommand()
        {
            return ("get " + GetChannelString() + mCommand);
        }

        public override string SetCommand()
        {
            return ("set " + GetChannelString() + mCommand + " " + SetArgumentString());
        }
    }
}
