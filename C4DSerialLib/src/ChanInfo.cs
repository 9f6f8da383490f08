using System;
using System.Collections.Generic;
using System.Linq;
using SolmeZa;




//   THIS IS A LEGACY COMMAND

/// The ChanInfo command is only called when the system boots up

/// Response is as follows
///
/// Line 1         header identifies response data
/// Line 2          frequency
/// Line 3          overload
/// Line 4          ch1 channel
///				    extra blank lines can occur end of data
/// Line 5          ch1 headgain
/// Line 6          ch1 range
/// Line 7          ch1 filter
/// Line 8          ch1 offset
/// Line 9          ch1 excite
/// Line 10         ch1 reading
/// Line 11         ch1 status
///
/// Line 12         ch2 channel (-1 if not present)
///				    extra blank lines can occur end of data
/// Line 13         ch2 headgain (-1 if not present)
/// Line 14         ch2 range (-1 if not present)
/// Line 15         ch2 filter (-1 if not present)
/// Line 16         ch2 offset (-1 if not present)
/// Line 17         ch2 excite (-1 if not present)
/// Line 18         ch2 reading (-1 if not present)
/// Line 19         ch2 status (-1 if not present)

//  Aggregation Pattern - The ChanInfo class is really just a container object that 
//  provides a set of enumerable channel objects

namespace C4DSerialLib
{
    /// <summary>
    /// Parses the info reply into a ChannelInfoController. Only the Channel line (index 3) is read
    /// to build the channel list.
    /// </summary>
    public class ChanInfo : C4DCommands
    {
       public ChanInfo()
        {
            // The controller is created once and returned by reference; calling the parse twice
            // adds the channels again.
            mChannelInfo = new ChannelInfoController();
            mLineCount2 = 12;
            mCommand = "info";
        }


        private enum LineIndex
        {
            Header,
            Freq,
            OverLoad,
            Channel,
            HeadGain,
            Range,
            Filter,
            Offset,
            Excite,
            Reading,
            Status
        }

        public override string SetArgumentString() 
        {
            AssertError("Info::SetArgumentString - This should never be called");
            return "";
        }


        private readonly ChannelInfoController mChannelInfo;

        private bool ReadAndSetUpChannels()
        {
            // GetHashCode on an enum returns its underlying value, so this is 3, the Channel line.
            var result = ProcessReplyBase(LineIndex.Channel.GetHashCode());

            // filter lines with size 0 - empty lines, caused by C4D
            if (!result) return false;

            var channelTokens = new List<string>();
            foreach (var t in mResult)
            {
                if (!t.Equals("")) channelTokens.Add(t);
            }

            // Token 0 is the label, so token index+1 belongs to channel position index. Example:
            // "channel 1 2" gives channel 1 at order 0 and channel 2 at order 1.
            for (int index = 0, valueCount = channelTokens.Count - 1; index < valueCount; index++)
            {
                var channel = InValid;
                try
                {
                     channel = Convert.ToInt32(channelTokens[index + 1], cultureInfo);
                }
                catch
                {}
                // Tokens that are not numbers are skipped, but index still advances, so the order
                // keeps its slot.
                if (channel != InValid)
                {
                    mChannelInfo.AddChan(new ChannelInfo(channel, index));
                }
            }

            return true;

        }


        // This code is the shared work horse that decodes the serial port strings into strucuture data

        public ChannelInfoController ProcessReplyChannelInfo()
        {
            // Don't process requests when there are no strings to process
            if (mReceivedData == null) return (mChannelInfo);

            // Not sure why C4D needs the extra strings but it does, the old code handled this
            // some kind of empty string
            if (LineCount() != mReceivedData.Count && LineCount() + 1 != mReceivedData.Count)
            {
                AssertError("ChanInfo::ProcessReplyChannelInfo");
                return null;
            }

            // This is the first command thats reads back an array of strings. It doesn't matter that
            // much because most of the commands read back most of their data with toward since the feature of the
            // serial port was designed to be back compatible
            DebugLogging.DebugWriteLine(EventE.ET129InstrControl, IssueLevelE.Debug, "Channel Info");
            // This is not very c# but it works

            foreach (var line in mReceivedData)
            {
                DebugLogging.DebugWriteLine(EventE.ET129InstrControl, IssueLevelE.Debug, line);
            }
            
            DebugLogging.DebugWriteLine(EventE.ET129InstrControl, IssueLevelE.Debug, "---------------");

            ReadAndSetUpChannels();

            return mChannelInfo;
        }
    }
}
