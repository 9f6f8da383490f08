/*
 * Wraps a small message payload whose kind is fixed by the constructor chosen: one long, two
 * longs, two ints, two bytes, or an int with a channel array. Each getter names the kinds it
 * accepts and calls CheckType, which raises a debug assertion when the stored kind is not among
 * them. The getter then returns the stored value narrowed to its own type.
 */
using System;
using SolmeZa;


namespace InterfaceFactoryNS
{

    public class MessageData
    {

        public enum DataPairsE 
         {
            NoSetE,
            OneLongE, // only use upper value
            TwoLongE,   // use elements 1 & two (Block Specifier and File size)
            TwoByteE,     // use elements 1 & two    (joystick pos index - from stim config pack)
            TwoShortE,    // use elements 1 & two    ( Lower index  and Upper Index)
            ChannelList,  // Array of channel numbers
            ChannelAndObjectList  // Channel List and user data
        }

        /// <summary>
        /// Also allowed for ChannelList, where element 1 holds the int passed along with the
        /// channel array.
        /// </summary>
        public long GetElementLong1()
        {
            CheckType( DataPairsE.OneLongE, DataPairsE.TwoLongE , DataPairsE.ChannelList );
            return MElement1;
        }
        public long GetElementLong2()
        {
            CheckType( DataPairsE.TwoLongE);
            return MElement2;
        }

        public int GetElementShort1()
        {
            CheckType( DataPairsE.TwoShortE, DataPairsE.OneLongE, DataPairsE.ChannelList  );
            return (int)MElement1;
        }

        public int GetElementShort2()
        {
            CheckType( DataPairsE.TwoShortE);
            return (int)MElement2;
        }

        public byte GetElementByte1()
        {
            CheckType( DataPairsE.TwoByteE);
            return (byte)MElement1;
        }

        public byte GetElementByte2()
        {
            CheckType( DataPairsE.TwoByteE);
            return (byte)MElement2;
        }
		public int[] GetChanList()
        {
            CheckType(DataPairsE.ChannelList , DataPairsE.ChannelAndObjectList);
            return _mChans;
        }

        /// <summary>
        /// Passes when _mType equals any of up to three accepted kinds; NoSetE in type2 or type3
        /// means no further kind and never matches. GetElementShort1 on a OneLongE payload passes
        /// through type2, while GetElementByte1 on it asserts.
        /// </summary>
        private void CheckType( DataPairsE type, DataPairsE type2 = DataPairsE.NoSetE,  DataPairsE type3 = DataPairsE.NoSetE )
        {
            // Runtime check of type
            if ( type != _mType)
            {
                if ( type2 != _mType || type2 == DataPairsE.NoSetE)
                { 
                    if ( type3 == DataPairsE.NoSetE || type3 != _mType)
                    {
                        DebugAssertError.Assert0( "Assert0()" );
                    }
                }
            }
        }

        private long MElement1 { get; set;  }
        private long MElement2 { get; set; }

        /// <summary>
        /// Null unless the channel-list constructor ran.
        /// </summary>
        private readonly int[] _mChans;
        private readonly DataPairsE _mType;
            
        public DataPairsE DataType()
        {
            return _mType;
        }



        /// <summary>
        /// The constructor picked by the compile-time argument types sets the kind: a single long
        /// gives OneLongE, two longs TwoLongE, two ints TwoShortE and two bytes TwoByteE.
        /// </summary>
        public MessageData(long element1)
        {
            _mType = DataPairsE.OneLongE;
            MElement1 = element1;
        }

        public MessageData(long element1, long element2)
        {
            _mType = DataPairsE.TwoLongE;
            MElement1 = element1;
            MElement2 = element2;
        }

       
        public MessageData(int element1, int element2)
        {
            _mType = DataPairsE.TwoShortE;
            MElement1 = element1;
            MElement2 = element2;

        }
       public MessageData(byte element1, byte element2)
        {
            _mType = DataPairsE.TwoByteE;
            MElement1 = element1;
            MElement2 = element2;
        }

        public MessageData(int element1, int[] chan)
        {
            _mType = DataPairsE.ChannelList;
            MElement1 = element1;
            _mChans = chan;
        }

  
    }
}
