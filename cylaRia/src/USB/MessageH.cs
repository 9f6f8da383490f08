/*
 * Builds one outgoing message: the target, sender and action code, plus a payload whose layout is
 * chosen by a DataSignature. The constructors set the header fields first and then pass the
 * payload values to SetUpElements, which dispatches on the signature. Single integers and pairs of
 * integers are kept in VLong and VLong2 with a byte Length. Structured payloads are written
 * big-endian, using IPAddress.HostToNetworkOrder, into an UnmanagedMemory buffer. That buffer is
 * attached through SetData, which also switches ValueType to MacLabDataType. Each setter
 * overwrites the payload fields left by an earlier one.
 */
using SolmeZa;
using HardWareSettings;
using InterfaceFactoryNS.CommonTypes;
using System;
using System.Runtime.InteropServices;
using System.Net;

namespace cylaRia.USB
{
    public class MessageH : IDisposable
    {
        public short Target { get; private set; }
        public short Sender { get; private set; }
        /// <summary>
        /// Byte count of the payload, not of the whole message; it stays 0 when there are no
        /// parameters.
        /// </summary>
        public short Length { get; private set; }
        public short MsgType { get; private set; }
        public DataSignature ValueType { get; private set; }
        /// <summary>
        /// Holds the first scalar value for the ParamInt16, ParamLong32, ParamsTwoInt16 and
        /// ParamsTwoLong32 layouts; VLong2 holds the second value of a pair.
        /// </summary>
        public int VLong { get; private set; }
        public int VLong2 { get; private set; }
        /// <summary>
        /// Set only through SetData, so it carries the payload exactly when ValueType is
        /// MacLabDataType.
        /// </summary>
        public UnmanagedMemory VData { get; private set; }

        private enum ArgumentSelected { OneE, TwoE };

        public enum ArgumentsE { NoneE, ByteE, IntE, LongE, ArrayIntE}

        /// <summary>
        /// Starts with an empty payload: Length 0 and ParamNoParams. Every other constructor chains
        /// here before adding a payload.
        /// </summary>
        public MessageH(ObjectInstanceId whichTarget, MessageIdentifierType whichSender, ActionType messageType)
        {
            Target = (short)whichTarget;
            Sender = (short)whichSender;
            Length = 0;
            MsgType = (short) messageType;
            ValueType = DataSignature.ParamNoParams;
        }

        public string MessageInfo()
        {
            // The header values are cast back to their enum types, so the log shows enum member
            // names where one matches and the raw number otherwise.
            string msg = "Send: " + (ObjectInstanceId)Target + "  " + (MessageIdentifierType)Sender +
                "  length:" + Length.ToString() + "  " + (ObjectInstanceId)MsgType + "  Type:" + ValueType;

            return msg;
        }

        /// <summary>
        /// Returns true for the five signatures whose first value is an integer.
        /// </summary>
        bool IsFirstParmIntType(DataSignature type)
        {
            bool isInt = false;

            switch (type)
            { 
                case DataSignature.ParamInt16:
                case DataSignature.ParamLong32:
                case DataSignature.ParamsTwoInt16:
                case DataSignature.ParamsTwoLong32AndInt16:
                case DataSignature.ParamsTwoLong32:
                    isInt = true;
                    break;
                default:
                    break;
            }

            return isInt;
        }

        /// <summary>
        /// Returns true only for the three two-value integer signatures, which are a subset of
        /// those accepted by IsFirstParmIntType.
        /// </summary>
        bool IsSecondParmIntType(DataSignature type)
        {
            bool isInt = false;

            switch (type)
            {
                case DataSignature.ParamsTwoInt16:
                case DataSignature.ParamsTwoLong32AndInt16:
                case DataSignature.ParamsTwoLong32:
                    isInt = true;
                    break;
                default:
                    break;
            }

            return isInt;
        }

