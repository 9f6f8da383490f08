/*
 * Keeps the stimulator output settings as a list of typed entries, each with a default value and a
 * QSStimulatorKey, in the mSettingsList inherited from QuickSetBaseClass. The static constructor
 * registers a bare prototype with Factory, and CreateInstance builds fully populated instances.
 * The static Helper properties reach the live instance by asking HardwareChannelManager for
 * hardware client channel 0, then read or write one entry by key. Gain conversion goes through a
 * delegate supplied with SetDelegate. Until that delegate is set, the gain methods can only return
 * the stored range or a fixed byte.
 */
namespace InterfaceFactoryNS.QuickSetSettings
{
    using System.Windows.Forms;

    using SolmeZa;

    using InterfaceFactoryNS.CommonTypes;
    using InterfaceFactoryNS.HardWare;
    using InterfaceFactoryNS.Settings;

    public class OutPut_StimularSettings
        : QuickSetBaseClass<QuickSetStimulatorCode<QSStimulatorKey>, QSStimulatorKey>, LoadMyConstructor
    {
        public const int Stimulator_kMaxNumPulses = 2000;
        public const int Stimulator_kMaxNumSteps = 2000;
        public const float Stimulator_kMaxDelay = 100F;
        public const float Stimulator_kMaxPulseFreqInHzMode = 10000F;
        public const float Stimulator_kMaxPulseFreqInHzModeDSP = 200F;
        public const float Stimulator_kMinPulseFreqInHzMode = 1.6667e-05F;
        public const float Stimulator_kMinPulseFreqInHzMode_Triangle = 0.00016667F;
        public const int Stimulator_kMaxPulsesPerMinuteInPPM = 3600 / 15; // 240
        public const float Stimulator_kMinPulsesPerMinuteInPPM = 0.001F;
        public const float Stimulator_kMinPulsesPerMinuteInPPM_Triangle = 0.01F;
        public const int Stimulator_kMaxStepWidthIn_ms = 1;
        public const int Stimulator_kMaxStepWidthIn_s = 5;
        public const float Stimulator_kMaxOutputScaler = 32000F;
        public const double Stimulator_kDefaultFrequency = 1.0;

        /// <summary>
        /// The values -1 and 0 equal HardwareClientChannelIndex's kDigStatusIndexE and
        /// kMLFirstChannelE. Because the first and last stimulator outputs are both 0, this enum
        /// describes a single stimulator output channel.
        /// </summary>
        public enum StimOutputChannel
        {
            KDigOutput = -1,
            KStimOutput1 = 0,
            KStimOutputLast = 0
        }

        /// <summary>
        /// ModeStrings holds one display text per member, in the same order, so
        /// ModeStrings[(int)mode] gives that mode's text. For example, Up_Down_PulseRamp (4) shows
        /// as "Up and Down". Adding or reordering members means changing ModeStrings the same way.
        /// </summary>
        public enum StimulatorModeE
        {
            Pulse,
            Ramp,
            Sine,
            Triangle,
            Up_Down_PulseRamp
        }

        // NOT AN ENUM SO YOU CAN USE [])
        public static string[] ModeStrings = { "Pulse", "Ramp", "Sine", "Triangle", "Up and Down" };

        public const float Stimulator_kMinFreqDelta = 0.1F;

        /// <summary>
        /// The my get gains delegate
        /// </summary>
        private GetGainsDelegate mGetGainsDelegate;

        /// <summary>
        /// Does nothing itself, but using any static member runs the static constructor first. A
        /// call here is therefore enough to get the prototype registered with Factory.
        /// </summary>
        public static bool Load()
        {
            return true;
        }

        public override GUID_ID.MyGuid GUIDForClass()
        {
            return GUID_ID.Guid_StimulatorOutPutSettings;
        }

        /// <summary>
        /// With register set to true the constructor returns at once and the settings list stays
        /// empty; that instance only serves as the Factory prototype. Instances made with false, as
        /// CreateInstance does, get the defaults below.
        /// </summary>
        protected OutPut_StimularSettings(bool register = false)
            : base(ObjectValueNotUsed)
        {
            if (register)
            {
                return;
            }

            // Each entry's type parameter fixes how it must be read back. The helpers below use
            // GetENUM for the mode and source type and GetFloat32 for the percentages, so changing
            // a default's type here also means changing its reader.
            mSettingsList.Add(
                new DataMType<StimulatorModeE>(StimulatorModeE.Pulse, QSStimulatorKey.Base_StimulatorMode));
            mSettingsList.Add(new DataMType<bool>(false, QSStimulatorKey.Base_StimulatoEnabled));
            mSettingsList.Add(new DataMType<short>(-1, QSStimulatorKey.Base_MarkerChannel));
            mSettingsList.Add(
                new DataMType<OutPutMode>(
                    OutPutMode.Stimulator_ContinuouslyE, 
                    QSStimulatorKey.Base_OutPutMode));
            mSettingsList.Add(new DataMType<short>(0, QSStimulatorKey.Base_OutPut_NumberOfPulses));
            mSettingsList.Add(
                new DataMType<StartModeE>(
                    StartModeE.Start_WhenRecordingStartsE, 
                    QSStimulatorKey.Base_Start_WhenRecordingStarts));
            mSettingsList.Add(new DataMType<float>(0, QSStimulatorKey.Base_Start_Delay_MilSeconds));
            mSettingsList.Add(
                new DataMType<GainValue>((GainValue)GainValueE.FIFTYuA, QSStimulatorKey.Base_Range_OutPutRange)); // in nA or mV
            mSettingsList.Add(new DataMType<float>(0F, QSStimulatorKey.Base_Range_AmplitudePercent));
            mSettingsList.Add(new DataMType<float>(0F, QSStimulatorKey.Base_Range_BaseLinePercent));
            mSettingsList.Add(
                new DataMType<Range_RangeType>(Range_RangeType.Range_HZ, QSStimulatorKey.Range_RangeType));
            mSettingsList.Add(new DataMType<float>(1F, QSStimulatorKey.Range_FreqencyRateHZ));
            mSettingsList.Add(new DataMType<float>(50f, QSStimulatorKey.Pulse_Duration));
            mSettingsList.Add(new DataMType<short>(0, QSStimulatorKey.Pulse_Interval));
            mSettingsList.Add(
                new DataMType<StimulatorSourceType>(StimulatorSourceType.FromProc, QSStimulatorKey.Stimulator_Type));
            mSettingsList.Add(
                new DataMType<GainValue>((GainValue)GainValueE.ONEuA, QSStimulatorKey.Potentiostat_Applied_Current_UI_Output));  
            // The pulse source's own settings: after-sweep delay, on and off times (s; 1 Hz,
            // 100 ms on), start (ms) and level (of full scale).
            mSettingsList.Add(new DataMType<double>(0.0, QSStimulatorKey.StimPeriod));
            mSettingsList.Add(new DataMType<double>(0.1, QSStimulatorKey.StimPulseOnTime));
            mSettingsList.Add(new DataMType<double>(0.9, QSStimulatorKey.StimPulseOffTime));
            mSettingsList.Add(new DataMType<double>(0.0, QSStimulatorKey.StimStartTime));
            mSettingsList.Add(new DataMType<double>(0.0, QSStimulatorKey.StimPulseLevel));
        }

        /// <summary>
        /// Runs once, before the type is first used, and hands Factory a prototype built with
        /// register set to true; the log line records that registration.
        /// </summary>
        static OutPut_StimularSettings()
        {
            Factory.Register(new OutPut_StimularSettings(true));
            DebugAssertError.LogEvent(EventE.WillChange, IssueLevelE.Info, "OutPut_StimularSettings installed into Factory");
        }

        /// <summary>
        /// Ignores type and args; each call returns a new instance holding the full default list.
        /// </summary>
        public override IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args)
        {
            return new OutPut_StimularSettings(false);
        }

