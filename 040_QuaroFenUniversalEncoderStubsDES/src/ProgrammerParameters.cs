using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using System.Security.Cryptography;

using QuaroFen.UniversalEncoder.Helpers;

using QuaroFen.Smartcard.CardEdge.DESfire;
using Elbeto.Smartcard.CardEdge.Utilities.Communication;
using QuaroFen.UniversalEncoder.Objects.DataFile;
using QuaroFen.UniversalEncoder.Objects;
using QuaroFen.UniversalEncoder.Stubs.Programmers;

using log4net;


namespace QuaroFen.UniversalEncoder.Stubs.DESFireProgrammer
{
    /// <summary>
    /// Holds the three fields packed into one application key settings byte, sent as the last byte
    /// of the create application command.
    /// </summary>
    public class DESFireCreateAppKeySettings
    {
        private DESfireCryptoMethod m_appCryptoMethod;
        private Boolean m_supportIsoFileIds;
        private int m_numKeys;

        // key settings byte = (m_appCryptoMethod << 6) | (m_supportIsoFileIds ? 0x20 : 0x00) | (m_numKeys & 0xF)

        public DESfireCryptoMethod AppCryptoMethod
        {
            get { return m_appCryptoMethod; }
            set { this.m_appCryptoMethod = value; }
        }
        public Boolean SupportIsoFileIds
        {
            get { return m_supportIsoFileIds; }
            set { this.m_supportIsoFileIds = value; }
        }
        public int NumKeys
        {
            get { return m_numKeys; }
            set { this.m_numKeys = value; }
        }

        /// <summary>
        /// Cast then shift: only crypto method values 0 to 3 survive the final byte cast, and
        /// NumKeys is masked to 0..15, so 16 keys becomes 0. Example: method value 2, ISO IDs on, 5
        /// keys gives 0x80 | 0x20 | 0x05 = 0xA5.
        /// </summary>
        internal byte ToByte()
        {
            return (byte)((byte)AppCryptoMethod << 6 | ((SupportIsoFileIds) ? 0x20 : 0x00) | (NumKeys & 0x0F));
        }
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("AppCryptoMethod:\t{0}", AppCryptoMethod); stringBuilder.AppendLine();
            stringBuilder.AppendFormat("SupportISOFileIDs:\t{0}", SupportIsoFileIds); stringBuilder.AppendLine();
            stringBuilder.AppendFormat("NumKeys:\t\t{0}", NumKeys); stringBuilder.AppendLine();

