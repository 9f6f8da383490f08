using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using cylaRia.Factory;
using cylaRia.HardWare;
using InterfaceFactoryNS;
using UsbUnit;

namespace cylaRia.USB
{
    /// <summary>
    /// The lowest layer: talks to one USB unit through its driver. A request goes out as one
    /// frame, an 8-byte big-endian header (target, sender, payload length, action) and its
    /// payload; its reply is the next frame that echoes the request's sender id in its first two
    /// bytes. The reader thread hands every other frame (data streams, sampling notices, replies
    /// that came too late) to the engine.
    /// </summary>
    public class UsbMessageController : UsbBaseClass
    {
        const int HeaderSize = 8;
        /// <summary>
        /// The maker's USB vendor id (005 Converter looks for VID_230E).
        /// </summary>
        const int MakersVendorId = 0x230E;
        /// <summary>
        /// A reply that takes longer counts as none.
        /// </summary>
        const int ReplyTimeoutMs = 5000;
        /// <summary>
        /// How long the reader waits for a frame before it looks whether it should stop.
        /// </summary>
        const int ReaderPollMs = 100;
        const int NoSender = int.MinValue;

        UsbHandle _mUnit;
        Thread _mReader;
        volatile bool _mReading;
        DataReceived_CallBack _mCallBack;

        /// <summary>
        /// Held by the thread whose request is out, from the send to the read of its reply, so two
        /// threads that use the same sender id never take each other's replies.
        /// </summary>
        readonly object _mExchange = new object();
        readonly object _mReplyLock = new object();
        int _mAwaitedSender = NoSender;
        byte[] _mReply;

        /// <summary>
        /// The attached units; with ralviVoDevicesOnly, only those with the maker's vendor id.
        /// </summary>
        public List<UsbInfo> LookForUsbDevices(bool ralviVoDevicesOnly)
        {
            return UsbDriver.List()
                            .Where(unit => !ralviVoDevicesOnly || unit.VendorId == MakersVendorId)
                            .Select(unit => new UsbInfo(unit))
                            .ToList();
        }

        /// <summary>
        /// A unit that is not there leaves the controller closed: requests then get no reply.
        /// </summary>
        public void OpenUsbDevice(UsbInfo device)
        {
            _mUnit = UsbDriver.Open(device.USBDeivceAddress());
        }

        public void CloseUsbDevice(UsbInfo device)
        {
            if (_mUnit != null)
            {
                UsbDriver.Close(_mUnit);
                _mUnit = null;
            }
            // A request that was sent without waiting for its reply (SRestart) still holds the
            // exchange.
            if (Monitor.IsEntered(_mExchange))
            {
                Monitor.Exit(_mExchange);
            }
        }

        public void StartMessageEngine()
        {
            if (_mUnit == null || _mReader != null)
            {
                return;
            }
            _mReading = true;
            _mReader = new Thread(ReadFrames) { IsBackground = true, Name = "USB unit reader" };
            _mReader.Start();
        }

        public void StopMessageEngine()
        {
            _mReading = false;
            if (_mReader != null)
            {
                _mReader.Join();
                _mReader = null;
            }
        }

        /// <summary>
        /// The client told when the unit reports that sampling ended or was aborted; null for none.
        /// </summary>
        public void AddCallBack(DataReceived_CallBack callBack)
        {
            _mCallBack = callBack;
        }

        public void SendMessage(MessageH message)
        {
            Send(Frame(message), message.Sender);
        }

        /// <summary>
        /// The reply to the request just sent with this sender, decoded by the service that its
        /// object id names; null when none comes.
        /// </summary>
        public MessageDataBlock ReadAndProcessMessage(int sender)
        {
            byte[] reply = WaitForReply(sender, ReplyTimeoutMs);
            return reply == null ? null : ECorderEngineServices.ProcessMessage(Buffer(reply));
        }

        /// <summary>
        /// The reply to the request just sent with this sender, its payload undecoded; null when
        /// none comes.
        /// </summary>
        public MessageDataBlock ReadDataAndReturnRawData(short sender)
        {
            byte[] reply = WaitForReply(sender, ReplyTimeoutMs);
            if (reply == null)
            {
                return null;
            }
            MessageBuffer message = Buffer(reply);
            return new MessageDataBlock(message, message.GetDataAsBytes(), message.GetAction() != ActionType.SError);
        }

