namespace InterfaceFactoryNS.CommonTypes
{
    /// <summary>
    /// Role of one digital bit as the unit describes it, one byte per bit: 0 stimulator marker,
    /// 1 mains line trigger, 2 external TTL trigger, 3 digital input, 255 nothing.
    /// </summary>
    public enum BitSource : byte
    {
        StimMarkTrigBitSrc = 0,
        LineTrigBitSrc = 1,
        ExternalTtlBitSrc = 2,
        BitSrcInput = 3,
        NoSrc = 255
    }

    public enum CommentLocationE
    {
        AtSelection,
        InsertAtEnd
    }

    public enum CouplingModeE
    {
        Normal,
        Differential
    }

    public interface CommentsSettingsI
    {
    }

    public interface CommentsSettingsListI
    {
    }
}
