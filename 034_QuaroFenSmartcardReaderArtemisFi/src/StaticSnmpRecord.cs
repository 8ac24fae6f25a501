/*
 * An immutable pair of an SNMP message and its expected status. Both are set only through the
 * constructor.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Firmware {
    public class StaticSnmpRecord {

        public string Message { get; private set; }

        public string ExpectedStatus { get; private set; }

        public StaticSnmpRecord(string message, string expectedStatus) {
            Message = message;
            ExpectedStatus = expectedStatus;
        }
    }
}
