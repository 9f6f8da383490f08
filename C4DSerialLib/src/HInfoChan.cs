using System;
using System.Collections.Generic;
using System.Linq;


/////////   //////   //////   //////   //////   //////   //////   //////   //////   //////  //////
// // This should be run after chaninfo and before reading data
///    
/// 
/// Line 1 header    
/// Line 2 channel     
/// Line 3-x headtype for channel listed above 


/// Based on this response we need to know three head head configurations:
/// EA010 -     SysGain and Headgain control are disabled
/// EA025 -     SysGain and Headgain control are disabled and High Res Range
/// ET128 -     Uses headGain and SysGain control
/// Normal      Uses headgain control and sysGain control is disabled

//  We know what head type is attached to a channel, but not more than that at this time


namespace C4DSerialLib
{
    /// <summary>
    /// Reads head types per channel. ChanInfo must have filled the controller first, because each
    /// channel number is looked up there.
    /// </summary>
    public class HInfoChan : C4DCommands
    {
        public HInfoChan()
        {

            mLineCount2 = 6;
            mCommand = "hinfo";
        }


       private enum LineIndex
       {
            Header,
            Channel,
            TypeGain,
            SysGain,
            HeadGain,
        }


        public override string SetArgumentString()
        {
            AssertError("Info::SetArgumentString - This should never be called");
            return "";
        }


        /// <summary>
        /// The channel numbers come from line 1. Their head types come from line 2, at the same
        /// token positions.
        /// </summary>
        private bool ReadAndSetUpChannels(ChannelInfoController chanInfo)
        {
            var result = ProcessReplyBase(LineIndex.Channel.GetHashCode());

            // filter lines with size 0 - empty lines, caused by C4D
            if (!result) return false;

            var channelTokens = new List<string>();
            foreach (var t in mResult)
            {
                if (!t.Equals("")) channelTokens.Add(t);
            }

            // Read the sysGain Line 3
            result = ProcessReplyBase(LineIndex.TypeGain.GetHashCode());
           
            // Token 0 of each line is the label, so token index+1 of one line pairs with token
            // index+1 of the other.
            for (int index = 0, valueCount = channelTokens.Count - 1; index < valueCount; index++)
            {
                var channel = InValid;
                try
                {
                    channel = Convert.ToInt32(channelTokens[index + 1], cultureInfo);
                }
                catch
                {
                  channel = InValid;
                }
                if (channel != InValid)
                {
                   // Throws if the channel is not in chanInfo or if the type line has fewer tokens
                   // than the channel line.
                   chanInfo.LookupChannel(channel).DetectHeadType(mResult[index + 1]);
                 }
            }

            return true;

        }

        public bool ProcessReplyChannelInfo(ChannelInfoController chanList)
        {
            if (mReceivedData == null) return false;
                
            // Not sure why C4D needs the extra strings but it does

            if (LineCount() != mReceivedData.Count && LineCount()-1 != mReceivedData.Count) 
            {
                AssertError("HInfoChan::ProcessReplyChannelInfo");
                return false;
            }
            return (ReadAndSetUpChannels(chanList));
        }
    }
}
