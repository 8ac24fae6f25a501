/*
 * Upgrades an autonomous-mode general polling entry to a multi-app polling entry for target
 * releases from R8 up. Both conversion paths widen the old value by four zero bytes and emit the
 * new item under OID_AUTONOMOUS_MODE_MULTI_APP_POLLING. When asked to keep the old entry, they
 * first list that entry with a deprecation suffix on its description or display name.
 * ConfigCompatibilityManager finds this class by reflection and calls Matches before Process.
 */
using System;
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    public class AutonomousModePollingCompatibility : BaseConfigCompatibility, IConfigCompatibility
    {
        public AutonomousModePollingCompatibility()
        {
            this.compatibleOid = MobileIdConfigurator.OID_AUTONOMOUS_MODE_GENERAL_POLLING;
            this.compatibleRelease = Release.R8;
            this.description = "Add Hashtag Polling by default";
        }

        #region IConfigCompatibility Members

        public bool Matches(string OID, Release targetRelease)
        {
            return OID == CompatibleOid && targetRelease >= CompatibleRelease;
        }

        /// <summary>
        /// Copies the old bytes unchanged and leaves four trailing zero bytes, so bytes 01 02 03
        /// become 01 02 03 00 00 00 00.
        /// </summary>
        private byte[] ConvertToV2(string value)
        {
            byte[] oldConfig = Util.HexStringToByteArray(value);
            byte[] newConfig = new byte[oldConfig.Length + 2 + 2];
            oldConfig.CopyTo(newConfig, 0);
            return newConfig;
        }

        public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
        {
            List<ConfigurationItem> replacements = new List<ConfigurationItem>();

            byte[] newConfig = ConvertToV2(entry.Value);

            // A kept old entry is modified in place and listed before the new one.
            if (keepOldEntry)
            {
                entry.Description += " - v1 version (deprecated)";
                replacements.Add(entry);
            }
            replacements.Add(new ConfigurationItem(MobileIdConfigurator.OID_AUTONOMOUS_MODE_MULTI_APP_POLLING, Util.ByteArrayToHexString(newConfig), entry.Description));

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
            replacements.Add(new SimpleConfigEntry(MobileIdConfigurator.OID_AUTONOMOUS_MODE_MULTI_APP_POLLING, Util.ByteArrayToHexString(newConfig), entry.DisplayName, false, false, string.Empty, string.Empty) );          
            
            return replacements;
        }

        /// <summary>
        /// This overload never keeps the old entry.
        /// </summary>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease)
        {
            return Process(entry, targetRelease, false);
        }
        #endregion
    }
}
