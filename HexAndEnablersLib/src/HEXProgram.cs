using System;
using System.Collections.Generic;

namespace HexAndEnablersLib
{
    public class HEXProgram
    {
        public byte[] Image;
        public List<MemoryBlock> Blocks;
        private UInt32 Signature;

        public class MemoryBlock
        {
            public UInt32 Address;
            public byte[] Data;
            /// <summary>
            /// Joins only when the new data touches this block's start or end; overlapping or
            /// gapped data returns false and becomes its own block. The sums are done in long, so
            /// they do not wrap.
            /// </summary>
            public bool Merge(UInt32 address, byte[] data)
            {
                // Is the new data immediately in front of or behind this block?
                int ourLength = Data.Length;
                int dataLength = data.Length;
                if ((Address + ourLength) == address)
                {
                    // Add to rear of block.
                    Array.Resize(ref Data, ourLength + dataLength);
                    data.CopyTo(Data, ourLength);
                    return true;
                }
                else if ((Address - dataLength) == address)
                {
                    // Add to front of block
                    byte[] newdata = new byte[ourLength + dataLength];
                    data.CopyTo(newdata, 0);
                    Data.CopyTo(newdata, dataLength);
                    Data = newdata;
                    Address -= (uint)dataLength;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public HEXProgram(UInt32 sig)
        {
            Signature = sig;
            Blocks = new List<MemoryBlock>();
            Image = null;
        }

        public void AddBlock(UInt32 address, byte[] newdata)
        {
            // Any change drops a built image; CreateImage_A or CreateImage_B must run again.
            Image = null;
            foreach (MemoryBlock m in Blocks)
            {
                // Only the first matching block is extended; two blocks that a merge leaves
                // adjacent stay separate.
                if (m.Merge(address, newdata))
                {
                    return;
                }
            }
            // Nothing to merge with
            Blocks.Add(new MemoryBlock() { Address = address, Data = newdata });
            SortBlocks();
        }

        public void SortBlocks()
        {
            Blocks.Sort((a, b) => { return a.Address == b.Address ? 0 : a.Address > b.Address ? 1 : -1; });
        }

        public int TotalBytes
        {
            get
            {
                int total = 0;
                foreach (MemoryBlock m in Blocks)
                {
                    total += m.Data.Length;
                }
                return total;
            }
        }

        /// <summary>
        /// Little-endian: 0x12345678 is stored as 78 56 34 12.
        /// </summary>
        static void SetUInt32(byte[] array, int position, UInt32 val)
        {
            array[position] = (byte)(val & 0xff);
            array[position + 1] = (byte)((val >> 8) & 0xff);
            array[position + 2] = (byte)((val >> 16) & 0xff);
            array[position + 3] = (byte)((val >> 24) & 0xff);
        }

        // This one matches the microcontroller boot
        public void CreateImage_B()
        {
            // Form the firmware into one chunk.
            // Firmware: 4-byte signature, 4-byte checksum, followed by block of
            //           4-byte address, 4-byte length, data.
            // A chunk can be divided into blocks.
            SortBlocks();
            // Header 8 bytes plus 8 per block: blocks of 16 and 4 bytes give 8 + 16 + 20 = 44.
            Image = new byte[8 + (Blocks.Count * 8) + TotalBytes];
            SetUInt32(Image, 0, Signature);
            int p = 8;
            foreach (MemoryBlock m in Blocks)
            {
                SetUInt32(Image, p, m.Address);
                SetUInt32(Image, p + 4, (uint)m.Data.Length);
                m.Data.CopyTo(Image, p + 8);
                p += 8 + m.Data.Length;
            }
            // The checksum covers everything after itself, not the signature.
            SetUInt32(Image, 4, CRC32.Calc(Image, 8, Image.Length - 8));
        }

        // This one wants a delimiter at the end
        public void CreateImage_A()
        {
            // Form the image into one chunk.
            // Firmware: 4-byte signature, 4-byte checksum, followed by block of
            //           4-byte address, 4-byte length, data.
            // A chunk can be divided into blocks.
            Blocks.Sort((a, b) => { return a.Address.CompareTo(b.Address); });
            // Eight extra bytes for the closing entry of address 0xffffffff and length 0.
            Image = new byte[8 + (Blocks.Count * 8) + TotalBytes + 8];
            SetUInt32(Image, 0, Signature);
            int p = 8;
            foreach (MemoryBlock m in Blocks)
            {
                SetUInt32(Image, p, m.Address);
                SetUInt32(Image, p + 4, (uint)m.Data.Length);
                m.Data.CopyTo(Image, p + 8);
                p += 8 + m.Data.Length;
            }

            SetUInt32(Image, p, 0xffffffff);
            SetUInt32(Image, p + 4, 0);
            p += 8;

            SetUInt32(Image, 4, CRC32.Calc(Image, 8, Image.Length - 8));
        }

        public void MakeImageEvenLength()
        {
            if (Image.Length % 2 == 1)
            {
                Array.Resize(ref Image, Image.Length + 1);
                // The zero pad byte sits inside the checksum range, so the checksum is recomputed.
                SetUInt32(Image, 4, CRC32.Calc(Image, 8, Image.Length - 8));
            }
        }

        public void ByteSwap()
        {
            // Needs an even length, otherwise Image[i + 1] runs past the end; 01 02 03 04 becomes
            // 02 01 04 03.
            for (int i = 0; i < Image.Length; i += 2)
            {
                byte x = Image[i];
                Image[i] = Image[i + 1];
                Image[i + 1] = x;
            }
        }
    }
}