        /// <summary>
        /// Converts the loosely typed inputs to the types each layout needs and hands them to a
        /// setter. Convert.To* throws when a value is out of range for the target type, so a
        /// ParamsTwoInt16 input of 40000 fails instead of wrapping.
        /// </summary>
        void SetUpElements(DataSignature type, object input1, object input2 = null, object input3 = null, object input4 = null, object input5 = null, object input6 = null)
        {
            { 
                switch (type)
                {
                    case DataSignature.ParamInt16:
                        SetWord16(Convert.ToInt32(input1));
                        break;
                    case DataSignature.ParamLong32:
                        SetLong32(Convert.ToInt32(input1));
                        break;
                    case DataSignature.ParamsTwoInt16:
                        SetTwo16BitWords(Convert.ToInt16(input1), Convert.ToInt16(input2));
                        break;
                    case DataSignature.ParamsTwoLong32:
                        SetTwoLongs32(Convert.ToInt64(input1), Convert.ToInt64(input2));
                        break;
                    case DataSignature.ParamsTwoLong32AndInt16:
                    case DataSignature.ParamOemIndRsrc:
                        // ParamOemIndRsrc uses the same 6-byte layout as ParamsTwoLong32AndInt16:
                        // a 4-byte value followed by a 2-byte value.
                        SetLongAndShort(Convert.ToInt32(input1), Convert.ToInt16(input2));
                        break;
                    case DataSignature.ParamSerialNumber9:
                    case DataSignature.ParamSerialNumber31:
                    case DataSignature.ParamAString15:
                        // The serial number is written as a fixed block of 10 or 32 bytes, and the
                        // box name as one of 16, picked by the signature.
                        int totalLength = ((type == DataSignature.ParamSerialNumber9) ? 10 : (type == DataSignature.ParamAString15) ? 16 : 32);
                        // The value must be a string; a null or non-string input leaves this null,
                        // which the assert reports.
                        string serialNmber = input1 as string;
                        DebugAssertError.Assert(serialNmber != null, "Assert()");
                        byte[] serialBytes = MessageBuffer.GetAPascalStr(serialNmber);

                        UnmanagedMemory dataT = new UnmanagedMemory(totalLength);

                        // Copies exactly totalLength bytes, so the array from GetAPascalStr must
                        // be at least that long or the indexer throws.
                        for (int i = 0; i < totalLength; i++)
                        {
                            Marshal.WriteByte(dataT.PtrToUnmanagedMemory, i, serialBytes[i]);
                        }

                        DataBlock dataBlock = new DataBlock((short)totalLength, dataT.PtrToUnmanagedMemory);
                        // Re-enters SetDataBlock as a plain memory block. That case reads only the
                        // DataBlock, so input2 and input3 are ignored there.
                        SetDataBlock(DataSignature.ParamsOneMemoryBlockV2, dataBlock, input2, input3);
                        break;
                    case DataSignature.MacLabDataType:
                        DebugAssertError.Assert0("Assert0()");
                        break;
                    case DataSignature.ParamsTwoByte:
                    case DataSignature.ParamsOneMemoryBlockV2:
                    case DataSignature.ParamsOneUnmanagedMemoryBlock:
                    case DataSignature.ParamsLChannelList:
                    case DataSignature.ParamsChannelLList:
                    case DataSignature.Params_2XlChannelList:
                    case DataSignature.Params_2XlChannelList2Short:
                    case DataSignature.ParamsTwoArrayInt16AndArrayLong32:
                        // These signatures pass every input through unchanged; SetDataBlock
                        // decides which inputs each layout reads.
                        SetDataBlock(type, input1, input2, input3, input4, input5, input6);
                        break;
                    case DataSignature.VarData:
                    case DataSignature.ParamEEReadSpec:
                    case DataSignature.ParamMoreData:
                        // I2C operations, EEPROM read specs and Xilinx segments come ready-made as
                        // one block.
                        SetDataBlock(DataSignature.ParamsOneUnmanagedMemoryBlock, input1);
                        break;
                    case DataSignature.ParamNoParams:
                        break;

                    default:
                        DebugAssertError.Assert0("Assert0()");
                        break;
                }
            }
        }

        public MessageH(ObjectInstanceId target, MessageDataBlock messageDataBlock)
            : this(target, messageDataBlock, messageDataBlock.MessageDetails.DefaultIdentifier)
        {
        }

        /// <summary>
        /// The early return keeps the empty payload set by the chained constructor. Otherwise all
        /// six data-pair elements are passed on, and the signature decides how many of them are
        /// used.
        /// </summary>
        public MessageH(ObjectInstanceId target, MessageDataBlock messageDataBlock, MessageIdentifierType identifier)
            : this(target, identifier, messageDataBlock.MessageDetails.Action)
        {
            if (messageDataBlock.MessageDetails.Data2SendType == DataSignature.ParamNoParams)
                return;

            DataPairs dataPairs = messageDataBlock.GetDataPairs();
            DebugAssertError.Assert(dataPairs != null, "Assert()");

            SetUpElements(messageDataBlock.MessageDetails.Data2SendType, 
                dataPairs.GetRawData(DataPairs.ElementE.OneE),
                dataPairs.GetRawData(DataPairs.ElementE.TwoE),
                dataPairs.GetRawData(DataPairs.ElementE.ThreeE),
                dataPairs.GetRawData(DataPairs.ElementE.FourE),
                dataPairs.GetRawData(DataPairs.ElementE.FiveE),
                dataPairs.GetRawData(DataPairs.ElementE.SixE));
        }

