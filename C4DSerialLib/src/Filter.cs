/*
 * Sets or reads a channel's filter. FilterE is sent as "1", "10" or "off", and reply text is
 * matched back to FilterE by substring. ProcessReplyFilter reads token 4 of the first reply line
 * and falls back to f1 when parsing fails.
 */
using System;
using System.Linq;

namespace C4DSerialLib
{
    /// <summary>
    /// Sets up the basic read write for the Filter
    /// Uses the channel base API for derived overides for the mResultArgument
    /// </summary>
    public class Filter : C4DCommandsChannel
    {
        public enum FilterE
        {
            f1,
            f10,
            fOFF,
            /// <summary>
            /// Value0 to Value2 are aliases that carry the same numbers as f1, f10 and fOFF.
            /// </summary>
            Value0 = f1, Value1 = f10, Value2 = fOFF
        };

        private readonly FilterE mFilter;

        public Filter(int chan, bool multipleChannels, FilterE filter = FilterE.f1)
        {
            mResultArgument = 4;
            mCommand = "filter";
            mFilter = filter;

            MoreThanOneChannel = multipleChannels;
            Channel = chan;
        }

        public override string SetArgumentString()
        {
            switch (mFilter)
            {
                case FilterE.f1:
                    return ("1");
                case FilterE.f10:
                    return ("10");
                case FilterE.fOFF:
                    return ("off");
                default:
                    return ("1");
            }
        }



        public FilterE GetRange(string arg)
        {
             // Order matters: "off" is tested first, then "10". Any other text, including "1" or
             // "", gives f1.
             if (arg.Contains("off")) return FilterE.fOFF;
             if (arg.Contains("10")) return FilterE.f10;
              return (FilterE.f1);
        }
        

        public FilterE ProcessReplyFilter()
        {

            var result = ProcessReplyBase(0);
            if (result)
            {
                var arg = GetString(mResultArgument);
                
                // A missing token comes back from GetString as "", which GetRange maps to f1.
                if (arg != null) return GetRange(arg);
            }

            // Reached only when ProcessReplyBase fails, for example after a null SetResult.
            AssertError("Range::ProcessReplyRange - Read failed");
            return (FilterE.f1);
        }

    }
}
