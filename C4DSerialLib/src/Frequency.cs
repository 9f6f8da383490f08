/*
 * Sets or reads the global frequency. Any argument within 0.1 of the -9999 default asserts and
 * sends "0"; otherwise the value is sent in the invariant culture. The result is token 2.
 */
using System;

namespace C4DSerialLib
{
    public class Frequency : C4DCommands
    {
        private readonly double _khz;

        public Frequency(double khz = -9999.0)
        {
            mResultArgument = 2;
            mCommand = "frequency";
            _khz = khz;
        }

        public override string SetArgumentString()
        {
            if (Math.Abs(_khz - -9999.0) < 0.1)
            {
                AssertError("Frequency::SetArgumentString");
                return (0.ToString());
            }

            return _khz.ToString(cultureInfo);
        }
    }
}
