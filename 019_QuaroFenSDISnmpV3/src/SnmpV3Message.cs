using System.Collections.Generic;
using QuaroFen.SDI.SnmpV3.Helpers;

namespace QuaroFen.SDI.SnmpV3
{
    /// <summary>
    /// The parts of a received SNMPv3 message that its scoped PDU carries.
    /// </summary>
    public class SnmpV3Message
    {
        public PDUType PduType { get; set; }

        public byte[] ContextEngineID { get; set; }

        public ErrorStatus ErrorStatus { get; set; }

        public List<VarBind> VarBinds { get; set; }
    }
}
