/*
 * Holds the settings of one profiling run and a small point type for distances. C4DParameters
 * keeps gain flags in on/off pairs, sampling and save-state flags, and combo-box indices for the
 * frequency and amplitude ranges. The constructor sizes the range ends from the option lists in
 * C4D_Controler. Setting2String turns the indices back into readable values through those same
 * lists. CopyMe builds a new instance from the constructor defaults and then overwrites the listed
 * fields.
 */
using System;
using System.Text;

namespace C4DProfilerV2
{
    public struct PointD
    {
        public double X;
        public double Y;

        /// <summary>
        /// Returns the Euclidean distance, so the order of the arguments does not matter; for
        /// example (0,0) and (3,4) give dx=-3 and dy=-4, and sqrt(9+16)=5.
        /// </summary>
        public static double GetDistanceBetweenPoints(PointD p, PointD q)
        {
            double dx = p.X - q.X;
            double dy = p.Y - q.Y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }

        public PointD(double X, double Y)
        {
            this.X = X;
            this.Y = Y;
        }
    }

    /// <summary>
    /// Holds only constants for a fixed X axis running from 3 to 6.5, with an interval of 1.0.
    /// </summary>
    public class GraphXAxis
    {
        public const double XStart = 3;
        public const double XEnd = 6.5;
        public const double Interval = 1.0;
    }

    /*
     * A good boundary of logic and UI logic SolmeZa - constString, pointDouble is boundary logic.
     */
    [Serializable]
    public class C4DParameters
    {
        public StepDecades stepDecades { get; set; }

        public VoltageSteps voltageStep { get; set; }

        bool hG_On;
        /// <summary>
        /// Setting either flag of the pair keeps at least one of them true: if both would end up
        /// false, the other flag is forced to true. For example, from On=true and OFF=false,
        /// setting HG_On=false makes hG_OFF=(true&amp;&amp;true)||false=true. Both flags can still
        /// be true at once.
        /// </summary>
        public bool HG_On { get => hG_On; set { hG_On = value; hG_OFF = (!hG_OFF && !hG_On) || hG_OFF; } }

        bool hG_OFF;
        /// <summary>
        /// This is the mirror of HG_On: clearing HG_OFF while hG_On is false turns hG_On back on.
        /// </summary>
        public bool HG_OFF { get => hG_OFF; set { hG_OFF = value; hG_On = (!hG_OFF && !hG_On) || hG_On; } }

        /// <summary>
        /// Both axis modes are fixed and read-only: X is always logarithmic and Y never is.
        /// </summary>
        public bool log_X { get { return true; } }

        public bool log_Y { get { return false; } }

        bool sG_On;
        /// <summary>
        /// Uses the same pairing rule as HG_On and HG_OFF, so SG_On and SG_OFF are never both false
        /// after a setter runs.
        /// </summary>
        public bool SG_On { get => sG_On; set { sG_On = value; sG_OFF = (!sG_OFF && !sG_On) || sG_OFF; } }

        bool sG_OFF;
        public bool SG_OFF { get => sG_OFF; set { sG_OFF = value; sG_On = (!sG_OFF && !sG_On) || sG_On; } }

        bool supportSysGain;
        public bool SupportSysGain { get => supportSysGain; set { supportSysGain = value; } }

        public int totalSteps { get; set; }  // indication


        bool mSampling;
        /// <summary>
        /// Setting this to true marks the saved file as stale. Setting it to false leaves
        /// savedFileUpToDate unchanged.
        /// </summary>
        public bool sampling { get { return (mSampling); } set { mSampling = value; if (value) { savedFileUpToDate = false; } } }  // only enable open for saving when wav file saved

        bool mCanSample;
        public bool canSampling { get { return (mCanSample); } set { mCanSample = value; } }

        public FileVersion fileVersion { get; set; }

        public Graph graphSetting { get; set; }

        int mChannel;
        /// <summary>
        /// Holds a zero-based channel. The constructor leaves it at -1, so Setting2String prints
        /// "Channel: 0" until a channel is assigned.
        /// </summary>
        public int ChannelSeleted { get => mChannel; set { mChannel = value; } }

        public int mFreqStartUI;
        public int FreqStartComboBoxIndexUI { get => mFreqStartUI; set { mFreqStartUI = value; } }

        public int mFreqEndUI;
        public int FreqEndComboBoxIndexUI { get => mFreqEndUI; set { mFreqEndUI = value; } }

        public int mFreqStartRaw;

        public int mFreqEndRaw;

        public int mVoltageStartUI;
        public int VoltageStartComboBoxIndexUI { get => mVoltageStartUI; set { mVoltageStartUI = value; } }

        public int mVoltageEndUI;
        public int VoltageEndComboBoxIndexUI { get => mVoltageEndUI; set { mVoltageEndUI = value; } }

        public int mVoltageStartRaw;
        public int mVoltageEndRaw;
        public DataMode DataMode { get; set; }
        /*
         * Save settings..
         */
        public string fileName { get; set; }
        public string fullFilePath { get; set; }
        public bool savedFileUpToDate { get; set; }

