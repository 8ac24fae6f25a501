/*
 * Builds lists of ConfigurationItem entries for several groups of reader keys, and packs small
 * reader settings into configuration items. Each key-set builder has two paths, chosen by whether
 * an ICE number is set. Without one, it emits items with fixed OIDs taken from e.q. With one, it
 * gets each OID from the inherited GetOrCreateKey, called with length 16 and a name made of a
 * prefix, the ICE number and sometimes a suffix. The Seos and UHF builders also store the OIDs
 * they chose in fields behind read-only properties, so those properties hold values only after
 * Build has run. SimpleConfigEntry flattens any ConfigurationItem into a plain record of public
 * fields.
 */
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// Builds the Seos key items. The Include flags select which groups enter the list, and the
    /// SOADF properties return null until Build has run at least once.
    /// </summary>
    public class SeosKeySetBuilder : KeySetBuilder
    {
        /// <summary>
        /// These fields hold the OIDs that the last Build chose for the SO ADF and its soft
        /// counterpart. The soft ones are written only on the ICE-number path with
        /// IncludeADFSoftKeys on; otherwise they keep whatever an earlier Build left, or null.
        /// </summary>
        private string adfSoOID;
        private string adfSoPrivEncOid;
        private string adfSoPrivMacOid;
        private string adfSoReadOID;
        private string adfSoSoftOID;
        private string adfSoPrivEncSoftOid;
        private string adfSoPrivMacSoftOid;
        private string adfSoReadSoftOID;
        private bool includeADFSoftKeys;
        private bool includeGDFKeys;                    // Include various GDF keys.
        private bool includeGDFHIDRole_V1_KeySet, includeGDFHIDRole_V2_KeySet, includeGDFHIDRole_V3_KeySet;
        private bool includeGDFIntegrator0Role_KeySet;
        private bool includeADFManagementKeys;

        /// <summary>
        /// Only V1 and soft ADF keys default to on; every other flag is false. Because
        /// IncludeGDFKeys starts false, no GDF items appear until a caller sets it. With these
        /// defaults, Build gives 3 items without an ICE number, and 6 with one: three SO ADF keys
        /// plus three soft ones.
        /// </summary>
        public SeosKeySetBuilder()
        {
            this.IncludeGDFHIDRole_V1_KeySet = true;
            this.IncludeADFSoftKeys = true;
        }

        /// <summary>
        /// Read only on the ICE-number path; the fixed-OID path never adds soft items.
        /// </summary>
        public bool IncludeADFSoftKeys
        {
            get { return includeADFSoftKeys; }
            set { includeADFSoftKeys = value; }
        }

        /// <summary>
        /// Master switch: the V1, V2, V3 and Integrator0 flags take effect only while this is true,
        /// and the end-user and integrator change keys depend on it alone.
        /// </summary>
        public bool IncludeGDFKeys
        {
            get { return includeGDFKeys; }
            set { includeGDFKeys = value; }
        }

        /// <summary>
        /// Read only on the path without an ICE number; the ICE-number path adds the first three
        /// GDF items on IncludeGDFKeys alone.
        /// </summary>
        public bool IncludeGDFHIDRole_V1_KeySet
        {
            get { return includeGDFHIDRole_V1_KeySet; }
            set { includeGDFHIDRole_V1_KeySet = value; }
        }

        /// <summary>
        /// Both paths read this only together with IncludeGDFKeys.
        /// </summary>
        public bool IncludeGDFHIDRole_V2_KeySet
        {
            get { return includeGDFHIDRole_V2_KeySet; }
            set { includeGDFHIDRole_V2_KeySet = value; }
        }

        public bool IncludeGDFHIDRole_V3_KeySet
        {
            get { return includeGDFHIDRole_V3_KeySet; }
            set { includeGDFHIDRole_V3_KeySet = value; }
        }

        /// <summary>
        /// Adds the Integrator0 encryption, MAC and auth items, again only while IncludeGDFKeys is
        /// on.
        /// </summary>
        public bool IncludeGDFIntegrator0Role_KeySet
        {
            get { return includeGDFIntegrator0Role_KeySet; }
            set { includeGDFIntegrator0Role_KeySet = value; }
        }

        /// <summary>
        /// Adds the SO ADF write and admin items. On the ICE-number path their names are still
        /// passed to GetOrCreateKey when this is false.
        /// </summary>
        public bool IncludeADFManagementKeys
        {
            get { return includeADFManagementKeys; }
            set { includeADFManagementKeys = value; }
        }

        /// <summary>
        /// Fixed e.q value; unlike the SOADF properties, it does not depend on Build.
        /// </summary>
        public string GDFAid => e.q(859465688);

        /// <summary>
        /// Null until Build runs. Without an ICE number it is a fixed e.q value; with one it is the
        /// GetOrCreateKey result for the SO ADF name. No item in the built list carries this OID.
        /// </summary>
        public string SOADFAid => adfSoOID;

        public string SOADFPrivacyEncKeyOID => adfSoPrivEncOid;

        public string SOADFPrivacyMacKeyOID => adfSoPrivMacOid;

        public string SOADFReadKeyOid => adfSoReadOID;

        /// <summary>
        /// Set only when Build takes the ICE-number path with IncludeADFSoftKeys on.
        /// </summary>
        public string SOADFAidSoft => adfSoSoftOID;

        public string SOADFPrivacyEncSoftKeyOID => adfSoPrivEncSoftOid;

        public string SOADFPrivacyMacSoftKeyOID => adfSoPrivMacSoftOid;

        public string SOADFReadSoftKeyOid => adfSoReadSoftOID;

        /// <summary>
        /// Returns five GetOrCreateKey results, in this order, for the same names Build uses for
        /// the SO ADF encryption privacy, MAC privacy, read, write and admin keys, so a caller gets
        /// these OIDs without building items. iceNumber goes through Guard.NullOrEmptyString before
        /// any name is built.
        /// </summary>
        public List<string> GetEliteOids()
        {
            Guard.NullOrEmptyString(iceNumber, e.q(859457301));
            List<string> list = new List<string>();
            list.Add(GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465633)));
            list.Add(GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465628)));
            list.Add(GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465335)));
            list.Add(GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465318)));
            list.Add(GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465300)));
            return list;
        }

        /// <summary>
        /// Same as GetEliteOids, but under the soft prefix. Its first three names match the soft
        /// items Build adds. The last two, with the write and admin suffixes, are not requested
        /// anywhere in Build's soft block.
        /// </summary>
        public List<string> GetSoftEliteOids()
        {
            Guard.NullOrEmptyString(iceNumber, e.q(859457301));
            List<string> list = new List<string>();
            list.Add(GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859465633)));
            list.Add(GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859465628)));
            list.Add(GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859465335)));
            list.Add(GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859465318)));
            list.Add(GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859465300)));
            return list;
        }

        /// <summary>
        /// Returns a new list on each call and, as a side effect, overwrites the SOADF OID fields.
        /// A null or empty iceNumber takes the fixed-OID path; otherwise every OID comes from
        /// GetOrCreateKey. The paths order items differently: without an ICE number, the end-user
        /// and integrator change keys follow the V1 keys; with one, they follow the V3 keys.
        /// </summary>
        public List<ConfigurationItem> Build()
        {
            List<ConfigurationItem> list = new List<ConfigurationItem>();
            KeyConfigurationItem item;
            // Fixed-OID path: each item takes its OID straight from e.q, and GetOrCreateKey is
            // never called.
            if (string.IsNullOrEmpty(iceNumber))
            {
                if (includeGDFKeys)
                {
                    if (includeGDFHIDRole_V1_KeySet)
                    {
                        // Each item pairs an OID with a KeyIdentifier; the description is set
                        // afterwards through the property.
                        item = new KeyConfigurationItem(e.q(859465282), KeyIdentifier.SEOS_GDF_ENCRYPTION_PRIVACY_KEY);
                        item.Description = e.q(859465239);
                        list.Add(item);
                        item = new KeyConfigurationItem(e.q(859465224), KeyIdentifier.SEOS_GDF_MAC_PRIVACY_KEY);
                        item.Description = e.q(859465437);
                        list.Add(item);
                        item = new KeyConfigurationItem(e.q(859465406), KeyIdentifier.SEOS_GDF_ELBETO_AUTH_KEY);
                        item.Description = e.q(859465349);
                        list.Add(item);
                    }
                    // These two are added whenever IncludeGDFKeys is on, regardless of the role
                    // flags.
                    item = new KeyConfigurationItem(e.q(859464057), KeyIdentifier.SEOS_GDF_END_USER_CHANGE_KEY);
                    item.Description = e.q(859464000);
                    list.Add(item);
                    item = new KeyConfigurationItem(e.q(859463981), KeyIdentifier.SEOS_GDF_INTEGRATOR_CHANGE_KEY);
                    item.Description = e.q(859464180);
                    list.Add(item);
                    if (includeGDFHIDRole_V2_KeySet)
                    {
                        item = new KeyConfigurationItem(e.q(859464159), KeyIdentifier.SEOS_GDF_V2_ENCRYPTION_PRIVACY_KEY);
                        item.Description = e.q(859464100);
                        list.Add(item);
                        item = new KeyConfigurationItem(e.q(859464078), KeyIdentifier.SEOS_GDF_V2_MAC_PRIVACY_KEY);
                        item.Description = e.q(859463763);
                        list.Add(item);
                        item = new KeyConfigurationItem(e.q(859463741), KeyIdentifier.SEOS_GDF_ELBETO_V2_AUTH_KEY);
                        item.Description = e.q(859463684);
                        list.Add(item);
                    }
                    if (includeGDFHIDRole_V3_KeySet)
                    {
                        item = new KeyConfigurationItem(e.q(859463909), KeyIdentifier.SEOS_GDF_V3_ENCRYPTION_PRIVACY_KEY);
                        item.Description = e.q(859463882);
                        list.Add(item);
                        item = new KeyConfigurationItem(e.q(859463828), KeyIdentifier.SEOS_GDF_V3_MAC_PRIVACY_KEY);
                        item.Description = e.q(859464569);
                        list.Add(item);
                        item = new KeyConfigurationItem(e.q(859464515), KeyIdentifier.SEOS_GDF_ELBETO_V3_AUTH_KEY);
                        item.Description = e.q(859464490);
                        list.Add(item);
                    }
                    if (includeGDFIntegrator0Role_KeySet)
                    {
                        item = new KeyConfigurationItem(e.q(859464459), KeyIdentifier.SEOS_GDF_INTEGRATOR_0_PRIV_ENC_KEY);
                        item.Description = e.q(859464670);
                        list.Add(item);
                        item = new KeyConfigurationItem(e.q(859464613), KeyIdentifier.SEOS_GDF_INTEGRATOR_0_PRIV_MAC_KEY);
                        item.Description = e.q(859464584);
                        list.Add(item);
                        item = new KeyConfigurationItem(e.q(859464287), KeyIdentifier.SEOS_GDF_INTEGRATOR_0_AUTH_KEY);
                        item.Description = e.q(859464228);
                        list.Add(item);
                    }
                }
                // The SO ADF fields are set here even when IncludeGDFKeys is off. adfSoPrivEncOid
                // gets the same e.q value that is given to the item below. The soft fields are not
                // touched on this path.
                adfSoOID = e.q(859464207);
                adfSoPrivEncOid = e.q(859464406);
                item = new KeyConfigurationItem(e.q(859464406), KeyIdentifier.SEOS_SO_ADF_ENCRYPTION_PRIVACY_KEY);
                item.Description = e.q(859464377);
                list.Add(item);
                adfSoPrivMacOid = e.q(859464327);
                item = new KeyConfigurationItem(e.q(859464327), KeyIdentifier.SEOS_SO_ADF_MAC_PRIVACY_KEY);
                item.Description = e.q(859471210);
                list.Add(item);
                adfSoReadOID = e.q(859471176);
                item = new KeyConfigurationItem(e.q(859471176), KeyIdentifier.SEOS_SO_ADF_READ_KEY);
                item.Description = e.q(859471133);
                list.Add(item);
                // The write and admin items come last on this path, after the read item.
                if (includeADFManagementKeys)
                {
                    item = new KeyConfigurationItem(e.q(859471349), KeyIdentifier.SEOS_SO_ADF_WRITE_KEY);
                    item.Description = e.q(859471322);
                    list.Add(item);
                    item = new KeyConfigurationItem(e.q(859471281), KeyIdentifier.SEOS_SO_ADF_ADMIN_KEY);
                    item.Description = e.q(859471238);
                    list.Add(item);
                }
            }
            else
            {
                // ICE-number path: each name is an e.q prefix, the ICE number and a suffix, and
                // each suffix stands for one key.
                string keyOid = string.Empty;
                // These two names go to GetOrCreateKey with the results unused, so whatever that
                // call does for them happens on every build that has an ICE number.
                GetOrCreateKey(16, e.q(859457493) + ICENumber);
                GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859456420));
                // From here on, each GetOrCreateKey call runs before its flag check, so the name
                // is requested even when the item is left out; only adding the item depends on the
                // flags.
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859456424));
                if (includeGDFKeys)
                {
                    // On this path the first three GDF items depend on IncludeGDFKeys alone;
                    // IncludeGDFHIDRole_V1_KeySet is not read here.
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_ENCRYPTION_PRIVACY_KEY);
                    item.Description = e.q(859465239);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859456408));
                if (includeGDFKeys)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_MAC_PRIVACY_KEY);
                    item.Description = e.q(859465437);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859456392));
                if (includeGDFKeys)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_ELBETO_AUTH_KEY);
                    item.Description = e.q(859465349);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859470973));
                // The V2 and V3 items test both flags. Their encryption and MAC descriptions are
                // different e.q values from those the fixed-OID path uses for the same
                // identifiers, while the auth descriptions are shared.
                if (includeGDFKeys && includeGDFHIDRole_V2_KeySet)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_V2_ENCRYPTION_PRIVACY_KEY);
                    item.Description = e.q(859470954);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859470900));
                if (includeGDFKeys && includeGDFHIDRole_V2_KeySet)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_V2_MAC_PRIVACY_KEY);
                    item.Description = e.q(859470881);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859470859));
                if (includeGDFKeys && includeGDFHIDRole_V2_KeySet)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_ELBETO_V2_AUTH_KEY);
                    item.Description = e.q(859463684);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859471100));
                if (includeGDFKeys && includeGDFHIDRole_V3_KeySet)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_V3_ENCRYPTION_PRIVACY_KEY);
                    item.Description = e.q(859471081);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859471027));
                if (includeGDFKeys && includeGDFHIDRole_V3_KeySet)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_V3_MAC_PRIVACY_KEY);
                    item.Description = e.q(859471008);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859470986));
                if (includeGDFKeys && includeGDFHIDRole_V3_KeySet)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_ELBETO_V3_AUTH_KEY);
                    item.Description = e.q(859464490);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859456124));
                if (includeGDFKeys)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_END_USER_CHANGE_KEY);
                    item.Description = e.q(859464000);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859456084));
                if (includeGDFKeys)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_INTEGRATOR_CHANGE_KEY);
                    item.Description = e.q(859464180);
                    list.Add(item);
                }
                // Three calls in a row: the results of the first two are overwritten, and only the
                // third becomes the Integrator0 encryption privacy OID.
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859471739));
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859471720));
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859471680));
                if (includeGDFKeys && includeGDFIntegrator0Role_KeySet)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_INTEGRATOR_0_PRIV_ENC_KEY);
                    item.Description = e.q(859464670);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859471652));
                if (includeGDFKeys && includeGDFIntegrator0Role_KeySet)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_INTEGRATOR_0_PRIV_MAC_KEY);
                    item.Description = e.q(859464584);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859471640));
                if (includeGDFKeys && includeGDFIntegrator0Role_KeySet)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_GDF_INTEGRATOR_0_AUTH_KEY);
                    item.Description = e.q(859464228);
                    list.Add(item);
                }
                // adfSoOID takes its value here. The next call's result is not put in any item;
                // keyOid is next assigned for the write key.
                adfSoOID = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859471856));
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859471844));
                // This name and the next four match GetEliteOids' five names, in the same order.
                adfSoPrivEncOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465633));
                item = new KeyConfigurationItem(adfSoPrivEncOid, KeyIdentifier.SEOS_SO_ADF_ENCRYPTION_PRIVACY_KEY);
                item.Description = e.q(859464377);
                list.Add(item);
                adfSoPrivMacOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465628));
                item = new KeyConfigurationItem(adfSoPrivMacOid, KeyIdentifier.SEOS_SO_ADF_MAC_PRIVACY_KEY);
                item.Description = e.q(859471210);
                list.Add(item);
                adfSoReadOID = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465335));
                item = new KeyConfigurationItem(adfSoReadOID, KeyIdentifier.SEOS_SO_ADF_READ_KEY);
                item.Description = e.q(859471133);
                list.Add(item);
                // The write and admin names are requested whatever IncludeADFManagementKeys says;
                // only the items depend on it.
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465318));
                if (includeADFManagementKeys)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_SO_ADF_WRITE_KEY);
                    item.Description = e.q(859471322);
                    list.Add(item);
                }
                keyOid = GetOrCreateKey(16, e.q(859457493) + ICENumber + e.q(859465300));
                if (includeADFManagementKeys)
                {
                    item = new KeyConfigurationItem(keyOid, KeyIdentifier.SEOS_SO_ADF_ADMIN_KEY);
                    item.Description = e.q(859471238);
                    list.Add(item);
                }
                // The soft block reuses the SO ADF suffixes under the soft prefix, and its items
                // reuse the same KeyIdentifier values and descriptions. With it on, the list holds
                // two items per SO ADF identifier that differ only in OID.
                if (includeADFSoftKeys)
                {
                    // The soft root name is requested first, like the prefix-plus-ICE name at the
                    // start of this path, and its result is unused.
                    GetOrCreateKey(16, e.q(859457100) + ICENumber);
                    // adfSoSoftOID is stored, but as with adfSoOID no item carries it; the next
                    // result is not put in an item either.
                    adfSoSoftOID = GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859471856));
                    keyOid = GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859471844));
                    adfSoPrivEncSoftOid = GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859465633));
                    item = new KeyConfigurationItem(adfSoPrivEncSoftOid, KeyIdentifier.SEOS_SO_ADF_ENCRYPTION_PRIVACY_KEY);
                    item.Description = e.q(859464377);
                    list.Add(item);
                    adfSoPrivMacSoftOid = GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859465628));
                    item = new KeyConfigurationItem(adfSoPrivMacSoftOid, KeyIdentifier.SEOS_SO_ADF_MAC_PRIVACY_KEY);
                    item.Description = e.q(859471210);
                    list.Add(item);
                    adfSoReadSoftOID = GetOrCreateKey(16, e.q(859457100) + ICENumber + e.q(859465335));
                    item = new KeyConfigurationItem(adfSoReadSoftOID, KeyIdentifier.SEOS_SO_ADF_READ_KEY);
                    item.Description = e.q(859471133);
                    list.Add(item);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// Packs two GPIO active-state bytes into one value under a fixed OID. Each byte is formatted
    /// with the same e.q format string, and the two texts are joined output first, input second,
    /// with no separator.
    /// </summary>
    public class SerialControlConfigurationItem : ConfigurationItem
    {
        public SerialControlConfigurationItem(byte gpioOutputActiveState, byte gpioInputActiveState)
            : base(e.q(859461938), gpioOutputActiveState.ToString(e.q(859459423)) + gpioInputActiveState.ToString(e.q(859459423)))
        {
        }
    }

    /// <summary>
    /// Flat record of one configuration entry with public fields. The default constructor leaves
    /// every string field empty rather than null.
    /// </summary>
    public class SimpleConfigEntry
    {
        public string OID;
        public string DisplayName;
        public string Value;
        public bool IsKey;
        public bool IsKeyReference;
        public string EliteRoot;
        public string KeyLength;

        public SimpleConfigEntry()
        {
            OID = string.Empty;
            Value = string.Empty;
            DisplayName = string.Empty;
            IsKey = false;
            IsKeyReference = false;
            EliteRoot = string.Empty;
            KeyLength = string.Empty;
        }

        /// <summary>
        /// Mind the argument order: KeyLength comes before EliteRoot here.
        /// </summary>
        public SimpleConfigEntry(string OID, string Value, string DisplayName, bool IsKey, bool IsKeyReference, string KeyLength, string EliteRoot)
        {
            this.OID = OID;
            this.Value = Value;
            this.DisplayName = DisplayName;
            this.IsKey = IsKey;
            this.IsKeyReference = IsKeyReference;
            this.EliteRoot = EliteRoot;
            this.KeyLength = KeyLength;
        }

        /// <summary>
        /// Copies the description, OID and value; EliteRoot and KeyLength keep their empty
        /// defaults. IsKey is a type test, so any subclass of KeyConfigurationItem, such as the
        /// SNMP key items here, also sets it. A null item throws NullReferenceException at the
        /// first member read.
        /// </summary>
        public static SimpleConfigEntry FromItem(ConfigurationItem item)
        {
            SimpleConfigEntry entry = new SimpleConfigEntry();
            entry.DisplayName = item.Description;
            entry.OID = item.Oid;
            entry.Value = item.Value;
            entry.IsKey = item is KeyConfigurationItem;
            entry.IsKeyReference = item is KeyReferenceConfigurationItem;
            return entry;
        }

        /// <summary>
        /// Converts items in enumeration order. A null sequence throws in foreach, and an empty one
        /// gives an empty list.
        /// </summary>
        public static List<SimpleConfigEntry> FromItems(IEnumerable<ConfigurationItem> items)
        {
            List<SimpleConfigEntry> entries = new List<SimpleConfigEntry>();
            foreach (ConfigurationItem item in items)
            {
                entries.Add(FromItem(item));
            }
            return entries;
        }

    }

    /// <summary>
    /// Key item whose identifier and description are fixed after the base constructor runs, so only
    /// the OID varies.
    /// </summary>
    public class SNMPAuthenticationKeyConfigurationItem : KeyConfigurationItem
    {
        public SNMPAuthenticationKeyConfigurationItem(string oid)
            : base(oid)
        {
            base.KeyIdentifier = KeyIdentifier.SNMP_AUTHENTICATION_KEY;
            base.Description = e.q(859463339);
        }
    }

    /// <summary>
    /// Emits exactly two items: authentication, then privacy.
    /// </summary>
    public class SNMPKeySetBuilder : KeySetBuilder
    {
        public List<ConfigurationItem> Build()
        {
            List<ConfigurationItem> list = new List<ConfigurationItem>();
            if (string.IsNullOrEmpty(ICENumber))
            {
                // Fixed OIDs; the descriptions come from the item classes' constructors.
                SNMPAuthenticationKeyConfigurationItem item = new SNMPAuthenticationKeyConfigurationItem(e.q(859471827));
                list.Add(item);
                SNMPPrivacyKeyConfigurationItem item2 = new SNMPPrivacyKeyConfigurationItem(e.q(859471806));
                list.Add(item2);
            }
            else
            {
                // Names here are a prefix plus the ICE number with no suffix, and each key has its
                // own prefix.
                string keyOid = e.q(859458515) + ICENumber;
                string oid = GetOrCreateKey(16, keyOid);
                SNMPAuthenticationKeyConfigurationItem item3 = new SNMPAuthenticationKeyConfigurationItem(oid);
                list.Add(item3);
                keyOid = e.q(859458470) + ICENumber;
                oid = GetOrCreateKey(16, keyOid);
                SNMPPrivacyKeyConfigurationItem item4 = new SNMPPrivacyKeyConfigurationItem(oid);
                list.Add(item4);
            }
            return list;
        }
    }

    public class SNMPPrivacyKeyConfigurationItem : KeyConfigurationItem
    {
        public SNMPPrivacyKeyConfigurationItem(string oid)
            : base(oid)
        {
            base.KeyIdentifier = KeyIdentifier.SNMP_PRIVACY_KEY;
            base.Description = e.q(859463309);
        }
    }

    /// <summary>
    /// Emits three items in a fixed order: encryption, signing, license. Without an ICE number the
    /// OIDs are fixed e.q values; with one, each comes from GetOrCreateKey(16, prefix + ICENumber).
    /// </summary>
    public class SOKeySetBuilder : KeySetBuilder
    {
        public List<ConfigurationItem> Build()
        {
            List<ConfigurationItem> list = new List<ConfigurationItem>();
            if (string.IsNullOrEmpty(ICENumber))
            {
                KeyConfigurationItem item = new KeyConfigurationItem(e.q(859471769), KeyIdentifier.SO_ENCRYPTION_KEY);
                item.Description = e.q(859471460);
                list.Add(item);
                item = new KeyConfigurationItem(e.q(859471452), KeyIdentifier.SO_SIGNING_KEY);
                item.Description = e.q(859471399);
                list.Add(item);
                item = new KeyConfigurationItem(e.q(859471376), KeyIdentifier.SO_LICENSE_KEY);
                item.Description = e.q(859471611);
                list.Add(item);
            }
            else
            {
                string keyOid = e.q(859471574) + ICENumber;
                string oid = GetOrCreateKey(16, keyOid);
                KeyConfigurationItem item2 = new KeyConfigurationItem(oid, KeyIdentifier.SO_ENCRYPTION_KEY);
                item2.Description = e.q(859471460);
                list.Add(item2);
                keyOid = e.q(859471565) + ICENumber;
                oid = GetOrCreateKey(16, keyOid);
                item2 = new KeyConfigurationItem(oid, KeyIdentifier.SO_SIGNING_KEY);
                item2.Description = e.q(859471399);
                list.Add(item2);
                keyOid = e.q(859471521) + ICENumber;
                oid = GetOrCreateKey(16, keyOid);
                item2 = new KeyConfigurationItem(oid, KeyIdentifier.SO_LICENSE_KEY);
                item2.Description = e.q(859471611);
                list.Add(item2);
            }
            return list;
        }
    }

    /// <summary>
    /// Builds the four UHF tag keys and records each OID in a field behind a read-only property;
    /// these properties are null until Build runs.
    /// </summary>
    public class UhfKeySetBuilder : KeySetBuilder
    {
        private string alienHigss3ElbetoSioAccessOId;
        private string alienHigss3ElbetoSioKillOId;
        private string impinjMonza4qtElbetoSioAccessOId;
        private string impinjMonza4qtElbetoSioKillOId;

        public string HiggsElbetoSioAccessOID => alienHigss3ElbetoSioAccessOId;

        public string HiggsElbetoSioKillOID => alienHigss3ElbetoSioKillOId;

        public string Monza4qtElbetoSioAccessOID => impinjMonza4qtElbetoSioAccessOId;

        public string Monza4qtElbetoSioKillOID => impinjMonza4qtElbetoSioKillOId;

        /// <summary>
        /// Returns the four OIDs for the same names, in the same order, as the ICE-number path of
        /// Build: Higgs access, Higgs kill, Monza access, Monza kill. iceNumber is checked with
        /// Guard.NullOrEmptyString first.
        /// </summary>
        public List<string> GetEliteOids()
        {
            Guard.NullOrEmptyString(iceNumber, e.q(859457301));
            List<string> list = new List<string>();
            list.Add(GetOrCreateKey(16, e.q(859456171) + ICENumber));
            list.Add(GetOrCreateKey(16, e.q(859463025) + ICENumber));
            list.Add(GetOrCreateKey(16, e.q(859463001) + ICENumber));
            list.Add(GetOrCreateKey(16, e.q(859462957) + ICENumber));
            return list;
        }

        public List<ConfigurationItem> Build()
        {
            List<ConfigurationItem> list = new List<ConfigurationItem>();
            KeyConfigurationItem item;
            // The fixed-OID path returns early. Its descriptions are different e.q values from
            // those on the ICE-number path below.
            if (string.IsNullOrEmpty(iceNumber))
            {
                alienHigss3ElbetoSioAccessOId = e.q(859463155);
                item = new KeyConfigurationItem(alienHigss3ElbetoSioAccessOId, KeyIdentifier.ALIEN_HIGGS3_ELBETO_SIO_ACCESS);
                item.Description = e.q(859463130);
                list.Add(item);
                alienHigss3ElbetoSioKillOId = e.q(859463080);
                item = new KeyConfigurationItem(alienHigss3ElbetoSioKillOId, KeyIdentifier.ALIEN_HIGGS3_ELBETO_SIO_KILL);
                item.Description = e.q(859462783);
                list.Add(item);
                impinjMonza4qtElbetoSioAccessOId = e.q(859462735);
                item = new KeyConfigurationItem(impinjMonza4qtElbetoSioAccessOId, KeyIdentifier.IMPINJ_MONZA4QT_ELBETO_SIO_ACCESS);
                item.Description = e.q(859462678);
                list.Add(item);
                impinjMonza4qtElbetoSioKillOId = e.q(859462881);
                item = new KeyConfigurationItem(impinjMonza4qtElbetoSioKillOId, KeyIdentifier.IMPINJ_MONZA4QT_ELBETO_SIO_KILL);
                item.Description = e.q(859462856);
                list.Add(item);
                return list;
            }
            // ICE-number path: each OID is GetOrCreateKey(16, prefix + ICENumber), stored in its
            // field before its item is built, so the properties match the list.
            alienHigss3ElbetoSioAccessOId = GetOrCreateKey(16, e.q(859456171) + ICENumber);
            item = new KeyConfigurationItem(alienHigss3ElbetoSioAccessOId, KeyIdentifier.ALIEN_HIGGS3_ELBETO_SIO_ACCESS);
            item.Description = e.q(859462789);
            list.Add(item);
            alienHigss3ElbetoSioKillOId = GetOrCreateKey(16, e.q(859463025) + ICENumber);
            item = new KeyConfigurationItem(alienHigss3ElbetoSioKillOId, KeyIdentifier.ALIEN_HIGGS3_ELBETO_SIO_KILL);
            item.Description = e.q(859463535);
            list.Add(item);
            impinjMonza4qtElbetoSioAccessOId = GetOrCreateKey(16, e.q(859463001) + ICENumber);
            item = new KeyConfigurationItem(impinjMonza4qtElbetoSioAccessOId, KeyIdentifier.IMPINJ_MONZA4QT_ELBETO_SIO_ACCESS);
            item.Description = e.q(859463499);
            list.Add(item);
            impinjMonza4qtElbetoSioKillOId = GetOrCreateKey(16, e.q(859462957) + ICENumber);
            item = new KeyConfigurationItem(impinjMonza4qtElbetoSioKillOId, KeyIdentifier.IMPINJ_MONZA4QT_ELBETO_SIO_KILL);
            item.Description = e.q(859463442);
            list.Add(item);
            return list;
        }
    }

    /// <summary>
    /// Two forms under different OIDs: two bytes (pulse and space width), or three with guard time
    /// added. Each byte is formatted with the same e.q format string, and they are joined in
    /// parameter order with no separator.
    /// </summary>
    public class WiegandConfigurationItem : ConfigurationItem
    {
        public WiegandConfigurationItem(byte pulseWidth, byte spaceWidth)
            : base(e.q(859458765), pulseWidth.ToString(e.q(859459423)) + spaceWidth.ToString(e.q(859459423)))
        {
        }

        public WiegandConfigurationItem(byte pulseWidth, byte spaceWidth, byte guardTime)
            : base(e.q(859459444), pulseWidth.ToString(e.q(859459423)) + spaceWidth.ToString(e.q(859459423)) + guardTime.ToString(e.q(859459423)))
        {
        }
    }
}