        /// <summary>
        /// The delegate is only stored here. Both gain methods test it for null on every call, so
        /// setting it later changes their results from then on.
        /// </summary>
        public void SetDelegate(GetGainsDelegate getGainsDelegate)
        {
            this.mGetGainsDelegate = getGainsDelegate;
        }

        /// <summary>
        /// The get stimulator gain value.
        /// </summary>
        /// <returns>
        /// The <see cref="GainValue"/>.
        /// </returns>
        public virtual GainValue GetStimulatorGainValue()
        {
            // The stored range setting, FIFTYuA by default, is the input for both gain lookups.
            var stimGain = (GainValue)this.GetParameters(QSStimulatorKey.Base_Range_OutPutRange);
            if (this.mGetGainsDelegate == null)
            {
                // Without a delegate, the stored range is returned unconverted.
                return stimGain; // I suppose this is the best response?
            }

            // lets try the three bytes
            GainValue feGain;
            byte backEndGain;

            // Only feGain is used; the byte written to backEndGain is discarded.
            this.mGetGainsDelegate(stimGain, out feGain, out backEndGain, GainWanted.ECorder);
            return feGain;
        }

        /// <summary>
        /// The get front end gain value.
        /// </summary>
        /// <returns>
        /// The gain byte.
        /// </returns>
        public virtual byte GetFrontEndGainValue()
        {
            var stimGain = (GainValue)this.GetParameters(QSStimulatorKey.Base_Range_OutPutRange);
            if (this.mGetGainsDelegate == null)
            {
                // Without a delegate no lookup is possible, so the fixed byte 255 is returned.
                return 255; // error
            }

            // lets try the three bytes
            GainValue feGain;
            byte backEndGain;

            // Asks for GainWanted.BOTH and returns the backEndGain byte, not feGain.
            this.mGetGainsDelegate(stimGain, out feGain, out backEndGain, GainWanted.BOTH);
            return backEndGain;
        }