            return stringBuilder.ToString();
        }
    };

    /// <summary>
    /// Define the parameters for the createApplication
    /// </summary>
    public struct DESFireCreateApplicationParameters
    {
        /// <summary>
        /// Static so the struct carries no per-instance logger; a default instance leaves both
        /// settings objects null, which GetBytes rejects.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DESFireCreateApplicationParameters));

        private int m_aid;
        private DESfireAppMasterKeySettings m_appMasterSettings;
        private DESFireCreateAppKeySettings m_createAppKeysettings;

        /// <summary>
        /// The applicationId
        /// </summary>
        public int Aid
        {
            get { return m_aid; }
            set { this.m_aid = value; }
        }
        /// <summary>
        /// The application master key file settings
        /// </summary>
        public DESfireAppMasterKeySettings AppMasterSettings
        {
            get { return m_appMasterSettings; }
            set { this.m_appMasterSettings = value; }
        }
        public DESFireCreateAppKeySettings CreateAppKeySettings
        {
            get { return m_createAppKeysettings; }
            set { this.m_createAppKeysettings = value; }
        }

        /// <summary>
        /// The IsDebugEnabled check skips formatting the settings objects when debug logging is
        /// off.
        /// </summary>
        void ScripterDebugPrint()
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("cs.b+DESFireCreateApplicationParameters.SendBytes.Aid={0}", Aid.ToString("X6"));
                _log.DebugFormat("cs.b+DESFireCreateApplicationParameters.SendBytes.AppMasterSettings-{0}", AppMasterSettings);
                _log.DebugFormat("cs.b+DESFireCreateApplicationParameters.SendBytes.CreateAppKeysettings-{0}", CreateAppKeySettings);
            }
        }

        /// <summary>
        /// Guards run before logging so the log never formats settings that are missing. The result
        /// is always 7 bytes: command, four AID bytes, master key settings, key settings.
        /// </summary>
        internal byte[] GetBytes()
        {
            Guard.NullArgument(this.AppMasterSettings, "AppMasterSettings");
            Guard.NullArgument(this.CreateAppKeySettings, "CreateAppKeySettings");

            ScripterDebugPrint();

            byte[] bytes;
            // total: 7
            //   cmd : 1
            //   aid : 4
            //   app master key settings: 1
            //   app key settings: 1

            int length = 7;

            bytes = new byte[length];

            int index = 0;
            // Command byte for create application.
            bytes[index++] = 0x05;

            // Aid is cast to uint, so a negative Aid is written as its two's complement bit
            // pattern; byte order is whatever Util.SetUInt32 writes.
            Util.SetUInt32(bytes, index, (uint)Aid);
            index += 4;

            // Master key settings must follow the AID directly and precede the key settings byte;
            // the reader reads by position.
            bytes[index++] = this.AppMasterSettings.ToByte();
            bytes[index++] = this.CreateAppKeySettings.ToByte();

            return bytes;
        }
    };

    /// <summary>
    /// Builds a hex string of fixed prefix, AID and four length-prefixed key OIDs, then turns it
    /// into bytes in one step.
    /// </summary>
    public class DESFireCreateSOApplicationParameters
    {
        public DESFireCreateSOApplicationParameters()
        {
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(DESFireCreateSOApplicationParameters));

        private int m_aid;                  //Application Directory ID
        private string m_mediaAppKey0OID;   //Card Issuer AES ROOT master key, as represented in OID stored in EEPROM 
        private string m_mediaAppKey1OID;   //Program Reader authenticate key
        private string m_mediaAppKey2OID;   //Program Write authenticate Key
        private string m_mediaAppKey3OID;   //Program Change Key Levels(1..3) authenticate key

        public int AID
        {
            get { return m_aid; }
            set { this.m_aid = value; }
        }
        public string MediaAppKey0OID
        {
            get { return m_mediaAppKey0OID; }
            set { this.m_mediaAppKey0OID = value; }
        }
        public string MediaAppKey1OID
        {
            get { return m_mediaAppKey1OID; }
            set { this.m_mediaAppKey1OID = value; }
        }
        public string MediaAppKey2OID
        {
            get { return m_mediaAppKey2OID; }
            set { this.m_mediaAppKey2OID = value; }
        }
        public string MediaAppKey3OID
        {
            get { return m_mediaAppKey3OID; }
            set { this.m_mediaAppKey3OID = value; }
        }

        void ScripterDebugPrint()
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("cs.b+DESFireCreateSOApplicationParameters.SendBytes.MediaAppKey0OID{0}", MediaAppKey0OID);
                _log.DebugFormat("cs.b+DESFireCreateSOApplicationParameters.SendBytes.MediaAppKey1OID={0}", MediaAppKey1OID);
                _log.DebugFormat("cs.b+DESFireCreateSOApplicationParameters.SendBytes.MediaAppKey2OID={0}", MediaAppKey2OID);
                _log.DebugFormat("cs.b+DESFireCreateSOApplicationParameters.SendBytes.MediaAppKey3OID={0}", MediaAppKey3OID);
            }
        }

        /// <summary>
        /// Every key OID must be a non-empty hex string with an even digit count, each at most 255
        /// bytes so its length fits one two-digit prefix. AID must fit in 0xFFFFFF so "X6" yields
        /// exactly three bytes; a wider value adds digits and shifts every later field.
        /// </summary>
        internal byte[] GetBytes()
        {
            Guard.NullOrEmptyString(MediaAppKey0OID, "MediaAppKey0OID!");
            Guard.NullOrEmptyString(MediaAppKey1OID, "MediaAppKey1OID");
            Guard.NullOrEmptyString(MediaAppKey2OID, "MediaAppKey2OID!");
            Guard.NullOrEmptyString(MediaAppKey3OID, "MediaAppKey3OID!");

            ScripterDebugPrint();

            StringBuilder oidString = new StringBuilder();

            // Total length({0x16+oidkey0.length+oidkey1.length+oidkey2.length+oidkey3.length})
            oidString.Append((0x16).ToString("X2"));

            // Three bytes of AID, unlike the four written by the create application command.
            oidString.Append(AID.ToString("X6"));

            //Key OID keys
            oidString.Append((MediaAppKey0OID.Length / 2).ToString("X2"));      //Card Issuer AES ROOT master key, as represented in OID stored in EEPROM. 
            // Each prefix is the OID's byte count: 32 hex characters give 16 bytes, written as
            // "10".
            oidString.Append(MediaAppKey0OID);
            oidString.Append((MediaAppKey1OID.Length / 2).ToString("X2"));      //Program Reader authenticate key. 
            oidString.Append(MediaAppKey1OID);
            oidString.Append((MediaAppKey2OID.Length / 2).ToString("X2"));      //Program Write authenticate Key
            oidString.Append(MediaAppKey2OID);
            oidString.Append((MediaAppKey3OID.Length / 2).ToString("X2"));      //Program Change Key Levels(1..3) authenticate key. 
            oidString.Append(MediaAppKey3OID);

            return Util.HexStringToByteArray(oidString.ToString());
        }
    };

    /// <summary>
    /// Holds file settings for logging only; no byte layout is built here.
    /// </summary>
    public class DESFireFileParameters
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DESFireFileParameters));

        private DESfireFileId m_fileNum;
        private int m_fileSize;
        private DESfireAccessRights m_accessRights;
        private DESfireCommunicationSettings m_commSettings;

        public DESFireFileParameters()
        {
        }

        public DESfireFileId FileNum
        {
            get { return m_fileNum; }
            set { this.m_fileNum = value; }
        }
        public int FileSize
        {
            get { return m_fileSize; }
            set { this.m_fileSize = value; }
        }
        public DESfireAccessRights AccessRights
        {
            get { return m_accessRights; }
            set { this.m_accessRights = value; }
        }
        public DESfireCommunicationSettings CommSettings
        {
            get { return m_commSettings; }
            set { this.m_commSettings = value; }
        }

        internal void ScripterDebugPrint()
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("cs.b+DESFireFileParameters.SendBytes.FileNum={0}", FileNum);
                _log.DebugFormat("cs.b+DESFireFileParameters.SendBytes.FileSize={0}", FileSize);
                // ToString is called directly, so a null AccessRights throws here, while the other
                // fields log as empty.
                _log.DebugFormat("cs.b+DESFireFileParameters.SendBytes.AccessRights-{0}", AccessRights.ToString());
                _log.DebugFormat("cs.b+DESFireFileParameters.SendBytes.CommSettings-{0}", CommSettings);
            }
        }
    };

    /// <summary>
    /// Parameters for changing one key: the new key and the current key used to authorise the
    /// change, each given as a hex OID.
    /// </summary>
    public class DESFireKeyChangeParameters
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DESFireKeyChangeParameters));
        /// <summary>
        /// Constructor
        /// </summary>
        public DESFireKeyChangeParameters()
        {
            // Current key diversification starts as none, so callers diversify only when they set
            // it.
            this.DivAlgoForCurrentKey = DESFireKeyDiversificationAlgorithm.ALG_NONE;
            this.PiccMasterKeyAlgo = default(DESfireKeyAlgorithm);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="prototype">The source object to clone.</param>
        public DESFireKeyChangeParameters(DESFireKeyChangeParameters prototype)
        {
            this.KeyNum = prototype.KeyNum;
            this.IsAes = prototype.IsAes;
            this.AesKeyVersion = prototype.AesKeyVersion;
            this.PiccMasterKeyAlgo = prototype.PiccMasterKeyAlgo;
            this.DivAlgoForNewKey = prototype.DivAlgoForNewKey;
            this.NewKeyOid = prototype.NewKeyOid;
            this.CurrentKeyOid = prototype.CurrentKeyOid;
            this.CurrentKeyAuthKind = prototype.CurrentKeyAuthKind;
            this.DivAlgoForCurrentKey = prototype.DivAlgoForCurrentKey;
        }

        private DESfireKeyId m_keyNum;
        private bool m_isAes;
        private byte m_aesKeyVersion;
        private DESfireKeyAlgorithm m_piccMasterKeyAlgo;
        private DESFireKeyDiversificationAlgorithm m_divAlgoForNewKey;
        private DESFireKeyDiversificationAlgorithm m_divAlgoForCurrentKey;
        private string m_newKeyOid;
        private string m_currentKeyOid;
        private DESFireAuthenticationKind m_currentKeyAuthKind;

        public DESfireKeyId KeyNum
        {
            get { return m_keyNum; }
            set { this.m_keyNum = value; }
        }
        public bool IsAes
        {
            get { return m_isAes; }
            set { this.m_isAes = value; }
        }
        public byte AesKeyVersion
        {
            get { return m_aesKeyVersion; }
            set { this.m_aesKeyVersion = value; }
        }

        /// <summary>
        /// Gets or sets the key type for authenticating the PICC master key.
        /// (DES,3DES,AES)
        /// </summary>
        public DESfireKeyAlgorithm PiccMasterKeyAlgo
        {
            get { return m_piccMasterKeyAlgo; }
            set { this.m_piccMasterKeyAlgo = value; }
        }
        public DESFireKeyDiversificationAlgorithm DivAlgoForNewKey
        {
            get { return m_divAlgoForNewKey; }
            set { this.m_divAlgoForNewKey = value; }
        }
        /// <summary>
        /// The type of diversification algorithm for diversifying the
        /// current AES key
        /// </summary>
        public DESFireKeyDiversificationAlgorithm DivAlgoForCurrentKey
        {
            get { return m_divAlgoForCurrentKey; }
            set { this.m_divAlgoForCurrentKey = value; }
        }
        public string NewKeyOid
        {
            get { return m_newKeyOid; }
            set { this.m_newKeyOid = value; }
        }
        public string CurrentKeyOid
        {
            get { return m_currentKeyOid; }
            set { this.m_currentKeyOid = value; }
        }
        public DESFireAuthenticationKind CurrentKeyAuthKind
        {
            get { return m_currentKeyAuthKind; }
            set { this.m_currentKeyAuthKind = value; }
        }

        /// <summary>
        /// Both OIDs must be non-empty hex strings of at most 255 bytes each, as each length is
        /// stored in one byte. Example: two 16 byte OIDs give 7 + 16 + 1 + 1 + 16 = 41 bytes.
        /// </summary>
        internal byte[] GetBytes()
        {
            Guard.NullOrEmptyString(NewKeyOid, "NewKeyOid");
            Guard.NullOrEmptyString(CurrentKeyOid, "CurrentKeyOid");

            byte[] bytes;
            byte[] newkeyBytes = Util.HexStringToByteArray(NewKeyOid);

            byte[] currKeyBytes = null;

            // total: 9 + newkeyIdent.length + curKeyIdent.length
            // Command(1) + keyNum(1) + isAes(1) + aesKeyVersion(1) + piccMasterKeyAlgo(1) + divAlgoForNewKey(1)

            int byteLength = 7 + newkeyBytes.Length + 1;

            // + len newkeyIdent (1) + newkeyIdent + divAlgoForCurrentKey + len currKeyIdent
            currKeyBytes = Util.HexStringToByteArray(CurrentKeyOid);
            // One length byte plus the current key bytes; the seven fixed bytes already counted
            // include the new key length byte, and the extra 1 above covers the current key
            // diversification byte.
            byteLength += (1 + currKeyBytes.Length);

            bytes = new byte[byteLength];

            int i = 0;
            // Command byte for change key.
            bytes[i++] = 0x03;
            bytes[i++] = (byte)KeyNum;
            // IsAes is sent as a whole byte, 1 or 0.
            bytes[i++] = (byte)((IsAes ? 0x01 : 0x00));
            bytes[i++] = AesKeyVersion;
            bytes[i++] = (byte)PiccMasterKeyAlgo;
            bytes[i++] = (byte)DivAlgoForNewKey;
            bytes[i++] = (byte)newkeyBytes.Length;
            newkeyBytes.CopyTo(bytes, i);
            i += newkeyBytes.Length;
            // The current key diversification byte sits between the two key blocks, so the reader
            // finds it only after skipping the new key bytes.
            bytes[i++] = (byte)DivAlgoForCurrentKey;
            bytes[i++] = (byte)currKeyBytes.Length;
            currKeyBytes.CopyTo(bytes, i);
            i += currKeyBytes.Length;

            return bytes;
        }
    };

    /// <summary>
    /// This structure contains the parameters used for the key rolling operation in the 13.56Mhz reader.
    /// </summary>
    /// 
    public class DESFireKeyRollingParameters
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DESFireKeyRollingParameters));

        /// <summary>
        /// The application ID.
        /// </summary>
        private int m_aid;
        /// <summary>
        /// The Issuer Security Object (SO) media descriptor encryption key to be rolled.
        /// </summary>
        private string m_SOEncryptionKeyOID;
        /// <summary>
        /// The Issuer Security Object (SO) media descriptor to be written on to the PICC during programming.
        /// </summary>
        private string m_ObjectIdentifier;
        /// <summary>
        /// The old (current)  AES encryption root key parameters. 
        /// This parameter is used to authenticate with PICC with the current key.
        /// </summary>
        private string m_CurrentMediaAppKey0OID;
        /// <summary>
        /// The old (current) reader key parameters. 
        /// This parameter is used to authenticate with PICC with the current key.
        /// </summary>
        private string m_CurrentMediaAppKey1OID;
        /// <summary>
        /// The old (current) writer key parameters. 
        /// This parameter is used to authenticate with PICC with the current key.
        /// </summary>
        private string m_CurrentMediaAppKey2OID;
        /// <summary>
        /// The old (current) First Key in the change key chain parameters. 
        /// This parameter is used to authenticate with PICC with the current key.
        /// </summary>
        private string m_CurrentMediaAppKey3OID;
        /// <summary>
        /// The new AES encryption root key parameters. 
        /// This parameter is used to roll to new key after all authentication succeeds.
        /// </summary>
        private string m_NewMediaAppKey0OID;
        /// <summary>
        /// The new reader key parameters. 
        /// This parameter is used to roll to new key after all authentication succeeds.
        /// </summary>
        private string m_NewMediaAppKey1OID;
        /// <summary>
        /// The new writer key parameters. 
        /// This parameter is used to roll to new key after all authentication succeeds.
        /// </summary>
        private string m_NewMediaAppKey2OID;
        /// <summary>
        /// The new First Key in the change key chain parameters. 
        /// This parameter is used to roll to new key after all authentication succeeds.
        /// </summary>
        private string m_NewMediaAppKey3OID;

        /// <summary>
        /// One flag per key to roll; it stays null until SetRollingBitfield is called, and GetBytes
        /// then throws a NullReferenceException.
        /// </summary>
        private bool[] useNewKey = null;
        internal bool[] GetRollingBitfield()
        {
            return useNewKey;
        }
        internal void SetRollingBitfield(bool[] value)
        {
            useNewKey = value;
        }

        public DESFireKeyRollingParameters()
        {
        }

        public int AID
        {
            get { return m_aid; }
            set { this.m_aid = value; }
        }
        public string SOEncryptionKeyOID
        {
            get { return m_SOEncryptionKeyOID; }
            set { this.m_SOEncryptionKeyOID = value; }
        }
        public string ObjectIdentifier
        {
            get { return m_ObjectIdentifier; }
            set { this.m_ObjectIdentifier = value; }
        }
        public string CurrentMediaAppKey0OID
        {
            get { return m_CurrentMediaAppKey0OID; }
            set { this.m_CurrentMediaAppKey0OID = value; }
        }
        public string CurrentMediaAppKey1OID
        {
            get { return m_CurrentMediaAppKey1OID; }
            set { this.m_CurrentMediaAppKey1OID = value; }
        }
        public string CurrentMediaAppKey2OID
        {
            get { return m_CurrentMediaAppKey2OID; }
            set { this.m_CurrentMediaAppKey2OID = value; }
        }
        public string CurrentMediaAppKey3OID
        {
            get { return m_CurrentMediaAppKey3OID; }
            set { this.m_CurrentMediaAppKey3OID = value; }
        }
        public string NewMediaAppKey0OID
        {
            get { return m_NewMediaAppKey0OID; }
            set { this.m_NewMediaAppKey0OID = value; }
        }
        public string NewMediaAppKey1OID
        {
            get { return m_NewMediaAppKey1OID; }
            set { this.m_NewMediaAppKey1OID = value; }
        }
        public string NewMediaAppKey2OID
        {
            get { return m_NewMediaAppKey2OID; }
            set { this.m_NewMediaAppKey2OID = value; }
        }
        public string NewMediaAppKey3OID
        {
            get { return m_NewMediaAppKey3OID; }
            set { this.m_NewMediaAppKey3OID = value; }
        }

        ///
        /// get SO rolling bitfield as a hex string. Check the bits in the array.
        /// if true, add a 1, if false add a 0
        /// 
        private string GetSORollingBitfield()
        {
            // get length mod 8. The required padding is 8 - that number
            int numPaddingZeros = Util.RoundUpN(8, GetRollingBitfield().Length) - GetRollingBitfield().Length;

            // the bitfield will have that many 0's at the beginning

            string trailingBitfieldAsHex = numPaddingZeros.ToString("X2")
                + Util.ByteArrayToHexString(Util.BooleanArrayToByteArray(GetRollingBitfield(), false));

            // Leading byte is the pad count, the difference between the flag count rounded by
            // Util.RoundUpN to a multiple of 8 and the flag count. Example: 10 flags give 16 bits,
            // pad count 6, written "06" followed by the two packed flag bytes.
            return trailingBitfieldAsHex;
        }

        /// <summary>
        /// Logs every OID in the order GetBytes writes them.
        /// </summary>
        internal void ScripterDebugPrint()
        {
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.SOEncryptionKeyOID={0})", SOEncryptionKeyOID);
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.ObjectIdentifier={0}", ObjectIdentifier);
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.CurrentMediaAppKey0OID={0}", CurrentMediaAppKey0OID);
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.CurrentMediaAppKey1OID={0}", CurrentMediaAppKey1OID);
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.CurrentMediaAppKey2OID={0}", CurrentMediaAppKey2OID);
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.CurrentMediaAppKey3OID={0}", CurrentMediaAppKey3OID);
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.NebVrfxmNhqKsa1MCF={0}", NewMediaAppKey0OID);
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.NezWuuucXlzQvt7SBT={0}", NewMediaAppKey1OID);
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.NekNxyonPnbUar9ORP={0}", NewMediaAppKey2OID);
                _log.DebugFormat("cs.b+DESFireKeyRollingParameters.SORollingKeyBytes.NetGdilcDjbEaz6WOH={0}", NewMediaAppKey3OID);
            }
        }

        /// <summary>
        /// All ten OIDs must be non-empty, even-length hex strings of at most 255 bytes; the
        /// rolling bitfield must be set first.
        /// </summary>
        internal byte[] GetBytes()
        {
            Guard.NullOrEmptyString(SOEncryptionKeyOID, "SOEncryptionKeyOID!");
            Guard.NullOrEmptyString(ObjectIdentifier, "ObjectIdentifier");

            Guard.NullOrEmptyString(CurrentMediaAppKey0OID, "CurrentMediaAppKey0OID");
            Guard.NullOrEmptyString(CurrentMediaAppKey1OID, "CurrentMediaAppKey1OID");
            Guard.NullOrEmptyString(CurrentMediaAppKey2OID, "CurrentMediaAppKey2OID");
            Guard.NullOrEmptyString(CurrentMediaAppKey3OID, "CurrentMediaAppKey3OID");

            Guard.NullOrEmptyString(NewMediaAppKey0OID, "NebVrfxmNhqKsa1MCF");
            Guard.NullOrEmptyString(NewMediaAppKey1OID, "NezWuuucXlzQvt7SBT");
            Guard.NullOrEmptyString(NewMediaAppKey2OID, "NekNxyonPnbUar9ORP");
            Guard.NullOrEmptyString(NewMediaAppKey3OID, "NetGdilcDjbEaz6WOH");

            ScripterDebugPrint();

            // Total length({0x22 + 8*oidkey.length + oidMediaCredential.length + oidMediaApp.length + SORollingKeysBitfield.length})
            StringBuilder oidString = new StringBuilder((0x22).ToString("X2"));

            // Three AID bytes, as in the SO application command.
            oidString.Append(AID.ToString("X6"));
            oidString.Append((CurrentMediaAppKey0OID.Length / 2).ToString("X2")); //Original ROOT MK key OID
            oidString.Append(CurrentMediaAppKey0OID);
            oidString.Append((CurrentMediaAppKey1OID.Length / 2).ToString("X2")); //Old Key that will be replaced
            oidString.Append(CurrentMediaAppKey1OID);
            oidString.Append((CurrentMediaAppKey2OID.Length / 2).ToString("X2"));
            oidString.Append(CurrentMediaAppKey2OID);
            oidString.Append((CurrentMediaAppKey3OID.Length / 2).ToString("X2"));
            oidString.Append(CurrentMediaAppKey3OID);
            // New keys follow all four current keys in the same 0 to 3 order; the reader pairs
            // them by position.
            oidString.Append((NewMediaAppKey0OID.Length / 2).ToString("X2"));
            oidString.Append(NewMediaAppKey0OID);
            oidString.Append((NewMediaAppKey1OID.Length / 2).ToString("X2"));
            oidString.Append(NewMediaAppKey1OID);
            oidString.Append((NewMediaAppKey2OID.Length / 2).ToString("X2"));
            oidString.Append(NewMediaAppKey2OID);
            oidString.Append((NewMediaAppKey3OID.Length / 2).ToString("X2"));
            oidString.Append(NewMediaAppKey3OID);
            // SO encryption key and object identifier come after the keys and before the bitfield.
            oidString.Append((SOEncryptionKeyOID.Length / 2).ToString("X2"));
            oidString.Append(SOEncryptionKeyOID);
            oidString.Append((ObjectIdentifier.Length / 2).ToString("X2")); // printing OID
            oidString.Append(ObjectIdentifier);

            // block rolling bitfield
            string bitfieldAsHex = GetSORollingBitfield();

            // This length counts the pad count byte as well as the flag bytes: 10 flags give "06"
            // plus two bytes, so the prefix is "03".
            oidString.Append((bitfieldAsHex.Length / 2).ToString("X2"));
            oidString.Append(bitfieldAsHex);

            return Util.HexStringToByteArray(oidString.ToString());
        }
    };
}
