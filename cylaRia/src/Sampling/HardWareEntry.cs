/*
 * Holds one hardware channel's sampling settings: its channel index, its remote input object ID,
 * whether the input is analog, and a current sampling speed that can differ from the speed it was
 * created with.
 */
using cylaRia.USB;
using InterfaceFactoryNS.CommonTypes;


namespace cylaRia.Sampling
{
    /// <summary>
    /// Object to hold the hardware entry info
    /// </summary>
    public class HardWareEntry
    {
        public HardwareClientChannelIndex ChannelList { get; private set; }
        public ObjectInstanceId RemoteTInputObjectIDs { get; private set; }
        public ECorderSpeed SamplingSpeed { get; set; }
        public ECorderSpeed SamplingSpeedBase { get; private set; }
        public bool AnalogInput { get; private set; }

        public HardWareEntry(HardwareClientChannelIndex chan, ObjectInstanceId oId, ECorderSpeed speed, bool anaglog = true)
        {
            ChannelList = chan;
            RemoteTInputObjectIDs= oId;
            SamplingSpeed = speed;
            // Both speeds start equal. Only SamplingSpeed has a public setter, so
            // SamplingSpeedBase keeps the construction value after the speed is changed.
            SamplingSpeedBase = speed;
            AnalogInput = anaglog;
        }
    }
}
