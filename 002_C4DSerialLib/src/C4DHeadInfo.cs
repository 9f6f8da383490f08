using SolmeZa;



namespace C4DSerialLib
{
    /// <summary>
    ///  This Head info command is used to read data directly out of the Head
    /// </summary>
    public class C4DHeadInfo : C4DCommandsChannel
    {
        
        /// <summary>
        /// mResultArgument stays at -9999. The Controller waits 0.5 s per try on this type.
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

        public override string SetArgumentString() 
        { 
            AssertError("Info::SetArgumentString - This should never be called");
            return (""); 
        }
    }
}
