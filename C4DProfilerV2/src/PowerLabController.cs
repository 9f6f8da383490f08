/*
 * Takes averaged readings from one channel of a sampling device. GetAverageConSampling pushes the
 * settings, clears the running average, and waits the given time. It then checks up to three times
 * whether at least 50 samples have arrived, sleeping longer after each short count, before reading
 * the average. The other members pass single calls through to the device.
 */
using C4DInterface;
using SolmeZa;
using InterfaceFactoryNS;
using System.Globalization;
using System.Threading;

namespace C4DProfilerV2
{
    class PowerLabController
    {
        private readonly int mChannelIndex;
        private readonly IDevInterface mDevice;

        public PowerLabController(int channel, IDevInterface device)
        {
            mDevice = device;
            mChannelIndex = channel;
        }

        void CallBackWhenDone()
        {
            // Posts a SaveFileNow message, which is the message that C4DZero's handler answers by
            // setting its wait event.
            NotificationCenterV2.GetNc().RegisterEvent(new EventMessageV2(ClassId.SignalController, ClassId.UserWindow, RalvivoThreadsV2.none,
                       MessageId.SaveFileNow, PayLoadType.NoData, null, PayLoadType.NoData, null));
        }

        private void UpdateC4DSettings()
        {
            mDevice.UpdateFE(mChannelIndex, true);   // causes a loop..
        }

        /// <summary>
        /// The average is read after the checks whether or not 50 samples ever arrived, and the
        /// method always returns true. For example, counts of 30, 40 and 60 at the three checks add
        /// 250 + 500 ms, for a total wait of 50 + time_ms + 750 ms. The longest extra wait is 1250
        /// ms.
        /// </summary>
        public bool GetAverageConSampling(ref double average, int time_ms)
        {
            UpdateC4DSettings();
            Thread.Sleep(50);
            SolmeZa.DebugLogging.DebugWriteLine(IssueLevelE.Debug1, "Changing setting, waiting " + time_ms.ToString() + " ms");
            GetAvValue();   // just to reset..
            Thread.Sleep(time_ms);
            long numberOfSamples = GetCountSamples();
            if (numberOfSamples < 50)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.Debug1, "+++-----more read samples----+++ count " + numberOfSamples.ToString());
                Thread.Sleep(250);
            }
            numberOfSamples = GetCountSamples();
            if (numberOfSamples < 50)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.Debug1, "+++-----Last try read samples----+++ count " + numberOfSamples.ToString());
                Thread.Sleep(500);
            }
            numberOfSamples = GetCountSamples();
            if (numberOfSamples < 50)
            {
                DebugLogging.DebugWriteLine(IssueLevelE.Debug1, "+++-----Last try read samples----+++ count " + numberOfSamples.ToString());
                Thread.Sleep(500);
            }
            DebugLogging.DebugWriteLine(IssueLevelE.Debug1, "-----read samples----");
            average = GetAvValue();
            DebugLogging.DebugWriteLine(IssueLevelE.Debug1, "Zero:" + average.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        public void StopSampling()
        {
            mDevice.StopSampling();
        }

        public double GetAvValue()
        {
            bool found;
            // The found flag from the device is discarded, so the caller cannot tell whether a
            // valid average was available.
            double average = mDevice.GetAvgSampleValue(out found);
            return average;
        }

        public int Samples2Drop()
        {
            return mDevice.Samples2Drop();
        }

        public long GetCountSamples()
        {
            return mDevice.GetCountSamples();
        }

        /*
         * USB technology does not return the physical channel
         */
        public int GetChannelIndex()
        {
            return mChannelIndex;
        }

        public void SetupSampling()
        {
        }
    }
}
