using System;
using cylaRia.USB;
using InterfaceFactoryNS.Settings;
using SolmeZa;
using HardWareSettings;

namespace cylaRia.Sampling
{
    /// <summary>
    /// Have we got good status?
    /// </summary>
    public class Status
    {
        private bool _mOk;
        /// <summary>
        /// Makes sure the assertion fires only on the first change to false. Later failures just
        /// store the value.
        /// </summary>
        private bool _errorFirstTime;
        public Status()
        {
            // Status starts as good. Setting it to true never asserts.
            _mOk = true;
        }
        public bool Ok
        {
            get { return _mOk; }
            set
            {
                if (!_errorFirstTime && !value)
                {
                    _errorFirstTime = true;
                    DebugAssertError.Assert0();
                }
                _mOk = value;
            }
        }
    }

    /// <summary>
    /// This is all about Sampling, particularly to see how many samples to put in a block.  We use the same
    /// number of samples in each block, so it is easy to extract the Waveform data.
    /// 
    /// We may end up with multiple sampling rates, but this uses only one of the rates, which should be the slowet
    /// 
    /// This only applies to the USB records.  Sampling other than this is handled differently
    /// </summary>
    public class SamplingSettingsUsb
    {
        /// <summary>
        /// Used to determine the sampling quanta
        /// </summary>
        const Int16 KQuantMax = 16000;
        /// <summary>
        /// Used to determine sampling quanta
        /// </summary>
        const double KUpdatesPerSec = 20.0;
        /// <summary>
        /// An exponent above 1 makes block size grow faster than the sample rate, so fast channels
        /// get proportionally bigger blocks.
        /// </summary>
        const double GPowConst = 1.08;

        /// <summary>
        /// Known objects to install sampling spec
        /// </summary>
        public ObjectInstanceId[] MTargetList { get; set; }
        /// <summary>
        /// How many samples are required (to next message block)
        /// </summary>
        public int MNumberOfSamples { get; set; }

        public SamplingSettingsUsb(HardwareChannelArray hardwareArray, int recording4HowManySamples)
        {
            MNumberOfSamples = recording4HowManySamples;

            int tempSize = hardwareArray.Count();
            // With no channels the constructor returns early and MTargetList stays null.
            // MNumberOfSamples is still set.
            if (tempSize <= 0)
            {
                DebugAssertError.Assert0();
                return;
            }
            MTargetList = new ObjectInstanceId[tempSize];
            DebugAssertError.Assert(tempSize == hardwareArray.Count());
            // Copies the ids so later changes to the channel array do not change the target list.
            Array.Copy(hardwareArray.RemoteIdList(), MTargetList, tempSize);            
        }


        /// <summary>
        /// We chose some arbitrary magic number so that we do want to do updates too often,
        /// but only after we get a reasonable amount of data.
        /// </summary>
        /// <param name="usInterval">how fast are we sampling</param> 
        /// <returns></returns>
        public int CalcQuanta(double usInterval)
        {
            // Samples per second raised to 1.08 and divided by 20. At 1000 us per sample, this is
            // 1000^1.08 / 20, about 86.9, so the result is 86.
            double result = System.Math.Pow((1e6 / usInterval), GPowConst) / KUpdatesPerSec;
            // The result is clamped to 1..16000. At 1e6 us per sample, the raw value is 0.05, so
            // it becomes 1. The upper limit is reached at about 125000 samples per second.
            if (result < 1.0)
            {
                result = 1.0;
            }
            else if (result > KQuantMax)
            {
                result = KQuantMax;
            }            
            // The cast truncates toward zero. It does not round.
            return (int)result;
        }
        /// <summary>
        /// Same for all - a more complex implementation may differ it for each sampling channel
        /// </summary>
        /// <param name="usInterval">how fast are we sampling - the same for all</param> 
        /// <param name="number">how many of these at specified rate</param> 
        /// <returns></returns>
        public int[] CalcQuanta(double usInterval, int number)
        {
            // This uses the same formula and clamp as the single-value overload, and every element
            // gets the same quantum.
            double result = System.Math.Pow((1e6 / usInterval), GPowConst) / KUpdatesPerSec;
            if (result < 1.0)
            {
                result = 1.0;
            }
            else if (result > KQuantMax)
            {
                result = KQuantMax;
            }

            // A negative number throws when the array is created. A zero gives an empty array.
            int[] retarray = new int[number];
            for (int i = 0; i < retarray.Length; i++)
            {
                retarray[i] = (int)result;
            }
            return retarray;
        }
    }
}
