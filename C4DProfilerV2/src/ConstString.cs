/*
 * Holds the unit labels for hertz and kilohertz as string constants.
 */
using C4DProfilerV2;

namespace C4DProfilerV2
{
    class ConstString
    {
        public const string HZ = "Hz";
        public const string KHZ = "kHz";

        public ConstString()
        {
        }
    }
}
