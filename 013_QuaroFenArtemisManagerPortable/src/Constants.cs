/*
 * Shared constants for the reader manager: two enums for the asset release channel and the
 * back-end environment, then nested static classes of strings. Some strings are fixed hex payloads
 * for reader settings, such as the velocity-check pair that VelocityCheckViewModel compares
 * against and writes to a configuration's Raw value. The others are display titles, message keys,
 * policy page addresses and option titles that editors match by exact text. Matching is by string
 * equality, so changing a payload's or a title's text changes behaviour, not only what is
 * displayed.
 */
using System.Collections.Generic;
using QuaroFen.ArtemisManager.Models;
using QuaroFen.ArtemisManager.Portable.Exceptions;

namespace QuaroFen.ArtemisManager.Portable
{
    /// <summary>
    /// Values are set explicitly, so a cast to or from int keeps its meaning if members are
    /// reordered; a new release type needs its own unused number.
    /// </summary>
    public enum AssetReleaseType
    {
        RevEFinal = 0,
        RevEUpcoming = 1,
        RevEUpcomingRolled = 2,
        RaptorFinal = 3
    }

    /// <summary>
    /// Values are implicit: DEV is 0, PREPROD 1 and PROD 2, so inserting a member in the middle
    /// shifts every later value.
    /// </summary>
    public enum BackEndType
    {
        DEV,
        PREPROD,
        PROD
    }

    public static class Constants
    {
        /// <summary>
        /// VelocityCheckViewModel treats only an exact match of VCHECK_ON as enabled, so any other
        /// stored value, including VCHECK_OFF or null, reads as disabled.
        /// </summary>
        public static class VCHECK
        {
            public const string VCHECK_ON = "01011E1E001B774000002710";
            public const string VCHECK_OFF = "00011E1E001B774000002710";
        }

        /// <summary>
        /// On and off forms of the power management setting, each a fixed hex string of the same
        /// length.
        /// </summary>
        public static class IPM
        {
            public const string IPM_ON = "00007530000003E8";
            public const string IPM_OFF = "0000753000000000";
        }

        /// <summary>
        /// Member names match those in CSNOUTPUT_TITLE one to one, so a code and its display title
        /// are paired by name; add or rename a format in both classes together.
        /// </summary>
        public static class CSNOUTPUT
        {
            public const string CSN_32_BIT_MSB = "000000";
            public const string CSN_32_BIT_LSB = "010000";
            public const string CSN_26_BIT_with_Facility_Code_1 = "020100";
            public const string CSN_34_BIT_MSB = "030000";
            public const string CSN_40_BIT_MSB = "040000";
            public const string CSN_37_BIT_LSB = "050000";
            public const string CSN_56_BIT_LSB = "060000";
            public const string CSN_26_BIT_MSB = "080000";
            public const string CSN_56_BIT_MSB = "090000";
        }

        public static class CSNOUTPUT_TITLE
        {
            public const string CSN_32_BIT_MSB = "32-BIT MSB";
            public const string CSN_32_BIT_LSB = "32-BIT LSB";
            public const string CSN_26_BIT_with_Facility_Code_1 = "26-BIT with Facility Code 1";
            public const string CSN_34_BIT_MSB = "34-BIT MSB";
            public const string CSN_40_BIT_MSB = "40-BIT MSB";
            public const string CSN_37_BIT_LSB = "37-BIT LSB";
            public const string CSN_56_BIT_LSB = "56-BIT LSB";
            public const string CSN_26_BIT_MSB = "26-BIT MSB";
            public const string CSN_56_BIT_MSB = "56-BIT MSB";
        }


        /// <summary>
        /// Each profile is one complete hex string; keep the values intact, because a changed
        /// character makes a different payload.
        /// </summary>
        public static class SoftChargingProfileValues
        {
            public const string SEOS_ONLY_Profile = "301D300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102";
            public const string SEOS_MOBILE_BLE_NFC_ONLY = "3020300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115";
            public const string SEOS_CSN = "302A300E800485B392BCA1060A01020A0115300B80044C87F761A1030A0102300B800487554C40A1030A0102";
            public const string SEOS_MOBILE_BLE_NFC_and_CSN = "302D300E800485B392BCA1060A01020A0115300E80044C87F761A1060A01020A0115300B800487554C40A1030A0102";
        }

        /// <summary>
        /// Page titles shown for the configuration items; they are user-visible text, so a rename
        /// shows up in the interface.
        /// </summary>
        public static class ConfigurationItemTitles
        {
            public const string CredentialsKeys = "Credentials and Keys";
            public const string LED_IDLE_COLOR = "Idle LED Color";
            public const string CREDENTIAL_READ_AV = "Credential Read LED Color";
            public const string BLE_OPERATION_MODE = "Bluetooth Modes, Ranges & Power";
            public const string CONTROLLER_HOST_PROTOCOL = "Communication Protocol";
            public const string CSN_OUTPUT_CONFIGURATION = "ISO14443A UID Output Format";
            public const string INTELLIGENT_POWER_MANAGEMENT = "Intelligent Power Management";
            public const string VELOCITY_CHECK = "Velocity checking";
            public const string METAL_TUNING = "Metal Tuning";
            public const string AV_LIST_PAGE = "Audio & Visual";
            public const string OPTIONAL_LIST_PAGE = "Optional Settings";
        }

