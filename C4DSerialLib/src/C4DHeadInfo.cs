using System;
using SolmeZa;



namespace C4DSerialLib
{
    /// <summary>
    ///  This Head info command is used to read data directly out of the Head
    /// </summary>
    public class C4DHeadInfo : C4DCommandsChannel
    {
        
        /// <summary>
        /// The reply is read whole (ProcessReplyLines), not by token. The Controller waits 0.5 s
        /// per try on this type.
        /// </summary>
        public C4DHeadInfo(int chan)
        {
        
            mLineCount2 = 20;

                mCommand = "_hidump";
            Channel = chan;
        }

        public override string GetCommand()
        {
            // Always includes the channel number, even on single-channel instruments.
            return (mCommand + " " + Channel.ToString(cultureInfo));
        }

        /// <summary>
        /// Every line the head sent, one per line, or an empty string on failure.
        /// </summary>
        public string ProcessReplyLines()
        {
            return mValidResult ? string.Join(Environment.NewLine, mReceivedData) : "";
        }

        public override string SetArgumentString() 
        { 
            AssertError("Info::SetArgumentString - This should never be called");
            return (""); 
        }
    }
}
