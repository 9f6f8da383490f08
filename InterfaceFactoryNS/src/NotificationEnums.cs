namespace InterfaceFactoryNS
{
    /// <summary>
    /// Sender and receiver of an EventMessageV2. NotificationCenterV2 keeps one handler slot per
    /// value, so the values run 0..N-1 with no gaps; ClassIdAll reaches every slot.
    /// </summary>
    public enum ClassId
    {
        ClassIdAll,
        EveryOneE,
        PowerLabPortal,
        ECorderPortalMB,
        ManagementLayerE,
        UserWindow,
        SignalController,
        CReceptorNotifier,
        C4DAverage,
        InternalCommunications
    }

    public enum MessageId
    {
        NotSetE,
        RefreshOpenMenuItems,
        PowerLabSetupChanged,
        StoppedScan,
        SaveFileNow,
        HOST_STATUS,
        ECORDER_FOUND,
        GraphInvalidE,
        MarkerMovedE,
        DoTrigger
    }

    /// <summary>
    /// Tells the receiver how to read MessageData or MessageData2.
    /// </summary>
    public enum PayLoadType
    {
        None,
        NoData,
        String,
        ECorderState,
        RecordChannel
    }

    /// <summary>
    /// The queue a message goes to: MainThreadE (also spelt MainThread and PrimaryWindowsThread)
    /// is handled on the UI thread, every other value on the background thread.
    /// </summary>
    public enum RalvivoThreadsV2
    {
        MainThreadE,
        MainThread = MainThreadE,
        PrimaryWindowsThread = MainThreadE,
        MainRalvivoThreadE,
        TriggersV2,
        none
    }

    /// <summary>
    /// State of the recording unit, carried with PayLoadType.ECorderState.
    /// </summary>
    public enum ECorderState
    {
        Connected
    }
}