        // **************************************************

        /// <summary>
        /// The get stim settings.
        /// </summary>
        /// <returns>
        /// The <see cref="OutPut_StimularSettings"/>.
        /// </returns>
        public static OutPut_StimularSettings GetStimSettings
        {
            get
            {
                // Every access calls SetTypeForChan again, for client channel 0 with
                // eCorderOutPut. The as cast yields null if the result is not an
                // OutPut_StimularSettings, and each helper below would then throw
                // NullReferenceException on its first member call.
                return
                    HardwareChannelManager.SetTypeForChan(
                        new HardwareClientChannelIndex(0), 
                        FrontEndType.eCorderOutPut, 0) as OutPut_StimularSettings;
            }
        }

        /// <summary>
        /// The get stim settings.
        /// </summary>
        public static StimulatorModeE Helper_Stimulator_StimulatorMode
        {
            get
            {
                return (StimulatorModeE)(GetStimSettings.GetParameters(QSStimulatorKey.Base_StimulatorMode).GetENUM());
            }

            set
            {
                // Stores the enum value itself; the getter reads it back through GetENUM and casts
                // it to StimulatorModeE.
                GetStimSettings.SetParameters(QSStimulatorKey.Base_StimulatorMode, value);
            }
        }

        /// <summary>
        /// Unlike the neighbouring helpers this has no setter, so the flag has to be changed
        /// through SetParameters with Base_StimulatoEnabled.
        /// </summary>
        public static bool Helper_Stimulator_Enabled
        {
            get
            {
                return GetStimSettings.GetParameters(QSStimulatorKey.Base_StimulatoEnabled).GetBool();
            }
        }

        public static StimulatorSourceType Helper_Stimulator_StimulatorSourceType
        {
            get
            {
                return (StimulatorSourceType)GetStimSettings.GetParameters(QSStimulatorKey.Stimulator_Type).GetENUM();
            }

            set
            {
                GetStimSettings.SetParameters(QSStimulatorKey.Stimulator_Type, value);
            }
        }

        /// <summary>
        /// The get stim settings.
        /// </summary>
        public static float Helper_Stimulator_Base_Range_AmplitudePercent
        {
            get
            {
                return
                    GetStimSettings.GetParameters(QSStimulatorKey.Base_Range_AmplitudePercent).GetFloat32();
            }

            set
            {
                GetStimSettings.SetParameters(QSStimulatorKey.Base_Range_AmplitudePercent, value);
            }
        }

        /// <summary>
        /// The get stim settings.
        /// </summary>
        public static float Helper_Stimulator_Base_Range_BaseLinePercent
        {
            get
            {
                return
                    GetStimSettings.GetParameters(QSStimulatorKey.Base_Range_BaseLinePercent).GetFloat32();
            }

            set
            {
                GetStimSettings.SetParameters(QSStimulatorKey.Base_Range_BaseLinePercent, value);
            }
        }

        /// <summary>
        /// New instances start at Range_HZ, paired with the 1F default stored under
        /// Range_FreqencyRateHZ.
        /// </summary>
        public enum Range_RangeType
        {
            Range_PPM, 
            Range_HZ, 
            Range_S
        }
    }
}
