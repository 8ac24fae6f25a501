namespace Plugin.CommunicationChannel.Abstractions
{
    /// <summary>
    /// Link over which the phone talks to a reader.
    /// </summary>
    public enum DeviceCommunicationType
    {
        BLE,
        NFC,
        USB,
        SERIALPORT,
        Serial,
        Uart,
        Keyboard,
        LEGACY
    }
}
