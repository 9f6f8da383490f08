/*
 * Reads and sets the per-channel sysgain switch. It sends "on" or "off" and, when read with
 * ProcessReplyBoolean, turns token 4 of the first reply line back into a bool through the GetBool
 * override.
 */
using System;


namespace C4DSerialLib
{
    /// <summary>
    /// Sets up the basic read write for the Sysgain
    /// Uses the channel base API for derived overides for the mResultArgument
    /// </summary>
    public class ET126MK2Gain : C4DCommandsChannel
    {
        private readonly bool _mHeadGain;

        public ET126MK2Gain(int chan, bool multipleChannels, bool headGain = false)
        {
            _mHeadGain = headGain;
            // Token index 4 of the split first reply line holds the on/off state.
            mResultArgument = 4;

           mCommand = "sysgain";

            MoreThanOneChannel = multipleChannels;
            Channel = chan;
        }

        public override string SetArgumentString()
        {
            if (_mHeadGain)
                return ON;
            return OFF;
        }

        public bool readState(string state)
        {
            // Case-insensitive; any other text, such as "off" or an empty token, reads as false.
            if (string.Compare(state, ON, StringComparison.OrdinalIgnoreCase) == 0)
                return (true);

            return false;
        }


        /// <summary>
        /// Replaces the base Convert.ToBoolean, which does not accept "on" or "off". An index past
        /// the tokens asserts and returns false.
        /// </summary>
        protected override bool GetBool(int index)
        {
            try
            {
                return readState(mResult[index]);
            }
            catch
            {
                AssertError("ET126MK2Gain::GetBool");
            }
            return (false);
        }
    }
}
