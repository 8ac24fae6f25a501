/*
 * Converts a protocol-data-unit list held under either the NFC or the Artemis OID into the
 * OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS_16 item, for targets from R8 up to but not including
 * Release.Any. Each Process overload parses the hex value with ProtocolEntry.Parse_R3_to_R8 and
 * merges every ISO14443_DM_TAG entry into the first. It writes that DM entry first and the rest
 * after it, using Encode. Unlike the R3 handler, there is no prefix check. The deprecation suffix
 * on a kept old entry depends on which OID the entry came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    public class DataModelsConfigCompatibilityR8 : BaseConfigCompatibility, IConfigCompatibility
    {
        public DataModelsConfigCompatibilityR8()
        {
            // Matches does not read CompatibleOid; it tests both source OIDs itself.
            this.compatibleOid = MobileIdConfigurator.OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS;
            this.compatibleRelease = Release.R8;
            this.description = "Add 14443 Status Code 0x88 by default";
        }

        #region IConfigCompatibility Members

        public bool Matches(string OID, Release targetRelease)
        {
            // A target of Release.Any is not matched by this handler. ConfigCompatibilityManager
            // does not run handlers again on their own output, so an Artemis item produced by the
            // R3 handler is not converted again in the same pass.
            return (MobileIdConfigurator.OID_NFC_APP_PROTOCOL_DATA_UNITS == OID || MobileIdConfigurator.OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS == OID) 
                && (targetRelease >= CompatibleRelease)
                && (targetRelease < Release.Any);
        }

        public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
        {
            // The raw value is parsed directly, so malformed input surfaces as whatever
            // Parse_R3_to_R8 raises.
            List<ProtocolEntry> protocols = ProtocolEntry.Parse_R3_to_R8(Util.HexStringToByteArray(entry.Value));

            ProtocolEntry DMProtocolEntry = null;
            string convertedData = string.Empty;
            // Worked case: parsed entries DM1 with models x, A, DM2 with model y give DM1 with x
            // and y, then A; DM2 is not encoded.
            foreach (ProtocolEntry protocolEntry in protocols)
            {
                if (protocolEntry.Protocol == QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.ISO14443_DM_TAG)
                {
                    if (DMProtocolEntry == null)
                        DMProtocolEntry = protocolEntry;
                    else // add the embedded values instead of adding a second DM entry
                    {
                        foreach (DataModelEntry dmEntry in protocolEntry.DataModels)
                            DMProtocolEntry.DataModels.Add(dmEntry);
                    }
                }
                else
                    convertedData += Util.ByteArrayToHexString(protocolEntry.Encode());
            }

            // An empty list, or one with no DM entry, throws.
            if (DMProtocolEntry == null)
                throw new Exception("Missing DM Protocol list!");

            // Prepending puts the merged DM entry ahead of every other protocol in the new value.
            convertedData = Util.ByteArrayToHexString(DMProtocolEntry.Encode()) + convertedData;

            List<ConfigurationItem> replacements = new List<ConfigurationItem>();
            // The new item is listed first and carries a fixed description.
            replacements.Add(new ConfigurationItem(MobileIdConfigurator.OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS_16, convertedData, "Modifiable list of supported protocols (v2 version)"));

            if (keepOldEntry)
            {
                // NFC-sourced entries get the v.53 suffix, and Artemis-sourced ones get the
                // v2.7..2.12 suffix.
                if (entry.Oid == MobileIdConfigurator.OID_NFC_APP_PROTOCOL_DATA_UNITS)
                    entry.Description += " - v.53 (deprecated)";
                else
                    entry.Description += " - v2.7..2.12 (deprecated)";
                
                replacements.Add(entry);
            }

            return replacements;
        }

        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, bool keepOldEntry)
        {            
            List<ProtocolEntry> protocols = ProtocolEntry.Parse_R3_to_R8(Util.HexStringToByteArray(entry.Value));

            ProtocolEntry DMProtocolEntry = null;
            string convertedData = string.Empty;
            foreach (ProtocolEntry protocolEntry in protocols)
            {
                if (protocolEntry.Protocol == QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.ISO14443_DM_TAG)
                {
                    if (DMProtocolEntry == null)
                        DMProtocolEntry = protocolEntry;
                    else // add the embedded values instead of adding a second DM entry
                    {
                        foreach (DataModelEntry dmEntry in protocolEntry.DataModels)
                            DMProtocolEntry.DataModels.Add(dmEntry);
                    }
                }
                else
                    convertedData += Util.ByteArrayToHexString(protocolEntry.Encode());
            }

            if (DMProtocolEntry == null)
                throw new Exception("Missing DM Protocol list!");

            convertedData = Util.ByteArrayToHexString(DMProtocolEntry.Encode()) + convertedData;

            List<SimpleConfigEntry> replacements = new List<SimpleConfigEntry>();
            // As in the other overload, the new entry leads the list and the kept old entry
            // follows.
            replacements.Add(new SimpleConfigEntry(MobileIdConfigurator.OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS_16, convertedData, "Modifiable list of supported protocols (v2 version)", false, false, string.Empty, string.Empty) );

            if (keepOldEntry)
            {
                if (entry.OID == MobileIdConfigurator.OID_NFC_APP_PROTOCOL_DATA_UNITS)
                    entry.DisplayName = entry.DisplayName + " - v.53 (deprecated)";
                else
                    entry.DisplayName = entry.DisplayName + " - v2.7..2.12 (deprecated)";
                
                replacements.Add(entry);
            }


            return replacements;
        }

        /// <summary>
        /// This overload always keeps the old entry, listed before the new one, and applies the
        /// same suffix based on the source OID.
        /// </summary>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease)
        {
            List<ProtocolEntry> protocols = ProtocolEntry.Parse_R3_to_R8(Util.HexStringToByteArray(entry.Value));

            ProtocolEntry DMProtocolEntry = null;
            string convertedData = string.Empty;
            foreach (ProtocolEntry protocolEntry in protocols)
            {
                if (protocolEntry.Protocol == QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.ISO14443_DM_TAG)
                {
                    if (DMProtocolEntry == null)
                        DMProtocolEntry = protocolEntry;
                    else // add the embedded values instead of adding a second DM entry
                    {
                        foreach (DataModelEntry dmEntry in protocolEntry.DataModels)
                            DMProtocolEntry.DataModels.Add(dmEntry);
                    }
                }
                else
                    convertedData += Util.ByteArrayToHexString(protocolEntry.Encode());
            }

            if (DMProtocolEntry == null)
                throw new Exception("Missing DM Protocol list!");

            convertedData = Util.ByteArrayToHexString(DMProtocolEntry.Encode()) + convertedData;

            // The new entry gets a fixed display name, not the old one's.
            SimpleConfigEntry newEntry = new SimpleConfigEntry(MobileIdConfigurator.OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS_16, convertedData, "Modifiable list of supported protocols (v2 version)", false, false, string.Empty, string.Empty) ;

            if (entry.OID == MobileIdConfigurator.OID_NFC_APP_PROTOCOL_DATA_UNITS)
                entry.DisplayName = entry.DisplayName + " - v.53 (deprecated)";
            else
                entry.DisplayName = entry.DisplayName + " - v2.7..2.12 (deprecated)";

            List<SimpleConfigEntry> replacements = new List<SimpleConfigEntry>();
            replacements.Add(entry);
            replacements.Add(newEntry);

            return replacements;
        }
        #endregion
    }
}
