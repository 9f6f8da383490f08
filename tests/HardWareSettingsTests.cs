/*
 * Tests two settings classes through minimal subclasses: a channel's settings set through keys and
 * gain selectors, and a potentiostat's capabilities after a device mode is set. The subclasses
 * supply only the GUID and factory members the base classes need.
 */
using System.Collections.Generic;
using System.Linq;
using HardWareSettings;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using SolmeZa;
using Xunit;

namespace Tests
{
    public class HardWareSettingsTests
    {
        /// <summary>
        /// The smallest channel settings class, for channel 1, with the overrides its base class
        /// needs.
        /// </summary>
        class ChannelOne : HardWareChannelBaseSettings
        {
            public ChannelOne() : base(1) { }
            public override GUID_ID.MyGuid GUIDForClass() { return GUIDForClassWithChannel(GUID_ID.Guid_UnUsed_Settings); }
            public override IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args) { return new ChannelOne(); }
        }

        /// <summary>
        /// Potentiostat capabilities with no output front end to update.
        /// </summary>
        class Ranges : DriverCapabilities
        {
            public Ranges() : base(FrontEndType.Potentiostat) { }
            public override GUID_ID.MyGuid GUIDForClass() { return GUID_ID.Guid_PotentiostatEndKeySettings; }
            public override void UpdateOutPutFrontEnd() { }
        }

        [Fact]
        public void AChannelKeepsWhatIsSetThroughItsKeysAndRefusesAnUnknownKey()
        {
            var settings = new ChannelOne();
            settings.SetParameters(QuickSetHardWareKey.LowPassFilter, 50u);
            // The UI gain and the hardware gain are set to different values, so the asserts can
            // tell which one each getter returns.
            settings.SetGain(new GainValue(GainValueE.GAINN3), GainSelector.UIGain);
            settings.SetGain(new GainValue(GainValueE.GAINP3), GainSelector.HardwareGainE);
            settings.Speed = new ECorderSpeed(3);

            Assert.Equal(50u, settings.GetParameters(QuickSetHardWareKey.LowPassFilter).GetUInt32());
            Assert.Equal(GainValueE.GAINN3, settings.GetUIGain().CurrentValue);
            // The eCorder gain reads back GAINN3, the UI gain, not the GAINP3 set as hardware
            // gain.
            Assert.Equal(GainValueE.GAINN3, settings.GetECorderGainValue().CurrentValue);
            Assert.Equal(3, settings.Speed.SpeedIndex());
            // A key this channel does not keep gives null when true is passed, instead of a value.
            Assert.Null(settings.GetParameters(QuickSetHardWareKey.C4D_HG, true));
        }

        [Fact]
        public void ADeviceModeBringsItsRangesAndLimits()
        {
            var capabilities = new Ranges();
            // Each entry pairs a range name with a gain index: "10 V" with 5 and "5 V" with 6.
            var volts = new List<KeyValuePair<string, GainValue>> { DriverCapabilities.Create("10 V", 5), DriverCapabilities.Create("5 V", 6) };
            // Index 6 is passed before index 5, and MinGain below comes back as 6, the first of
            // the two.
            capabilities.SetDeviceMode(DriverCapabilities.DeviceMode.IN_GALVO, volts.Last().Value, volts.First().Value, volts);

            Assert.Equal(new uint[] { 5, 6 }, capabilities.AvailableGains.Select(gain => gain.IndexValue()));
            Assert.Equal(new[] { "10 V", "5 V" }, capabilities.GetAvailableGainsNames());
            Assert.Equal(6u, capabilities.MinGain.IndexValue());
            // IN_GALVO counts as a voltage mode.
            Assert.True(capabilities.IsDeviceVoltageMode());
        }
    }
}
