/*
 * Holds the state of one recording session: the hardware state, the file name, the recording
 * record, the device port info, the sampling mode and the chosen input channel. Most of these live
 * in fields of this object, but the sample count is kept in a scope settings object that the
 * constructor fetches from ObjectFactoryBank and caches. The current viewing record is kept in the
 * global scan setting, which is fetched again on every access. The time mode is read from the
 * display settings. NewFile resets the viewing record to the default settings record and clears
 * the file name, and the file import/export step writes nothing.
 */
using System;
using InterfaceFactoryNS.HardWare;
using SolmeZa;
using InterfaceFactoryNS.QuickSetSettings.NeedWork;
using InterfaceFactoryNS.QuickSetSettings;
using static InterfaceFactoryNS.QuickSetSettings.GUID_ID;
using InterfaceFactoryNS.CommonTypes;
using static InterfaceFactoryNS.CommonTypes.DataTimes;


namespace InterfaceFactoryNS.Settings
{

    public class RecordingSettings : FileManagementBase, IRecordingSettings
    {
        /// <summary>
        /// Set to SearchForAllDevicesE by the constructor; nothing here reads it.
        /// </summary>
        public DeviceDetectionE FindWhichHardWareAtStartUp { get; set; }

        private HardwareStateE mHardWareState;
        private string mFileName;
        /// <summary>
        /// Stays UnSetRecord until a caller assigns RecordingRecord.
        /// </summary>
        private RecordIndex mRecordingRecord = RecordIndex.UnSetRecord;
        private HardWareDevicePortInfo mDeviceInfo = null;
        /// <summary>
        /// Fetched once in the constructor and then used by both the getter and the setter of
        /// Recording4HowManySamples.
        /// </summary>
        private IScopeQuickSetSettings mScopeQuickSetSettings; // save scope setting loacally for speed
        /// <summary>
        /// Kept in a plain field, separate from the scope settings that back
        /// Recording4HowManySamples.
        /// </summary>
        private int mStimulator_Recording4HowManySamples; // plain data, stored special for API3 communication

        public override MyGuid GUIDForClass() { return Guid_Block_RecordingSettings; }

        /// <summary>
        /// Starts as ScopeModeE and decides whether Recording4HowManySamples reports the stored
        /// count or 0.
        /// </summary>
        public CloverSamplingMode SamplingMode { get; set; }

        // decoding which hardware chan the scope is using - this tells the sampling blocks
        // who uses the Scope
        public HardwareClientChannelIndex InputAmplifierChannelSelection { get; set; }
	
        public DocumentQuickSetI DocumentQuickSet { get; set; }
        // constructors
	    //
        public RecordingSettings(DocumentQuickSetI documentQuickSet)
        {
            DocumentQuickSet = documentQuickSet;
            FindWhichHardWareAtStartUp = DeviceDetectionE.SearchForAllDevicesE;
            mHardWareState = HardwareStateE.NotConnectedE;
            mFileName = "";
            SamplingMode = CloverSamplingMode.ScopeModeE;
            // The channel starts as HWChannelNotConnected until a caller picks one.
            InputAmplifierChannelSelection = HardwareClientChannelIndex.HWChannelNotConnected;
            // get the settings from store
                mScopeQuickSetSettings = ObjectFactoryBank.CreateInstance(Guid_ScopeSettings, ObjectValueNotUsed) as  IScopeQuickSetSettings;
        }

        // file access
        public void NewFile()
        {
            // Goes through CurrentViewingRecordIndex, so the reset to DefaultSettingsRecord lands
            // in the shared global scan setting and anyone reading CurrentActiveRecord sees it.
            CurrentViewingRecordIndex = RecordIndex.DefaultSettingsRecord;
            mFileName = "";
        }

