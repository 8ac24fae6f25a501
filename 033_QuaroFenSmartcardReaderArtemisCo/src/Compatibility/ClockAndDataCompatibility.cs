/*
 * Converts a reader ASK clock-and-data entry into a Wiegand ASK clock-and-data entry for target
 * releases from R8 up. The new value is the old bytes with one extra byte set to 1 appended. Both
 * Process overloads build it the same way and emit it under OID_WIEGAND_ASK_CLOCK_DATA. When
 * asked, they first list the old entry marked as the deprecated v1 version. The two-argument
 * overload never keeps the old entry.
 */
using System;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    public class ClockAndDataCompatibility : BaseConfigCompatibility, IConfigCompatibility
    {
        public ClockAndDataCompatibility()
        {
            this.compatibleOid = MobileIdConfigurator.OID_READER_ASK_CLOCK_DATA;
            this.compatibleRelease = Release.R8;
            this.description = "Wiegand output enabled by default";
        }

        #region IConfigCompatibility Members

        public bool Matches(string OID, Release targetRelease)
        {
            return OID == CompatibleOid && targetRelease >= CompatibleRelease;
        }

        /// <summary>
        /// Always grows the value by exactly one byte, so bytes 0A 0B become 0A 0B 01.
        /// </summary>
        private byte[] ConvertToV2(string value)
        {
            byte[] oldConfig = Util.HexStringToByteArray(value);
            byte[] newConfig = new byte[oldConfig.Length + 1];
            oldConfig.CopyTo(newConfig, 0);
            newConfig[newConfig.Length - 1] = 1;
            return newConfig;
        }

        public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
        {
            List<ConfigurationItem> replacements = new List<ConfigurationItem>();

            // The converted bytes come from the untouched value; only the description changes
            // below, and only when the old entry is kept.
            byte[] newConfig = ConvertToV2(entry.Value);

            // A kept old entry is changed in place and placed ahead of the new Wiegand item.
            if (keepOldEntry)
            {
                entry.Description += " - v1 version (deprecated)";
                replacements.Add(entry);
            }
            replacements.Add(new ConfigurationItem(MobileIdConfigurator.OID_WIEGAND_ASK_CLOCK_DATA, Util.ByteArrayToHexString(newConfig), entry.Description));

            return replacements;
        }

        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, bool keepOldEntry)
        {
            List<SimpleConfigEntry> replacements = new List<SimpleConfigEntry>();
            byte[] newConfig = ConvertToV2(entry.Value);
            if (keepOldEntry)
            {
                entry.DisplayName += " - v1 version (deprecated)";
                replacements.Add(entry);
            }
            replacements.Add(new SimpleConfigEntry(MobileIdConfigurator.OID_WIEGAND_ASK_CLOCK_DATA, Util.ByteArrayToHexString(newConfig), entry.DisplayName, false, false, string.Empty, string.Empty));
            
            return replacements;
        }

        /// <summary>
        /// Delegates with keepOldEntry false, so only the new item is returned.
        /// </summary>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease)
        {
            return Process(entry, targetRelease, false);
        }
        #endregion
    }
}
