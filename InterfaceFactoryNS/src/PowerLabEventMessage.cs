namespace InterfaceFactoryNS
{
    public enum PowerLabUpdateEvent
    {
        PowerlabEventUpdate,
        PowerlabUpdateComplete
    }

    public enum Error
    {
        NoErrorE,
        GeneralError
    }

    /// <summary>
    /// Start-up progress of the recording unit for the start-up dialog (CReceptorNotifier): the
    /// text goes out as HOST_STATUS, and the completing message also carries the Connected state;
    /// an error is told by its text.
    /// </summary>
    public class PowerLabEventMessage : EventMessageV2
    {
        public PowerLabEventMessage(PowerLabUpdateEvent updateEvent, string message, Error error, RalvivoThreadsV2 nMt)
            : base(ClassId.ECorderPortalMB, ClassId.CReceptorNotifier, nMt, MessageId.HOST_STATUS, PayLoadType.String, message,
                updateEvent == PowerLabUpdateEvent.PowerlabUpdateComplete ? PayLoadType.ECorderState : PayLoadType.None,
                updateEvent == PowerLabUpdateEvent.PowerlabUpdateComplete ? (object)ECorderState.Connected : null)
        {
        }
    }
}