	    public int Recording4HowManySamples
        {
            get
            {
                // Only scope and zero modes report a sample count; every other mode reads as 0,
                // even after a value is set.
                if (SamplingMode == CloverSamplingMode.ScopeModeE || SamplingMode == CloverSamplingMode.ZeroModeE)
                {
                    return (int)mScopeQuickSetSettings.GetParameters(ScopeSettings_QuickSetKey.DefaultNumberOfSamplesToBeRecorded);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Writes in every mode, so a count set while in another mode shows up again once
                // the mode returns to scope or zero.
                mScopeQuickSetSettings.SetParameters(ScopeSettings_QuickSetKey.DefaultNumberOfSamplesToBeRecorded, value, QuickFlags.kQuickNotSetOptionFlag);
            }
        }

        public int Stimulator_Recording4HowManySamples
        {
            get
            {
                return mStimulator_Recording4HowManySamples;
            }
            set
            {
                mStimulator_Recording4HowManySamples = value;
            }
        }
        public String SamplingSettingString()
        {
            // Follows the getter's mode rule, so outside scope and zero modes this gives the
            // string "0".
            return Recording4HowManySamples.ToString();
        }

        public HardWareDevicePortInfo DeviceInfoForTheDeviceWeAreUsing
        {
            get { return mDeviceInfo; }
            set
            {
                // A second assignment still goes through; it is only reported.
                if (mDeviceInfo != null)
                {
                    // Raised as a field-support event, so a repeated assignment leaves a trace
                    // even though it is not blocked.
                    DebugAssertError.Assert0EventMessage(EventE.AssertErrorE, IssueLevelE.FieldSupportHighE,
                       "RecordingSettings::DeviceInfoForTheDeviceWeAreUsing, has been called twice!");
                }
                mDeviceInfo = value;
            }
        }

        public HardwareStateE HardwareStateE
        {
            // A plain store with no transition checks; any state can follow any other.
            set { mHardWareState = value; }
            get { return mHardWareState; }
        }

        /// <summary>
        /// Both flags come only from mHardWareState, so in NotConnectedE, the state set by the
        /// constructor, both are false.
        /// </summary>
        public bool AreWeSampling { get { return mHardWareState == HardwareStateE.SamplingE; } }
        public bool IsHardWareReadyToSample { get { return mHardWareState == HardwareStateE.ReadyE; } }

        /// <summary>
        /// No local state. Every get and set goes through the shared global scan setting, so
        /// changes elsewhere are visible here.
        /// </summary>
        public RecordIndex CurrentViewingRecordIndex
        {
           set
             {
                 GlobalScanSettingI globalGetdataSetting = ObjectFactoryBank.CreateInstance(Guid_GlobalScanSetting, ObjectValueNotUsed) as  GlobalScanSettingI;
                 DebugAssertError.Assert(null != globalGetdataSetting);
                 // The RecordIndex is unwrapped to its Value before it is stored, and the getter
                 // wraps the stored int again.
                 globalGetdataSetting.SetParameters(QuickSetGlobalScanSettingKey.CurrentActiveRecord, value.Value, QuickFlags.kQuickNotSetOptionFlag);
            }
            get
            {
                GlobalScanSettingI globalGetdataSetting = ObjectFactoryBank.CreateInstance(Guid_GlobalScanSetting, ObjectValueNotUsed) as GlobalScanSettingI;
                DebugAssertError.Assert(null != globalGetdataSetting);
                int indexValue = (int)globalGetdataSetting.GetParameters(QuickSetGlobalScanSettingKey.CurrentActiveRecord);
                // Each read builds a new RecordIndex, so changing the returned object does not
                // change the stored setting.
                return new RecordIndex(indexValue);
            }
        }

        public string CurrentFileName
        {
            set { mFileName = value; }
            get { return mFileName; }
        }

        public RecordIndex RecordingRecord
        {
            set { mRecordingRecord = value; }
            get { return mRecordingRecord; }
        }

        /// <summary>
        /// Reporting success lets a save carry on even though this block writes nothing.
        /// </summary>
        protected override bool ImportOrExportDataV2(IFileAccessEQ file)
        {
           // Writes nothing and reports success.
           return true;
        }
        public bool TimeMode_FromStartOfBlock()
        {
            // Start of block or real
            QuickSet_DisplaySettings displaySettings = ObjectFactoryBank.CreateInstance(Guid_DisplaySettings, ObjectValueNotUsed) as QuickSet_DisplaySettings;
            // The stored parameter is read as an enum and cast to TimeFormat; only
            // FromStartOfBlockE gives true, and every other format means real time and gives
            // false.
            TimeFormat timeFormat = (TimeFormat)displaySettings.GetParameters(QuickSetDisplaySettingsKey.Time_Format).GetENUM();
            if (timeFormat == TimeFormat.FromStartOfBlockE)
            {
                return true;
            }
            return false;
        }
    }
}
