namespace QuaroFen
{
    public static partial class Constants
    {
        /// <summary>
        /// Reader message header (hex) that routes a framed APDU from the host (2) to the SAM
        /// processor node (40) with the reply back to the host; priority, timeout and secure
        /// channel id are zero. The APDU follows as an OCTET STRING.
        /// </summary>
        public const string SNMPLOADER_FRAMING_BEGIN = "022802000000";

        /// <summary>
        /// SNMP loader APDU headers (CLA INS P1 P2): a part of an SNMP request, its last part,
        /// and the read of a part of the reply (with Le 00). The request APDUs take Lc and the
        /// data after the header.
        /// </summary>
        public const string SNMPLOADER_SET_PART_OF_DATA = "80E20000";
        public const string SNMPLOADER_SET_LAST_PART_OF_DATA = "80E28000";
        public const string SNMPLOADER_GET_PART_OF_DATA = "80CA000000";

        /// <summary>
        /// APDU header (CLA INS P1 P2) that sets the encrypted Genesis keys; Lc and the keys
        /// follow.
        /// </summary>
        public const string SNMPLOADER_SET_COMMAND = "80D80000";

        /// <summary>
        /// Status words of the reply read: the whole answer is pending, or a part of it is.
        /// </summary>
        public const string SNMPLOADER_GET_ANSW_SW1SW2 = "6310";
        public const string SNMPLOADER_GET_PART_ANSW1SW2 = "6311";

        public static partial class Artemis
        {
            /// <summary>
            /// Status word of a successful APDU.
            /// </summary>
            public const string ARTEMIS_OPERATION_SUCCESS_APDU = "9000";

            /// <summary>
            /// APDU asking the SAM application for its type and version.
            /// </summary>
            public const string ARTEMIS_VERSION_APDU = "F000000000";

            /// <summary>
            /// APDU that makes the SAM switch back to its miniloader.
            /// </summary>
            public const string ARTEMIS_DEPRECATED_SWITH_TO_MINILOADER = "A0000000";

            /// <summary>
            /// APDU header (CLA INS P1 P2 Lc) that switches the test private key on or off; the
            /// on or off byte follows.
            /// </summary>
            public const string ARTEMIS_SET_TEST_MODE = "80F0000001";

            /// <summary>
            /// A reader message is carried to a SAM on a PC/SC reader in this APDU: the prefix
            /// (CLA INS P1 P2), Lc, the message and the suffix (Le).
            /// </summary>
            public const string ARTEMIS_APDU_COMMAND_PREFIX = "80200000";
            public const string ARTEMIS_APDU_COMMAND_SUFFIX = "00";

            /// <summary>
            /// The two halves of the status word "4211": the SAM was busy and the command has to
            /// be sent again.
            /// </summary>
            public const string ARTEMIS_DEPRECATED_ERR01 = "42";
            public const string ARTEMIS_DEPRECATED_ERR02 = "11";

            /// <summary>
            /// BER tags (hex) of the message choices: a SAM command, an error response, a
            /// response and a second SAM response.
            /// </summary>
            public const string ARTEMIS_ASN1_CPORT = "A0";
            public const string ARTEMIS_ERROR_ASN1_CPORT = "BE";
            public const string ARTEMIS_ASN1_RAPDU_TAG = "BD";
            public const string ARTEMIS_ASN1_ID_TAG = "B3";

            /// <summary>
            /// SAM MIB object identifiers (hex): persistent memory usage, the reset of the
            /// internal store and the use of the test private key.
            /// </summary>
            public const string ARTEMIS_MIB_ID_META_DATA_USAGE_PERSISTENT_VALUES = "2B0601040181E438010105010201";
            public const string ARTEMIS_MIB_ID_RESET_INTERNAL_STORE = "2B0601040181E438010105010301";
            public const string ARTEMIS_MIB_ID_USE_TEST_PRIVATE_KEY_VALUE = "2B0601040181E438010105010401";

            public const string UNKNOWN_APPLICATION = "Unknown application on the SAM, status word: ";
            public const string UNDEFINED_SAM_ERROR = "Undefined SAM error, status word: ";
            public const string SAM_ERROR_RESPONSE = "SAM error response {0}, data: {1}";
            public const string EMPTY_RESPONSE = "The SAM answered with an empty response.";
            public const string ARTEMIS_FATAL_ERROR = "Fatal error in the SAM exchange.";
            public const string NO_CARD_FOUND = "No card found.";
            public const string SCAN_FAIL_NO_TAG = "Card tracking failed: no tag.";
            public const string RESPONSE_NO_DATA = "The response holds no data.";
            public const string UNEXPECTED_RESPONSE = "Unexpected response: ";
            public const string UNEXPECTED_NON_EMPTY_RESPONSE = "Unexpected non empty response ";
            public const string UNEXPECTED_RESPONSE_ASN1_TAGGING = "Unexpected ASN.1 tagging of the response.";
            public const string FROM_TERMINATE_SECURE_CHANNEL = " from the secure channel confirmation.";
            public const string OPENNESTEDSECURECHANNELS = "This secure channel is already open.";
            public const string OPENSECURECHANNELERROR = "Opening the secure channel failed.";
            public const string CLOSESECURECHANNELERROR = "Closing the secure channel failed.";
            public const string ERR_MSG_INJECT_LAMBDA = "This SAM needs an SnmpEncryptionService.";
            public const string ARTEMIS_DEPRECATED_REPLAY_COMMAND = "SAM reported error 4211: the command is sent again.";
            public const string ARTEMIS_DEPRECATED_NOTIFY_REPLAY = "Sending the command again.";
            public const string GLOBALDOTNETDELETE_INFO = "Global .NET delete {0} the base framework.";
            public const string WITH = "with";
            public const string WITHOUT = "without";
            public const string SETTESTMODE = "Set test mode.";
            public const string SDI_RESET_INTERNAL_STORE = "Reset internal store.";
            public const string SCAN = "Scan and process media.";
            public const string DEBUG_SENDING = "Sending: {0}";
            public const string DEBUG_RESPONDED_WITH = "Responded with: {0}";
            public const string TRANSMIT_INPUT = "Transmit -> ";
            public const string TRANSMIT_INPUT_SECURE_CHANNEL = "Transmit (secure channel) -> ";
            public const string TRANSMIT_INPUT_PREFIX_SUFFIX = "Transmit (APDU) -> ";
            public const string TRANSMIT_OUTPUT = "Transmit <- ";
            public const string TRANSMIT_OUTPUT_SECURE_CHANNEL = "Transmit (secure channel) <- ";
            public const string TRANSMIT_STATUS = "Transmit status: ";
        }

        /// <summary>
        /// On and off values (hex) of a one byte switch.
        /// </summary>
        public static class Bits
        {
            public const string ON_NIBBLE = "01";
            public const string OFF_NIBBLE = "00";
        }
    }
}
