/*
 * Resolves key OIDs to key-store node names for the key set builders, and creates a key when it is
 * missing. GetOrCreateKey first asks the MIB service for the node name. If that yields nothing, it
 * has the generate-data-item service create the key under the same OID and then asks again. Both
 * service clients are created on first use with the TimeOut value current at that moment and three
 * tries. The derived builders compose OIDs from the constants below and pass them to
 * GetOrCreateKey.
 */
using QuaroFen.SDI.WebServices;
using QuaroFen.SDI.WebServices.Helpers;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Oids;
using GenerateDataItem = QuaroFen.SDI.WebServices.GenerateDataItem;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Base of the key set builders. With an ICE number, the per-site keys are looked up in the SDI
    /// key store by their OID, and generated there when missing.
    /// </summary>
    public abstract class KeySetBuilder
    {
        #region Key identifiers

        // MIFARE keys
        protected const string MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID = Data.ELBETO_KEYS_ROOT + "0401";
        protected const string MIFARE_DEFAULT_NXP_TRANSPORT_KEY_B_OID = Data.ELBETO_KEYS_ROOT + "0402";
        protected const string MIFARE_LEGACY_APP_AUTHENTICATION_KEY_A_OID = Data.ELBETO_KEYS_ROOT + "0403";
        protected const string MIFARE_LEGACY_APP_AUTHENTICATION_KEY_B_OID = Data.ELBETO_KEYS_ROOT + "0404";
        protected const string MIFARE_MAD_PUBLIC_KEY_A_OID = Data.ELBETO_KEYS_ROOT + "0405";
        protected const string MIFARE_MAD_ELBETO_KEY_B_OID = Data.ELBETO_KEYS_ROOT + "0406";
        protected const string MIFARE_SO_AUTHENTICATION_KEY_A_OID = Data.ELBETO_KEYS_ROOT + "0407";
        protected const string MIFARE_SO_AUTHENTICATION_KEY_B_OID = Data.ELBETO_KEYS_ROOT + "0408";
        // Per-site keys: the prefix is followed by the ICE number.
        protected const string MIFARE_ELITE_SIO_AUTHENTICATION_KEY_A_BASE_OID = Data.CUSTOMER_KEYS_ROOT + "A1";
        protected const string MIFARE_ELITE_SIO_AUTHENTICATION_KEY_B_BASE_OID = Data.CUSTOMER_KEYS_ROOT + "A2";

        // DESFire keys
        protected readonly string m_defaultMasterTransportKey = Data.ELBETO_KEYS_ROOT + "0501";
        protected readonly string m_defaultMifareAppKey0 = Data.ELBETO_KEYS_ROOT + "0502";
        protected readonly string m_defaultMifareAppKey1 = Data.ELBETO_KEYS_ROOT + "0503";
        protected readonly string m_defaultMifareAppKey2 = Data.ELBETO_KEYS_ROOT + "0504";
        protected readonly string m_defaultMifareAppKey3 = Data.ELBETO_KEYS_ROOT + "0505";
        protected readonly string m_defaultMifareMasterKey = Data.ELBETO_KEYS_ROOT + "0506";
        protected const string AppendEliteInstPointSoftKeyPrefix = Data.CUSTOMER_KEYS_ROOT + "B1";
        protected const string AppendEliteInstPointDefaultKeyPrefix = Data.CUSTOMER_KEYS_ROOT + "B2";
        protected const string AppendEliteIFOSoftKeyPrefix = Data.CUSTOMER_KEYS_ROOT + "B3";
        protected const string AppendEliteIFODefaultKeyPrefix = Data.CUSTOMER_KEYS_ROOT + "B4";
        protected const string AppendEliteMasterKeyPrefix = Data.CUSTOMER_KEYS_ROOT + "B5";
        protected const string AppendDesfireDefaultMasterKeyDescription = "DESFire NXP default master transport key";
        protected const string AppendDesfireDefaultApp0Description = "DESFire SO application key 0";
        protected const string AppendDesfireDefaultApp1Description = "DESFire SO application key 1";
        protected const string AppendDesfireDefaultApp2Description = "DESFire SO application key 2";
        protected const string AppendDesfireDefaultApp3Description = "DESFire SO application key 3";
        protected const string AppendDesfireDefaultMifireMasterKeyDescription = "DESFire SO PICC master key";

        // Media keys: per-site plain keys, and the sections of CommConfig.xml
        protected const string ElitePlainAccessKeyOID = Data.CUSTOMER_KEYS_ROOT + "C1";
        protected const string ElitePlainEncKeyOID = Data.CUSTOMER_KEYS_ROOT + "C2";
        protected const string ElitePlainMacKeyOID = Data.CUSTOMER_KEYS_ROOT + "C3";
        protected const string NODEPATH_MAIN_KEYS = "/config/mainKeys";
        protected const string NODEPATH_SECONDARY_KEYS = "/config/secondaryKeys";
        protected const string NODEPATH_ADMIN_KEYS = "/config/adminKeys";
        protected const string NODEPATH_SSCP_KEYS = "/config/sscpKeys";
        protected const string NODEPATH_PROX_SERVICES_APP_KEYS = "/config/proxServicesKeys";
        protected const string SYNONYM_OBJECT_CATEGORY = "objects";
        protected const string OID_KEYREFERENCE_SUFFIX = " reference";
        /// <summary>Separator between a default key OID and the ICE number of its per-site key.</summary>
        protected const string OID_KEYS_DEFAULT_VALUES_TAG = "!";
        protected const string OID_DENY_CARD_SERVICES_SERIAL_NUMBER = "1!2!392!200004!0!1073!300!1";

        #endregion

        protected ReaderRelease readerRelease = ReaderRelease.Suite;
        protected string iceNumber;
        protected bool includeUhfKeys;
        /// <summary>
        /// Default of 100000 milliseconds, that is 100 seconds. It is read only when GetOrCreateKey
        /// first creates a service client.
        /// </summary>
        protected int timeOut = 100000;
        /// <summary>
        /// Both clients are null until GetOrCreateKey first needs them. After that they are kept
        /// and reused for every later key of this builder.
        /// </summary>
        protected GenerateDataItemService keyGenSvc;
        protected MibService mibSvc;

        public string ICENumber
        {
            get { return iceNumber; }
            set { iceNumber = value; }
        }

        public bool IncludeUhfKeys
        {
            get { return includeUhfKeys; }
            set { includeUhfKeys = value; }
        }

        /// <summary>
        /// Reader family the key profiles are built for.
        /// </summary>
        public ReaderRelease ReaderRelease
        {
            get { return readerRelease; }
            set { readerRelease = value; }
        }

        /// <summary>
        /// Timeout of the SDI services, in milliseconds.
        /// </summary>
        public int TimeOut
        {
            get { return timeOut; }
            // A new value reaches only the service clients not yet created. Clients already made
            // by GetOrCreateKey keep the timeout they were built with.
            set { timeOut = value; }
        }

        /// <summary>
        /// Returns the node name of the key with the given OID, generating a key of keyLength bytes
        /// first when the key store has none.
        /// </summary>
        protected string GetOrCreateKey(int keyLength, string keyOid)
        {
            // The MIB client is built on the first call and reused afterwards, so each builder
            // holds at most one MIB client.
            if (mibSvc == null)
            {
                mibSvc = new MibService();
                mibSvc.TimeOut = timeOut;
                mibSvc.NumOfTries = 3;
            }

            string nodeName = null;
            // An SDIException from the lookup is swallowed and handled like a missing key, so any
            // failing lookup leads on to generating the key.
            try
            {
                nodeName = mibSvc.GetDerNodeName(keyOid);
            }
            catch (SDIException) { }
            // Null and empty both count as not found. Only a non-empty node name ends the call
            // here without generating anything.
            if (!string.IsNullOrEmpty(nodeName))
                return nodeName;

            // The generator client is created only when some key turns out to be missing. A
            // builder whose keys all exist never creates it.
            if (keyGenSvc == null)
            {
                keyGenSvc = new GenerateDataItemService();
                keyGenSvc.TimeOut = timeOut;
                keyGenSvc.NumOfTries = 3;
            }

            GenerateDataItem.profile profile = new GenerateDataItem.profile();
            // The dates come from the local clock at call time: seven days back and ten years
            // ahead. The '/' in the format is a custom-format character, so .NET writes the
            // current culture's date separator in its place.
            profile.effectiveDate = string.Format("{0:yyyy/MM/dd}", System.DateTime.Now.AddDays(-7));
            profile.expirationDate = string.Format("{0:yyyy/MM/dd}", System.DateTime.Now.AddYears(10));
            profile.lifecyclePhase = "1.0";
            profile.lifecycleState = "ACTIVE";
            profile.operationMode = "SENSITIVE";
            profile.intendedUsage = new byte[] { 0x7F };
            // The key is generated under the very OID that was looked up, with keyLength passed
            // through, so the lookup below can find it. Exceptions from Generate are not caught
            // here.
            keyGenSvc.Generate(profile, keyOid, false, keyLength, "MIB2DB");
            // This second lookup is not wrapped in a try, unlike the first, so an SDIException
            // here reaches the caller. A null or empty result is returned as it is.
            return mibSvc.GetDerNodeName(keyOid);
        }
    }
}
