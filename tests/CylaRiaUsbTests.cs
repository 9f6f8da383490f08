/*
 * Tests the USB message layer against a scripted unit that records every request frame and answers
 * it synchronously. Frames here have four big-endian 16-bit header fields, target or sender,
 * object id, payload length and action, then the payload. One test checks the bytes SendMessage
 * writes for each kind of payload value. Another checks that replies are routed by object id and
 * matched by sender during device discovery and initialization. A third checks how MessageArchive
 * resolves actions through superclass and merged tables. The Bytes and Reply helpers are internal
 * so the other test classes can build frames the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using cylaRia;
using cylaRia.USB;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using UsbUnit;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test registers its units in UsbDriver.Units and removes them in finally, so the static
    /// unit list is left as it was found.
    /// </summary>
    public class CylaRiaUsbTests
    {
        /// <summary>
        /// A unit behind the driver that records the request frames and answers each with the
        /// frames that answer gives.
        /// </summary>
        class ScriptedUnit : IUsbUnit
        {
            /// <summary>
            /// Maps each request frame to the reply frames to send back; an empty sequence means
            /// the request gets no answer.
            /// </summary>
            readonly Func<byte[], IEnumerable<byte[]>> _answer;
            /// <summary>
            /// The host's receive callback, set by Open; replies are pushed through it.
            /// </summary>
            Action<byte[]> _toHost;
            /// <summary>
            /// Every frame passed to Request, in order, so tests can check the last one sent.
            /// </summary>
            public readonly List<byte[]> Requests = new List<byte[]>();

            public ScriptedUnit(string path, int vendorId, Func<byte[], IEnumerable<byte[]>> answer)
            {
                // The serial number is "SN-" plus the path, which the routing test uses to tell
                // which unit was found.
                Info = new UsbUnitInfo { Path = path, Name = "unit " + path, Manufacturer = "maker", SerialNumber = "SN-" + path, VendorId = vendorId };
                _answer = answer;
            }

            public UsbUnitInfo Info { get; private set; }
            public void Open(Action<byte[]> toHost) { _toHost = toHost; }
            public void Close() { _toHost = null; }

            /// <summary>
            /// Replies go to the host inside this call, in the order the answer yields them, so
            /// they have all arrived before Request returns.
            /// </summary>
            public void Request(byte[] frame)
            {
                Requests.Add(frame);
                foreach (byte[] reply in _answer(frame))
                    _toHost(reply);
            }
        }

        /// <summary>
        /// Parses space-separated two-digit hex, for example "00 0A" gives { 0x00, 0x0A }.
        /// </summary>
        internal static byte[] Bytes(string hex) =>
            hex.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();

        /// <summary>
        /// Turns bytes into the same space-separated upper-case hex that Bytes reads, so expected
        /// frames can be written as text.
        /// </summary>
        static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace('-', ' ');

        /// <summary>
        /// Reads the big-endian 16-bit field at offset at; for example bytes 0x0F 0xA3 give 0x0FA3.
        /// </summary>
        static int Word(byte[] frame, int at) => frame[at] << 8 | frame[at + 1];

        /// <summary>
        /// A frame from the unit: sender, object id, payload length, action, payload.
        /// </summary>
        internal static byte[] Reply(int sender, int objectId, ActionType action, byte[] payload)
        {
            // Each field is two bytes, high byte first, and the length is the payload's byte
            // count, so a 4-byte payload gives 00 04.
            byte[] header = { (byte)(sender >> 8), (byte)sender, (byte)(objectId >> 8), (byte)objectId,
                              (byte)(payload.Length >> 8), (byte)payload.Length, (byte)((int)action >> 8), (byte)action };
            return header.Concat(payload).ToArray();
        }

        /// <summary>
        /// A USB port description that carries only the path the driver matches units by.
        /// </summary>
        static HardWareDevicePortInfo Port(string path) =>
            new HardWareDevicePortInfo(path, "", "", "", HardWareDevicePortInfo.HardWareE.USBDeviceE);

        [Fact]
        public void SendMessage_WritesTheHeaderAndPayloadOfEachValueTypeFamily()
        {
            // This unit never answers, because only the bytes written are checked.
            var unit = new ScriptedUnit("send", 0x230E, frame => new byte[0][]);
            UsbDriver.Units.Add(unit);
            var controller = new UsbMessageController();
            controller.OpenUsbDevice(new UsbInfo(Port("send")));
            try
            {
                var target = (ObjectInstanceId)5;
                // Sends one message to object 5 and returns the frame the unit received as hex.
                Func<ObjectClassId, ActionType, DataPairs, string> sent = (classId, action, data) =>
                {
                    controller.SendMessage(new MessageH(target, MessageArchive.Instance.CreateMessageBlock(classId, action, data)));
                    return Hex(unit.Requests.Last());
                };
                var channels = new[] { new HardwareServerChannelIndex((short)1), new HardwareServerChannelIndex((short)2) };
                // Four raw bytes in unmanaged memory, sent as a block unchanged.
                var iic = new UnmanagedMemory(4);
                Marshal.Copy(Bytes("03 00 00 90"), 0, iic.PtrToUnmanagedMemory, 4);

                // Target, sender, payload length, action; then the payload by signature.
                Assert.Equal("00 05 00 01 00 00 0F A3", sent(ObjectClassId.ClContainer, ActionType.SGetSysInfo, null));
                // A short payload takes two bytes: 3 is 00 03, with length 00 02.
                Assert.Equal("00 05 00 01 00 02 10 68 00 03", sent(ObjectClassId.CInSampler, ActionType.SGetOneSample, new DataPairs((short)3)));
                // A long is written in four bytes: 300 is 00 00 01 2C.
                Assert.Equal("00 05 00 6F 00 04 08 37 00 00 01 2C", sent(ObjectClassId.CObjectServices, ActionType.SSetTimeout, new DataPairs(300L)));
                // Here each int takes two bytes: 3 and 2 give 00 03 00 02.
                Assert.Equal("00 05 00 01 00 04 09 07 00 03 00 02", sent(ObjectClassId.CInSampler, ActionType.SSetChannelAaFilter, new DataPairs(3, 2)));
                // Only the low 32 bits of each long appear: 0x100000002 gives 00 00 00 02, and 1
                // gives 00 00 00 01.
                Assert.Equal("00 05 00 6D 00 08 09 FA 00 00 00 02 00 00 00 01", sent(ObjectClassId.CObjectServices, ActionType.SSetTimerUSecs, new DataPairs(0x100000002L, 1L)));
                // Blocks: a channel list, a raw I2C operation, a box name.
                Assert.Equal("00 05 00 B8 00 0A 08 FF 00 00 00 0A 00 02 00 01 00 02", sent(ObjectClassId.CInSampler, ActionType.SCanSample, new DataPairs(10, channels)));
                // The four bytes copied into the block above appear unchanged as the payload.
                Assert.Equal("00 05 00 C8 00 04 08 9A 03 00 00 90", sent(ObjectClassId.ClContainer, ActionType.SIicDirect, new DataPairs(iic)));
                // A length byte 03, the three characters of "Box", then zero padding up to the
                // 16-byte length field.
                Assert.Equal("00 05 00 01 00 10 08 98 03 42 6F 78 00 00 00 00 00 00 00 00 00 00 00 00",
                             sent(ObjectClassId.ClContainer, ActionType.SSetBoxName, new DataPairs("Box")));
            }
            finally
            {
                // Closes the controller before the unit leaves the driver's list.
                controller.CloseUsbDevice(null);
                UsbDriver.Units.Remove(unit);
            }
        }

        [Fact]
        public void Reply_IsRoutedByItsObjectIdAndMatchedBySender()
        {
            const int container = 7;
            // Sized to hold the box type field at offset 30.
            byte[] sysInfo = new byte[86];
            Bytes("05 45 52 38 32 35").CopyTo(sysInfo, 30);  // box type "ER825"
            var unit = new ScriptedUnit("route", 0x230E, request =>
            {
                // Replies use the request's sender field, bytes 2 and 3, so the driver can match
                // each answer to the request it sent.
                int sender = Word(request, 2);
                // The action is the fourth header field, bytes 6 and 7.
                switch ((ActionType)Word(request, 6))
                {
                    case ActionType.SGetInstances:
                        return new[] { Reply(sender, 1, ActionType.SListOfInsts, Bytes("00 01 00 07")) };
                    case ActionType.SGetCreator:
                        // The creator is answered from the container's object id rather than from
                        // object 1.
                        return new[] { Reply(sender, container, ActionType.SCreator, Bytes("FF FF")) };
                    case ActionType.SGetSysInfo:
                        // Another sender's frame from the same object comes first.
                        return new[] { Reply(sender + 1, container, ActionType.SFreeMem, Bytes("00 00 10 00")),
                                       Reply(sender, container, ActionType.SSysInfo, sysInfo) };
                    case ActionType.SGoodbye:
                        // Answers the goodbye sent when the device shuts down.
                        return new[] { Reply(sender, container, ActionType.SFarewell, new byte[0]) };
                }
                return new byte[0][];
            });
            // A second unit with another vendor id, which the filtered device list must leave out.
            var other = new ScriptedUnit("other", 0x1234, request => new byte[0][]);
            UsbDriver.Units.Add(unit);
            UsbDriver.Units.Add(other);
            var device = new UsbDeviceInterface("");
            try
            {
                // Two units are registered but the filtered list holds just one; the unfiltered
                // list below holds the scripted unit first.
                Assert.Single(device.GetListOfAttachedDevices(true));
                HardWareDevicePortInfo found = device.GetListOfAttachedDevices(false).First();
                Assert.Equal("SN-route", found.mSerialNumber);

                device.LimtedInitialize(found);
                HardWareDetailsI details = device.DeviceHardwareDetails();

                // The box type read at offset 30 of the system info shows that the SSysInfo reply
                // was taken, not the other sender's SFreeMem frame that came before it.
                Assert.Equal("ER825", details.BoxType);
                // The last request went to object 7, an id the driver learned from the unit's
                // replies.
                Assert.Equal(container, Word(unit.Requests.Last(), 0));
            }
            finally
            {
                // Shuts down before both units are removed, so the goodbye still reaches the
                // scripted unit.
                device.LimitedShutDown();
                UsbDriver.Units.Remove(unit);
                UsbDriver.Units.Remove(other);
            }
        }

        [Fact]
        public void MessageArchive_ResolvesThroughSuperClassesAndMergedTables_NullForAnUnknownAction()
        {
            MessageArchive archive = MessageArchive.Instance;

            // SGetCreator is only in the CMessageHandler table, the container's super class.
            Assert.Equal(ActionType.SGetCreator, archive.CreateMessageBlock(ObjectClassId.ClContainer, ActionType.SGetCreator, null).ActionMessage);
            // Three tables are registered under CPulseSource.
            Assert.NotNull(archive.CreateMessageBlock(ObjectClassId.CPulseSource, ActionType.SSetHeight, null));
            Assert.NotNull(archive.CreateMessageBlock(ObjectClassId.CPulseSource, ActionType.SSetPulseWidth, null));
            Assert.NotNull(archive.CreateMessageBlock(ObjectClassId.CPulseSource, ActionType.SSetGenerator, null));

            // The container's class and superclass tables do not hold this action, so no block is
            // created.
            Assert.Null(archive.CreateMessageBlock(ObjectClassId.ClContainer, ActionType.SSetOutput, null));
        }
    }
}
