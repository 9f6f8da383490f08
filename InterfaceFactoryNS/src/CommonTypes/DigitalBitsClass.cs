/*
 * Wraps a 16-bit word in BitsClass; BitSet treats its int argument as a mask, not a bit position.
 */
using System;

namespace InterfaceFactoryNS.CommonTypes
{
    public class DigitalBitsClass : BitsClass
    {
        //
        // Constructor
        //
        public DigitalBitsClass(UInt16 bits)
            : base(bits)
        {
        }

        public bool BitSet(int index)
        {
            // Because index is used as a mask, passing 4 tests bit 2 and passing 6 is true if
            // either bit 1 or bit 2 is set.
            return ((Value & index) > 0);
        }
    }
}
