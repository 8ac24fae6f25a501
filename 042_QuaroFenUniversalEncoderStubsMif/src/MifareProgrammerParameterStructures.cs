namespace QuaroFen.UniversalEncoder.Stubs.MifareProgrammer
{
    using QuaroFen.UniversalEncoder.Interfaces;
    using log4net;
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// This structure is used to prepare the card for key rolling.
    /// </summary>
    public class MifareKeyRollParameters
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MifareKeyRollParameters));
        private String m_MadPublicKeyAOID;
        private String m_SoEncryptionKeyOID;
        private String m_ObjectIdentifier;
        private String m_CurrentKeyAOID;
        private String m_CurrentKeyBOID;
        private String m_NewKeyAOID;
        private String m_NewKeyBOID;
        private bool[] m_MifareKeyRollAccessConditions;
        private int m_BlockNumber;

        /// <summary>
        /// The OID of the key that will authenticate the encrypted MAD public key. This parameter is only validated with Mifare configured cards (not Mifare Plus).
        /// </summary>
        public String MADPublicKeyAOID
        {
            get { return m_MadPublicKeyAOID; }
            set { m_MadPublicKeyAOID = value; }
        }
        /// <summary>
        /// The OID of the key that will decrypt the encrypted MAD public key. This parameter is only validated with Mifare Plus configured cards (not Mifare).
        /// </summary>
        public String SOEncryptionKeyOID
        {
            get { return m_SoEncryptionKeyOID; }
            set { m_SoEncryptionKeyOID = value; }
        }
        /// <summary>
        /// The Object Identifier provided by the Objects Manager application that will be added to the card.
        /// </summary>
        public String ObjectIdentifier
        {
            get { return m_ObjectIdentifier; }
            set { m_ObjectIdentifier = value; }
        }
        /// <summary>
        /// The OID of the current A authentication key.
        /// </summary>
        public String CurrentKeyAOID
        {
            get { return m_CurrentKeyAOID; }
            set { m_CurrentKeyAOID = value; }
        }
        /// <summary>
        /// The OID of the current B authentication key.
        /// </summary>
        public String CurrentKeyBOID
        {
            get { return m_CurrentKeyBOID; }
            set { m_CurrentKeyBOID = value; }
        }
        /// <summary>
        /// The OID of the new A authentication key.
        /// </summary>
        public String NewKeyAOID
        {
            get { return m_NewKeyAOID; }
            set { m_NewKeyAOID = value; }
        }
        /// <summary>
        /// The OID of the new B authentication key.
        /// </summary>
        public String NewKeyBOID
        {
            get { return m_NewKeyBOID; }
            set { m_NewKeyBOID = value; }
        }

        /// <summary>
        /// The roll mask and roll count are only reachable inside the assembly and must be set
        /// before BuildCommand, which rejects a null mask but accepts a count of zero.
        /// </summary>
        internal bool[] GetRollMask()
        {
            return m_MifareKeyRollAccessConditions;
        }

        internal void SetRollMask(bool[] rollMask)
        {
            m_MifareKeyRollAccessConditions = rollMask;
        }

        internal int GetRollCount()
        {
            return m_BlockNumber;
        }

        internal void SetRollCount(int rollCount)
        {
            m_BlockNumber = rollCount;
        }

        /// <summary>
        /// Builds the access-condition field as a padding-count byte followed by the packed mask
        /// bytes. The mask must be set first, otherwise GetRollMask returns null and this throws.
        /// </summary>
        internal string GetRollHexString()
        {
            // Number of padding bits needed to align the access conditions to a full byte.
            int pad = Util.RoundUpN(8, GetRollMask().Length) - GetRollMask().Length;
            // Convert the access condition array to byte array and then convert to string,
            // prefixed with the padding value.
            string mifareKeyRollAccessConditions = pad.ToString("x2") + Util.ByteArrayToHexString(Util.BooleanArrayToByteArray(GetRollMask(), false));
            return mifareKeyRollAccessConditions;
        }

        private void LogParameters()
        {
            // Checking IsDebugEnabled first avoids formatting every value when debug logging is
            // off.
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("MADPublicKeyAOID           {0}.", MADPublicKeyAOID);
                Log.DebugFormat("CurrentKeyAOID             {0}.", CurrentKeyAOID);
                Log.DebugFormat("CurrentKeyBOID             {0}.", CurrentKeyBOID);
                Log.DebugFormat("NewKeyAOID                 {0}.", NewKeyAOID);
                Log.DebugFormat("NewKeyBOID                 {0}.", NewKeyBOID);
                Log.DebugFormat("SOEncryptionKeyOID         {0}.", SOEncryptionKeyOID);
                Log.DebugFormat("ObjectIdentifier           {0}.", ObjectIdentifier);
            }
        }

        /// <summary>
        /// Validates every OID and the mask before logging, so nothing is logged for a rejected
        /// set. The field order below is the wire format: command 15, the current A and B keys, the
        /// new A and B keys, the SO encryption key, the object identifier, the access conditions,
        /// then the two count bytes. MADPublicKeyAOID is validated and logged but never written to
        /// the command.
        /// </summary>
        internal byte[] BuildCommand()
        {
            // Validate input parameter values.
            Guard.NullOrEmptyString(MADPublicKeyAOID, "MADPublicKeyAOID");
            Guard.NullOrEmptyString(CurrentKeyAOID, "CurrentKeyAOID");
            Guard.NullOrEmptyString(CurrentKeyBOID, "CurrentKeyBOID");
            Guard.NullOrEmptyString(NewKeyAOID, "NewKeyAOID");
            Guard.NullOrEmptyString(NewKeyBOID, "NewKeyBOID");
            Guard.NullOrEmptyString(SOEncryptionKeyOID, "SOEncryptionKeyOID");
            Guard.NullOrEmptyString(ObjectIdentifier, "ObjectIdentifier");
            // The roll count is not checked here; zero or a negative value still produces a
            // command.
            Guard.NullArgument(GetRollMask(), "MifareKeyRollAccessConditions");

            // Log parameters passed
            LogParameters();

            // Build a string for the data send to the encoder:
            StringBuilder sb = new StringBuilder();
            // Command identifier.
            sb.Append(((byte)15).ToString("x2"));
            // Each OID is written as a one-byte length (hex characters divided by 2) followed by
            // its hex text. An odd-length string is truncated in the length but not in the data,
            // so the length byte and the payload disagree; OIDs must be even-length hex.
            sb.Append((CurrentKeyAOID.Length / 2).ToString("x2"));
            sb.Append(CurrentKeyAOID);
            sb.Append((CurrentKeyBOID.Length / 2).ToString("x2"));
            sb.Append(CurrentKeyBOID);
            sb.Append((NewKeyAOID.Length / 2).ToString("x2"));
            sb.Append(NewKeyAOID);
            sb.Append((NewKeyBOID.Length / 2).ToString("x2"));
            sb.Append(NewKeyBOID);
            sb.Append((SOEncryptionKeyOID.Length / 2).ToString("x2"));
            sb.Append(SOEncryptionKeyOID);
            sb.Append((ObjectIdentifier.Length / 2).ToString("x2"));
            sb.Append(ObjectIdentifier);
            string mifareAccessCondition = GetRollHexString();
            // The access-condition field is length-prefixed like the OIDs; its length includes the
            // leading padding byte.
            sb.Append((mifareAccessCondition.Length / 2).ToString("x2"));
            sb.Append(mifareAccessCondition);
            sb.Append(GetRollCount().ToString("x2"));
            // The byte after the roll count is always the roll count plus 3; for a count of 4 the
            // command ends with 04 07. Both are written with "x2", so counts above 252 give more
            // than two hex digits and shift every later byte.
            sb.Append((GetRollCount() + 3).ToString("x2"));
            // The assembled text is hex throughout, so converting it back yields the raw command
            // bytes in the same order.
            return Util.HexStringToByteArray(sb.ToString());
        }
    }

    /// <summary>
    /// This structure is used to prepare the card for initialization.
    /// </summary>
    public class MifarePrepareInitializationParameters
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MifarePrepareInitializationParameters));
        private String m_NewMasterKeyOID;
        private String m_NewConfigurationKeyOID;
        private String m_NewSL2SwitchKeyOID;
        private String m_NewSL3SwitchKeyOID;

        /// <summary>
        /// The OID of the new master authentication key. This encryption key must be present in the SEIOS.
        /// </summary>
        public String NewMasterKeyOID
        {
            get { return m_NewMasterKeyOID; }
            set { m_NewMasterKeyOID = value; }
        }
        /// <summary>
        /// The OID of the new configuration authentication key. This encryption key must be present in the SEIOS.
        /// </summary>
        public String NewConfigurationKeyOID
        {
            get { return m_NewConfigurationKeyOID; }
            set { m_NewConfigurationKeyOID = value; }
        }
        /// <summary>
        /// The OID of the new Security Level 2 SwitchKey authentication key. This encryption key must be present in the SEIOS.
        /// </summary>
        public String NewSL2SwitchKeyOID
        {
            get { return m_NewSL2SwitchKeyOID; }
            set { m_NewSL2SwitchKeyOID = value; }
        }
        /// <summary>
        /// The OID of the new Security Level 3 SwitchKey authentication key. This encryption key must be present in the SEIOS.
        /// </summary>
        public String NewSL3SwitchKeyOID
        {
            get { return m_NewSL3SwitchKeyOID; }
            set { m_NewSL3SwitchKeyOID = value; }
        }

        private void LogParameters()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("NewMasterKeyOID            {0}.", NewMasterKeyOID);
                Log.DebugFormat("NewConfigurationKeyOID     {0}.", NewConfigurationKeyOID);
                Log.DebugFormat("NewSL2SwitchKeyOID         {0}.", NewSL2SwitchKeyOID);
                Log.DebugFormat("NewSL3SwitchKeyOID         {0}.", NewSL3SwitchKeyOID);
            }
        }

        /// <summary>
        /// Produces command 17 with four length-prefixed OIDs in the fixed order master,
        /// configuration, SL2 switch, SL3 switch. All four are required.
        /// </summary>
        internal byte[] BuildCommand()
        {
            // Validate input parameter values.
            Guard.NullOrEmptyString(NewMasterKeyOID, "NewMasterKeyOID");
            Guard.NullOrEmptyString(NewConfigurationKeyOID, "NewConfigurationKeyOID");
            Guard.NullOrEmptyString(NewSL2SwitchKeyOID, "NewSL2SwitchKeyOID");
            Guard.NullOrEmptyString(NewSL3SwitchKeyOID, "NewSL3SwitchKeyOID");

            // Log parameters passed
            LogParameters();

            // Build a string for the data send to the encoder:
            StringBuilder sb = new StringBuilder();
            // Command identifier.
            sb.Append(((byte)17).ToString("x2"));
            sb.Append((NewMasterKeyOID.Length / 2).ToString("x2"));
            sb.Append(NewMasterKeyOID);
            sb.Append((NewConfigurationKeyOID.Length / 2).ToString("x2"));
            sb.Append(NewConfigurationKeyOID);
            sb.Append((NewSL2SwitchKeyOID.Length / 2).ToString("x2"));
            sb.Append(NewSL2SwitchKeyOID);
            sb.Append((NewSL3SwitchKeyOID.Length / 2).ToString("x2"));
            sb.Append(NewSL3SwitchKeyOID);

            return Util.HexStringToByteArray(sb.ToString());
        }
    }

    /// <summary>
    /// This structure is used to prepare a sector for initialization.
    /// </summary>
    public class MifarePrepareSectorParameters
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(MifarePrepareSectorParameters));
        private int m_FirstBlockNumber;
        private int m_TrailerBlockNumber;
        private MifareKeyType m_KeyType;
        private String m_AuthenticationOID;
        private String m_NewKeyAAuthenticationOID;
        private String m_NewKeyBAuthenticationOID;
        private byte[] m_AccessConditions;

        /// <summary>
        /// The first block (not trailer) to initialize.
        /// </summary>
        public int FirstBlockNumber
        {
            get { return m_FirstBlockNumber; }
            set { m_FirstBlockNumber = value; }
        }
        /// <summary>
        /// The trailer block to initialize.
        /// </summary>
        public int TrailerBlockNumber
        {
            get { return m_TrailerBlockNumber; }
            set { m_TrailerBlockNumber = value; }
        }
        /// <summary>
        /// The key to use to initialize the sector.
        /// </summary>
        public MifareKeyType KeyType
        {
            get { return m_KeyType; }
            set { m_KeyType = value; }
        }
        /// <summary>
        /// The OID of the authentication key.
        /// </summary>
        public String AuthenticationOID
        {
            get { return m_AuthenticationOID; }
            set { m_AuthenticationOID = value; }
        }
        /// <summary>
        /// The OID of the new A authentication key.
        /// </summary>
        public String NewKeyAAuthenticationOID
        {
            get { return m_NewKeyAAuthenticationOID; }
            set { m_NewKeyAAuthenticationOID = value; }
        }
        /// <summary>
        /// The OID of the new B authentication key.
        /// </summary>
        public String NewKeyBAuthenticationOID
        {
            get { return m_NewKeyBAuthenticationOID; }
            set { m_NewKeyBAuthenticationOID = value; }
        }
        /// <summary>
        /// The access conditions for this sector (4 bytes).
        /// </summary>
        public byte[] AccessConditions
        {
            get { return m_AccessConditions; }
            set { m_AccessConditions = value; }
        }

        private void LogParameters()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("FirstBlockNumber           {0}.", FirstBlockNumber);
                Log.DebugFormat("TrailerBlockNumber         {0}.", TrailerBlockNumber);
                Log.DebugFormat("KeyType                    {0}.", KeyType);
                Log.DebugFormat("AuthenticationOID          {0}.", AuthenticationOID);
                Log.DebugFormat("NewKeyAAuthenticationOID   {0}.", NewKeyAAuthenticationOID);
                Log.DebugFormat("NewKeyBAuthenticationOID   {0}.", NewKeyBAuthenticationOID);
                Log.DebugFormat("AuthenticationOID          {0}.", AuthenticationOID);
                // This line runs only when debug is enabled, and BuildCommand has already rejected
                // a null AccessConditions before calling here.
                Log.DebugFormat("AccessConditions           {0}.", Util.ByteArrayToHexString(AccessConditions));
            }
        }

        /// <summary>
        /// Produces command 12. Block numbers and key type are written as single bytes without a
        /// length prefix and are not range-checked, so values above 255 widen the field and
        /// misalign the rest.
        /// </summary>
        internal byte[] BuildCommand()
        {
            // Validate input parameter values.
            Guard.NullOrEmptyString(AuthenticationOID, "AuthenticationOID");
            Guard.NullOrEmptyString(NewKeyAAuthenticationOID, "NewKeyAAuthenticationOID");
            Guard.NullOrEmptyString(NewKeyBAuthenticationOID, "NewKeyBAuthenticationOID");
            Guard.NullArgument(AccessConditions, "AccessConditions");

            // Log parameters passed
            LogParameters();

            // Build a string for the data send to the encoder:
            StringBuilder sb = new StringBuilder();
            // Command identifier.
            sb.Append(((byte)12).ToString("x2"));
            // A negative block number formats as eight hex digits, not two.
            sb.Append(FirstBlockNumber.ToString("x2"));
            sb.Append(TrailerBlockNumber.ToString("x2"));
            // The key type enum value is narrowed to a byte, so only its low 8 bits are sent.
            sb.Append(((byte)KeyType).ToString("x2"));
            sb.Append((AuthenticationOID.Length / 2).ToString("x2"));
            sb.Append(AuthenticationOID);
            sb.Append((NewKeyAAuthenticationOID.Length / 2).ToString("x2"));
            sb.Append(NewKeyAAuthenticationOID);
            sb.Append((NewKeyBAuthenticationOID.Length / 2).ToString("x2"));
            sb.Append(NewKeyBAuthenticationOID);

            // Access conditions.
            string accessConditions = Util.ByteArrayToHexString(AccessConditions);
            sb.Append((accessConditions.Length / 2).ToString("x2"));
            sb.Append(accessConditions);

            return Util.HexStringToByteArray(sb.ToString());
        }
    }
}
