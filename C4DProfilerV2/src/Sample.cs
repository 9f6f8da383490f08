/*
 * Defines the serializable sample types. Sample holds a timestamp, a delta, a frequency, a raw
 * reading and the settings used; ProfilerSample adds a Done flag that is set when values arrive;
 * C4DSettings holds frequency, amplitude and two flags. Frequency, raw value and the set flag are
 * public fields behind getter-only properties, so XmlSerializer stores the fields and skips those
 * properties.
 */
using System;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;
using SolmeZa;

namespace C4DProfilerV2
{
    [Serializable]
    public class Sample
    {
        public DateTime? When { get; set; }
        public double Delta { get; set; }
        public double mFreq;
        public double Freq { get { return mFreq; } }
        public double mRaw;
        public double Raw { get { return mRaw; } }
        public bool mValueSet;
        public bool ValueSet { get { return mValueSet; } }

        public C4DSettings Settings;

        public Sample()
        {

        }

        public Sample(DateTime? when, double d, double r, double f, C4DSettings s,bool valueSet)
        {
            this.When = when;
            this.Delta = d;
            this.mFreq = f;
            this.mRaw = r;
            Settings = s;
            mValueSet = valueSet;
        }

        /// <summary>
        /// Records both measured values at once and marks the sample as holding a value.
        /// </summary>
        public void SetValuesBase(double freq,double raw)
        {
            mFreq=freq;
            mRaw=raw;
            mValueSet=true;
        }


        /// <summary>
        /// Subtracts from the raw reading only; for example, mRaw of 5.0 minus 1.5 leaves 3.5, and
        /// the frequency is unchanged.
        /// </summary>
        public void SubTrackValue(double raw)
        {
            mRaw -= raw;
        }

    }

    [Serializable]
    public class SampleList : List<Sample>
    {
        public SampleList()
        {

        }
    }

    [Serializable]
    public class C4DSettings
    {
        public double Frequency { get; set; }

        public int Amplitude { get; set; }

        public bool HG { get; set; }

        public bool SG { get; set; }

        /// <summary>
        /// Copies each value from o, which must not be null.
        /// </summary>
        public C4DSettings(C4DSettings o)
        {
            Frequency = o.Frequency;
            Amplitude = o.Amplitude;
            HG = o.HG;
            SG = o.SG;
        }

        public C4DSettings(int f, int a, bool hg, double o,bool sg)
        {
            Frequency = f;
            Amplitude = a;
            HG = hg;
            SG = sg;
        }

        public C4DSettings()
        {

        }

    }

    [Serializable]
    public class ProfilerSample : Sample
    {
        public bool Done { get; set; }

        
        /// <summary>
        /// The base call keeps o's Settings reference, so it is replaced with a copy; otherwise
        /// both samples would share, and change, one settings object.
        /// </summary>
        public ProfilerSample(ProfilerSample o):base(o.When,o.Delta,o.Raw,o.Freq,o.Settings,o.ValueSet)
        {
           
            Settings = new C4DSettings(o.Settings);
            Done = o.Done;
        }

        /// <summary>
        /// Builds a pending sample with no time, zero values and ValueSet false; it waits for
        /// SetValues to fill it in.
        /// </summary>
        public ProfilerSample(int f, int a, bool hg,bool sg)
            :
            base(null, 0,0,0,new C4DSettings(f, a, hg, 0,sg),false)
        {
        }

        public ProfilerSample()
        {
            Done = false;
        }

        public void SetValues(double freq, double raw)
        {
            SetValuesBase(freq,raw);
            // Done and ValueSet both become true here, while SetValuesBase on its own leaves Done
            // unchanged.
            Done = true;
        }
        

    }
}
