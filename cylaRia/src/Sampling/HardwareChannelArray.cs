using System;
using System.Collections.Generic;
using System.Linq;
using InterfaceFactoryNS.CommonTypes;
using HardWareSettings;
using cylaRia.USB;
using SolmeZa;

namespace cylaRia.Sampling
{
    /// <summary>
    /// Structure identifying all the sampling channels, sampling speed, etc
    /// We have multiple input - e.g. temperature, serial number, etc.  The first position has been left for analog
    /// These could be spread around on different modules, so the  object IDs gives the destination.
    /// The second array identifies the (analog) channels to sample
    /// </summary>
    public class HardwareChannelArray : IHardwareChannelArrayI        
    {
        /// <summary>
        /// Since this is used in many places
        /// </summary>
        /// <returns></returns>
        public static ECorderSpeed GetDefaultSpeed()
        {
            // Every call returns a new ECorderSpeed, so callers that change the result do not
            // affect each other.
            return new ECorderSpeed();
        }
        /// <summary>
        /// HardwareAssociations between object ID and SampleSpeed
        /// Note that only input objects are stored (no output objects)
        /// </summary>
        private List<HardWareEntry> HardWareEntry { get; set; }

        /// <summary>
        /// constructor
        /// </summary>
        public HardwareChannelArray()
        {            
            // The list is created here and never replaced, so the other methods can index it
            // without a null check on the list.
            HardWareEntry = new List<HardWareEntry>();
        }
        /// <summary>
        /// Entries are appended in call order, and that order is the index used by Speed, SetSpeed,
        /// GetChanAtIndex and all the array getters. Duplicates are not rejected.
        /// </summary>
        public void AddChannel(HardwareClientChannelIndex chan, ObjectInstanceId oId, ECorderSpeed speed, bool anaglog)
        {
            // The analog flag decides later whether the channel number is passed through
            // ReturnZero2OneIndex in HardWareChanListAsIntBase1.
            HardWareEntry.Add(new HardWareEntry(chan, oId, speed, anaglog));
        }
        /// <summary>
        /// For all channels, sample at least this fast
        /// </summary>
        /// <param name="speed"></param>
        public void SetSpeed(ECorderSpeed speed)
        {            
            // This overwrites every entry's speed with the same value, including speeds set
            // earlier for a single index.
            for (int i = 0; i < HardWareEntry.Count; i++)
            {
                HardWareEntry[i].SamplingSpeed = speed;                
            }
        }
        /// <summary>
        /// Set individual sampling speed
        /// </summary>
        /// <param name="index"></param>
        /// <param name="speed"></param>
        public void SetSpeed(int index, ECorderSpeed speed)
        {
            // An out-of-range index only raises a debug assertion and is then ignored, so release
            // builds fail silently.
            if (index < 0 || index >= HardWareEntry.Count)
            {
                DebugAssertError.Assert0();
                return;
            }
            HardWareEntry[index].SamplingSpeed = speed;
        }
        /// <summary>
        /// Retrieve the sampling speed for an index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ECorderSpeed Speed(int index)
        {
            if (index < 0 || index >= HardWareEntry.Count)
            {
                DebugAssertError.Assert0();
                // On a bad index a fresh default speed is returned instead of throwing, so callers
                // always get a non-null speed.
                return new ECorderSpeed();
            }
            return HardWareEntry[index].SamplingSpeed;
        }
        /// <summary>
        /// Return count of Hardware to be sampled
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            // This check cannot succeed after construction, but it lets Count be called safely
            // from the other methods.
            if (HardWareEntry == null)
            {
                return 0;
            }
            return HardWareEntry.Count;
        }

        public HardwareServerChannelIndex[] HardWareChanListAsIntBase1()
        {
            int size = HardWareEntry.Count;
            // An empty list gives null, not an empty array, so callers must check for null before
            // using Length.
            if (size == 0)
            {
                return null;
            }

            HardwareServerChannelIndex[] retval = new HardwareServerChannelIndex[size];
            for (int i = 0; i < size; i++)
            {
                // Only analog entries go through ReturnZero2OneIndex. Other entries keep their
                // stored value unchanged.
                if (HardWareEntry[i].AnalogInput)
                {
                    retval[i] = new HardwareServerChannelIndex(HardWareEntry[i].ChannelList.ReturnZero2OneIndex().Value);
                }
                else
                {
                    retval[i] = new HardwareServerChannelIndex(HardWareEntry[i].ChannelList.Value);
                }
            }
            return retval;
        }

