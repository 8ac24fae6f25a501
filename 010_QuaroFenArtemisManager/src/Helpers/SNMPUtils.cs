/*
 * Builds SNMPv3 request strings with the SDI.SnmpV3 encoder and holds the engine-id roots, engine
 * ids and user names used for each board revision. Each Build method creates a new SnmpV3
 * instance, configures it with SetConfiguration and then calls buildSnmpMessage, so no keys or
 * identity carry over from one message to the next. The discovery request is built with no
 * configuration and no security. The put and get requests use auth-and-priv with the caller's
 * keys. GetAdminUsername maps a board revision to one of the admin user name constants.
 */
using QuaroFen.ArtemisManager.ExceptionHandling;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.ArtemisManager.Extensions;
using QuaroFen.SDI.SnmpV3;
using QuaroFen.Asn1;

namespace QuaroFen.ArtemisManager.Helpers
{
    public class SNMPUtils
    {
       
        #region Constants
        /// <summary>
        /// max data value that can be stored into Table 0x03, 0x05 (TKDB/ECKDB), the size if asn1 encoded is ~ 64 bytes
        /// </summary>
        public const int MAX_DATA_VALUE_STORAGE_TRANSPORT_LENGTH_IN_BYTES = 64;
        /// <summary>
        /// max data value that can be retrieved from Table 0x03, 0x05 (TKDB/ECKDB), the size if asn1 encoded is ~ 128 bytes
        /// </summary>
        public const int MAX_DATA_VALUE_RETRIEVAL_TRANSPORT_LENGTH_IN_BYTES = 128;


        /// <summary>
        /// Each dotted root ends with a dot, so text appended to it forms further components
        /// without adding a separator. The Stingray loader root extends the base loader root by one
        /// component.
        /// </summary>
        public const string ARTEMIS_SAM_ROOT_ENGINEID_DOT_NAME = "1.3.6.1.4.1.29240.1.1.3.5.15.";  // see SNMP.asn1 / EngineIDRoot
        public const string SNMPLOADER_ROOT_ENGINEID_DOT_NAME = "1.3.6.1.4.1.29240.1.1.3.5.12."; // see SNMP.asn1 / EngineIDRoot

        public const string ARTEMIS_SAM_ROOT_ENGINEID_DOT_NAME_RAPTOR = "1.3.6.1.4.1.29240.1.1.3.5.21."; //See SNMP.asn1 / EngineIDRoot
        public const string SNMPLOADER_ROOT_ENGINEID_DOT_NAME_RAPTOR = "1.3.6.1.4.1.29240.1.1.4.8.20."; // See SNMP.asn1 / EngineIDRoot

        public const string ARTEMIS_SAM_ROOT_ENGINEID_DOT_NAME_STINGRAY = "1.3.6.1.4.1.29240.1.1.3.5.30."; //See SNMP.asn1 / EngineIDRoot
        public const string SNMPLOADER_ROOT_ENGINEID_DOT_NAME_STINGRAY = "1.3.6.1.4.1.29240.1.1.3.5.12.4."; // See SNMP.asn1 / EngineIDRoot


        // refer also to SNMP.asn1 / EngineIDRoot1
        public const string SLE88_GENESIS_ENGINEID = "2B0601040181E438010103050601";
        public const string SLE88_GENESIS_USERNAME = "2B0601040181E4380101040804";

        public const string SLE88_GENESIS_ENGINEID_RAPTOR = "2B0601040181E438010103051401";
        public const string SLE88_GENESIS_USERNAME_RAPTOR = "2B0601040181E438010104081301";

        public const string ST33J_GENESIS_ENGINEID = "2B0601040181E438010103051D01";
        public const string ST33J_GENESIS_USERNAME = "2B0601040181E438010104081501";

        public const string ELBETO_ADMIN_USERNAME = "2B0601040181E438010104080F";
        public const string ELBETO_ADMIN_USERNAME_RAPTOR = "2B0601040181E4380101040814";
        public const string ELBETO_ADMIN_USERNAME_STINGRAY = "2B0601040181E4380101040816";
        public const string ELBETO_ADMIN_ENGINEID_STINGRAY = "2B0601040181E4380101040815";

        // refer also to SNMP.asn1 / EngineIDRoot1
        public const string OEM_ADMIN_ENGINEID = "03010705";
        public const string OEM_ADMIN_USERNAME = "03010704";
       
