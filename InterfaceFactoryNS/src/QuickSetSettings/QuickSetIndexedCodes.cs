using System;

using InterfaceFactoryNS.CommonTypes;

//GENERAL RULES IF YOU NEED A CLASS IN INTERFACEFACTORY BUT DONT WANT TO PUT IN THERE
//YOU CAN PLACE IT IN THIS FILE AND IT WILL BE REFENCED AGAIN

namespace InterfaceFactoryNS.QuickSetSettings
{
    /// <summary>
    /// A QuickSetCode that also carries the record virtual channel it applies to.
    /// </summary>
    public class QuickSetVirtualChannelCode<KEY> : QuickSetCode<KEY>
    {
        public RecordVChannelIndex RChan { get; set; }
        public QuickSetVirtualChannelCode(
            RecordVChannelIndex chan, 
            KEY command, object value = null, QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
            : base(command, value, flags)
        {
            RChan = chan;
        }
    }

    /// <summary>
    /// This is used in many places, to identify different bits of data, 
    /// possibly key off a unit index, returned by the stimulator, or a virtual channel entered
    /// by a user in a quick set.
    /// </summary>
    /// <typeparam name="KEY"></typeparam>
    public class QuickSetCodeWithIndex<KEY> : QuickSetCode<KEY>
    {
        /// <summary>
        /// Uses the channel number of index as the integer Index.
        /// </summary>
        public QuickSetCodeWithIndex(RecordVChannelIndex index, KEY command, object value = null, 
            QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
            : this (index.Channel.Value,command, value, flags)
        {
        }

        public VirtualChannelIndex IndexVChan
        {
            // Narrows Index to short; a value of -1 (no index) turns into channel -1.
            get { return new VirtualChannelIndex((short)Index); }
            set { Index = value.Value; }
        }

        public QuickSetCodeWithIndex(int index, KEY command, object value = null, 
            QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
            : base(command, value, flags)
        {
            Index = index;
        }

        public QuickSetCodeWithIndex(KEY command, object value = null, 
            QuickFlags flags = QuickFlags.kQuickNotSetOptionFlag)
            : base(command, value, flags)
        {
            // -1 means the code is keyed to no unit or channel.
            Index = -1;
        }
        public int Index { get; set; }
    }
}