        /// <summary>
        /// Takes up to three payload values, enough for every signature in SetUpElements except the
        /// channel-list layouts that read input4 to input6.
        /// </summary>
        public MessageH(ObjectInstanceId target, MessageIdentifierType sender, ActionType messageType, 
            DataSignature type, object input1, object input2= null, object input3 = null)
            : this(target, sender, messageType)
        {
            SetUpElements(type, input1, input2, input3);
        }


        /// <summary>
        /// Serializes a structured payload into newly allocated unmanaged memory and records it
        /// through SetData. len starts at -1, so an unhandled signature skips SetData and leaves
        /// the earlier payload in place.
        /// </summary>
        void SetDataBlock(DataSignature type, object input1, object input2 = null, object input3=null, object input4=null, object input5=null, object input6=null)
        {
            UnmanagedMemory dataT = null;
            int len = -1;
            DataBlock localBlockData;

            switch (type)
            {
                case DataSignature.ParamsLChannelList:
                case DataSignature.Params_2XlChannelList:
                case DataSignature.Params_2XlChannelList2Short:
                {
                    int n = 0;

                    int unit = Convert.ToInt32(input1);

                    int count = (type == DataSignature.Params_2XlChannelList || type == DataSignature.Params_2XlChannelList2Short) ? 2 : 1;
                    // Each list takes 6 bytes of header (a 4-byte unit and a 2-byte count) plus 2
                    // bytes per channel. With 3 channels, len = 6 + 3*2 = 12.
                    len = 6 + ((InterfaceFactoryNS.CommonTypes.HardwareServerChannelIndex[])input2).Length * 2;

                    if (type == DataSignature.Params_2XlChannelList || type == DataSignature.Params_2XlChannelList2Short)
                    {
                        // The second list is read from input4, and its unit from input3.
                        len += 6 + ((InterfaceFactoryNS.CommonTypes.HardwareServerChannelIndex[])input4).Length * 2;
                    }

                    // The two leading shorts from input5 and input6 add 4 bytes. With lists of 3
                    // and 2 channels, len = 12 + 10 + 4 = 26.
                    if (type == DataSignature.Params_2XlChannelList2Short)
                        len += 4;

                    dataT = new UnmanagedMemory(len);

                    if (type == DataSignature.Params_2XlChannelList2Short)
                    {
                        Marshal.WriteInt16(dataT.PtrToUnmanagedMemory, 0, IPAddress.HostToNetworkOrder(Convert.ToInt16(input5)));
                        Marshal.WriteInt16(dataT.PtrToUnmanagedMemory, 2, IPAddress.HostToNetworkOrder(Convert.ToInt16(input6)));
                        // n is the running write offset. The two shorts sit at offsets 0 and 2, so
                        // the first list starts at 4.
                        n += 4;
                    }                    

                    for (int j = 0;j<count; j++)
                    {
                        InterfaceFactoryNS.CommonTypes.HardwareServerChannelIndex[] hsArray=null;

                        if (j == 0)
                        {
                            hsArray = (InterfaceFactoryNS.CommonTypes.HardwareServerChannelIndex[])input2;
                        }
                        else
                        {
                            unit = Convert.ToInt32(input3);
                            hsArray = (InterfaceFactoryNS.CommonTypes.HardwareServerChannelIndex[])input4;
                        }

                        Marshal.WriteInt32(dataT.PtrToUnmanagedMemory, n, IPAddress.HostToNetworkOrder(unit));
                        // The count is cast to short, so one list can hold at most 32767 channels.
                        Marshal.WriteInt16(dataT.PtrToUnmanagedMemory, n + 4, IPAddress.HostToNetworkOrder((short)hsArray.Length));

                        for (int i=0;i<hsArray.Length;i++)
                        {
                            Marshal.WriteInt16(dataT.PtrToUnmanagedMemory, n + 6 + i*2, IPAddress.HostToNetworkOrder(hsArray[i].Value));
                        }

                        // Moves n past the list just written. In the 26-byte example the second
                        // list begins at 4 + 12 = 16.
                        n += 6 + hsArray.Length * 2;
                    }
                }
                    break;
                case DataSignature.ParamsTwoArrayInt16AndArrayLong32:
                {
                    int [] tArray = (int[])input1;
                    int [] lArray = (int[])input2;

                    // Layout: a 2-byte count, then one 6-byte entry per element, each a short
                    // followed by an int. Three elements give 2 + 18 = 20 bytes.
                    dataT = new UnmanagedMemory(2+tArray.Length*6);

                    Marshal.WriteInt16(dataT.PtrToUnmanagedMemory, 0, IPAddress.HostToNetworkOrder((short)tArray.Length));

                    for (int i=0;i<tArray.Length; i++)
                    {
                        Marshal.WriteInt16(dataT.PtrToUnmanagedMemory, 2 + i * 6, IPAddress.HostToNetworkOrder((short)tArray[i]));
                        // lArray is indexed with tArray's length, so it must have at least as many
                        // elements as tArray.
                        Marshal.WriteInt32(dataT.PtrToUnmanagedMemory, 2 + i * 6 + 2, IPAddress.HostToNetworkOrder(lArray[i]));
                    }

                    len = 2 + tArray.Length * 6;
                }
                    break;
                case DataSignature.ParamsChannelLList:
                 {
                    // Same layout as the previous case, except that the first value of each entry
                    // comes from the channel index Value.
                    InterfaceFactoryNS.CommonTypes.HardwareServerChannelIndex[] tArray = (InterfaceFactoryNS.CommonTypes.HardwareServerChannelIndex[])input1;
                    int[] lArray = (int[])input2;

                    dataT = new UnmanagedMemory(2 + tArray.Length * 6);

                    Marshal.WriteInt16(dataT.PtrToUnmanagedMemory, 0, IPAddress.HostToNetworkOrder((short)tArray.Length));

                    for (int i = 0; i < tArray.Length; i++)
                    {
                        Marshal.WriteInt16(dataT.PtrToUnmanagedMemory, 2 + i * 6, IPAddress.HostToNetworkOrder(tArray[i].Value));
                        Marshal.WriteInt32(dataT.PtrToUnmanagedMemory, 2 + i * 6 + 2, IPAddress.HostToNetworkOrder(lArray[i]));
                    }

                    len = 2 + tArray.Length * 6;
                }                    
                    break;
                case DataSignature.ParamsTwoByte:
                {
                    // These are unboxing casts, so the objects must be boxed bytes; a boxed int
                    // throws InvalidCastException.
                    byte t1 = (byte)input1;
                    byte t2 = (byte)input2;

                    dataT = new UnmanagedMemory(2);

                    Marshal.WriteByte(dataT.PtrToUnmanagedMemory, t1);
                    Marshal.WriteByte(dataT.PtrToUnmanagedMemory, 1, t2);

                    len = 2;
                }                    
                    break;
                case DataSignature.ParamsOneMemoryBlockV2:
                    localBlockData = (DataBlock)input1;
                    // The block is wrapped by pointer and size, and len copies DataSize.
                    dataT = new UnmanagedMemory(localBlockData.DataPtr, localBlockData.DataSize);
                    len = localBlockData.DataSize;  
                    break;
                case DataSignature.ParamsOneUnmanagedMemoryBlock:
                    // The caller's buffer itself becomes VData, and its Size gives the length.
                    dataT = (UnmanagedMemory)input1;
                    len = dataT.Size();
                    break;
                default:
                    break;
            }

            if (len >= 0)
            { 
                // The length is narrowed to short, so a payload over 32767 bytes does not keep its
                // true size.
                SetData(dataT, (short)len);
            }
        }

