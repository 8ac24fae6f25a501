using System;

namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// msgFlags bits of an SNMPv3 message (RFC 3412): authentication, privacy and reportable. The
    /// second group repeats the levels under the other names callers use.
    /// </summary>
    [Flags]
    public enum ProtocolFlags : byte
    {
        SECLEVEL_NOAUTHPRIV = 0x00,
        AUTHENTICATE = 0x01,
        ENCRYPT = 0x02,
        AuthPriv = AUTHENTICATE | ENCRYPT,
        Reportable = 0x04,

        SECLEVEL_AUTHPRIV = AuthPriv,
        PrivAuth = AuthPriv,
        REPORTABLE = Reportable,
        Report = Reportable,
        SNMP_V3_USE_REPORTABLE = Reportable,
    }
}
