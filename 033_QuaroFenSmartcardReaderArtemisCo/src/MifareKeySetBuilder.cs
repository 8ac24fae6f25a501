/*
 * Builds Mifare key configuration items. Transport, legacy application and MAD keys have fixed
 * entries. SO authentication keys come from fixed identifiers, or from the per-ICE keys
 * GetOrCreateKey returns when an ICE number is set. GetEliteOids returns only those two per-ICE
 * keys and refuses an empty ICE number, while Build falls back to the fixed SO keys.
 */
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    public class MifareKeySetBuilder : KeySetBuilder
    {

        public MifareKeySetBuilder()
        {
        }

        public List<string> GetEliteOids()
        {
            // Guard throws when iceNumber is null or empty. Each OID appends ICENumber to its base
            // OID, key A first, then key B, both at length 6.
            Guard.NullOrEmptyString(iceNumber, "Elite keys require ICENumber for key generation.");

            List<string> oids = new List<string>();
            oids.Add(GetOrCreateKey(6, MIFARE_ELITE_SIO_AUTHENTICATION_KEY_A_BASE_OID + ICENumber));
            oids.Add(GetOrCreateKey(6, MIFARE_ELITE_SIO_AUTHENTICATION_KEY_B_BASE_OID + ICENumber));
            return oids;
        }

        public List<ConfigurationItem> Build()
        {
            List<ConfigurationItem> configItemList = new List<ConfigurationItem>();

            // Six fixed entries come first in this order, and each call builds a new list.
            KeyConfigurationItem configItem = new KeyConfigurationItem(MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A_OID, KeyIdentifier.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_A);
            configItem.Description = "Mifare NXP Transport Key A";
            configItemList.Add(configItem);

            configItem = new KeyConfigurationItem(MIFARE_DEFAULT_NXP_TRANSPORT_KEY_B_OID, KeyIdentifier.MIFARE_DEFAULT_NXP_TRANSPORT_KEY_B);
            configItem.Description = "Mifare NXP Transport Key B";
            configItemList.Add(configItem);

            configItem = new KeyConfigurationItem(MIFARE_LEGACY_APP_AUTHENTICATION_KEY_A_OID, KeyIdentifier.MIFARE_LEGACY_APP_AUTHENTICATION_KEY_A);
            configItem.Description = "Mifare Legacy App Authentication Key A";
            configItemList.Add(configItem);

            configItem = new KeyConfigurationItem(MIFARE_LEGACY_APP_AUTHENTICATION_KEY_B_OID, KeyIdentifier.MIFARE_LEGACY_APP_AUTHENTICATION_KEY_B);
            configItem.Description = "Mifare Legacy App Authentication Key B";
            configItemList.Add(configItem);

            configItem = new KeyConfigurationItem(MIFARE_MAD_PUBLIC_KEY_A_OID, KeyIdentifier.MIFARE_MAD_PUBLIC_KEY_A);
            configItem.Description = "Mifare MAD Public Key A";
            configItemList.Add(configItem);

            configItem = new KeyConfigurationItem(MIFARE_MAD_ELBETO_KEY_B_OID, KeyIdentifier.MIFARE_MAD_ELBETO_KEY_B);
            configItem.Description = "Mifare MAD ELBETO Key B";
            configItemList.Add(configItem);

            // With no ICE number, the SO keys use fixed OIDs. Otherwise the strings GetOrCreateKey
            // returns for the per-ICE OIDs become the OIDs, under the same key identifiers.
            if (string.IsNullOrEmpty(iceNumber))
            {
                configItem = new KeyConfigurationItem(MIFARE_SO_AUTHENTICATION_KEY_A_OID, KeyIdentifier.MIFARE_SO_AUTHENTICATION_KEY_A);
                configItem.Description = "Mifare SO Authentication Key A (SIO Keys)";
                configItemList.Add(configItem);

                configItem = new KeyConfigurationItem(MIFARE_SO_AUTHENTICATION_KEY_B_OID, KeyIdentifier.MIFARE_SO_AUTHENTICATION_KEY_B);
                configItem.Description = "Mifare SO Authentication Key B (SIO Keys)";
                configItemList.Add(configItem);
            }
            else
            {
                string key = GetOrCreateKey(6, MIFARE_ELITE_SIO_AUTHENTICATION_KEY_A_BASE_OID + ICENumber);
                configItem = new KeyConfigurationItem(key, KeyIdentifier.MIFARE_SO_AUTHENTICATION_KEY_A);
                configItem.Description = "Mifare SO Authentication Key A (SIO Keys)";
                configItemList.Add(configItem);

                key = GetOrCreateKey(6, MIFARE_ELITE_SIO_AUTHENTICATION_KEY_B_BASE_OID + ICENumber);
                configItem = new KeyConfigurationItem(key, KeyIdentifier.MIFARE_SO_AUTHENTICATION_KEY_B);
                configItem.Description = "Mifare SO Authentication Key B (SIO Keys)";
                configItemList.Add(configItem);
            }

            return configItemList;
        }
    }
}
