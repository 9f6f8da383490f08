/*
 * Holds a selection of virtual channels from one record between a start and an end time. The
 * channels are stored as bits in a BitsClass, and only bits below ActiveBits are examined; the
 * constructor sets ActiveBits to 8. Channels are added one at a time or merged in from another
 * selection, and the first channel added is also kept separately as VChannelFirstSelected.
 * Enumeration and GetRecordChannel both walk the bits in ascending order and build one
 * RecordVChannelIndex per set bit, so the nth channel a caller gets is the nth set bit. Copying
 * goes through CloneSelection, which copies the times, bits, first channel and record, but not
 * DecimalPlace.
 */
using System.Collections.Generic;
using System.Linq;
using SolmeZa;

namespace InterfaceFactoryNS.CommonTypes
{
    // used for any kind of selections. 
    public class SelectionV2C : System.Collections.Generic.IEnumerable<RecordVChannelIndex>
    {
        const double RESET = double.NaN;

        public TimeIndex SelectionStart { get; set; }
        public TimeIndex SelectionEnd { get; set; }
        public RecordIndex Record { get; private set; }
        public int DecimalPlace { get; set; }

        /// <summary>
        /// This is set only while it is still UnSetChannel, so adding later channels never moves
        /// it. Reset puts it back to UnSetChannel.
        /// </summary>
        public VirtualChannelIndex VChannelFirstSelected { get; private set; } // used when checking selection.

        /// <summary>
        /// Gives the same result as GetRecordChannelIndex: the record paired with the first
        /// selected channel only, not with every selected channel.
        /// </summary>
        public RecordVChannelIndex RecordVChannelIndexSelected
        {
            get
            {
                return new RecordVChannelIndex(Record, VChannelFirstSelected, RecordVChannelIndex.ReadWrite);
            }
        }

        public BitsClass ChannelSelected { get; private set; }

        public RecordVChannelIndex GetRecordChannelIndex
        {
            get
            {
                return new RecordVChannelIndex(Record, VChannelFirstSelected, RecordVChannelIndex.ReadWrite);
            }
        }

        /// <summary>
        /// SelectionStart is copied into startCopy before Reset. If TimeIndex is a struct only the
        /// copy is reset, while SelectionEnd.Reset() acts on the property value.
        /// </summary>
        public void Reset()
        {
            var startCopy = SelectionStart;
            startCopy.Reset();
            SelectionEnd.Reset();
            ChannelSelected.Value = 0;
            VChannelFirstSelected = VirtualChannelIndex.UnSetChannel;
            DecimalPlace = StringFormats.NumberOfDecimalPlaces;
            Record = RecordIndex.UnSetRecord;
        }

        /// <summary>
        /// The clone's DecimalPlace keeps the default that Reset gave it, because CloneSelection
        /// does not copy that field.
        /// </summary>
        public SelectionV2C MyClone()
        {
            var clone = new SelectionV2C();
            CloneSelection(this, clone);
            return clone;
        }

        /// <summary>
        /// index counts set bits, not channel numbers. An index past the last set bit leaves
        /// VChannelFirstSelected unchanged and returns false.
        /// </summary>
        public bool SetFirstChannel(int index)
        {
            var found = GetRecordChannel(index);
            if (found == null)
            {
                return false;
            }

            VChannelFirstSelected = found.Channel;

            return true;
        }

        public bool HasSelection
        {
            get
            {
                return (!(ChannelSelected.Value == 0));
            }
        }

        public int Count
        {
            get
            {
                return ChannelSelected.Count;
            }
        }

        public SelectionV2C()
        {
            // ChannelSelected must exist before Reset runs, because Reset writes its Value.
            // ActiveBits 8 limits enumeration and GetRecordChannel to channels 0 to 7.
            ChannelSelected = new BitsClass() {ActiveBits = 8}; // need to convert into Virtual Channels
            Reset();
        }

        public SelectionV2C(SelectionV2C selection)
            : this()
        {
            // Reset has already run through this(), so DecimalPlace stays at its default while
            // every other field is copied from selection.
            NewSelection(selection);
        }

        public SelectionV2C(RecordVChannelIndex vChan, double startSec, double endSec)
            : this(vChan, new TimeIndex(startSec), new TimeIndex(endSec))
        {
        }

        /// <summary>
        /// The result holds a single channel. AddSelection sets that channel's bit and also makes
        /// it the first selected channel.
        /// </summary>
        public SelectionV2C(RecordVChannelIndex vChan, TimeIndex start, TimeIndex end)
            : this()
        {
            AddSelection(vChan.Channel);
            Record         = vChan.Record;
            SelectionStart = start;
            SelectionEnd   = end;
        }



