namespace QuaroFen.ArtemisManager
{
    /// <summary>
    /// Protocol over which the reader's configuration is written.
    /// </summary>
    public enum ConnectionProtocol
    {
        SNMP
    }
}
