/*
 * Member values equal the wire numbers, so SnmpV3 casts a parsed INTEGER straight to this type; a
 * number outside 0 to 18 yields an unnamed value rather than an exception.
 */
namespace QuaroFen.SDI.SnmpV3.Helpers
{
    /// <summary>
    /// error-status values of an SNMP PDU (RFC 3416).
    /// </summary>
    public enum ErrorStatus
    {
        NoError = 0,
        TooBig = 1,
        NoSuchName = 2,
        BadValue = 3,
        ReadOnly = 4,
        GenErr = 5,
        NoAccess = 6,
        WrongType = 7,
        WrongLength = 8,
        WrongEncoding = 9,
        WrongValue = 10,
        NoCreation = 11,
        InconsistentValue = 12,
        ResourceUnavailable = 13,
        CommitFailed = 14,
        UndoFailed = 15,
        AuthorizationError = 16,
        NotWritable = 17,
        InconsistentName = 18,
    }
}