        public void NewSelection(SelectionV2C selection)
        {
            CloneSelection(selection, this);
        }

        /// <summary>
        /// The order matters only in part: to.ChannelSelected.Value is written first, then
        /// to.ChannelSelected is replaced by whatever from.ChannelSelected.Clone() returns. After
        /// that, the earlier assignment only affected the instance that to held before.
        /// </summary>
        public static void CloneSelection(SelectionV2C from, SelectionV2C to)
        {
            to.SelectionStart = from.SelectionStart;
            to.SelectionEnd = from.SelectionEnd;
            to.ChannelSelected.Value = from.ChannelSelected.Value;
            to.VChannelFirstSelected = from.VChannelFirstSelected;
            to.Record = from.Record;
            to.ChannelSelected = (BitsClass)(from.ChannelSelected.Clone());
        }

        /// <summary>
        /// Returns the index-th set bit as a channel of Record. Example: with bits 1, 3 and 4 set,
        /// index 0 gives channel 1, index 1 gives channel 3 and index 2 gives channel 4. Index 3,
        /// or any negative index, matches nothing and returns null.
        /// </summary>
        public RecordVChannelIndex GetRecordChannel(int index)
        {
            var count = 0;

            RecordVChannelIndex record = null;

            for (var i = 0; i < ChannelSelected.ActiveBits; i++)
            {
                if (ChannelSelected.GetBit(i))
                {
                    if (count == index)
                    {
                        record = new RecordVChannelIndex(Record, new VirtualChannelIndex(i), RecordVChannelIndex.ReadWrite);
                        break;
                    }

                    count++;
                }
            }

            return record;
        }

        /// <summary>
        /// Splits out one channel as its own selection, with the same record, start and end.
        /// Returns null for an index past the last set bit.
        /// </summary>
        public SelectionV2C CreateNewSelection(int index)
        {
            var found = GetRecordChannel(index);
            if (found == null)
            {
                return null;
            }

            return new SelectionV2C( found, SelectionStart, SelectionEnd);
        }

        /// <summary>
        /// The first call on an empty selection also fixes VChannelFirstSelected; later calls only
        /// set a bit. Adding a channel that is already set changes nothing.
        /// </summary>
        public void AddSelection( VirtualChannelIndex channel)
        {
            DebugAssertError.Assert(channel.Valid(),"Assert()");

            if (VChannelFirstSelected == VirtualChannelIndex.UnSetChannel)
            {
                VChannelFirstSelected = new VirtualChannelIndex(channel.Value);
            }

            ChannelSelected.SetBit(channel.Value, true);
        }

        /// <summary>
        /// If this selection has no first channel yet, it first takes over the other selection's
        /// times, record, bits and first channel. Otherwise it keeps its own times and record, and
        /// the other selection's channel bits are only OR-ed in, even when that selection belongs
        /// to a different record.
        /// </summary>
        public void AddSelection(SelectionV2C selectionV2C)
        {
            if (VChannelFirstSelected == VirtualChannelIndex.UnSetChannel)
            {
                NewSelection( selectionV2C );
            }
            foreach (var vchan in selectionV2C)
            {
                ChannelSelected.SetBit(vchan.Channel.Value,true); 
            }
        }

        /// <summary>
        /// An invalid channel trips the debug assert and then returns false without reading any
        /// bit.
        /// </summary>
        public bool HasChannelSelected(VirtualChannelIndex chan)
        {
            DebugAssertError.Assert(chan.Valid(),"Assert()");
            if (!chan.Valid())
            {
                return false;
            }

            return ChannelSelected.GetBit(chan.Value);
        }

        //
        // Summary:
        //     Returns an enumerator that iterates through the collection.
        //
        // Returns:
        //     A System.Collections.Generic.IEnumerator<T> that can be used to iterate through
        //     the collection.
        public IEnumerator<RecordVChannelIndex> GetEnumerator()
        {
            // The enumeration is lazy: bits and Record are read as the caller iterates, so changes
            // made during a foreach are seen. Channels come in ascending order.
            for (var i = 0; i < ChannelSelected.ActiveBits; i++ )
            {
                if( ChannelSelected.GetBit( i ))
                {
                    yield return new RecordVChannelIndex( Record, new VirtualChannelIndex( i ),RecordVChannelIndex.ReadWrite );
                }
            }
        }

        /// <summary>
        /// The non-generic enumerator forwards to the typed one, so both yield the same sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
