/*
 * Builds the DESFire key configuration items for a reader, driven by the ICE number held in the
 * KeySetBuilder base. GetEliteOids requires that number and returns five values, each obtained
 * from GetOrCreateKey with a length argument of 16 and a name made from a prefix plus the ICE
 * number. Build always emits the default master transport key first. It then emits items for
 * application keys 0 to 3 and the PICC master key. These use stored default key fields when no ICE
 * number is set, and the same five per-ICE names otherwise.
 */
namespace QuaroFen.Smartcard.Reader.Artemis.Configuration
{
    using System.Collections.Generic;

    public class DESFireKeySetBuilder
        : KeySetBuilder
    {
        public DESFireKeySetBuilder()
        {
        }

        public List<string> GetEliteOids()
        {
            // Throws before any key is fetched or created if the ICE number is null or empty.
            QuaroFen.Guard.NullOrEmptyString(this.iceNumber, "ICE Number");
            List<string> oids = new List<string>();
            // Order is install point soft, install point default, IFO soft, IFO default, then
            // master. These are the names Build uses for application keys 0 to 3 and the PICC
            // master key.
            oids.Add(this.GetOrCreateKey(16, AppendEliteInstPointSoftKeyPrefix + this.ICENumber));
            oids.Add(this.GetOrCreateKey(16, AppendEliteInstPointDefaultKeyPrefix + this.ICENumber));
            oids.Add(this.GetOrCreateKey(16, AppendEliteIFOSoftKeyPrefix + this.ICENumber));
            oids.Add(this.GetOrCreateKey(16, AppendEliteIFODefaultKeyPrefix + this.ICENumber));
            oids.Add(this.GetOrCreateKey(16, AppendEliteMasterKeyPrefix + this.ICENumber));

            return oids;
        }

        public List<ConfigurationItem> Build()
        {
            List<ConfigurationItem> items = new List<ConfigurationItem>();
            // This transport key item is added before the branch, so it is the first item whether
            // or not an ICE number is set.
            KeyConfigurationItem keyItem = new KeyConfigurationItem(m_defaultMasterTransportKey, KeyIdentifier.DESFIRE_NXP_DEFAULT_MASTER_TRANSPORT_KEY);
            keyItem.Description = AppendDesfireDefaultMasterKeyDescription; 
            items.Add(keyItem);

            // Must set default keys if No Ice Number
            if (string.IsNullOrEmpty(this.iceNumber))
            {
                // With no ICE number, each slot takes a stored default key field from the base
                // class rather than a generated one.
                keyItem = new KeyConfigurationItem(m_defaultMifareAppKey0, KeyIdentifier.DESFIRE_SO_APPLICATION_KEY_0);
                keyItem.Description = AppendDesfireDefaultApp0Description;
                items.Add(keyItem);

                keyItem = new KeyConfigurationItem(m_defaultMifareAppKey1, KeyIdentifier.DESFIRE_SO_APPLICATION_KEY_1);
                keyItem.Description = AppendDesfireDefaultApp1Description;
                items.Add(keyItem);

                keyItem = new KeyConfigurationItem(m_defaultMifareAppKey2, KeyIdentifier.DESFIRE_SO_APPLICATION_KEY_2);
                keyItem.Description = AppendDesfireDefaultApp2Description;
                items.Add(keyItem);

                keyItem = new KeyConfigurationItem(m_defaultMifareAppKey3, KeyIdentifier.DESFIRE_SO_APPLICATION_KEY_3);
                keyItem.Description = AppendDesfireDefaultApp3Description;
                items.Add(keyItem);

                keyItem = new KeyConfigurationItem(m_defaultMifareMasterKey, KeyIdentifier.DESFIRE_SO_PICC_MASTER_KEY);
                keyItem.Description = AppendDesfireDefaultMifireMasterKeyDescription;
                items.Add(keyItem);
            }
            // Must create custom keys if ICE Number
            else
            {
                // Each name here matches the one in the same position of GetEliteOids, so both
                // methods ask GetOrCreateKey for the same five names in the same order.
                string key = this.GetOrCreateKey(16, AppendEliteInstPointSoftKeyPrefix + this.ICENumber);
                keyItem = new KeyConfigurationItem(key, KeyIdentifier.DESFIRE_SO_APPLICATION_KEY_0);
                keyItem.Description = AppendDesfireDefaultApp0Description;
                items.Add(keyItem);

                key = this.GetOrCreateKey(16, AppendEliteInstPointDefaultKeyPrefix + this.ICENumber);
                keyItem = new KeyConfigurationItem(key, KeyIdentifier.DESFIRE_SO_APPLICATION_KEY_1); 
                keyItem.Description = AppendDesfireDefaultApp1Description;
                items.Add(keyItem);

                key = this.GetOrCreateKey(16, AppendEliteIFOSoftKeyPrefix + this.ICENumber);
                keyItem = new KeyConfigurationItem(key, KeyIdentifier.DESFIRE_SO_APPLICATION_KEY_2); 
                keyItem.Description = AppendDesfireDefaultApp2Description;
                items.Add(keyItem);

                key = this.GetOrCreateKey(16, AppendEliteIFODefaultKeyPrefix + this.ICENumber);
                keyItem = new KeyConfigurationItem(key, KeyIdentifier.DESFIRE_SO_APPLICATION_KEY_3); 
                keyItem.Description = AppendDesfireDefaultApp3Description;
                items.Add(keyItem);

                key = this.GetOrCreateKey(16, AppendEliteMasterKeyPrefix + this.ICENumber);
                keyItem = new KeyConfigurationItem(key, KeyIdentifier.DESFIRE_SO_PICC_MASTER_KEY); 
                keyItem.Description = AppendDesfireDefaultMifireMasterKeyDescription;
                items.Add(keyItem);
            }
            // The list always holds six items: one transport key plus five slot keys, with the
            // same descriptions in either branch.
            return items;
        }
    }
}
