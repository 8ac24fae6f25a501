using System.Collections.Generic;

namespace QuaroFen.Smartcard.CardEdge.SEos
{
    /// <summary>
    /// Represents the exposed methods of SEOS Crypto Provider.
    /// </summary>
    public interface ISEosCryptoProvider
    {
        /// <summary>
        /// Fallback ADF OID, used by ProcessSelectWithPrivacyResponse when the caller passes a null
        /// or empty OID.
        /// </summary>
        string GDFOid { get; set; }
        /// <summary>
        /// The call order in SEosSoftCryptoProvider is ProcessSelectWithPrivacyResponse, then
        /// GetCryptogram, then VerifyCryptogram, and each relies on state the previous one stores.
        /// Wrap, UnWrap and PreparSecureAMR need the session key that VerifyCryptogram sets.
        /// </summary>
        string ProcessSelectWithPrivacyResponse(SEosKeyID referenceQualifier, string oidIntendedToSelect, string selectADFResponse);
        string GetCryptogram(SEosKeyID keyToUse, string rndICC);
        void VerifyCryptogram(string cardCryptoGram);

        /// <summary>
        /// Crypts and Integrity protects the clear APDU
        /// </summary>
        /// <param name="header">APDU Header</param>
        /// <param name="clearMessage">APDU plain command to be protected.</param>
        /// <returns>Crypt and Integrity protected command data</returns>
        string Wrap(ref string header, string clearMessage);
        /// <summary>
        /// Returns the value of the status object. The decrypted payload, if any, goes to
        /// clearData, which is empty otherwise.
        /// </summary>
        string UnWrap
        (
            string encryptedMessage,
            out string clearData
        );

       /// <summary>
       /// The result is already wrapped, so calling this consumes one session counter step, like
       /// any Wrap.
       /// </summary>
       string  PreparSecureAMR(string adfOid,
            string diversifier,
           bool isNistSP800_108,
            string getDataAccessList,
            string putDataAccessList,
            List<QuaroFen.Asn1.Messaging.Artemis.SEosPrivacyKeyObject> privacykeyObjects,            
            List<QuaroFen.Asn1.Messaging.Artemis.SEosAuthenticationKeyObject> authenticationkeyObjects,            
            string adfMetaData,
            ref string securedHeader,
            params string[] userDataObjects);

        /// <summary>
        /// Defines whether card session is established or not.
        /// SEOS card uses static crypto when ADF selected with privacy bit ON.
        /// Dynamic crypto will be used when Authenticated flag set.
        /// </summary>
        bool IsSessionEstablished { get; }
    }

    #region Enums
    /// <summary>
    /// SEOS authentication key flags bit, responsible for key activation.
    /// </summary>
    public enum SEosKeyFlags
    {
        /// <summary>
        /// Single-bit values meant to be OR-ed together; bits 5 and 6 have no member.
        /// PreparSecureAMR writes the combined value as two hex digits, which holds for any
        /// combination of these members (at most 0x9F).
        /// </summary>
        PrivacyKey = 1,
        UseForContactInterface = 1 << 1,
        UseForContactLessInterface = 1 << 2,
        UsePseudoRandomNumbers = 1 << 3,
        IsEncrypted = 1 << 4,
        EnforceSecureMessaging = 1 << 7,
    }

    /// <summary>
    /// Reference key ids based on SEOS specification.
    /// </summary>
    public enum SEosKeyID : byte
    {
        /// <summary>
        /// The underlying type is byte. PreparSecureAMR builds key object tags as 0x70 plus this
        /// value, e.g. Key03 gives "73". KEY_0 and KEY_2 share values with Key00 and Key02, so
        /// ToString on those values may return either name.
        /// </summary>
        Key00 = 0x00,
        KEY_0 = Key00,
        Key01 = 0x01,
        Key02 = 0x02,
        KEY_2 = Key02,
        Key03 = 0x03,
        Key04 = 0x04,
        Key05 = 0x05,
        Key06 = 0x06,
        Key07 = 0x07,
        Key08 = 0x08,
        Key09 = 0x09,
        Key10 = 0x0A,
        Key11 = 0x0B,
        Key12 = 0x0C,
        Key13 = 0x0D,
        Key14 = 0x0E,
        Key15 = 0x0F,
    }

    /// <summary>
    /// SEOS status bytes based on SEOS specification.
    /// </summary>
    public enum SEosStatus : ushort
    {
        /// <summary>
        /// SEOS card specifies following reasons for process aborted:
        /// 1. Execution error.
        /// 2. State of memory has changed.
        /// 3. No infomration given.
        /// </summary>
        [System.ComponentModel.Description("Process aborted, Execution error, state of NVM has changed, No information give")]
        PROCESS_ABORTED = 0x6500, //Execution error, no information given 

