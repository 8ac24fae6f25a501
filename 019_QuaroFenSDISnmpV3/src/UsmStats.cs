/*
 * Assigns byte codes one through six to USM error counters, from unsupported security levels
 * through decryption errors.
 */
namespace QuaroFen.SDI.SnmpV3
{
    using QuaroFen.SDI.Snmp;

    internal enum UsmStats : byte
    {
        UnsupportedSecLevels = 0x01,
        NotInTimeWindows = 0x02,
        UnknownUserNames = 0x03,
        UnknownEngineIDs = 0x04,
        WrongDigests = 0x05,
        DecryptionErrors = 0x06,
    }
}
