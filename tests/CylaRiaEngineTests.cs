using System.Linq;
using System.Reflection;
using cylaRia;
using cylaRia.Factory;
using cylaRia.Sampling;
using cylaRia.Services;
using cylaRia.Services.InputServices;
using cylaRia.Services.OutPutServices;
using cylaRia.USB;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using UsbUnit;
using Xunit;

namespace Tests
{
    public class CylaRiaEngineTests
    {
        [Fact]
        public void SamplingSettingsUsb_GivesTheIntervalsOfEachChannelAndQuantaOfTheFastest()
        {
            // Two channels at different speeds, so the per-channel intervals differ while the
            // quanta follow only the fastest rate.
            var channels = new HardwareChannelArray();
            channels.AddChannel(new HardwareClientChannelIndex(0), (ObjectInstanceId)5, new ECorderSpeed(ECorderSpeed.Speed100Index), true);    // 100/s
            channels.AddChannel(new HardwareClientChannelIndex(1), (ObjectInstanceId)6, new ECorderSpeed(12), true);   // 1000/s
            // The settings read the channel array when they are built, so both channels are added
            // first.
            var settings = new SamplingSettingsUsb(channels, 0);

            // The rates are intervals in microseconds: 100/s gives 1e6 / 100 = 10000 and 1000/s
            // gives 1000.
            Assert.Equal(new uint[] { 10000, 1000 }, channels.InRates());
            // Client indices 0 and 1 come back as base-1 hardware channels 1 and 2.
            Assert.Equal(new[] { 1, 2 }, channels.HardWareChanListAsIntBase1().Select(c => (int)c.Value));
            // (1e6 / 1000 µs)^1.08 / 20 = 86.9: one quantum for every channel, truncated.
            Assert.Equal(new[] { 86, 86 }, settings.CalcQuanta(channels.MaxInRate(), channels.Count()));
            Assert.Equal(1, settings.CalcQuanta(1e6));         // 1/s: clamped up to 1
            Assert.Equal(16000, settings.CalcQuanta(1));       // 1 MHz: clamped to 16000
            // The target list follows the order the channels were added in, holding the object ids
            // 5 and 6 that were passed to AddChannel.
            Assert.Equal(new[] { (ObjectInstanceId)5, (ObjectInstanceId)6 }, settings.MTargetList);
        }

        /// <summary>
        /// A frame from the unit: sender, object id, payload length, action, payload.
        /// </summary>
        static MessageBuffer Frame(int sender, int objectId, ActionType action, params byte[] payload) =>
            new MessageBuffer(CylaRiaUsbTests.Reply(sender, objectId, action, payload), payload.Length);

        [Fact]
        public void SamplerIn_ScalesADataStreamFrameToVoltsWithTheInputsRange()
        {
            // Resets the engine before the factory call so the sampler is added to a fresh engine.
            ECorderEngineServices.EngineReStart();
            ECorderEngineServices engine = ECorderEngineServices.EngineFactory();
            // Its id 3 matches the object id in both frames below, which is what routes them to
            // this sampler.
            var sampler = new SamplerIn { ServiceClassId = (ObjectInstanceId)3 };
            engine.AddServiceAndSetUp(sampler);
            DataReceivedEventArgs got = null;
            // The handler that Sampling_Prepare2Sample stores.
            typeof(ECorderEngineServices).GetField("_mDataHandler", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(engine, (DataReceived_CallBack)((type, data) => got = data));
            try
            {
                // Sampler info: 5000 ns, 16 bits, no digital input, one analog input (object 4).
                ECorderEngineServices.ProcessMessage(Frame(1, 3, ActionType.SSamplerInfo, 0, 0, 0x13, 0x88, 0, 16, 0, 0, 0, 1, 0, 4));
                // Input 1's stream (sender 10): 16000, -32000, 0 on the plain input's 10 V range.
                ECorderEngineServices.ProcessMessage(Frame(10, 3, ActionType.SSWords, 0, 1, 0x3E, 0x80, 0x83, 0, 0, 0));

                // 5000 ns per sample gives 1e9 / 5000 = 200000 samples per second.
                Assert.Equal(200000, sampler.MaxSamplePerSeconds());
                // Sender 10 is input 1, reported as client channel 0.
                Assert.Equal(0, got.Chan);
                // Each word is scaled as value / 32000 × 10 V: 16000 gives 5, -32000 gives -10 and
                // 0 stays 0.
                Assert.Equal(new[] { 5.0, -10.0, 0.0 }, got.Values);
                // 32-bit fixed-point samples (16.16): 16000.0 is 5 V on the same range.
                ECorderEngineServices.ProcessMessage(Frame(10, 3, ActionType.SSFixeds, 0, 1, 0x3E, 0x80, 0, 0));
                // The frame's four payload bytes after the input number form 0x3E800000, and in
                // 16.16 that is 16000.0, which the same scaling turns into 5 V.
                Assert.Equal(new[] { 5.0 }, got.Values);
            }
            finally
            {
                // Restarts the engine even if an assert fails, so the sampler and the handler
                // written through reflection do not leak into other tests.
                ECorderEngineServices.EngineReStart();
            }
        }

        [Fact]
        public void Services_AdoptTheUnitsOwnObjectsOrCreateOne_AndFreeOnlyWhatTheyCreated()
        {
            var unit = new DataAcquisitionUnit("ENG8", "eCorder 410");
            UsbDriver.Units.Add(unit);
            ECorderEngineServices.EngineReStart();
            ECorderEngineServices engine = ECorderEngineServices.EngineFactory();
            // A second interface, used only to list the objects loaded on the unit before and
            // after the marker is removed.
            var usb = new UsbDeviceInterface("");
            try
            {
                engine.Device_Initialize(new HardWareDevicePortInfo(unit.Info.Path, "", "", "", HardWareDevicePortInfo.HardWareE.USBDeviceE));
                UsbBaseClass.UpdateBlueResultType result;
                // The update result is not checked; the call is needed so the engine has the
                // unit's objects before services are added.
                engine.StartupAndUpdateFirmWare(out result);
                var marker = new CMarker();
                engine.AddServiceAndSetUp(marker);
                // Snapshot taken while the marker service is still registered, to compare with the
                // list after its removal.
                ObjectInstanceId[] made = usb.GetAllLoadedObjects();
                engine.RemoveService(marker);
                ObjectInstanceId[] left = usb.GetAllLoadedObjects();

                // The container exists from power-up with no creator: adopted, not owned.
                ServicesBase container = engine.LookUpObject(ObjectClassId.ClContainer);
                Assert.Contains(container.ServiceClassId, left);
                Assert.False(container.DoWeOwnThisService());
                // The unit has no marker: one is made for the service, and freed with it.
                Assert.True(marker.DoWeOwnThisService());
                Assert.Contains(marker.ServiceClassId, made);
                Assert.DoesNotContain(marker.ServiceClassId, left);
                // Once removed, the engine no longer finds any marker object.
                Assert.Null(engine.LookUpObject(ObjectClassId.CMarker));
            }
            finally
            {
                // Shuts the engine down before the unit is taken out of the driver's list.
                engine.LimitedShutDown();
                UsbDriver.Units.Remove(unit);
            }
        }
    }
}
