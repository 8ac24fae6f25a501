using System.Collections.Generic;
using QuaroFen.Smartcard.Reader.Artemis.Configuration.Oids;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    /// <summary>
    /// The reader keys that have a key reference slot in <see cref="KeyReference"/>: the legacy
    /// Picopass application encryption key, the Picopass page keys (kd is the debit key, kc the
    /// credit key) and the JCOP keys. A key's reference item sits at its slot and names the key's
    /// OID as its value.
    /// </summary>
    public static class KeyReferenceTable
    {
        private static readonly Dictionary<KeyIdentifier, string> References = new Dictionary<KeyIdentifier, string>
        {
            { KeyIdentifier.ICLASS_LEGACY_APP_ENCRYPTION_KEY, KeyReference.PICOPASS_LEGACY_ELBETO_APP_ENCRYPTION },
            { KeyIdentifier.ICLASS_BOOK0_PAGE0_KD, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE0_DEBIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE0_KC, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE0_CREDIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE1_KD, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE1_DEBIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE1_KC, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE1_CREDIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE2_KD, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE2_DEBIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE2_KC, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE2_CREDIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE3_KD, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE3_DEBIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE3_KC, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE3_CREDIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE4_KD, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE4_DEBIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE4_KC, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE4_CREDIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE5_KD, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE5_DEBIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE5_KC, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE5_CREDIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE6_KD, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE6_DEBIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE6_KC, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE6_CREDIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE7_KD, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE7_DEBIT },
            { KeyIdentifier.ICLASS_BOOK0_PAGE7_KC, KeyReference.PICOPASS_LEGACY_BOOK0_PAGE7_CREDIT },
            { KeyIdentifier.ICLASS_BOOK1_PAGE0_KD, KeyReference.PICOPASS_LEGACY_BOOK1_PAGE0_DEBIT },
            { KeyIdentifier.JCOP_TRANSPORT_KEY, KeyReference.JCOP_TRANSPORT_WRAPPING_KEY },
            { KeyIdentifier.JCOP_GP_MASTER_KEY, KeyReference.JCOP_MASTER_GP_KEY },
        };

        /// <summary>
        /// The reference item of the key, or null when its KeyIdentifier has no reference slot.
        /// </summary>
        public static KeyReferenceConfigurationItem GetKeyReferenceConfigurationItem(KeyConfigurationItem keyItem)
        {
            string referenceOid;
            if (!References.TryGetValue(keyItem.KeyIdentifier, out referenceOid))
                return null;

            return new KeyReferenceConfigurationItem(referenceOid, keyItem.Oid);
        }
    }
}