        /// <summary>
        /// Length says 2 bytes, but VLong keeps the whole int.
        /// </summary>
        public void SetWord16(int value)
        { 
            Length = 2;
            ValueType = DataSignature.ParamInt16;
            VLong = value;
        }

        public void SetLong32(int value)
        {
            Length = 4;
            ValueType = DataSignature.ParamLong32;
            VLong = value;
        }

        public void SetTwo16BitWords(int value, int value2)
        { 
            Length = 4;
            ValueType = DataSignature.ParamsTwoInt16;
            VLong = value;
            VLong2 = value2;
        }

        /// <summary>
        /// Length records 8 bytes, but each value is cast to int, so only its low 32 bits are
        /// stored.
        /// </summary>
        public void SetTwoLongs32(long value, long value2)
        {
            Length = 8;
            ValueType = DataSignature.ParamsTwoLong32;
            VLong = (int)value;
            VLong2 = (int)value2;
        }

        public void SetLongAndShort(int value, int value2)
        {
            // 4 + 2 = 6 bytes. The int goes at offset 0 and the short at offset 4, both in network
            // order.
            Length = (short)(sizeof(int) + sizeof(short));
            UnmanagedMemory dataT = new UnmanagedMemory(Length);

            Marshal.WriteInt32(dataT.PtrToUnmanagedMemory, 0, IPAddress.HostToNetworkOrder(value));        
            Marshal.WriteInt16(dataT.PtrToUnmanagedMemory, 4, IPAddress.HostToNetworkOrder((short)value2));                 // Converts to network order

            SetData(dataT, Length);
        }

        public void SetLChannelList(int value, object channelArray)
        { 
        }

        /// <summary>
        /// Replaces Length, the payload kind and the buffer together, so any scalar layout set
        /// earlier no longer describes the message.
        /// </summary>
        public void SetData(UnmanagedMemory value, short dataLength)
        {
            Length = dataLength;
            ValueType = DataSignature.MacLabDataType;
            VData = value;
        }

        ~MessageH()
        {
            Dispose();
        }

        public void Dispose()
        {
        }
    }
}
