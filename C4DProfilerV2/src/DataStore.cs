/*
 * Collects up to 32000 sample values with their timestamps into fixed arrays and computes simple
 * statistics over them. Incoming event values pass through AddSample. Outside monitor mode, it
 * discards the first 100 values after each Reset, and it drops values silently once the arrays are
 * full. mCount is the number of stored values, and every statistic is bounded by it.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
using System.Threading.Tasks;
using InterfaceFactoryNS;
using System.Linq;

namespace C4DProfilerV2
{

    internal class DataStore
    {
        private const int MaxNumberOfSample = 32000; // 16 lines of 2k
        private const int MaxNumberOfChannels = 1;
        private const int DropNumber = 100;

        /// <summary>
        /// Reports how many samples are being skipped, 0 in monitor mode; AddSample itself tests
        /// DropNumber and mMonitorMode, not this property.
        /// </summary>
        public int Samples2Drop { get; private set; }

        #region Private data

        private bool mMonitorMode = false;

        private readonly TimeSpan[] mTimeStore;
        private readonly double[] mDataStore;

        /// <summary>
        /// Starts at full capacity so that the Reset call in the constructor clears the whole
        /// arrays; after that it counts the stored samples.
        /// </summary>
        private long mCount = MaxNumberOfSample;
        private long mSampleNumber = 0;

        #endregion

        #region Constructor

        public DataStore()
        {
            Samples2Drop = DropNumber;
            mDataStore = new double[MaxNumberOfSample];
            mTimeStore = new TimeSpan[MaxNumberOfSample];
            Reset();
        }

        #endregion

        #region Helper Functions

        public void SetMonitorMode(bool enableMonitor)
        {
            mMonitorMode = enableMonitor;
            if (enableMonitor)
            {
                Samples2Drop = 0;
            }
            else
            {
                Samples2Drop = DropNumber;
            }
        }

        public void Reset()
        {
            // Clears only the first mCount entries, which are the filled ones, so the arrays are
            // zeroed beyond mCount.
            Parallel.For(0, mCount, i =>
            {
                mDataStore[i] = 0;
                mTimeStore[i] = TimeSpan.Zero;
            });
            mCount = 0;
            mSampleNumber = 0; // number primed, until number becomes big enough toss 
        }


        private void AddSample(TimeSpan t, int chan, double sample)
        {
            mSampleNumber++;

            // With monitor mode off, samples 1 to 100 are discarded and sample 101 is stored at
            // index 0.
            if (mSampleNumber <= DropNumber && !mMonitorMode) return;
            if (mCount >= mDataStore.Length) return;

            mTimeStore[mCount] = t;
            mDataStore[mCount] = sample;
            mCount++;
        }

        public void AddNewSamples(ref DataReceivedEventArgs e)
        {
            for (int i = 0; i < e.Values.Length; ++i)
            {
                // Every value from one event gets the same timestamp e.Time.
                AddSample(e.Time, e.Chan, e.Values[i]);
            }
        }

        #endregion

        #region Stats

        /// <summary>
        /// Only considering the first graph
        /// </summary>
        /// <returns></returns>
        public double GetRMS()
        {
            var rms = 0.0;
            // Uses every stored sample and divides by the full count; with no samples this
            // gives NaN.
            for (int i = 0; i < mCount; i++)
            {
                var d = mDataStore[i];
                rms += d * d;
            }

            var result = Math.Sqrt(rms / mCount);
            return result;
        }

        public double GetAverage()
        {
            // Sums the whole array, but entries past mCount are zero, so the result is the mean of
            // the stored values; with mCount 0 this is 0/0, which is NaN.
            return mDataStore.AsParallel().Sum() / mCount;
        }

        public double GetRandomPoint()
        {
            if (mCount == 0) return 0.0;
            // Random.Next excludes its upper bound, so the index falls in the range 1 to mCount-1.
            var idx = new Random().Next(1, (int) mCount);
            return mDataStore[idx];
        }

        public long GetCount()
        {
            return mCount;
        }

        #endregion
    }
}