        /// <summary>
        /// The requested operation is invalid or the command is not understood by the card (like command chaining exists)
        /// </summary>
        [System.ComponentModel.Description("Wrong length; no further indication")]
        WRONG_LENGTH = 0x6700,

        /// <summary>
        /// ICC waiting for last command; can't continue chaining operation
        /// </summary>
        [System.ComponentModel.Description("Last command of the chain expected")]
        LAST_COMMAND_OF_CHAIN_EXPECTED = 0x6883,
        [System.ComponentModel.Description("Command chaining not supported")]
        COMMAND_CHAINING_NOT_SUPPORTED = 0x6884,

        /// <summary>
        /// Command was rejected because the selected key is not valid.
        /// </summary>
        [System.ComponentModel.Description("Security status not satisfied")]
        SECURITY_STATUS_NOT_SATISFIED = 0x6982,

        /// <summary>
        /// Secure messaging doesn’t fulfill the current access conditions (command not executed).
        /// </summary>
        [System.ComponentModel.Description("Conditions of use not satisfied")]
        CONDITIONS_OF_USE_NOT_SATISIFIED = 0x6985,

        /// <summary>
        /// SEOS specific error code reports following:
        /// 1.Missing verification data MAC for encrypted command.
        /// 2.Expected secure messaging data objects missing.
        /// </summary>
        [System.ComponentModel.Description("Expected secure messaging data objects missing")]
        MISSING_SECURE_MESSAGING_DATA_OBJECTS = 0x6987,

        /// <summary>
        /// SEOS specific error code reports following:
        /// 1.Incorrect verification data MAC for encrypted command.
        /// 2.Incorrect secure messaging data objects.
        /// </summary>
        [System.ComponentModel.Description("Incorrect secure messaging data objects")]
        INCORRECT_SECURE_MESSAGING_DATA_OBJECTS = 0x6988,

        /// <summary>
        /// Applet could not handle requested instance.
        /// </summary>
        [System.ComponentModel.Description("Selection of application failed")]
        APPLICATION_SELECTION_FAILED = 0x6999,

        /// <summary>
        /// Error condition given on invalid data content for command.
        /// </summary>
        [System.ComponentModel.Description("Incorrect parameters in the command data field")]
        INCORRECT_PARAMS_IN_CMD_DATA_FIELD = 0x6A80,

        /// <summary>
        /// Application not found.
        /// </summary>
        [System.ComponentModel.Description("File or application not found")]
        FILE_OR_APP_NOT_FOUND = 0x6A82,

        /// <summary>
        /// Insufficient free memory available to finalize operation.
        /// </summary>
        [System.ComponentModel.Description("Not enough space in the file")]
        NOT_ENOUGH_SPACE_IN_FILE = 0x6A84,

        /// <summary>
        /// Length of data fields are wrong.
        /// </summary>
        [System.ComponentModel.Description("Nc inconsistedn with TLV structure")]
        INCONSISTENT_TLV_STRUCTURE = 0x6A85,
        /// <summary>
        /// Wrong APDU P1P2 configuration for command.
        /// </summary>
        [System.ComponentModel.Description("Incorrect parameters P1P2")]
        INCORRECT_P1P2 = 0x6A86,

        /// <summary>
        /// No hardware functionalities required by command are available.
        /// </summary>
        [System.ComponentModel.Description("Instruction code not supported or invalid")]
        INCORRECT_INS = 0x6D00,
        [System.ComponentModel.Description("Class not supported")]
        CLA_NOT_SUPPORTED = 0x6E00,
        [System.ComponentModel.Description("No precise diagnosis")]
        UNKNOWN_ERROR = 0x6F00,
        /// <summary>
        /// Unlike the other members, this value lies outside the 0x6xxx range used above, so it
        /// cannot collide with them.
        /// </summary>
        [System.ComponentModel.Description("The card's privacy cryptogram (global challenge) is not valid")]
        MSCSESCP_LIB_apduGenSecureMsg_GlobalChallengeValidationFailed = 0x0001,
    }

    /// <summary>
    /// Algorithm reference numbers as mentioned in Seos spec.
    /// </summary>
    public enum SEosAlgoID : byte
    {
        /// <summary>
        /// SEosSoftCryptoProvider accepts only the 3DES and AES ids for encryption and only SHA1 or
        /// SHA256 for hashing. Any other value, including None, throws NotSupportedException.
        /// Aliases share values, so each switch lists one name per value.
        /// </summary>
        None = 0x00,
        TWO_KEY_3DES_CBC_MODE = 0x02,
        ALGO_TDEA2 = TWO_KEY_3DES_CBC_MODE,
        THREE_KEY_3DES_CBC_MODE = 0x04,
        ALGO_TDEA3 = THREE_KEY_3DES_CBC_MODE,
        SHA1 = 0x06,
        SHA256 = 0x07,
        SHA_256 = SHA256,
        AES_128_CBC = 0x09,
        ALGO_AES128 = AES_128_CBC,
    }
    #endregion
}