        public const string STORE_OPERATION_PARTIAL_READ_OID = "03000306";  
        public const string STORE_OPERATION_ATOMIC_UPDATE = "03000309";  
        #endregion

        /// <summary>
        /// Builds a discovery GET with no OID, no value and no security, and only the security
        /// model is chosen by the caller. SetConfiguration gets null in all four slots, so the
        /// request carries no keys, engine id or user name of its own.
        /// </summary>
        public static string BuildSnmpDiscoveryRequest(uint securityModel)
        {
            SDI.SnmpV3.SnmpV3 snmpV3 = new SDI.SnmpV3.SnmpV3();

            snmpV3.SetConfiguration(null, null, null, null);


            // As in an SNMPv3 discovery exchange, the engine's boot count and time are not known
            // yet, so they go out as empty strings. The single zero message id fills both id
            // arguments before securityModel.
            uint noFlags = 0;
            uint emptyMessageId = 0;
            uint emptyRequestId = 0;
            string notUsedEngineBoot = "";
            string notUsedEngineTime = "";

            return snmpV3.buildSnmpMessage(PDUType.GET_REQUEST, "",
                "",
                ProtocolFlags.SECLEVEL_NOAUTHPRIV,
                 emptyMessageId, emptyMessageId,
                 securityModel,
                  noFlags, 
                  emptyRequestId,
                  notUsedEngineBoot,
                  notUsedEngineTime);
             
        }

        /// <summary>
        /// Builds an authenticated, encrypted SET for one OID and value. SetConfiguration takes the
        /// keys first and the identity second (authKey, privKey, engineId, username), which is not
        /// this method's parameter order, so keep that mapping when editing either signature.
        /// </summary>
        public static string BuildPutDataSnmpMessage(   string engineId, 
                                                        string username, 
                                                        string authKey, 
                                                        string privKey,
                                                        string oid,
                                                        string value )
        {
            SDI.SnmpV3.SnmpV3 snmpV3 = new SDI.SnmpV3.SnmpV3();

            snmpV3.SetConfiguration(authKey, privKey, engineId, username);


            return snmpV3.buildSnmpMessage( PDUType.SET_REQUEST,
                                            oid,
                                            value,
                                            ProtocolFlags.SECLEVEL_AUTHPRIV);
        }


        /// <summary>
        /// Follows the same flow as BuildPutDataSnmpMessage but builds a GET with a null value,
        /// since a read sends only the OID.
        /// </summary>
        public static string BuildGetSecuredDataSnmpMessage(string engineId,
                                                        string username,
                                                        string authKey,
                                                        string privKey,
                                                        string oid)
        {
            SDI.SnmpV3.SnmpV3 snmpV3 = new SDI.SnmpV3.SnmpV3();

            snmpV3.SetConfiguration(authKey, privKey, engineId, username);


            return snmpV3.buildSnmpMessage(PDUType.GET_REQUEST,
                                            oid,
                                            null,
                                            ProtocolFlags.SECLEVEL_AUTHPRIV);
        }


        /// <summary>
        /// Maps a board revision to the admin user name constant. RevF and Eureka share the RAPTOR
        /// name, Stingray has its own, and every other revision, Rev5 included, falls back to
        /// ELBETO_ADMIN_USERNAME.
        /// </summary>
        public static string GetAdminUsername(CoreBoardRev coreBoardRev)
        {
            string adminUserName = ELBETO_ADMIN_USERNAME;
            if (coreBoardRev.Value == CoreBoardRev.EnumType.Rev5)
            {
                adminUserName = ELBETO_ADMIN_USERNAME;
            }
            else if (coreBoardRev.Value == CoreBoardRev.EnumType.RevF)
            {
                adminUserName = ELBETO_ADMIN_USERNAME_RAPTOR;
            }
            else if (coreBoardRev.Value == CoreBoardRev.EnumType.Eureka)
            {
                adminUserName = ELBETO_ADMIN_USERNAME_RAPTOR;
            }
            else if (coreBoardRev.Value == CoreBoardRev.EnumType.Stingray)
            {
                adminUserName = ELBETO_ADMIN_USERNAME_STINGRAY;
            }

            return adminUserName;
        }
             
    }
}
