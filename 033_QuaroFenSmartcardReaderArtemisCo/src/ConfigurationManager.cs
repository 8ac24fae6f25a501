/*
 * Builds SNMPv3 administration messages that configure a smartcard reader through its Artemis SAM,
 * and reads configuration values back from it. Every write ends in ArtemisSam.ExchangeSnmpMessage.
 * The message is either built locally by the shared SnmpV3 builder from the held authentication
 * and privacy keys, or, in SDI mode, fetched ready-made from the EncryptionService or
 * RetrieveService web services. The selected username and engine ID are found on the SAM or passed
 * in, then pushed into the builder with SetConfiguration and reused by later messages.
 * ConfigurationMode picks both that path and the security flags, so set it before loading
 * anything. Begin and end events are raised around each fetch and exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaroFen.SDI.WebServices;
using QuaroFen.SDI.WebServices.Helpers;
using Log = log4net.LogManager;
using System.Globalization;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Oids;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Readers;
using QuaroFen.Smartcard.Cryptography.SecureMessaging;
using QuaroFen.Smartcard.Reader.Artemis.DataModels;
using QuaroFen.Asn1.Messaging.Artemis.Support;
using QuaroFen.Asn1.Messaging.Artemis;
using QuaroFen.Smartcard.CardEdge.Artemis;
using QuaroFen.Smartcard.Media;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Configuration tool set for master / OEM administrator.
    /// </summary>
    /// <remarks>
    /// The Configuration Manager provide a class to build master / OEM SNMP V3 administration messages.
    /// Configuration Manager allows to send configuration to a reader through its SAM using the master / OEM administration keys.
    /// </remarks>
    public class ConfigurationManager : IConfigurationManager, IDisposable
    {

        /// <summary>
        /// A log4net object that keeps track of what happens within the SNMP configuration tool
        /// </summary>
        private static readonly log4net.ILog log = Log.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region OEM keys
        /// <summary>
        /// Default key strings for the usernames that share synchronization keys. The constructors
        /// and SetArtemisSam copy them into m_authKey and m_privKey when the chosen username
        /// matches.
        /// </summary>
        public const string OEM_ADMIN_DEFAULT_SNMP_PRIV_KEY = "YOUR_OEM_ADMIN_SNMP_PRIV_KEY";
        public const string OEM_ADMIN_DEFAULT_SNMP_AUTH_KEY = "YOUR_OEM_ADMIN_SNMP_AUTH_KEY";
        #endregion

        #region DataModel first configuration

            /// <summary>
            /// Reader's configuration for reader from release 3. (Artemis SAM is necessary)
            /// </summary>
        protected List<DataModelEntry> m_defaultDataModelEntries_R3;

            /// <summary>
            /// Reader's configuration for reader from release 1, 2. (No Artemis SAM allowed)
            /// </summary>
        protected List<DataModelEntry> m_defaultDataModelEntries;

        #endregion

        #region Internal config vars
        /// <summary>
        /// Authentication and privacy keys that the SnmpV3 builder is configured with. They change
        /// through the constructors, SetArtemisSam and SetSNMPKeys, and each change is followed by
        /// a SetConfiguration call so the builder stays in step.
        /// </summary>
        protected string m_authKey;
        protected string m_privKey;
        /// <summary>
        /// Flags for locally built set requests. The ConfigurationMode setter makes this Reportable
        /// for LocalClear and PrivAuth otherwise. ExportKey, Delete, GetData and enumeration pass
        /// their own flags instead.
        /// </summary>
        private SDI.SnmpV3.ProtocolFlags m_securityLevel;

        /// <summary>
        /// Single message builder shared by every method. Its engine ID and username are
        /// overwritten by Encrypt (with explicit targets) and by GenerateChangeOEMAdminKeysMessage,
        /// and those values stay in effect for every message built afterwards.
        /// </summary>
        protected SDI.SnmpV3.SnmpV3 m_snmpV3;
        protected ArtemisSam m_artemisSAM;

        /// <summary>
        /// Username and engine ID of the current session. They are the default targets for Encrypt,
        /// Retrieve and the SDI delete request. HasEngineId reports whether an engine ID is set.
        /// </summary>
        protected string m_selectedUsername;
        protected string m_selectedEngineId;
  
        /// <summary>
        /// Field initializers run before the constructor body, so the constructor copies 20000 and
        /// 3 into both web services through the property getters.
        /// </summary>
        private int m_newtworkTimeout = 20000; // SNMP network timeout
        private int m_snmpUniconnectNumberOfTries = 3; // SNMP retry count in case of network timeout


        /// <summary>
        /// Starts as Local. SDI mode sends messages through the web services, and in that mode
        /// plain-text key loads are refused.
        /// </summary>
        protected ConfigurationMode m_configMode;
        protected string m_sdiUrl;
        /// <summary>
        /// Both services are replaced whenever RetrieveServiceUrl is assigned. The timeout and
        /// retry values are copied onto the new instances there.
        /// </summary>
        private EncryptionService m_encryptionService;
        private RetrieveService m_retrieveService;
        #endregion

        #region Event Binded SNMP wrappers
        /// <summary>
        /// Define the OnConfigurationItemEnumerated event method scheme
        /// </summary>
        public event ConfigurationEnumerationHandler OnConfigurationItemEnumerated;
        /// <summary>
        /// Define the OnConfigurationItemBegin event method scheme
        /// </summary>
        public event ConfigurationBeginFetchHandler OnConfigurationItemBeginFetch;
        /// <summary>
        /// Define the OnConfigurationItemEnd event method scheme
        /// </summary>
        public event ConfigurationEndFetchHandler OnConfigurationItemEndFetch;
        /// <summary>
        /// Define the OnConfigurationItemBegin event method scheme
        /// </summary>
        public event ConfigurationBeginLoadHandler OnConfigurationItemBeginLoad;
        /// <summary>
        /// Define the OnConfigurationItemEnd event method scheme
        /// </summary>
        public event ConfigurationEndLoadHandler OnConfigurationItemEndLoad;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets up defaults only: the web services, an unconfigured SnmpV3 builder, Local mode,
        /// PrivAuth flags and two lists of four default data models. No SAM is attached yet, so
        /// methods that guard on m_artemisSAM throw until SetArtemisSam is called.
        /// </summary>
        public ConfigurationManager()
        {
            // These services are built without a URL argument. Assigning RetrieveServiceUrl
            // replaces them with instances built on the given URL.
            m_encryptionService = new EncryptionService();
            m_retrieveService   = new RetrieveService();

            m_encryptionService.NumOfTries = SDIWebServiceRetryCount;
            m_encryptionService.TimeOut    = SDIWebServiceTimeout;
            m_retrieveService.NumOfTries   = SDIWebServiceRetryCount;
            m_retrieveService.TimeOut      = SDIWebServiceTimeout;   

            m_snmpV3 = new SDI.SnmpV3.SnmpV3();

            m_configMode = ConfigurationMode.Local;

            m_sdiUrl = "https://sdiws.example/WebControl/";
            m_authKey = "YOUR_OEM_ADMIN_SNMP_AUTH_KEY";
            m_privKey = "YOUR_OEM_ADMIN_SNMP_AUTH_KEY";

            m_securityLevel = SDI.SnmpV3.ProtocolFlags.PrivAuth;

            // Four iClass data models tagged Release3, each with the same flags, card type and
            // green, red and orange LEDs.
            this.m_defaultDataModelEntries_R3 = new List<DataModelEntry>();
            m_defaultDataModelEntries_R3.Add(DataModelEntry.Create(
                DataModels.DataModelType.MonomediaQuaroFen, 0,
                OperationFlags.None, CardType.IClass,
                LedColor.Green | LedColor.Red | LedColor.Orange,
                Release.Release3 ));
            m_defaultDataModelEntries_R3.Add(DataModelEntry.Create(
                DataModels.DataModelType.MultimediaQuaroFen, 0,
                OperationFlags.None, CardType.IClass,
                LedColor.Green | LedColor.Red | LedColor.Orange,
                Release.Release3 ));
            m_defaultDataModelEntries_R3.Add(DataModelEntry.Create(
                DataModels.DataModelType.SimpleBlockQuaroFen, 0,
                OperationFlags.None, CardType.IClass,
                LedColor.Green | LedColor.Red | LedColor.Orange,
                Release.Release3 ));
            m_defaultDataModelEntries_R3.Add(DataModelEntry.Create(
                DataModels.DataModelType.ExtendedBlockQuaroFen, 0,
                OperationFlags.None, CardType.IClass,
                LedColor.Green | LedColor.Red | LedColor.Orange,
                Release.Release3));

            // The same four models without a release argument. SetDataModels always writes this
            // list first, ahead of any caller entries.
            this.m_defaultDataModelEntries = new List<DataModelEntry>();
            m_defaultDataModelEntries.Add(DataModelEntry.Create(
                DataModels.DataModelType.MonomediaQuaroFen, 0,
                OperationFlags.None, CardType.IClass,
                LedColor.Green | LedColor.Red | LedColor.Orange));
            m_defaultDataModelEntries.Add(DataModelEntry.Create(
                DataModels.DataModelType.MultimediaQuaroFen, 0,
                OperationFlags.None, CardType.IClass,
                LedColor.Green | LedColor.Red | LedColor.Orange));
            m_defaultDataModelEntries.Add(DataModelEntry.Create(
                DataModels.DataModelType.SimpleBlockQuaroFen, 0,
                OperationFlags.None, CardType.IClass,
                LedColor.Green | LedColor.Red | LedColor.Orange));
            m_defaultDataModelEntries.Add(DataModelEntry.Create(
                DataModels.DataModelType.ExtendedBlockQuaroFen, 0,
                OperationFlags.None, CardType.IClass,
                LedColor.Green | LedColor.Red | LedColor.Orange));
        }


        /// <summary>
        /// Uses the default username. SetArtemisSam then looks up that username's engine ID on the
        /// SAM, and throws if the SAM has not registered it.
        /// </summary>
        public ConfigurationManager(ArtemisSam artemisSAM)
            : this(artemisSAM, ASN1TypeNames.VAL_USERNAME_QUAROFEN)
        {
        }

        /// <summary>
        /// Create a ready controler that locally controls a reader with a specific engine ID and default keys.
        /// </summary>
        /// <param name="artemisSAM">SAM</param>
        /// <param name="requestedUsername">Username to use for this session</param>
        /// <param name="requestedEngineID">Engine ID to use for this session</param>
        public ConfigurationManager(ArtemisSam artemisSAM, string requestedUsername, string requestedEngineID)
            : this()
        {
            // The engine ID is taken as given and the SAM's registry is not consulted. The cache
            // is cleared before any message is built for the new session.
            m_artemisSAM = artemisSAM;
            m_artemisSAM.ClearSnmpContextCache();

            m_selectedUsername = requestedUsername;
            m_selectedEngineId = requestedEngineID;

            // The (synchronization) keys are common for the following usernames in current version of SP401F)
            if (m_selectedUsername == ASN1TypeNames.VAL_USERNAME_QUAROFEN || m_selectedUsername == ASN1TypeNames.VAL_USERNAME_MOCMASTERDEV)
            {
                m_authKey = OEM_ADMIN_DEFAULT_SNMP_AUTH_KEY;
                m_privKey = OEM_ADMIN_DEFAULT_SNMP_AUTH_KEY;
            }

            // The (synchronization) keys for "oemadmin" user are different
            else if (m_selectedUsername == ASN1TypeNames.VAL_USERNAME_QUAROFENMASTERDEV)
            {
                m_authKey = "YOUR_MASTERDEV_SNMP_AUTH_KEY";
                m_privKey = "YOUR_MASTERDEV_SNMP_PRIV_KEY";
            }

            // By default, Artemis2 SAM uses the following keys
            m_snmpV3.SetConfiguration(m_authKey, m_privKey, m_selectedEngineId, m_selectedUsername);
        }

        /// <summary>
        /// Create a ready controler that locally controls a reader with a specific engine ID and default keys.
        /// </summary>
        /// <param name="artemisSAM">SAM</param>
        /// <param name="requestedUsername">Username to use for this session</param>
        public ConfigurationManager(ArtemisSam artemisSAM, string requestedUsername)
            : this()
        {            
            // Unlike the three-argument constructor, this overload looks up the engine ID on the
            // SAM and fails if the username is not registered there.
            SetArtemisSam(artemisSAM, requestedUsername);
        }

        /// <summary>
        /// Create a ready controler that locally controls a reader with a specific engine ID and keys.
        /// </summary>
        public ConfigurationManager(ArtemisSam artemisSAM, string authKey, string privKey, string engineId, string username)
            : this()
        {
            // Every value is caller-supplied, so no username-based key selection takes place. The
            // builder is configured straight away with exactly these keys, engine ID and username.
            m_artemisSAM = artemisSAM;
            m_artemisSAM.ClearSnmpContextCache();

            m_selectedUsername = username;
            m_selectedEngineId = engineId;
            m_authKey = authKey;
            m_privKey = privKey;

            m_snmpV3.SetConfiguration(m_authKey, m_privKey, m_selectedEngineId, m_selectedUsername);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The stored value is pushed to both current web services. RetrieveServiceUrl reapplies it
        /// whenever it recreates them.
        /// </summary>
        public int SDIWebServiceTimeout
        {
            get { return m_newtworkTimeout; }
            set
            {
                m_newtworkTimeout = value;
                m_encryptionService.TimeOut = value;
                m_retrieveService.TimeOut = value;
            }
        }

        /// <summary>
        /// Number of attempts for each web-service call. Like the timeout, it is applied
        /// immediately and again after the services are recreated.
        /// </summary>
        public int SDIWebServiceRetryCount
        {
            get { return m_snmpUniconnectNumberOfTries; }
            set
            {
                m_snmpUniconnectNumberOfTries = value;
                m_encryptionService.NumOfTries = value;
                m_retrieveService.NumOfTries = value;
            }
        }

        /// <summary>
        /// Return true if the configuration tools has an engineID
        /// </summary>
        public bool HasEngineId { get { return !string.IsNullOrEmpty(m_selectedEngineId); } }
        #endregion

        #region Methods

        /// <summary>
        /// Reads the SAM version information and passes its firmware ID and version bytes, as hex
        /// strings, to ReleaseIdentifier to classify the reader release.
        /// </summary>
        public Release FindReaderRelease()
        {
            SamVersionInfo info = m_artemisSAM.GetVersionInfo();
            return ReleaseIdentifier.FindRelease(Util.ByteArrayToHexString(info.FirmwareId), Util.ByteArrayToHexString(info.Version));
        }

        /// <summary>
        /// Set the keys used for snmp communication
        /// </summary>
        public void SetSNMPKeys(string authenticationKey, string privacyKey)
        {
            // Both keys must be non-empty. The current engine ID and username are kept, and only
            // the keys in the builder change.
            Guard.NullOrEmptyString(authenticationKey, "authenticationKey");
            Guard.NullOrEmptyString(privacyKey, "privacyKey");

            m_authKey = authenticationKey;
            m_privKey = privacyKey;
            m_snmpV3.SetConfiguration(m_authKey, m_privKey, m_selectedEngineId, m_selectedUsername);
        }

        /// <summary>
        /// Set the SDI service URL
        /// </summary>
        public string RetrieveServiceUrl
        {
            get { return this.m_sdiUrl; }
            // Replaces both web-service instances rather than changing the old ones. It then
            // copies the current retry count and timeout, because new instances would not carry
            // them over.
            set
            {
                this.m_sdiUrl = value;
                m_encryptionService = new EncryptionService(value);
                m_retrieveService = new RetrieveService(value);

                m_encryptionService.NumOfTries = SDIWebServiceRetryCount;
                m_encryptionService.TimeOut = SDIWebServiceTimeout;
                m_retrieveService.NumOfTries = SDIWebServiceRetryCount;
                m_retrieveService.TimeOut = SDIWebServiceTimeout;   
            }
        }


        /// <summary>
        /// Sets configuration mode (Reader mode, SDI mode, LocalClear mode)
        /// </summary>
        public ConfigurationMode ConfigurationMode
        {
            get { return m_configMode; }
            set
            {
                // LocalClear makes locally built set requests Reportable, with no authentication
                // or privacy. Every other mode uses PrivAuth. The flags are fixed at the moment
                // the mode is set.
                if (value == ConfigurationMode.LocalClear)
                {
                    this.m_securityLevel = SDI.SnmpV3.ProtocolFlags.Reportable;                
                }
                else
                {
                    this.m_securityLevel  = SDI.SnmpV3.ProtocolFlags.PrivAuth;                
                }

                m_configMode = value;
            }
        }

        /// <summary>
        /// Defines the Artemis SAM to use
        /// </summary>
        public void SetArtemisSam(ArtemisSam sam)
        {
            // Uses the default username, so the SAM must have that username registered under one
            // of its engine IDs.
            SetArtemisSam(sam, ASN1TypeNames.VAL_USERNAME_QUAROFEN);
        }


        /// <summary>
        /// Defines the Artemis SAM to use
        /// </summary>
        public void SetArtemisSam(ArtemisSam sam, string requestedUsername)
        {
            // The SAM is stored and its cache cleared before the lookup. If the lookup throws, the
            // manager still holds the new SAM but keeps the previous username and engine ID.
            this.m_artemisSAM = sam;
            m_artemisSAM.ClearSnmpContextCache();

            // find username from SAM side and prepare secure messages
            // For the moment, our customer uses quarofen user name by default so SAM registers quarofen user to its cache
            // only with its engine ID.
            // To support more user, it still needs to change JCOP side not to restrict the number of pair in
            // its HashMap
            List<string> engineIDs = this.m_artemisSAM.RegisteredEngineIds;
            // Walks every registered engine ID and its usernames. The first engine ID that lists
            // the requested username wins, and any later duplicates are ignored.
            foreach (string engID in engineIDs)
            {
                List<string> usernames = this.m_artemisSAM.GetRegisteredUsernames(engID);
                foreach (string username in usernames)
                {
                    if (username == requestedUsername)
                    {
                        m_selectedUsername = username;
                        m_selectedEngineId = engID;

                        // The (synchronization) keys are common for the following usernames in current version of SP401F)
                        if (m_selectedUsername == ASN1TypeNames.VAL_USERNAME_QUAROFEN || m_selectedUsername == ASN1TypeNames.VAL_USERNAME_MOCMASTERDEV)
                        {
                            m_authKey = OEM_ADMIN_DEFAULT_SNMP_AUTH_KEY;
                            m_privKey = OEM_ADMIN_DEFAULT_SNMP_AUTH_KEY;
                        }
                        // The (synchronization) keys for "oemadmin" user are different
                        else if (m_selectedUsername == ASN1TypeNames.VAL_USERNAME_QUAROFENMASTERDEV)
                        {
                            m_authKey = "YOUR_MASTERDEV_SNMP_AUTH_KEY";
                            m_privKey = "YOUR_MASTERDEV_SNMP_PRIV_KEY";
                        }

                        m_snmpV3.SetConfiguration(m_authKey, m_privKey, m_selectedEngineId, m_selectedUsername);
                        return;
                    }
                }
            }

            // Not found : raise an exception
            throw new Exception("Unable to find " + requestedUsername + " username used to connect to Artemis2 SAM :(");
        }

        /// <summary>
        /// Defines the data models to use
        /// </summary>
        public void SetDataModels(IMedia media, params DataModelEntry[] dataModelEntries)
        {
            // Turns the media's protocol value into a byte tag, maps it to a frame protocol, then
            // builds the data-model blob with the overload below.
            SetDataModels(MessageBuilder.GetEnumFromTag<FrameProtocol.EnumType>((byte)(int)media.Protocol), dataModelEntries);
        }

        /// <summary>
        /// Reset data models
        /// Removes the last explicit user defined data models
        /// </summary>
        public void ResetDataModels()
        {
            // With no caller entries and the default protocol, the data region holds only the four
            // default models.
            SetDataModels(FrameProtocol.EnumType.m756, new DataModelEntry[] {});
        }

        /// <summary>
        /// Loads all the configuration items in a reader
        /// </summary>
        /// <param name="configItems"></param>
        public void LoadConfigurationItems(IEnumerable<ConfigurationItem> configItems)
        {
            // A null sequence returns before the SAM check. Items load in order, and if one
            // throws, the remaining items are skipped while the earlier ones stay applied on the
            // reader.
            if (configItems == null) return;

            Guard.Against<InvalidOperationException>(m_artemisSAM == null, "Artemis SAM is null"); 

            foreach (ConfigurationItem configItem in configItems)
            {
                LoadConfigurationItem(configItem);
            }
        }

        /// <summary>
        /// Loads a single configuration item
        /// </summary>
        /// <param name="item"></param>
        public void LoadConfigurationItem(ConfigurationItem item)
        {
            // Assembly items are skipped silently and not logged.
            if (item is AssemblyConfigurationItem) return; //cannot set assembly items

            
            // Key values are masked in the log. Other items log their value in full.
            log.InfoFormat("Loading Item Value : {0} {1}  Value={2}", item.Oid, item.Description, item is KeyConfigurationItem ? "********" : item.Value);

            if (item is KeyConfigurationItem)
            {
                KeyConfigurationItem keyItem = (KeyConfigurationItem)item;
                // The internal-key marker or an empty value means the key comes from the retrieval
                // service, which needs SDI mode. Any other value is sent as a plain-text key,
                // which SDI mode refuses.
                if (keyItem.Value == Oids.OidNames.VAL_INTERNAL_KEY || keyItem.Value == string.Empty)
                {
                    Guard.Against<InvalidOperationException>(ConfigurationMode != ConfigurationMode.SDI, "Internal keys only available from SDI");
                    LoadKey(keyItem.Oid, keyItem.Storage);
                }
                else
                    LoadKey(keyItem.Oid, keyItem.Value,keyItem.Storage);
            }
            else
            {
                LoadData(item.Oid, item.Value);
            }
            // When an expected KCV is set, the SAM's KCV for the OID is read back after the load
            // and compared without regard to case. A mismatch throws, even though the value has
            // already been written.
            if (!string.IsNullOrEmpty(item.ExpectedKCV))
            {
                string kcv = m_artemisSAM.GetItemKCV(item.Oid);
                Guard.Against<InvalidOperationException>(kcv.ToLower() != item.ExpectedKCV.ToLower(),
                    string.Format("SNMPConfigurator couldn't load data element {0} on card. \n Returned KCV {1} is different from expected KCV {2}", item.Oid, kcv, item.ExpectedKCV));
            }
        }

        /// <summary>
        /// Defines the data models to use
        /// </summary>
        public void SetDataModels(QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType frameProtocol, params DataModelEntry[] dataModelEntries)
        {
            // Counts the entries in the first region: four defaults, plus the caller's entries
            // when they share the default frame protocol. Example: two caller entries with m756
            // give header tag followed by 06, then six encodings. With another protocol the header
            // count is 04, and a second region follows holding that protocol's tag, 02 and the two
            // entries.
            int m_dataRegionDescriptor = m_defaultDataModelEntries.Count;

            if (frameProtocol == FrameProtocol.EnumType.m756)
                m_dataRegionDescriptor += dataModelEntries.Length;

            string dataModel = string.Empty;

            int tag1 = MessageBuilder.GetEnumTag(FrameProtocol.EnumType.m756);

            // Each tag and count is written as two upper-case hex digits, so each is expected to
            // fit in one byte (0 to 255).
            dataModel = tag1.ToString("X2") + m_dataRegionDescriptor.ToString("X2");

            foreach (DataModelEntry modelEntry in m_defaultDataModelEntries)
                dataModel += Util.ByteArrayToHexString(modelEntry.Encoded);

            if (frameProtocol != FrameProtocol.EnumType.m756)
                dataModel += MessageBuilder.GetEnumTag(frameProtocol).ToString("X2") + dataModelEntries.Length.ToString("X2");

            foreach (var entry in dataModelEntries)
                dataModel += Util.ByteArrayToHexString(entry.Encoded);

            // The whole hex blob is written as one persistent data value, replacing the reader's
            // data-model configuration in a single load.
            LoadData(OidNames.OID_OEM_ADMIN_DATA_MODEL, dataModel);
        }

        /// <summary>
        /// Configure the media output behavior on the reader.
        /// </summary>
        /// <param name="mediaOutputType">MediaOutput indicating where to send the media data (usb, rs232, ...)</param>
        public void SetMediaOutput(MediaOutput mediaOutputType)
        {
            // The enum value is cast to one byte, so output type 2 is written as the hex string
            // 02.
            byte[] mediaOut = new byte[1];
            mediaOut[0] = (byte)mediaOutputType;
            this.LoadData(OidNames.OID_OEM_ADMIN_USBHID_MOC_MODE, Util.ByteArrayToHexString(mediaOut));
        }

        /// <summary>
        /// Load a key in the configuration
        /// </summary>
        /// <param name="keyOid">OID in X.50 follwowing ASN.1 Notation</param>
        /// <param name="keyValue">Key value</param>
        /// <param name="keyDescription">OID description field</param>
        public void LoadKey(string keyOid, string keyValue, string keyDescription)
        {
            // Sends two set requests: the key in plain text, then its ASCII description wrapped in
            // an octet string under the description prefix. Only non-SDI modes are allowed. The
            // key OID is used as given, with no dotted-notation conversion.
            Guard.NullOrEmptyString(keyOid, "keyOid");
            Guard.NullOrEmptyString(keyValue, "keyValue");
            Guard.NullOrEmptyString(keyDescription, "keyDescription");
            Guard.Against<InvalidOperationException>(ConfigurationMode == ConfigurationMode.SDI, "SDI configuration mode can't load keys as plain text");
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");


            string msg = m_snmpV3.buildSnmpMessage(SDI.SnmpV3.PDUType.SnmpV3SetRequest, keyOid, keyValue, this.m_securityLevel);
            
            InvokeOnConfigurationItemBeginLoad(keyOid, msg);
            m_artemisSAM.ExchangeSnmpMessage(msg);
            InvokeOnConfigurationItemEndLoad(keyOid, msg);

            // Now load the object description
            string dataOid = OidNames.OIDM_KEY_DESCRIPTION_PREFIX + keyOid;

            // ASCII to hex, then wrapped as an ASN.1 octet string. GetKeyDescription reverses this
            // by reading the first object and converting it back to ASCII.
            keyDescription = ASN1Util.BuildOctectString( Util.AsciiStringToHexString(keyDescription) );
            msg = m_snmpV3.buildSnmpMessage(SDI.SnmpV3.PDUType.SnmpV3SetRequest, dataOid, keyDescription, this.m_securityLevel);

            InvokeOnConfigurationItemBeginLoad(keyDescription, msg);
            m_artemisSAM.ExchangeSnmpMessage(msg);
            InvokeOnConfigurationItemEndLoad(keyOid, msg);
        }

        /// <summary>
        /// Update description of a loaded key (using updateKey) in the configuration
        /// </summary>
        /// <param name="keyOid">OID in X.50 follwowing ASN.1 Notation</param>
        /// <param name="keyDescription">OID description field</param>
        public void UpdateKeyDescription(string keyOid, string keyDescription)
        {
            Guard.NullOrEmptyString(keyOid, "keyOid");
            Guard.NullOrEmptyString(keyDescription, "keyDescription");
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");

            // Now load the object description
            string dataOid = OidNames.OIDM_KEY_DESCRIPTION_PREFIX + keyOid;

            keyDescription = ASN1Util.BuildOctectString(Util.AsciiStringToHexString(keyDescription));
            // Goes through Encrypt rather than the builder directly. In SDI mode the description
            // message therefore comes from the encryption service, and in the other modes it uses
            // the current security flags.
            var msg = Encrypt(dataOid, keyDescription);

            InvokeOnConfigurationItemBeginLoad(keyDescription, msg);
            m_artemisSAM.ExchangeSnmpMessage(msg);
            InvokeOnConfigurationItemEndLoad(keyOid, msg);
        }

        /// <summary>
        /// Use this method to load an internal SAM encryption key in the configuration
        /// Only useable with SDI configuration mode
        /// </summary>
        /// <param name="keyOid">OID in X.50 follwowing ASN.1 Notation</param>
        public void LoadKey(string keyOid, StorageType storageType)
        {
            Guard.NullOrEmptyString(keyOid, "keyOid");
            Guard.Against<InvalidOperationException>(ConfigurationMode != ConfigurationMode.SDI, "This configuration mode can't load keys from RetrieveService");
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");

            // A dotted OID is encoded to its hex form. An OID with no dot is taken to be encoded
            // already.
            if (keyOid.Contains("."))
            {
                keyOid = Util.ByteArrayToHexString(SDI.SnmpV3.SnmpV3.OIDEncode(keyOid));
            }

            //save the orignal OID
            string keyOriOid = keyOid;

            if (storageType == StorageType.Volatile)
            {
                keyOid = OidNames.OIDM_RAM_PREFIX + keyOid;
            }


            // The service returns a complete message ready to send, so no local keys are involved
            // in this path.
            string msg = Retrieve(keyOriOid, keyOid);

            InvokeOnConfigurationItemBeginLoad(keyOid, msg);
            m_artemisSAM.ExchangeSnmpMessage(msg);
            InvokeOnConfigurationItemEndLoad(keyOid, msg);
        }

        /// <summary>
        /// Load a persistent internal SAM encryption key in the configuration
        /// Only useable with SDI configuration mode
        /// </summary>
        /// <param name="keyOid">OID in X.50 follwowing ASN.1 Notation</param>
        public void LoadKey(string keyOid)
        {
            LoadKey(keyOid, StorageType.Persistent);
        }

        /// <summary>
        /// Load a key in the configuration
        /// </summary>
        /// <param name="keyOid">OID in X.50 follwowing ASN.1 Notation</param>
        /// <param name="keyValue">Key value</param>
        public void LoadKey(string keyOid, string keyValue, StorageType storageType)
        {
            Guard.NullOrEmptyString(keyOid, "keyOid");
            Guard.NullOrEmptyString(keyValue, "keyValue");
            // Plain-text key values may only be built locally. In SDI mode keys must come from the
            // retrieval-service overload.
            Guard.Against<InvalidOperationException>(ConfigurationMode == ConfigurationMode.SDI, "This configuration mode requires RetrieveService to load keys");
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");

            // Volatile storage prepends the RAM prefix to the OID as given. Unlike LoadData, a
            // dotted OID is not encoded here.
            if (storageType == StorageType.Volatile)
            {
                keyOid = OidNames.OIDM_RAM_PREFIX + keyOid;
            }

            string msg = m_snmpV3.buildSnmpMessage(SDI.SnmpV3.PDUType.SnmpV3SetRequest, keyOid, keyValue, this.m_securityLevel);

            InvokeOnConfigurationItemBeginLoad(keyOid, msg);
            m_artemisSAM.ExchangeSnmpMessage(msg);
            InvokeOnConfigurationItemEndLoad(keyOid, msg);

        }

        /// <summary>
        /// Load a persistent key in the configuration
        /// </summary>
        /// <param name="keyOid">OID in X.50 follwowing ASN.1 Notation</param>
        /// <param name="keyValue">Key value</param>
        public void LoadKey(string keyOid, string keyValue)
        {
            LoadKey(keyOid, keyValue, StorageType.Persistent);
        }

        /// <summary>
        /// Load a data in the configuration
        /// </summary>
        /// <param name="dataOid">OID in X.50 follwowing ASN.1 Notation</param>
        /// <param name="dataValue">Data content in hexadecimal format</param>
        public void LoadData(string dataOid, string dataValue, StorageType storageType)
        {
            // Value and OID are both required. A dotted value is encoded as an OID too, so a value
            // such as 1.2.3 is written as its encoded OID bytes rather than as text.
            Guard.NullOrEmptyString(dataOid, "dataOid");
            Guard.NullOrEmptyString(dataValue, "dataValue");
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");

            if (dataOid.Contains("."))
            {
                dataOid = Util.ByteArrayToHexString(SDI.SnmpV3.SnmpV3.OIDEncode(dataOid));
            }
            if (dataValue.Contains("."))
            {
                dataValue = Util.ByteArrayToHexString(SDI.SnmpV3.SnmpV3.OIDEncode(dataValue));
            }

            // The RAM prefix is added after encoding, so it always precedes the hex-encoded OID.
            if (storageType == StorageType.Volatile)
            {
                dataOid = OidNames.OIDM_RAM_PREFIX + dataOid;
            }

            string msg = null;

            // Encrypt chooses between the SDI service and local building. The events below receive
            // the data value rather than the message, unlike the key loaders.
            msg = Encrypt(dataOid, dataValue);

            InvokeOnConfigurationItemBeginLoad(dataOid, dataValue);
            m_artemisSAM.ExchangeSnmpMessage(msg);
            InvokeOnConfigurationItemEndLoad(dataOid, dataValue);
        }

        /// <summary>
        /// Load a persistent data in the configuration
        /// </summary>
        /// <param name="dataOid">OID in X.50 follwowing ASN.1 Notation</param>
        /// <param name="dataValue">Data content in hexadecimal format</param>
        public void LoadData(string dataOid, string dataValue)
        {
            LoadData(dataOid, dataValue, StorageType.Persistent);
        }

        /// <summary>
        /// Load a bunch of datas in the configuration
        /// Note that this method could hide an encoded message problem
        /// </summary>
        public void LoadData(Dictionary<string, string> data)
        {
            // Pairs load one at a time in dictionary order. If one throws, the rest are skipped
            // and the earlier ones stay written.
            foreach (KeyValuePair<string, string> kv in data)
            {
                LoadData(kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// Get description of a key loaded in the configuration
        /// </summary>
        /// <param name="keyOid">OID in X.50 follwowing ASN.1 Notation</param>
        /// <returns>The key description</returns>
        public string GetKeyDescription(string keyOid)
        {
            Guard.NullOrEmptyString(keyOid, "keyOid");

            // The description lives at the description prefix joined to the key OID exactly as
            // passed in, so the OID form must match the one used when the key was loaded.
            string descOid = OidNames.OIDM_KEY_DESCRIPTION_PREFIX + keyOid;

            string data = GetData(descOid);

            byte tag;
            int len;
            // Reads only the first ASN.1 object's content and discards its tag and length, then
            // converts that hex back to ASCII.
            string desc = ASN1Util.GetNextObject(data, out tag, out len);

            return Util.HexStringToAsciiString(desc);
        }


        /// <summary>
        /// Get the list of revoked OIDs
        /// </summary>
        public List<string> GetRevokedOids()
        {
            List<string> revokedOids = new List<string>();

            string data = GetData(OidNames.OIDM_REVOKED_OIDS_LIST);

            // Two hex characters, a single byte, is treated as an empty list.
            if (data.Length == 2)
            {
                // empty
                return revokedOids;
            }

            // The value is a run of length-prefixed entries: one length byte, then that many
            // bytes. Example: 03AABBCC02DDEE gives AABBCC (2+6 is not 14), continues with 02DDEE,
            // gives DDEE, and stops because 2+4 equals 6.
            while (true)
            {
                int len = Convert.ToInt32(data.Substring(0, 2), 16);
                revokedOids.Add(data.Substring(2, len * 2));
                if (2 + len * 2 == data.Length)
                    break;

                data = data.Substring(2 + len * 2);
            }

            return revokedOids;
        }

        /// <summary>
        /// Get the value of a counter
        /// </summary>
        public int GetCounter(CounterType counterType)
        {
            string oid = CounterConfigItem.GetCounterOID(counterType);

            string data = GetData(oid);

            // The first eight hex characters (four bytes) are skipped and the rest is read as hex.
            // For example, 0A0B0C0D0000012C gives 0000012C, which is 300.
            return int.Parse(data.Substring(8), NumberStyles.HexNumber);
        }

        /// <summary>
        /// Get the value of multiple counters
        /// </summary>
        public Dictionary<CounterType, int> GetCounters(List<CounterType> counterTypes)
        {
            Dictionary<CounterType, int> counters = new Dictionary<CounterType, int>();

            foreach (CounterType counterType in counterTypes)
            {
                // A counter that fails to read is left out of the result, so the dictionary can
                // hold fewer entries than were requested and does not say which ones failed.
                try
                {
                    counters.Add(counterType, GetCounter(counterType));
                }
                catch
                {
                }
            }

            return counters;
        }

        /// <summary>
        /// Exports key in an Artemis reader. There are pre-requisites.
        /// SetManager must be called with "Local" configuration mode.
        /// </summary>
        /// <param name="keyOid">OID in X.50 follwowing ASN.1 Notation</param>
        /// <returns>SNMP message to keep. It can be later written on another reader if this one is cloned</returns>
        public string ExportKey(string keyOid)
        {
            Guard.NullOrEmptyString(keyOid, "keyOid");
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");
            // Strictly Local mode is required, so LocalClear is refused as well.
            Guard.Against<InvalidOperationException>(!(this.ConfigurationMode == ConfigurationMode.Local), "Artemis SAM is needed to export keys");

            // A get request at the export OID carrying the key OID as an octet string, always sent
            // with PrivAuth whatever the mode. The SAM's raw answer is returned untouched so it
            // can later be replayed with ImportKey.
            string msg = m_snmpV3.buildSnmpMessage(SDI.SnmpV3.PDUType.SnmpV3GetRequest, OidNames.OIDM_OEM_ADMIN_EXPORT_SECRET, ASN1Util.BuildOctectString(keyOid), SDI.SnmpV3.ProtocolFlags.PrivAuth);

            return m_artemisSAM.ExchangeSnmpMessage(msg);
        }

        /// <summary>
        /// Exports a key and fetches its description
        /// </summary>
        public string ExportKey(string keyOid, out string keyDescription)
        {
            string result = ExportKey(keyOid);

            keyDescription = string.Empty;
            // A failing description read leaves the description empty while the exported message
            // is still returned. A failing export itself still throws.
            try
            {
                keyDescription = GetKeyDescription(keyOid);
            }
            catch
            { }

            return result;
        }

        /// <summary>
        /// Imports key to on Artemis reader. Therer are pre-requisites.
        /// SetManager must be called with "Local" configuration mode.
        /// MUST create a KDK with OemAdminExportKeyToSnmpMessage method before calling this method.
        /// </summary>
        /// <param name="snmpMessage">SNMP message that contains key to load. It is built with ExportKeyToSnmpMessage method.</param>
        public void ImportKey(string snmpMessage)
        {
            Guard.NullOrEmptyString(snmpMessage, "snmpMessage");
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");
            Guard.Against<InvalidOperationException>(!(this.ConfigurationMode == ConfigurationMode.Local), "Artemis SAM is needed to import keys");

            // The message is replayed as-is, so it is not rebuilt with this manager's keys, engine
            // ID or username.
            m_artemisSAM.ExchangeSnmpMessage(snmpMessage);
        }

        /// <summary>
        /// Imports key to on Artemis reader. Therer are pre-requisites.
        /// SetManager must be called with "Local" configuration mode.
        /// MUST create a KDK with OemAdminExportKeyToSnmpMessage method before calling this method.
        /// </summary>
        /// <param name="snmpMessage">SNMP message that contains key to load. It is built with ExportKeyToSnmpMessage method.</param>
        public void ImportKey(string snmpMessage, string keyOid, string keyDescription)
        {
            Guard.NullOrEmptyString(keyOid, "keyOid");

            // The key is imported before its description is written. If the description update
            // throws, the imported key stays on the reader.
            ImportKey(snmpMessage);
            UpdateKeyDescription(keyOid, keyDescription);
        }


        /// <summary>
        /// Decodes a value read from the reader according to its OID
        /// </summary>
        private string DecodeOIDUsingCustomerAndContextInformations(string oid, string value)
        {
            switch (oid)
            {
                // For this OID the first six hex characters (three bytes) are dropped when more
                // follow. AABBCC1234 becomes 1234, while a value of six or fewer characters is
                // returned unchanged.
                case OidNames.OIDM_OEM_QUAROFEN_DYNMC_AUTHNTCTR:
                    if (value.Length > 6)
                        return value.Substring(6);
                    return value;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Get data from the reader
        /// </summary>
        /// <param name="dataOid">OID in X.50 follwowing ASN.1 Notation</param>
        /// <param name="secureMode">Use secure mode to send the message</param>
        public string GetData(string dataOid, bool secureMode)
        {
            Guard.NullOrEmptyString(dataOid, "dataOid");
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");

            QuaroFen.SDI.SnmpV3.ProtocolFlags securityLevel = QuaroFen.SDI.SnmpV3.ProtocolFlags.Reportable;
            // Reportable is always set. Secure mode adds PrivAuth, and these flags do not depend
            // on ConfigurationMode.
            if (secureMode)
                securityLevel = QuaroFen.SDI.SnmpV3.ProtocolFlags.Reportable | QuaroFen.SDI.SnmpV3.ProtocolFlags.PrivAuth;

            string smsg = m_snmpV3.buildSnmpMessage(QuaroFen.SDI.SnmpV3.PDUType.SnmpV3GetRequest, dataOid, null, securityLevel);

            string panswer = m_artemisSAM.ExchangeSnmpMessage(smsg);

            QuaroFen.SDI.SnmpV3.SnmpV3Message rcv = m_snmpV3.AnalyseSnmpAnswer(panswer);

            // Varbind OIDs are compared as hex strings, so dataOid must already be in encoded hex
            // form. A dotted OID never matches, and the method then returns null.
            foreach (SDI.SnmpV3.VarBind varBind in rcv.VarBinds)
            {
                if (Util.ByteArrayToHexString(varBind.Oid) == dataOid)
                {
                    return this.DecodeOIDUsingCustomerAndContextInformations(dataOid, Util.ByteArrayToHexString(varBind.Value));
                }
            }

            return null;
        }

        /// <summary>
        /// Get data from the reader
        /// </summary>
        public string GetData(string dataOid)
        {
            return GetData(dataOid, false);
        }

        #region Event helpers
        private void InvokeOnConfigurationItemBeginFetch(string oid, string message)
        {
            if (OnConfigurationItemBeginFetch != null)
                OnConfigurationItemBeginFetch(this, new ConfigurationItemsArgs(new ConfigurationItem(oid, message)));
        }

        private void InvokeOnConfigurationItemEndFetch(string oid, string message)
        {
            if (OnConfigurationItemEndFetch != null)
                OnConfigurationItemEndFetch(this, new ConfigurationItemsArgs(new ConfigurationItem(oid, message)));
        }

        /// <summary>
        /// Logs the OID's name and the message at debug level before notifying subscribers. The
        /// fetch helpers only notify.
        /// </summary>
        private void InvokeOnConfigurationItemBeginLoad(string oid, string message)
        {
            log.DebugFormat("Loading OID {0}", OidNames.GetOidName(oid));
            log.DebugFormat("Message: {0}", message);

            if (OnConfigurationItemBeginLoad != null)
                OnConfigurationItemBeginLoad(this, new ConfigurationItemsArgs(new ConfigurationItem(oid, message)));
        }

        private void InvokeOnConfigurationItemEndLoad(string oid, string message)
        {
            if (OnConfigurationItemEndLoad != null)
                OnConfigurationItemEndLoad(this, new ConfigurationItemsArgs(new ConfigurationItem(oid, message)));
        }
        #endregion

        /// <summary>
        /// Delete OID value
        /// 
        /// </summary>
        /// <param name="dataOid"></param>
        /// <param name="storageType"></param>
        public void DeleteKeyDescription(string dataOid, StorageType storageType)
        {
                // Removes the description entry stored under the description prefix joined to the
                // given OID.
                Delete(OidNames.OIDM_KEY_DESCRIPTION_PREFIX + dataOid, storageType);

        }

        /// <summary>
        /// Delete OID value
        /// 
        /// </summary>
        /// <param name="dataOid"></param>
        /// <param name="storageType"></param>
        public void Delete(string dataOid, StorageType storageType)
        {
            Delete(dataOid, storageType, false);
        }

        /// <summary>
        /// Set allowAttemptWithOldDeleteFormat to keep a legacy-format message ready for SAMs that
        /// reject the current delete format. It is only built outside SDI mode.
        /// </summary>
        public void Delete(string dataOid, StorageType storageType, bool allowAttemptWithOldDeleteFormat)
        {
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");

            //save the orignal OID
            string oriOid = dataOid;

            // The original OID is kept for the events, while the RAM-prefixed form is the one
            // deleted.
            if (storageType == StorageType.Volatile)
            {
                dataOid = OidNames.OIDM_RAM_PREFIX + dataOid;
            }


            string msg = null;
            string msgOld = null; //sam 1.0.2 expects this snmp structure for remove, sam >= 1.0.3 expects the other

            //sdi
            if( this.ConfigurationMode == ConfigurationMode.SDI )                                              
            {
                InvokeOnConfigurationItemBeginFetch(oriOid, OidNames.VAL_INTERNAL_DELETE_VALUE);
                // The delete marker is passed as the OID and the target as the value, matching the
                // local format, where the delete OID is set with the target OID as its value.
                msg = m_encryptionService.GetItem(m_selectedEngineId, m_selectedUsername, dataOid, OidNames.VAL_INTERNAL_DELETE_VALUE);
                InvokeOnConfigurationItemEndFetch(oriOid, OidNames.VAL_INTERNAL_DELETE_VALUE);
            }
            else //snmp
            {
                if (allowAttemptWithOldDeleteFormat)
                {
                    //prepare the legacy format for before SAM 1.0.3
                    string rawdata = ASN1Util.BuildSequence(SDI.SnmpV3.SnmpV3.BuildOID(QuaroFen.Smartcard.Reader.Artemis.Configuration.Oids.OidNames.VAL_INTERNAL_DELETE_VALUE), SDI.SnmpV3.SnmpV3.BuildOID(dataOid));
                    // Legacy layout: a raw sequence of two OIDs, the delete marker followed by the
                    // target, sent as a set request with PrivAuth.
                    msgOld = m_snmpV3.buildSnmpMessage(SDI.SnmpV3.PDUType.SnmpV3SetRequest, rawdata, SDI.SnmpV3.ProtocolFlags.PrivAuth);
                }

                //prepare the format for SAM 1.0.3 and greater
                msg = m_snmpV3.buildSnmpMessage(SDI.SnmpV3.PDUType.SnmpV3SetRequest, OidNames.VAL_INTERNAL_DELETE_VALUE, dataOid, SDI.SnmpV3.ProtocolFlags.PrivAuth);
            }

            InvokeOnConfigurationItemBeginLoad(oriOid, msg);
            
            
            //send the delete operation
            try
            {
                // If the current format fails, the legacy message is tried once. If the legacy
                // exchange also throws, that exception propagates instead of the first one. The
                // end event is raised only after one of them succeeds.
                m_artemisSAM.ExchangeSnmpMessage(msg);
            }
            catch (Exception eex)
            {
                bool oldMethodSucceded = false;

                //some versions of sam (< 1.0.3) needs this old method - try on error
                if (allowAttemptWithOldDeleteFormat)
                {
                    if (msgOld != null)
                    {
                        m_artemisSAM.ExchangeSnmpMessage(msgOld);
                        oldMethodSucceded = true;
                    }
                }

                if (oldMethodSucceded == false)
                 {
                     throw eex; //if old method failed or wasn't available, rethrow exception
                 }
            }


           
            InvokeOnConfigurationItemEndLoad(oriOid, msg);
        }

        ///SDI

        public string Retrieve(string dataOid, string targetOid)
        {
            // Targets the session's selected engine ID and username.
            return Retrieve(dataOid, targetOid, m_selectedEngineId, m_selectedUsername);
        }

        public string Retrieve(string dataOid, string targetOid, string targetEngineID, string targetUserName)
        {
            // Only SDI mode can reach the retrieval service. The begin event always reports the
            // internal-key marker as its value.
            if (this.ConfigurationMode != ConfigurationMode.SDI)
                throw new InvalidOperationException("Must be SDI");
            InvokeOnConfigurationItemBeginFetch(dataOid, OidNames.VAL_INTERNAL_KEY);

            string message = string.Empty;
            // The service receives the source OID and the target OID and returns a complete
            // message, which is handed back as-is.
            message = m_retrieveService.GetItem(targetEngineID, targetUserName, dataOid, targetOid);
            InvokeOnConfigurationItemEndFetch(targetOid, message);
            return message;
        }

        public string Encrypt(string dataOid, string dataValue)
        {
            // Targets the current session, so the builder's engine ID and username stay the same
            // on the local path.
            return Encrypt(dataOid, dataValue, m_selectedEngineId, m_selectedUsername);
        }

        /// <summary>
        /// Encrypt SNMP message for an equivalent Artemis reader session
        /// </summary>
        public string Encrypt(string dataOid, string dataValue, string targetEngineID, string targetUserName)
        {
            Guard.NullOrEmptyString(dataOid, "dataOid");
            Guard.NullOrEmptyString(dataValue, "dataValue");
            Guard.NullOrEmptyString(targetEngineID, "targetEngineID");
            Guard.NullOrEmptyString(targetUserName, "targetUserName");
            // The internal-key marker cannot be encrypted as a value. Such keys must go through
            // Retrieve.
            Guard.Against<ArgumentException>(dataValue == Oids.OidNames.VAL_INTERNAL_KEY, "dataValue Invalid value");

            if (ConfigurationMode == ConfigurationMode.SDI)
            {
                
                InvokeOnConfigurationItemBeginFetch(dataOid, dataValue);

                string message = string.Empty;
                // In the SDI path the value is passed before the OID. No local keys are used.
                message = m_encryptionService.GetItem(targetEngineID, targetUserName, dataValue, dataOid);
                InvokeOnConfigurationItemEndFetch(dataOid, message);
                return message;
   
            }
            else
            {
                // The builder is reconfigured for the target engine ID and username and left that
                // way. Later messages built by other methods use this target until
                // SetConfiguration is called again.
                this.m_snmpV3.SetConfiguration(m_authKey, m_privKey, targetEngineID, targetUserName);
                return m_snmpV3.buildSnmpMessage(SDI.SnmpV3.PDUType.SnmpV3SetRequest, dataOid, dataValue, this.m_securityLevel);
            }
        }
         //Find a list of oids contained under the requested root oid
        private List<string> PrivateEnumerateOIDs(string requestedRootOID)
        {
            // Pages through the SAM's OID list. Each request sends the start index as an ASN.1
            // integer, plus the root as an octet string when one is given. The root is passed
            // through unchanged, without the dotted-notation conversion LoadData applies.
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");

            List<string> oids = new List<string>();

            uint index = 0;
            uint resultsFound;
            uint entriesReturned;
            do {
                resultsFound = 0;
                entriesReturned = 0;

                string index_integer = ASN1Util.BuildInteger(index);

                if (!string.IsNullOrEmpty(requestedRootOID))
                {
                    string encoded_rootoid = requestedRootOID;
                    index_integer += ASN1Util.BuildOctectString(encoded_rootoid);
                }

                string msg = m_snmpV3.buildSnmpMessage(SDI.SnmpV3.PDUType.SnmpV3GetRequest, OidNames.OIDM_VOLATILE_ENUM_START, index_integer, SDI.SnmpV3.ProtocolFlags.Reportable);

                string answer = m_artemisSAM.ExchangeSnmpMessage(msg);

                QuaroFen.SDI.SnmpV3.SnmpV3Message result = m_snmpV3.AnalyseSnmpAnswer(answer);
                foreach (SDI.SnmpV3.VarBind varBind in result.VarBinds)
                {
                    if (Util.ByteArrayToHexString(varBind.Oid) == OidNames.OIDM_VOLATILE_ENUM_START)
                    {
                        string octetString = Util.ByteArrayToHexString(varBind.Value);

                        byte octetStringTag;
                        int octetStringLength;
                        // The varbind value is an octet string whose content is a sequence of
                        // objects. Each call takes one object and hands back the remainder until
                        // nothing is left.
                        string oidList = ASN1Util.GetNextObject(octetString, out octetStringTag, out octetStringLength);

                        while (oidList.Length > 0)
                        {
                            string nextOID = ASN1Util.GetNextObject(oidList, out octetStringTag, out octetStringLength, out oidList);
                            entriesReturned++;
                            // Description entries count towards the page size but are never
                            // reported or returned.
                            if (!nextOID.StartsWith(OidNames.OIDM_KEY_DESCRIPTION_PREFIX))
                            {
                                if (OnConfigurationItemEnumerated != null)
                                {
                                    ConfigurationItem item = new ConfigurationItem(nextOID, string.Empty, string.Empty);
                                    OnConfigurationItemEnumerated(this, new ConfigurationItemsArgs(item));
                                }

                                oids.Add(nextOID);
                                resultsFound++;
                            }
                        }


                    }

                }

                // A page with fewer than five entries is taken as the last one. Example: pages of
                // 5, 5 and 2 entries request indexes 0, 5 and 10, then stop.
                if (entriesReturned < 5)
                {
                    break;
                }

                index += entriesReturned;
            } while (true);

            return oids;
        }


        /// <summary>
        /// Communicate with reader and return all OIDs available.
        /// </summary>
        /// <returns></returns>
        public List<string> EnumerateOIDs(string root)
        {
            // Rejects an empty root. The parameterless overload passes null, which enumerates
            // everything.
            Guard.NullOrEmptyString(root, "root");

            return PrivateEnumerateOIDs(root);
        }


        //Find all oids available
        public List<string> EnumerateOIDs()
        {
            return PrivateEnumerateOIDs(null);
        }

        public void ChangeOEMAdminKeys(string newAuthKey, string newPrivacyKey)
        {
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");

            Guard.NullOrEmptyString(newAuthKey, "newAuthenticationKey");
            Guard.NullOrEmptyString(newPrivacyKey, "newPrivacyKey");
            Guard.Against<InvalidOperationException>(this.ConfigurationMode == ConfigurationMode.SDI, "SDI configuration mode can not change keys (look at LocalClear instead)");

            // Only a session using the OEM username may run this. The key-change message targets
            // the LocalClear engine ID and is built from the builder's current configuration.
            if (this.m_selectedUsername != OidNames.VAL_USERNAME_OEM)
                throw new InvalidOperationException("Artemis SAM can only change OEM keys");

            QuaroFen.SDI.SnmpV3.KeyChangeGenerator generator = new QuaroFen.SDI.SnmpV3.KeyChangeGenerator(newAuthKey, newPrivacyKey);
            string message = generator.GenerateMessage(this.m_snmpV3, OidNames.VAL_ENGINEID_LOCALCLEAR, OidNames.VAL_USERNAME_OEM);
            m_artemisSAM.ExchangeSnmpMessage(message);
        }

        /// <summary>
        /// Change master administrator's keys.
        /// This method is useful to change the master administrator's keys.
        /// It is recommended to change the OEM keys if you use it.
        /// </summary>

        public void ChangeELBETOAdminKeys(string newAuthKey, string newPrivacyKey)
        {
            Guard.Against<InvalidOperationException>(this.m_artemisSAM == null, "Artemis SAM is null");

            Guard.NullOrEmptyString(newAuthKey, "newAuthenticationKey");
            Guard.NullOrEmptyString(newPrivacyKey, "newPrivacyKey");
            Guard.Against<InvalidOperationException>(this.ConfigurationMode == ConfigurationMode.SDI, "SDI configuration mode can not change keys (look at LocalClear instead)");

            // Only a session using the default username may run this. The key-change message
            // targets the SAM's chip-specific engine ID rather than the selected one.
            if (this.m_selectedUsername != OidNames.VAL_USERNAME_QUAROFEN)
                throw new InvalidOperationException("Artemis SAM can only change master's keys");

            QuaroFen.SDI.SnmpV3.KeyChangeGenerator generator = new QuaroFen.SDI.SnmpV3.KeyChangeGenerator(newAuthKey, newPrivacyKey);
            string message = generator.GenerateMessage(this.m_snmpV3, m_artemisSAM.ChipSpecificEngineId, OidNames.VAL_USERNAME_QUAROFEN);

            m_artemisSAM.ExchangeSnmpMessage(message);
        }

        /// <summary>
        /// Generate the message that changes the OEM administrator's keys.
        /// </summary>
        /// <param name="newAuthKey">New authentication key</param>
        /// <param name="newPrivacyKey">New privacy key</param>
        /// <returns></returns>

        public string GenerateChangeOEMAdminKeysMessage(string newAuthKey, string newPrivacyKey)
        {
            Guard.NullOrEmptyString(newAuthKey, "newAuthenticationKey");
            Guard.NullOrEmptyString(newPrivacyKey, "newPrivacyKey");
            Guard.Against<InvalidOperationException>(this.ConfigurationMode == ConfigurationMode.SDI, "SDI configuration mode can not change keys (look at LocalClear instead)");

            // Let's process it
            this.m_snmpV3.SetConfiguration(this.m_authKey, this.m_privKey, OidNames.VAL_ENGINEID_LOCALCLEAR, OidNames.VAL_USERNAME_OEM);

            QuaroFen.SDI.SnmpV3.KeyChangeGenerator generator = new QuaroFen.SDI.SnmpV3.KeyChangeGenerator(newAuthKey, newPrivacyKey);
            return generator.GenerateMessage(this.m_snmpV3, OidNames.VAL_ENGINEID_LOCALCLEAR, OidNames.VAL_USERNAME_OEM);
        }

        /// <summary>
        /// Load Xml file containing all parameters to upload to reader
        /// </summary>
        /// <param name="cfgFilePath">Path to configuration file</param>
        public void LoadConfigurationFile(string cfgFilePath)
        {
            Guard.NullOrEmptyString(cfgFilePath, "cfgFilePath");
            XmlConfigReader configxml = new XmlConfigReader();

            // Parses the XML file into configuration items and loads them in file order through
            // LoadConfigurationItems.
            IEnumerable<ConfigurationItem> configItems = configxml.Read(cfgFilePath);

            this.LoadConfigurationItems(configItems);

        }

        public void ChangeSecureChannelKey(SecureChannelKeyType keyType, string currentKey, string newKey)
        {
            // Builds a persistent load-key command whose key reference is the key type as one byte
            // and whose value is newKey's hex bytes. It is sent over a secure channel opened with
            // the current key, not over SNMP, so ConfigurationMode plays no part here.
            Payload payload = new Payload();
            SAMCommand cmd = new SAMCommand();
            payload.SamCommand = cmd;
            cmd.SamCommandProcessCardApi = new SamCommandProcessCardApi();
            cmd.SamCommandProcessCardApi.SamCommandCardApiLoadKey = new SamCommandCardApiLoadKey();
            cmd.SamCommandProcessCardApi.SamCommandCardApiLoadKey.IsPersistentKey = true;
            var loadkey = cmd.SamCommandProcessCardApi.SamCommandCardApiLoadKey;
            loadkey.KeyReferenceOID = new byte[] { (byte)keyType };
            cmd.SamCommandProcessCardApi.SamCommandCardApiLoadKey.KeyValue = Util.HexStringToByteArray(newKey);

            ElbetoSecureChannelClient secureChannelClient = new ElbetoSecureChannelClient(currentKey);

            m_artemisSAM.OpenSecureChannel(secureChannelClient, (byte)keyType, true );
            try
            {
                // Routes the request to the SAM application through the open channel's UID. An
                // error response is raised as an exception, and the finally block still closes the
                // channel.
                string request = MessageBuilder.Create()
                .WithRoute(NodeID.EnumType.sam, NodeID.EnumType.APP, NodeID.EnumType.sam, 0, secureChannelClient.secureChannelUID)
                .Build(payload);

                string ret = null;
                this.m_artemisSAM.Transmit(request, out ret);
                Payload response = MessageBuilder.Create().Decode<Payload>(ret);
                if (response.isErrorResponseSelected())
                {
                    throw new ArtemisMessageException(response);
                }
            }
            finally // important to close secure channel even in error situations
            {
                m_artemisSAM.CloseSecureChannel(secureChannelClient);
            }
        }

#region Dispose

        public void Dispose() { }

        #endregion
        #endregion
    }
}
