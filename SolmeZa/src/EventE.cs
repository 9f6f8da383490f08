namespace SolmeZa
{
    /// <summary>
    /// What a logged event or failed assertion is about; written to the log by name.
    /// AssertError and AssertErrorE are the same category under the two names the callers use.
    /// </summary>
    public enum EventE
    {
        NoEventE,
        kNoLogEvent,
        AssertError,
        AssertErrorE,
        DataAssert,
        DataCopy,
        Error,
        Warning,
        Exception,
        Mismatch,
        EventLogicError,
        kInternalCodeBreak,
        kUnhandledF,
        kBadDataType,
        kBadParameters,
        Err_diagnostic,
        GeneralDebug,
        TemporyInformtion,
        kMisc,
        Init,
        StaticInit,
        StaticConstructors,
        ConstructionEventsBottomEQ,
        kFactory,
        FactoryCatalogLoadSettings,
        CsContextLibrary,
        CsRalvivoBaseSettings,
        FileSaveRestoreEventEQ,
        UserDeleted,
        WillChange,
        StateRead,
        RunTime,
        Primary,
        Adjust,
        Device,
        DevicesSCANNED,
        FrontEnd,
        HardWare,
        HardWareNotification,
        ET129InstrControl,
        KA2DNagt,
        OutpputStimulator,
        EventSimplerSampler,
        MessageSent,
        InvalidReplyReceivedE,
        eClientSetTargetMessage,
        eReGroupedUsbDevice,
        eUsbRecievedMessageError
    }
}
