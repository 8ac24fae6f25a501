namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// A cipher that keeps scoped PDUs private (msgPrivacyParameters carry the salt of the IV).
    /// </summary>
    public interface IConf
    {
        /// <summary>
        /// Cipher block size in bytes, which is also the IV length.
        /// </summary>
        int BlockSize { get; }

        byte[] Encrypt(byte[] key, byte[] iv, byte[] data);

        byte[] Decrypt(byte[] key, byte[] iv, byte[] data);
    }
}