        static byte[] Frame(MessageH message)
        {
            byte[] frame = new byte[HeaderSize + message.Length];
            Put16(frame, 0, message.Target);
            Put16(frame, 2, message.Sender);
            Put16(frame, 4, message.Length);
            Put16(frame, 6, message.MsgType);
            switch (message.ValueType)
            {
                case DataSignature.ParamInt16:
                    Put16(frame, HeaderSize, message.VLong);
                    break;
                case DataSignature.ParamLong32:
                    Put32(frame, HeaderSize, message.VLong);
                    break;
                case DataSignature.ParamsTwoInt16:
                    Put16(frame, HeaderSize, message.VLong);
                    Put16(frame, HeaderSize + 2, message.VLong2);
                    break;
                case DataSignature.ParamsTwoLong32:
                    Put32(frame, HeaderSize, message.VLong);
                    Put32(frame, HeaderSize + 4, message.VLong2);
                    break;
                case DataSignature.MacLabDataType:
                    // The block is already in wire order.
                    Marshal.Copy(message.VData.PtrToUnmanagedMemory, frame, HeaderSize, message.Length);
                    break;
            }
            return frame;
        }

        /// <summary>
        /// Takes the exchange for the calling thread, waits for replies with this sender and
        /// writes the frame.
        /// </summary>
        void Send(byte[] frame, short sender)
        {
            if (!Monitor.IsEntered(_mExchange))
            {
                Monitor.Enter(_mExchange);
            }
            lock (_mReplyLock)
            {
                _mAwaitedSender = sender;
                _mReply = null;
            }
            if (_mUnit != null)
            {
                UsbDriver.Write(_mUnit, frame);
            }
        }

        /// <summary>
        /// Ends the calling thread's exchange.
        /// </summary>
        byte[] WaitForReply(int sender, int timeoutMs)
        {
            try
            {
                lock (_mReplyLock)
                {
                    int deadline = Environment.TickCount + timeoutMs;
                    while (_mReply == null && _mUnit != null && sender == _mAwaitedSender)
                    {
                        int left = deadline - Environment.TickCount;
                        if (left <= 0)
                        {
                            break;
                        }
                        Monitor.Wait(_mReplyLock, left);
                    }
                    byte[] reply = _mReply;
                    _mAwaitedSender = NoSender;
                    _mReply = null;
                    return reply;
                }
            }
            finally
            {
                if (Monitor.IsEntered(_mExchange))
                {
                    Monitor.Exit(_mExchange);
                }
            }
        }

        void ReadFrames()
        {
            UsbHandle unit = _mUnit;
            while (_mReading)
            {
                byte[] frame = UsbDriver.Read(unit, ReaderPollMs);
                if (frame != null && !HandOverReply(frame))
                {
                    ProcessUnsolicited(frame);
                }
            }
        }

        /// <summary>
        /// A frame is the awaited reply when it carries the awaited sender and is no data stream
        /// or sampling notice (those carry 9 or 10 + channel as their sender).
        /// </summary>
        bool HandOverReply(byte[] frame)
        {
            switch (Action(frame))
            {
                case ActionType.SSWords:
                case ActionType.SSFixeds:
                case ActionType.SSwPairs:
                case ActionType.SSamplingBegan:
                case ActionType.SSamplingEnded:
                case ActionType.SSamplingAborted:
                    return false;
            }
            lock (_mReplyLock)
            {
                if ((short)Get16(frame, 0) != _mAwaitedSender || _mReply != null)
                {
                    return false;
                }
                _mReply = frame;
                Monitor.PulseAll(_mReplyLock);
                return true;
            }
        }

        void ProcessUnsolicited(byte[] frame)
        {
            ActionType action = Action(frame);
            ECorderEngineServices.ProcessMessage(Buffer(frame));

            DataReceived_CallBack callBack = _mCallBack;
            if (callBack != null && (action == ActionType.SSamplingEnded || action == ActionType.SSamplingAborted))
            {
                CallBackType type = action == ActionType.SSamplingEnded ? CallBackType.OperationCompleted : CallBackType.OperationCanceled;
                // Not on the reader: the client may send requests in answer, and their replies
                // come through the reader.
                ThreadPool.QueueUserWorkItem(state => callBack(type, new DataReceivedEventArgs()));
            }
        }

        static MessageBuffer Buffer(byte[] frame)
        {
            return new MessageBuffer(frame, frame.Length - HeaderSize);
        }

        static ActionType Action(byte[] frame)
        {
            return (ActionType)Get16(frame, 6);
        }

        static int Get16(byte[] bytes, int at)
        {
            return bytes[at] << 8 | bytes[at + 1];
        }

        static uint Get32(byte[] bytes, int at)
        {
            return (uint)(Get16(bytes, at) << 16 | Get16(bytes, at + 2));
        }

