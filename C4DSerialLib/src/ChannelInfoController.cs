using System.Collections.Generic;

//////   //////   //////   //////   //////   //////   //////   //////   //////   //////  //////
/// public class ChannelInfoController : C4DTools - This class contains an array of
/// ChannelInfo objects
//////   //////   //////   //////   //////   //////   //////   //////   //////   //////  //////

namespace C4DSerialLib
{
    public class ChannelInfoController:C4DTools
    {
        #region Members and Constructors


        // This prevents the channel detection logic from incorrectly recognizing the single channel mode since
        // someone can delete away the ch1 when in single channel mode
        private bool moreThanOneOverRide;

        /// <summary>
        /// Order matters: an index into this list matches a position in the device's replies, and
        /// the list keeps no gaps.
        /// </summary>
        private readonly List<ChannelInfo> mChannelInfo = new List<ChannelInfo>();

        #endregion Members and Constructors

        #region Properties

        public short SerialChannelCount
        {
            get { return (short) mChannelInfo.Count; }
        }

        public bool MoreThanOneChannel
        {
            get
            {
                // Once any channel has been deleted from a list of two or more, the instrument
                // stays multichannel, even if only one entry is left.
                if (moreThanOneOverRide)
                {
                    return moreThanOneOverRide;
                }
                return (SerialChannelCount > 1);
            }
        }

        #endregion Properties


        // Another way to think about the channel base zero and channel base 1
        // To me base 1 works with serial commands, base 0 is just for C# arrays

        #region Accessors - Channel Count and Access

        public void AddChan(ChannelInfo ch)
        {
            mChannelInfo.Add(ch);
        }


        //  Must lock the channel
        //  The index value corresponds to reading the array of data that comes back from a get
        //  On the other hand the Channel number relates to the channel 
        //  In channel commands the Channel number must be read to be sure that it corresponds to 
        //  The base one self description - but if you take away the ch1 on double channel system
        //  bad things will happend, so there is only one way to address the data and it is thru
        //  an array
        //

        public ChannelInfo LookupChannel(int chan)
        {
            // Returns null for an unknown channel; callers that dereference the result at once
            // will throw.
            int indx = GetChannelIndex(chan);
            if (indx == InValid)
                
               return null;
             else
             return mChannelInfo[indx];
        }

        #endregion Accessors - Channel Count and Access

        public ChannelInfo GetChanViaIndex(int index)
        {
            if (index < 0 || index >= mChannelInfo.Count) return null;
            return mChannelInfo[index];
        }

        public void DeleteIndex(int index)
        {
            // Set before the range check, so even an out-of-range delete on a multi-entry list
            // turns the override on.
            if (mChannelInfo.Count > 1) 
                moreThanOneOverRide = true;

            if (index < 0 || index >= mChannelInfo.Count) return;
            mChannelInfo.RemoveAt(index);
        }

          
        // Read the C# Array via the index to get the channel
        // THERE CAN BE NO GAPS IN AN ARRAY!
        public int GetChannelIndex(int chan)
        {
            var i = 0;
            foreach (var a in mChannelInfo)
            {
                if (a.GetChanBaseOne == chan)
                {
                    return (i);
                }
                i++;
            }
            return (InValid);
        }

        //  Read the channel via the array index

        public int GetIndex2ChanBaseOne(int index)
        {
            // Both index converters return InValid for indices outside the list.
            if (index < 0 || index >= SerialChannelCount) return InValid;
            return mChannelInfo[index].GetChanBaseOne;
        }

        public int GetIndex2ChanBaseZero(int index)
        {
            if (index < 0 || index >= SerialChannelCount) return InValid;
            return mChannelInfo[index].GetChanBaseZero;
        }
    }
}
