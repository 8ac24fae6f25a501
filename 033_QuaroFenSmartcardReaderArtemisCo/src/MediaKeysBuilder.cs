/*
 * Builds a list of reader configuration entries for keys, key references and profile objects, then
 * writes them out as XML. BuildEliteKeys drives the work. It reads entry templates from the
 * CommConfig.xml document the constructor loads. For each derived OID it asks the MIB service for
 * a node name, and has the key generation service create the key when none is found. It also adds
 * entries made by the SEOS and UHF key set builders. Every step adds to the shared _configItems
 * list, which Save writes out, and the key-reference step also rebuilds that list to drop repeated
 * OIDs.
 */
using System;
using System.Reflection;
using System.IO;
using System.Collections.Generic;
using QuaroFen;
using QuaroFen.SDI.WebServices;
using QuaroFen.SDI.WebServices.Helpers;
using GenerateDataItem = QuaroFen.SDI.WebServices.GenerateDataItem;


namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Collects key, key-reference and profile entries in _configItems and writes them to an XML
    /// configuration file. Entries taken from CommConfig.xml need it to have loaded in the
    /// constructor, which throws when it cannot be loaded.
    /// </summary>
    public class MediaKeysBuilder : KeySetBuilder
    {
        /// <summary>
        /// Set by LoadConfiguration to the document that loaded; the Add...ToConfigList methods
        /// query it with XPath paths built from their nodePath argument.
        /// </summary>
        private System.Xml.XmlDocument _configXml;
        /// <summary>
        /// Gathers entries in the order the Add methods run, and Save writes them in that order.
        /// AddKeyReferencesToConfigList swaps in a new list, so a reference to the old list taken
        /// before that call misses later additions.
        /// </summary>
        private List<ConfigItem> _configItems;

        public MediaKeysBuilder()
        {
            _configItems = new List<ConfigItem>();
            // Running here makes a missing or unreadable CommConfig.xml fail at construction,
            // before any key is generated or any service is called.
            LoadConfiguration();
        }

        /// <summary>
        /// Tries the executing assembly's directory first, then one directory per referenced
        /// assembly name, and stops at the first place where CommConfig.xml loads. A failed load
        /// moves on to the next directory; when none loads, FileNotFoundException is thrown.
        /// </summary>
        private void LoadConfiguration()
        {
            bool foundAssembly = false;
            List<string> assemblyPaths = new List<string>();
            string currentFileLocation = string.Empty;
            AssemblyName[] assemblies = Assembly.GetExecutingAssembly().GetReferencedAssemblies();
            // The executing assembly's own directory is placed first, so it wins over every
            // referenced-assembly entry.
            assemblyPaths.Add(new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.FullName);

            for (int i = 0; i < assemblies.Length; i++)
            {
                assemblyPaths.Add(new FileInfo(assemblies[i].FullName).Directory.FullName);
            }

            foreach (string directory in assemblyPaths)
            {
                if (foundAssembly) break;

                // Any exception, whether from a missing file or malformed XML, is swallowed so the
                // search moves on; each try starts from a fresh XmlDocument.
                try
                {
                    currentFileLocation = directory;
                    _configXml = new System.Xml.XmlDocument();
                    _configXml.Load(Path.Combine(currentFileLocation, "CommConfig.xml"));
                    foundAssembly = true;
                    break;
                }
                catch { }
            }

            if (!foundAssembly)
                throw new FileNotFoundException("CommConfig.xml could not be loaded from any searched directory", "CommConfig.xml");
        }


        /// <summary>
        /// Build ELITE keys.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<ConfigItem> BuildEliteKeys()
        {
            // iceNumber must be non-null, since StartsWith on null throws NullReferenceException.
            // Only ICE numbers starting with "12" get the ELITE plain access key (length 8), the
            // encryption and MAC keys (length 16 each), and the main, secondary, SSCP, optional
            // UHF and proximity entries.
            if (iceNumber.StartsWith("12"))
            {
                string currentKeyOid = ElitePlainAccessKeyOID + iceNumber;
                GetOrCreateKey(8, currentKeyOid);

                currentKeyOid = ElitePlainEncKeyOID + iceNumber;
                GetOrCreateKey(16, currentKeyOid);

                currentKeyOid = ElitePlainMacKeyOID + iceNumber;
                GetOrCreateKey(16, currentKeyOid);

                AddMainKeys();
                AddSecondaryKeys();
                AddSSCPKeys();

                if (includeUhfKeys)
                    AddUhfKeys();

                AddProximityServicesKeys();
            }
            // These four steps run on every call, whatever the ICE number, and a second call
            // appends another round of entries to the same list.
            AddAdminKeys();
            AddSeosKeys();
            AddSeosAdminKeys();
            AddDenyCardService();
            // Returns the field itself, not a copy, so Save and later additions act on the list
            // the caller holds, unless AddKeyReferencesToConfigList has replaced it since.
            return _configItems;
        }

        /// <summary>
        /// Generates a key and returns its node name.
        /// </summary>
        /// <returns>the node name</returns>
        private string BuildKeys(int keyLength, string currentKeyOid, string intendedUsage)
        {
            string currentProcessed = string.Empty;

            // Both services are created once and kept in inherited fields shared with the
            // Add...ToConfigList methods, each with three tries and this builder's timeOut.
            if (keyGenSvc == null)
            {
                keyGenSvc = new GenerateDataItemService();
                keyGenSvc.TimeOut = this.timeOut;
                keyGenSvc.NumOfTries = 3;
            }

            GenerateDataItem.profile profile = new GenerateDataItem.profile();
            // Validity starts seven days before now and ends ten years after it; in a custom
            // format the '/' is the current culture's date separator.
            profile.effectiveDate = string.Format("{0:yyyy/MM/dd}", DateTime.Now.AddDays(-7));
            profile.expirationDate = string.Format("{0:yyyy/MM/dd}", DateTime.Now.AddYears(10));
            profile.description1 = "Generated from name of child is quarofen";
            profile.description2 = "Generated from name of child is quarofen";
            profile.lifecyclePhase = "1.0";
            profile.lifecycleState = "ACTIVE";
            profile.operationMode = "SENSITIVE";
            profile.ownerEmail = "user@quarofen.com";
            profile.remarks = string.Empty;
            // The node's configAddress, parsed as hex, becomes the intended usage; with no address
            // a single default byte is used.
            if (!string.IsNullOrEmpty(intendedUsage))
            {
                profile.intendedUsage = Util.HexStringToByteArray(intendedUsage);
            }
            else
            {
                profile.intendedUsage = new byte[] { 0x7F };
            }

            // Generation sits outside the try, so its failures reach the caller unchanged; the key
            // is created under currentKeyOid before its node name is looked up.
            keyGenSvc.Generate(profile, currentKeyOid, false, keyLength, "MIB2DB");
            try
            {
                if (mibSvc == null)
                {
                    mibSvc = new MibService();
                    mibSvc.TimeOut = this.timeOut;
                    mibSvc.NumOfTries = 3;
                }
                // Any failure of this lookup is replaced by a plain Exception, so the original
                // exception type and details are lost to the caller.
                currentProcessed = mibSvc.GetDerNodeName(currentKeyOid);
            }
            catch
            {
                // For Labs which use Ice5, the call above fails.
                throw new Exception("MIB2DB transaction doesn't populate OID name on Ice5, skip this OID");
            }
            return currentProcessed;
        }

        /// <summary>
        /// Wraps one KeyConfigType in a ConfigItem. Key maps to "secrets" and KeyReference to
        /// "secretsRef", the two categories Save tags; any other ConfigDataType leaves Category
        /// unset.
        /// </summary>
        private ConfigItem BuildKeyConfigEntries(ConfigDataType category, string description, string oid, string setValue, string oidLength, string oidDefaultValue)
        {
            ConfigItem result = new ConfigItem();
            result.Types = new List<ConfigType>();
            result.Description = description;
            KeyConfigType tempKey = new KeyConfigType(category, "HEXSTRING", "HEX", String.Empty, oidLength, oidDefaultValue);
            tempKey.NewValue = setValue;
            if (category == ConfigDataType.Key)
                result.Category = "secrets";
            else if (category == ConfigDataType.KeyReference)
                result.Category = "secretsRef";
            result.Types.Add(tempKey);
            result.OID = oid;
            return result;
        }

        /// <summary>
        /// The description, oid, category, length, defaultOID and defaultValue attributes must all
        /// be present, because the attribute indexer returns null for a missing one and reading
        /// .Value then throws NullReferenceException.
        /// </summary>
        private ConfigItem BuildKeyConfigEntry(System.Xml.XmlNode node)
        {
            ConfigItem result = new ConfigItem();
            result.Description = node.Attributes["description"].Value;
            result.OID = node.Attributes["oid"].Value;
            result.Category = node.Attributes["category"].Value;
            KeyConfigType tempKey = new KeyConfigType(ConfigDataType.Key, "HEXSTRING", "HEXSTRING", "HEX", node.Attributes["length"].Value, node.Attributes["defaultOID"].Value);
            tempKey.NewValue = node.Attributes["defaultValue"].Value;
            result.Types = new List<ConfigType>();
            result.Types.Add(tempKey);
            return result;
        }

        /// <summary>
        /// Turns each item from a SEOS or UHF builder into a "secrets" entry, in the same order,
        /// with a fixed length string and "HEX" as value. Only Description and Oid come from the
        /// input, and an empty input gives an empty list.
        /// </summary>
        private List<ConfigItem> Process(List<ConfigurationItem> keySetCollection)
        {
            List<ConfigItem> result = new List<ConfigItem>();

            foreach (ConfigurationItem entry in keySetCollection)
            {
                ConfigItem tempConfigEntry = new ConfigItem();
                tempConfigEntry.Description = entry.Description;
                tempConfigEntry.OID = entry.Oid;
                tempConfigEntry.Category = "secrets";
                KeyConfigType tempKey = new KeyConfigType(ConfigDataType.Key, "HEXSTRING", "HEXSTRING", "HEX", "000F4240", string.Empty);
                tempKey.NewValue = "HEX";
                tempConfigEntry.Types = new List<ConfigType>();
                tempConfigEntry.Types.Add(tempKey);
                tempConfigEntry.UserSaved = true;
                result.Add(tempConfigEntry);
            }

            return result;
        }

        /// <summary>
        /// Adds one entry per "secrets" child of nodePath. When a node has a non-empty defaultOID,
        /// the entry's OID becomes the MIB node name of a per-ICE system OID, and the key is
        /// generated when the lookup finds nothing. With an empty defaultOID the node's own oid
        /// attribute stays.
        /// </summary>
        private void AddKeysToConfigList(string nodePath)
        {
            System.Xml.XmlNodeList list = _configXml.SelectNodes(String.Format(@"{0}/{1}", nodePath, "secrets"));
            if (mibSvc == null)
            {
                mibSvc = new MibService();
                mibSvc.TimeOut = this.timeOut;
                mibSvc.NumOfTries = 3;
            }

            foreach (System.Xml.XmlNode node in list)
            {
                ConfigItem temp = BuildKeyConfigEntry(node);

                if (!string.IsNullOrEmpty(node.Attributes["defaultOID"].Value))
                {
                    string synonym = string.Empty;
                    // For example, defaultOID "D", ICE number "12AB" and startBlock "04" give "D"
                    // + the default-values tag + "12AB04"; without startBlock the ICE number ends
                    // the OID.
                    string syn_system_oid = node.Attributes["defaultOID"].Value + OID_KEYS_DEFAULT_VALUES_TAG + iceNumber;

                    if (node.Attributes["startBlock"] != null)
                    {
                        syn_system_oid = syn_system_oid + node.Attributes["startBlock"].Value;
                    }

                    try
                    {
                        // A fault from the service counts as "not found" and leads to generation;
                        // a communication error is passed to the caller.
                        synonym = mibSvc.GetDerNodeName(syn_system_oid);
                    }
                    catch (SDIException) { }
                    // An empty name, whether returned or left by a swallowed SDIException,
                    // triggers generation; the node's length must parse as an integer, or
                    // Int32.Parse throws FormatException.
                    if (String.IsNullOrEmpty(synonym))
                    {
                        string configAddress = string.Empty;

                        if (node.Attributes["configAddress"] != null)
                        {
                            configAddress = node.Attributes["configAddress"].Value;
                        }

                        synonym = BuildKeys(Int32.Parse(node.Attributes["length"].Value),
                            syn_system_oid,
                            configAddress);
                    }

                    temp.OID = synonym;
                }
                // Every entry is added, whether or not its OID was resolved.
                temp.UserSaved = true;
                _configItems.Add(temp);
            }
        }

        /// <summary>
        /// Each "secretsRef" node yields two entries: a reference under the node's oid whose value
        /// names a key, and a key entry under the OID given by defaultValue. With a non-empty
        /// defaultOID, both are pointed at the resolved MIB node name, found or generated as in
        /// AddKeysToConfigList, so the reference keeps naming its key.
        /// </summary>
        private void AddKeyReferencesToConfigList(string nodePath)
        {
            System.Xml.XmlNodeList list = _configXml.SelectNodes(String.Format(@"{0}/{1}", nodePath, "secretsRef"));
            if (mibSvc == null)
            {
                mibSvc = new MibService();
                mibSvc.TimeOut = this.timeOut;
                mibSvc.NumOfTries = 3;
            }

            //add references and keys
            foreach (System.Xml.XmlNode node in list)
            {
                ConfigItem tempRef = BuildKeyConfigEntries(ConfigDataType.KeyReference,
                    node.Attributes["description"].Value + OID_KEYREFERENCE_SUFFIX,
                    node.Attributes["oid"].Value,
                    node.Attributes["defaultValue"].Value,
                    node.Attributes["length"].Value,
                    node.Attributes["defaultOID"].Value);

                // The reference goes in before its key, so when both carry the same OID the
                // cleanup below keeps the reference.
                tempRef.UserSaved = true;
                _configItems.Add(tempRef);

                ConfigItem tempKey = BuildKeyConfigEntries(ConfigDataType.Key,
                    node.Attributes["description"].Value,
                    node.Attributes["defaultValue"].Value,
                    "HEX",
                    node.Attributes["length"].Value,
                    node.Attributes["defaultOID"].Value);

                if (!string.IsNullOrEmpty(node.Attributes["defaultOID"].Value))
                {
                    string mainSynonym = string.Empty;
                    string systemOID = node.Attributes["defaultOID"].Value + OID_KEYS_DEFAULT_VALUES_TAG + iceNumber;

                    if (node.Attributes["startBlock"] != null)
                    {
                        systemOID = systemOID + node.Attributes["startBlock"].Value;
                    }

                    try
                    {
                        mainSynonym = mibSvc.GetDerNodeName(systemOID);
                    }
                    catch (SDIException) { }
                    if (String.IsNullOrEmpty(mainSynonym))
                    {
                        string configAddress = string.Empty;

                        if (node.Attributes["configAddress"] != null)
                        {
                            configAddress = node.Attributes["configAddress"].Value;
                        }

                        mainSynonym = BuildKeys(Int32.Parse(node.Attributes["length"].Value),
                            systemOID,
                            configAddress);
                    }

                    tempKey.OID = mainSynonym;
                    // Types[0] is the KeyConfigType built by BuildKeyConfigEntries, so this
                    // rewrites the value the reference points at to match tempKey.OID.
                    tempRef.Types[0].NewValue = mainSynonym;
                }

                tempKey.UserSaved = true;
                _configItems.Add(tempKey);
            }

            //cleanup of duplicates
            {
                // Keeps the first entry for each OID across the whole list, including entries from
                // earlier steps and earlier calls, and keeps their order.
                List<string> names = new List<string>();
                List<ConfigItem> newConfigItems = new List<ConfigItem>();
                foreach (ConfigItem c in _configItems)
                {
                    if (!names.Contains(c.OID))
                    {
                        newConfigItems.Add(c);
                        names.Add(c.OID);
                    }
                }
                _configItems = newConfigItems;
            }
        }

        /// <summary>
        /// For each object node this adds a reference under the node's oid pointing at setValue,
        /// and an "objects" entry under setValue holding defaultValue. No service is called. These
        /// entries miss the duplicate cleanup, which has already run when the callers get here.
        /// </summary>
        private void AddObjectsToConfigList(string nodePath)
        {
            System.Xml.XmlNodeList list = _configXml.SelectNodes(String.Format(@"{0}/{1}", nodePath, SYNONYM_OBJECT_CATEGORY));
            foreach (System.Xml.XmlNode node in list)
            {
                ConfigItem objectReference = BuildKeyConfigEntries(ConfigDataType.KeyReference,
                    node.Attributes["description"].Value + OID_KEYREFERENCE_SUFFIX,
                    node.Attributes["oid"].Value,
                    node.Attributes["setValue"].Value,
                    node.Attributes["length"].Value,
                    node.Attributes["defaultOID"].Value);

                objectReference.UserSaved = true;
                _configItems.Add(objectReference);
                ConfigItem objectValue = new ConfigItem();
                objectValue.Category = "objects";
                objectValue.Description = node.Attributes["description"].Value;
                objectValue.OID = node.Attributes["setValue"].Value;
                objectValue.Types = new List<ConfigType>();
                ConfigType objectValueType = new ConfigType(ConfigDataType.HexString, "HEXSTRING", "HEX", node.Attributes["defaultValue"].Value);
                objectValueType.NewValue = node.Attributes["defaultValue"].Value;
                objectValue.Types.Add(objectValueType);
                objectValue.UserSaved = true;
                _configItems.Add(objectValue);
            }
        }

        /// <summary>
        /// Order matters: references follow keys so their cleanup also sees the keys, and objects
        /// come last, after the cleanup.
        /// </summary>
        private void AddMainKeys()
        {
            AddKeysToConfigList(NODEPATH_MAIN_KEYS);
            AddKeyReferencesToConfigList(NODEPATH_MAIN_KEYS);
            AddObjectsToConfigList(NODEPATH_MAIN_KEYS);
        }

        private void AddSecondaryKeys()
        {
            AddKeysToConfigList(NODEPATH_SECONDARY_KEYS);
            AddKeyReferencesToConfigList(NODEPATH_SECONDARY_KEYS);
            AddObjectsToConfigList(NODEPATH_SECONDARY_KEYS);
        }

        /// <summary>
        /// Runs on every BuildEliteKeys call, so admin entries are present even for ICE numbers not
        /// starting with "12".
        /// </summary>
        private void AddAdminKeys()
        {
            AddKeysToConfigList(NODEPATH_ADMIN_KEYS);
            AddKeyReferencesToConfigList(NODEPATH_ADMIN_KEYS);
            AddObjectsToConfigList(NODEPATH_ADMIN_KEYS);
        }

        /// <summary>
        /// For example, "A0B1C2" has 6 characters, and 6 / 2 = 3 gives "03A0B1C2". An odd length
        /// rounds down, and a count of 256 or more yields more than two hex digits.
        /// </summary>
        private static string FormatMADKeyReference(string oid)
        {
            // The OID is made up of the length of the OID and the OID, the length is encoded as a single byte
            string OIDLengthEncoded = (oid.Length / 2).ToString("x2");

            return OIDLengthEncoded + oid;
        }

        private void AddSSCPKeys()
        {
            AddKeysToConfigList(NODEPATH_SSCP_KEYS);
            AddKeyReferencesToConfigList(NODEPATH_SSCP_KEYS);
            AddObjectsToConfigList(NODEPATH_SSCP_KEYS);
        }
        /// <summary>
        /// Adds keys for Admin application
        /// </summary>
        private void AddSeosAdminKeys()
        {
            // Seos Admin Key Material
            SeosAdminKeySetBuilder builder = new SeosAdminKeySetBuilder();
            // ADF management keys are left out of this build; the ICE number is passed on before
            // Build runs.
            builder.IncludeADFManagementKeys = false;
            builder.ICENumber = iceNumber;
            List<ConfigurationItem> result = builder.Build();

            // Process new keys and references
            List<ConfigItem> temp = Process(result);

            // Add processed keys and references
            _configItems.AddRange(temp);

            // Take keys and references from builder
            string adminAppProfile = FormatMADKeyReference(builder.AdminADFAidSoft) +
                FormatMADKeyReference(builder.AdminADFPrivacyEncSoftKeyOID) +
                FormatMADKeyReference(builder.AdminADFPrivacyMacSoftKeyOID) +
                FormatMADKeyReference(builder.AdminADFReadSoftKeyOid) +
                "FF" +
                FormatMADKeyReference(builder.AdminADFAid) +
                FormatMADKeyReference(builder.AdminADFPrivacyEncKeyOID) +
                FormatMADKeyReference(builder.AdminADFPrivacyMacKeyOID) +
                FormatMADKeyReference(builder.AdminADFReadKeyOid) +
                "FF";

            // The profile is the soft group (AID, privacy encryption, privacy MAC and read key)
            // closed by "FF", then the same four non-soft references closed by "FF", each
            // length-prefixed.
            ConfigItem adminAppProfileConfigurationItem = new ConfigItem();
            adminAppProfileConfigurationItem.Category = "objects";
            adminAppProfileConfigurationItem.Description = "SEOS Admin app Profile";
            adminAppProfileConfigurationItem.OID = "1!2!392!200004!0!1073!266!0";
            adminAppProfileConfigurationItem.Types = new List<ConfigType>();
            ConfigType adminAppProfileTypeConfigurationItem = new ConfigType(ConfigDataType.HexString, "HEXSTRING", "HEX", String.Empty);
            adminAppProfileTypeConfigurationItem.NewValue = adminAppProfile;
            adminAppProfileConfigurationItem.Types.Add(adminAppProfileTypeConfigurationItem);
            adminAppProfileConfigurationItem.UserSaved = true;
            _configItems.Add(adminAppProfileConfigurationItem);
        }

        /// <summary>
        /// Adds keys for all SEOS applications
        /// </summary>
        private void AddSeosKeys()
        {
            // GDF and ADF management keys are excluded; the processed key entries are added before
            // the profile object.
            SeosKeySetBuilder builder = new SeosKeySetBuilder();
            builder.IncludeGDFKeys = false;
            builder.IncludeADFManagementKeys = false;
            builder.ICENumber = iceNumber;
            List<ConfigurationItem> newKeys = builder.Build();

            List<ConfigItem> processedKeys = Process(newKeys);

            _configItems.AddRange(processedKeys);

            ConfigItem mainAppProfile = new ConfigItem();
            mainAppProfile.Category = "objects";

            string mainAppProfileType;

            // Compares by enum order: Suite and later releases repeat the read key reference in
            // each group and use a different profile OID and description.
            if (readerRelease >= ReaderRelease.Suite)
            {
                mainAppProfileType = FormatMADKeyReference(builder.SOADFAid) +
                FormatMADKeyReference(builder.SOADFPrivacyEncKeyOID) +
                FormatMADKeyReference(builder.SOADFPrivacyMacKeyOID) +
                FormatMADKeyReference(builder.SOADFReadKeyOid) +
                FormatMADKeyReference(builder.SOADFReadKeyOid) +
                "FF" +
                FormatMADKeyReference(builder.SOADFAidSoft) +
                FormatMADKeyReference(builder.SOADFPrivacyEncSoftKeyOID) +
                FormatMADKeyReference(builder.SOADFPrivacyMacSoftKeyOID) +
                FormatMADKeyReference(builder.SOADFReadSoftKeyOid) +
                FormatMADKeyReference(builder.SOADFReadSoftKeyOid) +
                "FF";

                mainAppProfile.Description = "SEOS QuaroFen App profile elbeto profile 6 key 10000";
                mainAppProfile.OID = "1!2!392!200004!0!1073!6!10000";
            }
            else
            {
                // Earlier releases list the AID, two privacy keys and read key once per group.
                // Unlike the admin profile, the non-soft group comes first in both branches.
                mainAppProfileType = FormatMADKeyReference(builder.SOADFAid) +
                FormatMADKeyReference(builder.SOADFPrivacyEncKeyOID) +
                FormatMADKeyReference(builder.SOADFPrivacyMacKeyOID) +
                FormatMADKeyReference(builder.SOADFReadKeyOid) +
                "FF" +
                FormatMADKeyReference(builder.SOADFAidSoft) +
                FormatMADKeyReference(builder.SOADFPrivacyEncSoftKeyOID) +
                FormatMADKeyReference(builder.SOADFPrivacyMacSoftKeyOID) +
                FormatMADKeyReference(builder.SOADFReadSoftKeyOid) +
                "FF";

                mainAppProfile.Description = "elbeto profile (200, 200, 200 access for null key) key 9";
                mainAppProfile.OID = "1!2!392!200004!0!1073!200!9";
            }

            mainAppProfile.Types = new List<ConfigType>();
            ConfigType mainAppProfileType_configurationItem = new ConfigType(ConfigDataType.HexString, "HEXSTRING", "HEX", String.Empty);
            mainAppProfileType_configurationItem.NewValue = mainAppProfileType;
            mainAppProfile.Types.Add(mainAppProfileType_configurationItem);
            mainAppProfile.UserSaved = true;
            _configItems.Add(mainAppProfile);
        }

        private void AddUhfKeys()
        {
            UhfKeySetBuilder builder = new UhfKeySetBuilder();
            builder.ICENumber = iceNumber;
            List<ConfigurationItem> result = builder.Build();

            List<ConfigItem> temp = Process(result);

            _configItems.AddRange(temp);

            // The value is "UHF", the two Higgs references, "NA", then the two Monza references,
            // with no "FF" terminator, unlike the SEOS profiles.
            string uhfDefaultOIDs = "UHF" +
                FormatMADKeyReference(builder.HiggsElbetoSioAccessOID) +
                FormatMADKeyReference(builder.HiggsElbetoSioKillOID) +
                "NA" +
                FormatMADKeyReference(builder.Monza4qtElbetoSioAccessOID) +
                FormatMADKeyReference(builder.Monza4qtElbetoSioKillOID);

            ConfigItem uhfKeyEntry = new ConfigItem();
            uhfKeyEntry.Category = "objects";
            uhfKeyEntry.Description = "UHF Default types";
            uhfKeyEntry.OID = "1!2!392!200004!0!1073!777777!888888";
            uhfKeyEntry.Types = new List<ConfigType>();
            ConfigType uhfKeyEntry_typeConfigurationItem = new ConfigType(ConfigDataType.HexString, "HEXSTRING", "HEX", String.Empty);
            uhfKeyEntry_typeConfigurationItem.NewValue = uhfDefaultOIDs;
            uhfKeyEntry.Types.Add(uhfKeyEntry_typeConfigurationItem);
            uhfKeyEntry.UserSaved = true;
            _configItems.Add(uhfKeyEntry);
        }

        /// <summary>
        /// Only keys and references are added for this node path; it has no object step.
        /// </summary>
        private void AddProximityServicesKeys()
        {
            AddKeysToConfigList(NODEPATH_PROX_SERVICES_APP_KEYS);
            AddKeyReferencesToConfigList(NODEPATH_PROX_SERVICES_APP_KEYS);
        }

        private void AddDenyCardService()
        {
            ConfigItem deny_card_services_profile = new ConfigItem();
            deny_card_services_profile.Category = "objects";
            deny_card_services_profile.Description = "Deny Card Services SerialNumber profile";
            deny_card_services_profile.OID = OID_DENY_CARD_SERVICES_SERIAL_NUMBER;
            deny_card_services_profile.Types = new List<ConfigType>();
            ConfigType deny_card_services_profile_type = new ConfigType(ConfigDataType.HexString, "HEXSTRING", "HEX", String.Empty);

            // Uses the ICENumber property for ICE numbers starting with "12" and a fixed value for
            // others. Save writes this entry's value to the actions element instead of as a key.
            if (iceNumber.StartsWith("12"))
            {
                deny_card_services_profile_type.NewValue = ICENumber;
            }
            else
            {
                deny_card_services_profile_type.NewValue = "0102030405060708090a";
            }

            deny_card_services_profile.Types.Add(deny_card_services_profile_type);
            deny_card_services_profile.UserSaved = true;
            deny_card_services_profile.UserSaved = true;
            _configItems.Add(deny_card_services_profile);
        }

        /// <summary>
        /// Take the current list of key configurations and write that out to the configuration file.
        /// </summary>
        public void Save(string configFile)
        {
            // Writes the live list, including entries added after BuildEliteKeys returned.
            Save(configFile, _configItems);
        }

        /// <summary>        
        /// Take the current list of key configurations and write that out to the configuration file.
        /// </summary>
        public void Save(string configFile, List<ConfigItem> items)
        {
            // XmlWriter.Create replaces any existing file at configFile. The root holds a MIB
            // element, with default filename "FF" and one key element per written entry, followed
            // by an actions element.
            string deviceKeysSet = "FF";
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            settings.NewLineOnAttributes = true;
            settings.Indent = true;

            string deviceTypeChange = string.Empty;
            using (System.Xml.XmlWriter outWriter = System.Xml.XmlWriter.Create(configFile, settings))
            {
                outWriter.WriteStartDocument();

                outWriter.WriteStartElement(MediaConfiguration.CONFIG_TAG_CONFIG);

                outWriter.WriteStartElement(MediaConfiguration.CONFIG_TAG_MIB2XML);

                outWriter.WriteStartAttribute(MediaConfiguration.CONFIG_TAG_DEFAULT_FILENAME);
                outWriter.WriteString(deviceKeysSet);
                outWriter.WriteEndAttribute();

                foreach (ConfigItem configItem in items)
                {
                    // The deny-card entry is held back from the key elements; if several match,
                    // the last one's value is used.
                    if (configItem.OID == OID_DENY_CARD_SERVICES_SERIAL_NUMBER)
                    {
                        deviceTypeChange = configItem.NewValue;
                    }
                    else if (!string.IsNullOrEmpty(configItem.NewValue))
                    {
                        outWriter.WriteStartElement(MediaConfiguration.CONFIG_TAG_KEY);

                        outWriter.WriteStartAttribute("oid");
                        outWriter.WriteString(configItem.OID);
                        outWriter.WriteEndAttribute();

                        outWriter.WriteStartAttribute("description");
                        outWriter.WriteString(configItem.Description);
                        outWriter.WriteEndAttribute();

                        outWriter.WriteStartAttribute(MediaConfiguration.CONFIG_TAG_VALUE);
                        outWriter.WriteString(configItem.NewValue);
                        outWriter.WriteEndAttribute();

                        //check type for typespecific tagging
                        if (configItem.Category == "secrets")
                        {
                            // Only "secrets" and "secretsRef" entries get a category attribute;
                            // "objects" entries are written without one.
                            outWriter.WriteStartAttribute("category");
                            outWriter.WriteString(MediaConfiguration.CONFIG_TAG_KEY);
                            outWriter.WriteEndAttribute();
                        }
                        if (configItem.Category == "secretsRef")
                        {
                            outWriter.WriteStartAttribute("category");
                            outWriter.WriteString(MediaConfiguration.CONFIG_TAG_REFERENCE);
                            outWriter.WriteEndAttribute();
                        }

                        outWriter.WriteEndElement();
                    }
                }
                outWriter.WriteEndElement();
                outWriter.WriteStartElement(MediaConfiguration.CONFIG_TAG_ACTIONS);
                outWriter.WriteStartAttribute(MediaConfiguration.CONFIG_TAG_DEVICE);
                // With no deny-card entry, or an empty value, the same fixed value
                // AddDenyCardService uses for other ICE numbers is written.
                outWriter.WriteString(string.IsNullOrEmpty(deviceTypeChange) ? "0102030405060708090a" : deviceTypeChange);
                outWriter.WriteEndAttribute();
                outWriter.WriteEndElement();
                outWriter.WriteEndElement();
                outWriter.WriteEndDocument();
            }
        }

    }

    /// <summary>
    /// The command value is the enum cast to one byte, passed to Util.ByteArrayToHexString as a
    /// one-byte array.
    /// </summary>
    public class MediaOutputConfigurationItem : ConfigurationItem
    {
        public MediaOutputConfigurationItem(MediaOutput mediaOutputType)
            : base(COMMAND_CODE_SET_MEDIA_OUTPUT, Util.ByteArrayToHexString(new byte[] { (byte)mediaOutputType }))
        {
        }
    }
}
