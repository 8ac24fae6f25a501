namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// One variable binding of a received PDU: the OID contents and the contents of its value
    /// (without tag and length).
    /// </summary>
    public class VarBind
    {
        public byte[] Oid { get; set; }

        public byte[] Value { get; set; }
    }
}
