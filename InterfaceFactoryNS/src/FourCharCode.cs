/*
 * Packs four characters into an Int32 with the first in the most significant byte, so "ABCD"
 * yields 0x41424344. Input of the wrong size returns -1.
 */
using System;
using System.Linq;



namespace InterfaceFactoryNS
{
    public class FourCharCode
    {
        public static Int32 FourCharCode2Int32(Byte [] input,Int32 offset)
        {
            if ((input == null) ||
                (input.Count() < (offset + 4)))
            {
                return (-1);
            }

            // Copies the four bytes starting at offset, then reuses the four-byte overload.
            Byte [] byteCode = new Byte[4]; // make local copy
            Array.Copy(input, offset, byteCode, 0, 4);
            return (FourCharCode2Int32(byteCode));
        }
        public static Int32 FourCharCode2Int32(Byte[] input)
        {
            if ((input == null) ||
                (input.Count() != 4))
            {
                return (-1);
            }
            Int32 val = 0;
            foreach (Byte x in input)
            {
                Char c = (Char)x;
                Int32 i = System.Convert.ToInt32(c);
                // Each step shifts the total left by 8 and adds the next code, so a first byte of
                // 0x80 or above makes the result negative.
                val = (val << 8) + i;
            }
            return (val);
        }

        public static Int32 FourCharCode2Int32(String input)
        {
            if (input.Length != 4)
            {
                return (-1);
            }
            Char[] chars = input.ToCharArray();
            Int32 val = 0;
            foreach (Char c in chars)
            {
                // A char above 0xFF has more than eight bits, so it spills into the neighbouring
                // byte of the result.
                Int32 i = System.Convert.ToInt32(c);
                val = (val << 8) + i;
            }
            return (val);
        }
    };
}
