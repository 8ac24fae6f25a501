/*
 * Normalizes the keypad configuration for any target release, since Matches checks only the OID.
 * Each Process overload forces the byte at MinimumBitsIndex to MinimumBitsH10302 and the byte at
 * DecodingModeIndex to DecodingModeDualModeEnabled. If either byte changed, it returns the fixed
 * keypad item plus an OID_KEYPAD_CONFIGURATION_APPLIED item that records the replaced bytes.
 * Otherwise it returns the input entry alone, which lets the ConfigurationItem pass of
 * ConfigCompatibilityManager count it as unchanged.
 */
using System.Collections.Generic;

namespace QuaroFen.Smartcard.Reader.Artemis.Configuration.Compatibility
{
    public class KeypadConfigCompatibility : BaseConfigCompatibility, IConfigCompatibility
    {
        /// <summary>
        /// The value must be at least 10 bytes long, since index 9 is read without a length check;
        /// a shorter value throws IndexOutOfRangeException.
        /// </summary>
        private const int MinimumBitsIndex = 4;
        private const int DecodingModeIndex = 9;
        private const byte MinimumBitsH10302 = 4;
        private const byte DecodingModeDualModeEnabled = 0;

        public KeypadConfigCompatibility()
        {
            this.compatibleOid = MobileIdConfigurator.OID_KEYPAD_CONFIGURATION;
            // Release.Any is only recorded as CompatibleRelease; Matches ignores the target
            // release.
            this.compatibleRelease = Release.Any;
            this.description = "Correct the keypad configuration";
        }

        public bool Matches(string OID, Release targetRelease)
        {
            return OID == CompatibleOid;
        }

        #region IConfigCompatibility Members
        public List<ConfigurationItem> Process(ConfigurationItem entry, Release targetRelease, bool keepOldEntry)
        {
            List<ConfigurationItem> replacements = new List<ConfigurationItem>();

            bool modified = false;

            byte[] oldConfig = Util.HexStringToByteArray(entry.Value);
            // Slot 0 holds the replaced byte from index 4 and slot 1 the replaced byte from index
            // 9; a slot stays 0 when its byte was already correct.
            byte[] appliedChanges = new byte[2];

            // Example: old bytes with 08 at index 4 and 01 at index 9 become 04 and 00, and
            // appliedChanges becomes 08 01.
            if (oldConfig[MinimumBitsIndex] != MinimumBitsH10302)
            {
                appliedChanges[0] = oldConfig[MinimumBitsIndex];
                oldConfig[MinimumBitsIndex] = MinimumBitsH10302;
                modified = true;
            }

            if (oldConfig[DecodingModeIndex] != DecodingModeDualModeEnabled)
            {
                appliedChanges[1] = oldConfig[DecodingModeIndex];
                oldConfig[DecodingModeIndex] = DecodingModeDualModeEnabled;
                modified = true; 
            }

            // The old entry is never listed alongside the fixed one; the fixed item precedes the
            // record of applied changes.
            if (modified)
            {
                replacements.Add(new ConfigurationItem(MobileIdConfigurator.OID_KEYPAD_CONFIGURATION, Util.ByteArrayToHexString(oldConfig), "Fixed configuration"));
                replacements.Add(new ConfigurationItem(MobileIdConfigurator.OID_KEYPAD_CONFIGURATION_APPLIED, Util.ByteArrayToHexString(appliedChanges), "Configuration potentially overiden by emphasis-id library"));
            }
            else
                replacements.Add(entry);
            return replacements;
        }

        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease, bool keepOldEntry)
        {            
            List<SimpleConfigEntry> replacements = new List<SimpleConfigEntry>();

            bool modified = false;

            byte[] oldConfig = Util.HexStringToByteArray(entry.Value);
            byte[] appliedChanges = new byte[2];

            if (oldConfig[MinimumBitsIndex] != MinimumBitsH10302)
            {
                appliedChanges[0] = oldConfig[MinimumBitsIndex];
                oldConfig[MinimumBitsIndex] = MinimumBitsH10302;
                modified = true;
            }

            if (oldConfig[DecodingModeIndex] != DecodingModeDualModeEnabled)
            {
                appliedChanges[1] = oldConfig[DecodingModeIndex];
                oldConfig[DecodingModeIndex] = DecodingModeDualModeEnabled;
                modified = true;
            }

            if (modified)
            {
                replacements.Add(new SimpleConfigEntry(MobileIdConfigurator.OID_KEYPAD_CONFIGURATION, Util.ByteArrayToHexString(oldConfig), "Fixed configuration", false, false, string.Empty, string.Empty));
                replacements.Add(new SimpleConfigEntry(MobileIdConfigurator.OID_KEYPAD_CONFIGURATION_APPLIED, Util.ByteArrayToHexString(appliedChanges), "Configuration potentially overiden by emphasis-id library", false, false, string.Empty, string.Empty) );
            }
            else
                replacements.Add(entry);
            return replacements;
        }

        /// <summary>
        /// Delegates with keepOldEntry false, which yields the same result as the three-argument
        /// overload.
        /// </summary>
        public List<SimpleConfigEntry> Process(SimpleConfigEntry entry, Release targetRelease)
        {
            return Process(entry, targetRelease, false);
        }
        #endregion
    }
}