        /// <summary>
        /// Builds a multi-line text summary. The step settings are printed directly, while the four
        /// combo indices are looked up in the voltage and frequency lists from C4D_Controler.
        /// </summary>
        public string Setting2String()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("---Setting---");
            s.AppendLine("Channel: " + (mChannel + 1).ToString());
            s.AppendLine("Frequency Steps: " + stepDecades.ToString());
            // The label defaults to "5" and changes only for TenPercent ("10") or TwentyPercent
            // ("20"), so any other enum value prints as 5.
            string metric = "5";
            if (voltageStep == VoltageSteps.TenPercent)
            {
                metric = "10";
            }
            if (voltageStep == VoltageSteps.TwentyPercent)
            {
                metric = "20";
            }
            s.AppendLine("Amplitude Steps: " + metric);

            // A local alias is passed by ref, so if CreateVoltageList reassigns it, only p
            // changes, not this. FreqList then reads p.
            C4DParameters p = this;
            C4D_Controler.CreateVoltageList(ref p);

            int[] v = C4D_Controler.Vstep5Options();
            int[] f = C4D_Controler.FreqList(p);

            // This is integer division on int entries, so the kHz value is truncated; for example
            // 12500 / 1000 prints 12. An index outside the array throws IndexOutOfRangeException.
            s.AppendLine("Frequency Range: " + (f[FreqStartComboBoxIndexUI] / 1000).ToString() + " kHz - " + (f[FreqEndComboBoxIndexUI] / 1000).ToString() + " kHz");

            // Both amplitude indices are read from the Vstep5Options list, whatever voltageStep is
            // set to.
            s.AppendLine("Amplitude Range: " + v[VoltageStartComboBoxIndexUI].ToString() + " (%) - " + v[VoltageEndComboBoxIndexUI].ToString() + " (%)");
            s.AppendLine("---End of settings---");
            return s.ToString();
        }

        /// <summary>
        /// Sets the defaults. stepDecades and voltageStep are assigned before FreqOptionskHZ(this)
        /// is called, so the partly built object it receives already carries them.
        /// </summary>
        public C4DParameters()
        {
            fileVersion = FileVersion.NotSet;
            hG_On = false;
            hG_OFF = true;
            stepDecades = StepDecades.Five;
            voltageStep = VoltageSteps.TenPercent;
            totalSteps = 0; // = iterations
            sampling = false;
            canSampling = false;
            graphSetting = Graph.Normal;

            VoltageStartComboBoxIndexUI = 1;     //TenPercent..1k-11k 11 Steps.
            // The end index points at the last entry of the option list, so a new instance covers
            // up to the top of the range.
            VoltageEndComboBoxIndexUI = C4D_Controler.Vstep5Options().Length - 1;   //TenPercent..1k-11k 11 Steps.

            FreqStartComboBoxIndexUI = 9;        //TenPercent..5k-15k 11 Steps.
            // The end index is the last position of the frequency option list computed for this
            // instance's current settings.
            FreqEndComboBoxIndexUI = C4D_Controler.FreqOptionskHZ(this).Length - 1;

            DataMode = DataMode.GraphA;
            fileName = "";
            fullFilePath = "";
            savedFileUpToDate = true;
            mChannel = -1;

            sG_On = false;
            sG_OFF = true;
            SupportSysGain = true;
        }

        /// <summary>
        /// The object initializer runs after the constructor, so each listed field overwrites a
        /// default. Fields not listed, such as the raw frequency and voltage values, keep the
        /// constructor defaults. Assigning the private flag fields directly skips the pairing
        /// setters. Because sampling is assigned before savedFileUpToDate, the copied save state
        /// wins even when sampling is true. fileVersion is always stamped Version2.
        /// </summary>
        public C4DParameters CopyMe()
        {
            return new C4DParameters()
            {
                hG_On = this.hG_On,
                hG_OFF = this.hG_OFF,
                stepDecades = this.stepDecades,
                voltageStep = this.voltageStep,
                totalSteps = this.totalSteps,
                sampling = this.sampling,
                canSampling = this.canSampling,
                graphSetting = this.graphSetting,

                VoltageStartComboBoxIndexUI = this.VoltageStartComboBoxIndexUI,
                VoltageEndComboBoxIndexUI = this.VoltageEndComboBoxIndexUI,
                FreqStartComboBoxIndexUI = this.FreqStartComboBoxIndexUI,
                FreqEndComboBoxIndexUI = this.FreqEndComboBoxIndexUI,

                DataMode = this.DataMode,
                fileName = this.fileName,
                fullFilePath = this.fullFilePath,
                savedFileUpToDate = this.savedFileUpToDate,
                mChannel = this.mChannel,
                fileVersion = FileVersion.Version2,
                sG_On = this.sG_On,
                sG_OFF = this.sG_OFF,
                SupportSysGain = this.SupportSysGain,
            };
        }
    }
}
