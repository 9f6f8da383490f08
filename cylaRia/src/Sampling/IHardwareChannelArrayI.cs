/*
 * Indexed channel list: AddChannel takes a channel with its instance id, speed and a flag, and
 * Count and GetChanAtIndex read it back by position.
 */
using cylaRia.USB;
using InterfaceFactoryNS.CommonTypes;

namespace cylaRia.Sampling
{
    public interface IHardwareChannelArrayI
    {
        void AddChannel(HardwareClientChannelIndex chan, ObjectInstanceId oId, ECorderSpeed speed, bool anaglog);
        int Count();
        HardwareClientChannelIndex GetChanAtIndex(int index);
    }
}
