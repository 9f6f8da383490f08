/*
 * Gives access to channel settings by front-end type. A static registry maps each type to one
 * ChannelSettings object, and Settings creates and registers one on the first request, so later
 * requests for that type get the same instance. Each getter reads one key from the settings that
 * the hardware channel manager holds for the given channel. IsoPodsSettings adds setters that
 * write those keys through the same lookup.
 */
using System.Collections.Generic;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;
using SolmeZa;

namespace HardWareSettings
{
    /// <summary>
    /// The channel settings of one front-end type, each call made on the settings of the given
    /// channel. A subclass registers itself for its type when it is made; other types get a plain
    /// one on first use.
    /// </summary>
    public class ChannelSettings
    {
        /// <summary>
        /// This registry is filled only by the protected constructor, so an object built for a type
        /// replaces the one registered for it before.
        /// </summary>
        private static readonly Dictionary<FrontEndType, ChannelSettings> _mSettings = new Dictionary<FrontEndType, ChannelSettings>();

        protected ChannelSettings(FrontEndType type)
        {
            _mSettings[type] = this;
        }

        public static ChannelSettings Settings(FrontEndType type)
        {
            ChannelSettings settings;
            if (_mSettings.TryGetValue(type, out settings))
            {
                return settings;
            }
            // On a miss, the new object registers itself in its constructor, so it is not added
            // here. IsoPods gets the subclass, which GetIsoPodsSettings relies on.
            return type == FrontEndType.IsoPods ? new IsoPodsSettings() : new ChannelSettings(type);
        }

        public static GUID_ID.MyGuid GetGuid(FrontEndType type)
        {
            return HardwareChannelManager.GuidForType(type);
        }

        public static ChannelSettings GetC4DSettings()
        {
            return Settings(FrontEndType.C4DDevice);
        }

        public static IsoPodsSettings GetIsoPodsSettings()
        {
            // The cast depends on the object registered under IsoPods being an IsoPodsSettings.
            // Any other object there makes it throw InvalidCastException.
            return (IsoPodsSettings)Settings(FrontEndType.IsoPods);
        }

        public virtual HardWareChannelBaseSettings GetSettings(HardwareClientChannelIndex hChan)
        {
            // The as operator gives null when a channel's input settings are not
            // HardWareChannelBaseSettings. Every getter and setter here then throws
            // NullReferenceException.
            return HardwareChannelManager.GetInputSettings(hChan) as HardWareChannelBaseSettings;
        }

        private QuickSetCode<QuickSetHardWareKey> Get(HardwareClientChannelIndex hChan, QuickSetHardWareKey key)
        {
            // Every getter goes through here, so a subclass that overrides GetSettings changes
            // where all of them read from.
            return GetSettings(hChan).GetParameters(key);
        }

        public bool GetChannelEnabled(HardwareClientChannelIndex hChan)
        {
            return Get(hChan, QuickSetHardWareKey.KEnabledE).GetBool();
        }

        public bool MainsFilterEnabled(HardwareClientChannelIndex hChan)
        {
            return Get(hChan, QuickSetHardWareKey.MainsFilter).GetBool();
        }

        public uint GetFilterFreq(HardwareClientChannelIndex hChan)
        {
            // The value is in Hz; 0 means the filter is off.
            return Get(hChan, QuickSetHardWareKey.LowPassFilter).GetUInt32();
        }

        public bool GetACCouplingEnabled(HardwareClientChannelIndex hChan)
        {
            return Get(hChan, QuickSetHardWareKey.ACCoupling).GetBool();
        }

        public CouplingModeE GetDiffInputMode(HardwareClientChannelIndex hChan)
        {
            // The setting is read as a plain enum value and cast back to CouplingModeE.
            return (CouplingModeE)Get(hChan, QuickSetHardWareKey.DiffInputMode).GetENUM();
        }

        public bool AntiAliasEnabled(HardwareClientChannelIndex hChan)
        {
            return Get(hChan, QuickSetHardWareKey.AntiAlias).GetBool();
        }

        public bool InvertEnabled(HardwareClientChannelIndex hChan)
        {
            return Get(hChan, QuickSetHardWareKey.Invert).GetBool();
        }
    }

    /// <summary>
    /// Channel settings of the isolated pods, which the pod controls change.
    /// </summary>
    public class IsoPodsSettings : ChannelSettings
    {
        internal IsoPodsSettings()
            : base(FrontEndType.IsoPods)
        {
        }

        public void SetGainValue(HardwareClientChannelIndex hChan, GainValue gain, GainSelector selector)
        {
            // The channel settings route a hardware selector to the recorder gain key and any
            // other selector to the UI gain key.
            GetSettings(hChan).SetGain(gain, selector);
        }

        public void SetChannelEnabled(HardwareClientChannelIndex hChan, bool enabled)
        {
            // Each setter writes the same key that the matching ChannelSettings getter reads.
            GetSettings(hChan).SetParameters(QuickSetHardWareKey.KEnabledE, enabled);
        }

        public void SetInvert(HardwareClientChannelIndex hChan, bool invert)
        {
            GetSettings(hChan).SetParameters(QuickSetHardWareKey.Invert, invert);
        }

        public void SetAntiAliasEnabled(HardwareClientChannelIndex hChan, bool antiAlias)
        {
            GetSettings(hChan).SetParameters(QuickSetHardWareKey.AntiAlias, antiAlias);
        }

        public void SetACCouplingEnabled(HardwareClientChannelIndex hChan, bool acCoupling)
        {
            GetSettings(hChan).SetParameters(QuickSetHardWareKey.ACCoupling, acCoupling);
        }

        public void SetMainsFilter(HardwareClientChannelIndex hChan, bool mains)
        {
            GetSettings(hChan).SetParameters(QuickSetHardWareKey.MainsFilter, mains);
        }

        public void SetDiffInputMode(HardwareClientChannelIndex hChan, CouplingModeE mode)
        {
            GetSettings(hChan).SetParameters(QuickSetHardWareKey.DiffInputMode, mode);
        }

        public void SetFilterFreq(HardwareClientChannelIndex hChan, uint frequency)
        {
            // The frequency is in Hz; 0 turns the low-pass filter off.
            GetSettings(hChan).SetParameters(QuickSetHardWareKey.LowPassFilter, frequency);
        }
    }
}
