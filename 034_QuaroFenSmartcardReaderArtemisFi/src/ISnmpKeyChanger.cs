/*
 * Sets the contract for SNMP key changes made through a SAM. The overloads differ in whether the
 * caller gives the starting engine ID and user name, and whether the final engine ID comes back
 * through an out parameter.
 */
using QuaroFen.Smartcard.CardEdge.Artemis;

namespace QuaroFen.Smartcard.Reader.Artemis.Firmware {
    public interface ISnmpKeyChanger {
        void DoKeyChange(SamWithSnmpSupport samWithSnmpSupport,
                                           string keyrollMessage, KeyChangeInfo keyChangeInfo);
        void DoKeyChange(SamWithSnmpSupport samWithSnmpSupport,
                                           string keyrollMessage, KeyChangeInfo keyChangeInfo,
                                           out string finalEngineID);
        void DoKeyChange(SamWithSnmpSupport samWithSnmpSupport,
                                           string keyrollMessage, KeyChangeInfo keyChangeInfo,
                                           string startEngineID, string startUserName,
                                           out string finalEngineID);
        /// <summary>
        /// Builds the key-roll message string from the key change info, the starting engine ID and
        /// user name, and the final engine ID.
        /// </summary>
        string ObtainKeyrollMessage(KeyChangeInfo keyChangeInfo, string startEngineID,
                                           string startUserName, string finalEngineID);
    }
}
