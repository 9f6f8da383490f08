using System;
using System.Collections.Generic;
using System.Text;
using SolmeZa;

namespace InterfaceFactoryNS.CommonTypes
{
    /// <summary>
    /// A bit mask whose low ActiveBits bits stand for channels. Enumeration, listing and FlipIndex
    /// look only at those bits; GetBit and SetBit accept any index.
    /// </summary>
    public class BitsClass : ICloneable
    {
        public int Value { get; set; }
        public int ActiveBits { get; set; } // the number of active bits

        public BitsClass()
        {
            Value = 0;
            // Eight active bits by default, so bits 8 and up are ignored when enumerating until
            // ActiveBits is raised.
            ActiveBits = 8;
        }

        public BitsClass( int value)
            : this()
        {
            Value = value; 
        }

        public object Clone()
        {
            // ActiveBits is copied by hand because the value constructor always resets it to 8.
            BitsClass result = new BitsClass(Value);
            result.ActiveBits = ActiveBits;

            return result;
        }

        //Description: Return the number of bits set to one. Return the number of bits set.
        public int Count
        {
            get
            {
                // A parallel bit count. Each step sums neighbouring groups of bits in place, for
                // example 0b1011 becomes 3.
                int v;
                v=Value;
                // With a negative Value the sign bit shifts in as ones during the right shifts.
                // The final mask to six bits still gives a count from 0 to 32.
                unchecked // Supress overflow checks as we may oveflow with edge condition 
                {
                        v = v - ((v >> 1) & 0x55555555);
                        v = (v & 0x33333333) + ((v >> 2) & 0x33333333);
                        v = ((v + (v >> 4)) & 0x0f0f0f0f);
                        v = v + (v >> 8);
                        v = v + (v >> 16);
       
                    return (v & 0x0000003f);
                }
            }
        }

        //Description: Return the value of the bit at a specific index in the bitwise array.
        //Parameters:index -- The location in the bitwise array that wish to retrieve the value from.
        //Returns:A true (1) or false (0) value.
        public bool GetBit(int index)
        {
            // The result is tested with > 0, so with index 31 the shifted bit is the sign bit and
            // the test is always false.
            return (Value & (1 << index)) > 0;
        }

        //Description: Sets the value of a bit in the bitwise array to either true (1) or false (0)
        //Parameters:
        //index -- The location in the bitwise array that wish to set to either true or false.
        //state -- A true (1) or false (0) value to set the array index to.
        public void SetBit(int index, bool state)
        {
            // Set to true by oring with 1
            if (state)
            {
                Value = (Value | (1 << index));
            }
            else // Set to 0 by anding with 1s then flipping the 1 to 0
            {
                Value = (Value & ~(1 << (index)));
            }
        }

        //Description: Returns the flip value of the index passed in.

        //For example, if bit 0 is flipped, it would become bit 7 -- (8 - 0 - 1)
        //Parameters:
        //index -- The index to flip to the symetrical bit.
        //Returns:The flipped bit value.
        public int FlipIndex(int index)
        {
            // Mirrors the index inside the active width. With ActiveBits 8, index 0 gives 7 and
            // index 7 gives 0.
            int returnedValue = (ActiveBits - index - 1);

            DebugAssertError.Assert(returnedValue >= 0 && returnedValue < ActiveBits);

            return (ActiveBits - index - 1);         
        }

        //Description: Sets all values of the bitwise array below the sign bit to true (1).
        public void TurnOnAllBits()
        {
            // Turn all the bits on
            Value = Int32.MaxValue;
        }

        //Description: Lists the display values of the channels whose bits are set, comma separated.
        //Returns:The channel list.
        public string ChannelList()
        {
        	StringBuilder returnedString = new StringBuilder();
        	bool isFirst = true;
        	// Relies on the enumerator below, so only bits under ActiveBits appear, in ascending
        	// order.
        	foreach( VirtualChannelIndex bitIndex in this )
        	{
                if( ! isFirst)
                {
                    returnedString.Append(",");
                }
                returnedString.Append(bitIndex.DisplayValue.ToString());
                isFirst = false;
        	}
        	
        	return returnedString.ToString();
        }
        //Description: Shows what values in the bitwise array are set to true.
        //Returns:The output to the screen.
        public string ExportTextChannelList()
        {
            StringBuilder returnedString = new StringBuilder();
            // last only tells the first set bit from later ones. Every later bit gets a dash, so
            // bits 0, 1 and 3 give "1-2-4".
            int last = -1;
            const string span = "-";
            for (int i = 0; i < ActiveBits; i++)
            {
                if (GetBit(i))
                {
                    if (last < 0)
                    {
                        // Channels are written one-based.
                        returnedString.Append((i + 1).ToString());
                    }
                    else
                    {
                        returnedString.Append(span + (i+1).ToString()); ;
                    }
                    last = i;
                }
            }
            return returnedString.ToString();
        }

        /// <summary>
        /// The class does not implement IEnumerable; foreach finds this method by its pattern. Each
        /// yielded index is the zero-based bit position.
        /// </summary>
        public IEnumerator<VirtualChannelIndex> GetEnumerator()
        {
            for (int position = 0; position < ActiveBits; position++)
            {
                if( GetBit(position) )
                {
                    yield return new VirtualChannelIndex(position);
                }
            }
        }
    }
}
