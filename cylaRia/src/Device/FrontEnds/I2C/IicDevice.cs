using System;
using SolmeZa;

using cylaRia.USB;

namespace cylaRia.Device.FrontEnds.I2C
{
    #region Messages

    // A few common front end messages
    // used by the quadstat, forceplate, etc.
    // Needed to convert an endian swap
    // mostly for block reads and writes
    public class CommonFronendMessages
    {
        public short Swap2Bytes(short input)
        {
            // HostToNetworkOrder swaps byte order only on little-endian hosts, so on a PC 0x1234
            // becomes 0x3412 and swapping twice restores the value.
            return System.Net.IPAddress.HostToNetworkOrder(input);
        }

        public UInt16 Swap2Bytes(UInt16 input)
        {
            // Reinterprets the bits as signed so the library swap can be used; 0xFF00 goes through
            // as -256 and comes back as 0x00FF.
            return (UInt16)System.Net.IPAddress.HostToNetworkOrder((Int16)input);
        }
    }

    // This is the message sent on the I2C bus
    public class IicMessage
    {
        public IicMessage(IicOpType t)
        {
            // Defaults to the lowest device address with no payload, for operations that only need
            // an op type.
            Init(t, DeviceAddressType.KMinDeviceAddress, 0, null);
        }
        public IicMessage(IicOpType t, DeviceNumberType d)
        {
            // A device number is cast directly to an address, so the two enums must share
            // numbering.
            Init(t, (DeviceAddressType)d, 0, null);
        }
        public IicMessage(IicOpType t, DeviceAddressType d)
        {
            Init(t, d, 0, null);
        }
        public IicMessage(IicOpType t, DeviceAddressType d, int howMuch)
        {
            // A larger count is truncated to 16 bits; NBytes here is a size only and Data stays
            // null.
            Init(t, d, (UInt16)howMuch, null);
        }
        public IicMessage(IicOpType t, DeviceAddressType d, byte value)
        {
            Init(t, d, 0, null);
            NBytes = 1;
            Data = new byte[1];
            Data[0] = value;
        }
        public IicMessage(IicOpType t, DeviceAddressType d, byte[] dataPtr)
        {
            // Keeps the caller's array rather than copying it, so later changes to that array
            // reach the message; a null array throws here.
            Init(t, d, (UInt16)dataPtr.Length, dataPtr);
        }

        private void Init(IicOpType t, DeviceAddressType d, UInt16 howMuch, byte[] dataPtr)
        {
            IKind = t;
            Addr = d;
            NBytes = howMuch;
            Data = dataPtr;
        }

        public IicOpType IKind;
        public DeviceAddressType Addr;
        public UInt16 NBytes;
        public byte[] Data;
    }

    // Message to a front end that has a write message
    public abstract class MessageWriteData : CommonFronendMessages
    {
        public abstract UInt32 WriteBlock();
        public abstract int WriteSize();
    }

    // ================ EEDacDevice messages
    public class IiceeMessage : MessageWriteData
    {
        /* Use this constructor for a read */
        public IiceeMessage(
            UInt32 port,
            UInt32 address,
            UInt16 bytes)
        {
            SetPort(port);
            _eeAddr = address;
            _readSize = bytes;
            _isWriteBlock = false;
        }
        /* Use this constructor for a block write */
        public IiceeMessage(
            UInt32 port,
            UInt32 address,
            UInt16 bytes,
            byte[] data)
        {
            SetPort(port);
            _eeAddr = address;
            _writeBlockSize = bytes;
            // Copies only the first bytes entries, so the message no longer depends on the
            // caller's array; data shorter than bytes throws.
            _writeData = new byte[bytes];
            System.Array.Copy(data, _writeData, bytes);
            _isWriteBlock = true;
        }

        public UnmanagedMemory GetDataBlock()
        {
            // Sized to the even-padded USB length, which can be one byte larger than what is
            // written below.
            int size = WriteSize();
            UnmanagedMemory rtnValue = new UnmanagedMemory(size);

            // first do the buffer
            int offset = 0;
            // Only the low byte of the port and of the EEPROM address are sent, so addresses above
            // 255 are truncated.
            rtnValue.AddByte((byte)_port, ref offset);
            rtnValue.AddByte((byte)_eeAddr, ref offset);
            if (_isWriteBlock)
            {
                // the write block has data
                for (int index = 0; index < _writeBlockSize; index++)
                {
                    rtnValue.AddByte(_writeData[index], ref offset);
                }
            }
            else
            {
                // a read will only have a size
                rtnValue.AddInt16((Int16)_readSize, ref offset);
            }
            return rtnValue;
        }

        public override uint WriteBlock()
        {
            return _port;
        }
        public override int WriteSize()
        {
            // A read sends port, address and a two-byte size, four bytes in all; a write sends
            // port, address and the data.
            int usbWriteSize =
                  (_isWriteBlock             
                    ? _writeBlockSize + 2    // port, address and data
                    : 4);                    // port, address and read size

            // USB write size must be even
            usbWriteSize = (usbWriteSize + 1) & ~1;
            return (UInt16)usbWriteSize;    // usb size same as writeBlock
        }
        private UInt16 GetReadDataSize()
        {
            return Swap2Bytes(_readSize);
        }

        void SetPort(UInt32 port)
        {
            // Keeps the high nibble and moves the low three bits up one place, leaving bit 0
            // clear; port 0x25 becomes 0x2A and bit 3 is dropped.
            _port = (port & 0xF0) | ((port & 0x07) << 1);
        }
        UInt32 _port;
        readonly UInt32 _eeAddr;
        readonly UInt16 _readSize;
        readonly byte[] _writeData;
        readonly UInt16 _writeBlockSize;
        readonly bool _isWriteBlock;
    }
    #endregion
}
