/*
 * Two serializable enums name SAM chip kinds and SAM states, and each member carries display text
 * through DescriptionAttribute.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;

namespace QuaroFen.Smartcard.Discovery
{
    [Serializable()]
    public enum SAMType
    {
        [Description("Unknown SAM")]
        Unknown_SAM,
        [Description("SLE88 SAM")]
        SLE88_SAM,
        [Description("WIN32 SAM")]
        WIN32_SAM,
        [Description("ST33 SAM")]
        ST33_SAM
    }
    /// <summary>
    /// The state members have explicit values 0 to 4, so their integers stay fixed even if the
    /// members are reordered.
    /// </summary>
    [Serializable()]
    public enum SAMStateType
    {
        [Description("Unknown State")]
        Unknown_State = 0,
        [Description("Virgin State")]
        Virgin_State = 1,
        [Description("MINILOADER")]
        MINILOADER = 2,
        [Description("SNMPLOADER")]
        SNMPLOADER = 3,
        [Description("ARTEMIS_SAM")]
        ARTEMIS_SAM = 4,
    }
}
