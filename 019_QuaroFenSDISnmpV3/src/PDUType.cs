namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// PDU tags of SNMPv3 (RFC 3416). The second group repeats the request types under the other
    /// names callers use.
    /// </summary>
    public enum PDUType : byte
    {
        GetRequest = 0xA0,
        Response = 0xA2,
        SetRequest = 0xA3,
        GetBulkRequest = 0xA5,
        Report = 0xA8,

        GET_REQUEST = GetRequest,
        GETREQUEST = GetRequest,
        SnmpV3GetRequest = GetRequest,
        SNMP_V3_GET_REQ_MSG = GetRequest,
        SET_REQUEST = SetRequest,
        SET = SetRequest,
        SnmpV3SetRequest = SetRequest,
        SNMP_PDU_SET = SetRequest,
    }
}
