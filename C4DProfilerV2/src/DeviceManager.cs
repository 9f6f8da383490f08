/*
 * Keeps the list of connected front-end channels, one FrontEndsDevice per channel. The list is
 * filled from explicit additions, from USB channel and version pairs, or from a serial channel
 * controller. Callers then look entries up by list position or by channel number. The list allows
 * duplicates, and channel lookups return the first match.
 */
using C4DSerialLib;
using SolmeZa;
using System.Collections.Generic;
using System.Text;

namespace C4DProfilerV2
{

    public class DeviceManager
    {
        readonly List<FrontEndsDevice> mFrontEnds;

        public DeviceManager()
        {
            mFrontEnds = new List<FrontEndsDevice>();
        }

        /// <summary>
        /// The entry is always marked as a USB device with a 2000.0 minimum frequency, whichever
        /// FrontEnds type is passed.
        /// </summary>
        public void AddDevice(int ch, int v, FrontEnds fes)
        {
            FrontEndsDevice fe = new FrontEndsDevice();
            fe.chan = ch;
            fe.ver = v;
            fe.type = fes;
            fe.ZeroedRun = false;
            fe.USBDDeivce = true;
            fe.SysGainHeadExist = false;
            fe.MinFrequencySupported = 2000.0;
            DebugLogging.DebugWriteLine(IssueLevelE.Debug1, "DeviceManager:" + fe.Info());
            mFrontEnds.Add(fe);
        }

        /// <summary>
        /// Each pair supplies the channel number as Key and the version as Value. Every entry
        /// becomes a C4D type with USB defaults.
        /// </summary>
        public void SetUSB(List<KeyValuePair<int, int>> mylist)
        {
            for (int i = 0; i < mylist.Count; i++)
            {
                FrontEndsDevice fe = new FrontEndsDevice();
                fe.chan = mylist[i].Key;
                fe.SysGainHeadExist = false;
                fe.ver = mylist[i].Value;
                fe.type = FrontEnds.C4D;
                fe.ZeroedRun = false;
                fe.USBDDeivce = true;
                fe.MinFrequencySupported = 2000.0;
                mFrontEnds.Add(fe);
            }
        }

        /*
         * Primitive wat, needs some work so we have extra information added to the enumeration :(
         */
        public void SetSerialChannels(ChannelInfoController chanList, double version)
        {
            // The stored channel uses the zero-based mapping of the index. The SysGain lookup uses
            // the one-based mapping of the same index.
            for (int i = 0; i < chanList.SerialChannelCount; i++)
            {
                FrontEndsDevice fe = new FrontEndsDevice();
                fe.chan = chanList.GetIndex2ChanBaseZero(i);
                fe.SysGainHeadExist = chanList.LookupChannel(chanList.GetIndex2ChanBaseOne(i)).SysGainHeadExist;
                // The version is truncated toward zero by the cast; for example 2.7 is stored as
                // 2.
                fe.ver = (int)version;
                fe.type = FrontEnds.C4DSerial;
                fe.ZeroedRun = false;
                fe.USBDDeivce = false;
                // Serial entries record a minimum frequency of 12000.0, compared with 2000.0 for
                // USB entries.
                fe.MinFrequencySupported = 12000.0;

                mFrontEnds.Add(fe);
            }
        }

        public int ChannelCount()
        {
            return mFrontEnds.Count;
        }

        public bool C4DAttached()
        {
            return ChannelCount() > 0;
        }

        /// <summary>
        /// This looks an entry up by its position in the list, not by its channel number.
        /// </summary>
        public FrontEndsDevice GetDeviceIndex(int index)
        {
            if (index < 0 || index >= ChannelCount())
            {
                DebugAssertError.Assert0();
            }
            return mFrontEnds[index];
        }

        /// <summary>
        /// Matches on the stored channel number and returns the first match, or null if no entry
        /// has that channel.
        /// </summary>
        public FrontEndsDevice GetChannel(int indexChan)
        {
            foreach (FrontEndsDevice fed in mFrontEnds)
            {
                if (fed.chan == indexChan)
                {
                    return fed;
                }
            }
            return null;
        }

        /*
         * do i have this channel or error :(
         */
        public bool CheckChannel(int indexChan, out int indexFound, out int hwChan)
        {
            // On a hit, indexFound is set and hwChan stays -1. On a miss, both point at the first
            // entry if the list has one. If the list is empty, both stay -1.
            indexFound = -1;
            hwChan = -1;
            int k = 0;

            foreach (FrontEndsDevice fed in mFrontEnds)
            {
                if (fed.chan == indexChan)
                {
                    indexFound = k;
                    return true;
                }
                k++;
            }

            if (mFrontEnds.Count > 0)
            {
                hwChan = mFrontEnds[0].chan;
                indexFound = 0;
            }
            return false;
        }

        /// <summary>
        /// Returns one line per entry, or an empty string when the list is empty.
        /// </summary>
        public string GetInfo()
        {
            if (mFrontEnds == null)
            {
                return "";
            }
            StringBuilder    s = new StringBuilder();
            foreach (FrontEndsDevice fed in mFrontEnds)
            {
                s.AppendLine(fed.Info());
            }
            return s.ToString();
        }
    }
}
