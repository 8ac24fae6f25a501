/*
 * Names byte-sized codes for the user engine ID, clone source, and authentication and privacy
 * key-change fields.
 */
namespace QuaroFen.SDI.SnmpV3
{
    using QuaroFen.SDI.Snmp;

    internal enum KeyChangeOperation : byte
    {
        usmUserEngineID = 0x01,
        usmUserCloneFrom = 0x04,
        usmUserAuthKeyChange = 0x06,
        usmUserPrivKeyChange = 0x09,
    }
}
