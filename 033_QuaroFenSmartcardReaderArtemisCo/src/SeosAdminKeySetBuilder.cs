/*
 * Builds the SEOS administrative key configuration items for a key set. It uses paths under
 * //Factory when no ICE number is set, and paths under //Elite/<ICE> and //SoftElite/<ICE>
 * otherwise. Every value is fetched through the inherited GetOrCreateKey with 16 and a path. Build
 * also stores the AID and key OIDs it used in fields that the read-only properties expose
 * afterwards. IncludeADFManagementKeys decides whether the write and admin keys are added as
 * items, and GetEliteOids and GetSoftEliteOids return the five elite OIDs directly once an ICE
 * number is set.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Building a KeySet Configuration Item for administrative key set
    /// </summary>
    public class SeosAdminKeySetBuilder : KeySetBuilder
    {
        #region Members

        /// <summary>
        /// Filled only by Build, so it is null until Build has run and is overwritten on each call.
        /// </summary>
        private string adminAdfAid;
        private string adminAdfPrivacyEncOid;
        private string adminAdfPrivacyMacOid;
        private string adminAdfReadOid;

        string adminAdfAidSoft;
        string adminAdfPrivacyEncSoftOid;
        string adminAdfPrivacyMacSoftOid;
        string adminAdfReadSoftOid;


        /// <summary>
        /// False by default.
        /// </summary>
        bool includeAdfManagementKeys;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SeosAdminKeySetBuilder class
        /// </summary>
        public SeosAdminKeySetBuilder() { }

        /// <summary>
        /// Build reads this on every call, so a change takes effect only with another Build.
        /// </summary>
        public bool IncludeADFManagementKeys
        {
            get { return includeAdfManagementKeys; }
            set { includeAdfManagementKeys = value; }
        }

        /// <summary>
        /// The AID from the last Build: seosAdminAdfAid on the factory branch, eliteAdminGen0Aid on
        /// the elite branch.
        /// </summary>
        public string AdminADFAid
        {
            get { return adminAdfAid; }
        }

        public string AdminADFPrivacyEncKeyOID
        {
            get { return adminAdfPrivacyEncOid; }
        }

        public string AdminADFPrivacyMacKeyOID
        {
            get { return adminAdfPrivacyMacOid; }
        }

        public string AdminADFReadKeyOid
        {
            get { return adminAdfReadOid; }
        }

        /// <summary>
        /// Soft counterpart of AdminADFAid: seosAdminSoftAdfAid, or the //SoftElite
        /// eliteAdminGen0Aid, from the last Build.
        /// </summary>
        public string AdminADFAidSoft
        {
            get { return adminAdfAidSoft; }
        }

        public string AdminADFPrivacyEncSoftKeyOID
        {
            get { return adminAdfPrivacyEncSoftOid; }
        }

        public string AdminADFPrivacyMacSoftKeyOID
        {
            get { return adminAdfPrivacyMacSoftOid; }
        }

        public string AdminADFReadSoftKeyOid
        {
            get { return adminAdfReadSoftOid; }
        }


        /// <summary>
        /// Needs a non-empty ICE number and returns five values in a fixed order: privacy
        /// encryption, privacy MAC, read, write, admin. E.g. with ICE number X, the third comes
        /// from //Elite/X/eliteAdminGen0ReadKeyOID.
        /// </summary>
        public List<string> GetEliteOids()
        {
            Guard.NullOrEmptyString(iceNumber, "Missing ICE Number for elite diversified keys");
            var retVal = new List<string>();

            retVal.Add(GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0PrivacyEncKeyOID"));
            retVal.Add(GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0PrivacyMacKeyOID"));
            retVal.Add(GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0ReadKeyOID"));
            retVal.Add(GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0WriteKeyOID"));
            retVal.Add(GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0AdminKeyOID"));

            return retVal;
        }

        /// <summary>
        /// Same five values and order under //SoftElite. These include the soft write and admin
        /// paths, which Build never requests.
        /// </summary>
        public List<string> GetSoftEliteOids()
        {
            Guard.NullOrEmptyString(iceNumber, "Missing ICE Number for elite diversified keys");
            var retVal = new List<string>();

            retVal.Add(GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0PrivacyEncKeyOID"));
            retVal.Add(GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0PrivacyMacKeyOID"));
            retVal.Add(GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0ReadKeyOID"));
            retVal.Add(GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0WriteKeyOID"));
            retVal.Add(GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0AdminKeyOID"));

            return retVal;
        }

        #region KeySetBuilder Members

        /// <summary>
        /// Returns six items, or eight when IncludeADFManagementKeys is set, in the same order on
        /// both branches: privacy encryption, privacy MAC and read keys, then optional write and
        /// admin keys, then the soft set's privacy encryption, privacy MAC and read keys. Soft
        /// items reuse the same KeyIdentifier values as the primary ones, so only their position
        /// and description tell them apart.
        /// </summary>
        public List<ConfigurationItem> Build()
        {
            List<ConfigurationItem> retValue = new List<ConfigurationItem>();
            // A fresh instance is created before every Add, so reassigning this variable does not
            // change earlier items.
            KeyConfigurationItem configItem;

            // Receives each fetched value that is not kept in a field; the write and admin OIDs
            // pass through it into items.
            string dummy = string.Empty;

            // The branch depends on the inherited iceNumber field, and a null or empty value
            // selects the //Factory paths.
            if (String.IsNullOrEmpty(iceNumber))
            {
                // The AID is stored for AdminADFAid but gets no configuration item.
                adminAdfAid = GetOrCreateKey(16, "//Factory/seosAdminAdfAid");
                // The signature key OID is requested but left out of the result.
                dummy = GetOrCreateKey(16, "//Factory/seosAdminGen0SignatureKeyOID"); //we don't use it in the config

                adminAdfPrivacyEncOid = GetOrCreateKey(16, "//Factory/seosAdminGen0PrivacyEncKeyOID");
                configItem = new KeyConfigurationItem(adminAdfPrivacyEncOid, KeyIdentifier.SEOS_ADMIN_ADF_ENCRYPTION_PRIVACY_KEY);
                configItem.Description = "SEOS ADMIN ADF ENCRYPTION PRIVACY KEY";
                retValue.Add(configItem);

                adminAdfPrivacyMacOid = GetOrCreateKey(16, "//Factory/seosAdminGen0PrivacyMacKeyOID");
                configItem = new KeyConfigurationItem(adminAdfPrivacyMacOid, KeyIdentifier.SEOS_ADMIN_ADF_MAC_PRIVACY_KEY);
                configItem.Description = "SEOS ADMIN ADF MAC PRIVACY KEY";
                retValue.Add(configItem);

                adminAdfReadOid = GetOrCreateKey(16, "//Factory/seosAdminGen0ReadKeyOID");
                configItem = new KeyConfigurationItem(adminAdfReadOid, KeyIdentifier.SEOS_ADMIN_ADF_READ_KEY);
                configItem.Description = "SEOS ADMIN ADF READ KEY";
                retValue.Add(configItem);

                // The write key OID is requested even when the flag is off; only adding the item
                // depends on the flag.
                dummy = GetOrCreateKey(16, "//Factory/seosAdminGen0WriteKeyOID");
                if (IncludeADFManagementKeys)
                {
                    configItem = new KeyConfigurationItem(dummy, KeyIdentifier.SEOS_ADMIN_ADF_WRITE_KEY);
                    configItem.Description = "SEOS ADMIN ADF WRITE KEY";
                    retValue.Add(configItem);                    
                }

                dummy = GetOrCreateKey(16, "//Factory/seosAdminGen0AdminKeyOID");
                if (IncludeADFManagementKeys)
                {
                    configItem = new KeyConfigurationItem(dummy, KeyIdentifier.SEOS_ADMIN_ADF_ADMIN_KEY);
                    configItem.Description = "SEOS ADMIN ADF ADMIN KEY";
                    retValue.Add(configItem);
                }

                // Soft entries come from the seosAdminSoft paths but keep the primary
                // descriptions, so both sets print the same text.
                adminAdfAidSoft = GetOrCreateKey(16, "//Factory/seosAdminSoftAdfAid");

                dummy = GetOrCreateKey(16, "//Factory/seosAdminSoftGen0SignatureKeyOID"); //we don't use it in the config

                adminAdfPrivacyEncSoftOid = GetOrCreateKey(16, "//Factory/seosAdminSoftGen0PrivacyEncKeyOID");
                configItem = new KeyConfigurationItem(adminAdfPrivacyEncSoftOid, KeyIdentifier.SEOS_ADMIN_ADF_ENCRYPTION_PRIVACY_KEY);
                configItem.Description = "SEOS ADMIN ADF ENCRYPTION PRIVACY KEY";
                retValue.Add(configItem);

                adminAdfPrivacyMacSoftOid = GetOrCreateKey(16, "//Factory/seosAdminSoftGen0PrivacyMacKeyOID");
                configItem = new KeyConfigurationItem(adminAdfPrivacyMacSoftOid, KeyIdentifier.SEOS_ADMIN_ADF_MAC_PRIVACY_KEY);
                configItem.Description = "SEOS ADMIN ADF MAC PRIVACY KEY";
                retValue.Add(configItem);

                adminAdfReadSoftOid = GetOrCreateKey(16, "//Factory/seosAdminSoftGen0ReadKeyOID");
                configItem = new KeyConfigurationItem(adminAdfReadSoftOid, KeyIdentifier.SEOS_ADMIN_ADF_READ_KEY);
                configItem.Description = "SEOS ADMIN ADF READ KEY";
                retValue.Add(configItem);
            }
            else
            {
                // The ICE root entry, the signature diversification entry and the five Div0 to
                // Div4 factors are requested in this order, and none of them becomes an item.
                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber);
                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber + "/seosAdminAdfSignatureKeyDiv");

                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber + "/seosAdminAdfDiversifiedFactors/Div0");
                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber + "/seosAdminAdfDiversifiedFactors/Div1");
                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber + "/seosAdminAdfDiversifiedFactors/Div2");
                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber + "/seosAdminAdfDiversifiedFactors/Div3");
                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber + "/seosAdminAdfDiversifiedFactors/Div4");

                // From here the elite branch repeats the factory sequence under //Elite/<ICE>,
                // e.g. //Elite/X/eliteAdminGen0Aid for ICE number X.
                adminAdfAid = GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0Aid");
                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0SignatureKeyOID"); //we don't use it in the config

                adminAdfPrivacyEncOid = GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0PrivacyEncKeyOID");
                configItem = new KeyConfigurationItem(adminAdfPrivacyEncOid, KeyIdentifier.SEOS_ADMIN_ADF_ENCRYPTION_PRIVACY_KEY);
                configItem.Description = "SEOS ADMIN ADF ENCRYPTION PRIVACY KEY";
                retValue.Add(configItem);

                adminAdfPrivacyMacOid = GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0PrivacyMacKeyOID");
                configItem = new KeyConfigurationItem(adminAdfPrivacyMacOid, KeyIdentifier.SEOS_ADMIN_ADF_MAC_PRIVACY_KEY);
                configItem.Description = "SEOS ADMIN ADF MAC PRIVACY KEY";
                retValue.Add(configItem);

                adminAdfReadOid = GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0ReadKeyOID");
                configItem = new KeyConfigurationItem(adminAdfReadOid, KeyIdentifier.SEOS_ADMIN_ADF_READ_KEY);
                configItem.Description = "SEOS ADMIN ADF READ KEY";
                retValue.Add(configItem);

                // As on the factory branch, this OID is requested whatever the flag says.
                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0WriteKeyOID");
                if (IncludeADFManagementKeys)
                {
                    configItem = new KeyConfigurationItem(dummy, KeyIdentifier.SEOS_ADMIN_ADF_WRITE_KEY);
                    configItem.Description = "SEOS ADMIN ADF WRITE KEY";
                    retValue.Add(configItem);
                }

                dummy = GetOrCreateKey(16, "//Elite/" + ICENumber + "/eliteAdminGen0AdminKeyOID");
                if (IncludeADFManagementKeys)
                {
                    configItem = new KeyConfigurationItem(dummy, KeyIdentifier.SEOS_ADMIN_ADF_ADMIN_KEY);
                    configItem.Description = "SEOS ADMIN ADF ADMIN KEY";
                    retValue.Add(configItem);
                }

                //Soft Elite Values
                adminAdfAidSoft = GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0Aid");

                // The soft elite set, begun with its AID just above, makes no write or admin
                // requests and carries distinct SOFT ELITE descriptions, unlike the factory soft
                // set.
                dummy = GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0SignatureKeyOID"); //we don't use it in the config

                adminAdfPrivacyEncSoftOid = GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0PrivacyEncKeyOID");
                configItem = new KeyConfigurationItem(adminAdfPrivacyEncSoftOid, KeyIdentifier.SEOS_ADMIN_ADF_ENCRYPTION_PRIVACY_KEY);
                configItem.Description = "SEOS SOFT ELITE ENCRYPTION PRIVACY KEY";
                retValue.Add(configItem);

                adminAdfPrivacyMacSoftOid = GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0PrivacyMacKeyOID");
                configItem = new KeyConfigurationItem(adminAdfPrivacyMacSoftOid, KeyIdentifier.SEOS_ADMIN_ADF_MAC_PRIVACY_KEY);
                configItem.Description = "SEOS SOFT ELITE MAC PRIVACY KEY";
                retValue.Add(configItem);

                adminAdfReadSoftOid = GetOrCreateKey(16, "//SoftElite/" + ICENumber + "/eliteAdminGen0ReadKeyOID");
                configItem = new KeyConfigurationItem(adminAdfReadSoftOid, KeyIdentifier.SEOS_ADMIN_ADF_READ_KEY);
                configItem.Description = "SEOS SOFT ELITE READ KEY";
                retValue.Add(configItem);
            }

            // Both branches assign all eight AID and OID fields, so after any Build every property
            // reflects this call.
            return retValue;
        }

        #endregion

        #endregion
    }
}
