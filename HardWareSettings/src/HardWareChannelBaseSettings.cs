using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.QuickSetSettings;
using SolmeZa;

namespace HardWareSettings
{
    /// <summary>
    /// Settings of one hardware channel, one instance per channel (the id). It registers the keys
    /// every channel has: enabled, UI and recorder gain, speed, filter frequency (Hz, 0 is off),
    /// mains filter, invert, AC coupling, input mode and anti-alias; front ends add their own.
    /// </summary>
    public abstract class HardWareChannelBaseSettings : QuickSetBaseClass<QuickSetCode<QuickSetHardWareKey>, QuickSetHardWareKey>
    {
        /// <summary>
        /// Gain index 5 is the 10 V range, the recorder input's widest.
        /// </summary>
        private const int DefaultGainIndex = 5;

        protected HardWareChannelBaseSettings(int id)
            : base(id)
        {
            SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.KEnabledE));
            SettingsList.Add(new DataMType<GainValue>(new GainValue(DefaultGainIndex), QuickSetHardWareKey.Gain));
            SettingsList.Add(new DataMType<GainValue>(new GainValue(DefaultGainIndex), QuickSetHardWareKey.ECorderGain));
            SettingsList.Add(new DataMType<ECorderSpeed>(new ECorderSpeed(ApplicationDefaults.GlobalDefaultSamplingSpeedIndex), QuickSetHardWareKey.Speed));
            SettingsList.Add(new DataMType<uint>(0, QuickSetHardWareKey.LowPassFilter));
            SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.MainsFilter));
            SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.Invert));
            SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.ACCoupling));
            SettingsList.Add(new DataMType<CouplingModeE>(CouplingModeE.Normal, QuickSetHardWareKey.DiffInputMode));
            SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.AntiAlias));
        }

        /// <summary>
        /// The class id with this channel packed into its last bytes, the key the object bank
        /// keeps this instance under.
        /// </summary>
        protected GUID_ID.MyGuid GUIDForClassWithChannel(GUID_ID.MyGuid classGuid)
        {
            return new GUID_ID.MyGuid(ObjectFactoryBank.GetGuidId(classGuid.Guid, mObjectValue), classGuid.Description);
        }

        public GainValue GetUIGain()
        {
            return GetParameters(QuickSetHardWareKey.Gain).GetGain();
        }

        protected GainValue GetEcorderGain()
        {
            return GetParameters(QuickSetHardWareKey.ECorderGain).GetGain();
        }

        /// <summary>
        /// The range the recorder samples with; without a front end that is the UI range.
        /// </summary>
        public virtual GainValue GetECorderGainValue()
        {
            return GetUIGain();
        }

        public virtual uint GetECorder_FilterGainValue()
        {
            return GetParameters(QuickSetHardWareKey.LowPassFilter).GetUInt32();
        }

        /// <summary>
        /// The hardware selector sets the recorder gain, the others the UI gain.
        /// </summary>
        public void SetGain(GainValue gain, GainSelector selector)
        {
            SetParameters(selector == GainSelector.HardwareGainE ? QuickSetHardWareKey.ECorderGain : QuickSetHardWareKey.Gain, gain);
        }

        public ECorderSpeed Speed
        {
            get { return GetParameters(QuickSetHardWareKey.Speed).GetChannelSpeed(); }
            set { SetParameters(QuickSetHardWareKey.Speed, value); }
        }
    }
}
