using System;

////////   //////   //////   //////   //////   //////   //////   //////   //////   //////  //////
/// Reply to the get version returns several items in shared lines
/// The response displays as follows:
/// Headea Line 1       version                    version #.#
/// Line 2 (device name chan)
///
/// Line 3 is for global information that does not fit onto the firstline
///
/// Line 3 contains the device name with will be ET126, ET128, ET025, EA010, or
/// EA250
///////   //////   //////   //////   //////   //////   //////   //////   //////  //////

namespace C4DSerialLib
{
    /// <summary>
    /// Sent bare as "version". The device name is token 1 of line 0.
    /// </summary>
    public class Version : C4DCommands
    {
        public Version()
        {
            mResultArgument = 2;
            mCommand = "version";
        }

        public override string SetArgumentString()
        {
            AssertError("Info::SetArgumentString - This should never be called");
            return "";
        }

        public override string GetCommand()
        {
            return (mCommand);
        }

        public string GetDeviceName()
        {
            var result = ProcessReplyBase(0);
            if (result)
            {
                return GetString(1);
            }

            return ("");
        }
    }
}