        static void Put16(byte[] bytes, int at, int value)
        {
            bytes[at] = (byte)(value >> 8);
            bytes[at + 1] = (byte)value;
        }

        static void Put32(byte[] bytes, int at, int value)
        {
            Put16(bytes, at, value >> 16);
            Put16(bytes, at + 2, value);
        }

        #region Firmware update

        /// <summary>
        /// An enabler file (007 EnablerFile): a 16-byte header, a copyright text ending in 0, the
        /// condition under which it applies, then its records, each a 16-bit wait in ms and a
        /// ready-made request frame.
        /// </summary>
        const int EnablerHeaderSize = 16;

        /// <summary>
        /// The tests of an enabler's condition, by their codes.
        /// </summary>
        enum EnablerTest { True, Exists, Equal, NotEqual, Greater, Less, Not, And, Or }

        /// <summary>
        /// Applies the first enabler file in EnablerFolder whose condition holds for this unit: its
        /// records go to the unit one by one, each followed by the wait the file gives, and an
        /// SError reply in that time stops the update. The condition names the unit's descriptor
        /// keys (eCPU, eBrd, vROM), so it is asked of the unit itself rather than read from
        /// details. Without an enabler that applies, no update is made: UpdateFailed, and no error.
        /// </summary>
        public ErrorMessage UpdateBlueLite(ECoderDetails details, out UpdateBlueResultType result)
        {
            result = UpdateBlueResultType.UpdateFailed;
            if (string.IsNullOrEmpty(EnablerFolder) || !Directory.Exists(EnablerFolder))
            {
                return new ErrorMessage();
            }
            foreach (string file in Directory.GetFiles(EnablerFolder, "*.enabler"))
            {
                byte[] enabler = File.ReadAllBytes(file);
                int at = Array.IndexOf(enabler, (byte)0, EnablerHeaderSize) + 1;
                if (!Holds(enabler, ref at))
                {
                    continue;
                }
                int records = Get16(enabler, at);
                at += 2;
                for (int i = 0; i < records; i++)
                {
                    int waitMs = Get16(enabler, at);
                    byte[] record = new byte[HeaderSize + Get16(enabler, at + 2 + 4)];
                    Array.Copy(enabler, at + 2, record, 0, record.Length);
                    at += 2 + record.Length;

                    short sender = (short)Get16(record, 2);
                    Send(record, sender);
                    byte[] reply = WaitForReply(sender, waitMs);
                    if (reply != null && Action(reply) == ActionType.SError)
                    {
                        result = UpdateBlueResultType.PowerLabNeedsToRestart;
                        return new ErrorMessage("Update failed", "The unit refused the update.", Path.GetFileName(file));
                    }
                }
                result = UpdateBlueResultType.RevertToER8x0BootloaderSuccessful;
                return new ErrorMessage();
            }
            return new ErrorMessage();
        }

        /// <summary>
        /// Reads one test of an enabler's condition at at and moves past it: the tests that 007's
        /// EnablerFile writes (And, Equal, Less). A comparison holds when the unit has the
        /// descriptor key and its value compares with the one given, both taken as unsigned.
        /// </summary>
        static bool Holds(byte[] enabler, ref int at)
        {
            EnablerTest test = (EnablerTest)enabler[at++];
            switch (test)
            {
                case EnablerTest.And:
                    {
                        // The count gives the operands after the first: 007's EnablerFile writes 2
                        // before its three comparisons.
                        int operands = enabler[at++] + 1;
                        bool holds = true;
                        for (int i = 0; i < operands; i++)
                        {
                            bool operand = Holds(enabler, ref at);
                            holds = holds && operand;
                        }
                        return holds;
                    }
                case EnablerTest.Equal:
                case EnablerTest.Less:
                    {
                        uint wanted = Get32(enabler, at + 4);
                        int? value = Descriptor(Get32(enabler, at));
                        at += 8;
                        if (value == null)
                        {
                            return false;
                        }
                        uint have = (uint)value.Value;
                        return test == EnablerTest.Equal ? have == wanted : have < wanted;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// The unit's value for a descriptor key; null when it has none.
        /// </summary>
        static int? Descriptor(uint key)
        {
            MessageDataBlock reply = ECorderEngineServices.EngineFactory().CreateAndSendMessageV2Local(
                ObjectClassId.CObjectServices, ActionType.SGetDescriptorValue, new DataPairs((DescriptorEnums)key));
            if (reply == null || reply.Errors())
            {
                return null;
            }
            return reply.GetDataPairs().GetElementOneInt32();
        }

        #endregion
    }
}