        public HardwareClientChannelIndex[] HardWareChanListAsHw()
        {
            int size = HardWareEntry.Count;
            if (size == 0)
            {
                // Like the other list getters, this returns null rather than an empty array when
                // there are no channels.
                return null;
            }

            HardwareClientChannelIndex[] retval = new HardwareClientChannelIndex[size];
            for (int i = 0; i < size; i++)
            {
                retval[i] = HardWareEntry[i].ChannelList;
            }
            return retval;
        }
        public ObjectInstanceId[] RemoteIdList()
        {
            int size = HardWareEntry.Count;
            if (size == 0)
            {
                // Returns null when empty. SamplingSettingsUsb only calls this after it has
                // checked that the count is positive.
                return null;
            }

            ObjectInstanceId[] retval = new ObjectInstanceId[size];

            for (int i = 0; i < size; i++)
            {
                // Each position lines up with the channel at the same index in
                // HardWareChanListAsHw.
                retval[i] = HardWareEntry[i].RemoteTInputObjectIDs;
            }
            return retval;
        }
        /// <summary>
        /// Returns slot hardware number
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public HardwareClientChannelIndex GetChanAtIndex(int index)
        {
            if (index < 0 || index >= Count())
            {
                DebugAssertError.Assert0();
                // An out-of-range index returns a not-set channel after the debug assertion
                // rather than throwing.
                return new HardwareClientChannelIndex(HardwareClientChannelIndex.HareWareChannelsE.HardWareChannelNotSetE);
            }

            return HardWareEntry[index].ChannelList;
        }
        /// <summary>
        /// Required for Flip samples
        /// This function is required to setup the SRAM, the integer rate required to convert the 
        /// Clock frequency
        /// </summary>
        /// <returns></returns>
        public uint MaxInRate()
        {
            // With no channels, this returns the default speed's microseconds per sample.
            int size = Count();
            if (size == 0)
            {
                return GetDefaultSpeed().usPerSample;
            }

            // This keeps the smallest usPerSample, which is the fastest rate. For entries at 1000
            // and 250 us per sample, it returns 250.
            uint maxInRate = 0;
            bool gotFirst = false;
            for (int i = 0; i < Count(); i++)
            {
                // The first entry seeds the minimum. Later entries are skipped if they are null.
                if (!gotFirst)
                {
                    gotFirst = true;
                    maxInRate = HardWareEntry[i].SamplingSpeed.usPerSample;
                }
                else if (HardWareEntry[i] != null)
                {
                    if (HardWareEntry[i].SamplingSpeed.usPerSample < maxInRate)
                    {
                        maxInRate = HardWareEntry[i].SamplingSpeed.usPerSample;
                    }
                }
            }
            return maxInRate;
        }
        /// <summary>
        /// Required for Flip samples
        /// This function is required to setup the SRAM, the integer rate required to convert the 
        /// Clock frequency
        /// </summary>
        /// <returns></returns>
        public uint MaxRatio()
        {
            int size = Count();
            if (size == 0)
            {
                return GetDefaultSpeed().usPerSample;
            }

            // Starting at 1 means the result is never below 1, even when every speed is slower
            // than its base.
            uint maxRatio = 1;
            for (int i = 0; i < Count(); i++)
            {
                if (HardWareEntry[i] != null)
                {
                    // Integer ratio of a channel's speed to its base speed. For 4000 against 1000
                    // samples per second, this gives 4, and the largest ratio over all entries is
                    // kept.
                    if ((HardWareEntry[i].SamplingSpeed.SamplesPerSecond
                        / HardWareEntry[i].SamplingSpeedBase.SamplesPerSecond) > maxRatio)
                    {
                        maxRatio = (uint)(HardWareEntry[i].SamplingSpeed.SamplesPerSecond
                        / HardWareEntry[i].SamplingSpeedBase.SamplesPerSecond);
                    }
                }
            }
            return maxRatio;
        }
        /// <summary>
        /// determine the micro seconds between samples
        /// </summary>
        /// <returns></returns>
        public uint[] InRates()
        {
            int size = Count();
            if (size == 0)
            {
                return new uint[GetDefaultSpeed().usPerSample];
            }
           
            uint[] returnValue = new uint[size];

            for (int i = 0; i < size; i++)
            {
                // A null entry is filled with the default microseconds per sample so the array
                // always has one value per channel.
                if (HardWareEntry[i] != null)
                {
                    returnValue[i] = HardWareEntry[i].SamplingSpeed.usPerSample;
                }
                else
                {
                    returnValue[i] = GetDefaultSpeed().usPerSample;
                }
            }
            return returnValue;
        }
    }
}
