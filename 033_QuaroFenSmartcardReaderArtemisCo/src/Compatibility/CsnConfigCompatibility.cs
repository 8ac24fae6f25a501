/*
 * Moves a CSN status entry to the CHUID FASC-N validation OID for target releases from R8_3 up.
 * The new value is the old bytes with one zero byte appended. Both Process overloads build it this
 * way and return the new item last. When asked to keep the old entry, they put it first, with a
 * v1.2 deprecation suffix on its description or display name. ConfigCompatibilityManager picks the
 * class up by reflection and calls Matches before Process.
 */
using System;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    public class CsnConfigCompatibility : BaseConfigCompatibility, IConfigCompatibility
    {
        public CsnConfigCompatibility()
        {
            this.compatibleOid = MobileIdConfigurator.OID_C4_TEST_CSN_STATUS;
            this.compatibleRelease = Release.R8_3;
            this.description = "Correct the CSN configuration length";
        }

        #region IConfigCompatibility Members

        public bool Matches(string OID, Release targetRelease)
        {
            return OID == CompatibleOid && targetRelease >= CompatibleRelease;
        }

        /// <summary>
        /// Lengthens the value by one byte left at 0, so bytes 01 02 become 01 02 00.
        /// </summary>
        private byte[] ConvertToV13(string value)
        {
            byte[] oldConfig = Util.HexStringToByteArray(value);
            byte[] newConfig = new byte[oldConfig.Length + 1];
            oldConfig.CopyTo(newConfig, 0);
            return newConfig;
        }

        public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
        {
            List<ConfigurationItem> replacements = new List<ConfigurationItem>();

            byte[] newConfig = ConvertToV13(entry.Value);

            // The old entry is altered in place before being listed, and the new item is always
            // added after it.
            if (keepOldEntry)
            {
                entry.Description += " - v1.2 version (deprecated)";
                replacements.Add(entry);
            }
            replacements.Add(new ConfigurationItem(MobileIdConfigurator.OID_CHUID_FASCN_VALIDATION, Util.ByteArrayToHexString(newConfig), entry.Description));

            return replacements;
        }

        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, bool keepOldEntry)
        {
            List<SimpleConfigEntry> replacements = new List<SimpleConfigEntry>();
            byte[] newConfig = ConvertToV13(entry.Value);
            if (keepOldEntry)
            {
                entry.DisplayName += " - v1.2 version (deprecated)";
                replacements.Add(entry);
            }
            replacements.Add(new SimpleConfigEntry(MobileIdConfigurator.OID_CHUID_FASCN_VALIDATION, Util.ByteArrayToHexString(newConfig), entry.DisplayName, false, false, string.Empty, string.Empty) );
            
            return replacements;
        }

        /// <summary>
        /// Passes keepOldEntry as false, so the result holds only the converted item.
        /// </summary>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease)
        {
            return Process(entry, targetRelease, false);
        }
        #endregion
    }
}
