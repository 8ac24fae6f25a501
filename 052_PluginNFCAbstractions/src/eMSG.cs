namespace Plugin.NFC.Abstractions
{
    /// <summary>
    /// Message codes understood by the messenger of the card emulation service.
    /// </summary>
    public enum eMSG
    {
        /// <summary>
        /// Response APDU in the message data under "data" (the service's response message code).
        /// </summary>
        MSG_SENDING = 1
    }
}
