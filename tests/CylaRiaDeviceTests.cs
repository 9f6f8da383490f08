/*
 * Tests front-end discovery and pod ROM parsing against in-process units. SlotUnit answers the USB
 * request frames of a unit that has numbered I2C slots. FindFrontEnds registers such a unit on the
 * shared list and initialises a device interface on it. It then runs the I2C front-end locator and
 * unregisters the unit whatever happens. PodCalls implements the pod control interface and logs
 * the hardware calls that an IsoPodManager makes. The tests compare that log, and the parsed
 * header, title and filter list, with what the ROM bytes describe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cylaRia;
using cylaRia.Device.FrontEnds;
using cylaRia.Device.FrontEnds.C4D;
using cylaRia.Device.FrontEnds.I2C;
using cylaRia.Device.Pods.PodControlsNS;
using cylaRia.Device.Pods.PodControlsNS.Code;
using cylaRia.Factory;
using cylaRia.USB;
using InterfaceFactoryNS.HardWare;
using SolmeZa;
using UsbUnit;
using Xunit;
using static Tests.CylaRiaUsbTests;

namespace Tests
{
    /// <summary>
    /// The device layer of cylaRia: front ends found on the unit's I2C slots and pod ROMs read into
    /// their chunks.
    /// </summary>
    public class CylaRiaDeviceTests
    {
        // EEPROM images of ralviVo front ends: version 1, used length, checksum, then the maker,
        // name and version blocks.
        const string C4DVersion5 = "00 01 00 17 8B 2B 01 07 72 61 6C 76 69 56 6F 02 03 43 34 44 03 01 05";
        /// <summary>
        /// Second image in the same layout, with a longer name block. Which driver the locator
        /// builds follows the slot's ID byte together with this name.
        /// </summary>
        const string DynamicLoad = "00 01 00 20 5A 01 01 07 72 61 6C 76 69 56 6F 02 0C 44 79 6E 61 6D 69 63 20 4C 6F 61 64 03 01 01";

        /// <summary>
        /// A unit whose I2C slots hold front ends given by their ID byte and EEPROM image (null: an
        /// empty slot). Select, deselect, read and write use IicOpType's codes; every other request
        /// gets the answer that adopts the unit's objects, or a plain success.
        /// </summary>
        class SlotUnit : IUsbUnit
        {
            /// <summary>
            /// Each entry is an ID byte and an EEPROM image; a null entry is an empty slot that
            /// selection refuses.
            /// </summary>
            readonly Tuple<byte, byte[]>[] _slots;
            /// <summary>
            /// Set by Open and cleared by Close. Every reply goes through it, so Request needs an
            /// open unit.
            /// </summary>
            Action<byte[]> _toHost;
            /// <summary>
            /// Index of the slot picked by the last successful select, or -1 for none. EEPROM and
            /// ID reads use that slot, so they must follow a successful select.
            /// </summary>
            int _selected = -1;

            public SlotUnit(params Tuple<byte, byte[]>[] slots)
            {
                _slots = slots;
            }

            /// <summary>
            /// The path "slots" is the name FindFrontEnds passes in its port info to pick this
            /// unit.
            /// </summary>
            public UsbUnitInfo Info { get; } = new UsbUnitInfo { Path = "slots", Name = "slots", Manufacturer = "", SerialNumber = "S1", VendorId = 0x230E };
            public void Open(Action<byte[]> toHost) { _toHost = toHost; }
            public void Close() { _toHost = null; }

            public void Request(byte[] frame)
            {
                // Bytes 0-1 and 2-3 are two big-endian 16-bit ids, which the reply swaps. Bytes
                // 6-7 hold the action, and the payload starts at byte 8. For example, a frame
                // opening with 00 05 00 09 is answered through Reply with 9 first and 5 second.
                byte[] data = frame.Skip(8).ToArray();
                Action<ActionType, byte[]> reply = (action, payload) =>
                    _toHost(Reply(frame[2] << 8 | frame[3], frame[0] << 8 | frame[1], action, payload));
                Tuple<byte, byte[]> slot = _selected >= 0 ? _slots[_selected] : null;
                switch ((ActionType)(frame[6] << 8 | frame[7]))
                {
                    // Discovery requests get fixed payloads. The last-slot answer is the slot
                    // count as a big-endian word, so four slots report 4, and the locator stops
                    // there.
                    case ActionType.SGetInstances: reply(ActionType.SListOfInsts, Bytes("00 01 00 07")); break;
                    case ActionType.SGetCreator: reply(ActionType.SCreator, Bytes("FF FF")); break;
                    case ActionType.SGetLastIicSlot: reply(ActionType.SLastIicSlot, new byte[] { 0, (byte)_slots.Length }); break;
                    case ActionType.SGetIicVers: reply(ActionType.SIicVersion, Bytes("00 0D")); break;
                    case ActionType.SReadEe:
                        // Size is the big-endian word at data bytes 2-3. The image is padded with
                        // 0xFF and cut to that size, behind six zero bytes. For example, the
                        // 23-byte C4D image read with a size of 32 gets nine 0xFF bytes.
                        int size = data[2] << 8 | data[3];
                        byte[] image = slot.Item2.Concat(Enumerable.Repeat((byte)0xFF, size)).Take(size).ToArray();
                        reply(ActionType.SEeData, new byte[6].Concat(image).ToArray());
                        break;
                    case ActionType.SIicDirect:
                        if (data[0] == (byte)IicOpType.IicSelect)
                        {
                            // The slot number is the big-endian word at data bytes 2-3. An empty
                            // slot answers SError with a fixed code and clears the selection, so
                            // reads cannot use an earlier slot.
                            int wanted = data[2] << 8 | data[3];
                            _selected = _slots[wanted] == null ? -1 : wanted;
                            reply(_selected < 0 ? ActionType.SError : ActionType.SNoErrors, _selected < 0 ? Bytes("FE 0A") : new byte[0]);
                        }
                        else if (data[0] == (byte)IicOpType.IicIRead)
                            reply(ActionType.SNoErrors, Enumerable.Repeat(slot.Item1, data[5]).ToArray());
                        else
                            reply(ActionType.SNoErrors, new byte[0]);
                        break;
                    default: reply(ActionType.SNoErrors, new byte[0]); break;
                }
            }
        }

        /// <summary>
        /// The unit is registered before the interface initialises, so the initialisation finds it
        /// by path. ToList runs the locator inside the try, before shutdown. The finally block
        /// shuts down and unregisters even if discovery throws, so later tests see the shared list
        /// unchanged.
        /// </summary>
        static List<FrontEndDriverBaseClass> FindFrontEnds(SlotUnit unit)
        {
            UsbDriver.Units.Add(unit);
            var device = new UsbDeviceInterface("");
            try
            {
                device.LimtedInitialize(new HardWareDevicePortInfo("slots", "", "", "", HardWareDevicePortInfo.HardWareE.USBDeviceE));
                return new I2CFrontEndLocator(ECorderEngineServices.EngineFactory()).FindAttachedDevices().ToList();
            }
            finally
            {
                device.LimitedShutDown();
                UsbDriver.Units.Remove(unit);
            }
        }

        [Fact]
        public void FrontEndEeprom_GoodImageMakesItsDriver_BadChecksumOrMakerNone()
        {
            byte[] good = Bytes(C4DVersion5);
            byte[] corrupt = (byte[])good.Clone();
            corrupt[22] = 4;                                               // version 4, checksum left
            // Alters one checksum byte and one maker byte. Of the three slots, only the untouched
            // image in the third gives a driver.
            byte[] otherMaker = Bytes(C4DVersion5.Replace("8B 2B 01 07 72 61 6C", "0B 2B 01 07 72 61 6D"));

            var found = FindFrontEnds(new SlotUnit(Tuple.Create((byte)8, corrupt), Tuple.Create((byte)8, otherMaker), Tuple.Create((byte)8, good)));

            C4DDriver c4d = Assert.IsType<C4DDriver>(Assert.Single(found));
            Assert.Equal(5, c4d.MyVersion);
            // 2 is the zero-based index of the third slot, where the good image sits.
            Assert.Equal((DeviceNumberType)2, c4d.DeviceNumber);
        }

        [Fact]
        public void FrontEndFamily_FollowsTheIdByteAndTheEepromName_UpToTheLastSlot()
        {
            // Slot 0 holds a C4D image under ID byte 0x10, and slot 1 is empty. Only slots 2 and 3
            // give drivers, numbered by their slot index.
            var found = FindFrontEnds(new SlotUnit(Tuple.Create((byte)0x10, Bytes(C4DVersion5)), null,
                                                   Tuple.Create((byte)0x48, Bytes(DynamicLoad)), Tuple.Create((byte)8, Bytes(C4DVersion5))));

            Assert.Equal(new[] { typeof(DynamicLoad), typeof(C4DDriver) }, found.Select(f => f.GetType()));
            Assert.Equal(new[] { FrontEndType.KMax2002001DynamicLoad, FrontEndType.C4D }, found.Select(f => f.FrontEndType).ToArray());
            Assert.Equal(new[] { 2, 3 }, found.Select(f => (int)f.DeviceNumber));
        }

        /// <summary>
        /// Records what a loaded pod sends to its hardware.
        /// </summary>
        class PodCalls : IPodControlsI
        {
            /// <summary>
            /// Gain, port-write and filter calls are logged; the other settings are accepted and
            /// dropped.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public void SetEcorderGain(int index) { Calls.Add("EcorderGain " + index); }
            public void SetUIGain(int index) { Calls.Add("UIGain " + index); }
            /// <summary>
            /// Logged as port, mask and data in two-digit hex, the form the expected strings use.
            /// </summary>
            public void WriteByte(byte port, byte mask, byte data) { Calls.Add(string.Format("Write {0:X2} {1:X2} {2:X2}", port, mask, data)); }
            public void SetUnitConvertion(string a, string aConvert, string b, string bConvert, string unitType, short decimalPlaces, GainValue gain) { }
            public void TurnOffUnitConvertion() { }
            public void SetFilterValueHz(int valueInHz) { Calls.Add("Filter " + valueInHz); }
            public void SetInvert(bool invertOn) { }
            public void SetAnti_Alias(bool invertOn) { }
            public void SetAcCouple(bool invertOn) { }
            public void SetMains(bool invertOn) { }
            public void SetDifferentialMode(bool enableDifferential) { }
        }

        [Fact]
        public void PodRom_ChunksAreReadFramedByLengthAndType_AndSentAtInitialization()
        {
            // [length][type][body]: header (LE words), title, then a data block holding a write of
            // port bits and a low-pass filter list (BE words, default 2), and its compound end.
            byte[] rom = Bytes("0B 92 34 12 02 00 03 00 21 43 01 00 " +
                               "08 01 06 42 72 69 64 67 65 " +
                               "01 93 04 0D 05 0F 03 07 11 02 02 00 64 03 E8 01 07");
            var calls = new PodCalls();

            // Constructing from a full body already sends the data block's port write and the
            // default filter, with no separate initialisation call.
            var pod = new IsoPodManager(calls, rom, PodDataType.FullBody);
            int current;
            // current receives the index of the selected filter: index 1 of {100, 1000} is 1000,
            // matching the logged Filter 1000.
            uint[] filters = pod.GetFilterArray(out current);

            Assert.Equal("Bridge", pod.Title);
            Assert.Equal(0x1234, pod.GetHeader().ProductId);
            Assert.Equal(0x4321, pod.GetHeader().VendorId);
            Assert.Equal(1, pod.GetHeader().SizeInPages);
            Assert.Equal(new uint[] { 100, 1000 }, filters);
            Assert.Equal(1, current);
            Assert.Equal(new[] { "Write 05 0F 03", "Filter 1000" }, calls.Calls);
            // A header parse of only the first 16 bytes still gives the page count, and it needs
            // no controls object.
            Assert.Equal(1, new IsoPodManager(null, rom.Take(16).ToArray(), PodDataType.Header).GetHeader().SizeInPages);

            // A number entry writing variables 30 and 31 to ports 4 and 5, then a menu whose one
            // entry sets variable 1 to 0x81 and rotates it by 1, sets variable 2 to 0x40 and shifts
            // it by 1, and writes both to ports 1 and 2.
            rom = Bytes("0B 92 34 12 02 00 03 00 21 43 01 00 " +
                        "07 90 00 80 00 7F FF 00 04 16 1E 00 04 04 16 1F 00 05 01 07 " +
                        "02 02 00 02 06 00 03 15 01 81 03 15 E1 01 03 15 02 40 03 15 C2 01 " +
                        "04 16 01 00 01 04 16 02 00 02 01 07 01 07");
            calls = new PodCalls();
            pod = new IsoPodManager(calls, rom, PodDataType.FullBody);
            // DeviceInitialization writes both number-entry variables as zero, then the menu
            // entry's bytes. 0x81 rotated left by one gives 0x03, and 0x40 shifted left by one
            // gives 0x80.
            pod.DeviceInitialization();
            // A restored entry of 0x1234 and a menu selection that this pod does not have.
            pod.LoadState(new Queue<IsoPodQuickSetCode>(new[] { new IsoPodQuickSetCode(),
                new IsoPodQuickSetCode(PodConstants.PodChunkType.KeDaqNumberEntry16, (short)0x1234),
                new IsoPodQuickSetCode(), new IsoPodQuickSetCode(),
                new IsoPodQuickSetCode(PodConstants.PodChunkType.KMenu, 5) }));
            // The restored entry 0x1234 is written as its high byte 0x12 to port 4 and its low
            // byte 0x34 to port 5. The menu selection 5 adds no write.
            pod.InitializationObject();

            Assert.Equal(new[] { "Write 04 FF 00", "Write 05 FF 00", "Write 01 FF 03", "Write 02 FF 80",
                                 "Write 04 FF 12", "Write 05 FF 34" }, calls.Calls);
        }
    }
}
