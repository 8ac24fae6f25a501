namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// A MAC algorithm that authenticates whole SNMPv3 messages (msgAuthenticationParameters).
    /// </summary>
    public interface IAuth
    {
        /// <summary>
        /// Number of MAC bytes carried in a message.
        /// </summary>
        int MacLength { get; }

        byte[] ComputeMac(byte[] key, byte[] data);
    }
}
