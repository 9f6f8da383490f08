/*
 * Switches the device prompt on or off with "prompt on" or "prompt off", sent without a "set "
 * prefix. Because mThrowAwayResults is set, the Controller sleeps briefly after sending and
 * returns without waiting for a reply.
 */
using System;


namespace C4DSerialLib
{
    /// <summary>
    /// Turns the device prompt on or off
    /// </summary>
    public class Prompt : C4DCommands
    {
        private readonly bool _mPromptState;

        public Prompt(bool promptState)
        {
            _mPromptState = promptState;
            // A value of 0 makes LineCount() return -1, since LineCount subtracts one.
            mLineCount2 = 0;
            mResultArgument = 1;
            // Prompt has no result
            mThrowAwayResults = true;
            mCommand = "prompt";

        }

        public override string SetArgumentString()
        {
            if (_mPromptState)
                return ON;

            return OFF;
        }


       public bool ReadState(string state)
        {
            // Case-insensitive match; anything other than "on" reads as false.
            if (string.Compare(state, ON, StringComparison.OrdinalIgnoreCase) == 0)
                return (true);

            return false;
        }


       protected override bool GetBool(int index)
        {
            try
            {
                // Converts with ReadState instead of Convert.ToBoolean, so "on" and "off" tokens
                // can be read.
                return ReadState(mResult[index]);
            }
            catch
            {
                AssertError("HeadGain::GetBool");
            }
            return (false);
        }


         /// <summary>
         /// Returns an empty string because the prompt state has no get form; only SetCommand
         /// produces text for the device.
         /// </summary>
         public override string GetCommand()
        {
            return ("");
        }

        public override string SetCommand()
        {
            // Unlike the base SetCommand, this sends no "set " prefix. Example: true gives "prompt
            // on".
            return (mCommand + " " + SetArgumentString());
        }
    }
}
