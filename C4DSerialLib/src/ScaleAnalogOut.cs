/*
 * Sets or reads the "fsoutput" value. Any argument within 0.1 of the -9999 default asserts and
 * sends "0"; otherwise the value is sent in the invariant culture. The result is token 2.
 */
using System;

namespace C4DSerialLib
{
    public class ScaleAnalogOut : C4DCommands
    {
        private readonly double _volt;

        public ScaleAnalogOut(double volt = -9999.0)
        {
            mResultArgument = 2;
            mCommand = "fsoutput";
            _volt = volt;
        }

        public override string SetArgumentString()
        {
            if (Math.Abs(_volt - -9999.0) < 0.1)
            {
                AssertError("ScaleAnalogOut::SetArgumentString");
                return (0.ToString());
            }

            return _volt.ToString(cultureInfo);
        }
    }
}
