using System;
using System.Net;
using System.Runtime.InteropServices;

namespace cylaRia.USB
{
    /// <summary>
    /// A block of unmanaged memory, zeroed, that a payload is written into. The Add methods write
    /// at the offset they are given, big-endian as on the wire, and move the offset past what they
    /// wrote. Each block owns its memory and frees it when it is collected; a block made from an
    /// address copies the bytes found there.
    /// </summary>
    public class UnmanagedMemory
    {
        readonly int _mSize;

        public UnmanagedMemory(int size)
        {
            _mSize = size;
            PtrToUnmanagedMemory = Marshal.AllocHGlobal(size);
            Marshal.Copy(new byte[size], 0, PtrToUnmanagedMemory, size);
        }

        public UnmanagedMemory(IntPtr memory, short size)
            : this(size)
        {
            byte[] bytes = new byte[size];
            Marshal.Copy(memory, bytes, 0, size);
            Marshal.Copy(bytes, 0, PtrToUnmanagedMemory, size);
        }

        ~UnmanagedMemory()
        {
            Marshal.FreeHGlobal(PtrToUnmanagedMemory);
        }

        public IntPtr PtrToUnmanagedMemory { get; private set; }

        public int Size()
        {
            return _mSize;
        }

        public void AddInt32(int value, ref int offset)
        {
            Marshal.WriteInt32(PtrToUnmanagedMemory, offset, IPAddress.HostToNetworkOrder(value));
            offset += sizeof(int);
        }

        public void AddInt16(short value, ref int offset)
        {
            Marshal.WriteInt16(PtrToUnmanagedMemory, offset, IPAddress.HostToNetworkOrder(value));
            offset += sizeof(short);
        }

        public void AddByte(byte value, ref int offset)
        {
            Marshal.WriteByte(PtrToUnmanagedMemory, offset, value);
            offset += 1;
        }

        public void AddByteArray(byte[] bytes, int length, ref int offset)
        {
            Marshal.Copy(bytes, 0, PtrToUnmanagedMemory + offset, length);
            offset += length;
        }

        /// <summary>
        /// Text encoded as little-endian UTF-16 (Encoding.Unicode) is written big-endian, as
        /// MessageBuffer.GetAStringFromaC16Str reads it.
        /// </summary>
        public void AddByteArrayFromUnicode(byte[] unicode, int length, ref int offset)
        {
            for (int i = 0; i + 1 < length; i += 2)
            {
                Marshal.WriteByte(PtrToUnmanagedMemory, offset + i, unicode[i + 1]);
                Marshal.WriteByte(PtrToUnmanagedMemory, offset + i + 1, unicode[i]);
            }
            offset += length;
        }
    }

    /// <summary>
    /// A finished payload block: its bytes, copied from where they were written, and its size.
    /// </summary>
    public class DataBlock
    {
        readonly UnmanagedMemory _mMemory;

        public DataBlock(short size, IntPtr data)
        {
            _mMemory = new UnmanagedMemory(data, size);
            DataSize = size;
        }

        public IntPtr DataPtr { get { return _mMemory.PtrToUnmanagedMemory; } }

        public short DataSize { get; private set; }
    }
}
