namespace QuaroFen.Smartcard.CardEdge.SEos
{
    /// <summary>
    /// Secure messaging constants of the soft crypto provider: paddings, data object tags and messages.
    /// </summary>
    public partial class SEosSoftCryptoProvider
    {
        /// <summary>First byte of the message padding (ISO/IEC 9797-1 method 2).</summary>
        private const string PRIVACY_PADDING_BYTE = "80";
        /// <summary>Filler byte of the padding.</summary>
        private const string DEFAULT_MSG_PADDING = "00";
        /// <summary>The 4-byte counter in front of the key derivation input, set per round.</summary>
        private const string HASH_COUNTER_PLACEHOLDER = "00000000";
        /// <summary>Expected length data object (Le = 0), covered by the MAC.</summary>
        private const string ENCRYPTION_TAG = "9700";
        /// <summary>Start of the data following the status word object when the card answers with a MAC.</summary>
        private const string TWO_BYTE_PADDING_4F81 = "4F81";
        /// <summary>Cryptogram header block closing a key object: one AES block.</summary>
        private const string SESSION_ID_CCI_AES_128 = "00000000000000000000000000000000";
        /// <summary>Cryptogram header block closing a key object: one DES block.</summary>
        private const string SESSION_ID_CCI_3DES_128_OR_192 = "0000000000000000";

        /// <summary>
        /// Tags of the data objects of the secure application management request and of secure messaging.
        /// </summary>
        private static class Identifier
        {
            internal const string ADF_OID = "06";
            internal const string SESSION_ID = "CF";
            internal const string USE_NIST_SP800_108 = "7C81";
            internal const string GET_DATA_ACCESS_LIST = "7C1D";
            internal const string PUT_DATA_ACCESS_LIST = "7C1F";
            internal const string ADF_PRIVACY_KEY_OBJECT = "DF";
            internal const string ADF_AUTHENTICATION_KEY_OBJECT = "DF";
            internal const string ADF_METADATA = "5F43";
            internal const string SECOS_AUTHENTICATE_COMMAND = "4F";
            internal const string ENCRYPTED_DATA = "85";
            internal const string CRYPTOGRAM_MAC = "8E";
        }

        /// <summary>
        /// Error messages.
        /// </summary>
        private static class Associations
        {
            internal const string ErrorKeyAlgorithmNotSupported = "Key algorithm not supported";
            internal const string ErrorProtocolDataDoesNotMatch = "The card cryptogram MAC does not match";
            internal const string ErrorRndIFDNotMatched = "The card cryptogram does not hold the expected random numbers";
            internal const string ErrorSecurityStatusNotSatisfied = "Security status not satisfied: ";
        }
    }
}
