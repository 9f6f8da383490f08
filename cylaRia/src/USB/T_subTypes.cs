using InterfaceFactoryNS.CommonTypes;

namespace cylaRia.USB
{
    /// <summary>
    /// The role of one digital bit in the unit's SBitSrcDesc reply, under the names DigitalInput
    /// reads it by; the codes are those of BitSource.
    /// </summary>
    public enum T_subTypes : byte
    {
        StimMarkTrigBitSrc = (byte)BitSource.StimMarkTrigBitSrc,
        LineTrigBitSrc = (byte)BitSource.LineTrigBitSrc,
        ExternalTtlBitSrc = (byte)BitSource.ExternalTtlBitSrc,
        BitSrcInput = (byte)BitSource.BitSrcInput
    }
}
