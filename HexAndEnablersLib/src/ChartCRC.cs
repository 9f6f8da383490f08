/*
 * Computes a table-driven CRC-32 a byte at a time. The 256-entry table is built on the first Calc
 * call and kept in shared static state.
 */
namespace HexAndEnablersLib
{
    class ChartCRC
    {
        static uint[] gCRC32Table = new uint[256];
        static bool TableInitialised = false;

        static uint BITMASK(uint X) { return (1u << (int)(X)); }

        /// <summary>
        /// Reverses the low b bits of v and leaves any higher bits as they were; for example,
        /// reflect(0x01, 8) gives 0x80.
        /// </summary>
        static uint reflect(uint v, uint b)
        {
            uint i;
            uint t = v;
            for (i = 0; i < b; i++)
            {
                if ((t & 1) != 0)
                {
                    v |= BITMASK((b - 1 - i));
                }
                else
                {
                    v &= ~(BITMASK(b - 1 - i));
                }
                t >>= 1;
            }
            return (v);
        }

        static void InitCRC32Table()
        {
            for (uint i = 0; i < 256; i++)
            {
                uint k;
                // Each entry is built most-significant-bit first with polynomial 0x04C11DB7, then
                // reflected so that Calc can shift right.
                k = reflect(i, 8) << 24;
                for (int j = 0; j < 8; j++)
                {
                    k = ((k & 0x80000000) == 0) ? (k << 1) : (k << 1) ^ 0x04c11db7;
                }
                gCRC32Table[i] = reflect(k, 32);
            }
            TableInitialised = true;
        }

        static public uint Calc(byte[] buf, int start, int nBytes)
        {
            if (!TableInitialised)
            {
                InitCRC32Table();
            }
            uint Crc = 0xffffffff;
            for (int i = start; i < (start + nBytes); i++)
            {
                Crc = (Crc >> 8) ^ gCRC32Table[(Crc ^ buf[i]) & 0xff];
            }
            // The result is returned without the final complement that CRC32.Calc applies.
            return Crc;
        }
    }
}
