/*
 * Rewrites the NFC protocol-data-unit list into the Artemis protocol-data-unit item for target
 * releases from R3 up. Each Process overload checks that the hex value starts with R2ListStart and
 * parses it as R3 protocol entries. It then folds every ISO14443_DM_TAG entry into the first one
 * and re-encodes the list with that single DM entry at the front, followed by the others in their
 * original order. The R8 handler also matches OID_NFC_APP_PROTOCOL_DATA_UNITS for R8 targets, so
 * the handler ConfigCompatibilityManager.MatchEntry returns depends on the order of its handler
 * list.
 */
using System;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    public class DataModelsConfigCompatibilityR3 : BaseConfigCompatibility, IConfigCompatibility
    {
        /// <summary>
        /// Required leading hex text of the old value; a value without it, including an empty one,
        /// is rejected before any parsing.
        /// </summary>
        public const string R2ListStart = "020301000000" + "04" + "03" + "0000000004" + "03" + "02000000" + "04" + "03";

        public DataModelsConfigCompatibilityR3()
        {
            this.compatibleOid = MobileIdConfigurator.OID_NFC_APP_PROTOCOL_DATA_UNITS;
            this.compatibleRelease = Release.R3;
            this.description = "Optimize protocol list";
        }

        #region IConfigCompatibility Members

        /// <summary>
        /// Matches any target release from R3 up, with no upper bound.
        /// </summary>
        public bool Matches(string OID, Release targetRelease)
        {
            return CompatibleOid == OID && targetRelease >= CompatibleRelease;
        }

        public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
        {
            // Throws instead of converting a list that lacks the expected start.
            if (!entry.Value.StartsWith(R2ListStart))
                throw new Exception("Expected R2 PDU list is not present");

            List<ProtocolEntry> protocols = ProtocolEntry.Parse(Util.HexStringToByteArray(entry.Value), Release.R3);

            string convertedData = string.Empty;
            ProtocolEntry DMProtocolEntry = null;
            // Worked case: parsed entries A, DM1 with models x, B, DM2 with model y give DM1 with
            // x and y, then A, then B. DM2 itself is not encoded.
            foreach (ProtocolEntry protocolEntry in protocols)
            {
                if (protocolEntry.Protocol == QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.ISO14443_DM_TAG)
                {
                    if (DMProtocolEntry == null)
                        DMProtocolEntry = protocolEntry;
                    else // add the embedded values instead of adding a second DM entry
                    {
                        // Models are appended to the first DM entry's own list, so they follow its
                        // existing models in the order met.
                        foreach (DataModelEntry_R3 dmEntry in protocolEntry.DataModels_R3)
                            DMProtocolEntry.DataModels_R3.Add(dmEntry);
                    }
                }
                else
                    convertedData += Util.ByteArrayToHexString(protocolEntry.Encode_R3());
            }

            // A list with no DM entry, including an empty list, throws rather than producing
            // output.
            if (DMProtocolEntry == null)
                throw new Exception("Missing DM Protocol list!");

            // The merged DM entry is encoded last but prepended, so it leads the new value.
            convertedData = Util.ByteArrayToHexString(DMProtocolEntry.Encode_R3()) + convertedData;

            List<ConfigurationItem> replacements = new List<ConfigurationItem>();
            // The new item gets a fixed description, not the old entry's.
            replacements.Add(new ConfigurationItem(MobileIdConfigurator.OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS, convertedData, "Modifiable list of supported protocols"));

            // In this overload the new item comes first and the kept old entry second.
            if (keepOldEntry)
            {
                entry.Description += " - v.53 (deprecated)";
                replacements.Add(entry);
            }

            return replacements;
        }

        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, bool keepOldEntry)
        {            
            if (!entry.Value.StartsWith(R2ListStart))
                throw new Exception("Expected R2 PDU list is not present");

            List<ProtocolEntry> protocols = ProtocolEntry.Parse(Util.HexStringToByteArray(entry.Value), Release.R3);

            string convertedData = string.Empty;
            ProtocolEntry DMProtocolEntry = null;
            foreach (ProtocolEntry protocolEntry in protocols)
            {
                if (protocolEntry.Protocol == QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.ISO14443_DM_TAG)
                {
                    if (DMProtocolEntry == null)
                        DMProtocolEntry = protocolEntry;
                    else // add the embedded values instead of adding a second DM entry
                    {
                        foreach (DataModelEntry_R3 dmEntry in protocolEntry.DataModels_R3)
                            DMProtocolEntry.DataModels_R3.Add(dmEntry);
                    }
                }
                else
                    convertedData += Util.ByteArrayToHexString(protocolEntry.Encode_R3());
            }

            if (DMProtocolEntry == null)
                throw new Exception("Missing DM Protocol list!");

            convertedData = Util.ByteArrayToHexString(DMProtocolEntry.Encode_R3()) + convertedData;

            List<SimpleConfigEntry> replacements = new List<SimpleConfigEntry>();
            replacements.Add(new SimpleConfigEntry(MobileIdConfigurator.OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS, convertedData, "Modifiable list of supported protocols", false, false, string.Empty, string.Empty) );

            if (keepOldEntry)
            {
                entry.DisplayName = entry.DisplayName + " - v.53 (deprecated)";
                replacements.Add(entry);
            }

            return replacements;
        }

        /// <summary>
        /// Unlike the other two overloads, this one always keeps the old entry, marked as
        /// deprecated, and places it before the new one.
        /// </summary>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease)
        {
            if (!entry.Value.StartsWith(R2ListStart))
                throw new Exception("Expected R2 PDU list is not present");

            List<ProtocolEntry> protocols = ProtocolEntry.Parse(Util.HexStringToByteArray(entry.Value), Release.R3);

            string convertedData = string.Empty;
            ProtocolEntry DMProtocolEntry = null;
            foreach (ProtocolEntry protocolEntry in protocols)
            {
                if (protocolEntry.Protocol == QuaroFen.Asn1.Messaging.Artemis.FrameProtocol.EnumType.ISO14443_DM_TAG)
                {
                    if (DMProtocolEntry == null)
                        DMProtocolEntry = protocolEntry;
                    else // add the embedded values instead of adding a second DM entry
                    {
                        foreach (DataModelEntry_R3 dmEntry in protocolEntry.DataModels_R3)
                            DMProtocolEntry.DataModels_R3.Add(dmEntry);
                    }
                }
                else
                    convertedData += Util.ByteArrayToHexString(protocolEntry.Encode_R3());
            }

            if (DMProtocolEntry == null)
                throw new Exception("Missing DM Protocol list!");

            convertedData = Util.ByteArrayToHexString(DMProtocolEntry.Encode_R3()) + convertedData;

            // The new entry gets a fixed display name, not the old one's.
            SimpleConfigEntry newEntry = new SimpleConfigEntry(MobileIdConfigurator.OID_ARTEMIS_APP_PROTOCOL_DATA_UNITS, convertedData, "Modifiable list of supported protocols", false, false, string.Empty, string.Empty);

            entry.DisplayName = entry.DisplayName + " - v.53 (deprecated)";
            
            List<SimpleConfigEntry> replacements = new List<SimpleConfigEntry>();
            replacements.Add(entry);  
            replacements.Add(newEntry);

            return replacements;
        }
        #endregion
    }
}
