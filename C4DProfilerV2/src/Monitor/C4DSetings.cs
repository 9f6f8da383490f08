/*
 * Holds the monitor's adjustable settings, each wrapped in a DataValue that records whether it has
 * changed since it was last applied. The typed properties read through the DataValue implicit
 * conversions and write through SetValue, so writing the same value again raises no flag. A
 * consumer polls the Update flags, sends the changed settings on, then calls the matching Applied
 * method to clear each flag. Changing the channel flags every sampling setting again and zeroes
 * the offset, while the window size is tracked on its own.
 */
using System;

namespace C4DProfilerV2.Monitor
{
    public class C4DSetings
    {
        public const int MinFreqencyValueKHZ = 2;
        public const int MaxFreqencyValueKHZ = 2000;
        public const int MinAmplitudeValue = 1;
        public const int MaxAmplitudeValue = 100;

        /// <summary>
        /// Set only by the Channel setter and cleared only by AppliedChannel; it starts false, so
        /// unlike the DataValue flags a new instance does not report a channel update.
        /// </summary>
        bool mChannelChanged;
        int mChannel;

        public DataValue<int> AmplitudeValueDV { get; private set; }
        public DataValue<float> OffSetValueDV { get; private set; }
        public DataValue<float> FreqencyValueDV { get; private set; }
        public DataValue<int> RangeValueDV { get; private set; }
        public DataValue<bool> HeadGainValueDV { get; private set; }
        public DataValue<bool> ET126GainValueDV { get; private set; }
        public DataValue<C4DSerialLib.Filter.FilterE> FilterValueDV { get; private set; }

        public DataValue<MonitorWindowSize> MonitorWindowSizeDV { get; private set; }

        public enum MonitorWindowSize
        {
            SmallW = 0, MediaW = 1, LargeW = 2
        }

        /// <summary>
        /// Each DataValue constructor leaves its flag set, so a fresh instance reports every
        /// setting except the channel as needing to be applied; for example UpdateFreqency is true
        /// with 1000 before any write.
        /// </summary>
        public C4DSetings()
        {
            mChannel = 0;
            AmplitudeValueDV = new DataValue<int>(50);
            OffSetValueDV = new DataValue<float>(0.0f);
            FreqencyValueDV = new DataValue<float>(1000);
            RangeValueDV = new DataValue<int>(0);
            HeadGainValueDV = new DataValue<bool>(false);
            ET126GainValueDV = new DataValue<bool>(false);
            FilterValueDV = new DataValue<C4DSerialLib.Filter.FilterE>(C4DSerialLib.Filter.FilterE.Value1);

            MonitorWindowSizeDV = new DataValue<MonitorWindowSize>(MonitorWindowSize.MediaW);
        }

        /// <summary>
        /// Flags every setting except the window size as changed, so the next poll resends all of
        /// them even when their values are the same.
        /// </summary>
        public void PreSamping()
        {
            AmplitudeValueDV.Dirty();
            OffSetValueDV.Dirty();
            FreqencyValueDV.Dirty();
            RangeValueDV.Dirty();
            HeadGainValueDV.Dirty();
            ET126GainValueDV.Dirty();
            FilterValueDV.Dirty();
        }

        public int Channel
        {
            get { return mChannel; }
            set 
            { 
                // Writing the current channel again does nothing, so no flags are raised.
                if (value != mChannel)
                {
                    mChannel = value;
                    mChannelChanged = true;
                    // After a channel switch every setting is flagged for resending, and the
                    // offset is forced back to zero; because PreSamping has already flagged it,
                    // SetValue(0.0f) only changes the stored value.
                    PreSamping();
                    OffSetValueDV.SetValue(0.0f);
                }
            }
        }


        public int AmplitudeValue
        {
            // The DataValue becomes an int through its implicit operator; a type mismatch there
            // logs an error and returns a fallback rather than throwing.
            get { return AmplitudeValueDV; }
            set { AmplitudeValueDV.SetValue(value); }
        }

        public float FreqencyValue
        {
            get { return FreqencyValueDV; }
            set { FreqencyValueDV.SetValue(value); }
        }
        public bool HeadGain
        {
            get { return HeadGainValueDV; }
            set { HeadGainValueDV.SetValue(value); }
        }
        public bool ET126Gain
        {
            get { return ET126GainValueDV; }
            set { ET126GainValueDV.SetValue(value); }
        }
        public C4DSerialLib.Filter.FilterE Filter
        {
            get { return FilterValueDV; }
            set { FilterValueDV.SetValue(value); }
        }
        public float OffSet
        {
            get { return OffSetValueDV; }
            set { OffSetValueDV.SetValue(value); }
        }
        public int Range
        {
            get { return RangeValueDV; }
            set { RangeValueDV.SetValue(value); }
        }
        public MonitorWindowSize WindowSize
        {
            get { return MonitorWindowSizeDV; }
            set { MonitorWindowSizeDV.SetValue(value); }
        }


        /// <summary>
        /// Each flag stays true until the matching Applied method below is called, so reading it
        /// does not consume it.
        /// </summary>
        public bool UpdateAmplitude { get { return AmplitudeValueDV.ValueChanged; } }
        public bool UpdateChannel { get { return mChannelChanged; } }
        public bool UpdateFreqency { get { return FreqencyValueDV.ValueChanged; } }
        public bool UpdateHeadGain { get { return HeadGainValueDV.ValueChanged; } }
        public bool UpdateET126Gain { get { return ET126GainValueDV.ValueChanged; } }
        public bool UpdateFilter { get { return FilterValueDV.ValueChanged; } }
        public bool UpdateOffSet { get { return OffSetValueDV.ValueChanged; } }
        public bool UpdateRange { get { return RangeValueDV.ValueChanged; } }
        public bool UpdateMonitorWindowSize { get { return MonitorWindowSizeDV.ValueChanged; } }

        /// <summary>
        /// These clear only the flag; the stored value is kept, and a later SetValue with a
        /// different value sets the flag again.
        /// </summary>
        public void AppliedAmplitude() { AmplitudeValueDV.Reset(); }
        public void AppliedChannel() { mChannelChanged = false; }
        public void AppliedFreqency() { FreqencyValueDV.Reset(); }
        public void AppliedHeadGain() { HeadGainValueDV.Reset(); }
        public void AppliedET126Gain() { ET126GainValueDV.Reset(); }
        public void AppliedFilter() { FilterValueDV.Reset(); }
        public void AppliedOffSet() { OffSetValueDV.Reset(); }
        public void AppliedRange() { RangeValueDV.Reset(); }
        public void AppliedMonitorWindow() { MonitorWindowSizeDV.Reset(); }

        // Filter Convert
        public int FilterValue()
        {
            // Maps the stored enum to a number: Value0 gives 1, Value1 gives 10, and every other
            // member gives 10000.
            switch ((C4DSerialLib.Filter.FilterE)FilterValueDV)
            {
                case C4DSerialLib.Filter.FilterE.Value0:
                    return 1;
                case C4DSerialLib.Filter.FilterE.Value1:
                    return 10;
                default:
                    return 10000;
            }
        }
        /// <summary>
        /// Inverse of the method above: 1 gives Value0, 10 gives Value1, and any other number,
        /// including 10000 or 0, falls to Value2.
        /// </summary>
        public C4DSerialLib.Filter.FilterE FilterValue(int value)
        {
            switch (value)
            {
                case 1: return C4DSerialLib.Filter.FilterE.Value0;
                case 10: return C4DSerialLib.Filter.FilterE.Value1;
                default: return C4DSerialLib.Filter.FilterE.Value2;
            }
        }
    }
}
