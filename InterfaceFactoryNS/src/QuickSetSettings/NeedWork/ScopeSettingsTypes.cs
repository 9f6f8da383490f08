/*
 * Declares the keys and the contract for reading and writing scope settings one key at a time.
 * GetParameters returns a ScopeSettings_QuickCode for a key. SetParameters stores an untyped
 * object under a key, with the flag defaulting to kQuickNotSetOptionFlag.
 */
namespace InterfaceFactoryNS.QuickSetSettings.NeedWork
{
    public enum ScopeSettings_QuickSetKey
    {
        OverLayMode,
        SubtractionPageEnabled,
        SubtractionPageValue,
        DefaultNumberOfSamplesToBeRecorded,
        MarkerVChannel,
        MarkerSample,
        AverageEnabled,
        DefaultSpeed
    }

    public interface IScopeQuickSetSettings
    {
        ScopeSettings_QuickCode GetParameters(ScopeSettings_QuickSetKey command);
        void SetParameters(ScopeSettings_QuickSetKey command, object item, QuickFlags flag = QuickFlags.kQuickNotSetOptionFlag);
    }

    public delegate void ScopeQuickSetSettingsCallBack();

    public enum OverLayMode
    {
        OverLayOff
    }

    public enum ChannelOptionE
    {
        AnyChannelE
    }

    public enum QuickSet_DataPad_Key
    {
        ClassID,
        FunctionID,
        ChannelOption,
        ChannelSelection,
        ColoumWidth
    }
}
