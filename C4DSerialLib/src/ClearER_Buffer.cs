/// <summary>
///  Some hardware platforms react badly to being closed with records in the serail buffer.
///  The buffer is cleared by sending an escape character.
/// </summary>

namespace C4DSerialLib
{
    /// <summary>
    /// Sent as a single ESC character with no get/set prefix. The Controller does not wait for any
    /// reply.
    /// </summary>
    public class ClearER_Buffer : C4DCommands
    {
        
        public ClearER_Buffer()
        {
            mThrowAwayResults = true;
            mResultArgument = 0;
            mLineCount2 = 1;
            char escape = '\u001B';
            mCommand = escape.ToString();
        }


        public override string SetArgumentString()
        {
            AssertError("ClearER_Buffer::SetArgumentString - This should never be called");
            return ("");
        }

        public override string GetCommand()
        {
            return (mCommand);
        }
    }
}
