/*
 * Event data for a received reading: time, channel, a single value, value arrays and digital
 * words.
 */
using System;

namespace InterfaceFactoryNS
{
    public class DataReceivedEventArgs : EventArgs
    {
        public TimeSpan Time { get; set; }
        public int Chan { get; set; }
        public double Value { get; set; }
        public double[] Values { get; set; }
        public UInt16[] DigatalValues { get; set; }
    }
}
