namespace Plugin.CommunicationChannel.Abstractions
{
    /// <summary>
    /// Why a link to the reader was lost.
    /// </summary>
    public enum LinkLossStatus
    {
        UNDEFINED,
        LINK_LOST,
        LINK_LOST_BEFORE_TRANSMIT,
        LINK_LOST_HANDLED_BY_APP,
        COMMAND_TRANSMIT_ERROR,
        DEVICE_NOT_REACHABLE,
        UNEXPECTED_SELECT_BY_AID,
        FailedToSend,
        UnexpectedReceive
    }
}
