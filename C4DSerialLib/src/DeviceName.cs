/*
 * Asks the device for its name with the bare "name" command, with no "get " prefix. The base
 * ProcessReply methods then read token 1 of the first reply line.
 */
namespace C4DSerialLib
{
    public class DeviceName : C4DCommands
    {
        public DeviceName()
        {
            mResultArgument = 1;
            mCommand = "name";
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
