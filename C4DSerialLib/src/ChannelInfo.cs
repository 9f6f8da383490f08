using System;
using C4DInterface;
using SolmeZa;



///  public class ChannelInfo : C4DTools - This class gathers information about the
///  channels identifed by the C4DInfo class and returned from the Serial driver
///  The DAQ is setup with a series of calls durring open and all information to that
///  extent is stored here




namespace C4DSerialLib
{

    /// <summary>
    /// Describes one channel: its base-one number as used in serial commands, and its position in
    /// the info reply.
    /// </summary>
    public class ChannelInfo:C4DTools
    {
        #region Properties

        public bool SysGainHeadExist { get; set; }
        public HeadType ChannelType { get; set; }

        #endregion Properties

        #region Members and Constructors

        private readonly int mChannelOneBase;
        /// <summary>
        /// Zero-based position of the channel in the info reply; GetOneSample uses it to pick that
        /// channel's value out of a multichannel "r" reply.
        /// </summary>
        public readonly int mChannelOrder;

        private ChannelInfo()
        {
            mChannelOneBase = 1;
            SysGainHeadExist = false;
            ChannelType = HeadType.Normal;
        }

        /// <summary>
        /// This constructor leaves ChannelType at its default and SysGainHeadExist false.
        /// </summary>
        public ChannelInfo(int chan, int order)
        {
            mChannelOneBase = chan;
            mChannelOrder = order;
        }

        #endregion Members and Constructors


        // Another way to think about the channel base zero and channel base 1
        // To me base 1 works with serial commands, base 0 is just for C# arrays

        #region Accessors


        // There are some hardware operations like ClearErrorBuffer that always uses chan 1
        // There is another design possibility to have these adjust based on single channel vs. multichannel
        // instruments

        public int GetChanBaseOne
        {
            get { return (mChannelOneBase); }

        }

        /// <summary>
        /// Example: channel 2 gives 1.
        /// </summary>
        public int GetChanBaseZero
        {
            get { return (mChannelOneBase - 1); }

        }

        #endregion Accessors

        /// <summary>
        /// The match ignores case. "ET128" maps to HeadType.ET126. Any text not recognised logs an
        /// error and falls back to Normal.
        /// </summary>
        public void DetectHeadType(string headType)
        {

            if (headType.Equals(Head_ET128, StringComparison.CurrentCultureIgnoreCase))
                ChannelType = HeadType.ET126;
            else if (headType.Equals(Head_EA010, StringComparison.CurrentCultureIgnoreCase))
                ChannelType = HeadType.EA010;
            else if (headType.Equals(Head_EA025, StringComparison.CurrentCultureIgnoreCase))
                ChannelType = HeadType.EA025;
            else if (headType.Equals(Head_Normal, StringComparison.CurrentCultureIgnoreCase))
                ChannelType = HeadType.Normal;
            else
            {
                ChannelType = HeadType.Normal;
                DebugLogging.DebugWriteLine(IssueLevelE.Error, "ChannelInfo::DetectHeadType, could not detect head");
            }
        }


    }
}
