using System;
using System.Threading;
using SolmeZa;
using SolmeZa.WindForms;
using Xunit;

namespace Tests
{
    public class SolmeZaTests
    {
        [Fact]
        public void GainIndexGivesFullScaleAndUnitPrefix()
        {
            // The potentiostat's range tables: 5 is "10 V", 13 "20 mV", 26 "1 uA", 31 "20 nA".
            Assert.Equal(10.0, new GainValue(5).GainDoubleValue());
            Assert.Equal(0.02, new GainValue(13).GainDoubleValue());
            Assert.Equal(1e-6, new GainValue(GainValueE.ONEuA).GainDoubleValue());
            Assert.Equal(2e-8, eDAQGains.GainFromIndex(31));

            // As HardWareUnits(GainNumInfo) builds a channel's units: "mV", raw 1 V = 1000 mV.
            GainNumInfo info = GainNumInfo.FindGainInfo(new GainValue(13));
            Assert.Equal("mV", info.GetUnitPrefixString() + info.UnitType);
            Assert.Equal(1000.0, GainNumInfo.PrefixScaleTable[(int)info.Unitprefix]);
            Assert.Equal(0.02, eDAQGains.GainFromIndex(info.GainValue));
            Assert.Equal(UnitPrefix.None, GainNumInfo.FindGainInfo(new GainValue(5)).Unitprefix);
            Assert.Equal("u", GainNumInfo.UnitsString(GainNumInfo.FindGainInfo(new GainValue(GainValueE.ONEuA)).Unitprefix));
        }

        [Fact]
        public void GainConvertsBothWaysAndComparesByIndex()
        {
            // CStdOutput: the device lists gains in uV, 200000 is the 200 mV range, index 10.
            GainValue fromDevice = (GainValue)(200000 / 1000000.0);
            Assert.Equal(10u, fromDevice.IndexValue());
            Assert.Equal(200000, fromDevice.MicroGainValue());
            double fullScale = fromDevice;
            Assert.Equal(0.2, fullScale);

            // C4DZero and SerialInterfaceC4DV2 go between the index and the object.
            GainValue twentyVolts = (GainValue)(GainValueE)GainMode.TwentyV;
            Assert.Equal(20.0, (double)twentyVolts);
            Assert.Equal((GainValueE)GainMode.TwentyV, (GainValueE)twentyVolts);

            // GetAvailableGainsNames finds the selection among other instances of the same range.
            Assert.True(new GainValue(10) == fromDevice);
            Assert.True(new GainValue(11) != fromDevice);
            Assert.True(new GainValue(11).CompareTo(fromDevice) > 0);

            // FileAccessEQ reads a stored gain back through Convert.ChangeType.
            object loaded = Convert.ChangeType(new GainValue(GainValueE.FIFTYuA), TypeCode.Object);
            Assert.Equal(new GainValue(21), loaded);
        }

        [Fact]
        public void SecondStartHandsItsCommandLineToTheFirst()
        {
            string name = "SolmeZaTests" + Guid.NewGuid().ToString("N");
            string[] handedOver = null;
            ManualResetEvent arrived = new ManualResetEvent(false);

            Assert.True(ApplicationInstanceManager.CreateSingleInstance(name, (sender, e) =>
            {
                handedOver = e.CommandLineArgs;
                arrived.Set();
            }));
            Assert.False(ApplicationInstanceManager.CreateSingleInstance(name, null));

            Assert.True(arrived.WaitOne(5000));
            Assert.Equal(Environment.GetCommandLineArgs(), handedOver);
        }
    }
}
