using System;

namespace HexAndEnablersLib
{
    class CRC32
    {
        // Kind of a split arithmetic CRC. Uses a 16 position lookup
        // table for dealing with the bytes a nibble at a time.

        static public UInt32 Calc(byte[] data, int startPos, int length)
        {
            UInt32 work = 0xffffffff;
            UInt32[] CRCTable = { 0x00000000, 0x1db71064, 0x3b6e20c8, 0x26d930ac,
                            0x76dc4190, 0x6b6b51f4, 0x4db26158, 0x5005713c,
                            0xedb88320, 0xf00f9344, 0xd6d6a3e8, 0xcb61b38c,
                            0x9b64c2b0, 0x86d3d2d4, 0xa00ae278, 0xbdbdf21c };
            for (int i = startPos; i < (startPos + length); i++)
            {
                byte b = data[i];
                // Low nibble first, then high nibble, as a right-shifting CRC needs; swapping
                // these two lines changes the result.
                work = CRCTable[(work ^ b) & 0x0f] ^ (work >> 4);
                work = CRCTable[(work ^ (b >> 4)) & 0x0f] ^ (work >> 4);
            }
            // Final inversion, unlike ChartCRC.Calc.
            return ~work;

        }
    }
}
