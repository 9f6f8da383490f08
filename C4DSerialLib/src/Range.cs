/*
 * Sets or reads a channel's input range. RangeE is translated into voltage strings that depend on
 * the head type: EA010 heads use 10.0, 1.0 and 0.10, while all other head types use 5.0, 0.5 and
 * 0.05. GetRange reverses the mapping by substring tests on token 4 of the first reply line.
 */
using System;
using System.Linq;
using C4DInterface;

namespace C4DSerialLib
{
    /// <summary>
    /// Sets up the basic read write for the Range
    /// Uses the channel base API for derived overides for the mResultArgument
    /// </summary>
    public class Range : C4DCommandsChannel
    {
        public enum RangeE
        {
            V5,
            V05,
            V005
        };

        private readonly RangeE mRange;
        /// <summary>
        /// Fixed at construction. Sending and decoding both use it, so a wrong head type puts both
        /// directions on the wrong scale.
        /// </summary>
        private readonly HeadType mheadType;

        public Range(int chan, bool multipleChannels, HeadType headType, RangeE range = RangeE.V5)
        {
            mResultArgument = 4;
            mheadType = headType;
            mCommand = "range";
            mRange = range;

            MoreThanOneChannel = multipleChannels;
            Channel = chan;
        }

        public override string SetArgumentString()
        {
            if (mheadType == HeadType.EA010)
            {
                switch (mRange)
                {
                    case RangeE.V5:
                        return "10.0";
                    case RangeE.V05:
                        return "1.0";
                    case RangeE.V005:
                        return "0.10";
                    default:
                        return "10.0";
                }
            }
            // Normal and ET128, its the same
            switch (mRange)
            {
                case RangeE.V5:
                    return "5.0";
                case RangeE.V05:
                    return "0.5";
                case RangeE.V005:
                    return "0.05";
                default:
                    return "5.0";
            }
        }

    
        public RangeE GetRange(string arg)
        {
             if (mheadType == HeadType.EA010)
            {
                // Order matters, because "0.10" also contains "10" and "1", and "10.0" contains
                // "1". Example: "1.0" fails the first two tests and gives V05; "10.0" fails the
                // first and gives V5.
                if (arg.Contains("0.1")) return RangeE.V005;
                if (arg.Contains("10")) return RangeE.V5;
                if (arg.Contains("1")) return RangeE.V05;
                return (RangeE.V5);
            }
            // Normal and ET128 is the same case
            if (arg.Contains("0.05")) return RangeE.V005;
            // "0.05", tested just above, and "0.5" both contain "5", so both are tested before it;
            // "5.0" reaches only the last test. Text that matches nothing gives V5.
            if (arg.Contains("0.5")) return RangeE.V05;
            if (arg.Contains("5")) return RangeE.V5;
            return (RangeE.V5);
        }


        public RangeE ProcessReplyRange()
        {

            var result = ProcessReplyBase(0);
            if (result)
            {
                // A missing token comes back from GetString as "", which decodes as V5.
                var arg = GetString(mResultArgument);
                
                if (arg != null) return GetRange(arg);

            }

            // Reached only when ProcessReplyBase fails; the range falls back to V5.
            AssertError("Range::ProcessReplyRange - Read failed");
            return (RangeE.V5);
        }

    }
}
