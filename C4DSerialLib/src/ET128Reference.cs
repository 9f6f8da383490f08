/*
 * Sets or reads the reference channel, with -1 meaning "off" in both directions: a -1 argument is
 * sent as off, and an "off" reply is read back as -1. The result is token 2.
 */
using System;

namespace C4DSerialLib
{
    public class ET128Reference : C4DCommands
    {
        private readonly double mSetArgument = -9999.0;

        public ET128Reference(int refChan)
        {
            mResultArgument = 2;
            mCommand = "reference";
            mSetArgument = refChan;
        }

        public override string SetArgumentString()
        {


            // Only a refChan of exactly -9999 lands here, because the constructor always
            // overwrites the field's initial value.
            if (mSetArgument == -9999.0)
            {
                AssertError("ScaleAnalogOut::SetArgumentString");
                return (0.ToString());
            }

            // -1 disables reference false any other channel number enables it
            if (mSetArgument == -1.0)
                return OFF;

            // Example: refChan 2 is sent as "2", formatted with the invariant culture.
            return mSetArgument.ToString(cultureInfo);
        }

        protected override int GetInt(int index)
        {
            // Checked before conversion, so an "off" reply maps to -1 instead of failing
            // Convert.ToInt32 and asserting.
            if (mResult[index].Equals(OFF,StringComparison.CurrentCultureIgnoreCase))
                return -1;

            try
            {
                return (Convert.ToInt32(mResult[index], cultureInfo));
            }
            catch
            {
                AssertError("GetInt");
            }

            return InValid;
        }


    }
}