        /// <summary>
        /// Each value spells its own member name, so a key sent as text and one compared as text
        /// agree; keep the two identical when adding keys.
        /// </summary>
        public static class Messages
        {
            public const string InspectionDone = "InspectionDone";
            public const string InspectionFailed = "InspectionFailed";
            public const string InspectionCancelled = "InspectionCancelled";


            public const string DetailInspectionDone = "DetailInspectionDone";
            public const string DetailInspectionFailed = "DetailInspectionFailed";
            public const string DetailInspectionCancelled = "DetailInspectionCancelled";

            public const string UpgradeDone = "UpgradeDone";
            public const string UpgradeFailed = "UpgradeFailed";
        }

        /// <summary>
        /// Addresses of the privacy policy, iOS licence agreement and licence pages; the member
        /// names stand as written, including Licenese_URL.
        /// </summary>
        public static class PoliciesURL
        {
            public const string Privacy_Policy_URL = "https://policies.example/RM_PrivacyPolicy.html";
            public const string EULA_iOS_URL = "https://policies.example/RM_EULA.html";
            public const string Licenese_URL = "https://policies.example/RM_License.html";
        }

        /// <summary>
        /// Work-order codes of the Vento readers, which do not follow the Signo work-order pattern.
        /// The entry at index 2 is the contactless reader with the black panel.
        /// </summary>
        public static class VentoHWModelVersion
        {
            /// <summary>
            /// Order matters because the summary ties index 2 to one model, so append new codes at
            /// the end rather than inserting them.
            /// </summary>
            public static readonly List<string> HWVersions = new List<string> { "V20NK", "V20NW", "V20TK", "V20TW" };
        }

        /// <summary>
        /// Texts shown while a DCID is requested and applied, and the outcomes that stop it.
        /// </summary>
        public static class ApplyDCIDMessage
        {
            public const string DCID_PREPARING_MSG = "Preparing the configuration...";
            public const string DCID_REQUESTING_MSG = "Requesting the configuration...";
            public const string Checking_If_Ready = "Checking if the configuration is ready...";
            public const string Applying_DCID = "Applying the configuration to the reader...";
            public const string DCID_CANNOT_BE_APPLIED = "This configuration cannot be applied to the reader.";
            public const string DCID_API_INVALID_RESPONSE = "The server returned an invalid response.";
            public const string DCID_NOT_AUTHORISED = "You are not authorised to apply this configuration.";
            public const string DCID_CONFIGURATION_NOT_FOUND = "The configuration was not found.";
            public const string DCID_COULD_NOT_RETRIEVE = "The configuration could not be retrieved.";
            public const string DCID_APPLY_ERR_MSG = "The configuration could not be applied to the reader.";
            public const string DCID_APPLY_ODM_500_ERROR = "The device management server could not process the request.";
            public const string DCID_ERR_MSG = "An error occurred while applying the configuration.";
        }

        /// <summary>
        /// Option titles of the express-mode data format; the editor matches the selected title.
        /// </summary>
        public static class ECP_MODE_TITLE
        {
            /// <summary>
            /// Matched against the selected option text, so ASCII and Binary must keep their exact
            /// casing.
            /// </summary>
            public const string ASCII = "ASCII";
            public const string BINARY = "Binary";
        }

        /// <summary>
        /// Option titles of the EM4102 proximity output formats; the editor maps the selected title to its format code.
        /// </summary>
        public static class EM_PROXIMITY_OUTPUT_TITLE
        {
            public const string EM4102_ABA10DIGBCD = "EM4102 ABA 10 Digit BCD";
            public const string EM4102_26_BIT = "EM4102 26-BIT";
            public const string EM4102_32_BIT = "EM4102 32-BIT";
            public const string EM4102_34_BIT = "EM4102 34-BIT";
            public const string EM4102_34_BIT_MLF = "EM4102 34-BIT MLF";
            public const string EM4102_40_BIT_RAW = "EM4102 40-BIT RAW";
            public const string EM4102_42_BIT = "EM4102 42-BIT";
            public const string EM4102_42_BIT_MLF = "EM4102 42-BIT MLF";
        }

        /// <summary>
        /// Option titles of the CHUID FASC-N output formats; the editor switches on the selected title.
        /// </summary>
        public static class FASCN_FORMATS
        {
            public const string FASCN_200_BIT_RAW = "FASC-N 200-BIT RAW";
            public const string FASCN_128_BIT = "FASC-N 128-BIT";
            public const string FASCN_75_BIT_GSA = "FASC-N 75-BIT GSA";
            public const string FASCN_64_BIT = "FASC-N 64-BIT";
            public const string FASCN_58_BIT_AMAG = "FASC-N 58-BIT AMAG";
            public const string FASCN_40_BIT = "FASC-N 40-BIT";
        }

        /// <summary>
        /// Option titles of the FASC-N BCD bit order.
        /// </summary>
        public static class FASCN_BCD_MODIFIER
        {
            public const string LSB = "LSB";
            /// <summary>
            /// The title contains a space that the member name lacks, so compare against the
            /// constant rather than the member name.
            /// </summary>
            public const string REVERSEMSB = "REVERSE MSB";
        }
    }
}
